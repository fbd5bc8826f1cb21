/*
 * Every 0.1 seconds this spawns a rain prefab at height 70, with a random integer x offset of -100
 * to 199 from the camera and a random z, tilted -20 degrees about z.
 */
using UnityEngine;

public class CSGenerageLogic : MonoBehaviour {
	public GameObject p_rain;
	
	void Start () 
	{
		InvokeRepeating("InitRain", 0f, 0.1f);
	}
	
	void Update () 
	{
	}
	
	void  InitRain () 
	{
		Instantiate(p_rain, new Vector3(Camera.mainCamera.transform.position.x + Random.Range(-100, 200), 70, Random.Range(-130,-30)), Quaternion.Euler(0,0,-20));
	}
	
}
