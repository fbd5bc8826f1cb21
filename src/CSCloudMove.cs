/*
 * Drifts a cloud each frame against moveDir, scaled by factor and CSNinja.adjustDeltaTime. It
 * gives each cloud a random uniform scale between 0.7 and 1, and destroys the cloud once it trails
 * the camera by more than flDestroyDis or the game leaves the Gaming state.
 */
using UnityEngine;

/// <summary>
/// 云移动类
/// 
/// </summary>
public class CSCloudMove : MonoBehaviour {
	
	//NotCN:位置、销毁
	private Transform myTrans;
    public float flDestroyDis;
    public Vector3 moveDir;
    public float factor;

    void Start() 
    {
        myTrans = transform;

        myTrans.localScale = Vector3.one * Random.Range(0.7f, 1f);
    }
    void Update() 
    {
        if (PublicHolder.Instance.GlobalData == null)
        {
            return;
        }

        // Subtracting moves the cloud opposite to moveDir; for example, moveDir (1,0) with factor
        // 20 moves it left 20 units per adjusted second.
        myTrans.position = new Vector3(
                         myTrans.position.x - moveDir.x * factor * CSNinja.adjustDeltaTime, 
                         myTrans.position.y - moveDir.y * factor * CSNinja.adjustDeltaTime,
                         myTrans.position.z);

        if (Camera.mainCamera.transform.position.x - myTrans.position.x > flDestroyDis || PublicHolder.Instance.GlobalData.theGameState != GameState.Gaming)
        {
            DestroySelf();
        }
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }
}
