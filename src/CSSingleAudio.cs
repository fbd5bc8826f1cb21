using UnityEngine;

/// <summary>
/// One-shot audio object. It follows the main camera and destroys itself after iExistTime seconds
/// unless isDestroy is cleared.
/// </summary>
public class CSSingleAudio : MonoBehaviour {

    public int iExistTime ;
    public bool isDestroy = true ;

	// Use this for initialization
	void Start () 
    {
        transform.parent = Camera.mainCamera.transform;
        transform.localPosition = Vector3.zero;
        if (isDestroy)
        {
            // iExistTime is an int, so lifetimes are whole seconds. A value of 0 destroys the
            // object at the end of the frame.
            Destroy(gameObject, iExistTime);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
