using UnityEngine;

/// <summary>
/// Giant bamboo hazard. Height (1, 2, ...) sets where a ninja is pinned on it (Height*6-48).
/// </summary>
public class CSBamboo : MonoBehaviour
{
	public int Height;
	public PackedSprite PSBamboo;

	// Sent by the ninja when it runs into the bamboo: frame 1 is the bloody one.
	void PlayBloodAnim()
	{
		PSBamboo.DoAnim(1);
	}

	void RemoveFromList()
	{
		DestroySelf();
	}

	void DestroySelf()
	{
		PublicHolder.Instance.GlobalData.AllEnemys.Remove(gameObject);
		Destroy(gameObject);
	}
}
