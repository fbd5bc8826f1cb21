using UnityEngine;

/// <summary>
/// Result-board banner after a run that passed players: competition and friend ranks before and
/// after. Closing it (tap, or after flShowTime) brings up the result buttons.
/// </summary>
public class CSPassFriendLogic : MonoBehaviour
{
	public Vector3 vPosOnCamera;
	public SpriteText STCompetition;
	public SpriteText STFriend;
	public float flShowTime = 3;

	void Start()
	{
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;
	}

	// Zero-based list positions: competition before and after, then friends before and after.
	public void ShowPassFriendAnim(int competitionFrom, int competitionTo, int friendFrom, int friendTo)
	{
		STCompetition.Text = "竞技排名 " + (competitionFrom + 1) + " → " + (competitionTo + 1);
		STFriend.Text = "好友排名 " + (friendFrom + 1) + " → " + (friendTo + 1);
		Invoke("ClickClosePassFriend", flShowTime);
	}

	void ClickClosePassFriend()
	{
		CancelInvoke("ClickClosePassFriend");
		CSNinja.singleNinja.ShowBackMenuBtn();
		Destroy(gameObject);
	}
}
