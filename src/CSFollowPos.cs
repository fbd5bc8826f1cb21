/*
 * Moves this object toward Target plus Offset each frame: instantly when SmoothTime is 0,
 * otherwise by lerping each axis with factor adjustDeltaTime times SmoothTime. The target's y is
 * scaled by fYFactoer before the offset, and NotFollowY keeps the current y.
 */
using UnityEngine;

public class CSFollowPos : MonoBehaviour {
	
	public Transform Target;
	public float SmoothTime;
	public bool NotFollowY;
	public Vector3 Offset = new Vector3(0,0,0);
	private Vector3 SavePos = new Vector3(0,0,0);
	public float fYFactoer = 1;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(Target != null){
			// The instant path ignores fYFactoer and NotFollowY.
			if (SmoothTime == 0) {
				transform.position = Target.position + Offset;
				
			}else {
				// E.g. a factor of 0.5 closes half the remaining gap per frame; Lerp clamps
				// factors above 1, so the move snaps.
				SavePos.x = Mathf.Lerp(transform.position.x, Target.position.x + Offset.x, CSNinja.adjustDeltaTime * SmoothTime);
				SavePos.y = Mathf.Lerp(transform.position.y, Target.position.y * fYFactoer + Offset.y, CSNinja.adjustDeltaTime * SmoothTime);
				SavePos.z = Mathf.Lerp(transform.position.z, Target.position.z + Offset.z, CSNinja.adjustDeltaTime * SmoothTime);
				if ( NotFollowY) {
					SavePos.y = transform.position.y;
				}
				transform.position = SavePos;
			}
		}
	}
}
