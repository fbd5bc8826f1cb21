using UnityEngine;

/// <summary>
/// "Friends beaten" banner over the run; STKillNum holds the count. It removes itself after
/// flShowTime.
/// </summary>
public class CSKillFriendAnim : MonoBehaviour
{
	public SpriteText STKillNum;
	public Vector3 vPosOnCamera;
	public float flShowTime = 1.5f;

	void Start()
	{
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;
		Destroy(gameObject, flShowTime);
	}
}
