using UnityEngine;

/// <summary>
/// Countdown to the dragon that carries the ninja to the next scene: shows the metres left and
/// calls CSNinja.ChangeBG when they run out.
/// </summary>
public class CSChangeBGCD : MonoBehaviour
{
	public float fDistance;	// metres from the start of the countdown to the dragon
	public float flFixDis;	// the run's distance when the countdown began
	public SpriteText STDistance;
	public PackedSprite PSDragon;	// two frames per dragon kind

	public void StartCountDown(int distance, int type)
	{
		fDistance = distance;
		flFixDis = CSNinja.singleNinja.flDistance;
		PSDragon.DoAnim(type);
	}

	void Update()
	{
		int left = (int)(fDistance - (CSNinja.singleNinja.flDistance - flFixDis));
		STDistance.Text = left + "m";
		if (left <= 0)
		{
			CSNinja.singleNinja.ChangeBG();
			Destroy(gameObject);
		}
	}
}
