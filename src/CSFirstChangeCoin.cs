/*
 * Shows or hides two first-change-coin markers, each by its own flag.
 */
using UnityEngine;

public class CSFirstChangeCoin : MonoBehaviour {
	public Transform TrFirstChangeCoin1;
	public Transform TrFirstChangeCoin2;
	public void ShowFirstChangeCoin (bool _isFirst1, bool _isFirst2) {
		TrFirstChangeCoin1.gameObject.SetActive (_isFirst1);
		TrFirstChangeCoin2.gameObject.SetActive (_isFirst2);
	}
}
