/*
 * Drives a loading and login screen. At start it connects to a server and asks for server info;
 * depending on the reply it shows a maintenance notice, a clickable list of servers fetched over
 * HTTP, or a version check that may demand an update. Once a server is settled it unlocks the
 * guest and channel login buttons. A chosen login sets identity fields on PublicHolder's
 * GlobalData and starts a server login, and the "Game" scene then loads in the background,
 * activating only after a competition status reply arrives. Network and channel callbacks mostly
 * only set flags such as isCheckDialogType and isOurServerOK, and Update acts on them.
 */
using UnityEngine; 
#pragma warning disable 219

using System.Collections;
using System.Collections.Generic;

using ClientProvider;
using DataFormat;

public class CSLoading : MonoBehaviour {
    /// <summary>
    /// One server entry parsed from a line of the server list; the first (_tag) argument is
    /// accepted but not stored, and a port that fails to parse becomes 0.
    /// </summary>
    public class ServerUnit {
        private string mServerName;
        private string mServerID;
        private int mServerPort;
        private string mPayID;
        private int mPayPort;

        public ServerUnit(string _tag, string _name, string _serverId, string _serverPort, string _payId, string _payPort) {
            mServerName = _name;
            mServerID = _serverId;
            int port = 0;
            if (!int.TryParse(_serverPort, out port))
                port = 0;
            mServerPort = port;
            mPayID = _payId;
            port = 0;
            if (!int.TryParse(_payPort, out port))
                port = 0;
            mPayPort = port;
        }

        public string ServerName {
            get { return mServerName; }
        }

        public string ServerID {
            get { return mServerID; }
        }

        public int ServerPort {
            get { return mServerPort; }
        }

        public string PayID {
            get { return mPayID; }
        }

        public int PayPort {
            get { return mPayPort; }
        }
    }

    /// <summary>
    /// Assigned in Start; public and static so other classes can reach this component.
    /// </summary>
    public static CSLoading Instance = null;

    private AsyncOperation async;
    public GameObject progressHint;
    public GameObject theBG;
    #region
    private int progress;
    private bool isLoadingGameScene = false;
    private bool isLoadOnce = false;
    private TouchScreenKeyboard keyBoard;
    public Transform TrProgress = null;
    public Transform TrDart = null;
    public SpriteText STTips = null;
    public SpriteText STLoading = null;
    public Transform TrDialog = null;
    public Transform[] TrTypeOfDialog = null;
    public Transform TrInitingGame = null;
    public Transform TrBtnYixin = null;
    public Transform TrBtnGuest = null;
    public Transform TrBtnOtherChannel = null;
    public Transform TrLoadingHint = null;
    public SpriteText STLoadingState = null;
    public Transform TrStarAnimation = null;
    private bool isBtnNotWork = false;
    private bool hasLogined = false;
    public Transform TrNameSure = null;
    public Transform TrNameCancel = null;
    public SpriteText STUserName = null;
    private bool isKeyBoard = false;
    private int iCurrentTip = 0;
    public SpriteText STSystemMaintenance = null;
    private DialogType theDialogType;
    private bool isCheckDialogType = false;
    public string NewVerUrl = string.Empty;
    public GameObject ObjQuickLoading = null;
    public SpriteText STFreezeReason = null;
    public SpriteText STUnFreezeTime = null;
    public Transform TrForceUpdate = null;
    public Transform TrLaterUpdate = null;
    public Transform TrGameCenter = null;
    public Transform TrFrozenAccount = null;
    public Transform TrServerBtns = null;
    public GameObject ServerBtn = null;
    /// <summary>
    /// Filled by GetServerList; each server button is named with its index here, which
    /// ClickSelectServer parses back.
    /// </summary>
    public List<ServerUnit> theServerUnits = null;
    /// <summary>
    /// Loading tips shown in rotation by ChangeTipsContents; the index wraps at the array length.
    /// </summary>
    private string[] StrTips = new string[] {
        "每日竞赛的组别越高，获得的奖励越多！",
        "每天上线喂龙可以获得很多奖励哦！",
        "给死鬼配个烈焰刀！发动鬼火技能超简单！",
        "你造吗？砍杀忍者可以获得忍币哦！",
        "可以用好友的角色接力闯关，是免费的哦！",
        "要留意邮件哦！不然会错过好礼的！",
        "每个角色都能搭配一件武器！",
        "武器等级越高，击杀怪物的得分越多！",
        "人物等级越高，越容易摆脱燃烧的绳子。",
        "点击邀请好友按钮可以查看自己的ID",
        "任务活动界面可以查看每日活动啦！"
    };
    protected UniWebView _webView;
    /// <summary>
    /// True while a login is still at its channel step; false once Update should start the server
    /// login.
    /// </summary>
    private bool isPreLogin = true; 
    /// <summary>
    /// Set when a server is chosen or the version check passes; Update consumes it once to call
    /// OnCheckAccessToken.
    /// </summary>
    private bool isOurServerOK = false;
    public int FirstVer;
    public int SecondVer;
    public int ThirdVer;
    private string UnFreezeTime;
    private int iLoadingDotNum;
    /// <summary>
    /// Set by OnLoadGameFromServerCompleted; loadScene holds scene activation until it is true.
    /// </summary>
    private bool mIsReady;
    /// <summary>
    /// Seconds spent waiting for the channel login, compared against maxRequestYixinTime (5 s) in
    /// Update and reset by ShowDialog.
    /// </summary>
    private float RequestTime;
    private bool isClickLoginBtn;
    private bool isClickYixin;
    private float maxRequestYixinTime = 5f;
    private bool isYixinLogin = true;
    #endregion
	/// <summary>
	/// Chosen in the version check: false when only the third version number is behind, so the
	/// dialog offers a later update instead of a forced one.
	/// </summary>
	private bool mIsForceUpdate = true;
	
