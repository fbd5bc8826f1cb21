/*
 * Drives a three-tab shop fixed to the main camera. Tab 0 buys jade with real money through the
 * publish channel, tab 1 trades jade for coins through the game server, and tab 2 shows
 * jade-to-energy prices. ShowPurchaseView fills the offer slots from the chosen exchange table. A
 * slot click records iBuyView and opens a confirm panel, and confirming first checks the
 * connection, waiting on NetStatusChangedEvent when it must reconnect. Result handlers unsubscribe
 * themselves after one call, and both close paths refresh the bank before destroying the dialog.
 */
using UnityEngine;
using DataFormat;
using ClientProvider;

public class CSBuyDialog : MonoBehaviour
{
    #region v
    public Vector3 vPosOnCamera;
    /// <summary>
    /// This is the active tab (0 jade, 1 coins, 2 energy) set by ShowPurchaseView. OnClickBuyView,
    /// OnHandleBuyViewClick, HandleBuyViewClick and ClickBuySuccess all branch on it, so a tab must
    /// be shown before any slot is clicked.
    /// </summary>
    private int iShowIndex;
    private int iBuyIndex;
    /// <summary>
    /// There is one tab button per index: the active tab plays animation 0 and every other tab
    /// plays 1.
    /// </summary>
    public PackedSprite[] PSBuyBtnState;
    public PackedSprite[] PSBuyOutLook;
    /// <summary>
    /// These arrays run parallel to PSBuyOutLook, and ShowPurchaseView indexes all three with the
    /// same slot number, so they need at least as many entries.
    /// </summary>
    public SpriteText[] STBuyNum;
    public SpriteText[] STBuyCost;
    public Transform TrBuyReceived;
    public PackedSprite PSReceivedLogo;
    public SpriteText STReceivedNum;
    public string StrNoToBuyJade;
    public GameObject ObjFirstBuy;
    /// <summary>
    /// The first-purchase banner is built once and then reused by toggling its active state.
    /// theFirstChangeCoin below works the same way.
    /// </summary>
    private GameObject theFirstBuy;
    public GameObject ObjFirstChangeCoin;
    private GameObject theFirstChangeCoin;
    public Transform TrChangeToYixin;
    public Transform TrConfirmToBuy;
    public SpriteText STBuyJadeNum;
    public SpriteText STBuyJadeCost;
    public GameObject ObjUnlockGuangJian;

    public Transform TrConfirmChangeCoin;
    public SpriteText STJadeNum;
    public SpriteText STCoinNum;

    /// <summary>
    /// HanlePayCallback sets this flag and stores PayStatus and PayDescription alongside it. Update
    /// clears the flag and replays the stored result inside the frame loop.
    /// </summary>
    private bool isHandlePayCallBack = false;
    private CCChannelPayStatus PayStatus;
    private string PayDescription;

    #endregion

    #region Buy Jade
    /// <summary>
    /// These are store product ids indexed by iBuyView, so their order must match the six
    /// ClickBuyView handlers (slots 0–5).
    /// </summary>
    private string[] productID = new string[] { "gouyu60", "gouyu320", "gouyu750", "gouyu1890", "gouyu3800", "gouyu7800" };
    /// <summary>
    /// This is the offer slot last clicked. The confirm panels, the server trade, the pay result
    /// and ClickBuySuccess all read it, so it must not change while a request is pending.
    /// </summary>
    private int iBuyView;
    #endregion
    
    void  Start ()
    {
		transform.parent=Camera.mainCamera.transform;
		transform.localPosition=vPosOnCamera;
    }
    void Update()
    {
        if (isHandlePayCallBack)
        {
            // The flag is cleared before handling so each stored result is processed once.
            isHandlePayCallBack = false;
            LadeHanlePayCallback(PayStatus, PayDescription);
        }
    }

