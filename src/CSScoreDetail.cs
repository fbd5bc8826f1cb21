/*
 * Score breakdown panel under the main camera that shows the current level, its fame progress and
 * six score values.
 */
using UnityEngine;

public class CSScoreDetail : MonoBehaviour
{
	public Vector3 vPosOnCamera;
	
	public SpriteText STBaseScore;

	public Transform TrNinjaLevel;
	public SpriteText STNinjaLve;

	public SpriteText STAddLevel;
	
	public SpriteText STAddCharacter;
	
	public SpriteText STAddWeapon;
	
	public SpriteText STAddOther;
	
	public CCNumericSprite STTotal;

	// Use this for initialization
	void Start ()
	{
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;

		// Progress compares the fame left in the level against the fame gap between two levels.
		TrNinjaLevel.GetComponent<CSProgress>().ShowProgress(PublicHolder.Instance.GlobalData.Title.LevelFameLeft,
			PublicHolder.Instance.GlobalData.Title.FameGapBetween2Level, false);
		STNinjaLve.Text = PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex.ToString();
	}
	
	/// <summary>
	/// Values are shown as given; the total is not computed from the parts.
	/// </summary>
	public void ShowDetailScore(int _base, int _level, int _character, int _weapon, int _other, int _total)
	{
		STBaseScore.Text = _base.ToString();
		STAddLevel.Text = _level.ToString();
		STAddCharacter.Text = _character.ToString();
		STAddWeapon.Text = _weapon.ToString();
		STAddOther.Text = _other.ToString();
		STTotal.Text = _total.ToString();
	}
	
	void ClickCloseScoreDetail()
	{
		Destroy(gameObject);
	}
}