	private void Start() {
		Instance = this;
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		// Letterboxes a 4:3 screen, e.g. 1024x768 gives 1.333..., into a band from 13% to 87% of
		// the height.
		if (screenWidth / screenHeight > 1.33f && screenWidth / screenHeight < 1.34f) {
			camera.rect = new Rect(0f, 0.13f, 1f, 0.74f);
		}
		isLoadingGameScene = false;
		isLoadOnce = false;
		isKeyBoard = false;
		Application.targetFrameRate = 60;
		// ReadyToWork runs 0.1 s later, after Start has returned; the loading hint is swapped for
		// the star animation after 3 s.
		Invoke("ReadyToWork", 0.1f);
		Invoke("DeactiveLoadingHint", 3.0f);
		// Builds a dotted version string, e.g. 1, 2 and 3 give "1.2.3".
		PublicHolder.Instance.GlobalData.Version = FirstVer.ToString() + "." + SecondVer.ToString() + "." + ThirdVer.ToString();
		hasLogined = false;
	}
		
	/// <summary>
	/// Initializes PublicHolder, shows the login buttons and starts the server connection via
	/// EnableServer. Each handler is removed before being added so that calling this again does not
	/// subscribe it twice.
	/// </summary>
	public void ReadyToWork() {
		PublicHolder.Instance.InitHolder();

		ShowTwoLoginBtns();

		PublicHolder.Instance.PublishChannelHanderer.EventOnLoginProgressCallBack -= Singleton_EventOnLoginProgressCallBack;
		PublicHolder.Instance.PublishChannelHanderer.EventOnLoginProgressCallBack += Singleton_EventOnLoginProgressCallBack;

		PublicHolder.Instance.GlobalData.TransferGuestPropertyEvent -= OnTransferGuestProperty;
		PublicHolder.Instance.GlobalData.TransferGuestPropertyEvent += OnTransferGuestProperty;

		PublicHolder.Instance.GlobalData.FrozenAccountEvent -= OnFrozenAccountEvent;
		PublicHolder.Instance.GlobalData.FrozenAccountEvent += OnFrozenAccountEvent;

		PublicHolder.Instance.GlobalData.NotNetEvent -= OnNotNetEvent;
		PublicHolder.Instance.GlobalData.NotNetEvent += OnNotNetEvent;

		PublicHolder.Instance.GlobalData.CoverYixinAccount -= OnCoverYixinAccount;
		PublicHolder.Instance.GlobalData.CoverYixinAccount += OnCoverYixinAccount;
		
		EnableServer();
	}

	/// <summary>
	/// Downloads a server list as text with one server per line and space-separated fields; lines
	/// with fewer than six fields are skipped. A download error, empty text or no valid line each
	/// lead to the no-network dialog; otherwise one button per server is created.
	/// </summary>
	private IEnumerator GetServerList(string _address) {
		WWW www = new WWW(_address);
		yield return www;
		if (www.error != null) {
			print("Error: " + www.error.ToString());
			ShowNotNetBeforeMaintenance();
			yield break;
		} else if (!string.IsNullOrEmpty(www.text)) {
			if (theServerUnits == null)
				theServerUnits = new List<ServerUnit>();
			else
				theServerUnits.Clear();
			string[] lines = www.text.Split(new char[] { '\n' });
			foreach (string line in lines) {
				string[] paramStrs = line.Split(new char[] { ' ' });
				if (paramStrs.Length >= 6)
					theServerUnits.Add(new ServerUnit(paramStrs[0], paramStrs[1], paramStrs[2], paramStrs[3], paramStrs[4], paramStrs[5]));
			}
			if (theServerUnits.Count > 0) {
				TrServerBtns.gameObject.SetActive(true);
				for (int obj = 0; obj < theServerUnits.Count; obj++) {
					GameObject newObj = Instantiate(ServerBtn) as GameObject;
					newObj.transform.parent = TrServerBtns;
					// Buttons sit in a row 80 units apart: index 0 at x -170, 1 at -90, 2 at -10.
					newObj.transform.localPosition = new Vector3(-170 + obj * 80, 100, 15);
					// The index as the name is how ClickSelectServer maps a tapped button back to
					// theServerUnits.
					newObj.name = obj.ToString();
					newObj.GetComponent<UIButton>().SetInputDelegate(ClickSelectServer);
					newObj.GetComponent<CSServerBtn>().STServerBtnName.Text = theServerUnits[obj].ServerName;
				}
			} else {
				ShowNotNetBeforeMaintenance();
			}
		} else {
			ShowNotNetBeforeMaintenance();
		}
	}
			
