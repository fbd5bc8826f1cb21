using UnityEngine;

public class CSFollowCamera : MonoBehaviour {
	private Transform myTrans;
	// Use this for initialization
	void Start () {
		myTrans = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Eases only the x position toward the camera; a factor of 20 times the frame time gives a
		// quick catch-up.
		myTrans.position = new Vector3(Mathf.Lerp(myTrans.position.x,Camera.mainCamera.transform.position.x,CSNinja.adjustDeltaTime * 20),myTrans.position.y,myTrans.position.z);
	}
}
