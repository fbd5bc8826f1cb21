/*
 * Runs one pooled coin from spawn to payout. ResetData chooses its value, height and visual child,
 * registers it in GlobalData.AllCoins, and adds its value to the CoinBonus block under iCoinTag.
 * Update moves it each frame according to state: homing, bobbing as a big coin, or scrolling with
 * the world. CoinChangeTrail collects it: it plays effects, sends coin trail objects from
 * CSEnemyInit.qCoinTrail toward the ninja, and ends in DestroySelf. DestroySelf unregisters the
 * coin and either returns it to CSEnemyInit.qCoins or destroys it. CSClearScreen and CSCoinMove
 * also read or edit the same AllCoins list.
 */
using UnityEngine;

/// <summary>
/// 金币类
/// 
/// </summary>
public class CSCoin : MonoBehaviour
{
    public GameObject[] ObjCoins;
    private GameObject theCurrentCoin;

    public GameObject p_coinget;
    public GameObject p_coinTrail;

    public PackedSprite PSCoin;

	public float SpeedFactor = 1;
	public float Curve = 1;
	public float CurTime = 1;
    
    //NotCN:位置、速度
	public Transform target;
	private Transform myTrans;
	public int flMoveFactor;
	public bool isToNinja				= false;	//NotCN:是否被能量化
	public  Transform TargetNinja;		//NotCN:目标相关。
	public int coinValue;
	public float Height					= 0f;
	public bool isBigCoin;
	public bool isSingleCoin			= false;
    public int iCoinTag;

	void Start () 
	{
        ResetData();
    }
    /// <summary>
    /// Used on reuse from the pool. It clears Height and coinValue so ResetData rerolls them.
    /// Values set within 0.005 s, before the Invoke fires, survive because ResetData keeps non-zero
    /// ones.
    /// </summary>
    public void InitialData()
    {
        Height = 0;
        coinValue = 0;
        isToNinja = false;
        TrFollowTarget = null;
        Invoke("ResetData", 0.005f);
    }

    public void ResetData()
    {
        // Zero means unset. The int overload of Random.Range gives -72 to 99 inclusive.
        if (Height == 0)
        {
            Height = Random.Range(-72, 100);
        }
        if (coinValue == 0)
        {
            // The int overload of Random.Range gives 1, 2 or 3.
            coinValue = Random.Range(1, 4);
        }

        if (!isBigCoin)
        {
            if (coinValue < 1 || coinValue >= 4)
            {
                coinValue = 1;
            }

            if (theCurrentCoin == null)
            {
                InitNewCoin(coinValue);
            }
            else if (!theCurrentCoin.name.Contains(coinValue.ToString()))
            {
                Destroy(theCurrentCoin);
                InitNewCoin(coinValue);
            }
            // Every ResetData on a small coin adds to CoinBonus under iCoinTag. CoinChangeTrail
            // later calls CountDown with the same tag.
            AddValue2BonusSystem();
        }
        
        if (TargetNinja == null)
        {
            TargetNinja = CSNinja.singleNinja.transform;
        }
        // Coin trails fly to the ninja's TrCoinDes, not to the ninja's own transform.
        target = TargetNinja.GetComponent<CSNinja>().TrCoinDes;
        //NotCN: 加入金币列表
        PublicHolder.Instance.GlobalData.AllCoins.Add(gameObject);

        //NotCN：获取可以控制的transform自身
        myTrans = transform;

        // Single and big coins are placed at Height. When a follow target exists whose name lacks
        // "TrLastTarget", they are also placed disgap to its right.
        if (isSingleCoin || isBigCoin)
        {
            if (TrFollowTarget != null && !TrFollowTarget.name.Contains("TrLastTarget"))
            {
                myTrans.position = new Vector3(TrFollowTarget.transform.position.x + disgap, Height, 0);
            }
            else
            {
                myTrans.position = new Vector3(myTrans.position.x, Height, 0);
            }
        }
    }

