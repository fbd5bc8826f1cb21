/*
 * Drives a panel with two tabs: one for the monthly card and one for activation codes. The
 * activation tab reads a numeric code from the touch keyboard and splits it into a length digit, a
 * user id and a code number. It sends these to the server and turns the reply row into a reward
 * dialog. The monthly card tab shows one of three stages from the stored card data, fetching that
 * data from the server first when the global isMonthlyCard flag is set; it also buys the card
 * through the publish channel and claims its daily jade. Network steps share one pattern: check
 * HeartBeat, or else subscribe to NetStatusChangedEvent and call EnableServer, then subscribe to
 * the request's result event just before sending; each result handler unsubscribes itself, and
 * OnDestroy removes them all.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataFormat;
using ClientProvider.ClientAssistant;
using UnityEngine.SocialPlatforms;

public class CSActivityCode : MonoBehaviour
{
    //class member,public
    public Vector3 vPosOnCamera;

    //private member
    private string strActiveCode;

    //reference member
    public SpriteText STActiveCode;
    public Transform TrActiveCodeBg;
    public GameObject ObjReward;
    /// <summary>
    /// True while the touch keyboard opened by ClickActiveCodeInput is live; Update polls keyBoard
    /// only while it is set.
    /// </summary>
    private bool isKeyBoard;
    private TouchScreenKeyboard keyBoard;
    /// <summary>
    /// These four arrays are indexed in parallel by the tab number ShowBtn receives: 0 for the
    /// monthly card tab and 1 for the activation code tab. ShowBtn loops to TrBtnEn.Length, so the
    /// other three arrays must be at least that long.
    /// </summary>
    public Transform[] TrBtnEn;
    public Transform[] TrBtnDis;
    public Transform[] TrSettingItems;
    public SpriteText[] STDescribe;

    /// <summary>
    /// One root object per monthly card stage; ShowStage activates only the one at the given index.
    /// </summary>
    public Transform[] TrMonthlyStages;
    public SpriteText STJadeToAccept;
    public SpriteText STNotAcceptTimeLeft;
    public SpriteText STAcceptTimeLeft;
    public Transform TrChangeToYixin;
    public GameObject ObjUnlockGuangJian;
    public Transform TrConfirmBuyCard;
    /// <summary>
    /// Days and Jades are copies of the global monthly card fields, refreshed on each
    /// ShowMonthlyCardState call.
    /// </summary>
    private int Days;
    private int Jades;
    /// <summary>
    /// PayStatus and PayDescription hold the last payment result between HanlePayCallback and the
    /// next Update; isHandlePayCallBack marks that one is waiting.
    /// </summary>
    private CCChannelPayStatus PayStatus;
    private string PayDescription;
    private bool isHandlePayCallBack;
    /// <summary>
    /// Rewards collected for the next CSRewardDialog; cleared before each activation reply and each
    /// jade claim.
    /// </summary>
    private Dictionary<DailyRewardType, int> DicReward = new Dictionary<DailyRewardType, int>();

    void Start()
    {
        // The activation code tab's button pair and label (index 1) appear only when the global
        // isShowGiftBox flag allows it.
        TrBtnEn[1].gameObject.SetActive(PublicHolder.Instance.GlobalData.isShowGiftBox);
        TrBtnDis[1].gameObject.SetActive(PublicHolder.Instance.GlobalData.isShowGiftBox);
        STDescribe[1].gameObject.SetActive(PublicHolder.Instance.GlobalData.isShowGiftBox);

        // Parenting to the main camera before setting the local position keeps the panel at
        // vPosOnCamera relative to the camera.
        transform.parent = Camera.mainCamera.transform;
        transform.localPosition = vPosOnCamera;

        // Opens on the monthly card tab and draws its current stage, which may start a server
        // sync.
        ShowBtn(0);
        ShowMonthlyCardState();
    }

    void ClickMonthlyCard()
    {
        ShowBtn(0);
    }

    void ClickActivityCode()
    {
        ShowBtn(1);
    }
   
    /// <summary>
    /// Swaps each enabled and disabled button sprite by scaling it to 1 or 0 rather than
    /// deactivating it, greys every unselected label and activates only the selected tab's
    /// settings; an _idx outside the arrays leaves every tab unselected.
    /// </summary>
    void ShowBtn(int _idx)
    {
        for (int i = 0; i < TrBtnEn.Length; i++)
        {
            TrBtnEn[i].localScale = Vector3.one * (_idx == i ? 1 : 0);
            TrBtnDis[i].localScale = Vector3.one * (_idx == i ? 0 : 1);

            if (i == _idx)
            {
                STDescribe[i].FontColor = Color.black;
            }
            else
            {
                STDescribe[i].FontColor = new Color(0.72f, 0.72f, 0.72f, 1);
            }

            TrSettingItems[i].gameObject.SetActive(i == _idx);
        }
    }

    void Update()
    {
        //change active code
        if (isKeyBoard)
        {
            //get active code
            if (keyBoard != null)
            {
                // The keyboard text is read every frame while input is open, so the label follows
                // each keystroke.
                strActiveCode = keyBoard.text.ToString();
            }

            //only 21 characters
            if (strActiveCode.Length > 20)
            {
                // Example: a 25-character input becomes its first 21 characters; shorter input is
                // shown as typed.
                strActiveCode = strActiveCode.Substring(0, 21);
                STActiveCode.Text = strActiveCode;
            }
            else
            {
                STActiveCode.Text = strActiveCode;
            }

            // A null, finished or cancelled keyboard ends input: the panel slides back to local y
            // 50 (it was raised to 90 on open) and polling stops. The typed code stays in
            // strActiveCode for submission.
            if ((keyBoard == null) || (keyBoard.done) || (keyBoard.wasCanceled))
            {
                iTween.Stop(TrActiveCodeBg.gameObject);
                iTween.MoveTo(gameObject, iTween.Hash("y", 50, "time", 0.5f, "islocal", true));
                keyBoard = null;
                isKeyBoard = false;
            }
        }

        // Payment results are stored by HanlePayCallback and handled here on the next frame, so
        // the dialogs, spawned objects and card resync run from Update rather than from inside the
        // payment event.
        if (isHandlePayCallBack)
        {
            LadeHanlePayCallback(PayStatus,PayDescription);
            isHandlePayCallBack = false;
        }
    }

    //accept active code
    void ClickAcceptActiveCode()
    {
        // Only clears the typed code and its label; nothing is sent.
        strActiveCode = string.Empty;
        STActiveCode.Text = string.Empty;
    }

    //active code input 
    void ClickActiveCodeInput()
    {
        // Ignored while a keyboard is already open, so a second tap neither reopens it nor wipes
        // what was typed.
        if (!isKeyBoard)
        {
            iTween.Stop(TrActiveCodeBg.gameObject);
            iTween.MoveTo(gameObject, iTween.Hash("y", 90, "time", 0.5f, "islocal", true));

            // Number pad keyboard, matching the parser below, where every part of the code must
            // parse as a number.
            keyBoard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.NumberPad);
            isKeyBoard = true;

            strActiveCode = string.Empty;
            STActiveCode.Text = string.Empty;
        }
    }

    //accept active code gift from server
    void ClickAcceptActiveCodeGiftFromServer()
    {
        // Does nothing while CSBtnManager reports buttons blocked.
        if (CSBtnManager.singleBtnManager.isBtnNotWork) return;

        // Outside the editor, an empty or unset code shows an input prompt and nothing is sent.
        if (!Application.isEditor && string.IsNullOrEmpty(strActiveCode))
        {
            CSReceiveRewardDialog.Instance.ShowReceivedWord("请您输入激活码", 2);
            return;
        }
        int _numLength = 0;

        // Code layout: the first digit N gives the length of the user id, the next N digits are
        // the user id, and the rest is the code number. A single character parses as 0 to 9, so
        // with the zero check N ends up 1 to 9. Example: "3123456789" gives N = 3, user id 123 and
        // code 456789.
        if ((strActiveCode.Length <= 1) || (!int.TryParse(strActiveCode.Substring(0, 1), out _numLength)) || (_numLength <= 0) || (_numLength > 10))
        {
            ShowNotCorrectActivationCode();
            return;
        }

        // Drops the length digit; in the example strActiveCode becomes "123456789".
        strActiveCode = strActiveCode.Substring(1, strActiveCode.Length - 1);
        uint _userID;

        // Fewer than N digits left, or an id that does not fit a uint, rejects the code before any
        // request.
        if ((strActiveCode.Length < _numLength) || (!uint.TryParse(strActiveCode.Substring(0, _numLength), out _userID)))
        {
            ShowNotCorrectActivationCode();
            return;
        }
        
        // What follows the id must parse as a uint, so an empty remainder such as in "3123" is
        // rejected.
        strActiveCode = strActiveCode.Substring(_numLength);
        uint _activationCodeWithOutUserID;
        
        if (!uint.TryParse(strActiveCode, out _activationCodeWithOutUserID))
        {
            ShowNotCorrectActivationCode();
            return;
        }

        CSBtnManager.singleBtnManager.DisableBtn(5); 
        // Removing before adding keeps a single subscription even if the button is pressed again
        // before the reply.
        PublicHolder.Instance.NetworkCallback.Callback_GetActivationReward_Event -= OnGetActivationReward;
        PublicHolder.Instance.NetworkCallback.Callback_GetActivationReward_Event += OnGetActivationReward;
        CSCallBackEvent.singleCallBack.isShowWaitCircle = true;

        // The reply arrives through OnGetActivationReward, which hides the wait circle shown just
        // above.
        PublicHolder.Instance.GlobalData.client.GetActivationReward(PublicHolder.Instance.GlobalData.myId, _userID, _activationCodeWithOutUserID);
    }
    /// <summary>
    /// Keeps the first amount recorded for a type; a later call with the same type is ignored.
    /// </summary>
    private void AddRewardToDic(DailyRewardType _type, int _num)
    {
        if (!DicReward.ContainsKey(_type))
        {
            DicReward.Add(_type, _num);
        }
    }
    /// <summary>
    /// Handles the server reply for an activation code. Row 0 column 0 is a status: "0" means
    /// success, and any other value is passed to ShowNotCorrectActivationCode. On success the row's
    /// columns are read by fixed index, global stores are reset from them, positive amounts go into
    /// DicReward, and a CSRewardDialog replaces this panel if any reward exists.
    /// </summary>
    void OnGetActivationReward(bool isSuccess, Table tab)
    {
        // Buttons are released, the wait circle hidden and the handler unsubscribed before the
        // result is checked, so a failed reply also frees the UI.
        CSBtnManager.singleBtnManager.isBtnNotWork = false;

        print(" on get activation reward");

        DicReward.Clear();

        //hide waitting circle
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_GetActivationReward_Event -= OnGetActivationReward;

        // The code is cleared whatever the result, so a rejected code must be typed again.
        strActiveCode = string.Empty;
        STActiveCode.Text = string.Empty;

        if (isSuccess && tab != null)
        {
            print(" on get activation reward " + tab.ToString());

            if (tab.Value[0][0].Trim().Equals("0")&& (tab.Value.Count>0))
            {
                uint _jade;

                // Each amount falls back to 0 when its column does not parse, which keeps it out
                // of the reward list below.
                if (!uint.TryParse(tab.Value[0][1], out _jade))
                {
                    _jade = 0;
                }

                //set jade amount after activate
                PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4], tab.Value[0][2]);

                uint _coin;

                if (!uint.TryParse(tab.Value[0][3], out _coin))
                {
                    _coin = 0;
                }

                // Items come in column pairs: the odd column is the amount granted, parsed only
                // for the reward list, and the next even column is what ResetOpenItem or
                // Treasure.Reset receives (5/6 wind, 7/8 fire, 9/10 thunder, 11/12 paper, 13/14
                // open rush, 15/16 hammer).
                byte _wind;

                if (!byte.TryParse(tab.Value[0][5], out _wind))
                {
                    _wind = 0;
                }
                //set wind boost after activate
                CSNinja.singleNinja.ResetOpenItem(ItemName.Boost, tab.Value[0][6]);

                byte _fire;

                if (!byte.TryParse(tab.Value[0][7], out _fire))
                {
                    _fire = 0;
                }
                //set fire  after activate
                CSNinja.singleNinja.ResetOpenItem(ItemName.Fire, tab.Value[0][8]);

                int _thunder;

                if (!int.TryParse(tab.Value[0][9], out _thunder))
                {
                    _thunder = 0;
                }
                //set thunder  after activate
                CSNinja.singleNinja.ResetOpenItem(ItemName.Thunder, tab.Value[0][10]);

                int _paper;

                if (!int.TryParse(tab.Value[0][11], out _paper))
                {
                    _paper = 0;
                }
                //set paper  after activate
                CSNinja.singleNinja.ResetOpenItem(ItemName.Scroll, tab.Value[0][12]);

                byte _openRush;

                if (!byte.TryParse(tab.Value[0][13], out _openRush))
                {
                    _openRush = 0;
                }
                //set open rush after activate
                CSNinja.singleNinja.ResetOpenItem(ItemName.OpenRush, tab.Value[0][14]);

                byte _runuwa;

                if (!byte.TryParse(tab.Value[0][15], out _runuwa))
                {
                    _runuwa = 0;
                }
                //set Runuwa after activate
                PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer, tab.Value[0][16]);

                // Columns 17 to 19 have no paired reset; the fragment count is written straight
                // into DragonList[4].HavePiece, and the other two only feed the reward list.
                ushort _botan;

                if (!ushort.TryParse(tab.Value[0][17], out _botan))
                {
                    _botan = 0;
                }

                uint _fragment;

                if (!uint.TryParse(tab.Value[0][18], out _fragment))
                {
                    _fragment = 0;
                }

                uint _fame;

                if (!uint.TryParse(tab.Value[0][19], out _fame))
                {
                    _fame = 0;
                }

                // Columns 20 and 21 are passed unchanged to CSRewardDialog.ShowReward.
                string _titleID = tab.Value[0][20];
                string _titleContent = tab.Value[0][21];

                PublicHolder.Instance.GlobalData.DragonList[4].HavePiece = _fragment;
                string _message = string.Empty;
                
                // Only positive amounts are listed; uint amounts are cast to int for the
                // dictionary.
                if (_jade > 0)
                {
                    AddRewardToDic(DailyRewardType.Jade, (int)_jade);
                }
                if (_coin > 0)
                { 
                    AddRewardToDic(DailyRewardType.Coin, (int)_coin);
                }
                if (_paper > 0)
                {
                    AddRewardToDic(DailyRewardType.Paper, _paper);
                }
                if (_wind > 0)
                {
                    AddRewardToDic(DailyRewardType.Wind, _wind);
                }
                if (_fire > 0)
                {
                    AddRewardToDic(DailyRewardType.Fire, _fire);
                }
                if (_thunder > 0)
                {
                    AddRewardToDic(DailyRewardType.Thunder, _thunder);
                }
                if (_openRush > 0)
                {
                    AddRewardToDic(DailyRewardType.OpenRush,_openRush);
                }
                if (_runuwa > 0)
                {
                    AddRewardToDic(DailyRewardType.Hammer, _runuwa);
                }
                if (_botan > 0)
                {
                    AddRewardToDic(DailyRewardType.Feather, _botan);
                }
                if (_fame>0)
                {
                    AddRewardToDic(DailyRewardType.Fame, (int)_fame);
                }
                
                STActiveCode.Text = string.Empty;

                if (!string.IsNullOrEmpty(_message))
                {
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(_message, 2);
                }
                // The panel is destroyed only after a reward dialog is spawned; if every amount
                // was zero the panel stays open.
                if (DicReward.Count > 0)
                {
                    GameObject _obj = (GameObject)Instantiate(ObjReward);
                    _obj.GetComponent<CSRewardDialog>().ShowReward(DicReward, _titleID, _titleContent);

                    Destroy(gameObject);
                }
               
            }
            else //不正确的激活码
            {
                // Passes the server's status text so a matching message can be chosen.
                ShowNotCorrectActivationCode(tab.Value[0][0]);
            }
        }
        else//不正确的激活码
        {
            // A failed request or a null table shows the generic invalid-code message (-1).
            ShowNotCorrectActivationCode();
        }
    }
    /// <summary>
    /// Maps the status text to a message: -1 (also used when the text does not parse) through -4
    /// each have their own message, and any other number shows nothing.
    /// </summary>
    void ShowNotCorrectActivationCode(string _failCode="-1")
    {
        int _result = 0;

        if (!int.TryParse(_failCode, out _result))
        {
            _result = -1;
        }
        switch (_result)
        {
            case -1:
                CSReceiveRewardDialog.Instance.ShowReceivedWord("激活码无效", 2);
                break;
            case -2:
                CSReceiveRewardDialog.Instance.ShowReceivedWord("激活码无效或已被使用", 2);
                break;
            case -3:
                CSReceiveRewardDialog.Instance.ShowReceivedWord("激活码礼包已过期", 2);
                break;
            case -4:
                CSReceiveRewardDialog.Instance.ShowReceivedWord("您已领取过本批次激活码", 2);
                break;
        }
    }

    /// <summary>
    /// While the global isMonthlyCard flag is set, card data is fetched from the server and the tab
    /// is redrawn from its reply. Otherwise the stored values decide: zero days shows stage 0, 100
    /// or more jades shows stage 1 with the amount and days left, and anything else shows stage 2
    /// with days left. Example: Days 12 and Jades 100 gives stage 1; Days 12 and Jades 0 gives
    /// stage 2.
    /// </summary>
    private void ShowMonthlyCardState()
    {
        Days = PublicHolder.Instance.GlobalData.TheMonthlyCard.iMonthlyDays;
        if (PublicHolder.Instance.GlobalData.isMonthlyCard)
        {
            SyncMonthlyCardInfo();
           
        }
        else
        {
            Jades = PublicHolder.Instance.GlobalData.TheMonthlyCard.iMonthlyJades;
            if (Days == 0)
            {
                ShowStage(0);
            }
            else if (Jades >= 100)
            {
                ShowStage(1);
                STJadeToAccept.Text = Jades.ToString();
                STNotAcceptTimeLeft.Text = " 还剩 " + Days + " 天未领取";
            }
            else
            {
                ShowStage(2);
                STAcceptTimeLeft.Text = " 还剩" + Days + " 天,记得明天再来哦！";
            }
        }
    }

    private void ShowStage(int _idx)
    {
        for (int i = 0; i < TrMonthlyStages.Length; i++)
        {
            TrMonthlyStages[i].gameObject.SetActive(i == _idx);
        }
    }
    /// <summary>
    /// Calls OnSyncMonthlyCardInfo at once when HeartBeat succeeds; otherwise it waits for the
    /// network status event raised after EnableServer.
    /// </summary>
    private void SyncMonthlyCardInfo()
    {
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            //show waiting circle
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSyncMonthlyCardInfo;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnSyncMonthlyCardInfo;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer();

        }
        else
        {
            OnSyncMonthlyCardInfo(true);
        }
    }
    /// <summary>
    /// On failure it stops after hiding the wait circle, leaving the tab as drawn.
    /// </summary>
    void OnSyncMonthlyCardInfo(bool isSuccess)
    {
        
       PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSyncMonthlyCardInfo;
        
       //hide waitting circle
       CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        if (isSuccess)
       {

           PublicHolder.Instance.NetworkCallback.Callback_GetAssetCardInfo_Event -= OnGetAssetCardInfo;
           PublicHolder.Instance.NetworkCallback.Callback_GetAssetCardInfo_Event += OnGetAssetCardInfo;
           CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
           PublicHolder.Instance.GlobalData.client.GetAssetCardInfo(PublicHolder.Instance.GlobalData.myId);

     }
    }
    void OnGetAssetCardInfo(bool isSuccess, Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetAssetCardInfo_Event -= OnGetAssetCardInfo;

        //hide waitting circle
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        if (isSuccess && tab != null)
        {
            // Card data is stored before the redraw so ShowMonthlyCardState reads the new days and
            // jades.
            PublicHolder.Instance.GlobalData.TheMonthlyCard.ResetMonthCard(tab.Value[0][0], tab.Value[0][1]);
            ShowMonthlyCardState();
            PublicHolder.Instance.GlobalData.isMonthlyCard = false;
        }
    }

    void ClickBuyMonthlyCard()
    {
        // Only shows the confirmation; the purchase starts from ClickConfirmBuyMonthlyCard.
        TrConfirmBuyCard.gameObject.SetActive(true);
    }
    void ClickConfirmBuyMonthlyCard()
    {
        // The confirmation closes even when buttons are blocked and the purchase is skipped.
        TrConfirmBuyCard.gameObject.SetActive(false);
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(5); 

        // Same HeartBeat-or-EnableServer step as SyncMonthlyCardInfo, ending in
        // HandleBuyMonthlyCard.
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= HandleBuyMonthlyCard;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += HandleBuyMonthlyCard;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer();
        }
        else
        {
            HandleBuyMonthlyCard(true);
        }
    }
    /// <summary>
    /// When IsNeedToChangeYixin reports that the account must switch first, this shows the switch
    /// prompt and releases the buttons instead of paying.
    /// </summary>
    void HandleBuyMonthlyCard(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= HandleBuyMonthlyCard;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
    
        if (isSuccess)
        {
            if (PublicHolder.Instance.GlobalData.IsNeedToChangeYixin())
            {
                TrChangeToYixin.gameObject.SetActive(true);
                CSBtnManager.singleBtnManager.isBtnNotWork = false;
            }
            else
            {
                // Removing before adding keeps one pay handler; HanlePayCallback removes itself
                // when the result arrives.
                PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;//注销回调函数
                PublishChannelHandler.Singleton.EventPayNativeCallback += HanlePayCallback;

                string strID = string.Empty;
                // Fixed product identifier passed to the publish channel's DoPay.
                strID = "yue30";
                CSCallBackEvent.singleCallBack.ShowWaitBuy();
               
                PublishChannelHandler.Singleton.DoPay(strID);


            }
        }
    }

    /// <summary>
    /// Only records the result and releases the buttons; the work happens in LadeHanlePayCallback
    /// on the next Update.
    /// </summary>
    public void HanlePayCallback(CCChannelPayStatus payStatus, string descrp)
    {
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
        PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;//注销回调函数
        PayStatus = payStatus;
        PayDescription = descrp;
        isHandlePayCallBack = true;
    }

    /// <summary>
    /// Each status other than success just shows the channel's description text.
    /// </summary>
    private void LadeHanlePayCallback(CCChannelPayStatus payStatus, string descrp)
    {
        print(" pay status is " + descrp);

        CSCallBackEvent.singleCallBack.HideWaitBuy();

        switch (payStatus)
        {
            case CCChannelPayStatus.PayStatus_GenTradeFail:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2);
                break;
            case CCChannelPayStatus.PayStatus_NetworkError:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2);
                break;
            case CCChannelPayStatus.PayStatus_PayCancel:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2);
                break;
            case CCChannelPayStatus.PayStatus_PayFail:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2);
                break;
            case CCChannelPayStatus.PayStatus_PaySuccess:
                // On success, the sword at index 4 is unlocked if still locked and a
                // "SwordNewState" flag is saved; the unlock object is spawned only in the main
                // menu. The card data is then fetched again so the tab shows the new stage.
                if (PublicHolder.Instance.GlobalData.SwordList[4].IsLocked)
                {
                    CSDataTool.Instance.SetString("SwordNewState", "1");
                    PublicHolder.Instance.GlobalData.SwordList[4].Unlock();

                    if (PublicHolder.Instance.GlobalData.theGameState == GameState.MainMenu)
                    {
                        Instantiate(ObjUnlockGuangJian);
                    }
                }

                CSReceiveRewardDialog.Instance.ShowReceivedWord("恭喜你成功购买月卡！", 2);
                SyncMonthlyCardInfo();
                break;
            case CCChannelPayStatus.PayStatus_PayWaitingSuccess:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2);
                break;
            case CCChannelPayStatus.PayStatus_Unknow:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2);
                break;
            case CCChannelPayStatus.PayStatus_Unsupport:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2);
                break;
        }
    }
    /// <summary>
    /// Hides the prompt and hands off to OnGuestToYixinLogin; the purchase is not retried here.
    /// </summary>
    void ClickChangeToYixin()
    {
        TrChangeToYixin.gameObject.SetActive(false);
        CSNinja.singleNinja.OnGuestToYixinLogin();
    }
    void ClickCanleChangeYixin()
    {
        TrChangeToYixin.gameObject.SetActive(false);
    }
    /// <summary>
    /// Claims the monthly card jade, using the same HeartBeat step before calling
    /// TakeAssetCardBonus.
    /// </summary>
    void ClickAcceptJade()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(5); 


        // Clearing here lets OnTakeAssetCardBonus use Dictionary.Add, which would throw on a
        // second Jade entry.
        DicReward.Clear();

        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            //show waiting circle

            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAcceptJade;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickAcceptJade;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer();
        }
        else
        {
            OnClickAcceptJade(true);
        }
    }
    void OnClickAcceptJade(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAcceptJade;

        //hide waitting circle
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_TakeAssetCardBonus_Event -= OnTakeAssetCardBonus;
            PublicHolder.Instance.NetworkCallback.Callback_TakeAssetCardBonus_Event += OnTakeAssetCardBonus;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;

            PublicHolder.Instance.GlobalData.client.TakeAssetCardBonus(PublicHolder.Instance.GlobalData.myId);
        }
    }
    void OnTakeAssetCardBonus(bool isSuccess, Table tab)
    {
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
        PublicHolder.Instance.NetworkCallback.Callback_TakeAssetCardBonus_Event -= OnTakeAssetCardBonus;

        //hide waitting circle
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        if (isSuccess && tab != null)
        {
            // Reply columns 1 and 0 reset the bank, and columns 2 and 3 reset the card data,
            // before the tab is redrawn.
            PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][1], tab.Value[0][0]);
            PublicHolder.Instance.GlobalData.TheMonthlyCard.ResetMonthCard(tab.Value[0][2], tab.Value[0][3]);

            // The reward shown is a fixed 100 jade, the same threshold ShowMonthlyCardState uses
            // for stage 1.
            DicReward.Add(DailyRewardType.Jade, 100);

            GameObject _obj = (GameObject)Instantiate(ObjReward);
            // Unlike the activation path, the dialog's title arguments come from the player's
            // current fame and title.
            _obj.GetComponent<CSRewardDialog>().ShowReward(DicReward, PublicHolder.Instance.GlobalData.Title.Fame.ToString(), ((int)PublicHolder.Instance.GlobalData.Title.Title).ToString());

            ShowMonthlyCardState();

            // Clears the monthly card hint badge after a successful claim.
            CSBtnManager.singleBtnManager.STMonthlyCard.HintBadgeNum = 0;
        }
    }

    void ClickCancelBuyCard()
    {
        TrConfirmBuyCard.gameObject.SetActive(false);
    }
    //click close button
    void ClickCloseActivityCode()
    {
        // Destroying the panel triggers OnDestroy, which drops any pending network and payment
        // subscriptions.
        Destroy(gameObject);
    }

    /// <summary>
    /// Removes every handler this panel may have subscribed, so the shared callbacks never reach a
    /// destroyed component; removing a handler that was never added does nothing.
    /// </summary>
    void OnDestroy()
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSyncMonthlyCardInfo;
        PublicHolder.Instance.NetworkCallback.Callback_GetAssetCardInfo_Event -= OnGetAssetCardInfo;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= HandleBuyMonthlyCard;
        PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAcceptJade;
        PublicHolder.Instance.NetworkCallback.Callback_TakeAssetCardBonus_Event -= OnTakeAssetCardBonus;
        PublicHolder.Instance.NetworkCallback.Callback_GetActivationReward_Event -= OnGetActivationReward;
    }
}
