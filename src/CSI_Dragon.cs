using UnityEngine;

/// <summary>
/// A skill dragon (double or gold dragon): it sways beside the ninja for fHaveDragonTime seconds,
/// turning every enemy it touches into energy, then flies off to TrDisappearPos and is removed.
/// </summary>
public class CSI_Dragon : MonoBehaviour
{
	public Transform TrFollowPos;
	public Transform TrDisappearPos;
	public float fHaveDragonTime;
	public int iHitSpeed;	// sway speed across the lines
	public int iDragonIndex;	// 1 flies above the ninja, 2 below
	public Vector3 v3Offset = new Vector3(60, 40, 0);
	public float flLeaveSpeed = 600;
	float flAngle;

	void Update()
	{
		if (fHaveDragonTime > 0)
		{
			fHaveDragonTime -= CSNinja.adjustDeltaTime;
			flAngle += iHitSpeed * CSNinja.adjustDeltaTime;
			float y = (iDragonIndex == 1 ? 1 : -1) * v3Offset.y + Mathf.Sin(flAngle) * v3Offset.y;
			transform.position = TrFollowPos.position + new Vector3(v3Offset.x, y, v3Offset.z);
			return;
		}
		Vector3 dir = TrDisappearPos.position - transform.position;
		if (dir.magnitude < flLeaveSpeed * CSNinja.adjustDeltaTime)
			Destroy(gameObject);
		else
			transform.position += dir.normalized * flLeaveSpeed * CSNinja.adjustDeltaTime;
	}

	void OnTriggerEnter(Collider collider)
	{
		if (fHaveDragonTime > 0 && collider.tag.Contains("enemy") && !collider.tag.Contains("ninja") && collider.gameObject.activeSelf)
		{
			CSNinja.singleNinja.EnemyTurnToEnergy(collider.transform.position, 3, !PublicHolder.Instance.GlobalData.AllSmallEnemys.Contains(collider.gameObject));
			collider.gameObject.SendMessage("DestroySelf");
		}
	}
}
