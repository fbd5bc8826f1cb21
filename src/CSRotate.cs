using UnityEngine;

public class CSRotate : MonoBehaviour
{
	Transform myTrans;
	
	public float xValue;
	
	public float yValue;
	
	public float zValue;
	
	// Use this for initialization
	void Start ()
	{
		myTrans = transform;
		
		// A random starting angle keeps copies from spinning in step.
		myTrans.localEulerAngles = new Vector3(myTrans.localEulerAngles.x, myTrans.localEulerAngles.y, Random.Range(0,359));
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Speeds are degrees per unit of CSNinja.adjustDeltaTime on each axis.
		myTrans.localEulerAngles += new Vector3(xValue, yValue, zValue) * CSNinja.adjustDeltaTime;
	}
}
