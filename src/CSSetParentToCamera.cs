/*
 * On start, reparents this object under the main camera at the vPosOnCamera local offset.
 */
using UnityEngine;

public class CSSetParentToCamera : MonoBehaviour
{
	public Vector3 vPosOnCamera;

	// Use this for initialization
	void Start ()
	{
		transform.parent = Camera.mainCamera.transform;

		transform.localPosition = vPosOnCamera;
	}
}
