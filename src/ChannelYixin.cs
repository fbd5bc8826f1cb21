/*
 * Connects the game to the Yixin channel as an IChannel: it stores OAuth tokens and the player's
 * profile from base64 JSON callbacks, fetches the Yixin friend list into three dictionaries keyed
 * by account id, and matches those friends against the game's own friend list. The friend sync
 * runs as a chain of single server calls: SyncFriendFromYixin builds an add queue and a delete
 * queue, and each call's callback unsubscribes itself and issues the next call, ending in one
 * friend-info refresh if any call changed something. Pay allows one mCurrentOrder at a time and
 * asks the pay server for a trade before handing the serial id and pay URL to the native plugin.
 * Web login is a second login path through an embedded UniWebView that watches redirected URLs for
 * the authorization code.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using DataFormat;

/// <summary>
/// Network work runs in coroutines through StartCoroutine, and DoWebLogin uses gameObject, so the
/// IChannel base supplies a MonoBehaviour context for these calls.
/// </summary>
public class ChannelYixin : IChannel {

    /// <summary>
    /// Bound with DllImport("__Internal"), so these entry points are resolved from native code
    /// linked statically into the player binary rather than from a named library.
    /// </summary>
    [DllImport("__Internal")]
    static extern int isYXSupport();

    [DllImport("__Internal")]
    static extern int isYXInstalled();

    [DllImport("__Internal")]
    static extern void initYX();

    [DllImport("__Internal")]
    static extern void initWX();

    [DllImport("__Internal")]
    static extern void sendYXQauthTokenRequest();

    [DllImport("__Internal")]
    static extern void openUrlFromUnity(string url);

    protected bool mOauthSuccess;
    /// <summary>
    /// Holds every friend from the last successful fetch, keyed by accountId; invite results and
    /// IsGuyInGame look targets up here.
    /// </summary>
    protected Dictionary<string, CSSocialGuyInfo> mAllYixinFriends = new Dictionary<string, CSSocialGuyInfo>();
    /// <summary>
    /// Friends whose "ingame" field was exactly "true"; SyncFriendFromYixin uses its keys as the
    /// ids to add and to keep.
    /// </summary>
    protected Dictionary<string, CSSocialGuyInfo> mInGameFriends = new Dictionary<string, CSSocialGuyInfo>();
    protected Dictionary<string, CSSocialGuyInfo> mNotInGameFriends = new Dictionary<string, CSSocialGuyInfo>();
    protected string mLastErrorMsg = string.Empty;
    protected bool mAccessTokenExpired = true;

    public static string UserAccessToken = "YOUR_USER_ACCESS_TOKEN";

    /// <summary>
    /// Work queues for the friend sync, consumed from index 0 by the add and delete chains; ids to
    /// add are Yixin account strings, ids to delete are the game's numeric friend ids.
    /// </summary>
    List<string> mYixinFriendIDsToAdd;
    List<uint> mYixinFriendIDsToSub;

    /// <summary>
    /// Sets the app credentials, replaces the IChannel key names with Yixin-specific ones only
    /// outside the editor, and then loads the persisted IAP data into mIAPdata.
    /// </summary>
    public override void Init()
    {

	    mAppID = "YOUR_YIXIN_APP_ID";
		mAppKey = string.Empty;
		mAppSecret = "YOUR_YIXIN_APP_SECRET";

		if (!Application.isEditor)
        {
            IChannel.AccessTokenKey = "AcessTokenYixin";
            IChannel.RefreshTokenKey = "RefreshTokenYixin";
            IChannel.AIDKey = "AIDYixin";
            IChannel.SNKey = "SNYixin";
            IChannel.GasUserNameKey = "GASUserNameYixin";
        }

        InitYX();
        InitWX();
        mIAPdata.DeserializeData();
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Returns false when either the access token or the refresh token is empty; no expiry is
    /// checked here.
    /// </summary>
    public override bool CheckLocalTokens()
    {
        if (mAccessToken == string.Empty || mRefreshToken == string.Empty)
        {
            return false;
        }

        return true;
    }

    public override void onSuccessRetrieveGoods()
    {
    }

    /// <summary>
    /// Always true in the editor; on device it asks the Android plugin's IsYxAppInstalledEx, and
    /// only a result of exactly 1 counts as supported.
    /// </summary>
    public override bool IsSDKSupport()
    {
		MonoBehaviour.print("Check sdk support");

	if(Application.isEditor)
	{
		return true;
	}

        int result = PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<int>("IsYxAppInstalledEx");

        return (result == 1);

    }

    public void InitYX()
    {

    }

    public void InitWX()
    {

    }

    /// <summary>
    /// Base64-decodes the callback and expects JSON shaped as {token:{access_token,refresh_token},
    /// user:{userinfo:{accountId,nick,icon}}}; it fills the tokens and mPlayerInfo, starts a 64x64
    /// icon download when an icon URL exists, saves settings, then requests the friend list.
    /// </summary>
    public override void ParseSauthMessage(string message)
    {
        message = DecodeBase64(message);

       MonoBehaviour.print("ParseSauthMessage");

        JSONNode rootNode = JSON.Parse(message);

        // Each sub-object is written back to text and parsed again before its fields are read;
        // user and userinfo below are handled the same way.
        string tokenNodeString = rootNode["token"].ToString();

        JSONNode tokenNode = JSON.Parse(tokenNodeString);

        mAccessToken = tokenNode["access_token"].Value;
        mRefreshToken = tokenNode["refresh_token"].Value;

        string userNodeString = rootNode["user"].ToString();
        JSONNode userNode = JSON.Parse(userNodeString);

        string playerInfoNodeString = userNode["userinfo"].ToString();
        JSONNode playerInfoNode = JSON.Parse(playerInfoNodeString);

        string playerID = playerInfoNode["accountId"].Value;
        string playerName = playerInfoNode["nick"].Value;
        string iconUrl = playerInfoNode["icon"].Value;

        mPlayerInfo.Name = playerName;
        mPlayerInfo.ID = playerID;
        mPlayerInfo.IconUrl = iconUrl;
        mPlayerInfo.Retrived = true;

        if (mPlayerInfo.IconUrl != string.Empty)
        {
            StartRetriveGuyProfileIcon(mPlayerInfo, 64, 64);
        }
		SerializeLocalSettings();

        // Must come after the tokens are assigned, because getFriendListImp puts mAccessToken into
        // the request URL.
        GetYixinFriendList();
    }


    /// <summary>
    /// Performs the same steps as ParseSauthMessage on the OAuth callback payload: decode, parse
    /// tokens and profile, fetch the icon, save settings, fetch friends.
    /// </summary>
    public override void ParseOauthMessage(string message)
    {
        message = DecodeBase64(message);

       MonoBehaviour.print("ParseOauthMessage");

        JSONNode rootNode = JSON.Parse(message);

        string tokenNodeString = rootNode["token"].ToString();

        JSONNode tokenNode = JSON.Parse(tokenNodeString);

        mAccessToken = tokenNode["access_token"].Value;
        mRefreshToken = tokenNode["refresh_token"].Value;

        string userNodeString = rootNode["user"].ToString();
        JSONNode userNode = JSON.Parse(userNodeString);

        string playerInfoNodeString = userNode["userinfo"].ToString();
        JSONNode playerInfoNode = JSON.Parse(playerInfoNodeString);

        string playerID = playerInfoNode["accountId"].Value;
        string playerName = playerInfoNode["nick"].Value;
        string iconUrl = playerInfoNode["icon"].Value;

        mPlayerInfo.Name = playerName;
        mPlayerInfo.ID = playerID;
        mPlayerInfo.IconUrl = iconUrl;
        mPlayerInfo.Retrived = true;

        if (mPlayerInfo.IconUrl != string.Empty)
        {
            StartRetriveGuyProfileIcon(mPlayerInfo, 64, 64);
        }

		SerializeLocalSettings();
        GetYixinFriendList();
    }

	public override void OpenURLFromUnity(string url)
	{
		openUrlFromUnity(url);
	}

    /// <summary>
    /// Returns early when there are no in-game Yixin friends or when the player's own SnType is
    /// neither 1 nor 2. Otherwise it queues in-game Yixin friends not yet in the game's friend
    /// list, queues for deletion game friends of this SnType added with AddMethod 1 who are no
    /// longer in-game Yixin friends, and starts the add chain.
    /// </summary>
    public void SyncFriendFromYixin()
    {
        if (mInGameFriends.Keys.Count <= 0)
            return;
        byte myST = PublicHolder.Instance.GlobalData.mySnType;
        if (myST != 1 && myST != 2)
            return;

        mYixinFriendIDsToAdd = new List<string>(mInGameFriends.Keys);
        mYixinFriendIDsToSub = new List<uint>();
        // Reset before every sync; the add and delete callbacks set it, and
        // SubYixinFriendToOurSystem reads it once both queues are empty.
        isFriendInfoChanged = false;

        // Runs backwards so RemoveAt(i) only shifts entries that were already checked; Find runs
        // synchronously, so the lambda reads the current i.
        for (int i = mYixinFriendIDsToAdd.Count - 1; i >= 0; i--)
        {
            //添加对自己的易信好友检查
            CSGlobalData.FriendProperty p =
                PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Find((obj) =>
                {
                    return (obj.SnType == myST && obj.SnID.Equals(mYixinFriendIDsToAdd[i]));
                });
            // A match whose id is the player's own id is not removed, so it stays in the add
            // queue.
            if (p != null && p.id != PublicHolder.Instance.GlobalData.myId)
            {
                mYixinFriendIDsToAdd.RemoveAt(i);
            }
        }
        // Caps the add queue at 50 by dropping random entries; with 53 ids, three random removals
        // leave 50. Range(0, count) on ints excludes count, so every index can be picked.
        while (mYixinFriendIDsToAdd.Count > 50)
        {
            int count = mYixinFriendIDsToAdd.Count;
            mYixinFriendIDsToAdd.RemoveAt(UnityEngine.Random.Range(0, count));
        }
        for (int i = 0; i < PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count; i++)
        {
            CSGlobalData.FriendProperty p = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i];
            if (p == null)
                continue;
            // Only friends of the player's own SnType with AddMethod 1 can be queued for deletion,
            // and never the player's own id.
            if (p.SnType == myST && p.AddMethod == 1 &&
                !mInGameFriends.ContainsKey(p.SnID) && p.id != PublicHolder.Instance.GlobalData.myId)
            {
                mYixinFriendIDsToSub.Add(p.id);
            }
        }

        // The delete chain starts only after the add queue has been drained, so adds always run
        // before deletes.
        AddYixinFriendToOurSystem();
    }

    /// <summary>
    /// Sends one add request for the front id; OnAddYixinFriendToOurSystem calls back here, so
    /// requests go out one at a time until the queue is empty, and then the delete chain begins.
    /// </summary>
    void AddYixinFriendToOurSystem()
    {
        // add Yixin friend to T47 system
        if (mYixinFriendIDsToAdd.Count > 0)
        {
            string idString = mYixinFriendIDsToAdd[0];
            mYixinFriendIDsToAdd.RemoveAt(0);
            // Removing before adding keeps exactly one subscription even if the handler is still
            // attached from an earlier round.
            PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithSocialNetwork_Event -= OnAddYixinFriendToOurSystem;
            PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithSocialNetwork_Event += OnAddYixinFriendToOurSystem;
            PublicHolder.Instance.GlobalData.client.AddFriendWithSocialNetwork(
                PublicHolder.Instance.GlobalData.myId, PublicHolder.Instance.GlobalData.mySnType,
                idString, true);
        }
        else
        {
            SubYixinFriendToOurSystem();
        }
    }
    /// <summary>
    /// Counts as a change only for a successful call with a non-empty table whose first cell,
    /// trimmed, is "0"; it then unsubscribes and sends the next add.
    /// </summary>
    void OnAddYixinFriendToOurSystem(bool isSuccess, Table tab)
    {
        if (isSuccess && tab != null && tab.Value.Count > 0 && tab.Value[0][0].Trim().Equals("0"))
            isFriendInfoChanged = true;
        PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithSocialNetwork_Event -= OnAddYixinFriendToOurSystem;
        AddYixinFriendToOurSystem();
    }
    /// <summary>
    /// Mirrors the add chain for deletions; once this queue is empty it asks the server for fresh
    /// friend info, but only when at least one add or delete returned "0".
    /// </summary>
    void SubYixinFriendToOurSystem()
    {
        if (mYixinFriendIDsToSub.Count > 0)
        {
            uint idString = mYixinFriendIDsToSub[0];
            mYixinFriendIDsToSub.RemoveAt(0);
            PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event -= OnSubYixinFriendToOurSystem;
            PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event += OnSubYixinFriendToOurSystem;
            PublicHolder.Instance.GlobalData.client.DelFriend(PublicHolder.Instance.GlobalData.myId, idString, true);
        }
        else if (isFriendInfoChanged)
        {
            PublicHolder.Instance.GlobalData.GetFriendInfoFromServer();
        }
    }
    /// <summary>
    /// Same result test as the add callback; it unsubscribes before SubYixinFriendToOurSystem
    /// subscribes again for the next id.
    /// </summary>
    void OnSubYixinFriendToOurSystem(bool isSuccess, Table tab)
    {
        if (isSuccess && tab != null && tab.Value.Count > 0 && tab.Value[0][0].Trim().Equals("0"))
            isFriendInfoChanged = true;
        PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event -= OnSubYixinFriendToOurSystem;
        SubYixinFriendToOurSystem();
    }

    public void GetYixinFriendList()
    {
        StartCoroutine(getFriendListImp());
    }

    /// <summary>
    /// GETs the friend list with the access token in the query string. On a request error or an
    /// empty body it only returns, so the three maps keep their previous contents.
    /// </summary>
    IEnumerator getFriendListImp()
    {
        string postUrl = "https://game.yixin.im/api/friend/list?";

        postUrl += ("access_token=" + mAccessToken);

        WWW hs_post = new WWW(postUrl);
        yield return hs_post;

        if (hs_post.error != null)
        {
            MonoBehaviour.print("Error: " + hs_post.error.ToString());
            yield break;
        }

        if (!String.IsNullOrEmpty(hs_post.text))
        {
            JSONNode rootNode = JSON.Parse(hs_post.text);

            // All three maps are cleared, so no entries from an earlier fetch stay in them.
            mAllYixinFriends.Clear();
            mInGameFriends.Clear();
            mNotInGameFriends.Clear();

            foreach (JSONNode friendNode in rootNode["list"].Childs)
            {
                CSSocialGuyInfo guyInfo = new CSSocialGuyInfo();
                guyInfo.Name = friendNode["nick"].Value;
                guyInfo.IconUrl = friendNode["icon"].Value;
                guyInfo.ID = friendNode["accountId"].Value;
                // Only the exact string "true" marks a friend as in game; any other value,
                // including a missing field, files the friend under not-in-game.
                guyInfo.IsInGame = friendNode["ingame"].Value == "true";
                // A repeated accountId overwrites the earlier entry in mAllYixinFriends and in
                // whichever partition it lands in.
                mAllYixinFriends[guyInfo.ID] = guyInfo;
		
		MonoBehaviour.print(friendNode.ToString());

                if (guyInfo.IsInGame)
                {
                    mInGameFriends[guyInfo.ID] = guyInfo;
                }
                else
                {
                    mNotInGameFriends[guyInfo.ID] = guyInfo;
                }
		
            }
        }
    }
    /// <summary>
    /// _id must be a key of mInGameFriends; the dictionary indexer throws KeyNotFoundException for
    /// any other id.
    /// </summary>
    public void RetiveveFriendProfileIcon(string _id, int width = 64, int height = 64)
    {
        StartCoroutine(RetrieveProfileIcon(mInGameFriends[_id], width, height));

    }
    public void StartRetriveGuyProfileIcon(CSSocialGuyInfo guy, int width = 64, int height = 64)
    {
        StartCoroutine(RetrieveProfileIcon(guy, width, height));
    }

    /// <summary>
    /// Starts SendInviteMessage; its outcome is reported through
    /// FireOnCompleteSendInviteMessageEvent, not returned.
    /// </summary>
    public void SendYixinInvite(string targetAccountId, string descrp, string imageUrl, string title, string appextend)
    {
        StartCoroutine(SendInviteMessage(targetAccountId, descrp, imageUrl, title, appextend));
    }

    /// <summary>
    /// Maps native OAuth failure codes: "-1" network error, "-2" user cancel, "-3" send failure;
    /// any other code, including null, is reported as the user denying access.
    /// </summary>
    public override void ProcessFailOauth(string failCode, ref CCChannelLoginStatus status, ref string descrp)
    {
        if (failCode == "-1")
        {
            status = CCChannelLoginStatus.Status_NetworkError;
            descrp = "错误";
        }
        else if (failCode == "-2")
        {
            status = CCChannelLoginStatus.Status_AuthUserCancel;
            descrp = "用户取消";
        }
        else if (failCode == "-3")
        {
            status = CCChannelLoginStatus.Status_Failed;
            descrp = "发送失败";
        }
        else
        {
            status = CCChannelLoginStatus.Status_AuthUserDenied;
            descrp = "用户拒绝";
        }
    }
    /// <summary>
    /// Only "0" is treated as success waiting for confirmation; every other code is reported as a
    /// cancel.
    /// </summary>
    public override void ProcessNativePayCallack(string callbackCode, ref CCChannelPayStatus status, ref string descrp)
    {
        if (callbackCode == "0")
        {
            status = CCChannelPayStatus.PayStatus_PayWaitingSuccess;
            descrp = "支付成功";
        }
        else
        {
            status = CCChannelPayStatus.PayStatus_PayCancel;
            descrp = "用户取消";
        }
    }

    /*
    * targetAccountId:	接收此消息的好友易信账号
    content[desc]:	在易信会话中发送文字给目标账号，选填，最大长度512字节，内容不超过500个字符
    content[image]:	会话卡片中大图URL，JPEG格式，为空则会话卡片不显示图片，选填，如果传入此参数，不能超过两百字节，否则会话卡片编辑界面不会显示图片
    content[title]:	会话卡片的描述文字，选填，最大长度512字节，内容不超过500个字符
    content[appextend]:		拓展信息，选填，自定义扩展字段，可以用来返回一些不方便通过URL传递的信息，最大长度512字节
    */
    public IEnumerator SendInviteMessage(string targetAccountId, string descrp, string imageUrl, string title, string appextend)
    {
        // POSTs account, access_token and a JSON content field to the invite endpoint. Result
        // events fire only when the target is in mAllYixinFriends: -4 on a transport error, 1 for
        // response code "1", -1 for "-1", and -2 for anything else.
        string postUrl = "https://game.yixin.im/api/message/invite";

        WWWForm requestForm = new WWWForm();
        requestForm.AddField("account", targetAccountId);
        requestForm.AddField("access_token", mAccessToken);

        
        // Only non-empty arguments become keys, so an invite with every argument empty sends
        // content as "{" and "}" lines with no fields.
        Dictionary<string, string> contentDic = new Dictionary<string, string>();
        if (!String.IsNullOrEmpty(descrp))
            contentDic["desc"] = descrp;
        if (!String.IsNullOrEmpty(imageUrl))
            contentDic["image"] = imageUrl;
        if (!String.IsNullOrEmpty(title))
            contentDic["title"] = title;
        if (!String.IsNullOrEmpty(appextend))
            contentDic["appextend"] = appextend;

        string contentJson = toJsonStr(contentDic);
        requestForm.AddField("content", contentJson);


		MonoBehaviour.print("SendInviteMessage contentJson: " + contentJson);

        WWW hs_post = new WWW(postUrl, requestForm);
        yield return hs_post;
        MonoBehaviour.print("SendInviteMessage: " + hs_post.text);

        if (hs_post.error != null)
        {
			MonoBehaviour.print("Error: " + hs_post.error.ToString());

            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];
                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, -4, "网络异常");
            }
            
            yield break;
        }

        JSONNode rootNode = JSON.Parse(hs_post.text);

        string responseCode = rootNode["code"].Value;

        if (responseCode == "1")
        {
            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];
                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, 1, "Success.");
            }
        }
        else if (responseCode == "-1")
        {
            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];
                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, -1, "Exception.");
            }
        }
        else
        {
            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];
                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, -2, "Failed.");
            }
        }
    }

    /// <summary>
    /// Builds the JSON text by hand, one key per line, with a comma after every pair except the
    /// last, found by comparing the running index with Count - 1. For {desc:"a", title:"b"} the
    /// lines are {, "desc": "a",, "title": "b", }. Keys and values are inserted verbatim between
    /// quotes.
    /// </summary>
    protected string toJsonStr(Dictionary<string, string> sourceData)
    {
        StringBuilder jsonStr = new StringBuilder();

        jsonStr.AppendLine("{");
        int index = 0;
        foreach (KeyValuePair<string, string> item in sourceData)
        {
            if (index < sourceData.Values.Count - 1)
            {
                jsonStr.AppendLine("\"" + item.Key + "\": \"" + item.Value + "\",");
            }
            else
            {
                jsonStr.AppendLine("\"" + item.Key + "\": \"" + item.Value + "\"");
            }

            ++index;
        }
        jsonStr.AppendLine("}");
        return jsonStr.ToString();

    }

    public void ParseAppExtendInfo(string appExtendInfo)
    {
        MonoBehaviour.print("ParseAppExtendInfo: " + appExtendInfo);
    }

    /// <summary>
    /// Does nothing in the editor; without the Yixin app it reports AppNotInstalled so the UI can
    /// offer web login, otherwise the Android plugin's Login runs.
    /// </summary>
    public override void Login()
    {
        if (Application.isEditor)
        {
            return;
        }

        if (!IsSDKSupport())
        {
            MonoBehaviour.print("SDK not support.");

            PublishChannelHandler.Singleton.FireLoginProgressCallBack(CCChannelLoginStatus.Status_AppNotInstalled, "未安装易信，无法授权，请下载易信App或者进行Web授权.");
        }
        else
        {
            MonoBehaviour.print("SDK support.");
            PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("Login");
        }

    }

    /// <summary>
    /// Logout and SwitchAccount both just clear local settings through the base class.
    /// </summary>
    public override void Logout()
    {
        ClearLocalSettings();
    }

    /// <summary>
    /// Reuses an existing UniWebView component or adds and configures a new one; handlers are
    /// attached only when the component is created, so a reused view keeps its earlier
    /// subscriptions. It then loads the authorize page, and the code comes back through
    /// OnReceivedMessage.
    /// </summary>
    public void DoWebLogin()
    {
        _webView = gameObject.GetComponent<UniWebView>();

        if (_webView == null)
        {
            _webView = gameObject.AddComponent<UniWebView>();

            try
            {
                // Cookie cleanup failures are logged and swallowed so that the view setup
                // continues.
                _webView.CleanCookie();
            }
            catch (Exception e)
            {
                MonoBehaviour.print(e.ToString());
            }

            _webView.backButtonEnable = true;
            _webView.bouncesEnable = true;
            _webView.zoomEnable = true;
            _webView.ShowToolBar(true);
            _webView.HideToolBar(false);
            _webView.SetShowSpinnerWhenLoading(false);
            _webView.autoShowWhenLoadComplete = true;
            _webView.OnReceivedMessage += OnReceivedMessage;
            _webView.OnLoadComplete += OnLoadComplete;
            _webView.OnWebViewShouldClose += OnWebViewShouldClose;
            _webView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
        }

        int phoneScale = UniWebViewHelper.RunningOnRetinaIOS() ? 2 : 1;
        int barHeight = Screen.height / (2 * phoneScale);
        _webView.insets = new UniWebViewEdgeInsets(10, 10, 10, 10);

        // Requests an authorization code for mAppID; the redirect to oauth2_callback.html?code= is
        // caught in OnReceivedMessage.
        _webView.url = "https://open.yixin.im/oauth/authorize?response_type=code&client_id=" + mAppID;
        _webView.Load();
    }

    /// <summary>
    /// Shows the page once it has loaded; on failure it keeps the error text in _errorMessage and
    /// tears the view down through CloseWebView.
    /// </summary>
    private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            webView.Show();
        }
        else
        {
            Debug.Log("Something wrong in webview loading: " + errorMessage);
            _errorMessage = errorMessage;

            CloseWebView(webView);
        }
    }

    private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        // The Uri is built before the filter below, so every message the view sends must parse as
        // an absolute URI or the constructor throws.
        Uri uri = new Uri(message.rawMessage);

        if (!message.rawMessage.Contains("oauth2_callback.html?code="))
        {
            return;
        }

        string queryStr = uri.Query;

        MonoBehaviour.print(queryStr);
        if (queryStr.StartsWith("?"))
        {
            queryStr = queryStr.Remove(0, 1);
        }

        // Splits the query on "=" and drops empty parts; "?code=abc" gives ["code", "abc"] and is
        // accepted, while "code=abc&state=x" gives three parts and is ignored.
        string[] parameters = queryStr.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);

        if (parameters.Length == 2)
        {
            string codeString = parameters[1];

            MonoBehaviour.print(parameters[0]);
            if (parameters[0] == "code")
            {
                CloseWebView(webView);
                // The view is closed before the code is handed on, so the exchange for tokens
                // happens without the web page on screen.
                PublishChannelHandler.Singleton.OnGetAuthCode(codeString);
            }

        }
    }

    /// <summary>
    /// Hides and destroys the view, detaches the four handlers attached in DoWebLogin, and clears
    /// _webView so that the next DoWebLogin builds a fresh view.
    /// </summary>
    public void CloseWebView(UniWebView webView)
    {
        webView.Hide();
        UnityEngine.Object.Destroy(webView);
        webView.OnReceivedMessage -= OnReceivedMessage;
        webView.OnLoadComplete -= OnLoadComplete;
        webView.OnWebViewShouldClose -= OnWebViewShouldClose;
        webView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;
        _webView = null;
    }

    /// <summary>
    /// Only the current view reports a web-auth cancel and may close; for any other view it returns
    /// false.
    /// </summary>
    private bool OnWebViewShouldClose(UniWebView webView)
    {
        if (webView == _webView)
        {
            PublishChannelHandler.Singleton.FireLoginProgressCallBack(CCChannelLoginStatus.Status_WebAuthCancel, "Webview授权取消.");
            _webView = null;
            return true;
        }
        return false;
    }

    private void OnEvalJavaScriptFinished(UniWebView webView, string result)
    {
        Debug.Log("js result: " + result);
    }

    /// <summary>
    /// Allows one order at a time: a non-null mCurrentOrder rejects the call with PayFail. doTrade
    /// clears the order on a network error or a non-zero result; on success it stays set in the
    /// Paying state.
    /// </summary>
    public override void Pay(string productName)
    {
        if (mCurrentOrder != null)
        {
            MonoBehaviour.print("上次的订单还未完成，不能同时支付两个");
            PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayFail, "上次的订单还未完成，不能同时支付两个.");
            return;
        }

        mCurrentOrder = new ChannelOrderInfo();
        mCurrentOrder.GoodsName = productName;
        PublishChannelHandler.Singleton.OnBeginPay();
	 MonoBehaviour.print("start gen order android");
        StartCoroutine(doTrade(productName));
    }

    public void PurchaseIosProduct(string productID)
    {
    }

    public override void SwitchAccount()
    {
        ClearLocalSettings();
    }

    /// <summary>
    /// Fires a -3 result event when the target is already in game, then builds, sends and reports
    /// the invite exactly as SendInviteMessage does.
    /// </summary>
    IEnumerator sendInviteMessageImp(string targetAccountId, string descrp, string imageUrl, string title, string appextend)
    {
        if (IsGuyInGame(targetAccountId))
        {
            MonoBehaviour.print("Target guy is in game yet, he may not receive the app message, please invite first");

            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];
                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, -3, "Target guy is in game yet, he may not receive the app message, please invite first");
            }
            yield return null;
            
        }

        string postUrl = "https://game.yixin.im/api/message/invite";

        WWWForm requestForm = new WWWForm();
        requestForm.AddField("account", targetAccountId);
        requestForm.AddField("access_token", mAccessToken);

        Dictionary<string, string> contentDic = new Dictionary<string, string>();
        if (!String.IsNullOrEmpty(descrp))
            contentDic["desc"] = descrp;
        if (!String.IsNullOrEmpty(imageUrl))
            contentDic["image"] = imageUrl;
        if (!String.IsNullOrEmpty(title))
            contentDic["title"] = title;
        if (!String.IsNullOrEmpty(appextend))
            contentDic["appextend"] = appextend;

        string contentJson = toJsonStr(contentDic);
        requestForm.AddField("content", contentJson);

        MonoBehaviour.print("SendInviteMessage contentJson: " + contentJson);

        WWW hs_post = new WWW(postUrl, requestForm);
        yield return hs_post;
        MonoBehaviour.print("SendInviteMessage: " + hs_post.text);

        if (hs_post.error != null)
        {
            MonoBehaviour.print("Error: " + hs_post.error.ToString());

            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];
                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, -4, "网络异常");
            }
            
            yield break;
        }

        JSONNode rootNode = JSON.Parse(hs_post.text);

        string responseCode = rootNode["code"].Value;

        if (responseCode == "1")
        {
            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];
                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, 1, "Success.");
            }
        }
        else if (responseCode == "-1")
        {
            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];
                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, -1, "Exception.");
            }
        }
        else
        {
            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];
                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, -2, "Failed.");
            }
        }
    }


    /// <summary>
    /// Returns false for ids not in the last fetched friend list, as well as for friends who are
    /// not in game.
    /// </summary>
    public bool IsGuyInGame(string guyAccountId)
    {
        if (mAllYixinFriends.ContainsKey(guyAccountId))
        {
            CSSocialGuyInfo guyInfo = mAllYixinFriends[guyAccountId];
            return guyInfo.IsInGame;
        }
        return false;
    }

    public void DoRevalidateOrder()
    {
    }
    /// <summary>
    /// GETs PayServerUrl/tradeRequest with the token, goods name, player id, channel and platform.
    /// The username and aid depend on the platform: Android uses UserNameWithAddOn and mAID, iPhone
    /// uses a guest name built from myId with aid -1 when IsNeedToChangeYixin is true, and other
    /// platforms send neither.
    /// </summary>
    IEnumerator doTrade(string productName)
    {
        string postUrl = PublishChannelHandler.Singleton.PayServerUrl + "/tradeRequest?";

        postUrl += ("accessToken=" + mAccessToken);
        postUrl += ("&goodsname=" + productName);
        postUrl += ("&playerID=" + PublicHolder.Instance.GlobalData.myId.ToString());
        postUrl += ("&channel=" + ChannelName);
        postUrl += ("&platform=" + PublishChannelHandler.Singleton.PlatfromName);
        postUrl += ("&unum=0");

        if (Application.platform == RuntimePlatform.Android)
        {
            // Yixin require the name to be base64 encoded
            postUrl += ("&username=" + EncodeToBase64(UserNameWithAddOn));
            postUrl += ("&aid=" + mAID);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (PublicHolder.Instance.GlobalData.IsNeedToChangeYixin())
            {
                print(" guest pay");
                postUrl += ("&username=" + EncodeToBase64(PublicHolder.Instance.GlobalData.myId.ToString() + "@ios.yixin.win.163.com"));
                postUrl += ("&aid=-1");
            }
            else
            {
                postUrl += ("&username=" + EncodeToBase64(UserNameWithAddOn));
                postUrl += ("&aid=" + mAID);
            }
        }

        postUrl += "&userip=255.255.255.255";

        postUrl += ("&devname=" + EncodeToBase64(SystemInfo.deviceModel));
        postUrl += ("&goodscount=1");
        postUrl += ("&goodsdescrp=" + EncodeToBase64("YixinProduct"));

        print("tradeRequest: " + productName);

        WWW hs_post = new WWW(postUrl);
        yield return hs_post;

        // Uses IsNullOrEmpty, so an empty error string also counts as success and the body is
        // parsed.
        if (!String.IsNullOrEmpty(hs_post.error))
        {
            MonoBehaviour.print("Error: " + hs_post.error);

            PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "网络异常，无法连接到支付服务器.");
            mCurrentOrder = null;
        }
        else
        {
            JSONNode rootNode = JSON.Parse(hs_post.text);

            MonoBehaviour.print("response from server where order id is: " + hs_post.text);
            string result = (string)rootNode["result"];
            
            // Any result other than "0" fails the order: 401, 402 and 403 get their own messages,
            // other codes a generic one, all with the NetworkError status, and mCurrentOrder is
            // cleared so that Pay can run again.
            if (result != "0")
            {
                MonoBehaviour.print("Response error code: " + result);
                if (result == "401")
                {
                    PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "参数错误.");
                }
                else if (result == "402")
                {
                    PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "没有此商品，请尝试重新登录.");
                }
                else if (result == "403")
                {
                    PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "您的充值操作太频繁，系统正在处理，请稍后再试.");
                }
                else {
                    PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "网络异常，解析订单失败.");
                }

                mCurrentOrder = null;
            }
            else
            {
                // On "0" the server's serial id and trade id are stored on the pending order, and
                // the serial id and pay URL go to the native StartTrading call.
                string serialID = (string)rootNode["trade_serialid"];
                string tradeID = (string)rootNode["trade_id"];
                string payUrl = (string)rootNode["pay_url"];

                mCurrentOrder.TradingState = TradingState.Trading_Paying;
                mCurrentOrder.SerialID = serialID;
                mCurrentOrder.OrderGUID = tradeID;
                MonoBehaviour.print("StartTrading...");
                PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("StartTrading", serialID, payUrl);
            }
        }
    }

	public bool OauthSuccess
	{
		get
		{
			return mOauthSuccess;
		}
	}

    public Dictionary<string, CSSocialGuyInfo> AllYixinFriends
    {
        get
        {
            return mAllYixinFriends;
        }
    }

    public Dictionary<string, CSSocialGuyInfo> InGameFriends
    {
        get
        {
            return mInGameFriends;
        }
    }

    public Dictionary<string, CSSocialGuyInfo> NotInGameFriends
    {
        get
        {
            return mNotInGameFriends;
        }
    }
    /// <summary>
    /// Set by OnLoadComplete when the web login page fails to load.
    /// </summary>
    protected string _errorMessage = string.Empty;


    /// <summary>
    /// Filled by DeserializeData in Init and exposed through IAPdata.
    /// </summary>
    protected IAPPersistData mIAPdata = new IAPPersistData();
    public IAPPersistData IAPdata
    {
        get
        {
            return mIAPdata;
        }
    }

    protected bool mIsFirstRequestedProductList;
    protected UniWebView _webView;

    /// <summary>
    /// True once any add or delete in the current sync returned "0"; it decides whether the delete
    /// chain ends with GetFriendInfoFromServer.
    /// </summary>
    bool isFriendInfoChanged = false;
    public bool isGetMyYixinInfo = false;
    public bool isGetAccessToken = false;
}
