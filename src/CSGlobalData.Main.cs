using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The core state of CSGlobalData: account and server, the player's systems (built by
/// OnInitSystem), the catalogue sizes, the masking secretors, settings and per-run flags.
/// </summary>
public partial class CSGlobalData : MonoBehaviour {
	#region account and server
	public ClientProvider.GameClient client;
	public uint myId;
	public byte mySnType;
	public string mySnId;
	public string myNickName = string.Empty;
	public string DeviceInfo;
	public string DeviceModel;
	public string OperatingSystem;
	public int ScreenHeight;
	public int ScreenWeight;
	public string Version;
	public uint GameToken;
	public ServerType theServerType;
	public string myServerIP;
	public int myServerPort;
	public string mySpecialIp;
	public int mySpecialPort;
	public string mySpecialPayUrl;

	public event Action CoverYixinAccount;
	public event Action TransferGuestPropertyEvent;
	public event Action NotNetEvent;
	public event OnFronzenAccount FrozenAccountEvent;
	public event Action MsgReadyEvent;
	public event Action EventReadSystemActivity;

	// Set while the startup chain (login, InitSystem ... online notices) runs.
	public bool mIsSystemLoading;
	public bool IsNewSystemLoading;
	public bool mIsNeedInitAgain;
	public DateTime mSystemInitTime;
	public float mInitStartUpTime;
	public int mSystemInitialDay;
	public DateTime mNextOpenCompetitionTime;
	public DateTime mNextCompetitionBonusTime;
	#endregion

	#region masking
	// In-memory masks: ints and uints are XORed, floats are stored minus the float secretor.
	public int myintSecretor = 0x5A3C;
	public uint myuintSecretor = 0x3C5A7E91u;
	public ulong myulongSecretor = 0x1F2E3D4C5B6A7988UL;
	public float myfloatSecretor = 0.5f;
	// Disguises player ids for display; it must stay the same on every device, since a typed id
	// is decrypted back.
	public uint myEncryptor = 0x2B7F1D3Cu;
	public char _INTERAL_MASK = '|';

	public int[] EncrptyInts(int[] v) {
		int[] masked = new int[v.Length];
		for (int i = 0; i < v.Length; i++) {
			masked[i] = v[i] ^ myintSecretor;
		}
		return masked;
	}
	#endregion

	#region catalogue
	public int NinjaKind = 7;
	// Swords take InitSystem columns 19 to 29.
	public int SwordKind = 11;
	// DragonName 0 is "no dragon", then four dragons.
	public int DragonKind = 5;
	public int PoolKind = 8;
	public string[] PoolName = { "新手", "青铜", "白银", "黄金", "白金", "钻石", "大师", "王者" };
	public string[] strTitleName = TitleSystem.Names;
	public int DMTypeKind = Enum.GetValues(typeof(DMType)).Length;
	public int MsgTypeKind = Enum.GetValues(typeof(MsgType)).Length;
	public NinjaProperty[] NinjaList;
	public SwordProperty[] SwordList;
	public DragonProperty[] DragonList;
	public NinjaInUse ninjaInUse;
	public NinjaHandler ninjaHandler = new NinjaHandler();
	public SwordHandler swordHandler = new SwordHandler();
	public DragonHandler dragonHandler = new DragonHandler();
	public DragonName DragonInuse;
	public List<CharacterProperty> ListAllCharacter = new List<CharacterProperty>();
	public List<NinjaName> listNinjaAvail = new List<NinjaName>();
	public List<SwordName> listSwordAvail = new List<SwordName>();
	public List<DragonName> listDragonAvail = new List<DragonName>();
	public MissionUnit[] MissionList;
	#endregion