    private void InitNewCoin( int _idx)
    {
        // Values 1 to 3 map to ObjCoins elements 0 to 2.
        theCurrentCoin = (GameObject)Instantiate(ObjCoins[_idx-1]);
        theCurrentCoin.transform.parent = transform;
        theCurrentCoin.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 金币添加到奖励系统中
    /// </summary>
    private void AddValue2BonusSystem()
    {
        uint _AddValue = 0;
        // Value 1, 2 or 3 adds 10, 20 or 30 bonus units.
        switch (coinValue)
        {
            case 1: _AddValue = 10;
                break;
            case 2: _AddValue = 20;
                break;
            case 3: _AddValue = 30;
                break;
            default: _AddValue = 10;
                return;
        }
        PublicHolder.Instance.GlobalData.CoinBonus.AddBlockUnit(iCoinTag,_AddValue);
    }

    
	void Update () 
	{

		//NotCN:如果全局数据不存在时直接返回
		if(PublicHolder.Instance.GlobalData==null)
		{
			return;
		}

        if (PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
        {
            if (TargetNinja == null)
            {
                CoinChangeTrail();
                return;
            }

            //NotCN:如果被吸引，前移至忍者位置
            if (isToNinja)
            {
                // Homing moves 500 units per adjusted second until the coin is within 30 units,
                // then collects it.
                if ((myTrans.position - TargetNinja.position).magnitude >= 30f)
                {
                    myTrans.position += (TargetNinja.position - myTrans.position).normalized * CSNinja.adjustDeltaTime * 500;
                }
                else
                {
                    CoinChangeTrail();
                }
            }
            else if (isBigCoin)
            {
                // Angle advances by π × CurTime per adjusted second, so with CurTime 1 one full
                // bob takes 2 s, swinging Curve units around Height.
                angle += CSNinja.adjustDeltaTime * Mathf.PI * CurTime;
                // Beyond 240 units ahead of the camera, a big coin scrolls like ordinary coins.
                // Closer in, it moves at 50 − 50 × SpeedFactor, so a SpeedFactor of 1 holds it
                // still in world x.
                if (myTrans.position.x >= Camera.mainCamera.transform.position.x + 240)
                {
                    myTrans.position += Vector3.right * CSNinja.adjustDeltaTime * (100 - PublicHolder.Instance.GlobalData.flBaseMoveRate * PublicHolder.Instance.GlobalData.flmoveRate);
                }
                else
                {
                    myTrans.position += new Vector3((50 - 50 * SpeedFactor) * CSNinja.adjustDeltaTime, 0, 0);
                }

                myTrans.position = new Vector3(myTrans.position.x, Height + Mathf.Sin(angle) * Curve, myTrans.position.z) ;
            }
            else if (!CSNinja.isChangingBG)
            {
                // For example, flBaseMoveRate 100 and flmoveRate 1.5 give 100 − 150 = −50, so the
                // coin drifts left 50 units per adjusted second.
                myTrans.position += Vector3.right * CSNinja.adjustDeltaTime * (100 - PublicHolder.Instance.GlobalData.flBaseMoveRate * PublicHolder.Instance.GlobalData.flmoveRate);
                
            }
            else
            {
                // While the background changes, coins sweep left at a fixed 350.
                myTrans.position += Vector3.left * CSNinja.adjustDeltaTime * 350;
            }

			//NotCN:忍者退回越远时,销毁弹出
			if (Camera.mainCamera.transform.position.x - myTrans.position.x > 300f && !isToNinja)
			{
				DestroySelf();
			}
		}

        //NotCN：结算状态时清除该对象
		if(PublicHolder.Instance.GlobalData.theGameState==GameState.Result)
		{
			DestroySelf();
		}
	}
    


	//NotCN：快到忍者身边时
    private void CoinChangeTrail()
    {
		//NotCN：忍者获得能量
        CSNinja.singleNinja.CoinCount++;
        
        //NotCN：如果忍者未出现时立即中止
        if (TargetNinja == null)
        {
            return;
        }

        CSNinja.singleNinja.PlayNinjaHeadAnim(1, 0.5f);

        // The exact y of -32 or -78 chooses which variant of the coin sound plays.
        if (TargetNinja.position.y == -32f || TargetNinja.position.y == -78f)//判断忍者是否走在猎人所处的地方
        {
            CSAudioControl.singleAudio.PlayCoinGet(false);
        }
        else 
        {
            CSAudioControl.singleAudio.PlayCoinGet(true);
        }

        //NotCN：生成获得金币特效
        Instantiate(p_coinget, transform.position,Quaternion.identity);

        //NotCN:获得金币、金币轨迹、轨迹创建生命值
        int coincount=1;
        // A big coin sends 10 trails worth 1 each. A small coin sends one trail at its value and
        // counts down its CoinBonus block.
        if (isBigCoin)	//NotCN:大对象
        {
            coincount=10;
            coinValue = 1;
        }
        else
        {
            PublicHolder.Instance.GlobalData.CoinBonus.CountDown(iCoinTag);
        }


		GameObject theTrail = null;
		for (int i = 0; i < coincount; i++)
		{
            // Pooled trails are reused first; a destroyed entry taken from the queue is skipped,
            // so fewer trails are sent that time.
            if (CSEnemyInit.qCoinTrail.Count <= 0)
            {
                theTrail = (GameObject)Instantiate(p_coinTrail, transform.position + new Vector3(0f, 0f, -100f), Quaternion.identity);
            }
            else
            {
                theTrail =CSEnemyInit.qCoinTrail.Dequeue();
                if (theTrail == null)
                    continue;
                // Trails start 100 units nearer the camera in z than the coin.
                theTrail.transform.position = transform.position + new Vector3(0f, 0f, -100f);
                theTrail.SetActive(true);
            }

			///设置忍者获得能量
			CSCoin_Trail trail = theTrail.GetComponent<CSCoin_Trail>();
			trail.CoinValue = coinValue;
			trail.target = target;
            // ResetCoinTrail parents the trail under target, so target must be set before this
            // call.
            trail.ResetCoinTrail();
		}

        DestroySelf();
	}


    /// <summary>
    /// 从矩阵链表中移除
    /// </summary>
    private void RemoveFromList()
    {
        DestroySelf();
    }
    //NotCN：当开销金币对象
	private void DestroySelf()
	{
        if (PublicHolder.Instance.GlobalData.AllCoins.Contains(gameObject))
        {
            PublicHolder.Instance.GlobalData.AllCoins.Remove(gameObject);
        }

        // Coins are pooled while the queue holds 10 or fewer, so up to 11 wait for reuse; beyond
        // that they are destroyed.
        if (CSEnemyInit.qCoins.Count <= 10)
        {
            CSEnemyInit.qCoins.Enqueue(gameObject);
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
	}


	float angle;//NotCN:角度修改
	public Transform TrFollowTarget;//NotCN:跟随目标
	public float disgap;//NotCN:间隔


    /// <summary>
    /// Unity's Destroy path also unregisters the coin, so AllCoins never keeps a destroyed entry
    /// from it.
    /// </summary>
    void OnDestroy()
    {
        if (PublicHolder.Instance.GlobalData != null)
        {
            if (PublicHolder.Instance.GlobalData.AllCoins.Contains(gameObject))
            {
                PublicHolder.Instance.GlobalData.AllCoins.Remove(gameObject);
            }
        }
    }
}
