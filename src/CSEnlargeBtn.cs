/*
 * Springs the object's scale up to one over 0.5 s, ignoring time scale.
 */
using UnityEngine;

public class CSEnlargeBtn : MonoBehaviour {

	// Use this for initialization
	void Start () {
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.spring));
	}
}