	#region player systems
	public BankSystem Bank;
	public EnergySystem Energy;
	public TitleSystem Title;
	public TreasureBox Treasure;
	public MonthlyCard TheMonthlyCard;
	public CurrencyExchange dollar2Jade;
	public CurrencyExchange jade2Coin;
	public CurrencyExchange jade2Energy;
	public BonusSystem CoinBonus = new BonusSystem(10);
	public Friend AllFriends = new Friend();
	public Competition AllCompetitions = new Competition();
	public Competition AllCompetitionsRewards = new Competition();
	public MessageSystem MsgSystem = new MessageSystem();
	public CSMsgControl MsgControl;
	public ActivitySystem ActSystem = new ActivitySystem();
	public OnlineNotice NoticeSystem = new OnlineNotice();
	public DailyRewardSystem DailyRewardSingleton = new DailyRewardSystem();
	public DailyUnit CurrentDailyMission = new DailyUnit();
	public TutorialSystem Tutorial;
	public List<ContinueNinjaProperty> mListOfContinueNinja = new List<ContinueNinjaProperty>();
	public uint[] SingleDailyAmout;
	public int[] ListOpenInt = new int[5];
	// Price of the n-th miracle egg of the day; the first is free, the last price repeats.
	public int[] buyOpenItemCost = { 0, 500, 1000, 2000, 5000 };
	public byte mBuyOpenItemIndex;
	public string mPassedFromServer = string.Empty;
	public string mNotPassedFromServer = string.Empty;
	public uint myLastWeekScore;
	public byte iRankIndex;
	public uint iRankScore;
	public int mCurRank;
	public int iMaxRankListCount = 30;
	public int iTotalFriendAdd;
	public int iSetNickNameCount;
	public int iWeaponIndex;
	public int iFanTuanIndex;
	public int isFanTuanRemindOn;
	public int CurrentTitleExamIndex;
	public int TargetTitle;
	public PoolType thePoolType;
	public PoolType lastPoolType;
	public YixinShareWordType theYixinShareType;

	public byte BuyOpenItemIndex {
		get { return mBuyOpenItemIndex; }
		set { mBuyOpenItemIndex = (byte)Mathf.Min(value, buyOpenItemCost.Length - 1); }
	}

	public int iCurRank {
		get { return mCurRank ^ myintSecretor; }
	}
	#endregion

	#region flags
	public bool isRejectReceiveEnergy;
	public bool isFirstChangeCoin1;
	public bool isFirstChangeCoin2;
	public bool isMonthlyCard;
	public bool isIphone20Open;
	public bool isMoyandaoOpen;
	public bool isRatingApp;
	public bool isShowGiftBox;
	public bool isReadAllMessageMode;
	public bool isNeedReadSystemActivity;
	public bool isForceShowMissionRedPoint;
	public bool isNeedLoadDailyMissionFromServer;
	public bool isGetDragonFeedInfo;
	public bool isUpdateMessage;
	public bool isShowRankRewardWithBoard;
	public bool isShowRankRewardWithoutBoard;
	public bool isHideRankReward;
	public bool isLevelUpRequireRankUpdate;
	public bool isLevelUnlockExam;
	public bool isLoadingTitleUp;
	public bool isShowNewTitleHint;
	public bool isNewCharacter;
	public bool isNewWeapon;
	public bool isMusicOn;
	public bool isSoundEffect;
	public int iOperationMode;
	public int iDailyMissionTip;
	public bool isUICameraMove;
	#endregion

	#region the run
	public GameMode theGameMode;
	public GameState theGameState;
	public bool isSpeedMode;
	public bool isTitleExam;
	public int curLevel;
	// World speed is flBaseMoveRate × flmoveRate; the rate is 1 at a run's start and 5 in a boost.
	public float flBaseMoveRate = 50f;
	public float flmoveRate = 1f;
	public int iLeftLimit;
	public bool isGameWillStart;
	public bool isBtnClick;
	public bool isAutoGetCoin;
	public bool isSkillReady;
	public bool isPauseCollectSkill;
	public float flCurSkill;
	public int intBaseSkill;
	public bool isHaveRoll;
	public bool isLineChasing;
	public bool isFireFly;
	public bool isNinjaFootSmoke;
	public int iContinueNinja;
	public List<GameObject> AllCoins = new List<GameObject>();
	public List<GameObject> AllEnemys = new List<GameObject>();
	public List<GameObject> AllSmallEnemys = new List<GameObject>();
	public List<GameObject> AllBenefit = new List<GameObject>();
	#endregion

