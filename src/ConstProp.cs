/// <summary>
/// Gathers fixed names and codes with no logic of its own. Most string constants are keys, many
/// equal to their own names, while UID maps to "UIN" and FULL_UID to "FULL_UIN". Integer codes come
/// in groups: the screen orientation codes 1, 2 and 4 are powers of two, login states run 0 to 2,
/// listener callback targets and engines each run 0 to 2, and the S_ status codes run 0 to 7. The
/// ORDER_ keys are camel-case field names, and the CALLBACKTYPE_ constants hold callback names.
/// C_MAX_PRICE is a float set to 10000.
/// </summary>
public class ConstProp
{
	// 针对SDK使用的属性名
	public const string SDK_NAME	  = "SDK_NAME";
	public const string APP_NAME	  = "APP_NAME";
	public const string APPID		  = "APPID";
	public const string APP_KEY		  = "APP_KEY";
	public const string CPID		  = "CPID";
    public const string SERVER_ID     = "SERVER_ID";


	public const string SCR_ORIENTATION = "SCR_ORIENTATION";
	public const int E_SO_PORTRAIT      = 1;
	public const int E_SO_LANDSCAPE     = 2;
	public const int E_SO_AUTO          = 4;

    public const string PAY_CB_URL = "PAY_CB_URL";

	public const string LOGIN_STAT	= "LOGIN_STAT";
	public const int E_LS_NOT_LOGIN = 0;
	public const int E_LS_LOGIN_OK	= 1;
	public const int E_LS_NEED_GS_CONFIRM = 2;
	
	public const string S_NOT_LOGIN_SESSION = "not_login";
	public const string INVALID_DEVICE_ID = "unknown_device";
	public const float C_MAX_PRICE = 10000;
	
	public const string ALLOW_CONTINUE_PAY = "ALLOW_CONTINUE_PAY";
	
	// 通用属性名
	public const string INVALID_UID = "";
	public const string PSEUDO_UID	= "0";
	public const string UID			= "UIN";
	public const string FULL_UID	= "FULL_UIN";
	public const string GAME_UID    = "GAME_UID";
	public const string GAME_NAME   = "GAME_NAME";
	public const string DEVICE_ID	= "DEVICE_ID";
	public const string RSA_PUBLIC	= "RSA_PUBLIC";
	public const string RSA_PRIVATE = "RSA_PRIVATE";
	public const string USR_NAME	= "USR_NAME";
	public const string SESSION		= "SESSION";
	
	public const string LOGIN_CALLER_THREAD = "LOGIN_CALLER_THREAD";
	public const string LEAVE_SDK_CALLER_THREAD = "LOGIN_CALLER_THREAD";
	public const string LOGOUT_CALLER_THREAD = "LOGOUT_CALLER_THREAD";
	public const string ORDER_CALLER_THREAD = "ORDER_CALLER_THREAD";
	public const int LISTENER_CB_CALLER = 0;
	public const int LISTENER_CB_UI = 1;
	public const int LISTENER_CB_GL = 2;
	
	public const string MODE_HAS_LOGOUT = "MODE_HAS_LOGOUT";
	public const string MODE_HAS_MANAGER = "MODE_HAS_MANAGER";
	public const string MODE_NEED_UNITED_LOGIN = "MODE_NEED_UNITED_LOGIN";
	
	public const string GAME_ENGINE= "GAME_ENGINE";
	public const int ENGINE_COCOS		= 0;
	public const int ENGINE_UNITY3D		= 1;
	public const int ENGINE_NEOX		= 2;
	
	public const int S_PREPARING = 0;
	public const int S_SDK_CHECKING = 1;
	public const int S_SDK_CHECK_OK = 2;
	public const int S_SDK_CHECK_ERR = 3;
	public const int S_GS_CHECKING = 4;
	public const int S_GS_CHECK_OK = 5;
	public const int S_GS_CHECK_ERR = 6;
	public const int S_WRONG_PRODUCT_ID = 7;
	
	//订单属性名
	public const string ORDER_ID			 = "orderId";
	public const string ORDER_SDK_ID 		 = "sdkOrderId";
	public const string ORDER_PRODUCT_ID	 = "productId";
	public const string ORDER_PRODUCT_PRICE  = "productCurrentPrice";
	public const string ORDER_PRODUCT_COUNT  = "productCount";
	public const string ORDER_DESC			 = "orderDesc";
	public const string ORDER_STATUS		 = "orderStatus";
	public const string ORDER_ERR_REASON	 = "orderErrReason";
	public const string ORDER_ETC			 = "orderEtc";
	
	//Notify KEYWORD
	public const string CALLBACKTYPE_OnFinishInit = "OnFinishInit";
	public const string CALLBACKTYPE_OnLoginDone = "OnLoginDone";
	public const string CALLBACKTYPE_OnLogoutDone = "onLogoutDone";
	public const string CALLBACKTYPE_OnLeaveSdk = "OnLeaveSdk";
	public const string CALLBACKTYPE_OnOrderCheck = "OnOrderCheck";
	public const string CALLBACKTYPE_OnContinue = "OnContinue";
	public const string CALLBACKTYPE_OnExitView = "OnExitView";
}
