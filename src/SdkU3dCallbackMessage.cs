/*
 * Receives SDK callbacks from native code as a JSON string, reads callbackType, code and data, and
 * routes each type to a private handler. Login results go to the channel object, or, for the 360
 * channel, to PublishChannelHandler's auth-code methods. Logout goes to PublishChannelHandler,
 * order checks are parsed again and forwarded to the channel's pay-status check, and the remaining
 * types are only logged. OtherChannel must be set before a login or order callback arrives,
 * because those handlers read it.
 */
using UnityEngine;
using SimpleJSON;

public class SdkU3dCallbackMessage : MonoBehaviour {

    protected ChannelOther mOtherChannel;

    private static System.Collections.Generic.Dictionary<string, int> ds;

    /// <summary>
    /// native调用 u3d脚本 的方法入口
    /// 解析jsonstr会检测, 出错的可能很大, 用的时候记得 try-catch 哈
    /// </summary>
    public void OnSdkMsgCallback(string jsonstr) {
        print("UCCallbackMessage - OnUCGameSdkCallback message: jsonstr=" + jsonstr);
        JSONNode _json = JSONNode.Parse(jsonstr);
        string _callbackType = _json["callbackType"].Value;
        int _code = _json["code"].AsInt;
        string _data = _json["data"].Value;
        // Matching is case-sensitive: onLogoutDone starts with a lowercase letter while the other
        // types start uppercase. An unknown type is ignored.
        switch (_callbackType) {
            case "OnFinishInit":
                this.OnFinishInit(_code, _data);
                break;
            case "OnLoginDone":
                this.OnLoginDone(_code, _data);
                break;
            case "onLogoutDone":
                this.OnLogoutDone(_code, _data);
                break;
            case "OnLeaveSdk":
                this.OnLeaveSdk(_code, _data);
                break;
            case "OnOrderCheck":
                // This handler receives the data node serialized back to JSON rather than its
                // Value, because it reads orderId and orderStatus out of it as an object.
                this.OnOrderCheck(_code, _json["data"].ToString());
                break;
            case "OnContinue":
                this.OnContinue(_code, _data);
                break;
            case "OnExitView":
                this.OnExitView(_code, _data);
                break;
            default:
                break;
        }
    }

    private void OnLoginDone(int code, string msg) {        
        string uid = mOtherChannel.getPropStr("UIN");
        string session = mOtherChannel.getPropStr("SESSION");
        
        print(string.Format("UCCallbackMessage - OnLoginDone: code={0}, msg={1}", code, msg));
        // The session is printed only when it is null or empty; any real session shows as ***.
        print(string.Format("uid={0}, session={1}", uid, string.IsNullOrEmpty(session) ? session : "***"));        
        // Resets the VivoReloggin preference to 0 if it is set, whatever the channel.
        if (PlayerPrefs.GetInt("VivoReloggin", 0) == 1) {
            PlayerPrefs.SetInt("VivoReloggin", 0);
        }

        // On the 360 channel the session is used as an auth code. An empty session or one equal to
        // not_login is reported as a failure with code -1.
        if (mOtherChannel.ChannelType == PublishChannelTypes.Channel_360) {
            if (string.IsNullOrEmpty(session) || session == "not_login") {
                PublishChannelHandler.Singleton.HandleFailedOauthCode("-1");
            } else {
                PublishChannelHandler.Singleton.OnGetAuthCode(session);
            }
        } else {
            // Every other channel receives the raw uid and session.
            mOtherChannel.SetLoginInfo(uid, session);
        }
    }

    private void OnLogoutDone(int code, string msg) {
        print(string.Format("UCCallbackMessage - OnLogoutDone: code={0}, msg={1}", code, msg));
        PublishChannelHandler.Singleton.FireSdkLogoutOver();
    }

    private void OnLeaveSdk(int code, string msg) {
        print(string.Format("UCCallbackMessage - OnLeaveSdk: code={0}, msg={1}", code, msg));
    }

    private void OnFinishInit(int code, string msg) {
        print(string.Format("UCCallbackMessage - OnFinishInit: code={0}, msg={1}", code, msg));
    }

    private void OnContinue(int code, string msg) {
        print(string.Format("UCCallbackMessage - OnContinue: code={0}, msg={1}", code, msg));
    }

    private void OnExitView(int code, string msg) {
        print(string.Format("UCCallbackMessage - OnExitView: code={0}, msg={1}", code, msg));
    }

    private void OnOrderCheck(int code, string jsonOrder) {
        print("jsonOrder: " + jsonOrder);
        JSONNode _jsonOrder = JSONNode.Parse(jsonOrder);
        string orderIdVal = _jsonOrder["orderId"].Value;
        string orderStatus = _jsonOrder["orderStatus"].Value;
        print("orderIdVal: " + orderIdVal);
        print("orderStatus: " + orderStatus);
        print(string.Format("UCCallbackMessage - OnOrderCheck: code={0} order={1} status={2}", code, orderIdVal, orderStatus));
        // The arguments go in this order: status first, then the order id.
        mOtherChannel.CheckPayStatus(orderStatus, orderIdVal);
    }

    public ChannelOther OtherChannel
    {
        get { return this.mOtherChannel; }
        set { this.mOtherChannel = value; }
    }
}
