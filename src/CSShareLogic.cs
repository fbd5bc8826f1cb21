/*
 * Runs a share panel attached to the camera. Start plays a shutter sound and fades a white overlay
 * in and out as a flash, chaining through iTween oncomplete callbacks to CaptureScreenShot and
 * then DeactiveTheWhite, which springs the close button into view. The share handlers send the
 * screen area between TrLowerLeft and TrUpperRight through PublishChannelHandler, and each one is
 * counted in MsgSystem and the share activity. Closing notifies TrParent and destroys the panel.
 */
using UnityEngine;

public class CSShareLogic : MonoBehaviour {

    public Transform TrLowerLeft;
    public Transform TrUpperRight;
    public Transform TrWhite;
    public Transform TrCloseBestShareBtn;
    public SpriteText STPlayerName;
    public Transform TrParent;
    public Vector3 vPosOnCamera ;
    public Transform TrDownloadYixin ;
    public string FriendName;
    public CSReuseablePicture PSCharacter;

	// Use this for initialization
	void Start () 
    {
        transform.parent = Camera.mainCamera.transform ;
        transform.localPosition = vPosOnCamera ;
        CSAudioControl.singleAudio.PlayAu_Shutter() ;

        STPlayerName.Text = PublicHolder.Instance.GlobalData.myNickName;
        TrWhite.gameObject.SetActive(true);
        // Fades the overlay to alpha 0.6 in 0.2 s; oncomplete names CaptureScreenShot on this
        // object by string, so renaming that method breaks the chain.
        iTween.ColorTo(TrWhite.gameObject, iTween.Hash(new object[] { "a", 0.6f, "time", 0.2f, "oncomplete", "CaptureScreenShot", "oncompletetarget", gameObject }));

        CSGlobalData tempGlobalData = PublicHolder.Instance.GlobalData;
        // Loads the ninja stored in iPreContinueNinja into the handler before its name is read on
        // the next line.
        tempGlobalData.ninjaHandler.HandleNinja((NinjaName)CSNinja.singleNinja.iPreContinueNinja);
        // Clamps the frame to the range 0 to NinjaKind-1; for example, with NinjaKind 5 a value of
        // 7 plays frame 4.
        PSCharacter.DoAnim(Mathf.Clamp((int)tempGlobalData.ninjaHandler.NinjaName, 0, tempGlobalData.NinjaKind - 1));
	}

    /// <summary>
    /// 发写给朋友
    /// </summary>
    private void ClickSentToFriend()
    {
        // Without SDK support, the download panel opens and nothing is sent or counted.
        if( false == PublishChannelHandler.Singleton.Channel.IsSDKSupport() )
        {
            TrDownloadYixin.gameObject.SetActive( true );
        }
        else
        {
            HideCloseBtnForAMoment() ;
            PublishChannelHandler.Singleton.StartSendImageToFriend( TrLowerLeft , TrUpperRight , GetYixinShareDes() );
            PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(2, 1);
        }
    }

    /// <summary>
    /// 发到朋友圈
    /// </summary>
    private void ClickShareToFriendCircle()
    {
        if( false == PublishChannelHandler.Singleton.Channel.IsSDKSupport() )
        {
            TrDownloadYixin.gameObject.SetActive( true ) ;
        }
        else
        {
            HideCloseBtnForAMoment() ;
            PublishChannelHandler.Singleton.StartSendImageToFriendCircle( TrLowerLeft , TrUpperRight , GetYixinShareDes() );
            PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(2, 1);
        }
    }

