using UnityEngine;

/// <summary>
/// Blade hazard. theBlade carries the blade sprite (frame 1 bloody); Height (1-3) sets where a
/// ninja is pinned on it.
/// </summary>
public class CSEnemy_Blade : MonoBehaviour
{
	public GameObject theBlade;
	public int Height;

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
