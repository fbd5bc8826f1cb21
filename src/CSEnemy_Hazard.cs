using UnityEngine;

/// <summary>
/// Spider, saw, bomb and dart: hazards with no behaviour of their own. Turned into energy
/// (DestroySelf) or cleared (RemoveFromList), they leave their list and the track.
/// </summary>
public class CSEnemy_Hazard : MonoBehaviour
{
	void RemoveFromList()
	{
		DestroySelf();
	}

	void DestroySelf()
	{
		PublicHolder.Instance.GlobalData.AllEnemys.Remove(gameObject);
		PublicHolder.Instance.GlobalData.AllSmallEnemys.Remove(gameObject);
		Destroy(gameObject);
	}
}
