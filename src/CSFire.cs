/*
 * Moves a fire projectile by a fixed velocity times the ninja's adjusted delta time and removes it
 * below local y -200. On hitting an enemy it tells the enemy to destroy itself and has the ninja
 * turn it into energy.
 */
using UnityEngine;

public class CSFire : MonoBehaviour {
	private Transform myTrans;
	public float flXvalue;
	public float flYvalue;
	public Transform TrNinja;
	public Transform TrFire;
	// Use this for initialization
	void Start () {
		myTrans = transform;
	}
	
	// Update is called once per frame
	void Update () {
		myTrans.position += new Vector3(flXvalue * CSNinja.adjustDeltaTime, flYvalue * CSNinja.adjustDeltaTime, 0);
		if (myTrans.localPosition.y < -200) {
			Destroy(gameObject);
		}
	}
	void OnTriggerEnter (Collider collider) {
		// Hits count only for tags containing enemy but not ninja; the third argument to
		// EnemyTurnToEnergy is true for enemies outside the small-enemy list.
		if (collider.tag.Contains("enemy") && !collider.tag.Contains("ninja")) {
			if(collider.gameObject.activeSelf){
				collider.gameObject.SendMessage("DestroySelf");
			}
			// 如果是普通怪
			if(PublicHolder.Instance.GlobalData.AllSmallEnemys.Contains(collider.gameObject)){
				TrNinja.GetComponent<CSNinja>().EnemyTurnToEnergy(transform.position,3,false,false);							
			}else {
				TrNinja.GetComponent<CSNinja>().EnemyTurnToEnergy(transform.position,3,true,false);
			}
		}
	}
}
