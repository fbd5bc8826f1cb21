using UnityEngine;

/// <summary>
/// Holds the three central objects. GlobalData is created on first use, so it can be set up before
/// InitHolder runs, and again after StartYixinLogin destroyed it.
/// </summary>
public class PublicHolder
{
	public enum APIErrorCode
	{
		Success = 0,
	}

	public enum NetworkErrorCode01
	{
		BalanceNotEnough_C = 1,
	}

	private static PublicHolder mInstance;
	private CSGlobalData mGlobalData;

	public CSNetWorkCallBack NetworkCallback;
	public PublishChannelHandler PublishChannelHanderer;
	public bool mIsLoggin;
	public bool IsReLoggin;

	public static PublicHolder Instance
	{
		get
		{
			if (mInstance == null)
				mInstance = new PublicHolder();
			return mInstance;
		}
	}

	public CSGlobalData GlobalData
	{
		get
		{
			if (mGlobalData == null)
			{
				GameObject go = new GameObject("GlobalData");
				Object.DontDestroyOnLoad(go);
				mGlobalData = go.AddComponent<CSGlobalData>();
			}
			return mGlobalData;
		}
	}

	/// <summary>
	/// Creates the client, the reply queue (on the GlobalData object, so it goes with it) and the
	/// channel handler, each only when it does not exist yet.
	/// </summary>
	public void InitHolder()
	{
		if (GlobalData.client == null)
			GlobalData.client = new ClientProvider.GameClient();
		if (NetworkCallback == null)
			NetworkCallback = GlobalData.gameObject.AddComponent<CSNetWorkCallBack>();
		NetworkCallback.InitAllMembers();
		GlobalData.client.ReplySink = NetworkCallback.CallbackFromServer;

		if (PublishChannelHanderer == null)
		{
			PublishChannelHanderer = new GameObject("PublishChannelHandler").AddComponent<PublishChannelHandler>();
			PublishChannelHanderer.InitChannel();
		}
	}

	/// <summary>
	/// Opens the game's page in the store app.
	/// </summary>
	public static void rateApp()
	{
		string package = Instance.PublishChannelHanderer.AnrdoidPlguinInstance.Call<string>("getPackageName");
		Application.OpenURL("market://details?id=" + package);
	}
}