	void Awake() {
		DeviceInfo = SystemInfo.deviceUniqueIdentifier;
		DeviceModel = SystemInfo.deviceModel;
		OperatingSystem = SystemInfo.operatingSystem;
		ScreenHeight = Screen.height;
		ScreenWeight = Screen.width;
		// The game camera shows 120 units each side of its centre vertically, so the left edge
		// of the view is -120 × aspect.
		iLeftLimit = (int)(-120f * Screen.width / Screen.height);
		NinjaList = new NinjaProperty[NinjaKind];
		SwordList = new SwordProperty[SwordKind];
		DragonList = new DragonProperty[DragonKind];
		// The DMType counters, then the SingleType ones.
		SingleDailyAmout = new uint[(int)DailyMissionHandler.SingleType.Count_HandlingTime + 1];
		mCurRank = 0 ^ myintSecretor;
		// Local settings keep the inverted encoding of CSSetting: "0" means on.
		isMusicOn = PlayerPrefs.GetString("isMusicOn", "0") == "0";
		isSoundEffect = PlayerPrefs.GetString("isSoundEffect", "0") == "0";
		isShowNewTitleHint = PlayerPrefs.GetString("isShowNewTitleHint", "1") == "0";
		isNewCharacter = PlayerPrefs.GetString("isNewCharacter", "0") == "0";
		isNewWeapon = PlayerPrefs.GetString("isNewWeapon1", "0") == "0";
		iOperationMode = PlayerPrefs.GetInt("iOperationMode", 0);
		iDailyMissionTip = PlayerPrefs.GetInt("iDailyMissionTip", 0);
		UpdateServerInfo();
	}

	// These constructors reach the other globals through PublicHolder, so they wait for Start.
	void Start() {
		// "from,to" pairs for the six offers of each shop tab.
		dollar2Jade = new CurrencyExchange(6, "6,60,30,320,68,750,168,1890,328,3800,648,7800");
		jade2Coin = new CurrencyExchange(6, "10,1000,30,3300,60,7000,120,15000,300,40000,600,85000");
		jade2Energy = new CurrencyExchange(6, "10,1,20,2,30,3,40,4,50,5,100,10");
		Tutorial = new TutorialSystem();
	}

	#region server
	/// <summary>
	/// SpecialServer takes the address picked from the server list. Every other server type reads
	/// its "Name ip port" line from the settings file shipped with the game.
	/// </summary>
	public void UpdateServerInfo() {
		if (theServerType == ServerType.SpecialServer) {
			myServerIP = mySpecialIp;
			myServerPort = mySpecialPort;
			return;
		}
		foreach (string line in File.ReadAllLines(AppContext.BaseDirectory + "Settings/ServerSettings.txt")) {
			string[] parts = line.Trim().Split(' ');
			if (parts.Length >= 3 && parts[0] == theServerType.ToString()) {
				myServerIP = parts[1];
				int.TryParse(parts[2], out myServerPort);
			}
		}
	}

	/// <summary>
	/// (Re)connects the client to myServerIP:myServerPort; callers wait for NetStatusChangedEvent.
	/// The startup load (true) then runs the login chain from the account check (OnCheckSnAccount).
	/// </summary>
	public void EnableServer(bool isStartupLoad = false) {
		if (isStartupLoad) {
			mIsSystemLoading = true;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnStartupConnected;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnStartupConnected;
		}
		client.Enable(myServerIP, myServerPort);
	}

	private void OnStartupConnected(bool isConnected) {
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnStartupConnected;
		if (!isConnected) {
			if (NotNetEvent != null) {
				NotNetEvent();
			}
		}
		else {
			PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event -= OnCheckSnAccount;
			PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event += OnCheckSnAccount;
			client.CheckAccount(mySnType, mySnId, true);
		}
	}

	public string GetAppChannel() {
		return PublicHolder.Instance.PublishChannelHanderer.Channel.ChannelName;
	}

