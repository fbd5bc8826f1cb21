/*
 * Routes one selected publishing channel's login, payment, logout, invite, friend-list and
 * image-sharing requests through a persistent Unity object. InitChannel adds a channel component
 * chosen by mChannelType, and most methods then forward to that mChannel, so InitChannel must run
 * before them. Login goes through GoLoginProgress, which picks the channel's native login, a
 * refresh-token POST or a session POST, and maps the JSON "code" reply to
 * EventOnLoginProgressCallBack. A native pay result starts validateOrderID, which asks the pay
 * server about mChannel.CurrentOrder, reports through EventPayNativeCallback and clears the order.
 * Screen shares set mCurrentCSRT and mCaptureScreenRequest, then a coroutine reads the screen
 * rectangle at frame end and passes the PNG to ShareUtility.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security;

using System.Runtime.InteropServices;

using SimpleJSON;

/// <summary>
/// Signature for login progress: the status and a text description, raised by the auth coroutines
/// and by FireLoginProgressCallBack.
/// </summary>
public delegate void OnLoginProgressCallBack(CCChannelLoginStatus loginStatus, string descrp);

public delegate void OnCompleteSendChannelMessage(CSSocialGuyInfo sourceGuyInfo, int code, string descrp);

public delegate void OnEventPayNativeCallback(CCChannelPayStatus payStatus, string descrp);

/// <summary>
/// Raised with the request type when a capture starts and again when it ends, so listeners can tell
/// which share is running.
/// </summary>
public delegate void OnCaptureScreenEvent(CaptureScreenRequestType requestType);

public delegate void OnLogoutOver();

public class PublishChannelHandler : MonoBehaviour
{
    public bool IsJailBreak = false;

    public event OnLoginProgressCallBack EventOnLoginProgressCallBack;
    public event OnCaptureScreenEvent EventOnStartCaptureScreenEvent;
    public event OnCaptureScreenEvent EventOnEndCaptureScreenEvent;
    public event OnEventPayNativeCallback EventPayNativeCallback;
    public event OnCompleteSendChannelMessage EventOnCompleteSendInviteMessage;
    public event OnLogoutOver EventOnLogoutOver;
   
    public float TimeToValidateUnfishedOrders = 25f;
    /// <summary>
    /// InitChannel reads this to choose the channel component, so ChannelType must be set before
    /// InitChannel runs.
    /// </summary>
    protected PublishChannelTypes mChannelType = PublishChannelTypes.Channel_Yixin;
    protected string mSessionNumber = string.Empty;
    /// <summary>
    /// Filled in Awake from the UnityPlayer current activity when not running in the editor; in the
    /// editor it stays null unless the property setter assigns it.
    /// </summary>
    protected AndroidJavaObject mAnrdoidPlguinInstance;

    /// <summary>
    /// Set by the StartSendImage methods and cleared by CaptureScreen once it finishes;
    /// CaptureScreen reads the screen only while this is still true after the frame ends.
    /// </summary>
    protected bool mCaptureScreenRequest = false;
    /// <summary>
    /// Decides which ShareUtility call CaptureScreen makes; reset to CSRT_None after each capture.
    /// </summary>
    protected CaptureScreenRequestType mCurrentCSRT = CaptureScreenRequestType.CSRT_None;

    private IChannel mChannel;
    protected ShareUtility mShareUtility;

    protected float mTimeLastValidateOrders = 0f;
    /// <summary>
    /// OnBeginPay sets this to 0 at the start of each payment.
    /// </summary>
    protected int mCurrentIosRetryIdx = 0;

    /// <summary>
    /// Set to true by ClearLocalSettings on the Channel_Vivo and Channel_Lenovo path, which skips
    /// the channel's own Logout.
    /// </summary>
    public bool IsFromLogout = false;

    #region DLLIMPORT
    /// <summary>
    /// "__Internal" binds to native functions linked into the player binary, as Unity does on iOS,
    /// rather than to a separate library.
    /// </summary>
    [DllImport("__Internal")]
    protected static extern void shareLocalImageWX(int isSession, int length, IntPtr byteArrPtr, string descrption);
    
    [DllImport("__Internal")]
    protected static extern void shareLocalImage(int isSession, int length, IntPtr byteArrPtr, string descrption);
    #endregion

    /// <summary>
    /// Creates mShareUtility before any capture can run, keeps this object across scene loads and
    /// gives it a fixed name.
    /// </summary>
    private void Awake()
    {
        mShareUtility = new ShareUtility();
        DontDestroyOnLoad(this.gameObject);
        this.gameObject.name = "PublishChannelHandler";

        if (!UnityEngine.Application.isEditor)
        {
            // The using block disposes only the UnityPlayer class wrapper; the activity object
            // read from it is kept in mAnrdoidPlguinInstance.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                mAnrdoidPlguinInstance = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }
    }

    /// <summary>
    /// Each call adds a new child named "ChannelObject" with a fresh component and replaces
    /// mChannel with it. The order is Init, then ChannelType, then local settings, then goods sync.
    /// </summary>
    public void InitChannel()
    {
        GameObject go = new GameObject("ChannelObject");
        go.transform.parent = this.transform;

        // Only the log output uses this name; the switch below works on the enum value.
        string channelName = Enum.GetName(typeof(PublishChannelTypes), mChannelType);
        print(channelName);
        
        switch (mChannelType)
        {
            case PublishChannelTypes.Channel_Yixin:
                mChannel = go.AddComponent<ChannelYixin>();
                break;
            case PublishChannelTypes.Channel_Egame:
                mChannel = go.AddComponent<ChannelEgame>();
                break;
            // Every type other than Channel_Yixin and Channel_Egame, for example Channel_UC or
            // Channel_Vivo, gets a ChannelOther component.
            default:
                mChannel = go.AddComponent<ChannelOther>();
                break;
        }

        mChannel.Init();
        mChannel.ChannelType = mChannelType;
        // Runs after ChannelType is assigned, so the settings load with the type already set;
        // goods sync runs last.
        mChannel.DeserializeLocalSettings();
        RetriveAllGoods();
    }

    /// <summary>
    /// Computed on every read from the current global server type. SpecialServer returns the
    /// runtime value mySpecialPayUrl. Any type the switch does not list falls through to the final
    /// default URL.
    /// </summary>
    public string PayServerUrl
    {
        get
        {
            switch (PublicHolder.Instance.GlobalData.theServerType)
            {
                case ServerType.TheirQA:
                    return "http://203.0.113.10:63333";
                case ServerType.Developer:
                    return "http://203.0.113.11:41000";
                case ServerType.Distribution:
                    return "http://payment.example:63333";
                case ServerType.OurServer:
                    return "http://203.0.113.12:61000";
                case ServerType.AppleCheck:
                    return "http://review.example:63333";
                case ServerType.AndroidCheck:
                    return "http://review.example:23333";
                case ServerType.SpecialServer:
                    return PublicHolder.Instance.GlobalData.mySpecialPayUrl;
                case ServerType.SimulateServer:
                    return "http://203.0.113.10:23333";
            }

            // Default
            return "http://review.example:23333";
        }
    }

    public void RetriveAllGoods()
    {
        mChannel.SyncAllGoodsInfo();
    }

    /// <summary>
    /// Returns without raising any event when the channel reports no usable local tokens; otherwise
    /// runs the same decision as a normal login.
    /// </summary>
    public void DoPreloading()
    {
        if (!mChannel.CheckLocalTokens())
            return;
        GoLoginProgress();
    }

    public void DoLogin()
    {
        mChannel.Login();
    }

    /// <summary>
    /// Only the Channel_Yixin and Channel_Egame components have a web login; with ChannelOther this
    /// does nothing.
    /// </summary>
    public void DoWebLogin()
    {      
        if (mChannel is ChannelYixin)
        {           
            ChannelYixin cy = mChannel as ChannelYixin;

            cy.DoWebLogin();
        }
        else if (mChannel is ChannelEgame)
        {
            ChannelEgame cx = mChannel as ChannelEgame;

            cx.DoWebLogin();
        }
    }
    
    public void DoPay(string productName)
    {
        mChannel.Pay(productName);
    }

    /// <summary>
    /// Call before DoPay so the retry index starts again at 0 for the new purchase.
    /// </summary>
    public void OnBeginPay()
    {
        mCurrentIosRetryIdx = 0;
    }

    public void DoSwitchAccount()
    {
        mChannel.SwitchAccount();
    }

    /// <summary>
    /// On Channel_Vivo and Channel_Lenovo the channel's Logout is not called. Instead the
    /// PlayerPrefs key "VivoReloggin" is set to 1, the relogin flags are raised and the post-logout
    /// login starts at once. Every other type hands off to mChannel.Logout.
    /// </summary>
    public void ClearLocalSettings()
    {
        if (mChannelType == PublishChannelTypes.Channel_Vivo || mChannelType == PublishChannelTypes.Channel_Lenovo )
        {
             PlayerPrefs.SetInt("VivoReloggin", 1);

             PublicHolder.Instance.IsReLoggin = true;

             IsFromLogout = true;

             FireSdkLogoutOver();
        }
        else
        {
             mChannel.Logout();
        }
       
    }
 
    /// <summary>
    /// Starts the login on CSNinja.singleNinja when that instance exists; if it is null nothing
    /// happens and no event fires.
    /// </summary>
    public void FireSdkLogoutOver()
    {
        if (CSNinja.singleNinja != null)
        {
            CSNinja.singleNinja.DoYixinLogin();
        }
    }

#region ChannelHandler from UnityScript
    public void OpenURLFromUnity(string url)
    {
        mChannel.OpenURLFromUnity(url);
    }

    /// <summary>
    /// The channel parses the native result into local values. Server validation of CurrentOrder
    /// then runs regardless of that result, and its outcome is what reaches EventPayNativeCallback.
    /// </summary>
    public void NativePayCallBack(string resultCode)
    {
        CCChannelPayStatus payStatus = CCChannelPayStatus.PayStatus_Unknow;
        string descrption = string.Empty;
        // payStatus starts as PayStatus_Unknow and descrption as empty; the channel may overwrite
        // both through ref.
        mChannel.ProcessNativePayCallack(resultCode, ref payStatus, ref descrption);
        
        // For android, we may need to validate the order cause payCallback already called.
        StartValidateOrder();
    }

    /// <summary>
    /// All of this runs only when at least one listener is subscribed. With no subscriber, local
    /// settings are not cleared and the failure is not processed.
    /// </summary>
    public void HandleFailedOauthCode(string oauthCode)
    {
       
        if (EventOnLoginProgressCallBack != null)
        {
            CCChannelLoginStatus s = CCChannelLoginStatus.Status_Failed;
            string errorRet = string.Empty;

            mChannel.ClearLocalSettings();
            // s defaults to Status_Failed and errorRet to empty unless ProcessFailOauth overwrites
            // them.
            mChannel.ProcessFailOauth(oauthCode, ref s, ref errorRet);
            EventOnLoginProgressCallBack(s, errorRet);
        }
    }

    /// <summary>
    /// Stores the code for the session POST, which sends OauthCode as sessionid for Channel_360,
    /// Channel_Yixin and Channel_Egame, then starts validation.
    /// </summary>
    public void OnGetAuthCode(string oauthCode)
    {
        
        mChannel.OauthCode = oauthCode;

        StartValidateAccessTokenUsingOauthCodeGAS();
        // Set right after the coroutine starts, so it is already true before the server answers,
        // even if validation later fails.
        PublicHolder.Instance.mIsLoggin = true;

    }

#endregion

    #region GamerResourceService protocol

    /// <summary>
    /// In the editor the native login is never called. On a device, Channel_Yixin and Channel_Egame
    /// use the refresh token when one is stored and log in natively when it is empty. Other
    /// channels log in natively when WillLoginDirectly is true or AccessToken is empty, and
    /// otherwise post the session. Example: a ChannelOther with WillLoginDirectly false and
    /// AccessToken "abc" goes to the session POST.
    /// </summary>
    public void GoLoginProgress()
    {
        if (UnityEngine.Application.isEditor)
        {
            if (mChannel.ChannelType == PublishChannelTypes.Channel_Yixin || mChannel.ChannelType == PublishChannelTypes.Channel_Egame)
            {
                StartValidateUsingRefreshToken();
            }
            else
            {
                StartValidateAccessTokenUsingOauthCodeGAS();
            }
            return;
        }

        if (mChannel.ChannelType == PublishChannelTypes.Channel_Yixin || mChannel.ChannelType == PublishChannelTypes.Channel_Egame)
        {
            // An empty stored refresh token means there is nothing to validate, so the channel's
            // own login runs instead.
            if (mChannel.RefreshToken == string.Empty || mChannel.RefreshToken == string.Empty)
            {
                DoLogin();
            }
            else
            {
                StartValidateUsingRefreshToken();
            }
        }
        else if(mChannel.WillLoginDirectly() || mChannel.AccessToken == string.Empty)
        {
            DoLogin();
        }
        else
        {
            StartValidateAccessTokenUsingOauthCodeGAS();
        }
    }

    public void StartValidateUsingRefreshToken()
    {
        // Only these three channel types use refresh-token validation; for any other type the call
        // does nothing and raises no event.
        if (mChannel.ChannelType == PublishChannelTypes.Channel_360 
            || mChannel.ChannelType == PublishChannelTypes.Channel_Yixin
            || mChannel.ChannelType == PublishChannelTypes.Channel_Egame
            )
        {
            StartCoroutine(validateUsingRefreshToken());
        }
    }


    public void StartValidateAccessTokenUsingOauthCodeGAS()
    {
        StartCoroutine(validateAccessTokenUsingOauthCodeGAS());
    }


    /// <summary>
    /// POSTs the stored refresh token and switches on the JSON "code" string. A reply code outside
    /// the listed cases raises no event, so listeners get no result for that attempt.
    /// </summary>
    protected IEnumerator validateUsingRefreshToken()
    {
        WWWForm form = new WWWForm();
        form.AddField("gameid", "ma3");
        form.AddField("hostid", "0");
        form.AddField("channel", mChannel.ChannelName);
        form.AddField("platform", PlatfromName);
        form.AddField("refresh_token", mChannel.RefreshToken);

        string postUrl = "https://203.0.113.13:9000/oauth";
        
        WWW www = new WWW(postUrl, form);
        yield return www;

        string errorRet = string.Empty;

        // Transport failures, including HTTP errors that WWW reports in error, become
        // Status_NetworkError with the error and body text.
        if (!string.IsNullOrEmpty(www.error))
        {
            errorRet = ("WWW error: " + www.error + "content: " + www.text);
            print(errorRet);

            if(EventOnLoginProgressCallBack != null)
            {
                EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_NetworkError, errorRet);
            }

        }
        else
        {
            print(www.text);
            JSONNode t = JSON.Parse(www.text);
            // SimpleJSON returns an empty Value for a missing key or an unparsable body, which
            // lands in the "" case.
            string code = t["code"].Value;
            switch(code)
            {
                case "":
                    print("validateUsingRefreshToken :parse code error");
                    if (EventOnLoginProgressCallBack != null)
                    {
                        EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_ValidateFailFromGAS, "parse code error");
                    }
                    break;
                case "200":
                    {
                        string message = t["message"].Value;
                        // The channel reads its tokens from the message field before Status_OK is
                        // raised, so listeners see the updated channel state.
                        mChannel.ParseOauthMessage(message);

                        errorRet = "登录成功";
                        if (EventOnLoginProgressCallBack != null)
                        {
                            EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_OK, errorRet);
                        }
                    }
                    break;
                case "400":
                    string subCode = t["subcode"].Value;
                    // Subcode "0" and "1" have their own text; any other value, including a
                    // missing one, is reported as a bad game id.
                    if (subCode == "0")
                    {
                        errorRet = "validateUsingRefreshToken code 400: unknown cmd";
                        print(errorRet);
                    }
                    else if (subCode == "1")
                    {
                        errorRet = "validateUsingRefreshToken code 400: invalid param";
                        print(errorRet);
                    }
                    else
                    {
                        errorRet = "validateUsingRefreshToken code 400: bad gameid";
                        print(errorRet);
                    }

                    if (EventOnLoginProgressCallBack != null)
                    {
                        EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_ValidateFailFromGAS, errorRet);
                    }
                    break;
                case "401":
                    print("validateUsingRefreshToken code 401: auth fail");
                    // An auth failure does not raise a failure event; it restarts the channel's
                    // own login instead.
                    DoLogin();
                    break;
                case "501":
                    errorRet = "validateUsingRefreshToken code 501: internal error";
                    print(errorRet);

                    if (EventOnLoginProgressCallBack != null)
                    {
                        EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_ValidateFailFromGAS, errorRet);
                    }
                    break;
                case "502":
                    errorRet = "validateUsingRefreshToken code 502: external system error";
                    print(errorRet);

                    if (EventOnLoginProgressCallBack != null)
                    {
                        EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_ValidateFailFromGAS, errorRet);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Builds the session-validation POST. sessionid comes from OauthCode for Channel_360,
    /// Channel_Yixin and Channel_Egame, and from AccessToken for every other type. Reply codes are
    /// handled as in the refresh-token flow.
    /// </summary>
    protected IEnumerator validateAccessTokenUsingOauthCodeGAS()
    {
        WWWForm form = new WWWForm();
        form.AddField("gameid", "ma3");
        form.AddField("hostid", "0");
        form.AddField("channel", mChannel.ChannelName);
        form.AddField("platform", PlatfromName);
        form.AddField("ip", "255.255.255.255");
        // UserNameWithAddOn comes from the channel component, not from any value set here.
        form.AddField("username", mChannel.UserNameWithAddOn);

        if (mChannel.ChannelType == PublishChannelTypes.Channel_360 
            || mChannel.ChannelType == PublishChannelTypes.Channel_Yixin
            || mChannel.ChannelType == PublishChannelTypes.Channel_Egame)
        {
            form.AddField("sessionid", mChannel.OauthCode);
        }
        else
        {
            form.AddField("sessionid", mChannel.AccessToken);
        }


        string postUrl = "https://203.0.113.13:9000/sauth";
        
        WWW www = new WWW(postUrl, form);

        yield return www;

        string errorRet = string.Empty;

        if (!string.IsNullOrEmpty(www.error))
        {
            errorRet = ("WWW error: " + www.error + "content: " + www.text);
            print(errorRet);

            if (EventOnLoginProgressCallBack != null)
            {
                EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_NetworkError, errorRet);
            }
            
        }
        else
        {
            JSONNode t = JSON.Parse(www.text);
            print(www.text);
            string code = t["code"].Value;
            
            switch (code)
            {
                case "":
                    errorRet = "validateAccessTokenUsingOauthCodeGAS :parse code error";
                    if (EventOnLoginProgressCallBack != null)
                    {
                        EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_ValidateFailFromGAS, errorRet);
                    }
                    break;
                case "200":
                    // AID, SN and the server user name are stored on the channel and saved with
                    // SerializeSNAndAID before the message is parsed and before Status_OK is
                    // raised.
                    mChannel.AID = t["aid"].Value;
                    mChannel.SN = t["SN"].Value;
                    mChannel.GasUserName = t["username"].Value;


                    mChannel.SerializeSNAndAID();


                    string uidCount = t["uidcount"].Value;
                    string newtm = t["newtm"].Value;

                    string msg = t["message"].Value;
                    
                    mChannel.ParseSauthMessage(msg);

                    errorRet = "登录成功";
                    // OnGASAuthSuccess runs before the OK event, so the channel's success handling
                    // is done by the time listeners react.
                    mChannel.OnGASAuthSuccess();

                    if (EventOnLoginProgressCallBack != null)
                    {
                        EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_OK, errorRet);
                    }

                    break;
                case "400":

                    string subCode = t["subcode"].Value;
                    // Same subcode mapping as the refresh-token flow: "0", "1", and everything
                    // else.
                    if (subCode == "0")
                    {
                        errorRet = "validateAccessTokenUsingOauthCodeGAS code 400: unknown cmd";
                       
                    }
                    else if (subCode == "1")
                    {
                        errorRet = "validateAccessTokenUsingOauthCodeGAS code 400: invalid param";
                        
                    }
                    else {
                        errorRet = "validateAccessTokenUsingOauthCodeGAS code 400: bad gameid";
                       
                    }

                    if (EventOnLoginProgressCallBack != null)
                    {
                        EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_ValidateFailFromGAS, errorRet);
                    }
                    
                    break;
                case "401":
                    // Code 401 restarts the native login instead of reporting failure.
                    DoLogin();
                    break;
                case "501":
                    errorRet = "validateAccessTokenUsingOauthCodeGAS code 501: internal error";
                    if (EventOnLoginProgressCallBack != null)
                    {
                        EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_ValidateFailFromGAS, errorRet);
                    }
                    break;
                case "502":
                    errorRet = "validateAccessTokenUsingOauthCodeGAS code 502: external system error";
                    if (EventOnLoginProgressCallBack != null)
                    {
                        EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_ValidateFailFromGAS, errorRet);
                    }
                    break;
            }
        }      
    }

    #endregion


    #region Pay ORDER ValidateService

    /// <summary>
    /// With no current order, PayStatus_PayFail is raised at once and nothing is sent. Otherwise
    /// the order's GUID is checked against the pay server.
    /// </summary>
    public void StartValidateOrder()
    {
        if (mChannel.CurrentOrder == null)
        {
            FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayFail, "订单ID错误.");
            return;
        }
        
        StartCoroutine(validateOrderID(mChannel.CurrentOrder.OrderGUID));
    }

    public void StartRevalidateOrderIOS()
    {

    }

    /// <summary>
    /// Queries the same checkOrderStatus endpoint as validateOrderID. receiptData is only printed,
    /// price and currency are not sent, and the parsed code and descp do not change any state.
    /// </summary>
    protected IEnumerator reValidateOrderID(string orderId, string receiptData, string price, string currency)
    {
        string postUrl = PayServerUrl + "/checkOrderStatus?orderId=" + orderId;
        print("postUrl:" + postUrl);
        
        print("validateOrderID:" + orderId);
        print("transactionID:" + receiptData);


        WWW www = new WWW(postUrl);

        yield return www;

        string errorRet = string.Empty;

        if (!string.IsNullOrEmpty(www.error))
        {
            errorRet = ("WWW error: " + www.error + "content: " + www.text);
            print(errorRet);
        }
        else
        {
            JSONNode t = JSON.Parse(www.text);
            string code = t["code"].Value;
            string descp = t["descp"].Value;
                              
        }
    }

    /// <summary>
    /// Validate a order's comfirmation to the game-server
    /// </summary>
    /// <param name="orderId">
    /// Order id.
    /// </param>
    protected IEnumerator validateOrderID(string orderId)
    {
        // PayServerUrl is read here when the coroutine starts, so the server type at that moment
        // picks the host. orderId is appended to the query as given.
        string postUrl = PayServerUrl + "/checkOrderStatus?orderId=" + orderId;
        print("postUrl:" + postUrl);

        print("validateOrderID:" + orderId);
        // CurrentOrder must still be non-null here and again after the yield, because every branch
        // below writes its TradingState and then sets CurrentOrder to null.
        print("transactionID:" + mChannel.CurrentOrder.SerialID);


        WWW www = new WWW(postUrl);

        yield return www;

        string errorRet = string.Empty;

        // A transport error marks the order Trading_NeedRetry and reports PayStatus_NetworkError,
        // then drops it as current.
        if (!string.IsNullOrEmpty(www.error))
        {
            errorRet = ("WWW error: " + www.error + "content: " + www.text);
            print(errorRet);
            mChannel.CurrentOrder.TradingState = TradingState.Trading_NeedRetry;           
            FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "支付请求已发送.");
            mChannel.CurrentOrder = null;
        }
        else
        {
            JSONNode t = JSON.Parse(www.text);
            string code = t["code"].Value;
            string descp = t["descp"].Value;
            // Only code "200" counts as paid. Any other code checks retry_later. For example
            // {"code":"300","retry_later":"true"} gives Trading_NeedRetry and PayWaitingSuccess,
            // while a missing or "false" retry_later gives Trading_Failed and PayFail.
            if (code == "200")
            {
                print("支付成功....");
                // The final state is written to the order object before the reference is cleared,
                // so any other holder of that order sees the result.
                mChannel.CurrentOrder.TradingState = TradingState.Trading_Success;
                FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PaySuccess, string.Empty);
                mChannel.CurrentOrder = null;
            }
            else
            {
                string retry_later = t["retry_later"].Value;
                string retry_time = t["retry_time"].Value;

                if (retry_later == "true")
                {
                    mChannel.CurrentOrder.TradingState = TradingState.Trading_NeedRetry;
                    FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayWaitingSuccess, string.Empty);
                    mChannel.CurrentOrder = null;
                }
                else
                {
                    mChannel.CurrentOrder.TradingState = TradingState.Trading_Failed;
                    FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayFail, string.Empty);
                    mChannel.CurrentOrder = null;
                }

            }
        }
    }

    public void CheckIOSLocalIAPHistory()
    {
        
    }
    #endregion

    #region get IM icon
    /// <summary>
    /// Icons default to 64x64. The last argument is true only when the channel type is
    /// Channel_Yixin.
    /// </summary>
    public void StartRetriveGuyProfileIcon(CSSocialGuyInfo guy, int width = 64, int height = 64)
    {

        StartCoroutine(mChannel.RetrieveProfileIcon(guy, width, height, mChannel.ChannelType == PublishChannelTypes.Channel_Yixin));

    }
   

    #endregion

    #region GameScreen Capture Helper
    /// <summary>
    /// Both pivots are projected with Camera.main into screen pixels. Width and height are the
    /// absolute differences, truncated to int. Example: lower-left (100.7, 200.2) and upper-right
    /// (420.3, 600.9) give a 319x400 rectangle starting at (100.7, 200.2). Only the lower-left
    /// point is used as the origin, so swapped pivots move the rectangle.
    /// </summary>
    public void StartSendImageToFriend(Transform lowerLeftPiviot, Transform upperRightPiviot, string shareDescrp)
    {
        Vector3 llp = Camera.main.WorldToScreenPoint(lowerLeftPiviot.position);
        Vector3 urp = Camera.main.WorldToScreenPoint(upperRightPiviot.position);
        int width = (int)Mathf.Abs(llp.x - urp.x);
        int height = (int)Mathf.Abs(llp.y - urp.y);

        // The request state is set before the start event and the coroutine, so both see this
        // request type.
        mCurrentCSRT = CaptureScreenRequestType.CSRT_ShareToFriendSession;
        mCaptureScreenRequest = true;

        if (EventOnStartCaptureScreenEvent != null)
        {
            EventOnStartCaptureScreenEvent(mCurrentCSRT);
        }
        StartCoroutine(CaptureScreen(llp.x, llp.y, width, height, shareDescrp));

    }

    public void StartSendImageToFriendCircle(Transform lowerLeftPiviot, Transform upperRightPiviot, string shareDescrp)
    {
        Vector3 llp = Camera.main.WorldToScreenPoint(lowerLeftPiviot.position);
        Vector3 urp = Camera.main.WorldToScreenPoint(upperRightPiviot.position);
        int width = (int)Mathf.Abs(llp.x - urp.x);
        int height = (int)Mathf.Abs(llp.y - urp.y);

        mCurrentCSRT = CaptureScreenRequestType.CSRT_ShareToFrientCircleSession;
        mCaptureScreenRequest = true;

        if (EventOnStartCaptureScreenEvent != null)
        {
            EventOnStartCaptureScreenEvent(mCurrentCSRT);
        }

        StartCoroutine(CaptureScreen(llp.x, llp.y, width, height, shareDescrp));

    }

    /// <summary>
    /// Only Channel_Yixin and Channel_Egame components can send invites; with ChannelOther the call
    /// does nothing.
    /// </summary>
    public void SendYixinInvite(string targetAccountId,string descrp, string imageUrl,string title, string appextend)
    {
        if(mChannel is ChannelYixin)
        {
            ChannelYixin cy = mChannel as ChannelYixin;
            StartCoroutine(cy.SendInviteMessage(targetAccountId, descrp, imageUrl, title, appextend));
        }
        else if (mChannel is ChannelEgame)
        {
            ChannelEgame cx = mChannel as ChannelEgame;
            StartCoroutine(cx.SendInviteMessage(targetAccountId, descrp, imageUrl, title, appextend));
        }
    }

    /// <summary>
    /// Waits for WaitForEndOfFrame because ReadPixels needs the frame to be fully rendered. left
    /// and top are bottom-up screen coordinates, the same space WorldToScreenPoint returns. If two
    /// requests start in the same frame, they share mCurrentCSRT, and the first to finish clears
    /// the flag, so the second reads nothing.
    /// </summary>
    IEnumerator CaptureScreen(float left, float top, int width, int height, string shareDescrp)
    {
        print("----->Start CaptureScreen:" + Time.realtimeSinceStartup);
        yield return new WaitForEndOfFrame();

        if (mCaptureScreenRequest)
        {
            print("----->finish CaptureScreen:" + Time.realtimeSinceStartup);

            // The texture is exactly the requested size, so ReadPixels fills it from pixel (0,0).
            Texture2D tex = new Texture2D(width, height);

            tex.ReadPixels(new Rect(left, top, width, height), 0, 0);

            print("----->ReadPixels CaptureScreen:" + Time.realtimeSinceStartup);
            tex.Apply();

            print("----->Apply CaptureScreen:" + Time.realtimeSinceStartup);
            // The PNG bytes are the only data passed on; the texture is not used after encoding.
            byte[] screenImgData = tex.EncodeToPNG();

            print("----->EncodeToPNG CaptureScreen:" + Time.realtimeSinceStartup);
            if (screenImgData != null)
            {
                print("----->SendImageMessageWithData:" + Time.realtimeSinceStartup);
                // Friend session sends true and circle sends false to SendImageMessageWithData,
                // while the WX pair sends false for friend and true for circle. CSRT_None matches
                // no case, so nothing is sent.
                switch (mCurrentCSRT)
                {
                    case CaptureScreenRequestType.CSRT_ShareToFrientCircleSession:
                        mShareUtility.SendImageMessageWithData(false, screenImgData, shareDescrp);
                        break;
                    case CaptureScreenRequestType.CSRT_ShareToFriendSession:
                        mShareUtility.SendImageMessageWithData(true, screenImgData, shareDescrp);
                        break;
                    case CaptureScreenRequestType.CSRT_ShareToFriendSessionWX:
                        mShareUtility.ShareImageMessageToWX(false, screenImgData, shareDescrp);
                        break;
                    case CaptureScreenRequestType.CSRT_ShareToFrientCircleSessionWX:
                        mShareUtility.ShareImageMessageToWX(true, screenImgData, shareDescrp);
                        break;
                }
            }

            // The end event fires even when encoding returned null, so listeners can always undo
            // what the start event did.
            if (EventOnEndCaptureScreenEvent != null)
            {
                EventOnEndCaptureScreenEvent(mCurrentCSRT);
            }

            // Cleared after the end event so that a stale coroutine finds no pending request.
            mCaptureScreenRequest = false;
            mCurrentCSRT = CaptureScreenRequestType.CSRT_None;
        }
    }


    public void LogOut()
    {
      mChannel.Logout();
    }
    #endregion

    #region ShareEveryWhere for plugin

    /// <summary>
    /// Thin wrapper: the arguments go unchanged to the native shareLocalImage entry point.
    /// </summary>
    public void ShareLocalImage(int isSession, int length, IntPtr byteArrPtr, string descrption)
    {
    
            shareLocalImage(isSession, length, byteArrPtr, descrption);
        
    }
    
    public void ShareLocalImageWX(int isSession, int length, IntPtr byteArrPtr, string descrption)
    {
    
        shareLocalImageWX(isSession , length, byteArrPtr, descrption);
        
    }

    
    /// <summary>
    /// Same rectangle computation as StartSendImageToFriend, but the WX request types pass an empty
    /// description to the share.
    /// </summary>
    public void StartSendImageToFriendWX(Transform lowerLeftPiviot, Transform upperRightPiviot)
    {
        Vector3 llp = Camera.main.WorldToScreenPoint(lowerLeftPiviot.position);
        Vector3 urp = Camera.main.WorldToScreenPoint(upperRightPiviot.position);
        int width = (int)Mathf.Abs(llp.x - urp.x);
        int height = (int)Mathf.Abs(llp.y - urp.y);

        mCurrentCSRT = CaptureScreenRequestType.CSRT_ShareToFriendSessionWX;
        mCaptureScreenRequest = true;

        if (EventOnStartCaptureScreenEvent != null)
        {
            EventOnStartCaptureScreenEvent(mCurrentCSRT);
        }

        StartCoroutine(CaptureScreen(llp.x, llp.y, width, height, string.Empty));
    }
   
    public void StartSendImageToFriendCircleWX(Transform lowerLeftPiviot, Transform upperRightPiviot)
    {
        Vector3 llp = Camera.main.WorldToScreenPoint(lowerLeftPiviot.position);
        Vector3 urp = Camera.main.WorldToScreenPoint(upperRightPiviot.position);
        int width = (int)Mathf.Abs(llp.x - urp.x);
        int height = (int)Mathf.Abs(llp.y - urp.y);

        mCurrentCSRT = CaptureScreenRequestType.CSRT_ShareToFrientCircleSessionWX;
        mCaptureScreenRequest = true;

        if (EventOnStartCaptureScreenEvent != null)
        {
            EventOnStartCaptureScreenEvent(mCurrentCSRT);
        }

        StartCoroutine(CaptureScreen(llp.x, llp.y, width, height, string.Empty));
    }

   
    #endregion

    #region properties

    /// <summary>
    /// Sent as the "platform" field in both auth POSTs.
    /// </summary>
    public string PlatfromName 
    {
        get { return "ad"; }
    }

    /// <summary>
    /// Applies only to Channel_UC backed by ChannelOther. roleId is passed before roleName, the
    /// reverse of this method's own parameter order.
    /// </summary>
    public void SetUserInfo(string roleName, string roleId, string roleLv, string hostId, string hostName)
    {
        print("SetUserInfo");
        if (mChannel.ChannelType == PublishChannelTypes.Channel_UC && mChannel is ChannelOther)
        {
            ChannelOther otherChannel = mChannel as ChannelOther;
            otherChannel.SetUserInfo(roleId, roleName, roleLv, hostId, hostName);
        }
    }

    #endregion
    
    #region Events
    /// <summary>
    /// The null checks make raising with no subscribers a no-op. These methods are public, so other
    /// classes can raise the handler's events.
    /// </summary>
    public void FireLoginProgressCallBack(CCChannelLoginStatus loginStatus, string descrp)
    {
        if (EventOnLoginProgressCallBack != null)
        {
            EventOnLoginProgressCallBack(loginStatus, descrp);
        }
    }

    public void FirePayNativeCallBackEvent(CCChannelPayStatus payStatus, string descrp)
    {
        if (EventPayNativeCallback != null)
        {
            EventPayNativeCallback(payStatus, descrp);
        }
    }

    public void FireOnCompleteSendInviteMessageEvent(CSSocialGuyInfo sourceGuyInfo, int code, string descrp)
    {
        if (EventOnCompleteSendInviteMessage != null)
        {
            EventOnCompleteSendInviteMessage(sourceGuyInfo, code, descrp);
        }
    }
    #endregion


    /// <summary>
    /// Same value as the "gameid" field hard-coded into both auth forms.
    /// </summary>
    public string GASAppID
    {
        get { return "ma3"; }
    }

    public CSSocialGuyInfo PlayerInfo
    {
        get
        {
            return mChannel.PlayerInfo;
        }
    }

    public IChannel Channel 
    {
        get { return mChannel; }
    }

    /// <summary>
    /// Returns the instance stored on PublicHolder rather than a static field of this class.
    /// </summary>
    public static PublishChannelHandler Singleton
    {
        get { return PublicHolder.Instance.PublishChannelHanderer; }
    }

    /// <summary>
    /// Returns the friend dictionary of the Channel_Yixin or Channel_Egame component, and null for
    /// any other channel. The two properties below follow the same rule.
    /// </summary>
    public Dictionary<string, CSSocialGuyInfo> AllYixinFriends 
    {
        get
        {
            if (mChannel is ChannelYixin)
            {
                ChannelYixin cy = mChannel as ChannelYixin;
                return cy.AllYixinFriends;
            }
            else if(mChannel is ChannelEgame)
            {
                ChannelEgame cx = mChannel as ChannelEgame;
                return cx.AllYixinFriends;
            }
            return null;
        }
    }

    public Dictionary<string, CSSocialGuyInfo> InGameFriends
    {
        get
        {
            if (mChannel is ChannelYixin)
            {
                ChannelYixin cy = mChannel as ChannelYixin;
                return cy.InGameFriends;
            }
            else if(mChannel is ChannelEgame)
            {
                ChannelEgame cx = mChannel as ChannelEgame;
                return cx.InGameFriends;
            }
            return null;
        }
    }

    public Dictionary<string, CSSocialGuyInfo> NotInGameFriends
    {
        get
        {
            if (mChannel is ChannelYixin)
            {
                ChannelYixin cy = mChannel as ChannelYixin;
                return cy.NotInGameFriends;
            }
            else if(mChannel is ChannelEgame)
            {
                ChannelEgame cx = mChannel as ChannelEgame;
                return cx.NotInGameFriends;
            }
            return null;
        }
    }


    /// <summary>
    /// The setter replaces the activity object Awake fetched.
    /// </summary>
    public AndroidJavaObject AnrdoidPlguinInstance
    {
        get { return mAnrdoidPlguinInstance; }
        set { mAnrdoidPlguinInstance = value; }
    }

    /// <summary>
    /// The setter changes only mChannelType. An existing mChannel keeps its own type until
    /// InitChannel runs again.
    /// </summary>
    public PublishChannelTypes ChannelType
    {
        get { return mChannelType; }
        set { mChannelType = value; }
    }

    /// <summary>
    /// Created once in Awake and used by CaptureScreen for every share.
    /// </summary>
    public ShareUtility ShareUtility
    {
        get { return mShareUtility; }
    }
}
