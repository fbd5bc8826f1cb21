using UnityEngine;

/// <summary>
/// Aimed bamboo spear: it waits in its level piece until the ninja is within flAimDis, then leaves
/// the piece (isChangeParent) and flies straight at where the ninja was.
/// </summary>
public class CSEnemy_flyBamAim : MonoBehaviour
{
	public bool isChangeParent;
	public float flAimDis = 250;
	public float flSpeed = 250;
	Vector3 v3Dir;

	void Update()
	{
		if (PublicHolder.Instance.GlobalData.theGameState != GameState.Gaming)
			return;
		Transform ninja = CSNinja.singleNinja.transform;
		if (isChangeParent)
		{
			transform.position += v3Dir * flSpeed * CSNinja.adjustDeltaTime;
			if (Camera.mainCamera.transform.position.x - transform.position.x > 300)
				DestroySelf();
		}
		else if (transform.position.x - ninja.position.x < flAimDis)
		{
			isChangeParent = true;
			transform.parent = Camera.mainCamera.transform.parent;
			v3Dir = (ninja.position - transform.position).normalized;
		}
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
