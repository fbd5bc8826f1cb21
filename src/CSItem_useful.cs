using UnityEngine;

/// <summary>
/// Upgrade material pickup in a run; iToolTag is its UpgradeMaterial (BlueStone, GoldCoin).
/// </summary>
public class CSItem_useful : MonoBehaviour
{
	public int iToolTag;
}