    /// <summary>
    /// This is the pay result handler. It re-enables buttons and unsubscribes itself, so every
    /// purchase needs a fresh subscription from OnHandleBuyViewClick. The remaining work is
    /// deferred to Update through the stored fields.
    /// </summary>
    public void HanlePayCallback(CCChannelPayStatus payStatus, string descrp)
    {
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
        PublishChannelHandler.Singleton.EventPayNativeCallback -= this.HanlePayCallback;
        PayStatus = payStatus;
        PayDescription = descrp;
        isHandlePayCallBack = true;
    }

    /// <summary>
    /// Every status except PaySuccess and PayWaitingSuccess only shows the channel's description
    /// for two seconds. PayWaitingSuccess also asks the ninja to sync bank info. Only PaySuccess
    /// grants anything.
    /// </summary>
    private void LadeHanlePayCallback(CCChannelPayStatus payStatus, string descrp)
    {
        print(" pay status is " + descrp);
        CSCallBackEvent.singleCallBack.HideWaitBuy();
        switch (payStatus)
        {
            case CCChannelPayStatus.PayStatus_GenTradeFail:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2.0f);
                break;
            case CCChannelPayStatus.PayStatus_NetworkError:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2.0f);
                break;
            case CCChannelPayStatus.PayStatus_PayCancel:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2.0f);
                break;
            case CCChannelPayStatus.PayStatus_PayFail:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2.0f);
                break;
            case CCChannelPayStatus.PayStatus_PaySuccess:
                // A successful real-money purchase unlocks this sword if it is still locked and
                // saves a new-sword flag. The unlock effect is created only while the game is at
                // the main menu.
                if (PublicHolder.Instance.GlobalData.SwordList[(int)SwordName.GuangShoujian].IsLocked)
                {
                    CSDataTool.Instance.SetString("SwordNewState", "1", true);
                    PublicHolder.Instance.GlobalData.SwordList[(int)SwordName.GuangShoujian].Unlock();
                    if (PublicHolder.Instance.GlobalData.theGameState == GameState.MainMenu)
                    {
                        Instantiate(ObjUnlockGuangJian);
                    }
                }
                // With iShowIndex at 0, this syncs the bank from the server and shows the received
                // jade for the paid slot.
                HandleBuyViewClick(iBuyView);
                break;
            case CCChannelPayStatus.PayStatus_PayWaitingSuccess:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2.0f);
                CSNinja.singleNinja.SyncBankInfo();
                break;
            case CCChannelPayStatus.PayStatus_Unknow:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2.0f);
                break;
            case CCChannelPayStatus.PayStatus_Unsupport:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2.0f);
                break;
        }
    }
    
    /// <summary>
    /// pos selects the tab. Any value other than 0, 1 or 2 still updates the tab buttons but
    /// returns before the offer slots are filled.
    /// </summary>
    public void ShowPurchaseView(int pos)
    {
        iShowIndex = pos;
        for (int i = 0; i < PSBuyBtnState.Length; i++)
        {
            if (pos == i)
            {
                PSBuyBtnState[i].DoAnim(0);
            }
            else
            {
                PSBuyBtnState[i].DoAnim(1);
            }
        }
        CSGlobalData.CurrencyExchange currency;
        switch (iShowIndex)
        {
            case 0:
                // On the jade tab, the first-purchase banner appears only while this sword is
                // locked, and the coin tab's first-exchange banner is hidden.
                if (PublicHolder.Instance.GlobalData.SwordList[(int)SwordName.GuangShoujian].IsLocked)
                {
                    if (theFirstBuy == null)
                    {
                        theFirstBuy = (GameObject)Instantiate(ObjFirstBuy);
                        theFirstBuy.transform.parent = transform;
                        theFirstBuy.transform.localPosition = new Vector3(0, -80, -2);
                    }
                    else
                    {
                        theFirstBuy.gameObject.SetActive(true);
                    }
                }
                if (theFirstChangeCoin != null)
                {
                    theFirstChangeCoin.gameObject.SetActive(false);
                }
                currency = PublicHolder.Instance.GlobalData.dollar2Jade;
                break;
            case 1:
                if (theFirstBuy != null)
                {
                    theFirstBuy.gameObject.SetActive(false);
                }
                // The first-exchange banner shows while either of the first two coin offers is
                // still unused. ShowFirstChangeCoin receives both flags only when the banner is
                // first created; later visits just reactivate it.
                if (PublicHolder.Instance.GlobalData.isFirstChangeCoin1 || PublicHolder.Instance.GlobalData.isFirstChangeCoin2)
                {
                    if (theFirstChangeCoin == null)
                    {
                        theFirstChangeCoin = (GameObject)Instantiate(ObjFirstChangeCoin);
                        theFirstChangeCoin.transform.parent = transform;
                        theFirstChangeCoin.transform.localPosition = new Vector3(0, -78, 0);
                        theFirstChangeCoin.GetComponent<CSFirstChangeCoin>().ShowFirstChangeCoin(PublicHolder.Instance.GlobalData.isFirstChangeCoin1, PublicHolder.Instance.GlobalData.isFirstChangeCoin2);
                    }
                    else
                    {
                        theFirstChangeCoin.gameObject.SetActive(true);
                    }
                }
                currency = PublicHolder.Instance.GlobalData.jade2Coin;
                break;
            case 2:
                currency = PublicHolder.Instance.GlobalData.jade2Energy;
                break;
            default:
                return;
        }
        // Each slot plays the tab's animation and shows the target amount after an "x" and the
        // source price, both looked up by slot index.
        for (int i = 0; i < PSBuyOutLook.Length; i++)
        {
            PSBuyOutLook[i].DoAnim(pos);
            STBuyNum[i].Text = "x" + currency.GetTo(i);
            STBuyCost[i].Text = currency.GetFrom(i);
        }
    }
    
	void  ClickBuyView0()
    {
        iBuyView = 0;
        OnClickBuyView();
    }

    void ClickBuyView1()
    {
        iBuyView = 1;
        OnClickBuyView();
    }

    void ClickBuyView2()
    {
        iBuyView = 2;
        OnClickBuyView();
    }

    void ClickBuyView3()
    {
        iBuyView = 3;
        OnClickBuyView();
    }

    void ClickBuyView4()
    {
        iBuyView = 4;
        OnClickBuyView();
    }

    void ClickBuyView5()
    {
        iBuyView = 5;
        OnClickBuyView();
    }

    /// <summary>
    /// Opens the confirm panel for the clicked slot. The jade tab shows the money price with a yuan
    /// sign. Every other tab, energy included, reads the jade-to-coin table.
    /// </summary>
    void OnClickBuyView()
    {
        if (iShowIndex == 0)
        {
            TrConfirmToBuy.gameObject.SetActive(true);
            CSGlobalData.CurrencyExchange jadePrice = PublicHolder.Instance.GlobalData.dollar2Jade;
            STBuyJadeCost.Text = "￥" + jadePrice.GetFrom(iBuyView).ToString();
            STBuyJadeNum.Text = jadePrice.GetTo(iBuyView).ToString();
            print(" show confirm dialog");
        }
        else
        {
            TrConfirmChangeCoin.gameObject.SetActive(true);
            CSGlobalData.CurrencyExchange jadePrice = PublicHolder.Instance.GlobalData.jade2Coin;
            STJadeNum.Text = jadePrice.GetFrom(iBuyView).ToString();
            // The first exchange of slot 0 or 1 shows double coins. For example, a target of 500
            // is parsed and displayed as 1000, and an unparsable target shows 0.
            if ((PublicHolder.Instance.GlobalData.isFirstChangeCoin1 && iBuyView == 0) || (PublicHolder.Instance.GlobalData.isFirstChangeCoin2 && iBuyView == 1))
            {
                int iIntCoin = 0;
                if (!int.TryParse(jadePrice.GetTo(iBuyView), out iIntCoin))
                {
                    iIntCoin = 0;
                }
                iIntCoin = iIntCoin * 2;
                STCoinNum.Text = iIntCoin.ToString();
            }
            else
            {
                STCoinNum.Text = jadePrice.GetTo(iBuyView).ToString();
            }
        }
    }

    /// <summary>
    /// This is the connection-check continuation for the coin trade. On success it subscribes a
    /// one-shot result handler and asks the server to convert jade, sending the slot as a 1-based
    /// byte (slot 2 is sent as 3).
    /// </summary>
    private void OnHandleJade2Coin(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnHandleJade2Coin;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_AddCoinByJade_Event -= this.OnAddCoinByJade;
            PublicHolder.Instance.NetworkCallback.Callback_AddCoinByJade_Event += this.OnAddCoinByJade;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.AddCoinByJade(PublicHolder.Instance.GlobalData.myId, (byte)(iBuyView+1), true);
        }
    }

    /// <summary>
    /// In the result row, column 0 is the status and columns 2 and 1 reset the bank. The reset
    /// happens before the status is examined, so balances update on any status whenever the call
    /// succeeded.
    /// </summary>
    private void OnAddCoinByJade(bool isSuccess, Table tab)
    {
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_AddCoinByJade_Event -= this.OnAddCoinByJade;
        if (isSuccess)
        {
            int iStatus = 0;
            if(!int.TryParse(tab.Value[0][0], out iStatus))
            {
                iStatus = 0;
            }
            PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], false);
            switch (iStatus)
            {
                case (int)PackageHashCode.Value.SUCCESS:
                    CSGlobalData.CurrencyExchange jade2coin = PublicHolder.Instance.GlobalData.jade2Coin;
                    string strAddCoin = string.Empty;
                    // This repeats OnClickBuyView's doubling so the success popup matches the
                    // amount that was confirmed. The first-exchange flags are cleared later, in
                    // ClickBuySuccess.
                    if ((PublicHolder.Instance.GlobalData.isFirstChangeCoin1 && iBuyView == 0) || (PublicHolder.Instance.GlobalData.isFirstChangeCoin2 && iBuyView == 1))
                    {
                        int iIntCoin = 0;
                        if (!int.TryParse(jade2coin.GetTo(iBuyView), out iIntCoin))
                        {
                            iIntCoin = 0;
                        }
                        iIntCoin = iIntCoin * 2;
                        strAddCoin = iIntCoin.ToString();
                    }
                    else
                    {
                        strAddCoin = jade2coin.GetTo(iBuyView).ToString();
                    }
                    CSAudioControl.singleAudio.PlayAu_UseCoinJade();
                    ShowBuySuccess(0, strAddCoin);
                    break;
                case (int)PackageHashCode.Value.ERROR_JADE_NOT_ENOUGH:
                    print("jade not enough");
                    // Too little jade reuses the shortage notice with index 0.
                    CSBtnManager.singleBtnManager.ShowBuyCoin(0);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Handles the connection check for the jade purchase. It closes the confirm panel and
    /// unsubscribes whether or not the connection returned, and continues only on success.
    /// </summary>
    private void HandleOnClickBuyView(bool isSuccess)
    {
        TrConfirmToBuy.gameObject.SetActive(false);
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.HandleOnClickBuyView;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            OnHandleBuyViewClick();
        }
    }

    /// <summary>
    /// Only the jade tab starts a real-money payment. If IsNeedToChangeYixin is true, the account
    /// prompt opens instead. Otherwise the pay callback is resubscribed (removing it first avoids a
    /// double subscription), the wait indicator shows, and DoPay starts with the slot's product id.
    /// </summary>
    void OnHandleBuyViewClick()
    {
        if (iShowIndex == 0)
        {
            if (PublicHolder.Instance.GlobalData.IsNeedToChangeYixin())
            {
                TrChangeToYixin.gameObject.SetActive(true);
            }
            else{
                PublishChannelHandler.Singleton.EventPayNativeCallback -= this.HanlePayCallback;
                PublishChannelHandler.Singleton.EventPayNativeCallback += this.HanlePayCallback;
                string productId = productID[iBuyView];
                CSCallBackEvent.singleCallBack.ShowWaitBuy();
                PublishChannelHandler.Singleton.DoPay(productId);
            }
        }
    }

    /// <summary>
    /// Grants the result of a finished purchase of btnIndex on the current tab. It is private and
    /// called only from the PaySuccess branch, so iShowIndex is 0 whenever it runs.
    /// </summary>
    void HandleBuyViewClick(int btnIndex)
    {
        print(" on handle buy view click " + btnIndex.ToString() + "show index is " + iShowIndex.ToString());
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        iBuyIndex = btnIndex;
        CSGlobalData.CurrencyExchange buyerEarn;
        switch (iShowIndex)
        {
            case 0:
                buyerEarn = PublicHolder.Instance.GlobalData.dollar2Jade;
                break;
            case 1:
                buyerEarn = PublicHolder.Instance.GlobalData.jade2Coin;
                break;
            case 2:
                buyerEarn = PublicHolder.Instance.GlobalData.jade2Energy;
                break;
            default:
                return;
        }
        // Unparsable prices default to 100 on both sides, so a malformed table entry still yields
        // a number.
        uint iFromValue = 0;
        if (!uint.TryParse(buyerEarn.GetFrom(btnIndex), out iFromValue))
        {
            iFromValue = 100;
        }
        int iToValue = 0;
        if (!int.TryParse(buyerEarn.GetTo(btnIndex), out iToValue))
        {
            iToValue = 100;
        }
        switch (iShowIndex)
        {
            case 0:
                // The bank is credited locally only in the editor; the server sync that follows
                // runs in every case.
                if (Application.isEditor)
                {
                    PublicHolder.Instance.GlobalData.Bank.Dollar2Jade(btnIndex);
                }
                PublicHolder.Instance.GlobalData.SyncBankInfoFromServer();
                print("  add amount " + iToValue.ToString());
                // The purchased amount is reported to the message system and then to the activity
                // check as a purchase event.
                PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(3u, (uint)iToValue);
                ShowBuySuccess(1, buyerEarn.GetTo(btnIndex));
                PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.PurchaseEvent, iToValue);
                break;
            case 1:
                // Tabs 1 and 2 only compare the jade balance with the price. For example, 80 jades
                // against a price of 100 opens the shortage notice instead of the success popup.
                if (PublicHolder.Instance.GlobalData.Bank.Jades >= iFromValue)
                {
                    ShowBuySuccess(0, buyerEarn.GetTo(btnIndex));
                }
                else{
                    CSBtnManager.singleBtnManager.ShowBuyCoin(0);
                }
                break;
            case 2:
                if (PublicHolder.Instance.GlobalData.Bank.Jades >= iFromValue)
                {
                    ShowBuySuccess(2, buyerEarn.GetTo(btnIndex));
                }
                else{
                    CSBtnManager.singleBtnManager.ShowBuyCoin(0);
                }
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// anim picks the received-item logo. The callers pass 0 for coins, 1 for jade and 2 for
    /// energy.
    /// </summary>
    void ShowBuySuccess(int anim, string strDes)
    {
        TrBuyReceived.gameObject.SetActive(true);
        PSReceivedLogo.DoAnim(anim);
        STReceivedNum.Text = strDes;
    }
    /// <summary>
    /// Closing the success popup refreshes the bank, uses up the first-exchange double offer for
    /// coin slot 0 or 1, and resumes a continue that was waiting for coins. It then refreshes the
    /// weapon view and destroys the dialog, and any exception is only logged.
    /// </summary>
    void ClickBuySuccess()
    {
        PublicHolder.Instance.GlobalData.Bank.OnChange();
        try{
            if (iShowIndex == 1)
            {
                // success to change coin
                if (iBuyView == 0)
                {
                    PublicHolder.Instance.GlobalData.isFirstChangeCoin1 = false;
                }
                else if (iBuyView == 1)
                {
                    PublicHolder.Instance.GlobalData.isFirstChangeCoin2 = false;
                }
            }
            if (CSNinja.singleNinja.isContinueForCoin && PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
            {
                CSNinja.singleNinja.isContinueForCoin = false;
                if (CSNinja.singleNinja.theContinueBoard != null)
                {
                    CSNinja.singleNinja.theContinueBoard.GetComponent<CSContinueNinjaLogic>().StartCountDown(10);
                    CSNinja.singleNinja.theContinueBoard.transform.localPosition = new Vector3(CSNinja.singleNinja.theContinueBoard.transform.localPosition.x, CSNinja.singleNinja.theContinueBoard.transform.localPosition.y, 120);
                }
            }
            if (CSBtnManager.singleBtnManager.theObjWeapon != null)
            {
                CSBtnManager.singleBtnManager.theObjWeapon.GetComponent<CSWeaponControl>().ShowWeapon((int)PublicHolder.Instance.GlobalData.swordHandler.Name);
            }
            // A destroyed Unity object converts to false, so Destroy is skipped if the dialog is
            // already gone.
            if (gameObject)
            {
                Destroy(gameObject);
            }
        }
        catch(System.Exception ex)
        {
            print("click buy success  " + ex.Message);
        }
    }
    
	/// <summary>
	/// Closing without buying still refreshes the bank. If a continue was paused during play, the
	/// board is moved to z 120, its countdown restarts from 10 and the coin-continue flag is
	/// cleared.
	/// </summary>
	void  ClickCloseBuyDialog()
	{
        PublicHolder.Instance.GlobalData.Bank.OnChange();
        try{
            if (CSNinja.singleNinja.isContinuePause && PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
            {
                if (CSNinja.singleNinja.theContinueBoard != null)
                {
                    CSNinja.singleNinja.theContinueBoard.transform.localPosition = new Vector3(CSNinja.singleNinja.theContinueBoard.transform.localPosition.x, CSNinja.singleNinja.theContinueBoard.transform.localPosition.y, 120);
                    CSNinja.singleNinja.theContinueBoard.GetComponent<CSContinueNinjaLogic>().StartCountDown(10);
                }
                CSNinja.singleNinja.isContinueForCoin = false;
            }
            if (gameObject)
            {
                Destroy(gameObject);
            }
        }
        catch(System.Exception ex)
        {
            print(" On close buy dialog " + ex.Message);
        }

	}
	
	void  ClickShowJade()
	{
		ShowPurchaseView(0);
	}
	void  ClickShowCoins()
	{
		ShowPurchaseView(1);
	}
	void  ClickChangeToYixin()
	{
        TrChangeToYixin.gameObject.SetActive(false);
        CSNinja.singleNinja.OnGuestToYixinLogin();
	}
	void  ClickCanleChangeYixin()
	{
		TrChangeToYixin.gameObject.SetActive(false);
	}

	/// <summary>
	/// DisableBtn and isBtnNotWork block repeated taps, and HanlePayCallback clears the flag once
	/// payment answers. If HeartBeat fails, the server is re-enabled and HandleOnClickBuyView waits
	/// on NetStatusChangedEvent; otherwise it runs at once with true.
	/// </summary>
	void ClickConfirmBuyJade()
	{
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(5.0f);
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.HandleOnClickBuyView;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += this.HandleOnClickBuyView;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            HandleOnClickBuyView(true);
        }
	}

	void ClickCancelBuyJade()
	{
		TrConfirmToBuy.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Uses the same tap guard and connection check as the jade confirm, but the panel closes
	/// before the request and OnHandleJade2Coin continues the trade.
	/// </summary>
	void ClickConfirmChangeCoin()
	{
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(5.0f);
		TrConfirmChangeCoin.gameObject.SetActive(false);
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnHandleJade2Coin;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += this.OnHandleJade2Coin;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnHandleJade2Coin(true);
        }
	}

	void ClickCancelChangeCoin()
	{
		TrConfirmChangeCoin.gameObject.SetActive(false);
	}

    /// <summary>
    /// Removes all four handlers this dialog may have subscribed, so events raised after it closes
    /// do not reach it.
    /// </summary>
    void OnDestroy()
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.HandleOnClickBuyView;
        PublishChannelHandler.Singleton.EventPayNativeCallback -= this.HanlePayCallback;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnHandleJade2Coin;
        PublicHolder.Instance.NetworkCallback.Callback_AddCoinByJade_Event -= this.OnAddCoinByJade;
    }
}
