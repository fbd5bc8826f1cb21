// The game's enums. Where a value is cast, used as an index or sent to the server, the comment
// says where the number comes from. GameState and UnlockType are nested in CSGlobalData.

#region game content

// 0 is "no dragon"; real dragons count from 1 (DragonList[0] is the empty slot).
public enum DragonName
{
	Nothing,
	BlackDragon,
	GreenDragon,
	CuteDragon,
	Phenix,
	// The mission system's shared placeholder: it stays in the pool for any number of missions.
	BlackBat = Nothing,
}

// Index into SwordList and the weapon text tables of CSWeaponControl (无名刀 ... 龙王剑).
public enum SwordName
{
	None = -1,	// "not set"
	Default,	// 无名刀
	JinLingJian,
	LieYanDao,
	YiLeiJian,
	GuangJian,	// 绝地光剑, unlocked by the monthly card as SwordList[4]
	LongHaoBi,
	FanZunJian,
	IPHONE20,
	MoYanDao,
	HeiFengJian,
	ShenLongJian,
	GuangShoujian = GuangJian,
}

// One amount per treasure in TreasureBox; MaxKinds counts them (InitSystem columns 34-38).
public enum TreasureName
{
	Hammer,
	MaxKinds = 5,
}

// Row of the per-ninja skill tables; skill k gets its in-cycle step once Level % 6 exceeds k.
public enum SkillName
{
	Boost,
	Fire,
	Thunder,
	AutoCoin,
	AbsorbEnergy,	// slot 4, shown as a percentage
	EscapeSpeed,
}

// Index into itemAmount/itemTime (14) and, for the first six, buyAmount/getAmount (6).
public enum DictionarySkillTime
{
	OpenRush,
	Scroll,
	Thunder,
	Fire,
	Boost,
	Magnet,
	WuMingDao,
	LieYanDao,
	YiLeiJian,
	GuangJian,
	LongHaoBi,
	FanZunJian,
	Iphone20,
	MoYanDao,
}

// Same order as the ListOpenInt slots (CSNinja.Skills.cs AddOpenItem).
public enum ItemName
{
	OpenRush,
	Scroll,
	Thunder,
	Fire,
	Boost,
}

// Counts from 1: CSRewardDialog picks its prefab with value - 1.
public enum DailyRewardType
{
	Jade = 1,
	Coin,
	Paper,
	Wind,
	Fire,
	Thunder,
	OpenRush,
	Hammer,
	Feather,
	Fame,
	Dragon,
}

// CSItem_useful.iToolTag of an upgrade-tool pickup and the in-run treasure panel it shows.
public enum UpgradeMaterial
{
	BlueStone,
	GoldCoin,
}

// Index into enemyAmount: 0-cloth,1-obstacle,2-mon,3-general,4-bird,5-boss1,6-boss2.
public enum EnemyType
{
	Cloth,
	Obstacle,
	Mon,
	General,
	Bird,
	Boss1,
	Boss2,
}

// Run grade, F lowest; the grade effect tops out at 6 (S).
public enum PerformName
{
	F,
	E,
	D,
	C,
	B,
	A,
	S,
	SS,
	SSS,
}

// The eight pools of PoolName, 0-based.
public enum PoolType
{
	Xinshou0 = 0,
	Wangzhe7 = 7,
}

// The title ladder, one step per title; the next title is value + 1. Exams (free, 100 coins,
// 1000 coins, 20 jade) are taken at RenSheng, XiaRen, ZhongRenZhen and ShangeRenZhen.
public enum TitleName
{
	XiaoXiaoXiao,
	RenSheng,
	XiaRen,
	ZhongRen,
	ZhongRenZhen,	// 真·中忍, unlocks YiLeiJian
	ShangRen,
	ShangeRenZhen,	// 真·上忍, unlocks FanZunJian
	Soke = 9,	// the top title; 7 and 8 are 狂忍 and 圣忍
}

#endregion

#region missions, messages, tutorials

// Index into SingleDailyAmout; the two switches of CSGlobalData.Missions.cs list them in this order.
public enum DMType
{
	Distance,
	Score,
	Enemy,
	Friend,
	Coin,
	SkillBall,
	RideDragonCount,
	UseContinueCount,
	DeathTime,
	RollingTime,
	KillBatCount,
	UseToiletPaper,
}

public enum DMState
{
	WaitForNormal,
	NormalReward,
	Completed,
}

public enum MissionLevels
{
	D,
	C,
	B,
	A,
	S,
}

