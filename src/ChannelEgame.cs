/*
 * Links the game to a messaging-app publishing channel. It logs in through the native plugin or a
 * web view, reads the returned tokens and profile, keeps three dictionaries of the player's
 * friends, and runs orders and invites as coroutines against HTTP endpoints. After a login message
 * is parsed, the profile is saved and the friend list is fetched. SyncFriendFromYixin then
 * compares that list with the game's own friend list and sends add and delete requests one at a
 * time, each callback starting the next. Payment goes from Pay to doTrade to the plugin's
 * StartTrading, and mCurrentOrder blocks a second order while one is open.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using System;
using System.Text;
using SimpleJSON;

public class ChannelEgame : IChannel
{

    protected bool mOauthSuccess = false;
    protected UniWebView _webView = null;
    /// <summary>
    /// These are the work queues for SyncFriendFromYixin: social-network IDs to add and game friend
    /// IDs to delete. They stay null until that method first runs, and the add and delete chains
    /// consume them from the front.
    /// </summary>
    List<string> mYixinFriendIDsToAdd = null;
    List<uint> mYixinFriendIDsToSub = null;
    protected bool mIsFirstRequestedProductList = false;
    #region 公开方法

    public bool OauthSuccess { get { return mOauthSuccess; } }

    public ChannelEgame()
    {
    }

    public override void Init()
    {
        mAppID = "YOUR_EGAME_APP_ID";
        mAppKey = string.Empty;
        mAppSecret = "YOUR_EGAME_APP_SECRET";

        // In the editor the storage keys are left as IChannel already has them, so editor runs do
        // not use the channel-specific keys set below.
        if (!Application.isEditor)
        {
            IChannel.AccessTokenKey = "AcessTokenEgame";
            IChannel.RefreshTokenKey = "RefreshTokenEgame"; 
            IChannel.AIDKey = "AIDEgame"; 
            IChannel.SNKey = "SNEgame";
            IChannel.GasUserNameKey = "GASUserNameEgame"; 
        }
    }

    public override bool IsSDKSupport()
    {
        if (Application.isEditor) return true;

        // Outside the editor, support means the plugin reports 1 from IsYxAppInstalledEx; any
        // other value counts as not installed.
        return 1 == PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<int>("IsYxAppInstalledEx");
    }

    public override void ParseSauthMessage(string message)
    {

        // The message arrives Base64 encoded. It holds a JSON object with a token object and a
        // user object that nests userinfo.
        message = IChannel.DecodeBase64(message);

        JSONNode rootNode = JSON.Parse(message);

        // Each sub-node is turned back into text with ToString and parsed again before its fields
        // are read.
        string tokenJson = rootNode["token"].ToString();
        JSONNode tokenNode = JSON.Parse(tokenJson);
        mAccessToken = tokenNode["access_token"].Value;

        mRefreshToken = tokenNode["refresh_token"].Value;

        string userInfo = rootNode["user"].ToString();
        JSONNode userInfoNode = JSON.Parse(userInfo);

        string playerInfo = userInfoNode["userinfo"].ToString();


        JSONNode playerInfoNode = JSON.Parse(playerInfo);

        string player_id = playerInfoNode["accountId"].Value;
        string player_name = playerInfoNode["nick"].Value; ;
        string player_icon = playerInfoNode["icon"].Value; ;


        mPlayerInfo.Name = player_name;
        mPlayerInfo.ID = player_id;
        mPlayerInfo.IconUrl = player_icon;
        mPlayerInfo.Retrived = true;

        // The icon is fetched only when the profile has a non-empty icon URL.
        if (mPlayerInfo.IconUrl != string.Empty)
        {
            StartRetriveGuyProfileIcon(mPlayerInfo);
        }

        // Saving comes after mPlayerInfo and the tokens are set. The friend list fetch starts
        // last, so it uses the new access token.
        SerializeLocalSettings();

        GetYixinFriendList();
    }

    public override void  ParseOauthMessage(string message)
    {
                // Performs the same steps as ParseSauthMessage on the same message layout.
                message = IChannel.DecodeBase64(message);

        JSONNode rootNode = JSON.Parse(message);

        string tokenJson = rootNode["token"].ToString();
        JSONNode tokenNode = JSON.Parse(tokenJson);
        mAccessToken = tokenNode["access_token"].Value;

        mRefreshToken = tokenNode["refresh_token"].Value;

        string userInfo = rootNode["user"].ToString();
        JSONNode userInfoNode = JSON.Parse(userInfo);

        string playerInfo = userInfoNode["userinfo"].ToString();


        JSONNode playerInfoNode = JSON.Parse(playerInfo);

        string player_id = playerInfoNode["accountId"].Value;
        string player_name = playerInfoNode["nick"].Value; ;
        string player_icon = playerInfoNode["icon"].Value; ;


        mPlayerInfo.Name = player_name;
        mPlayerInfo.ID = player_id;
        mPlayerInfo.IconUrl = player_icon;
        mPlayerInfo.Retrived = true;

        if (mPlayerInfo.IconUrl != string.Empty)
        {
            StartRetriveGuyProfileIcon(mPlayerInfo);
        }

        SerializeLocalSettings();

        GetYixinFriendList();
    }

    public void SyncFriendFromYixin()
    {
        // Starts with every in-game friend ID from the last friend-list fetch as a candidate to
        // add. It also clears the change flag that decides whether a refresh runs at the end.
        mYixinFriendIDsToAdd = new List<string>(mInGameFriends.Keys);
        mYixinFriendIDsToSub = new List<uint>();

        isFriendInfoChanged = false;

        // Walks backward so that RemoveAt does not shift the entries not yet visited. A candidate
        // is dropped when the game already lists a friend with SnType 1 and that SnID, unless that
        // entry's id is the player's own id.
        for (int i = mYixinFriendIDsToAdd.Count - 1; i >= 0; i--)
        {
            CSGlobalData.FriendProperty addedFriend = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Find(
                obj => (obj.SnType == 1) && obj.SnID.Equals(mYixinFriendIDsToAdd[i]));

            if (addedFriend != null )
            {
                if (addedFriend.id != PublicHolder.Instance.GlobalData.myId)
                    mYixinFriendIDsToAdd.RemoveAt(i);
            }
        }
        // A game friend is queued for deletion when it has SnType 1 and AddMethod 1 but its SnID
        // is no longer among the in-game friends. Example: with in-game friends A and B, and a
        // game list holding A and C (both SnType 1 with AddMethod 1), B is queued to add and C to
        // delete.
        for (int i = 0; i < PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count; i++)
        {
            CSGlobalData.FriendProperty fp = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i];

            if (fp == null)
                continue;
            if (fp.SnType == 1 && fp.AddMethod == 1 && !mInGameFriends.ContainsKey(fp.SnID) && fp.id != PublicHolder.Instance.GlobalData.myId)
            {
                mYixinFriendIDsToSub.Add(fp.id);
            }
        }

        // Only one request is sent at a time; the add chain runs until its queue is empty before
        // the delete chain starts.
        AddYixinFriendToOurSystem();
    }

    void AddYixinFriendToOurSystem()
    {
        // Takes the first queued ID off the front, so each round shortens the queue by one until
        // it is empty.
        if (mYixinFriendIDsToAdd.Count > 0)
        {
            string yixinSnIdToAdd = mYixinFriendIDsToAdd[0];
            mYixinFriendIDsToAdd.RemoveAt(0);

            // Removing the handler before adding it leaves exactly one subscription, however many
            // times the chain runs.
            PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithSocialNetwork_Event -= OnAddYixinFriendToOurSystem;
            PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithSocialNetwork_Event += OnAddYixinFriendToOurSystem;

            PublicHolder.Instance.GlobalData.client.AddFriendWithSocialNetwork(PublicHolder.Instance.GlobalData.myId, (uint)PublicHolder.Instance.GlobalData.mySnType, yixinSnIdToAdd, true);
        }
        else
            SubYixinFriendToOurSystem();
    }

    void OnAddYixinFriendToOurSystem(bool isSuccess, DataFormat.Table tab)
    {
        // A request counts as successful only when the reply table has a first row whose first
        // cell trims to "0". Any success makes the final refresh run.
        if (isSuccess && tab != null && tab.Value.Count > 0 && tab.Value[0][0].Trim().Equals("0"))
        {
            isFriendInfoChanged = true;
        }

        // The handler unsubscribes itself before starting the next request, and that request
        // subscribes it again.
        PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithSocialNetwork_Event -= OnAddYixinFriendToOurSystem;

        AddYixinFriendToOurSystem();
    }

    void SubYixinFriendToOurSystem()
    {
        if (mYixinFriendIDsToSub.Count > 0)
        {
            uint friendIdToSub = mYixinFriendIDsToSub[0];
            mYixinFriendIDsToSub.RemoveAt(0);

            PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event -= OnSubYixinFriendToOurSystem;
            PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event += OnSubYixinFriendToOurSystem;

            PublicHolder.Instance.GlobalData.client.DelFriend(PublicHolder.Instance.GlobalData.myId, friendIdToSub, true);
        }
        else if (isFriendInfoChanged)
        {
            // Once both queues are empty, the friend data is reloaded from the server only if at
            // least one add or delete succeeded.
            PublicHolder.Instance.GlobalData.GetFriendInfoFromServer();
        }
    }

    void OnSubYixinFriendToOurSystem(bool isSuccess, DataFormat.Table tab)
    {
        // Uses the same success test as the add callback.
        if (isSuccess && tab != null && tab.Value.Count > 0 && tab.Value[0][0].Trim().Equals("0"))
        {
            isFriendInfoChanged = true;
        }

        PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event -= OnSubYixinFriendToOurSystem;

        SubYixinFriendToOurSystem();
    }

    public void GetYixinFriendList()
    {

        StartCoroutine(getFriendListImp());
    }
    /// <summary>
    /// Fetches the friend list as a GET query carrying the current access token.
    /// </summary>
    IEnumerator getFriendListImp()
    {
        string postUrl = "https://game.yixin.im/api/friend/list?";
        postUrl += "access_token=" + mAccessToken;

        WWW webRequest = new WWW(postUrl);

        yield return webRequest;

        // On a transport error the coroutine stops and the three dictionaries keep their previous
        // contents.
        if (webRequest.error != null)
        {
            print("Error: " + webRequest.error.ToString());
            yield break;
        }

        if (!string.IsNullOrEmpty(webRequest.text))
        {
            JSONNode rootnode = JSON.Parse(webRequest.text);

            // All three dictionaries are cleared and rebuilt together. Each friend ends up in
            // mAllYixinFriends and in exactly one of the in-game and not-in-game dictionaries, and
            // a repeated accountId overwrites the earlier entry.
            mAllYixinFriends.Clear();
            mInGameFriends.Clear();
            mNotInGameFriends.Clear();
            foreach (JSONNode friendnode in rootnode["list"].Childs)
            {
                CSSocialGuyInfo guy = new CSSocialGuyInfo();

                guy.Name = friendnode["nick"].Value;
                guy.IconUrl = friendnode["icon"].Value;
                guy.ID = friendnode["accountId"].Value;
                // Only the exact text "true" marks a friend as in game; any other value counts as
                // not in game.
                guy.IsInGame = friendnode["ingame"].Value == "true" ? true : false;

                mAllYixinFriends[guy.ID] = guy;
                if (guy.IsInGame)
                    mInGameFriends[guy.ID] = guy;
                else
                    mNotInGameFriends[guy.ID] = guy;
            }
        }
    }


    public void RetiveveFriendProfileIcon(string _id, int width = 64, int height = 64)
    {
        // The indexer throws KeyNotFoundException when _id is not an in-game friend from the last
        // fetch.
        StartCoroutine(RetrieveProfileIcon(mInGameFriends[_id], width, height, true));
    }


    public void StartRetriveGuyProfileIcon(CSSocialGuyInfo guy, int width = 64, int height = 64)
    {
        StartCoroutine(RetrieveProfileIcon(guy, width, height, true));
    }

    public void SendYixinInvite(string targetAccountId, string descrp, string imageUrl, string title, string appextend)
    {
        StartCoroutine(SendInviteMessage(targetAccountId, descrp, imageUrl, title, appextend));
    }

    public override void ProcessFailOauth(string failCode, ref CCChannelLoginStatus status, ref string descrp)
    {
        // Maps the plugin's failure codes -1, -2 and -3 to their own statuses. Any other code,
        // including an empty one, is reported as the user denying authorization.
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

    public override void ProcessNativePayCallack(string callbackCode, ref CCChannelPayStatus status, ref string descrp)
    {
        // Only code "0" is treated as payment pending success; every other code is reported as a
        // user cancel.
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

    /// <summary>
    /// Posts the invite as a form with the target account, the access token and a JSON content
    /// field.
    /// </summary>
    public IEnumerator SendInviteMessage(string targetAccountId, string descrp, string imageUrl, string title, string appextend)
    {
        string postUrl = "https://game.yixin.im/api/message/invite";
        WWWForm form = new WWWForm();

        form.AddField("account", targetAccountId);
        form.AddField("access_token", mAccessToken);

        Dictionary<string, string> contentDic = new Dictionary<string, string>();

        // Only non-empty arguments become keys in the content JSON, so a call with every argument
        // empty sends an empty object.
        if (!string.IsNullOrEmpty(descrp))
            contentDic["desc"] = descrp;
        if (!string.IsNullOrEmpty(imageUrl))
            contentDic["image"] = imageUrl;
        if (!string.IsNullOrEmpty(title))
            contentDic["title"] = title;
        if (!string.IsNullOrEmpty(appextend))
            contentDic["appextend"] = appextend;

        string contentJson = toJsonStr(contentDic);

        form.AddField("content", contentJson);


        WWW webRequest = new WWW(postUrl, form);

        yield return webRequest;

        // Each result event fires only when the target is in mAllYixinFriends; for an unknown
        // target the coroutine ends without any event. A transport error reports -4.
        if (webRequest.error != null)
        {
            print("Error: " + webRequest.error.ToString());
            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];

                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, -4, "网络异常");
            }
            yield break;
        }

        JSONNode rootnode = JSON.Parse(webRequest.text);

        string responseCode = rootnode["code"].Value;

        // Server code "1" maps to result 1 and "-1" maps to -1; any other code maps to -2.
        if (responseCode == "1")//Success.
        {
            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];

                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, 1, "Success.");
            }
        }
        else if (responseCode == "-1")//Exception.
        {
            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];

                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, -1, "Exception.");
            }
        }
        // -2 :Failed.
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
    /// Writes one key-value pair per line and puts a comma after each pair except the last, found
    /// by comparing i with the entry count. Example: desc and title give two inner lines, with a
    /// comma after the first only; an empty dictionary gives just the two braces.
    /// </summary>
    protected string toJsonStr(Dictionary<string, string> sourceData)
    {
        StringBuilder jsonsb = new StringBuilder();
        jsonsb.AppendLine("{");
        int i = 0;
        foreach (var item in sourceData)
        {
            if (i < sourceData.Values.Count - 1)
            {
                jsonsb.AppendLine("\"" + item.Key + "\": \"" + item.Value + "\",");
            }
            else
            {
                jsonsb.AppendLine("\"" + item.Key + "\": \"" + item.Value + "\"");
            }
            i++;
        }
        jsonsb.AppendLine("}");
        return jsonsb.ToString();
    }

    public void ParseAppExtendInfo(string appExtendInfo)
    {
        print("ParseAppExtendInfo: " + appExtendInfo);
    }

    public override void Login()
    {
        // In the editor Login does nothing and fires no callback.
        if (UnityEngine.Application.isEditor)
        {
            return;
        }
        
        // Without the app installed, the player is told to install it or use web authorization,
        // and the plugin is not called.
        if (!IsSDKSupport())//is install the yixin app
        {
            PublishChannelHandler.Singleton.FireLoginProgressCallBack(CCChannelLoginStatus.Status_AppNotInstalled, "未安装易信，无法授权，请下载易信App或者进行Web授权.");
            return;
        }
        
        PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("Login");
    }

    public override void Logout()
    {
        // Logout and SwitchAccount both only clear the locally saved settings.
        ClearLocalSettings();
    }

    public override void Pay(string productName)
    {
        // Only one order may be open at a time: a non-null mCurrentOrder makes this call fail with
        // a pay-fail event. doTrade clears mCurrentOrder on each failure path, so a failed order
        // does not block the next.
        if (mCurrentOrder != null)
        {
            print("上次的订单还未完成，不能同时支付两个");

            PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayFail, "上次的订单还未完成，不能同时支付两个.");

            return;
        }

        // The order is created here so doTrade can fill in its trading state and trade ID once the
        // server replies.
        mCurrentOrder = new ChannelOrderInfo();
        mCurrentOrder.GoodsName = productName;

        StartCoroutine(doTrade(productName));

    }

    public override void SwitchAccount()
    {
        ClearLocalSettings();
    }

    #endregion


    #region 私有方法

    public void DoWebLogin()
    {
        // Reuses an existing UniWebView on this object. Only a newly added view is configured and
        // given the event handlers, so the handlers are not attached twice.
        _webView = GetComponent<UniWebView>();
        if (_webView == null)
        {
            _webView = gameObject.AddComponent<UniWebView>();
            // A failure while clearing cookies is printed, and setup continues.
            try
            {
                _webView.CleanCookie();
            }
            catch (Exception e)
            {
                print(e.ToString());
            }
            _webView.backButtonEnable = true;
            _webView.bouncesEnable = true;
            _webView.zoomEnable = true;
            _webView.ShowToolBar(true);
            _webView.HideToolBar(false);
            _webView.SetShowSpinnerWhenLoading(false); // hide spinner animation
            _webView.autoShowWhenLoadComplete = true;

            // Add event handlers
            _webView.OnReceivedMessage += OnReceivedMessage;
            _webView.OnLoadComplete += OnLoadComplete;
            _webView.OnWebViewShouldClose += OnWebViewShouldClose;
            _webView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
        }
        // Screen resolutions like 640x960 is 2x, 960x1440 is 3x, 2048x1536 is 2x, 1334x750 is 2x, 1920x1080 is 3x, 2208x1242 is 3x
        int scaleFactor = UniWebViewHelper.RunningOnRetinaIOS() ? 2 : 1;
        int screenHeight = Screen.height / (2 * scaleFactor);
        _webView.insets = new UniWebViewEdgeInsets(10, 10, 10, 10);

        // Loads the authorization page with response_type code and the app ID as client_id; the
        // code comes back through OnReceivedMessage.
        _webView.url = "https://open.yixin.im/oauth/authorize?" +
                                        "response_type=code&" +
                                        "client_id=" + mAppID;
        _webView.Load();
    }

    private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        // A failed load keeps the error text in _errorMessage and closes the view.
        if (success)
        {
            // 'Show()' with no parameters are using default transition .none
            webView.Show();
        }
        else
        {
            UnityEngine.Debug.Log("Something wrong in webview loading: " + errorMessage);
            _errorMessage = errorMessage;
            CloseWebView(webView);
        }
    }

    private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        var uri = new System.Uri(message.rawMessage);

        // Only callback messages carrying a code are handled; all other messages are ignored.
        if (message.rawMessage.Contains("oauth2_callback.html?code="))
        {
            var url = uri.Query;

            MonoBehaviour.print(url);

            // The query loses its leading question mark and is split on '='. It must give exactly
            // two pieces, the first equal to code. For example, "?code=abc" gives code and abc,
            // but "?code=abc&state=x" gives three pieces and is ignored.
            if (url.StartsWith("?")) url = url.Remove(0, 1);

            string[] kvpairs = url.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);

            if (kvpairs.Length == 2)
            {
                string code = kvpairs[1];
                MonoBehaviour.print(kvpairs[0]);
                if (kvpairs[0] == "code")
                {
                    // The view is closed before the code is passed on to OnGetAuthCode.
                    CloseWebView(webView);
                    PublishChannelHandler.Singleton.OnGetAuthCode(code);
                }
            }
        }
    }

    public void CloseWebView(UniWebView webView)
    {
        // Hides and destroys the component, detaches the four handlers DoWebLogin attached, and
        // clears _webView so the next DoWebLogin adds a fresh view.
        webView.Hide();

        Destroy(webView);
        webView.OnReceivedMessage -= OnReceivedMessage;
        webView.OnLoadComplete -= OnLoadComplete;
        webView.OnWebViewShouldClose -= OnWebViewShouldClose;
        webView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;

        _webView = null;
    }

    private bool OnWebViewShouldClose(UniWebView webView)
    {
        // Only the current view may close, and its closing is reported as a web authorization
        // cancel. Any other view gets false and stays open.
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
        UnityEngine.Debug.Log("js result: " + result);
    }

    IEnumerator sendInviteMessageImp(string targetAccountId, string descrp, string imageUrl, string title, string appextend)
    {
        if (IsGuyInGame(targetAccountId))
        {
            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];

                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, -3, "Target guy is in game yet, he may not receive the app message, please invite first");
            }
            yield return null;
        }

        // Sends the same request and reports the same result codes as SendInviteMessage, and also
        // prints the content JSON.
        string postUrl = "https://game.yixin.im/api/message/invite";
        WWWForm form = new WWWForm();

        form.AddField("account", targetAccountId);
        form.AddField("access_token", mAccessToken);

        Dictionary<string, string> contentDic = new Dictionary<string, string>();

        if (!string.IsNullOrEmpty(descrp))
            contentDic["desc"] = descrp;
        if (!string.IsNullOrEmpty(imageUrl))
            contentDic["image"] = imageUrl;
        if (!string.IsNullOrEmpty(title))
            contentDic["title"] = title;
        if (!string.IsNullOrEmpty(appextend))
            contentDic["appextend"] = appextend;

        string contentJson = toJsonStr(contentDic);

        form.AddField("content", contentJson);


        print("SendInviteMessage contentJson: " + contentJson);
        WWW webRequest = new WWW(postUrl, form);

        yield return webRequest;

        if (webRequest.error != null)
        {
            print("Error: " + webRequest.error.ToString());
            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];

                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, -4, "网络异常");
            }
            yield break;
        }

        JSONNode rootnode = JSON.Parse(webRequest.text);

        string responseCode = rootnode["code"].Value;

        if (responseCode == "1")//Success.
        {
            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];

                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, 1, "Success.");
            }
        }
        else if (responseCode == "-1")//Exception.
        {
            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];

                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, -1, "Exception.");
            }
        }
        // -2 :Failed.
        else
        {
            if (mAllYixinFriends.ContainsKey(targetAccountId))
            {
                CSSocialGuyInfo guyInfo = mAllYixinFriends[targetAccountId];

                PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(guyInfo, -2, "Failed.");
            }
        }
    }

    public bool IsGuyInGame(string guyAccountId)
    {
        // An account missing from the last fetched friend list counts as not in game.
        if (mAllYixinFriends.ContainsKey(guyAccountId))
        {
            CSSocialGuyInfo guyInfo = mAllYixinFriends[guyAccountId];

            return guyInfo.IsInGame;
        }
        else
            return false;
    }

    /// <summary>
    /// Asks the pay server for an order. The text fields are Base64 encoded, and the playerID is
    /// the game ID, not the messaging-app ID. A productName not in mGoodsFromServer ends the order.
    /// </summary>
    IEnumerator doTrade(string productName)
    {
        // A product missing from mGoodsFromServer ends the order at once and clears mCurrentOrder.
        if (!mGoodsFromServer.ContainsKey(productName))
        {
            PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayFail, "没有此商品，请尝试重新登录.");
            mCurrentOrder = null;
            yield break;
        }

        ChannelOrderInfo srcOrder = mGoodsFromServer[productName];

        string postUrl = PublishChannelHandler.Singleton.PayServerUrl + "/tradeRequest?";
        postUrl += "accessToken=" + mAccessToken;
        postUrl += "&goodsname=" + productName;
        postUrl += "&playerID=" + PublicHolder.Instance.GlobalData.myId.ToString();
        postUrl += "&channel=" + ChannelName;
        postUrl += "&platform=" + PublishChannelHandler.Singleton.PlatfromName;
        postUrl += "&unum=0";
        postUrl += "&username=" + IChannel.EncodeToBase64(UserNameWithAddOn);
        postUrl += "&aid=" + mAID;
        postUrl += "&userip=255.255.255.255";
        postUrl += "&devname=" + IChannel.EncodeToBase64(SystemInfo.deviceModel);
        postUrl += "&goodscount=1";
        postUrl += "&goodsdescrp=" + IChannel.EncodeToBase64(srcOrder.GoodsDescrp);
        // The price sent is the one stored in the product entry from mGoodsFromServer, not a value
        // from the caller.
        postUrl += "&goodsprice=" + srcOrder.GoodsPrice.ToString();
        
        WWW webRequest = new WWW(postUrl);

        yield return webRequest;

        // A transport error fires a network-error event and clears mCurrentOrder.
        if (!string.IsNullOrEmpty(webRequest.error))
        {
            print("Error: " + webRequest.error);

            PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "网络异常，无法连接到支付服务器.");

            mCurrentOrder = null;

            yield break;
        }

        JSONNode resultNode = JSON.Parse(webRequest.text);

        print("response from server where order id is: " + webRequest.text);

        string resultCode = (string)resultNode["result"];

        if (resultCode != "0")//return error code
        {
            print("Response error code: " + resultCode);
            // Codes 401, 402 and 403 each get their own message, and any other non-zero code gets
            // a generic one, all with PayStatus_NetworkError. mCurrentOrder is cleared in every
            // case.
            if (resultCode == "401")
            {
                PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "支付请求失败，请联系客服.");
            }
            else if (resultCode == "402")
            {
                PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "没有此商品，请尝试重新登录.");
            }
                else if (resultCode == "403")
            {
                PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "您的充值操作太频繁，系统正在处理，请稍后再试.");
            }
            else
            {
                PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "网络异常，解析订单失败.");
            }

            mCurrentOrder = null;
        }
        else
        {
            string tradeID = (string)resultNode["trade_id"];
            string payPrice = (string)resultNode["trade_price"];
            float tradePriceVal = 0;

            // trade_price is parsed as a float, truncated toward zero and raised to at least 1
            // before the plugin receives it with the trade ID. Example: "12.9" gives 12 and "0.5"
            // gives 1.
            if (float.TryParse(payPrice, out tradePriceVal))
            {
                // On success mCurrentOrder stays set, in the paying state, with the server's trade
                // ID.
                mCurrentOrder.TradingState = TradingState.Trading_Paying;
                mCurrentOrder.OrderGUID = tradeID;

                print("StartTrading...");
                int tradePriceValInt = (int)tradePriceVal;
                if (tradePriceValInt < 1)
                {
                    tradePriceValInt = 1;
                }

                PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("StartTrading", new object[2] { tradeID, tradePriceValInt });
            }
            else
            {
                // A price that cannot be parsed fails the order and clears mCurrentOrder.
                print("Invalidate prama [price] returned: " + payPrice);
                PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "服务器异常，解析订单失败.");
                mCurrentOrder = null;
                yield break;
            }
        }
    }
    #endregion

    /// <summary>
    /// These properties return the live dictionaries, not copies, and their contents are replaced
    /// on each successful friend-list fetch.
    /// </summary>
    public Dictionary<string, CSSocialGuyInfo> AllYixinFriends { get { return mAllYixinFriends; } }
    public Dictionary<string, CSSocialGuyInfo> InGameFriends { get{ return mInGameFriends; }}
    public Dictionary<string, CSSocialGuyInfo> NotInGameFriends { get{ return mNotInGameFriends; }}
    protected Dictionary<string, CSSocialGuyInfo> mAllYixinFriends = new Dictionary<string, CSSocialGuyInfo>();
    protected Dictionary<string, CSSocialGuyInfo> mInGameFriends = new Dictionary<string, CSSocialGuyInfo>();
    protected Dictionary<string, CSSocialGuyInfo> mNotInGameFriends = new Dictionary<string, CSSocialGuyInfo>();
    protected string mLastErrorMsg = string.Empty;
    protected bool mAccessTokenExpired = true;
    /// <summary>
    /// Holds the last web view load error, set by OnLoadComplete.
    /// </summary>
    protected string _errorMessage = string.Empty;
    /// <summary>
    /// Set false at the start of SyncFriendFromYixin and true by any successful add or delete; it
    /// decides whether SubYixinFriendToOurSystem reloads friend info.
    /// </summary>
    private bool isFriendInfoChanged = false;

    public bool isGetMyYixinInfo = false;
    public bool isGetAccessToken = false;
}
