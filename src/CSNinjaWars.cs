using UnityEngine;

/// <summary>
/// Tournament panel holder that only pins itself to the camera.
/// </summary>
public class CSNinjaWars : MonoBehaviour {

	public Vector3 vPosOnCamera;
		
	// Use this for initialization
	void Start () 
	{
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
}
