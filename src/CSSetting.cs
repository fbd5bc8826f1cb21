/*
 * Drives a settings panel attached to the main camera. It reads and writes the shared
 * PublicHolder.Instance.GlobalData values for music, sound effects, the FanTuan reminder,
 * operation mode and nickname changes, and redraws the matching buttons and labels after each
 * change. ShowBtn switches between three tabs. The help tab lists question/answer pairs that Start
 * builds into a QASystem and hands to SLQA. Closing sends the reminder flag to the server only if
 * it differs from the value captured in Start, then destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSSetting : MonoBehaviour {

    public Vector3 vPosOnCamera ;
    /// <summary>
    /// TrBtnEn, TrBtnDis, STDescribe and TrSettingItems are parallel arrays indexed by tab; ShowBtn
    /// loops over TrBtnEn.Length, so the other three must be at least that long.
    /// </summary>
    public Transform []TrBtnDis;
    public Transform []TrBtnEn;
    public SpriteText[] STDescribe;
    public Transform [] TrSettingItems ;

    string strActiveCode;
    public Transform TrBtnMusicOn;
    public Transform TrBtnMusicOff;
    public SpriteText STState0;
    public Transform TrBtnSoundOn;
    public Transform TrBtnSoundOff;
    public SpriteText STState1;
    public Transform TrBtnFanTuanOn;
    public Transform TrBtnFanTuanOff;
    public SpriteText STState2;
    public Transform TrGuestLogin ;
    public Transform TrYixinLogin ;
    public PackedSprite PSLeftRight ;
    public PackedSprite PSUpDown ;
    /// <summary>
    /// Holds the reminder flag as it stood when Start ran, so ClickCloseSetting can tell whether it
    /// changed while the panel was open.
    /// </summary>
    private int preFanTuanRemin ;

    public CCScrollList SLQA ;
    public GameObject ObjQuickLooking ;
    
    public SpriteText STVersion ;

    public Transform TrGoToForumBtn ;

    public SpriteText STChangeNickNameFree ;
    public Transform TrChangeNickNameCost ;
    public GameObject ObjNameNinja ;
    /// <summary>
    /// The rename panel created by ClickChangeNickName; it receives this instance through csSetting
    /// so it can call ResetChangeNinjaCost.
    /// </summary>
    GameObject theNameNinja ;

    QASystem QandASystem = new QASystem() ;
    /// <summary>
    /// Ordered collection of question/answer pairs; AddANewQA appends, so pairs keep the order in
    /// which they were added.
    /// </summary>
    public class QASystem
    {
        private List<AskAndAnswerUnit> mListOfQandA = new List<AskAndAnswerUnit>() ;

        public QASystem()
        {
        }

        /// <summary>
        /// Returns the internal list itself, not a copy.
        /// </summary>
        public List<AskAndAnswerUnit> ListOfQandA
        {
            get { return mListOfQandA; }
        }

        public void AddANewQA( string _question , string _answer )
        {
            mListOfQandA.Add( new AskAndAnswerUnit( _question , _answer ) ) ;
        }
    }

    /// <summary>
    /// Question/answer pair whose two strings are set once in the constructor and exposed
    /// read-only.
    /// </summary>
    public class AskAndAnswerUnit
    {
        private string mQuestion;
        private string mAnswer;

        public AskAndAnswerUnit( string _question , string _answer )
        {
            mQuestion=_question ;
            mAnswer=_answer ;
        }

        public string Question
        {
            get { return mQuestion; }
        }

        public string Answer
        {
            get { return mAnswer; }
        }
    }

	// Use this for initialization
	void Start () 
    {
        // Parenting to the main camera with a fixed local offset keeps the panel in the same
        // screen spot wherever the camera moves.
        transform.parent = Camera.mainCamera.transform ;
        transform.localPosition = vPosOnCamera ;

        // Captured before any toggle can run, so the close handler compares against the value from
        // when the panel opened.
        preFanTuanRemin = PublicHolder.Instance.GlobalData.isFanTuanRemindOn ;

        // The panel opens on tab 0 with the other tabs hidden.
        ShowBtn( 0 );

        ShowPrefsState();

        // The forum button is hidden by zero scale rather than deactivation, and it is shown only
        // for the channel compared here.
        if( PublishChannelTypes.Channel_Yixin == PublishChannelHandler.Singleton.ChannelType )
        {
            TrGoToForumBtn.localScale = Vector3.one ;
        }
        else
        {
            TrGoToForumBtn.localScale = Vector3.zero ;
        }
        //设置问答
        if(PublishChannelTypes.Channel_Yixin == PublishChannelHandler.Singleton.ChannelType)
        {
            // For the first pair and the crash pair, the channel changes only where the answer
            // sends the player for help; every other pair is the same on all channels.
            QandASystem.AddANewQA( "Q:我购买勾玉不成功，该怎么办？" , "A:请先确认支付成功后,稍等片刻等待服务器响应；如果服务器长时间未响应，可重新登录查看勾玉是否到账；若此时勾玉仍未到账，请前往官网game.example联系我们的客服。" ) ;
        }
        else
        {
            QandASystem.AddANewQA( "Q:我购买勾玉不成功，该怎么办？" , "A:请先确认支付成功后,稍等片刻等待服务器响应；如果服务器长时间未响应，可重新登录查看勾玉是否到账；若此时勾玉仍未到账，请联系我们的客服。" ) ;
        }
        QandASystem.AddANewQA( "Q:勾玉的作用是什么?" , "A:勾玉可用于解锁更高级别角色、购买更高级的武器、解锁召唤兽、兑换忍币。" );
        QandASystem.AddANewQA( "Q:忍币的用途都有哪些呢？" , "A:忍币用途包括解锁更高级角色、升级角色、购买更高级武器、强化武器、购买彩蛋、购买技能术等。" );
        QandASystem.AddANewQA( "Q:角色如何升级？" , "A:在登录游戏界面选择“更换角色”，对已选择的角色可通过忍币进行升级，提升后角色的各技能和属性数值将会得到提升。" );
        QandASystem.AddANewQA( "Q:如何让我的武器变得更利害？" , "A:您登录游戏界面选择“更换武器”，对已装备的武器可通过升级物品和忍币进行强化，强化后的武器等级及属性都会得以增强。" );
        QandASystem.AddANewQA( "Q:怎样可以获得升级物品？" , "A:通过勾玉购买、购买幸运彩蛋、每日任务奖励、酷跑掉落等途径均有机会获得珍稀的升级物品，为您的忍者提升能力。" );
        QandASystem.AddANewQA( "Q:我的忍币不够用了，要怎么购买啊？" , "A:您可以点击忍币数量后面的加号，可通过勾玉兑换忍币。当勾玉不足时可进行充值，先购买勾玉后再兑换忍币。" );
        QandASystem.AddANewQA( "Q:怎样才能得到更多饭团呢？" , "A:忍者每跑一次需要消耗一个饭团，饭团消耗完毕则暂时无法游戏。可等待系统在一定时间内做好饭团后继续，也可以通过花费一定费用立即加满。或者通过好友赠送获得饭团。" );
        if(PublishChannelTypes.Channel_Yixin == PublishChannelHandler.Singleton.ChannelType)
        {
            QandASystem.AddANewQA( "Q:我在游戏中经常出现闪退怎么办啊？" , "A:非常抱歉给您游戏带来不好体验。如出现闪退时，建议您关闭游戏进程后重新登录尝试。如经常性登录闪退问题，请您将问题详情、手机型号、手机系统等信息在官方论坛（community.example进入后选择忍者必须死2）中提交。" );
        }
        else
        {
            QandASystem.AddANewQA( "Q:我在游戏中经常出现闪退怎么办啊？" , "A:非常抱歉给您游戏带来不好体验。如出现闪退时，建议您关闭游戏进程后重新登录尝试。如经常性登录闪退问题，请您将问题详情、手机型号、手机系统等信息在客服论坛中提交。" );
        }

        QandASystem.AddANewQA("Q:每日竞赛的规则？", "每日竞赛每天都会根据你的排名给予你声望奖励，同时榜中的对手每周刷新一次，争取更好的名次吧！。");
        QandASystem.AddANewQA("Q:忍阶有什么用？", "A:忍阶是你在忍界中的能力象征，每10阶给予你一个炫酷的称号，同时带来强大的能力。可以从游戏中获得声望以提升忍阶，每日竞赛、任务、试练卡关中都能获得声望。");
        QandASystem.AddANewQA("Q:好友除了给饭团还有什么用？", "A:你死亡的时候可以免费用好友的角色（属性也与好友的一样）接力，添加厉害的好友以获得更高的分数吧！");
        QandASystem.AddANewQA("Q:为什么后面这么难？", "A:忍阶的世界是残酷的，提升自己的实力才能走的更远！为了我们的青春，向夕阳奔跑吧骚年！！");

        // Binds the list only after every pair has been added.
        SLQA.SetDataSource<AskAndAnswerUnit>( QandASystem.ListOfQandA ) ;

        //显示游戏版本
        STVersion.Text = "当前版本:" + PublicHolder.Instance.GlobalData.Version ;

        //修改昵称 
        if( PublicHolder.Instance.GlobalData.iSetNickNameCount >= 2 )
        {
            // From the second change on, renaming costs jades, so the cost marker is shown; below
            // that the free label is shown instead. Example: a count of 1 shows the free label, a
            // count of 2 shows the cost.
            TrChangeNickNameCost.localScale = Vector3.one ;
        }
        else
        {
            STChangeNickNameFree.renderer.enabled = true ;
        }
	}

    /// <summary>
    /// Refreshes every preference control from GlobalData; the toggle handlers later refresh only
    /// their own control.
    /// </summary>
    private void ShowPrefsState()
    {
        ShowMusicState();
        ShowSoundState();
        ShowFanTuanState();

        // iOperationMode doubles as the sprite frame: both sprites play the same index, 0 for the
        // left/right mode and 1 for the up/down mode as set by the click handlers.
        PSLeftRight.DoAnim( PublicHolder.Instance.GlobalData.iOperationMode ) ;
        PSUpDown.DoAnim( PublicHolder.Instance.GlobalData.iOperationMode ) ;

        // A mySnType of 0 shows the guest-login button and hides the other one; any other value
        // does the reverse.
        if( 0 == PublicHolder.Instance.GlobalData.mySnType )
        {
            TrGuestLogin.localScale = Vector3.one ;
            TrYixinLogin.localScale = Vector3.zero ;
        }
        else
        {
            TrGuestLogin.localScale = Vector3.zero ;
            TrYixinLogin.localScale = Vector3.one ;
        }
    }

    /// <summary>
    /// The "on" button is active while music is off and vice versa, so only the button that
    /// switches to the other state is visible; the label shows the current state.
    /// </summary>
    private void ShowMusicState()
    {
        ( ( GameObject ) TrBtnMusicOn.gameObject ).SetActive( !( PublicHolder.Instance.GlobalData.isMusicOn ) ) ;
        ( ( GameObject ) TrBtnMusicOff.gameObject ).SetActive( ( PublicHolder.Instance.GlobalData.isMusicOn ) ) ;

        if( PublicHolder.Instance.GlobalData.isMusicOn )
        {
            STState0.Text = "开" ;
        }
        else
        {
            STState0.Text = "关" ;
        }
    }

    private void ShowSoundState()
    {
        ( ( GameObject ) TrBtnSoundOn.gameObject ).SetActive( !( PublicHolder.Instance.GlobalData.isSoundEffect ) ) ;
        ( ( GameObject ) TrBtnSoundOff.gameObject ).SetActive( ( PublicHolder.Instance.GlobalData.isSoundEffect ) ) ;

        if( PublicHolder.Instance.GlobalData.isSoundEffect )
        {
            STState1.Text = "开" ;
        }
        else
        {
            STState1.Text = "关" ;
        }
        
    }

    /// <summary>
    /// isFanTuanRemindOn is an int: 0 means off and any other value counts as on, unlike the bool
    /// music and sound flags.
    /// </summary>
    private void ShowFanTuanState()
    {
        ( ( GameObject ) TrBtnFanTuanOn.gameObject ).SetActive( 0 == ( PublicHolder.Instance.GlobalData.isFanTuanRemindOn ) ) ;
        ( ( GameObject ) TrBtnFanTuanOff.gameObject ).SetActive( !( 0 == ( PublicHolder.Instance.GlobalData.isFanTuanRemindOn ) ) ) ;

        if( 0 == PublicHolder.Instance.GlobalData.isFanTuanRemindOn )
        {
            STState2.Text = "关";
        }
        else
        {
            STState2.Text = "开";
        }
    }
    //-----------------------------------
    private void ShowBtn( int _idx )
    {
        for( int a = 0 ; a < TrBtnEn.Length ; a++ )
        {
            TrBtnEn[a].localScale = Vector3.one * ( a == _idx ? 1 : 0 );
            TrBtnDis[a].localScale = Vector3.one * ( a == _idx ? 0 : 1 );
            if( a == _idx )
            {
                STDescribe[a].FontColor = Color.black ;
            }
            else
            {
                STDescribe[a].FontColor = new Color( .72f , .72f , .72f , 1 );
            }
            TrSettingItems[a].gameObject.SetActive( a == _idx ) ;
        }
    }

    //点击游戏设置
    private void ClickGameSetting()
    {
        ShowBtn( 0 );
    }

    /// <summary>
    /// Returns while the button manager reports buttons disabled; otherwise buttons are disabled
    /// for one second, so repeated taps cannot start a second account switch.
    /// </summary>
    private void ClickChangeYixinID()
    {
        if( ( null != CSBtnManager.singleBtnManager ) && ( CSBtnManager.singleBtnManager.isBtnNotWork ) )
        {
            return ;
        }

        //更换易信账号时需要设置一个按钮禁用,以防止假死状态
        if( null != CSBtnManager.singleBtnManager )
        {
            CSBtnManager.singleBtnManager.DisableBtn( 1f ) ;
        }
        if( null != PublicHolder.Instance.GlobalData.client )
        {
            print( " click change yixin ID 0" ) ;
            // A logout log is sent first and the reset is delayed by 0.5 s, which gives the send
            // time to go out before local settings are cleared; without a client the reset runs at
            // once.
            PublicHolder.Instance.GlobalData.client.SetLogLogout( PublicHolder.Instance.GlobalData.myId , 0 , 0 , 0 , false ) ;

            // Invoke finds the method by its string name, so renaming OnClickChangeYixinID would
            // silently stop the reset.
            Invoke( "OnClickChangeYixinID" , 0.5f ) ;
        }
        else
        {
            print( " click change yixin ID 1" ) ;
            OnClickChangeYixinID() ;
        }
    }

    /// <summary>
    /// 为了防止客户端给服务器发包失败，特意延时达到后才执行这个函数
    /// </summary>
    private void OnClickChangeYixinID()
    {
        print( " click change yixin ID 2" ) ;

        // Local channel settings are cleared before any new login; the two channels compared below
        // then start a fresh login, and the panel is destroyed in every case.
        PublishChannelHandler.Singleton.ClearLocalSettings() ;

        print( " click change yixin ID 3" ) ;

        if( PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin || PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Egame )
        {
            print( " click change yixin ID 4" ) ;

            CSNinja.singleNinja.DoYixinLogin() ;

            print( " click change yixin ID 5" ) ;
        }
        Destroy( gameObject ) ;
    }

    //点击游客登陆
    private void ClickYixinLogin()
    {
        CSNinja.singleNinja.OnGuestToYixinLogin() ;
    }

    //点击音乐开关状态
    private void ClickChangeMusicOnOffState()
    {
        // Flips the flag, saves it and redraws; PlayerPrefs stores "0" when music is on and "1"
        // when it is off, so any reader of this key must use the same mapping.
        PublicHolder.Instance.GlobalData.isMusicOn = !PublicHolder.Instance.GlobalData.isMusicOn;
        PlayerPrefs.SetString( "isMusicOn" , PublicHolder.Instance.GlobalData.isMusicOn ? "0" : "1" ) ;
        ShowMusicState();

        // Menu music starts or stops at once to match the new flag.
        if( PublicHolder.Instance.GlobalData.isMusicOn )
        {
            CSAudioControl.singleAudio.PlayMenuMusic() ;
        }
        else
        {
            CSAudioControl.singleAudio.StopMenuMusic() ;
        }
    }

    //点击音效开关状态
    private void ClickChangeSoundOnOffState()
    {
        // Uses the same inverted "0"/"1" mapping as the music key.
        PublicHolder.Instance.GlobalData.isSoundEffect = !PublicHolder.Instance.GlobalData.isSoundEffect;
        PlayerPrefs.SetString( "isSoundEffect" , PublicHolder.Instance.GlobalData.isSoundEffect ? "0" : "1" ) ;
        ShowSoundState();
    }

    //饭团倒计时提醒
    private void ClickChangeFanTuanRemindState()
    {
        // Toggles only between 0 and 1, so any other nonzero value becomes 0. The value is not
        // saved here; the server learns of it in ClickCloseSetting.
        if( 0 == PublicHolder.Instance.GlobalData.isFanTuanRemindOn )
        {
            PublicHolder.Instance.GlobalData.isFanTuanRemindOn = 1;
        }
        else
        {
            PublicHolder.Instance.GlobalData.isFanTuanRemindOn = 0;
        }
        ShowFanTuanState();
    }

    //点击操作界面左右分隔的操作设置样式
    private void ClickChangeOperationModeToLeftRight()
    {
        // Sets, saves and redraws the left/right mode in one step.
        PublicHolder.Instance.GlobalData.iOperationMode = 0 ;
        PlayerPrefs.SetInt( "iOperationMode" , 0 ) ;

        PSLeftRight.DoAnim( PublicHolder.Instance.GlobalData.iOperationMode ) ;
        PSUpDown.DoAnim( PublicHolder.Instance.GlobalData.iOperationMode ) ;
    }
    //点击操作界面上下分隔的操作设置样式
    private void ClickChangeOperationModeToUpDown()
    {
        PublicHolder.Instance.GlobalData.iOperationMode = 1;
        PlayerPrefs.SetInt("iOperationMode" , 1 );

        PSLeftRight.DoAnim( PublicHolder.Instance.GlobalData.iOperationMode ) ;
        PSUpDown.DoAnim( PublicHolder.Instance.GlobalData.iOperationMode ) ;
    }

    /// <summary>
    /// Unlike the ClickChangeOperationMode handlers, this only changes the in-memory mode: nothing
    /// is written to PlayerPrefs and the sprites are not redrawn.
    /// </summary>
    private void ClickScreenUpDown()
    {
        PublicHolder.Instance.GlobalData.iOperationMode = 1 ;
    }

    private void ClickScreenLeftRight()
    {
        PublicHolder.Instance.GlobalData.iOperationMode = 0 ;
    }

    //点击联系我们
    private void ClickContactUs()
    {
        ShowBtn( 1 ) ;
    }

    //点击帮助
    private void ClickHistory()
    {
        ShowBtn( 2 ) ;
    }

    //点击关闭设置界面
    private void ClickCloseSetting()
    {
        // The server call happens only when the reminder differs from its value at Start and a
        // client exists; the int is cast to byte, so 0 and 1 pass through unchanged.
        if( ( preFanTuanRemin != PublicHolder.Instance.GlobalData.isFanTuanRemindOn ) && ( null != PublicHolder.Instance.GlobalData.client ) )
        {
            PublicHolder.Instance.GlobalData.client.HintWhenEnergyFull( PublicHolder.Instance.GlobalData.myId , ( byte ) ( PublicHolder.Instance.GlobalData.isFanTuanRemindOn ) , false ) ;
        }
        Destroy( gameObject ) ;
    }

    //点击改名等功能
    private void ClickChangeNickName()
    {
        //当第二次及以上修改昵称时，要扣除勾玉
        if ((PublicHolder.Instance.GlobalData.iSetNickNameCount >= 2)
            && (PublicHolder.Instance.GlobalData.Bank.Jades < 300))
        {
            // A paid rename (count of 2 or more) needs at least 300 jades; with fewer, the buy
            // screen opens instead. Example: count 2 with 299 jades opens the shop, while count 1
            // with 0 jades renames for free.
            CSBtnManager.singleBtnManager.ShowBuyCoin(0);
        }
        else
        {
            // The rename panel gets the rename flag, a reference back to this panel, and a visible
            // close button.
            theNameNinja = ( GameObject ) Instantiate( ObjNameNinja ) ;
            theNameNinja.GetComponent<CSNameNinja>().isReNameNinja = true;
            theNameNinja.GetComponent<CSNameNinja>().csSetting = this;
            theNameNinja.GetComponent<CSNameNinja>().TrCloseBtn.localScale = Vector3.one;

        }
    }

    /// <summary>
    /// Called back after a rename. It clears CSNinja's rank-list and friend-list init flags so
    /// those lists are built again, shows the cost marker once the count reaches 2, and always
    /// hides the free label.
    /// </summary>
    public void ResetChangeNinjaCost()
    {
        CSNinja.singleNinja.hasInitRankList = false;
        CSNinja.singleNinja.hasInitFriendList = false;
        if (PublicHolder.Instance.GlobalData.iSetNickNameCount >= 2)
        {
            TrChangeNickNameCost.localScale = Vector3.one;
        }
        STChangeNickNameFree.renderer.enabled = false;
    }

    //去游戏论坛
    private void ClickGameForun()
    {
        CSNinja.singleNinja.ShowOnlineNotice( "http://forum.example" , true , "游戏论坛" ) ;
    }

    //客服中心
    private void ClickGameCenter()
    {
        CSNinja.singleNinja.ShowOnlineNotice( "http://service.example/" , true , "客服中心" ) ;
    }

    /// <summary>
    /// Unlike the two handlers above, which open pages through CSNinja.ShowOnlineNotice with a
    /// title, this hands its address to Application.OpenURL.
    /// </summary>
    private void ClickUpdateHistory()
    {
        Application.OpenURL("game.example");
    }
}
