using UnityEngine;

/// <summary>
/// The thunder shield around the ninja while thunder runs (it follows him through CSFollowPos).
/// </summary>
public class CSI_thuShield : MonoBehaviour
{
	// Thunder is over; the ninja plays the explosion itself.
	public void DestroyThunder()
	{
		Destroy(gameObject);
	}
}
