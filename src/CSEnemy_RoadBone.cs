using UnityEngine;

/// <summary>
/// Bone on the road: once the ninja touches it (isFalling) it drops with growing speed and is
/// removed below the screen.
/// </summary>
public class CSEnemy_RoadBone : MonoBehaviour
{
	public bool isFalling;
	public float flGravity = 600;
	float flSpeed;

	void Update()
	{
		if (!isFalling)
			return;
		flSpeed += flGravity * CSNinja.adjustDeltaTime;
		transform.position -= Vector3.up * flSpeed * CSNinja.adjustDeltaTime;
		if (transform.position.y < -300)
			DestroySelf();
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
