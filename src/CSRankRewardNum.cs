/*
 * Info panel that attaches to the main camera at vPosOnCamera and destroys itself on close.
 */
using UnityEngine;

public class CSRankRewardNum : MonoBehaviour {

	public Vector3 vPosOnCamera;
	
	// Use this for initialization
	void Start ()
	{
		transform.parent = Camera.mainCamera.transform;
		
		transform.localPosition = vPosOnCamera;
	}
	
	void ClickCloseSelf()
	{
		Object.Destroy(gameObject);
	}
}
