using UnityEngine;

/// <summary>
/// "Purchase done" hint; the caller shows TrCoin or TrJade. It removes itself after flShowTime.
/// </summary>
public class CSPurchasedHint : MonoBehaviour
{
	public Transform TrCoin;
	public Transform TrJade;
	public float flShowTime = 1.5f;

	void Start()
	{
		Destroy(gameObject, flShowTime);
	}
}
