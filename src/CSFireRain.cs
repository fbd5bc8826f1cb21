/*
 * Rains fire projectiles in waves from FireUpPos. Each ShotFire call schedules iFireNum shots at
 * random delays of 0.3 to 1 s, decrements iFireWave, and calls itself again one second later while
 * waves remain. Shot k lands k times iX to the right of FireUpPos plus a jitter of -10 to 9. Each
 * projectile is parented to TrParent and given TrNinja so its hits can become energy.
 */
using UnityEngine;

public class CSFireRain : MonoBehaviour {
	public Transform FireUpPos;
	public Transform TrNinja;
	public GameObject p_fire;
	private GameObject theFire;
	public Transform TrParent;
	public int iFireWave;
	public int iFireNum;
	public int iX;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void ShotFire () {
			// Spreads 300 units across the shots, e.g. iFireNum 5 gives iX 60 and offsets near 0,
			// 60, 120, 180 and 240.
			iX =300 / iFireNum;
		
		if (iFireWave> 0) {
			for ( int i = 0; i < iFireNum; i++) {
				// Each index i invokes FireShot plus i by name; the methods below cover indexes 0
				// to 5.
				Invoke("FireShot" + i , Random.Range(0.3f,1f));
			}
			
		}
		// E.g. iFireWave 3 fires, drops to 2 and reschedules, fires, drops to 1 and reschedules,
		// then fires and drops to 0, giving three waves one second apart.
		iFireWave--;
		if (iFireWave > 0) {
			Invoke ("ShotFire", 1);
		}
		
	}
	void FireShot0 () {		
		int x = Random.Range(-10,10);
		// The 130 degree z rotation is visual only; CSFire moves by its own velocity fields.
		theFire = (GameObject)GameObject.Instantiate(p_fire,FireUpPos.transform.position + new Vector3(x,0, 0),Quaternion.Euler(0,0,130));	
		theFire.transform.parent = TrParent.transform;
		theFire.GetComponent<CSFire>().TrNinja = TrNinja;
	}
	void FireShot1 () {
		int x = Random.Range(-10,10);
		theFire = (GameObject)GameObject.Instantiate(p_fire,FireUpPos.transform.position + new Vector3(x + iX*1,0, 0),Quaternion.Euler(0,0,130));	
		theFire.transform.parent = TrParent.transform;
		theFire.GetComponent<CSFire>().TrNinja = TrNinja;
	}
	void FireShot2 () {
		int x = Random.Range(-10,10);
		theFire = (GameObject)GameObject.Instantiate(p_fire,FireUpPos.transform.position + new Vector3(x+ iX*2,0, 0),Quaternion.Euler(0,0,130));	 
		theFire.transform.parent = TrParent.transform;
		theFire.GetComponent<CSFire>().TrNinja = TrNinja;
	}
	void FireShot3 () {
		int x = Random.Range(-10,10);
		theFire = (GameObject)GameObject.Instantiate(p_fire,FireUpPos.transform.position + new Vector3(x+ iX*3,0, 0),Quaternion.Euler(0,0,130));	
		theFire.transform.parent = TrParent.transform;
		theFire.GetComponent<CSFire>().TrNinja = TrNinja;
	}
	void FireShot4 () {
		int x = Random.Range(-10,10);
		theFire = (GameObject)GameObject.Instantiate(p_fire,FireUpPos.transform.position + new Vector3(x+ iX*4,0, 0),Quaternion.Euler(0,0,130));	
		theFire.transform.parent = TrParent.transform;
		theFire.GetComponent<CSFire>().TrNinja = TrNinja;
	}
	void FireShot5 () {
		int x = Random.Range(-10,10);
		theFire = (GameObject)GameObject.Instantiate(p_fire,FireUpPos.transform.position + new Vector3(x+ iX*5,0, 0),Quaternion.Euler(0,0,130));	
		theFire.transform.parent = TrParent.transform;
		theFire.GetComponent<CSFire>().TrNinja = TrNinja;
	}
}
