/*
 * Attaches itself to the main camera at vPosOnCamera so it stays on screen, then removes itself
 * after two seconds.
 */
using UnityEngine;

public class CSSpeedUp : MonoBehaviour {

    public Vector3 vPosOnCamera;

	// Use this for initialization
	void Start () {
        transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;
        Destroy(gameObject, 2);
	}
}
