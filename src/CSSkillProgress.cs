using UnityEngine;

public class CSSkillProgress : MonoBehaviour {

    public Transform TrProgress;
    public float fStartX;
    public float fDis;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// percent runs 0 to 1; at 0.25 the texture is shifted by 0.75 and the bar sits at fStartX +
    /// fDis/4.
    /// </summary>
    public void ShowProgress(float percent)
    {
        TrProgress.gameObject.renderer.material.mainTextureOffset = new Vector2(1 - percent, 0);
        TrProgress.localPosition = new Vector3(fStartX + fDis * percent, TrProgress.localPosition.y, TrProgress.localPosition.z);
    }
}
