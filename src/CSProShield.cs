using UnityEngine;

/// <summary>
/// The thunder protect shield (it follows the ninja through CSFollowPos). On arrival a bolt strikes
/// from V3StartPos to V3EndPos (the ninja) for flBoltTime.
/// </summary>
public class CSProShield : MonoBehaviour
{
	public Vector3 V3StartPos;
	public Vector3 V3EndPos;
	public LineRenderer LRBolt;
	public float flBoltTime = 0.25f;

	void Start()
	{
		LRBolt.SetPosition(0, V3StartPos);
		LRBolt.SetPosition(1, V3EndPos);
		Destroy(LRBolt.gameObject, flBoltTime);
	}
}
