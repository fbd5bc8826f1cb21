/*
 * Connects the game to one publishing channel's native plugin. Init stores the app credentials and
 * the static keys under which tokens are saved. Pay and SwitchAccount hand straight off to the
 * plugin instance. doTrade asks the pay server for an order before the plugin starts payment; it
 * fills mCurrentOrder on success and clears it on any network or server error.
 */
using UnityEngine;
using System.Collections;

public class Channel360 : IChannel {

	

    public Channel360()
    {

    }

    public override void Init()
    {
        mAppID = "YOUR_360_APP_ID";
        mAppKey = "YOUR_360_APP_KEY";
		mAppSecret = "YOUR_360_APP_SECRET";

        // These keys are static members of IChannel, so the values set here apply to any code that
        // reads them afterwards.
        IChannel.AccessTokenKey = "AcessToken360"; 
        IChannel.RefreshTokenKey = "RefreshToken360"; 
    }
		
	public override void Pay(string productName)
	{
                // Passes fifteen positional arguments to the plugin's Pay method. The last is a
                // random int from 40000 to 59999, because Random.Range with int bounds excludes
                // the maximum.
                PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("Pay", new object[]{
            1, mAccessToken, mPlayerInfo.ID,
            "1","1", "????????????","555","dasda","???????????????2",mPlayerInfo.Name,mPlayerInfo.Name,
            mPlayerInfo.ID,"Null","Null",Random.Range(40000,60000).ToString()
        });
		
	}
    IEnumerator doTrade(string productID)
    {
        // The order request goes to the pay server's tradeRequest endpoint as a GET query carrying
        // the token, product, player, channel and platform fields.
        string postUrl = PublishChannelHandler.Singleton.PayServerUrl + "/tradeRequest?";
		postUrl += "accessToken=" + mAccessToken;
		postUrl += "&goodsname=" + productID;
		postUrl += "&playerID=" + mPlayerInfo.ID;
		postUrl += "&channel=" + ChannelName;
		postUrl += "&platform=" + PublishChannelHandler.Singleton.PlatfromName;
		postUrl += "&unum=0";
		postUrl += "&aid=" + mAID;
		postUrl += "&userip=255.255.255.255";
		postUrl += "&devname=htc";
		postUrl += "&goodscount=1";
		postUrl += "&username=" + UserNameWithAddOn;

        WWW webRequest = new WWW(postUrl);

        yield return webRequest;

        // A transport error ends the coroutine with a network-error event and clears mCurrentOrder
        // so another order can be started.
        if (!string.IsNullOrEmpty(webRequest.error))
        {
            print("Error: " + webRequest.error);

            PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "网络异常，无法连接到支付服务器.");

            mCurrentOrder = null;

            yield break;
        }

        SimpleJSON.JSONNode resultNode = SimpleJSON.JSON.Parse(webRequest.text);
        string resultCode = (string)resultNode["result"];

        // Any result other than the string "0" is treated as a failed order.
        if (resultCode != "0")//return error code
        {
            PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "网络异常，解析订单失败.");
			
			mCurrentOrder = null;
        }
        else
        {
            string serialID = (string)resultNode["trade_serialid"];
            string tradeID = (string)resultNode["trade_id"];
			string payUrl = (string)resultNode["pay_url"];
            // A fresh order replaces mCurrentOrder, marked as paying and carrying the server's
            // serial and trade IDs; the plugin then receives the serial ID and pay URL.
            mCurrentOrder = new ChannelOrderInfo();
           
            mCurrentOrder.TradingState = TradingState.Trading_Paying;
            mCurrentOrder.SerialID = serialID;
            mCurrentOrder.OrderGUID = tradeID;

            print("StartTrading...");
            PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("StartTrading", new object[]{serialID, payUrl});
        }
    }
	
	public override void SwitchAccount ()
	{
			 PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("Login", new object[]{});
	}
}
