/*
 * Serves as the base MonoBehaviour for one publishing channel. It stores that channel's login and
 * session values, keeps a catalogue of purchasable goods, loads player profile icons and maps the
 * channel type to names, numeric codes and account suffixes. Session values live in fields and
 * move to or from PlayerPrefs only when one of the serialize, deserialize or clear methods is
 * called. The goods catalogue comes from the pay server through a coroutine, falling back to a
 * built-in list when the request fails, and onSuccessRetrieveGoods runs after a parse succeeds.
 * The login, logout, pay and SDK callback hooks are virtual and do nothing in this class, and the
 * bool queries return false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;
using System.Text;

public class IChannel : MonoBehaviour {

    /// <summary>
    /// These are the PlayerPrefs keys for the session values. The read, write and clear methods all
    /// use the same keys, so renaming one loses any value saved under the old name.
    /// </summary>
    public static string AccessTokenKey = "AcessToken_Editor";
    public static string RefreshTokenKey = "RefreshToken_Editor";
    public static string AIDKey = "AID_Editor";
    public static string SNKey = "SN_Editor";
    public static string GasUserNameKey = "GasUserName_Editor";

    #region member data
    protected string mAppID = string.Empty;
    protected string mAppKey = string.Empty;
    protected string mAppSecret = string.Empty;
    protected string mAccessToken = string.Empty;
    protected string mRefreshToken = string.Empty;
    protected string mOauthCode = string.Empty;
    protected string mSN = string.Empty;
    protected string mAID = string.Empty;
    /// <summary>
    /// "0" is the default GAS user name. DeserializeLocalSettings and ClearLocalSettings use the
    /// same value, and UserNameWithAddOn resets an empty name to it.
    /// </summary>
    protected string mGasUserName = "0";
    /// <summary>
    /// Stays Channel_360 until a caller sets ChannelType. ChannelName, ChannelCode and
    /// UserNameWithAddOn all switch on this value.
    /// </summary>
    protected PublishChannelTypes mChannelType = PublishChannelTypes.Channel_360;

    protected bool mIsInLoginProgress;

    protected CSSocialGuyInfo mPlayerInfo = new CSSocialGuyInfo();
    /// <summary>
    /// Holds the goods catalogue keyed by goods name. parseGoodsInfo fills it.
    /// </summary>
    protected Dictionary<string, ChannelOrderInfo> mGoodsFromServer = new Dictionary<string, ChannelOrderInfo>();

    protected ChannelOrderInfo mCurrentOrder;
    private string persistDataPath;

    /// <summary>
    /// Holds a fallback catalogue in the same list format as the server reply. It is assigned in
    /// Awake, so it is empty until Awake runs.
    /// </summary>
    protected string mDefaultIapContent = string.Empty; 

    #endregion

    void Awake()
    {
        // Keeps this object, and with it the session fields and any running coroutines, alive
        // across scene loads.
        DontDestroyOnLoad(this.gameObject);
        // Seven goods entries, each with the string fields Name, Descrp, Price and Ratio, which
        // are exactly the field names parseGoodsInfo reads.
        mDefaultIapContent = @"{
""list"":[
{
""Name"": ""gouyu60"",
""Descrp"": ""60个勾玉"",
""Price"": ""6"",
""Ratio"": ""1""
}
,
{
""Name"": ""gouyu320"",
""Descrp"": ""320个勾玉"",
""Price"": ""30"",
""Ratio"": ""1""
}
,
{
""Name"": ""gouyu750"",
""Descrp"": ""750个勾玉"",
""Price"": ""68"",
""Ratio"": ""1""
}
,
{
""Name"": ""gouyu1890"",
""Descrp"": ""1890个勾玉"",
""Price"": ""168"",
""Ratio"": ""1""
}
,
{
""Name"": ""gouyu3800"",
""Descrp"": ""3800个勾玉"",
""Price"": ""328"",
""Ratio"": ""1""
}
,
{
""Name"": ""gouyu7800"",
""Descrp"": ""7800个勾玉"",
""Price"": ""648"",
""Ratio"": ""1""
}
,
{
""Name"": ""yue30"",
""Descrp"": ""月卡"",
""Price"": ""30"",
""Ratio"": ""1""
}

]
}
";
    }
	
    #region interface

    public virtual void Init()
    {
    }
	
	/// <summary>
	/// These are the default answers for a channel without an SDK: no direct login, no SDK support
	/// and no usable local tokens.
	/// </summary>
	public virtual bool WillLoginDirectly()
	{
		return false;
	}
	
	public virtual bool IsSDKSupport()
	{
		return false;
	}
	
	public virtual bool CheckLocalTokens()
	{
		return false;
	}
	
    #region token local settings
    /// <summary>
    /// Loads all five session values from PlayerPrefs, replacing the fields. Missing keys give
    /// empty strings, except the GAS user name, which gives "0". Token values are logged only as
    /// empty or set.
    /// </summary>
    public void DeserializeLocalSettings()
    {
        mAccessToken  = PlayerPrefs.GetString(AccessTokenKey, string.Empty);
        mRefreshToken = PlayerPrefs.GetString(RefreshTokenKey, string.Empty);
        mSN = PlayerPrefs.GetString(SNKey, string.Empty);
        mAID = PlayerPrefs.GetString(AIDKey, string.Empty);
        mGasUserName = PlayerPrefs.GetString(GasUserNameKey, "0");
        print("---->DeserializeLocalSettings: AccessTokenKey: " + (string.IsNullOrEmpty(mAccessToken) ? "empty" : "set"));
        print("---->DeserializeLocalSettings: RefreshToken: " + (string.IsNullOrEmpty(mRefreshToken) ? "empty" : "set"));
        print("---->DeserializeLocalSettings: SN: " + mSN );
        print("---->DeserializeLocalSettings: AID: " + mAID );
        print("---->DeserializeLocalSettings: GasUserName: " + mGasUserName );

    }
    /// <summary>
    /// Writes only the two tokens. SN, AID and the GAS user name are saved separately by
    /// SerializeSNAndAID, so a full session needs both calls.
    /// </summary>
    public void SerializeLocalSettings()
    {
        print("---->SerializeLocalSettings: AccessTokenKey: " + (string.IsNullOrEmpty(mAccessToken) ? "empty" : "set"));
        print("---->SerializeLocalSettings: RefreshToken: " + (string.IsNullOrEmpty(mRefreshToken) ? "empty" : "set"));
        PlayerPrefs.SetString(AccessTokenKey, mAccessToken);
        PlayerPrefs.SetString(RefreshTokenKey, mRefreshToken);
    }

    public void SerializeSNAndAID()
    {
        print("---->SerializeLocalSettings: AID: " + mAID);
        print("---->SerializeLocalSettings: SN: " + mSN);
        print("---->SerializeLocalSettings: GasUserName: " + mGasUserName);
        PlayerPrefs.SetString(AIDKey, mAID);
        PlayerPrefs.SetString(SNKey, mSN);
        PlayerPrefs.SetString(GasUserNameKey, mGasUserName);
    }

    /// <summary>
    /// Replaces both tokens in memory and in PlayerPrefs in a single call.
    /// </summary>
    public void ForceSerializeTokens(string accessToken, string refreshToken)
    {
        mAccessToken = accessToken;
        mRefreshToken = refreshToken;
        SerializeLocalSettings();
        // Marks the cached player info as not retrieved once the tokens have changed.
        mPlayerInfo.Retrived = false;
    }
    
    /// <summary>
    /// Resets PlayerPrefs and the fields to the same defaults DeserializeLocalSettings gives when
    /// nothing is stored, and swaps in a new CSSocialGuyInfo. The OAuth code, app ids and goods
    /// catalogue are not touched.
    /// </summary>
    public void ClearLocalSettings()
    {
        PlayerPrefs.SetString(AccessTokenKey, string.Empty);
        PlayerPrefs.SetString(RefreshTokenKey, string.Empty);
        PlayerPrefs.SetString(AIDKey, string.Empty);
        PlayerPrefs.SetString(SNKey, string.Empty);
        PlayerPrefs.SetString(GasUserNameKey, "0");
        mAccessToken = string.Empty;
        mRefreshToken = string.Empty;
        mPlayerInfo = new CSSocialGuyInfo();
        mSN = string.Empty;
        mAID = string.Empty;
        mGasUserName = "0";
    }
    #endregion
    public virtual void OnGASAuthSuccess()
    {
    }
    
    /// <summary>
    /// Starts the fetch as a coroutine and returns at once, so the catalogue is filled on a later
    /// frame.
    /// </summary>
    public virtual void SyncAllGoodsInfo()
    {
        StartCoroutine(syncAllGoodsInfoImp());
    }

    protected IEnumerator syncAllGoodsInfoImp()
    {
        // Needs PublishChannelHandler.Singleton to exist with its PayServerUrl set. The request is
        // a plain GET to /retrieveAllGoods.
        string postUrl = PublishChannelHandler.Singleton.PayServerUrl + "/retrieveAllGoods";
        print("" + postUrl);
        WWW www = new WWW(postUrl);
        yield return www;
        // Any transport error falls back to the built-in catalogue, so the game still gets a goods
        // list when the server cannot be reached.
        if (!string.IsNullOrEmpty(www.error))
        {
            parseGoodsInfo(mDefaultIapContent);
            print("Error: Failed to retrieve all orders");
        }
        else
        {
            print("Respose: Retrieve orders from server: " + www.text);
            parseGoodsInfo(www.text);
        }
    }

    /// <summary>
    /// Rebuilds mGoodsFromServer from text holding a "list" array of objects with Name, Price,
    /// Descrp and Ratio.
    /// </summary>
    protected void parseGoodsInfo(string content)
    {
        // The map is cleared before parsing. A parse error therefore leaves it empty or holding
        // only the entries read before the error, and onSuccessRetrieveGoods is then not called.
        mGoodsFromServer.Clear();
        try
        {
            var jsNode = JSONClass.Parse(content);
            foreach (var node in jsNode["list"].Childs)
            {
                string name = node["Name"];
                string price = node["Price"];
                string descrp = node["Descrp"];
                string ratio = node["Ratio"];
                var orderInfo = new ChannelOrderInfo();
                orderInfo.GoodsName = name;
                orderInfo.GoodsPrice = price;
                orderInfo.GoodsDescrp = descrp;
                orderInfo.Ratio = ratio;
                // Goods with the same Name overwrite each other, so the last one wins.
                mGoodsFromServer[name] = orderInfo;
            }
            // Runs only when the whole loop has finished without an exception.
            onSuccessRetrieveGoods();
        }
        catch (Exception ex)
        {
            print( ex.Message );
        }
        finally
        {
        }
        
    }
    
    public virtual void onSuccessRetrieveGoods()
    {
    }

    /// <summary>
    /// Uses whatever OauthCode holds at call time, so it must be set first. The base
    /// getAccessTokenImp waits one frame and does nothing.
    /// </summary>
    public virtual void StartGetAccessToken()
    {
        StartCoroutine(getAccessTokenImp(mOauthCode));
    }
    protected virtual IEnumerator getAccessTokenImp(string oauthCode)
    {
        yield return null;
    }

    public virtual void OpenURLFromUnity(string url)
    {

    }

    public virtual void Login()
    {
    }
    public virtual void Logout()
    {
    }
    public virtual void Pay(string productName)
    {
    }
    public virtual void SwitchAccount()
    {
    }

    public virtual void ParseSauthMessage(string message)
    {
    }
    public virtual void ParseOauthMessage(string message)
    {
    }
    public virtual void ProcessFailOauth(string failCode, ref CCChannelLoginStatus status, ref string descrp)
    {
    }

    public virtual void ProcessNativePayCallack(string callbackCode, ref CCChannelPayStatus status, ref string descrp)
    {
    }

    public virtual void HideFloatBtn()
    {
    }

    #region retrieve profile icon
    /// <summary>
    /// Fills guy.ProfileTex from a PNG cached at the document path under the player's ID. On a
    /// cache miss it downloads the icon, keeps the texture and writes it to that file for the next
    /// call. It runs as a coroutine, so ProfileTex is set some frames later.
    /// </summary>
    public IEnumerator RetrieveProfileIcon(CSSocialGuyInfo guy, int width = 64, int height = 64, bool withSize = true)
    {
        // With no icon URL it returns without touching ProfileTex.
        if (string.IsNullOrEmpty(guy.IconUrl))
        {
            yield break;
        }
        // The literal text "null" means there is no icon, so any earlier texture is cleared.
        if (guy.IconUrl == "null")
        {
            guy.ProfileTex = null;
            yield break;
        }
        // The cache file name depends only on ID, so a changed icon URL for the same ID still
        // loads the cached file.
        string fileName = guy.ID + ".png";
        string path = getDocumentPath(fileName);
        WWW localImage = new WWW("file://" + path);
        yield return localImage;
        // A load error, such as a missing file, sends control to the download branch. A file that
        // loads but yields no texture just clears ProfileTex.
        if (string.IsNullOrEmpty(localImage.error))
        {
            if (localImage.texture != null)
            {
                Texture2D tex = localImage.texture;
                guy.ProfileTex = tex;
            }
            else
            {
                guy.ProfileTex = null;
            }
        }
        else
        {
            // With withSize set, the URL gets a thumbnail query, which for the default sizes ends
            // in ?imageView&thumbnail=64y64.
            string urlWithSize = withSize ? (guy.IconUrl + "?imageView&thumbnail=" + width + "y" + height)
            : guy.IconUrl;
            WWW www = new WWW(urlWithSize);
            yield return www;
            // A failed download leaves ProfileTex as it was.
            if (www.error != null)
            {
                print("Error: " + www.error);
                yield break;
            }
            if (www.texture != null)
            {
                Texture2D tex = www.texture;
                guy.ProfileTex = tex;
                if (tex != null)
                {
                    // Re-encodes the downloaded texture as PNG for the cache. Only an IOException
                    // from the write is caught, and the texture is kept either way.
                    byte[] pngData = tex.EncodeToPNG();
                    try
                    {
                        File.WriteAllBytes(path, pngData);
                    }
                    catch (IOException e)
                    {
                        Debug.Log(" retrieve profile icon fail: " + e.Message);
                    }
                }
                else
                {
                    //  www texture is null
                    guy.ProfileTex = null;
                }


            }
            else
            {
                print("No Texture from WWW.Texture");
                guy.ProfileTex = null;
            }
        }
    }

    /// <summary>
    /// Builds the full cache path for a file name on each platform. Desktop editors and the OS X
    /// player use the working directory, iOS uses the app's Documents directory and Android uses
    /// persistent data.
    /// </summary>
    string getDocumentPath(string name)
    {
        string targetDir = null;

        string assetPath = Directory.GetCurrentDirectory();
        switch (Application.platform)
        {
            // desktop editor and player
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                targetDir = Path.Combine(assetPath, name);
                break;
                // apple
            case RuntimePlatform.IPhonePlayer:
                // When persistDataPath is set, it takes the place of Application.dataPath.
                // Example: for "/x/Game.app/Data", cutting five characters leaves "/x/Game.app",
                // and the cut at the last '/' then gives "/x/Documents/" plus the name.
                if (!string.IsNullOrEmpty(persistDataPath))
                {
                    targetDir = persistDataPath.Substring(0, persistDataPath.Length - 5); // -5 is for cutting off "Start_Data"
                }
                else
                {
                    // -5 is for stripping out the "Start_data"
                    targetDir = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
                }
                // Need to attach extra part for getting the document path because the format has to conform to iphone "Documents" directory.
                targetDir = targetDir.Substring(0, targetDir.LastIndexOf('/')) + "/Documents/" + name;
                break;
                // android
            case RuntimePlatform.Android:
                if (!string.IsNullOrEmpty(persistDataPath))
                {
                    targetDir = Path.Combine(persistDataPath, name);
                }
                else
                {
                    targetDir = Path.Combine(Application.persistentDataPath, name);
                }
                break;
            // Windows players and every other platform not listed get an empty string.
            default:
                return string.Empty;
        }
        return targetDir;
    }
    #endregion
    #endregion

    #region properties

    public CSSocialGuyInfo PlayerInfo { get { return mPlayerInfo; } }
    public string AppID { get { return mAppID; } }
    public string AppKey { get { return mAppKey; } }
    public string AppSecret { get { return mAppSecret; } }
    public string AccessToken { get { return mAccessToken; } }
    public string RefreshToken { get { return mRefreshToken; } set { mRefreshToken = value; } }
    public string OauthCode { get { return mOauthCode; } set { mOauthCode = value; } }
    public PublishChannelTypes ChannelType { get { return mChannelType; } set { mChannelType = value; } }
    public ChannelOrderInfo CurrentOrder { get { return mCurrentOrder; } set { mCurrentOrder = value; } }

    public string SN { get { return mSN; } set {mSN = value; } }
    public string AID { get { return mAID; } set { mAID = value; } }
    public string GasUserName { get { return mGasUserName; } set { mGasUserName = value; } }
    public bool IsInLoginProgress { get { return mIsInLoginProgress; } set { mIsInLoginProgress = value; } }

    #endregion 
    #region helper functions
	/// <summary>
	/// Gives the channel's string identifier. Types without a case, Channel_Meizu among them, give
	/// an empty string.
	/// </summary>
	public string ChannelName {
		get {
			switch (mChannelType) {
			case PublishChannelTypes.Channel_Appstore: return "app_store";
			case PublishChannelTypes.Channel_Zenvalor: return "zenvalor";
			case PublishChannelTypes.Channel_91: return "91_assistant";
			case PublishChannelTypes.Channel_Tongbutui: return "tongbutui";
			case PublishChannelTypes.Channel_PP: return "25pp";
			case PublishChannelTypes.Channel_Kuaiyong: return "kuaiyong";
			case PublishChannelTypes.Channel_UC: return "uc_platform";
			case PublishChannelTypes.Channel_Dangle: return "dangle";
			case PublishChannelTypes.Channel_Duoku: return "duoku";
			case PublishChannelTypes.Channel_Wandoujia: return "wandoujia";
			case PublishChannelTypes.Channel_Xiaomi: return "xiaomi_app";
			case PublishChannelTypes.Channel_360: return "360_assistant";
			case PublishChannelTypes.Channel_Yixin: return "yixin";
            case PublishChannelTypes.Channel_Oppo: return "oppo";
            case PublishChannelTypes.Channel_Egame: return "play";
            case PublishChannelTypes.Channel_Lenovo: return "lenovo_open";
            case PublishChannelTypes.Channel_Vivo: return "nearme_vivo";
            case PublishChannelTypes.Channel_Huawei: return "huawei";
			default: return string.Empty;
			}
		}
	}
    /// <summary>
    /// Numeric channel codes. An unlisted channel gives 100, the same code as Channel_Zenvalor.
    /// </summary>
    public int ChannelCode
    {
        get
        {
            switch (mChannelType) 
			{
			case PublishChannelTypes.Channel_Appstore: return 2;
			case PublishChannelTypes.Channel_Zenvalor: return 100;
			case PublishChannelTypes.Channel_91: return 5;
			case PublishChannelTypes.Channel_Tongbutui: return 12;
			case PublishChannelTypes.Channel_PP: return 13;
			case PublishChannelTypes.Channel_Kuaiyong: return 14;
			case PublishChannelTypes.Channel_UC: return 7;
			case PublishChannelTypes.Channel_Dangle: return 11;
			case PublishChannelTypes.Channel_Duoku: return 6;
			case PublishChannelTypes.Channel_Wandoujia: return 9;
			case PublishChannelTypes.Channel_Xiaomi: return 8;
			case PublishChannelTypes.Channel_360: return 4;
			case PublishChannelTypes.Channel_Yixin: return 1;
            case PublishChannelTypes.Channel_Oppo: return 10;
            case PublishChannelTypes.Channel_Egame: return 3;
            case PublishChannelTypes.Channel_Lenovo: return 19;
            case PublishChannelTypes.Channel_Huawei: return 20;
            case PublishChannelTypes.Channel_Vivo: return 21;
            case PublishChannelTypes.Channel_Meizu: return 22;
			default: return 100;
			}
        }
    }
    
    /// <summary>
    /// Gives the account name for the channel: the GAS user name with a channel-specific suffix,
    /// unless the name already contains '@'.
    /// </summary>
    public string UserNameWithAddOn
    {
        get
        {
            if (string.IsNullOrEmpty(mGasUserName))
            {
                // An empty or null name is reset to "0" in the field itself, so reading this
                // property can change GasUserName.
                mGasUserName = "0";
            }
                // Example: "12345" on Channel_Oppo gains the oppo suffix, while a name already
                // holding '@' is returned unchanged.
                bool hasMarker = mGasUserName.Contains("@");
            switch (mChannelType) 
			{
			// App Store names never get a suffix.
			case PublishChannelTypes.Channel_Appstore: return mGasUserName;
			case PublishChannelTypes.Channel_Zenvalor: return hasMarker ? mGasUserName : (mGasUserName + "@ad.zenvalor.win.accounts.example");
			case PublishChannelTypes.Channel_91: return hasMarker ? mGasUserName :(mGasUserName + "@ad.91_assistant.win.accounts.example");
			case PublishChannelTypes.Channel_Tongbutui: return hasMarker ? mGasUserName : (mGasUserName + "@pb.tongbutui.win.accounts.example");
			case PublishChannelTypes.Channel_PP: return hasMarker ? mGasUserName : (mGasUserName + "@ad.zenvalor.win.accounts.example");
			case PublishChannelTypes.Channel_Kuaiyong: return hasMarker ? mGasUserName : (mGasUserName + "@pb.kuaiyong.win.accounts.example");
			case PublishChannelTypes.Channel_UC: return hasMarker ? mGasUserName : (mGasUserName + "@ad.uc_platform.win.accounts.example");
			case PublishChannelTypes.Channel_Dangle: return hasMarker ? mGasUserName :(mGasUserName + "@ad.dangle.win.accounts.example");
			case PublishChannelTypes.Channel_Duoku: return hasMarker ? mGasUserName : (mGasUserName + "@ad.duoku.win.accounts.example");
			case PublishChannelTypes.Channel_Wandoujia: return hasMarker ? mGasUserName : (mGasUserName + "@ad.wandoujia.win.accounts.example");
			case PublishChannelTypes.Channel_Xiaomi: return hasMarker ? mGasUserName : (mGasUserName + "@ad.xiaomi_app.win.accounts.example");
			case PublishChannelTypes.Channel_360: return hasMarker ? mGasUserName : (mGasUserName + "@ad.360_assistant.win.accounts.example");
            case PublishChannelTypes.Channel_Oppo: return hasMarker ? mGasUserName : (mGasUserName + "@ad.oppo.win.accounts.example");
            case PublishChannelTypes.Channel_Egame: return hasMarker ? mGasUserName : (mGasUserName + "@ad.play.win.accounts.example");
            case PublishChannelTypes.Channel_Vivo: return hasMarker ? mGasUserName : (mGasUserName + "@ad.nearme_vivo.win.accounts.example");
            case PublishChannelTypes.Channel_Huawei: return hasMarker ? mGasUserName : (mGasUserName + "@ad.huawei.win.accounts.example");
            case PublishChannelTypes.Channel_Lenovo: return hasMarker ? mGasUserName : (mGasUserName + "@ad.lenovo_open.win.accounts.example");
			case PublishChannelTypes.Channel_Yixin: return hasMarker ? mGasUserName : (mGasUserName + "@ad.yixin.win.accounts.example");
			// Channels without a case, such as Channel_Meizu, use the player info ID instead of
			// the GAS user name.
			default: return mPlayerInfo.ID;
			}
        }
    }
    #region base64

    /// <summary>
    /// Decodes Base64 and reads the bytes as UTF-8. Input that is not valid Base64 is returned as
    /// it is, and either way the result goes through cleanString. Example: "YWJj" gives "abc".
    /// </summary>
    public static string DecodeBase64(string code)
    {
        string decodedStr = string.Empty;
        try
        {
            byte[] bytes = Convert.FromBase64String(code);
            decodedStr = Encoding.UTF8.GetString(bytes);
        }
        catch
        {
            decodedStr = code;
        }
        return cleanString(decodedStr);
    }
    /// <summary>
    /// Turns the text into UTF-8 bytes and then into standard Base64. DecodeBase64 reverses this
    /// for text without CR or LF.
    /// </summary>
    public static string EncodeToBase64(string src)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(src);
        return Convert.ToBase64String(bytes);
    }
    /// <summary>
    /// Replaces each CR and LF with a NUL character, so the string length stays the same.
    /// </summary>
    private static string cleanString(string newStr)
    {
        var replaced = newStr.Replace('\r', '\0');
        return replaced.Replace('\n', '\0');
    }
    #endregion
    #endregion
}
