using UnityEngine;

/// <summary>
/// The cloud band of the scene change. Its first sweep hides the old scene and brings the dragon
/// sky; after flSkyTime a second sweep hides the sky, builds the new scene, and the ninja lands.
/// </summary>
public class CSCloudControl : MonoBehaviour
{
	public Transform TrCloud;	// swept right to left across the camera
	public float flSpeed = 600;
	public float flStartX = 600;
	public float flEndX = -600;
	public float flSkyTime = 3;
	int iPass;	// 0 still, 1 first sweep, 2 second sweep
	float flWait;

	public void CloundMove()
	{
		iPass = 1;
		flWait = 0;
		SetCloudX(flStartX);
	}

	public void DisableCloud()
	{
		iPass = 0;
		flWait = 0;
		GetComponent<CSOnEnable>().Hide();
	}

	void Update()
	{
		if (flWait > 0)
		{
			flWait -= CSNinja.adjustDeltaTime;
			if (flWait <= 0)
				CloundMove2();
			return;
		}
		if (iPass == 0)
			return;
		float x = TrCloud.localPosition.x - flSpeed * CSNinja.adjustDeltaTime;
		// Crossing the middle the clouds cover the whole screen.
		if (TrCloud.localPosition.x > 0 && x <= 0)
		{
			if (iPass == 1)
				CSNinja.singleNinja.ShowDragonSky();
			else
				CSNinja.singleNinja.PrepareForNewScene();
		}
		SetCloudX(x);
		if (x > flEndX)
			return;
		if (iPass == 1)
		{
			flWait = flSkyTime;
			iPass = 0;
		}
		else
		{
			CSNinja.singleNinja.NinjaShowOnNewScene();
			DisableCloud();
		}
	}

	void CloundMove2()
	{
		iPass = 2;
		SetCloudX(flStartX);
	}

	void SetCloudX(float x)
	{
		TrCloud.localPosition = new Vector3(x, TrCloud.localPosition.y, TrCloud.localPosition.z);
	}
}