    /// <summary>
    /// 产生一个分享文字.
    /// </summary>
    /// <returns></returns>
    private string GetYixinShareDes()
    {
        // The text depends on theYixinShareType. GetNewTitle names the title one step above the
        // current Title, FriendUp uses FriendName (which must be set beforehand), and any other
        // type yields an empty string.
        string name = PublicHolder.Instance.GlobalData.myNickName;

        switch( PublicHolder.Instance.GlobalData.theYixinShareType )
        {
            case YixinShareWordType.AcceptRankBonus:
                return "#忍者必须死2# 专注作死20年，穷矮挫也有春天,【 " + name + "】在#忍者必须死#中找到人生新方向，且战且胜，获得炸鸡加啤酒等丰厚奖励！"  ;
            case YixinShareWordType.GetNewTitle:
                return "#忍者必须死2# 在多次被蜘蛛咬死、飞矛插死、大嘴蝠撞晕、并抵制住女神诱惑，【" + name + "】终练就作死真本领，顺利通过了忍阶考试，获得\"" + PublicHolder.Instance.GlobalData.Title.GetTitleNameByTitle( ( TitleName ) ( ( ( int ) ( PublicHolder.Instance.GlobalData.Title.Title ) ) + 1 ) ) + "\"称号。" ;
            case YixinShareWordType.BestRecord:
                return "#忍者必须死2# 上刀山，下火海，【"+name+"】作死技术突破天际，走向人生巅峰。" ;
            case YixinShareWordType.RankUp:
                return "#忍者必须死2# 人不作死枉少年，【"+name+"】在每日花样作死大赛中，成功躲过100只蝙蝠袭击。完美！名次UP ！";
            case YixinShareWordType.FriendUp:
                return "#忍者必须死2# 【" + name + "】在好友排名中超越【" + FriendName + "】，并温柔地捅了他一刀，获得暗算好友的新成就。不服气吗？有种用你小短腿来追我呀~";
            default:
                return string.Empty ;
        }
    }

    /// <summary>
    /// These two handlers send only the image, with no SDK check and no description.
    /// </summary>
    private void ClickSentToWXFriend()
    {
        HideCloseBtnForAMoment() ;
        PublishChannelHandler.Singleton.StartSendImageToFriendWX( TrLowerLeft , TrUpperRight ) ;
        PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(2, 1);
    }

    private void ClickSentToWXCircle()
    {
        HideCloseBtnForAMoment();
        PublishChannelHandler.Singleton.StartSendImageToFriendCircleWX( TrLowerLeft , TrUpperRight ) ;
        PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(2, 1);
    }

    private void HideCloseBtnForAMoment()
    {
        // Every share path passes through here, so the share activity is recorded once per share;
        // the close button then shrinks to zero and grows back over 0.5 s.
        PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.ShareForYXWX, 1);
        TrCloseBestShareBtn.localScale = Vector3.zero ;
        iTween.ScaleTo( TrCloseBestShareBtn.gameObject , iTween.Hash( "scale" , Vector3.one , "time" , 0.5f ) ) ;
    }

    private void CaptureScreenShot()
    {
        // Second step of the flash: fades the overlay back to alpha 0 over 0.4 s, then calls
        // DeactiveTheWhite by name.
        iTween.ColorTo( TrWhite.gameObject , iTween.Hash( "a" , 0f , "time" , 0.4f , "oncomplete" , "DeactiveTheWhite" , "oncompletetarget" , gameObject ) ) ;
    }

    private void DeactiveTheWhite()
    {
        TrWhite.gameObject.SetActive(false);
        iTween.ScaleTo( TrCloseBestShareBtn.gameObject , iTween.Hash( "scale" , Vector3.one , "time" , 0.5f , "easetype" , iTween.EaseType.spring ) ) ;
    }

    /// <summary>
    /// 关闭分享
    /// </summary>
    private void ClickCloseShareBtn()
    {
        // SendMessage by default expects some component on TrParent to handle OnCloseShareBtn.
        TrParent.SendMessage( "OnCloseShareBtn" ) ;
        Destroy( gameObject ) ;
    }

    private void ClickDownloadYixin()
    {
        TrDownloadYixin.gameObject.SetActive( false ) ;
        Application.OpenURL( "http://www.yixin.im/" ) ;
    }

    private void ClickCloseDownLoadYixin()
    {
        TrDownloadYixin.gameObject.SetActive( false ) ;
    }
}
