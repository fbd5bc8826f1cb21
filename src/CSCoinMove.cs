/*
 * Scrolls a group of coins, created 250 units ahead of the camera at y = -32, to the left at
 * flmoveRate × flBaseMoveRate while the game is Gaming. When it trails the camera by more than
 * flDestroyDis, or the state turns to Result, it unregisters its coins from GlobalData.AllCoins
 * and destroys itself.
 */
using UnityEngine;

/// <summary>
/// 
/// 金币组移动类
/// 
/// 
/// </summary>
public class CSCoinMove : MonoBehaviour {

    //NotCN：0：位置，1，销毁
	private Transform myTrans;
    public float flDestroyDis;
    
	void Start () {
        myTrans = transform;
       myTrans.position = new Vector3(Camera.mainCamera.transform.position.x + 250, -32f, 0);
       
    }
    void Update()
    {
        //NotCN:如果全局数据不存在时直接返回
        if (PublicHolder.Instance.GlobalData == null)
        {
            return;
        }

        if (PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
        {
            myTrans.position -= new Vector3(PublicHolder.Instance.GlobalData.flmoveRate * CSNinja.adjustDeltaTime * PublicHolder.Instance.GlobalData.flBaseMoveRate, 0f, 0f);
        }

        //NotCN: 超出距离或进入结算状态时销毁
        if (Camera.mainCamera.transform.position.x - myTrans.position.x > flDestroyDis ||
            PublicHolder.Instance.GlobalData.theGameState == GameState.Result)
        {
            DestroySelf();
        }
    }

    public GameObject[] allCoins;
    private void DestroySelf()
    {
        // Each child coin is taken out of the shared list before the group and its children are
        // destroyed.
        for (int i = 0; i < allCoins.Length;i++)
        {
            if (allCoins[i] != null)
            {
                PublicHolder.Instance.GlobalData.AllCoins.Remove(allCoins[i]);
            }
        }
        Destroy(gameObject);
    }
}
