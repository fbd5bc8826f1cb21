/*
 * Progress bar for a run toward a distance target, driven by CSNinja.flDistance.
 */
using UnityEngine;

public class CSRunningProgress : MonoBehaviour
{
	public Transform TrPosition;
	
	public Transform TrProgress;
	
	public SpriteText STProgressName;

	public float fStartX;

	public float fDis;
	
	float fFixedProgress;

	void Update ()
	{
		// A zero target means none is set. Otherwise, every 10th frame the ratio is clamped to
		// 0..1; for example, 250 of 1000 gives 0.25, texture offset -0.75, bar at fStartX + 0.25 *
		// fDis and marker at fStartX / 2 + 0.25 * fDis.
		if(fFixedProgress != 0f)
		{
			if(Time.frameCount % 10 == 0)
			{
				float percent = CSNinja.singleNinja.flDistance / fFixedProgress;
				
				percent = Mathf.Clamp(percent, 0f, 1f);
				
				TrProgress.gameObject.renderer.material.mainTextureOffset = new Vector2(-1f + percent, 0f);
				
				TrProgress.localPosition = new Vector3(fStartX + fDis * percent, TrProgress.localPosition.y, TrProgress.localPosition.z);
				
				TrPosition.localPosition = new Vector3(fStartX / 2.0f + fDis * percent, TrPosition.localPosition.y, TrPosition.localPosition.z);
			}
		}
	}
	
	public void ShowRunningProgress(string _des, float fixProgress)
	{
		STProgressName.Text = _des;
		
		fFixedProgress = fixProgress;
		
		// Targets of 10 or less destroy the bar after 1 s.
		if(fixProgress <= 10f)
		{
			Destroy(gameObject, 1f);
		}
	}
}
