/*
 * Keeps an object trailing Target by curGap units on x: ShadowToPlace starts the gap at zero and
 * grows it by 100 per adjusted second up to fixedGap, and ShadowReadyToHide shrinks it by 60 per
 * second back to zero, then deactivates the object.
 */
using UnityEngine;

public class CSNinjaShadowBehaviour : MonoBehaviour {

	public Transform Target;
	
	public bool isShadowShow;
	public bool isShadowHide;
	
	public float curGap;
	public int fixedGap;
	void Start () 
	{

	}
	
	void Update () 
	{
		if(isShadowShow)
		{
			if(curGap < fixedGap)
			{
				curGap += CSNinja.adjustDeltaTime * 100;
			}
			else
			{
				curGap = fixedGap;
				isShadowShow = false;
			}
		}
		if(isShadowHide)
		{
			if(curGap > 0)
			{
				curGap -= CSNinja.adjustDeltaTime * 60;
			}
			else
			{
				curGap = 0;
				isShadowHide = false;
				ShadowNotFollow();
			}
		}
		transform.position = Target.position - new Vector3(curGap , 0 , 0);
	}
	public void ShadowToPlace()
	{
		curGap = 0;
		isShadowShow =true;
		gameObject.SetActive(true);
	}
	
	public void ShadowReadyToHide()
	{
		isShadowHide = true;
	}
	
	public void ShadowNotFollow()
	{
		gameObject.SetActive(false);
	}
	
}
