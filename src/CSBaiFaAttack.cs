using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;

/// <summary>
/// The Baifa skill attack: it rides on the ninja's sword bone and, while the run is on, throws a
/// strike (a CSFire trigger that turns enemies into energy) every flAttackGap seconds.
/// </summary>
public class CSBaiFaAttack : MonoBehaviour
{
	public BoneAnimation NinjaAnim;
	public GameObject ObjStrike;
	public float flAttackGap = 0.5f;
	public float flStrikeLife = 1f;
	List<GameObject> listStrikes = new List<GameObject>();
	float flWait;
	bool isEnd;

	void Update()
	{
		transform.position = NinjaAnim.GetBoneTransform("sword").position;
		if (isEnd || PublicHolder.Instance.GlobalData.theGameState != GameState.Gaming)
			return;
		flWait -= CSNinja.adjustDeltaTime;
		if (flWait > 0)
			return;
		flWait = flAttackGap;
		GameObject strike = (GameObject)Instantiate(ObjStrike, transform.position, Quaternion.identity);
		strike.GetComponent<CSFire>().TrNinja = CSNinja.singleNinja.transform;
		listStrikes.Add(strike);
		Destroy(strike, flStrikeLife);
	}

	// The skill is over: no new strikes; those in flight finish, then everything goes.
	public void BaiFaAttackEnd()
	{
		isEnd = true;
		Invoke("DestroyAll", flStrikeLife);
	}

	// Removes every strike and this object at once (revive, game over, back to the menu).
	public void DestroyAll()
	{
		foreach (GameObject strike in listStrikes)
		{
			if (strike != null)
				Destroy(strike);
		}
		Destroy(gameObject);
	}
}
