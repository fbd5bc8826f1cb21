/*
 * Renders this camera into a screen-sized RenderTexture and shows that texture on every TrShowObj
 * with falling opacity. Each frame the camera follows TrTarget in X and Y while keeping its own Z.
 */
using UnityEngine;


[RequireComponent(typeof(Camera))]
public class CSTakePhoto : MonoBehaviour {

    public Transform TrTarget;
    public Transform[] TrShowObj;
    RenderTexture buffer;
    Vector3 lastPhotoPos = Vector3.zero;
    public float DistanceGap = 1;
    int capacity = 0;
	void Start () {
        capacity = TrShowObj.Length;
        buffer = new RenderTexture(Screen.width, Screen.height, 0);
        Begin();
	}

    void Begin()
    { 
        camera.targetTexture = buffer;
        for (int i = 0; i < capacity; i++ )
        {
            TrShowObj[i].renderer.material.SetTexture("_MainTex", buffer);
            // Alpha drops by 0.1 per index: 0.4, 0.3, 0.2 and 0.1, then 0 for the fifth object and
            // negative beyond that.
            TrShowObj[i].renderer.material.SetFloat("_Alpha", 0.4f - i * 0.1f);
        }
        camera.enabled = true;
    }
    void End()
    {
        camera.enabled = false;
    }
	// Update is called once per frame
	void Update () {
        lastPhotoPos = camera.transform.position;
        lastPhotoPos.x = TrTarget.position.x;
        lastPhotoPos.y = TrTarget.position.y;
        camera.transform.position = lastPhotoPos;
    }
}
