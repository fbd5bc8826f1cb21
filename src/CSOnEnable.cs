/*
 * Show moves the object under TrEnableContainer at ShowV3; Hide moves it under TrDisableContainer
 * and deactivates it.
 */
using UnityEngine;

public class CSOnEnable : MonoBehaviour
{
	public Transform TrDisableContainer;
	public Transform TrEnableContainer;
	public Vector3 ShowV3;
	public int iOnEnableTag = -1;
	public void Show()
	{
		transform.parent = TrEnableContainer;
		transform.localPosition = ShowV3;
	}
	
	public void Hide()
	{
		transform.parent = TrDisableContainer;
		gameObject.SetActive(false);
	}
}