	public void SyncBankInfoFromServer() {
		PublicHolder.Instance.NetworkCallback.Callback_GetBankInfo_Event -= OnGetBankInfo;
		PublicHolder.Instance.NetworkCallback.Callback_GetBankInfo_Event += OnGetBankInfo;
		client.GetBankInfo(myId, true);
	}

	// Row 0 is laid out like the other balance replies: [1] jades, [2] coins.
	private void OnGetBankInfo(bool isSuccess, DataFormat.Table tab) {
		PublicHolder.Instance.NetworkCallback.Callback_GetBankInfo_Event -= OnGetBankInfo;
		if (isSuccess && tab != null && tab.Value.Count > 0 && Bank != null) {
			Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
		}
	}
	#endregion

	#region helpers
	/// <summary>Cuts the text before the first sep off str: "10,100,20" gives "10" and leaves "100,20".</summary>
	public string GetNext(ref string str, char sep) {
		int i = str.IndexOf(sep);
		string head = i < 0 ? str : str.Substring(0, i);
		str = i < 0 ? string.Empty : str.Substring(i + 1);
		return head;
	}

	public int AdjustTitle(int title) {
		return Mathf.Clamp(title, 0, strTitleName.Length - 1);
	}

	// Lowest score of each grade, F to SSS.
	private static readonly uint[] performScore = { 0, 5000, 10000, 20000, 40000, 70000, 100000, 150000, 200000 };

	public PerformName GetPerformByScore(uint score) {
		int grade = 0;
		while (grade + 1 < performScore.Length && score >= performScore[grade + 1]) {
			grade++;
		}
		return (PerformName)grade;
	}

	public string GetDesByRewardName(DailyRewardType t) {
		switch (t) {
			case DailyRewardType.Coin: return "忍币";
			case DailyRewardType.Jade: return "勾玉";
			case DailyRewardType.Paper: return "替身卷轴";
			case DailyRewardType.Wind: return "风球";
			case DailyRewardType.Fire: return "火球";
			case DailyRewardType.Thunder: return "雷球";
			case DailyRewardType.OpenRush: return "开场冲刺号角";
			case DailyRewardType.Hammer: return "铁锤";
			case DailyRewardType.Feather: return "凤凰羽毛";
			case DailyRewardType.Fame: return "声望";
			case DailyRewardType.Dragon: return "青龙";
			default: return string.Empty;
		}
	}

	/// <summary>Dragons whose feeding has finished and whose reward waits to be taken.</summary>
	public int CheckDragonFeedRewardNum() {
		int num = 0;
		for (int i = 1; i < DragonKind; i++) {
			if (DragonList[i] != null && DragonList[i].CheckIfFeedReward()) {
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// The rivals a run can pass: friends and competitors other than the player, highest weekly
	/// score first, so a run meets them from the end of the list.
	/// </summary>
	public void GetAllCharacterList() {
		ListAllCharacter.Clear();
		List<CharacterProperty> all = new List<CharacterProperty>(AllFriends.ListAllFriend);
		all.AddRange(AllCompetitions.ListAllCompetition);
		foreach (CharacterProperty cp in all) {
			if (cp != null && cp.id != myId && !ListAllCharacter.Exists(c => c.id == cp.id)) {
				ListAllCharacter.Add(cp);
			}
		}
		ListAllCharacter.Sort((a, b) => b.thisWeekHighScore.CompareTo(a.thisWeekHighScore));
	}

	/// <summary>Blocks the run's touch input for t seconds.</summary>
	public void EnableBtnCountDown(float t) {
		isBtnClick = true;
		CancelInvoke("EnableBtnClick");
		Invoke("EnableBtnClick", t);
	}

	private void EnableBtnClick() {
		isBtnClick = false;
	}

	/// <summary>Per-run state back to its start values before a run.</summary>
	public void SetGlobalDataToDefault() {
		curLevel = 0;
		flmoveRate = 1f;
		isGameWillStart = false;
		isBtnClick = false;
		isAutoGetCoin = false;
		isSkillReady = false;
		isPauseCollectSkill = false;
		flCurSkill = 0;
		isHaveRoll = false;
		isLineChasing = false;
		isFireFly = false;
	}
	#endregion
}
