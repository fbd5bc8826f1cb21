using UnityEngine;

/// <summary>
/// The scene dragon's fly-by while the horn sounds: across the camera from v3StartPos, then it
/// hides. InitDragon stops the fly-by when the ninja's own dragon flight takes over.
/// </summary>
public class CSDragonMove : MonoBehaviour
{
	public Vector3 v3StartPos = new Vector3(-400, 100, 300);	// camera-local
	public float flEndX = 400;
	public float flSpeed = 400;
	bool isMoving;

	public void DragonStartToMove()
	{
		transform.localPosition = v3StartPos;
		isMoving = true;
	}

	public void InitDragon()
	{
		isMoving = false;
	}

	void Update()
	{
		if (!isMoving)
			return;
		transform.localPosition += Vector3.right * flSpeed * CSNinja.adjustDeltaTime;
		if (transform.localPosition.x > flEndX)
		{
			isMoving = false;
			gameObject.SetActive(false);
		}
	}
}
