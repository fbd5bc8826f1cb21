using UnityEngine;

/// <summary>
/// One of the two balance-beam tiles of the track: when it falls flJumpDis behind the camera it
/// jumps that far ahead, so the two tiles pave the run endlessly.
/// </summary>
public class CSLineMove : MonoBehaviour
{
	public GameObject[] ObjLines;	// the beam pieces of this tile
	public float flJumpDis = 960;

	void Update()
	{
		if (Camera.mainCamera.transform.position.x - transform.position.x > flJumpDis)
			transform.position += Vector3.right * flJumpDis;
	}

	// A new run: every piece is back.
	public void ActiveAllLines()
	{
		foreach (GameObject line in ObjLines)
			line.SetActive(true);
	}
}
