using UnityEngine;

/// <summary>
/// Fire rain skill: for the given time it drops a fire (CSFire) from FireUpPos every flFireGap
/// seconds, at a random spot across flWidth.
/// </summary>
public class SkyFireGenerator : MonoBehaviour
{
	public GameObject p_fire;
	public Transform FireUpPos;
	public Transform TrParent;
	public Transform TrNinja;
	public float flFireGap = 0.2f;
	public float flWidth = 300;
	float flHaveTime;
	float flWait;

	public void BeginSkill(float fTime)
	{
		flHaveTime = fTime;
	}

	void Update()
	{
		if (flHaveTime <= 0)
			return;
		flHaveTime -= CSNinja.adjustDeltaTime;
		flWait -= CSNinja.adjustDeltaTime;
		if (flWait > 0)
			return;
		flWait = flFireGap;
		GameObject fire = (GameObject)Instantiate(p_fire, FireUpPos.position + new Vector3(Random.Range(0f, flWidth), 0, 0), Quaternion.Euler(0, 0, 130));
		fire.transform.parent = TrParent;
		fire.GetComponent<CSFire>().TrNinja = TrNinja;
	}
}