	/// <summary>
	/// On tap, reads the server index from the collider's name; a name that is not a number becomes
	/// 0, and an out-of-range index is ignored.
	/// </summary>
	private void ClickSelectServer(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			int theServerTag = 0;
			if (!int.TryParse(ptr.hitInfo.collider.name, out theServerTag))
				theServerTag = 0;
			if (theServerTag >= 0 && theServerTag < theServerUnits.Count) {
				ServerUnit theServerInfo = theServerUnits[theServerTag];
				PublicHolder.Instance.GlobalData.mySpecialIp = theServerInfo.ServerID;
				PublicHolder.Instance.GlobalData.mySpecialPort = theServerInfo.ServerPort;
				PublicHolder.Instance.GlobalData.mySpecialPayUrl = "http://" + theServerInfo.PayID + ":" + theServerInfo.PayPort.ToString();
				PublicHolder.Instance.GlobalData.theServerType = ServerType.SpecialServer;
				PublicHolder.Instance.GlobalData.UpdateServerInfo();
				PublicHolder.Instance.PublishChannelHanderer.RetriveAllGoods();
				TrServerBtns.gameObject.SetActive(false);
				// Update picks this up on the next frame and starts the access token check.
				isOurServerOK = true;
				PublicHolder.Instance.GlobalData.isShowGiftBox = true;
				TrBtnGuest.gameObject.SetActive(true);
				TrBtnYixin.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Maps channel login results onto the screen: success moves on to the server login, network
	/// and clock errors open their dialogs, and cancel or failure restore the login buttons.
	/// </summary>
	private void Singleton_EventOnLoginProgressCallBack(CCChannelLoginStatus loginStatus, string descrp) {
		// UI Notification
		switch (loginStatus) {
			case CCChannelLoginStatus.Status_OK:			// 已经备好所有的注销和登陆所需要的,包括验证数据
				CheckYixinNameAndStart();
				break;
			case CCChannelLoginStatus.Status_ValidateFailFromGAS:		// 验证没经过GAS服务器验证
				SetLoadingStateToNormal();
				break;
			case CCChannelLoginStatus.Status_NetworkError:			// 客户端验证失败，网络错误
				theDialogType = DialogType.NotNetAfterMaintenance;
				ShowDialog();
				break;
			case CCChannelLoginStatus.Status_DateTimeWrong:			//  客户端验证失败，客户端的时间设置不对
				theDialogType = DialogType.YixinTimeNotCorrect;
				ShowDialog();
				break;
			case CCChannelLoginStatus.Status_AuthUserCancel:
			case CCChannelLoginStatus.Status_AuthUserDenied:
			case CCChannelLoginStatus.Status_Failed:			// 玩家授权退出
				ClickHideDialog();
				break;
			case CCChannelLoginStatus.Status_AppNotSupported:
			case CCChannelLoginStatus.Status_AppNotInstalled:
				// Only reacts when the channel button started the login; ClickGuestLogin sets
				// isClickYixin false, so this case then has no effect.
				if (isClickYixin) {
					Instantiate(ObjQuickLoading);
					SetLoadingStateToNormal();
				}
				break;
			case CCChannelLoginStatus.Status_WebAuthCancel:
				ClickHideDialog();
				break;
		}
	}
					
	/// <summary>
	/// Skips unsubscribing when PublicHolder has no channel handler.
	/// </summary>
	private void OnDestroy() {
		if (PublicHolder.Instance.PublishChannelHanderer == null)
			return;
		
		PublicHolder.Instance.PublishChannelHanderer.EventOnLoginProgressCallBack -= Singleton_EventOnLoginProgressCallBack;
		PublicHolder.Instance.GlobalData.TransferGuestPropertyEvent -= OnTransferGuestProperty;
		PublicHolder.Instance.GlobalData.FrozenAccountEvent -= OnFrozenAccountEvent;
		PublicHolder.Instance.GlobalData.NotNetEvent -= OnNotNetEvent;
	}
	
	private void DeactiveLoadingHint() {
		TrStarAnimation.gameObject.SetActive(true);
		TrLoadingHint.gameObject.SetActive(false);
	}
		
	/// <summary>
	/// Starts a connection to myServerIP and myServerPort, with OnConnectStatusChanged handling the
	/// result. ClickHideDialog reuses it to retry after the no-network or maintenance dialogs.
	/// </summary>
	private void EnableServer() {
		PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent -= OnConnectStatusChanged;
		PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent += OnConnectStatusChanged;
		PublicHolder.Instance.GlobalData.client.Enable(PublicHolder.Instance.GlobalData.myServerIP, PublicHolder.Instance.GlobalData.myServerPort);
	}

	private void OnConnectStatusChanged(bool isConnected) {
		// Unsubscribes first so only the first status change of this attempt is handled.
		PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent -= OnConnectStatusChanged;
		if (isConnected) {
			PublicHolder.Instance.NetworkCallback.Callback_GetServerInfo_Event -= OnGetServerInfo;
			PublicHolder.Instance.NetworkCallback.Callback_GetServerInfo_Event += OnGetServerInfo;
			PublicHolder.Instance.GlobalData.client.GetServerInfo(PublicHolder.Instance.GlobalData.GetAppChannel(), 1, PublicHolder.Instance.GlobalData.DeviceInfo, true);
		} else {
			theDialogType = DialogType.NotNetBeforeMaintenance;
			// Only a flag is set; Update shows the dialog on its next frame.
			isCheckDialogType = true;
		}
	}
			
	/// <summary>
	/// Reads the first row of the reply. Column 0 selects the mode: 1 is maintenance with the
	/// message in column 1; 2 is a server list URL in column 1; 3 is a version check with major,
	/// minor and patch in columns 1 to 3, a download URL in 4 and a gift flag in 5. Any other mode,
	/// a failed call or an empty table shows the no-network dialog. The client is disabled at the
	/// end in every case.
	/// </summary>
	private void OnGetServerInfo(bool isSuccess, Table tab) {
		bool isNotGoodResult = false;
		PublicHolder.Instance.NetworkCallback.Callback_GetServerInfo_Event -= OnGetServerInfo;
		if (isSuccess) {
			if (tab != null && tab.Value.Count > 0) {
				int serverType = 0;
				if (!int.TryParse(tab.Value[0][0], out serverType))
					serverType = 0;
				switch (serverType) {
					case 1: // Server Maintenance
						theDialogType = DialogType.SystemMaintenance;
						isCheckDialogType = true;
						STSystemMaintenance.Text = tab.Value[0][1];
						break;
					case 2:
						if (!string.IsNullOrEmpty(tab.Value[0][1]))
							StartCoroutine(GetServerList(tab.Value[0][1]));
						else
							isNotGoodResult = true;
						break;
					case 3:
						uint pub_first;
						if (!uint.TryParse(tab.Value[0][1], out pub_first))
							pub_first = uint.MaxValue;
						uint pub_second;
						if (!uint.TryParse(tab.Value[0][2], out pub_second))
							pub_second = uint.MaxValue;
						uint pub_third;
						if (!uint.TryParse(tab.Value[0][3], out pub_third))
							pub_third = uint.MaxValue;
						NewVerUrl = tab.Value[0][4];
						byte is_show_gift = 0;
						if (!byte.TryParse(tab.Value[0][5], out is_show_gift))
							is_show_gift = 0;
						PublicHolder.Instance.GlobalData.isShowGiftBox = is_show_gift != 0;
						// Lexicographic version compare. With client 1.2.3, server 1.2.5 is newer
						// with the same major and minor, so the update is optional; server 1.3.0
						// forces it; server 1.2.1 falls to the else branch.
						if (FirstVer < pub_first || (FirstVer == pub_first && (SecondVer < pub_second || (SecondVer == pub_second && ThirdVer < pub_third)))) {
							//待提示升级的窗口
							if (FirstVer == pub_first && SecondVer == pub_second)
								mIsForceUpdate = false;
							else
								mIsForceUpdate = true;
							theDialogType = DialogType.NewVersion;
							ShowDialog();
						} else {
							// The client is not older but differs, as with client 1.2.3 and server
							// 1.2.1; the server type switches to AndroidCheck before the goods are
							// fetched.
							if (FirstVer != pub_first || SecondVer != pub_second || ThirdVer != pub_third) {
								PublicHolder.Instance.GlobalData.theServerType = ServerType.AndroidCheck;
								PublicHolder.Instance.GlobalData.UpdateServerInfo();
								PublicHolder.Instance.PublishChannelHanderer.RetriveAllGoods();
							}
							isOurServerOK = true;
							// The guest button is shown only when the gift flag was nonzero.
							TrBtnGuest.gameObject.SetActive(PublicHolder.Instance.GlobalData.isShowGiftBox);
							TrBtnYixin.gameObject.SetActive(true);
						}
						break;
					default:
						isNotGoodResult = true;
						break;
				}
			} else {
				isNotGoodResult = true;
			}
		} else {
			isNotGoodResult = true;
		}
		if (isNotGoodResult)
			ShowNotNetBeforeMaintenance();
		// The connection is closed after this reply; the later server login reconnects through
		// GlobalData.EnableServer.
		PublicHolder.Instance.GlobalData.client.Disable();
	}

	private void ShowNotNetBeforeMaintenance() {
		theDialogType = DialogType.NotNetBeforeMaintenance;
		isCheckDialogType = true;
	}

	/// <summary>
	/// Any row in the reply means maintenance, and its first column is the message shown. An empty
	/// reply chains into GetVersionInfo on the same connection.
	/// </summary>
	private void OnCheckMaintenance(bool isSuccess, Table tab) {
		PublicHolder.Instance.NetworkCallback.Callback_CheckMaintenance_Event -= OnCheckMaintenance;
		if (isSuccess) {
			if (tab != null && tab.Value.Count > 0) {	// In Maintenance
				theDialogType = DialogType.SystemMaintenance;
				isCheckDialogType = true;
				STSystemMaintenance.Text = tab.Value[0][0];
				PublicHolder.Instance.GlobalData.client.Disable();
			} else {	   // Normal
				PublicHolder.Instance.NetworkCallback.Callback_GetVersionInfo_Event -= OnGetVersionInfo;
				PublicHolder.Instance.NetworkCallback.Callback_GetVersionInfo_Event += OnGetVersionInfo;
				PublicHolder.Instance.GlobalData.client.GetVersionInfo(PublicHolder.Instance.GlobalData.GetAppChannel(), true);
			}
		} else {
			// 访问服务器失败 ， 为了防止卡在这一句, 所以不能提示卡住
			print("check maintenance failed!");
		}
	}
	
	/// <summary>
	/// Same version check as mode 3 of OnGetServerInfo, but the columns start at 0: versions in 0
	/// to 2, URL in 3, gift flag in 4. A successful but empty reply changes nothing before the
	/// client is disabled.
	/// </summary>
	private void OnGetVersionInfo(bool isSuccess, Table tab) {
		PublicHolder.Instance.NetworkCallback.Callback_GetVersionInfo_Event -= OnGetVersionInfo;
		if (isSuccess) {
			if (tab != null && tab.Value.Count > 0) {
				uint pub_first;
				if (!uint.TryParse(tab.Value[0][0], out pub_first))
					pub_first = uint.MaxValue;
				uint pub_second;
				if (!uint.TryParse(tab.Value[0][1], out pub_second))
					pub_second = uint.MaxValue;
				uint pub_third;
				if (!uint.TryParse(tab.Value[0][2], out pub_third))
					pub_third = uint.MaxValue;
				NewVerUrl = tab.Value[0][3];
				byte is_show_gift = 0;
				if (!byte.TryParse(tab.Value[0][4], out is_show_gift))
					is_show_gift = 0;
				PublicHolder.Instance.GlobalData.isShowGiftBox = is_show_gift != 0;
				if (FirstVer < pub_first || (FirstVer == pub_first && (SecondVer < pub_second || (SecondVer == pub_second && ThirdVer < pub_third)))) {
					//待提示升级的窗口
					if (FirstVer == pub_first && SecondVer == pub_second)
						mIsForceUpdate = false;
					else
						mIsForceUpdate = true;
					theDialogType = DialogType.NewVersion;
					ShowDialog();
				} else {
					if (FirstVer != pub_first || SecondVer != pub_second || ThirdVer != pub_third) {
						PublicHolder.Instance.GlobalData.theServerType = ServerType.AndroidCheck;
						PublicHolder.Instance.GlobalData.UpdateServerInfo();
						PublicHolder.Instance.PublishChannelHanderer.RetriveAllGoods();
					}
					isOurServerOK = true;
					TrBtnGuest.gameObject.SetActive(PublicHolder.Instance.GlobalData.isShowGiftBox);
					TrBtnYixin.gameObject.SetActive(true);
				}
			}
		} else {
			print("get version info failed!");
		}
		PublicHolder.Instance.GlobalData.client.Disable();
	}

	private void OnTransferGuestProperty() {
		theDialogType = DialogType.TransferGuestToYixin;
		isCheckDialogType = true;
	}
	
	/// <summary>
	/// Both transfer buttons pass the choice to SwitchAccount, then set the flags so the next
	/// Update starts the server login.
	/// </summary>
	private void ClickTransferCancel() {
		PublicHolder.Instance.GlobalData.SwitchAccount(false);
		isPreLogin = false;
		isClickLoginBtn = true;
		TrDialog.gameObject.SetActive(false);
		ShowInitingGame();
	}
		
	private void ClickTransferSure() {
		PublicHolder.Instance.GlobalData.SwitchAccount(true);
		isPreLogin = false;
		isClickLoginBtn = true;
		TrDialog.gameObject.SetActive(false);
		ShowInitingGame();
	}

	private void OnFrozenAccountEvent(string _unFreezeTime, string _FreezeReason) {
		UnFreezeTime = _unFreezeTime;
		theDialogType = DialogType.FrozenAccount;
		isCheckDialogType = true;
	}

	private void OnNotNetEvent() {
		theDialogType = DialogType.NotNetAfterMaintenance;
		isCheckDialogType = true;
	}

	private void OnCoverYixinAccount() {
		theDialogType = DialogType.CoverYixinAccount;
		isCheckDialogType = true;
	}

	private void ClickCancelName() {
		if (keyBoard != null)
			keyBoard = null;
		isKeyBoard = false;
		ClickHideDialog();
	}
		
	/// <summary>
	/// Shows the shared dialog panel and activates only the child whose index equals
	/// theDialogType's numeric value, so TrTypeOfDialog must be ordered like DialogType. It also
	/// hides the login buttons and the progress view and resets the login state, which stops the
	/// timeout and the spinner in Update.
	/// </summary>
	private void ShowDialog() {
		TrDialog.gameObject.SetActive(true);
		for (int i = 0; i < TrTypeOfDialog.Length; i++) {
			TrTypeOfDialog[i].gameObject.SetActive(i == (int)theDialogType);
		}
		if (theDialogType == DialogType.FrozenAccount) {
			STFreezeReason.Text = "你的账号已被冻结";
			STUnFreezeTime.Text = "于 " + UnFreezeTime + " 将被解禁";
			// Outside Channel_Yixin, the frozen-account panel is centered horizontally and
			// TrGameCenter is hidden by zero scale.
			if (PublishChannelHandler.Singleton.ChannelType != PublishChannelTypes.Channel_Yixin) {
				if (TrFrozenAccount != null)
					TrFrozenAccount.localPosition = new Vector3(0, TrFrozenAccount.localPosition.y, TrFrozenAccount.localPosition.z);
				if (TrGameCenter != null)
					TrGameCenter.localScale = Vector3.zero;
			}
		}
		if (theDialogType == DialogType.NewVersion) {
			if (mIsForceUpdate) {
				TrForceUpdate.localScale = Vector3.one;
				TrLaterUpdate.localScale = Vector3.zero;
			} else {
				TrForceUpdate.localScale = Vector3.zero;
				TrLaterUpdate.localScale = Vector3.one;
			}
		}

		HideTwoLoginBtns();
		HideInitingGame();
		RequestTime = 0;
		isClickLoginBtn = false;
		isPreLogin = true;
	}
		
	/// <summary>
	/// Callbacks set flags and this method acts on them. While isClickLoginBtn is set it spins the
	/// dart at 500 degrees a second. While isPreLogin is set it either times out the channel login
	/// after maxRequestYixinTime or, for a guest, moves straight on. Once isPreLogin is clear it
	/// starts the server login once and then drives the scene load.
	/// </summary>
	private void Update() {
		if (isCheckDialogType) {
			isCheckDialogType = false;
			ShowDialog();
		}
		if (isOurServerOK) {
			isOurServerOK = false;
			OnCheckAccessToken();
		}
		if (isClickLoginBtn) {
			TrDart.localEulerAngles += new Vector3(0, 0, Time.deltaTime * 500);
			if (isPreLogin) {
				if (isYixinLogin) {
					RequestTime += Time.deltaTime;
					if (RequestTime >= maxRequestYixinTime) {
						theDialogType = DialogType.NotNetAfterMaintenance;
						ShowDialog();
					}
				} else {
					// Guest path: clears local channel settings, shows the progress view and
					// clears isPreLogin, so the next frame begins the server login.
					PublicHolder.Instance.PublishChannelHanderer.ClearLocalSettings();
					ShowInitingGame();
					TrDialog.gameObject.SetActive(false);
					isPreLogin = false;
				}
			} else {
				// hasLogined limits the subscriptions and EnableServer(true) to one call per
				// attempt; ShowTwoLoginBtns resets it.
				if (hasLogined == false) {
					hasLogined = true;
					mIsReady = false;
					STLoadingState.Text = " Finish get Yixin info start loading our server .. ....";
					PublicHolder.Instance.NetworkCallback.Callback_PlayerLogin_Event -= OnPlayerLoginCompleted;
					PublicHolder.Instance.NetworkCallback.Callback_PlayerLogin_Event += OnPlayerLoginCompleted;
					PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionStatus_Event -= OnLoadGameFromServerCompleted;
					PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionStatus_Event += OnLoadGameFromServerCompleted;
					PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent -= OnNetStatusChange;
					PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent += OnNetStatusChange;
					PublicHolder.Instance.GlobalData.EnableServer(true);
				}
				if (isLoadingGameScene) {
					if (isLoadOnce) {
						TrInitingGame.localScale = Vector3.one;
						iCurrentTip = PlayerPrefs.GetInt("CurrentTip", 0);
						STLoadingState.Text = " Start loading scene ..";
						// StartCoroutine runs loadScene up to its first yield before returning, so
						// async is already assigned when the progress bar below reads it.
						this.StartCoroutine(loadScene());
						isLoadOnce = false;
						ChangeTipsContents();
					}
					// The bar slides from x -600 at progress 0 to 0 at progress 1, e.g. 0.5 gives
					// -300. While activation is held, Unity reports progress stopping at 0.9,
					// which gives -60.
					TrProgress.localPosition = new Vector3(-600 * (1.0f - async.progress), TrProgress.localPosition.y, TrProgress.localPosition.z);
					// Roughly every half second at 60 fps. Starting from 0, the first step shows
					// two dots, then three, then one, and the cycle repeats.
					if (Time.frameCount % 30 == 0) {
						iLoadingDotNum++;
						iLoadingDotNum = iLoadingDotNum % 3;
						switch (iLoadingDotNum) {
							case 0:
								STLoading.Text = "Loading.";
								break;
							case 1:
								STLoading.Text = "Loading..";
								break;
							case 2:
								STLoading.Text = "Loading...";
								break;
							default:
								break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A disconnect opens the no-network dialog; once connected, the handler is dropped so later
	/// drops no longer reach this method.
	/// </summary>
	private void OnNetStatusChange(bool _isConnect) {
		if (!_isConnect) {
			theDialogType = DialogType.NotNetAfterMaintenance;
			isCheckDialogType = true;
		} else {
			PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent -= OnNetStatusChange;
		}
	}

	/// <summary>
	/// Shows the current tip, stores the next index in PlayerPrefs so the rotation carries over
	/// between runs, and schedules itself again in 8 s. With 11 tips, a stored index of 11 wraps to
	/// 0.
	/// </summary>
	private void ChangeTipsContents() {
		if (iCurrentTip > StrTips.Length - 1 || iCurrentTip < 0)
			iCurrentTip = 0;
		STTips.Text = "Tips: " + StrTips[iCurrentTip];
		iCurrentTip++;
		PlayerPrefs.SetInt("CurrentTip", iCurrentTip);
		Invoke("ChangeTipsContents", 8f);
	}

	//加载场景
	private IEnumerator loadScene() {
		// Starts loading "Game" with activation held, then polls once a second until mIsReady, so
		// the scene is shown only after OnLoadGameFromServerCompleted has succeeded.
		async = Application.LoadLevelAsync("Game");
		async.allowSceneActivation = false;
		while (true) {
			if (!mIsReady)
				yield return new WaitForSeconds(1);
			else
				break;
		}
		async.allowSceneActivation = true;

		yield return async;
	}

	/// <summary>
	/// Login counts as successful only when the first row has at least two fields and the second
	/// trims to "0"; that sets the flags that start loadScene in Update. A failure is only logged.
	/// </summary>
	private void OnPlayerLoginCompleted(bool isSuccess, Table tab) {
		PublicHolder.Instance.NetworkCallback.Callback_PlayerLogin_Event -= OnPlayerLoginCompleted;
		
		if (isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0 && tab.FieldCount >= 2 && tab.Value[0][1].Trim().Equals("0")) {
			isLoadingGameScene = true;
			isLoadOnce = true;
		} else {
			Debug.Log("Player Login Failed!!");
		}
	}

	/// <summary>
	/// Success releases the held scene activation in loadScene; failure opens the no-network
	/// dialog.
	/// </summary>
	private void OnLoadGameFromServerCompleted(bool isSuccess, Table tab) {
		PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionStatus_Event -= OnLoadGameFromServerCompleted;
		
		if (isSuccess)
			mIsReady = true;		//进入游戏场景
		else {
			Debug.Log("Load Game From Server Failed!");
			theDialogType = DialogType.NotNetAfterMaintenance;
			isCheckDialogType = true;
		}
	}

	/// <summary>
	/// For the no-network and maintenance dialogs, blocks the login buttons for 2 s and retries the
	/// connection after 0.5 s; every dialog type then returns to the normal login state.
	/// </summary>
	private void ClickHideDialog() {
		switch (theDialogType) {
			case DialogType.NotNetBeforeMaintenance:
				DisableBtnForAMoment(2.0f);
				Invoke("EnableServer", 0.5f);
				break;
			case DialogType.SystemMaintenance:
				DisableBtnForAMoment(2.0f);
				Invoke("EnableServer", 0.5f);
				break;
		}
		SetLoadingStateToNormal();
	}

	private void SetLoadingStateToNormal() {
		isClickLoginBtn = false;
		isPreLogin = true;
		TrDialog.gameObject.SetActive(false);
		ShowTwoLoginBtns();
		HideInitingGame();
	}

	/// <summary>
	/// Ignored while buttons are blocked; the 1.5 s block keeps a quick second tap from starting
	/// another channel login.
	/// </summary>
	private void ClickYixinLogin() {
		if (isBtnNotWork) return;
		
		isClickYixin = true;
		DisableBtnForAMoment(1.5f);
		PublicHolder.Instance.PublishChannelHanderer.GoLoginProgress();
	}

	/// <summary>
	/// Starts the player login entry, then sets the flags so the next Update begins the server
	/// login.
	/// </summary>
	private void ClickGuestToYixin() {
		PublicHolder.Instance.GlobalData.PlayerLoginEntry();
		isPreLogin = false;
		isClickLoginBtn = true;
		TrDialog.gameObject.SetActive(false);
		ShowInitingGame();
	}
		
	/// <summary>
	/// The guest identity is mySnType 0 with the device info as its ID. Clearing isYixinLogin sends
	/// Update down the guest branch instead of the channel timeout.
	/// </summary>
	private void ClickGuestLogin() {

		if (isBtnNotWork) return;
		isClickYixin = false;
		DisableBtnForAMoment(1.5f);

		isClickLoginBtn = true;
		isPreLogin = true;
		isYixinLogin = false;
		PublicHolder.Instance.GlobalData.mySnType = 0;

		PublicHolder.Instance.GlobalData.mySnId = PublicHolder.Instance.GlobalData.DeviceInfo;
		TrNameSure.localScale = Vector3.one;
		TrNameCancel.localScale = Vector3.one;
		TrBtnGuest.localScale = Vector3.zero;
		TrBtnYixin.localScale = Vector3.zero;
		TrBtnOtherChannel.localScale = Vector3.zero;
		TrBtnOtherChannel.localScale = Vector3.zero;
	}

	/// <summary>
	/// Only ClickYixinLogin and ClickGuestLogin check isBtnNotWork; EnableBtn clears it after _time
	/// seconds.
	/// </summary>
	private void DisableBtnForAMoment(float _time) {
		isBtnNotWork = true;
		this.Invoke("EnableBtn", _time);
	}
	
	private void EnableBtn() {
		isBtnNotWork = false;
	}
		
	/// <summary>
	/// Buttons are hidden by zero scale rather than deactivation, so both SetActive calls elsewhere
	/// and these scale changes decide visibility.
	/// </summary>
	private void HideTwoLoginBtns() {
		if (TrBtnGuest != null)
			TrBtnGuest.localScale = Vector3.zero;
		if (TrBtnYixin != null)
			TrBtnYixin.localScale = Vector3.zero;
		TrBtnOtherChannel.localScale = Vector3.zero;
	}
		
	/// <summary>
	/// Also resets hasLogined and the scene-load flags so a new attempt starts fresh. Channel_Yixin
	/// and Channel_Appstore get the guest and channel buttons; other channels get
	/// TrBtnOtherChannel.
	/// </summary>
	private void ShowTwoLoginBtns() {
		hasLogined = false;
		isLoadingGameScene = false;
		isLoadOnce = false;
		if (PublicHolder.Instance.PublishChannelHanderer.ChannelType == PublishChannelTypes.Channel_Yixin || PublicHolder.Instance.PublishChannelHanderer.ChannelType == PublishChannelTypes.Channel_Appstore) {
			TrBtnGuest.localScale = Vector3.one;
			TrBtnYixin.localScale = Vector3.one;
		} else {
			TrBtnOtherChannel.localScale = Vector3.one;
		}
	}
			
	private void ShowInitingGame() {
		if (TrInitingGame != null)
			TrInitingGame.localScale = Vector3.one;
	}

	private void HideInitingGame() {
		if (TrInitingGame != null)
			TrInitingGame.localScale = Vector3.zero;
	}

	/// <summary>
	/// Only when the channel has retrieved player info does it copy the channel code and player ID
	/// into GlobalData and set the flags for the server login; otherwise nothing changes.
	/// </summary>
	private void CheckYixinNameAndStart() {
		if (PublicHolder.Instance.PublishChannelHanderer.PlayerInfo.Retrived) {
			PublicHolder.Instance.GlobalData.mySnType = (byte)PublicHolder.Instance.PublishChannelHanderer.Channel.ChannelCode;
			PublicHolder.Instance.GlobalData.mySnId = PublicHolder.Instance.PublishChannelHanderer.PlayerInfo.ID;
			isPreLogin = false;
			isClickLoginBtn = true;
			HideTwoLoginBtns();
			ShowInitingGame();
		}
	}
			
	// 客服
	private void ClickCustomerService() {
		// Spawns the ObjQuickLoading prefab with its customer service flag set.
		GameObject obj = Instantiate(ObjQuickLoading) as GameObject;
		obj.GetComponent<CSQuickLoadingYixin>().isCustomerService = true;
	}

	/// <summary>
	/// Called from Update after isOurServerOK is set.
	/// </summary>
	public void OnCheckAccessToken() {
		PublicHolder.Instance.PublishChannelHanderer.DoPreloading();
	}
			
	private void ClickGoToDownLoadYixin() {
		// Opens NewVerUrl 0.1 s later through OnClickGoToDownloadNewVersion.
		Invoke("OnClickGoToDownloadNewVersion", 0.1f);
	}
			
	private void OnClickGoToDownloadNewVersion() {
		Application.OpenURL(NewVerUrl);
	}
		
	/// <summary>
	/// Dismisses the optional update dialog, then continues like the up-to-date path without the
	/// AndroidCheck switch, including the token check on the next Update.
	/// </summary>
	private void ClickLaterUpdateGame() {
		ClickHideDialog();
		PublicHolder.Instance.GlobalData.UpdateServerInfo();
		PublicHolder.Instance.PublishChannelHanderer.RetriveAllGoods();
		isOurServerOK = true;
		TrBtnGuest.gameObject.SetActive(PublicHolder.Instance.GlobalData.isShowGiftBox);
		TrBtnYixin.gameObject.SetActive(true);
	}
}
