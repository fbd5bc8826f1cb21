using UnityEngine;

/// <summary>
/// Flies the menu treasure prize to TrTarget once isMoveToTarget is set, then hands back to
/// CSBtnManager.DisableNewLogo.
/// </summary>
public class CSTreasureMove : MonoBehaviour
{
	public Transform TrTarget;
	public bool isMoveToTarget;
	public float flSpeed = 400;

	void Update()
	{
		if (!isMoveToTarget)
			return;
		Vector3 dir = TrTarget.position - transform.position;
		dir.z = 0;
		float step = flSpeed * Time.deltaTime;
		if (dir.magnitude > step)
		{
			transform.position += dir.normalized * step;
			return;
		}
		transform.position += dir;
		isMoveToTarget = false;
		CSBtnManager.singleBtnManager.DisableNewLogo();
	}
}
