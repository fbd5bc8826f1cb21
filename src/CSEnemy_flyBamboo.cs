using UnityEngine;

/// <summary>
/// Flying bamboo: rolls left toward the ninja while the run is on. The ninja disables this script
/// when the bamboo sticks in him.
/// </summary>
public class CSEnemy_flyBamboo : MonoBehaviour
{
	public float flSpeed = 200;

	void Update()
	{
		if (PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
			transform.position += Vector3.left * flSpeed * CSNinja.adjustDeltaTime;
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
