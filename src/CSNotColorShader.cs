/*
 * Ramps a "Factor" shader value on two materials toward 1 each frame after ChangeToGrey;
 * ChangeToColor zeroes the materials only, not the factor field.
 */
using UnityEngine;
public class CSNotColorShader : MonoBehaviour
{
    public Material MatRender;
    public Material MatBg;
    public float factor;
    private  bool isChangeColor = false;
    public float speed = 0.5f;
  
    void Start()
    {
	}  
		
	// Update is called once per frame
	void Update () 
	{
		if(isChangeColor)
		{
			if(factor<1f)
			{	
				// The value can pass 1 for one frame, e.g. 0.98 to 1.03, before the next frame
				// clamps it to 1.
				factor += CSNinja.adjustDeltaTime * speed;	
			}
			else
			{
				isChangeColor = false;
				factor = 1f;
			}

			MatRender.SetFloat("Factor",factor);
			MatBg.SetFloat("Factor",factor);
		}
    }

	void ChangeToColor()
	{			
		MatRender.SetFloat("Factor",0f);
		MatBg.SetFloat("Factor",0f);

	}

	void ChangeToGrey()
	{
		isChangeColor = true;
	}
}
