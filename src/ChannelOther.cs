/*
 * Connects the game to a family of Android publishing-channel SDKs through one native plugin
 * object, with ChannelOrderInfo holding a single goods or order record. Init names the callback
 * object the plugin reports to, and the goods list kept in mGoodsFromServer is registered natively
 * by onSuccessRetrieveGoods. Pay then runs the doTrade coroutine, which asks the pay server for a
 * trade, stores the reply in mCurrentOrder and hands it to the native DoCheckOrder. CheckPayStatus
 * later reads that same mCurrentOrder, so it depends on doTrade having run first. Login replies
 * are decoded per mChannelType by ParseSauthMessage or ParseOauthMessage into mPlayerInfo and the
 * token fields, then saved with SerializeLocalSettings.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Keeps prices, amounts, counts and ratio as strings, exactly as they arrive, and parses them only
/// on demand. The defaults are description "0", count "1", ratio "1" and currency "CNY", and the
/// trading state starts as Trading_Preparing.
/// </summary>
public class ChannelOrderInfo
{
	private string mOrderID = string.Empty;
	private string mOrderGUID = string.Empty;
    private string mSerialID = string.Empty;
	private string mGoodsName = string.Empty;
	private string mGoodsPrice = string.Empty;
	private string mGoodsAmount = string.Empty;
	private TradingState mTradingState;
	private string mPayToolType = string.Empty;
	private string mGoodsDescrp = "0";
	private string mGoodsCount = "1";
	private long mPayTime;
	private int mRetryTime;

	private string mRatio = "1";
	private string mCurrentcyCode = "CNY";

	public ChannelOrderInfo ()
	{
		mTradingState = TradingState.Trading_Preparing;
	}

	public string GoodsName {
		get { return mGoodsName; }
		set { mGoodsName = value; }
	}

    public string SerialID
    {
        get { return mSerialID; }
        set { mSerialID = value; }
    }

	public string OrderGUID {
		get { return mOrderGUID; }
		set { mOrderGUID = value; }
	}

	public string GoodsPrice {
		get { return mGoodsPrice; }
		set { mGoodsPrice = value; }
	}

	public string GoodsAmount {
		get { return mGoodsAmount; }
		set { mGoodsAmount = value; }
	}

	public TradingState TradingState {
		get { return mTradingState; }
		set { mTradingState = value; }
	}

	public string PayToolType {
		get { return mPayToolType; }
		set { mPayToolType = value; }
	}

	public string GoodsCount {
		get { return mGoodsCount; }
		set { mGoodsCount = value; }
	}

	public string GoodsDescrp {
		get { return mGoodsDescrp; }
		set { mGoodsDescrp = value; }
	}

	public long PayTime {
		get { return mPayTime; }
		set { mPayTime = value; }
	}

	public int RetryTime {
		get { return mRetryTime; }
		set { mRetryTime = value; }
	}

	public string Ratio {
		get { return mRatio; }
		set { mRatio = value; }
	}

	public string CurrentcyCode {
		get { return mCurrentcyCode; }
		set { mCurrentcyCode = value; }
	}

	public string OrderID {
		get { return mOrderID; }
		set { mOrderID = value; }
	}

	/// <summary>
	/// int.TryParse sets its out value to 0 when parsing fails, so the starting 1 never survives a
	/// bad string: "10" gives 10, while "" or "abc" give 0.
	/// </summary>
	public int RatioValue {
		get {
			int temp=1;
			int.TryParse (mRatio, out temp);
			return temp;
		}
	}

	/// <summary>
	/// Parsed with float.TryParse under the current culture's number format; "6.5" gives 6.5, and
	/// an empty or unparsable price gives 0 rather than the starting 1.
	/// </summary>
	public float GoodsPriceValue {
		get {
			float temp=1;
			float.TryParse (mGoodsPrice, out temp);
			return temp;
		}
	}
}

/// <summary>
/// Serves every channel listed in PublishChannelTypes from one class, choosing behaviour by the
/// inherited mChannelType. Every native action is a named Call on
/// PublishChannelHandler.Singleton.AnrdoidPlguinInstance, so each name used here must exist on the
/// plugin side.
/// </summary>
public class ChannelOther : IChannel
{
	/// <summary>
	/// Component on a child GameObject that the native plugin reports back to by name; Init creates
	/// it and gives it a back-reference to this channel.
	/// </summary>
	protected SdkU3dCallbackMessage mCallbacker; 

	public ChannelOther ()
	{
	}


	// 在登陆之前初始化SDK
	override public void Init ()
	{
		mAppID = "YOUR_APP_ID";	// 游戏在sdk平台的唯一标记（BaiduOpenID）
		mAppKey = "YOUR_APP_KEY";	//在SDK网站上注册之后获得的AppKEY（Secret-key）
		mAppSecret = "YOUR_APP_SECRET";

		// On device the storage key names get the channel's enum name appended, so each channel
		// keeps its own tokens; Channel_Oppo, for example, gives "AcessTokenChannel_Oppo". In the
		// editor the key names keep whatever values they already had.
		if (!Application.isEditor) {
			AccessTokenKey = "AcessToken" + NamePostFix;
			RefreshTokenKey = "RefreshToken" + NamePostFix;
			AIDKey = "AID" + NamePostFix;
			SNKey = "SN" + NamePostFix;
			GasUserNameKey = "GASUserName" + NamePostFix;
		}

		// The Unity object test treats a missing or destroyed component as false, so a repeated
		// Init reuses a live callback object. Parenting it under this transform ties its lifetime
		// to the channel object.
		if (!mCallbacker) {
			GameObject obj = new GameObject ("SdkU3dCallbackMessage");	
			mCallbacker = obj.AddComponent<SdkU3dCallbackMessage> ();
			obj.transform.parent = this.transform;
		}
		// This string must equal the GameObject name above, because the plugin finds its callback
		// target by name.
		setCallbackModule ("SdkU3dCallbackMessage");
		mCallbacker.OtherChannel = this;
	}

	/// <summary>
	/// Walks mGoodsFromServer in dictionary order with a counter that starts at 1 and rises for
	/// every item. On Lenovo the product is registered under the counter text as both id and name,
	/// and the record's OrderID is overwritten with it; the third item, for example, becomes "3".
	/// doTrade later sends that OrderID to the plugin. Oppo registers a description with "x " in
	/// front, and every other channel registers the dictionary key with the plain description.
	/// </summary>
	override public void onSuccessRetrieveGoods()
	{
		int i = 1;
		foreach (KeyValuePair<string,ChannelOrderInfo> item in mGoodsFromServer) {
			string description = item.Value.GoodsDescrp;
			if (mChannelType == PublishChannelTypes.Channel_Oppo) {
				description = "x "+item.Value.GoodsDescrp;
			}
			if (mChannelType == PublishChannelTypes.Channel_Lenovo) {
				item.Value.OrderID = i.ToString ();
				regProduct (i.ToString (), i.ToString (), item.Value.GoodsPriceValue, item.Value.RatioValue);
			} else {
				regProduct (item.Key, description, item.Value.GoodsPriceValue, item.Value.RatioValue);
			}
			i++;
		}

	}

	public string NamePostFix {
		// Enum.GetName returns null for a value that is not a defined member, and the
		// concatenations in Init then leave the bare prefix.
		get { return Enum.GetName (typeof(PublishChannelTypes), mChannelType);}
	}


	/// <summary>
	/// Returns at once. The outcome arrives later through PublishChannelHandler events. An unknown
	/// product name fails straight away and clears mCurrentOrder without contacting the server.
	/// </summary>
	override public void Pay (string productName)
	{
		if (!mGoodsFromServer.ContainsKey (productName)) {
			PublishChannelHandler.Singleton.FirePayNativeCallBackEvent (CCChannelPayStatus.PayStatus_PayFail, "没有此道具.");
			mCurrentOrder = null;
			return;
		}
		StartCoroutine (doTrade (productName));
    }

    /// <summary>
    /// Builds a GET request to the pay server's tradeRequest endpoint. Values are appended as they
    /// are, except the user name, device model and goods description, which go through
    /// EncodeToBase64. Count is fixed at 1, and the price comes from the catalogue record.
    /// </summary>
    IEnumerator doTrade(string productName)
    {
        #region 构造服务器URL
        ChannelOrderInfo srcOrder = mGoodsFromServer [productName];
		string postUrl = PublishChannelHandler.Singleton.PayServerUrl + "/tradeRequest?";
		postUrl += "accessToken=" + mAccessToken;
		postUrl += "&goodsname=" + productName;
		postUrl += "&playerID=" + PublicHolder.Instance.GlobalData.myId;
		postUrl += "&channel=" + ChannelName;
		postUrl += "&platform=" + PublishChannelHandler.Singleton.PlatfromName;
		postUrl += "&unum=0";
		postUrl += "&username=" + EncodeToBase64(UserNameWithAddOn);
		postUrl += "&aid=" + mAID;
		postUrl += "&userip=255.255.255.255";

		postUrl += "&devname=" + EncodeToBase64 (SystemInfo.deviceModel);
		postUrl += "&goodscount=" + "1";
		postUrl += "&goodsprice=" + srcOrder.GoodsPrice;
		postUrl += "&goodsdescrp=" + EncodeToBase64 (srcOrder.GoodsDescrp);
        #endregion

        // The coroutine resumes when the request finishes. Any transport error ends the trade with
        // a NetworkError event and clears mCurrentOrder.
        WWW www = new WWW(postUrl);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            print("Error: " + www.error);
            PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError,
                "网络异常，无法连接到支付服务器.");
            mCurrentOrder = null;
            yield break;
        }

        #region 解析订单结果
        // Only a result of "0" goes on. 401, 402 and 403 get their own messages, and any other
        // value gets the generic parse-failure message. Every one of these failures is reported as
        // PayStatus_NetworkError and clears mCurrentOrder.
        SimpleJSON.JSONNode jsonNode = SimpleJSON.JSON.Parse(www.text);
        string result = (string)jsonNode["result"];
        if (result != "0")
        {
            if (result == "401")
            {
                PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError,
                    "参数错误.");
            }
            else if (result == "402")
            {
                PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError,
                    "没有此商品，请尝试重新登录.");
            }
            else if (result == "403")
            {
                PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError,
                    "您的充值操作太频繁，系统正在处理，请稍后再试.");
            }
            else
            {
                PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError,
                    "网络异常，解析订单失败.");
            }
            mCurrentOrder = null;
            yield break;
        }
        string serialID = (string)jsonNode["trade_serialid"];
        string tradeID = (string)jsonNode["trade_id"];
        string payUrl = (string)jsonNode ["pay_url"];
        // Replaces any earlier order with a fresh one in Paying state. It keeps the server's
        // serial and trade id, plus the catalogue OrderID, which is the counter text on Lenovo.
        mCurrentOrder = new ChannelOrderInfo();
        mCurrentOrder.TradingState = TradingState.Trading_Paying;
        mCurrentOrder.SerialID = serialID;
        mCurrentOrder.OrderGUID = tradeID;
        mCurrentOrder.OrderID = srcOrder.OrderID;
        #endregion

        #region 使用SDK支付
        print("StartTrading...");
        // Lenovo identifies the product by its registered counter id, and other channels use
        // productName. Vivo also needs a non-empty trade_etc from the server. Without it the order
        // is dropped with GenTradeFail; with it, productName serves as both id and description. On
        // success mCurrentOrder stays set for CheckPayStatus.
        if (mChannelType == PublishChannelTypes.Channel_Lenovo)
        {
            ntCheckOrder(mCurrentOrder.OrderID, mCurrentOrder.OrderGUID, string.Empty);
        }
        else if (mChannelType == PublishChannelTypes.Channel_Vivo)
        {
            string tradeEtc = (string)jsonNode["trade_etc"];
            if (string.IsNullOrEmpty(tradeEtc))
            {
                PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_GenTradeFail,
                    "订单异常.");
                mCurrentOrder = null;
            }
            else
            {
                ntCheckOrderVivo (productName, mCurrentOrder.OrderGUID, tradeEtc,productName);
            }
        }
        else
        {
            ntCheckOrder(productName, mCurrentOrder.OrderGUID, string.Empty);
        }
        #endregion
    }

	/// <summary>
	/// Treats an empty session or the literal "not_login" as a failed login and stores nothing.
	/// Otherwise the uid becomes ID, name and GAS user name, and the session becomes the access
	/// token. GAS validation starts before the global logged-in flag is set.
	/// </summary>
	public void SetLoginInfo (string uid, string session)
	{
		if (session == string.Empty || session == "not_login") {
			PublishChannelHandler.Singleton.FireLoginProgressCallBack (CCChannelLoginStatus.Status_Failed, "登录失败.");
			return;
		}   
		mPlayerInfo.ID = uid;
		mPlayerInfo.Name = uid;
		mGasUserName = uid;
		mAccessToken = session;
		PublishChannelHandler.Singleton.StartValidateAccessTokenUsingOauthCodeGAS ();
		
		PublicHolder.Instance.mIsLoggin = true;
	}
	
	override public void OnGASAuthSuccess ()
	{
		// Only marks the player info as retrieved; the tokens and names must already be set by
		// SetLoginInfo or one of the parse methods.
		mPlayerInfo.Retrived = true;
	}
	
	/// <summary>
	/// True only when no access token is held but the game still counts as logged in. After an
	/// Oppo, UC, Lenovo, Vivo or Huawei parse, which clear mAccessToken, with mIsLoggin set, this
	/// returns true.
	/// </summary>
	override public bool CheckLocalTokens ()
	{
		if (mAccessToken == string.Empty && PublicHolder.Instance.mIsLoggin)
			return true;
		return false;
	}

	/// <summary>
	/// An empty or null orderId reports PayFail and leaves the order untouched. Otherwise the id
	/// replaces the server serial on mCurrentOrder before validation starts. This path needs
	/// mCurrentOrder to have been created by doTrade.
	/// </summary>
	public void CheckPayStatus(string payStatus,string orderId)
    {
        if (string.IsNullOrEmpty(orderId))
        {
            PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayFail, "订单游戏服支付失败");
            return;
        }
        mCurrentOrder.SerialID = orderId;
		PublishChannelHandler.Singleton.StartValidateOrder ();
	}
	
	override public bool IsSDKSupport ()
	{
		return true;
	}

	/// <summary>
	/// Base64-decodes the message, then reads it per channel. 360 nests token and user objects that
	/// are re-serialized with ToString and parsed again; its values are also pushed to the plugin
	/// as UIN, SESSION and PAY_CB_URL. Channel_91 reads nothing, and any channel without a case
	/// leaves the player info unchanged.
	/// </summary>
	override public void ParseSauthMessage (string message)
	{
        message = DecodeBase64(message);

        #region 根据不同渠道解析用户登录数据
        switch (mChannelType)
        {
			case PublishChannelTypes.Channel_360:
            {
				SimpleJSON.JSONNode messageNode = SimpleJSON.JSON.Parse (message);
				string tokenStr = messageNode ["token"].ToString ();
				SimpleJSON.JSONNode tokenNode = SimpleJSON.JSON.Parse (tokenStr);
				mAccessToken = tokenNode ["access_token"].Value;
				mRefreshToken = tokenNode ["refresh_token"].Value;
					
				string userStr= messageNode ["user"].ToString ();
				SimpleJSON.JSONNode userNode = SimpleJSON.JSON.Parse (userStr);
				string id = userNode ["id"].Value;
				string name = userNode["name"].Value;
				string icoUrl = userNode ["avatar"].Value;
					
				mPlayerInfo.Name = name;
				mPlayerInfo.ID = id;
				mPlayerInfo.IconUrl = icoUrl;
					
				setPropStr ("UIN", id);
				setPropStr ("SESSION", mAccessToken);
				setPropStr ("PAY_CB_URL", "http://pay.example/mp/mp360_pay_notify_process_ma3_ad");
            }
            break;
			case PublishChannelTypes.Channel_91:
            {
                break;
            }
			case PublishChannelTypes.Channel_Oppo:
            {
				SimpleJSON.JSONNode messageNode = SimpleJSON.JSON.Parse (message);

                mAccessToken = string.Empty;
                mRefreshToken = string.Empty;
				
                string userStr = messageNode["BriefUser"].ToString();
				SimpleJSON.JSONNode userNode = SimpleJSON.JSON.Parse (userStr);
                string id = userNode["id"].Value;
				string name = userNode["username"].Value;
				string icoUrl = userNode["profilePictureUrl"].Value;

                // The name falls back from username to name, and then to "Unknow" when both are
                // empty.
                if (string.IsNullOrEmpty(name))
                {
                    name = userNode["name"].Value;
                }
                if (string.IsNullOrEmpty(name))
                    name = "Unknow";

                mPlayerInfo.Name = name;
                mPlayerInfo.ID = id;
                mPlayerInfo.IconUrl = icoUrl;

                break;
            }
			case PublishChannelTypes.Channel_Dangle:
            {
				SimpleJSON.JSONNode messageNode = SimpleJSON.JSON.Parse (message);

                mAccessToken = messageNode ["token"].Value;
                mRefreshToken = string.Empty;

                string id = messageNode ["memberId"].Value;
				string name = messageNode["nickname"].Value;
				string icoUrl = messageNode["avatar_url"].Value;

                // Dangle prefers nickname, then username, then "Unknow".
                if (string.IsNullOrEmpty(name))
					name = messageNode ["username"].Value;
				
                if (string.IsNullOrEmpty(name))
                    name = "Unknow";
				
                mPlayerInfo.Name = name;
                mPlayerInfo.ID = id;
                mPlayerInfo.IconUrl = icoUrl;

                break;
            }
            case PublishChannelTypes.Channel_UC:
            {
				SimpleJSON.JSONNode messageNode = SimpleJSON.JSON.Parse (message);

                mAccessToken = string.Empty;
                mRefreshToken = string.Empty;

				string dataStr = messageNode["data"].ToString();
				SimpleJSON.JSONNode dataNode = SimpleJSON.JSON.Parse(dataStr);
				string ucid = dataNode["ucid"].Value;
				string name = dataNode["nickName"].Value;

                mPlayerInfo.Name = name;
                mPlayerInfo.ID = ucid;

                break;
            }
            case PublishChannelTypes.Channel_Lenovo:
            {
                // Lenovo sends XML rather than JSON. Setting XmlResolver to null keeps XmlDocument
                // from fetching external resources while loading. Each selected element must
                // exist, because InnerText is read directly from SelectSingleNode's result.
                XmlDocument xmlDom = new XmlDocument();
                xmlDom.XmlResolver = null;
                xmlDom.LoadXml(message);
                XmlElement root = xmlDom.DocumentElement;
                XmlNode node = root.SelectSingleNode("/IdentityInfo");
                string accountId = root.SelectSingleNode("/IdentityInfo/AccountID").InnerText;
                string headAcct = root.SelectSingleNode("/IdentityInfo/Username").InnerText;
                string devId = root.SelectSingleNode("/IdentityInfo/DeviceID").InnerText;
                mAccessToken = string.Empty;
                mRefreshToken = string.Empty;


                mPlayerInfo.Name = headAcct;
                mPlayerInfo.ID = accountId;

                break;
            }
		case PublishChannelTypes.Channel_Vivo:
			{
				mAccessToken = string.Empty;
				mRefreshToken = string.Empty;

				SimpleJSON.JSONNode messageNode = SimpleJSON.JSON.Parse (message);

				string vivo_uid = messageNode["uid"].Value;
				string vivo_email = messageNode["email"].Value;

				// Vivo supplies no display name, so the email address is shown as the player's
				// name.
				mPlayerInfo.Name = vivo_email;
				mPlayerInfo.ID = vivo_uid;

				break;
			}
			case PublishChannelTypes.Channel_Huawei: {
				mAccessToken = string.Empty;
				mRefreshToken = string.Empty;
				
				SimpleJSON.JSONNode messageNode = SimpleJSON.JSON.Parse (message);
				
				string userID = messageNode["userID"].Value;
				string userName = messageNode["userName"].Value;
				
				mPlayerInfo.Name = userName;
				mPlayerInfo.ID = userID;
				break;
			}
        }
        #endregion

		// Runs whichever case matched, or none, so the player info always ends up flagged as
		// retrieved and the current state is saved.
		mPlayerInfo.Retrived = true;
        SerializeLocalSettings();
	}

    /// <summary>
    /// Follows the same per-channel rules as ParseSauthMessage, except that the decoded text is
    /// parsed as JSON once, before the switch, for every channel. Lenovo ignores that parse and
    /// reads the text as XML.
    /// </summary>
    public override void ParseOauthMessage(string message)
    {
        message = DecodeBase64(message);
        print("ParseOauthMessage");
        SimpleJSON.JSONNode messageNode = SimpleJSON.JSON.Parse (message);
        #region 根据不同的渠道类型解析服务器返回的数据
        switch (mChannelType)
        {
            #region 360渠道解析
			case PublishChannelTypes.Channel_360:
            {
				string tokenStr = messageNode ["token"].ToString ();
				SimpleJSON.JSONNode tokenNode = SimpleJSON.JSON.Parse (tokenStr);
				mAccessToken = tokenNode ["access_token"].Value;
				mRefreshToken = tokenNode ["refresh_token"].Value;
					
				string userStr= messageNode ["user"].ToString ();
				SimpleJSON.JSONNode userNode = SimpleJSON.JSON.Parse (userStr);
				string id = userNode ["id"].Value;
				string name = userNode["name"].Value;
				string icoUrl = userNode ["avatar"].Value;
					
				mPlayerInfo.Name = name;
				mPlayerInfo.ID = id;
				mPlayerInfo.IconUrl = icoUrl;
					
				setPropStr ("UIN", id);
				setPropStr ("SESSION", mAccessToken);
				setPropStr ("PAY_CB_URL", "http://pay.example/mp/mp360_pay_notify_process_ma3_ad");
                break;
            }
            #endregion
            #region 91渠道解析
			case PublishChannelTypes.Channel_91:
            {
                // No Oauth in 91
                break;
            }
            #endregion
            #region Oppo渠道解析
			case PublishChannelTypes.Channel_Oppo:
            {
                mAccessToken = string.Empty;
                mRefreshToken = string.Empty;

				string userStr = messageNode["BriefUser"].ToString();
				SimpleJSON.JSONNode userNode = SimpleJSON.JSON.Parse(userStr);
                string id = userNode["id"].Value;
                string name = userNode["username"].Value;
                string icoUrl = userNode["profilePictureUrl"].Value;

                if (string.IsNullOrEmpty(name))
                {
                    name = userNode["name"].Value;
                }
                if (string.IsNullOrEmpty(name))
                    name = "Unknow";

                mPlayerInfo.Name = name;
                mPlayerInfo.ID = id;
                mPlayerInfo.IconUrl = icoUrl;
					
                break;
            }
            #endregion
            #region Dangle渠道解析
			case PublishChannelTypes.Channel_Dangle:
            {
                mAccessToken = messageNode["token"].Value;
                mRefreshToken = string.Empty;

                string id = messageNode["memberId"].Value;
                string name = messageNode["nickname"].Value;
                string icoUrl = messageNode["avatar_url"].Value;

                if (string.IsNullOrEmpty(name))
                    name = messageNode["username"].Value;
                if (string.IsNullOrEmpty(name))
                    name = "Unknow";

                mPlayerInfo.Name = name;
                mPlayerInfo.ID = id;
                mPlayerInfo.IconUrl = icoUrl;

                break;
            }
            #endregion
            #region UC渠道解析
			case PublishChannelTypes.Channel_UC:
            {
                mAccessToken = string.Empty;
                mRefreshToken = string.Empty;

				string dataStr = messageNode["data"].ToString();
				SimpleJSON.JSONNode dataNode = SimpleJSON.JSON.Parse(dataStr);
				string ucid = dataNode["ucid"].Value;
				string name = dataNode["nickName"].Value;

                mPlayerInfo.Name = name;
                mPlayerInfo.ID = ucid;

                break;
            }
            #endregion
            #region 联想渠道解析
			case PublishChannelTypes.Channel_Lenovo:
            {
                    // Same XML handling as ParseSauthMessage: no external resolution, and all
                    // three IdentityInfo children must be present.
                    XmlDocument xmlDom = new XmlDocument();
                    xmlDom.XmlResolver = null;
                    xmlDom.LoadXml(message);
                    XmlElement root = xmlDom.DocumentElement;
                    XmlNode node = root.SelectSingleNode("/IdentityInfo");
                    string accountId = root.SelectSingleNode("/IdentityInfo/AccountID").InnerText;
                    string headAcct = root.SelectSingleNode("/IdentityInfo/Username").InnerText;
                    string devId = root.SelectSingleNode("/IdentityInfo/DeviceID").InnerText;
                    mAccessToken = string.Empty;
                    mRefreshToken = string.Empty;


                    mPlayerInfo.Name = headAcct;
                    mPlayerInfo.ID = accountId;

                break;
            }
            #endregion
            #region VIVO
		case PublishChannelTypes.Channel_Vivo:
			{
				mAccessToken = string.Empty;
				mRefreshToken = string.Empty;

				string vivo_uid = messageNode["uid"].Value;
				string vivo_email = messageNode["email"].Value;

				mPlayerInfo.Name = vivo_email;
				mPlayerInfo.ID = vivo_uid;

				break;
			}
                case PublishChannelTypes.Channel_Huawei:
            {
                mAccessToken = string.Empty;
                mRefreshToken = string.Empty;
					
					string userID = messageNode["userID"].Value;
					string userName = messageNode["userName"].Value;
					
					mPlayerInfo.Name = userName;
					mPlayerInfo.ID = userID;
                break;
            }
            #endregion
        }
        #endregion
        mPlayerInfo.Retrived = true;
        SerializeLocalSettings();
    }

	public void StartRetriveGuyProfileIcon (CSSocialGuyInfo guy)
	{
		// Fire-and-forget: the caller gets no result, and guy.ProfileTex is filled in later when
		// the download ends.
		StartCoroutine (RetrieveProfileIcon(guy));
	}

	/// <summary>
	/// An empty URL returns without touching ProfileTex. The literal "null", a download error or a
	/// response with no texture all set it to null.
	/// </summary>
	public IEnumerator RetrieveProfileIcon (CSSocialGuyInfo guy)
	{
		if (string.IsNullOrEmpty (guy.IconUrl)) {
			yield break;
		}

		if (guy.IconUrl == "null") {
			guy.ProfileTex = null;
			yield break;
		}

		string urlWithSize = guy.IconUrl;

		WWW www = new WWW (urlWithSize);
		yield return www;
		if (www.error != null) {
			guy.ProfileTex = null;
			print ("Error: " + www.error.ToString ());
			yield break;
		}
		if (www.texture != null) {
			guy.ProfileTex = www.texture;
		} else {
			guy.ProfileTex = null;
			print ("No Texture from WWW.Texture");
		}
	}
    #region Native Call Methods
    // android的sdk本身会保留上次用户状态，每次调用login，都会直接回调登录完成，不需要去访问openapi。
    public override bool WillLoginDirectly ()
	{
		return true;
	}
    
    public override void Login()
    {
        // Reads the PlayerPrefs flag as true only when it is stored as 1; a missing key counts as
        // 0.
        bool ReLoggin = PlayerPrefs.GetInt("VivoReloggin", 0) == 1; //从游戏角色页面的账号按钮进入的重新登陆，不会走交换密匙阶段，导致下面非常奇怪的逻辑
        UnityEngine.Debug.Log("IsReLoggin:::::::::::" + ReLoggin);
        // For Vivo with the flag set, Login sends DoLogout and never DoLogin. Other channels
        // ignore the flag, and Login itself never resets it.
        if (mChannelType == PublishChannelTypes.Channel_Vivo && ReLoggin)
            ntLogout(); //vivo 的游戏角色-账号按键 的反复重登逻辑要处理
        else
            ntLogin();
    }

    /// <summary>
    /// Logs out natively first, then wipes the saved tokens and user data.
    /// </summary>
    public override void Logout()
    {
        ntLogout();
        ClearLocalSettings ();
    }
    
    // 登陆
    public void ntLogin ()
	{
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("DoLogin");
	}
    
    // 注册商品
    public void regProduct (string pId, string pName, float pPrice, int eRatio)
	{
		// Price and ratio go to the plugin as float and int arguments, so the native RegistProduct
		// must accept that signature.
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("RegistProduct", pId, pName, pPrice, eRatio);
	}
    
    // 支付
    public void ntCheckOrder (string pid, string orderId, string orderEtc)
	{
		// Invoked from doTrade once the pay server has accepted the trade; orderEtc is empty for
		// all channels except Vivo.
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("DoCheckOrder", pid, orderId, orderEtc);
	}

	public void ntCheckOrderVivo(string pid,string orderId,string orderEtc,string orderDesc)
	{
		// Same native method name as ntCheckOrder but with four arguments; AndroidJavaObject.Call
		// chooses the Java overload by argument types.
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("DoCheckOrder", pid, orderId, orderEtc,orderDesc);
	}
    
    // 调试模式
    public void setDebugMode (bool v)
	{
		// Sends SetDebugMode with no arguments.
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("SetDebugMode");
	} 
    
    // 登出
    public void ntLogout ()
	{
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("DoLogout");
	}
    
    // 退出
    public void exit ()
	{
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("DoExit");
	}

    // 打开论坛或者个人中心
    public void ntOpenManager ()
    {
        PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("DoOpenManager");
    }

    // 打开暂停悬浮按钮 
    public void ntOpenPauseView() {
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("DoOpenPauseView");
	}
    
    #endregion
    public override void HideFloatBtn ()
	{
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("HideFloatBtn");
	}

	#region not important
    
    // 获得游戏信息
    public string getPropStr (string prop)
	{
		// The typed Call<string> returns the plugin's value; the setters below use the untyped
		// Call and return nothing.
		return PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<string> ("GetPropStr", prop);
	} 
    
    // 设置游戏信息
    public void setPropStr (string prop, string val)
	{
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("SetPropStr", prop, val);
	} 
    
    // 设置回调的gameobject的名字，android会回调unity中同名gameobject的相关回调方法
    public void setCallbackModule (string module)
	{
		// Init uses this to hand the plugin the callback GameObject name.
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("SetCallbackModule", module);
	} 
    
    // 获得游戏信息
    public int getPropInt (string prop, int defaultVal)
	{
		return PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<int> ("GetPropInt", prop, defaultVal);
	} 
    
    // 设置游戏信息
    public void setPropInt (string prop, int val)
	{
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("SetPropInt", prop, val);
	} 
    
    // 重置游戏信息
    public void resetCommonProp ()
	{
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("ResetCommonProp");
	} 
    
    public bool hasLogin ()
	{
		return PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<bool> ("HasLogin");
	} 
    
    public string getChannel ()
	{
		return PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<string> ("GetChannel");
	} 
    
    public string getPlatform ()
	{
		return PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<string> ("GetPlatform");
	}

	/// <summary>
	/// Forwards role and zone details only on UC, so it does nothing on other channels. Any
	/// exception from the native call is logged and swallowed, so callers never see it.
	/// </summary>
	public void SetUserInfo (string roleId, string roleName, string roleLv, string zoneId, string zoneName)
	{
		try {
			if (mChannelType == PublishChannelTypes.Channel_UC)
				PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("SetUserInfo", roleId, roleName, roleLv, zoneId, zoneName);
		} catch (System.Exception ex) {
			UnityEngine.Debug.Log ("Exception Setuserinfo: " + ex.ToString ());
		}
	}

	#endregion
}
