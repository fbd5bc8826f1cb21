/*
 * Shows the rate-the-app prompt attached to the main camera. Choosing to rate first makes sure the
 * connection is alive, then asks the server for the rating reward. On a server reply with code 0
 * it refreshes the bank, saves a PlayerPrefs flag and opens the store rating. Every network
 * handler is unsubscribed when it runs and again in OnDestroy.
 */
using UnityEngine;
using CSInterface;
using ClientProvider;
using DataFormat;

public class CSGoToAppStore : MonoBehaviour
{
    public Vector3 vPosOnCamera;

    // Use this for initialization
	void Start ()
    {
        // Parenting to the camera keeps the prompt at vPosOnCamera as the camera moves.
        transform.parent = Camera.mainCamera.transform;
        transform.localPosition = vPosOnCamera;
	}

    /// <summary>
    /// 以后再去评价吧
    /// </summary>
    void ClickLaterRate()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
            return;

        Destroy(gameObject);
    }

    /// <summary>
    /// 去评分啦
    /// </summary>
    void ClickGoToRate()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
            return;

        CSBtnManager.singleBtnManager.DisableBtn(3);

        // When HeartBeat fails, the server call waits until the network status changes, and
        // OnClickGoToRate then receives the outcome.
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            // Removing before adding keeps repeated clicks from subscribing the handler twice.
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickGoToRate;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickGoToRate;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
            return;
        }

        OnClickGoToRate(true);
    }

    /// <summary>
    /// 连接成功显示等待框
    /// </summary>
    void OnClickGoToRate(bool isSuccess)
    {
        print(" on click go to rate" + isSuccess);
        
        // Unsubscribes first, so a later status change does not send the request again.
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickGoToRate;

        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_Share2AppStoreAndReward_Event -= OnShare2AppStoreAndReward;
            PublicHolder.Instance.NetworkCallback.Callback_Share2AppStoreAndReward_Event += OnShare2AppStoreAndReward;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.Share2AppStoreAndReward(PublicHolder.Instance.GlobalData.myId, true);
        }
    }

    void OnShare2AppStoreAndReward(bool isSuccess, Table tab)
    {
        print("OnShare2AppStoreAndReward" + isSuccess + tab);
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_Share2AppStoreAndReward_Event -= OnShare2AppStoreAndReward;

        // 请求回来分享成功
        if (isSuccess && tab != null)
        {
        	int code = 0;
            // The first cell of the first row holds the result code. Code 0 means the reward was
            // granted; any other value, including unparseable text, shows the already-shared
            // message.
            if (!int.TryParse(tab.Value[0][0], out code))
            {
                code = 0;
            }
            switch (code)
            {
                case 0:
                    PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1],true);
                    PlayerPrefs.SetString("IsRatingAppStore", "1");
                    PublicHolder.rateApp(); 
                    Destroy(gameObject);
                    break;
                default:
                    // 此账号分享过了
                    CSReceiveRewardDialog.Instance.ShowReceivedWord("谢谢你！此账号已分享过,我们会努力做的更好！", 2f);
                    Destroy(gameObject);
                    break;
            }
        }

        // 因为下载过程中会屏蔽网络请求
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
    }
    
    /// <summary>
    /// Detaches both handlers so that no callback reaches this component after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickGoToRate;
        PublicHolder.Instance.NetworkCallback.Callback_Share2AppStoreAndReward_Event -= OnShare2AppStoreAndReward;
    }
}