public enum MissionBonusName
{
	RenBi,
}

public enum MissionStatus
{
	NotBegin,
	WaitToFinish,
	WaitToGetResult,
	Finish,
}

// Message kind sent by the server (0..MsgTypeKind-1) and back as a byte. The last two only
// name the distance counters of MessageSystem.AddAmount.
public enum MsgType
{
	Energy,
	AddFriendConfirm,
	AddFriendBonus,
	ContinueBonus,
	TitleBonus,
	SystemBroadcast,
	SystemNotBroadcast,
	SystemForYouPopUp,
	SystemForYouNotPopUp,
	ActivityPopUp,
	ActivityNotPopUp,
	ActivityReward,
	PaidInfo,
	Achievement_GainDistance,
	Challenge_GainDistance,
}

// What an opened gift turned out to be; the server sends the number.
public enum GiftLooking
{
}

// Activity kind sent by the server, 0..10 (0 for any other); 2 is a share, as in AddAmount(2).
public enum ActivityType
{
	Loading,
	Distance_Total,
	ShareForYXWX,
	Distance_Single,
	FeedDragon,
	FillEnergy,
	PurchaseEvent,
}

// Index into the tutorial list: the six tutorials, then the title exams from TAOZI_TUTORIAL_TX3.
public enum TutorialKind
{
	BaseSkill,
	BatTeaching,
	SkyToGround,
	GroundBam,
	FlyBam,
	MoneyCloud,
	TAOZI_TUTORIAL_TX3,
}

public enum TutorialState
{
	Locked,
	NotPassed,
	Passed,
}

#endregion

#region game flow

public enum GameMode
{
	Normal,
	Tutorial,
	Battle,
	Single = Normal,	// the single-player run: pickups, continues and missions count in it (CSNinja.Collision.cs)
	Adventure,
}

public enum ServerType
{
	TheirQA,
	Developer,
	Distribution,
	OurServer,
	AppleCheck,
	AndroidCheck,
	SpecialServer,
	SimulateServer,
}

// Social login types of mySnType (0 is the guest).
public enum PlatformType
{
	type_Android = 1,
	type_ios = 2,
}

// Index into CSLoading.TrTypeOfDialog.
public enum DialogType
{
	NotNetBeforeMaintenance,
	SystemMaintenance,
	NewVersion,
	NotNetAfterMaintenance,
	YixinTimeNotCorrect,
	TransferGuestToYixin,
	FrozenAccount,
	CoverYixinAccount,
}

public enum YixinShareWordType
{
	AcceptRankBonus,
	GetNewTitle,
	BestRecord,
	RankUp,
	FriendUp,
}

#endregion

#region channels and payment

// The names are kept in PlayerPrefs keys.
public enum PublishChannelTypes
{
	Channel_Appstore,
	Channel_Zenvalor,
	Channel_91,
	Channel_Tongbutui,
	Channel_PP,
	Channel_Kuaiyong,
	Channel_UC,
	Channel_Dangle,
	Channel_Duoku,
	Channel_Wandoujia,
	Channel_Xiaomi,
	Channel_360,
	Channel_Yixin,
	Channel_Oppo,
	Channel_Egame,
	Channel_Lenovo,
	Channel_Huawei,
	Channel_Vivo,
	Channel_Meizu,
}

public enum CCChannelLoginStatus
{
	Status_OK,
	Status_ValidateFailFromGAS,
	Status_NetworkError,
	Status_DateTimeWrong,
	Status_AuthUserCancel,
	Status_AuthUserDenied,
	Status_Failed,
	Status_AppNotSupported,
	Status_AppNotInstalled,
	Status_WebAuthCancel,
}

public enum CCChannelPayStatus
{
	PayStatus_GenTradeFail,
	PayStatus_NetworkError,
	PayStatus_PayCancel,
	PayStatus_PayFail,
	PayStatus_PaySuccess,
	PayStatus_PayWaitingSuccess,
	PayStatus_Unknow,
	PayStatus_Unsupport,
}

public enum TradingState
{
	Trading_Preparing,
	Trading_Paying,
	Trading_NeedRetry,
	Trading_Success,
	Trading_Failed,
}

public enum CaptureScreenRequestType
{
	CSRT_None,
	CSRT_ShareToFrientCircleSession,
	CSRT_ShareToFriendSession,
	CSRT_ShareToFriendSessionWX,
	CSRT_ShareToFrientCircleSessionWX,
}

#endregion
