using UnityEngine;

using ClientProvider;

/// <summary>
/// Holds no behaviour; Start and Update are empty.
/// </summary>
public class CSCustomerService : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
