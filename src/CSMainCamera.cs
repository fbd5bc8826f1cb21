using UnityEngine;

/// <summary>
/// Keeps the main camera offsetX ahead of the running ninja. It does not follow while the ninja
/// hangs under the camera (menu, intro, some deaths).
/// </summary>
public class CSMainCamera : MonoBehaviour
{
	public float offsetX;
	public Transform TrFunTuanCamera;	// camera of the rice-ball (energy) view

	void LateUpdate()
	{
		if (CSNinja.singleNinja == null)
			return;
		Transform ninja = CSNinja.singleNinja.transform;
		if (ninja.parent != transform)
			transform.position = new Vector3(ninja.position.x + offsetX, transform.position.y, transform.position.z);
	}
}
