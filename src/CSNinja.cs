using UnityEngine;
using System.Collections;
using System;

using System.Collections.Generic;
#if UNITY_ANDROID && yk_channel
			using YunGameSDK;
#endif

#if UNITY_IPHONE || UNITY_IPHONE_API
#endif

public partial class CSNinja : MonoBehaviour
{

	public GameObject theBG;
	public GameObject theBlack;
	public GameObject theBlack_noTrans;
	public SmoothMoves.BoneAnimation NinjaAnim;//奔跑动画需要变色
	private Transform myTrans;
	public CapsuleCollider NinjaColider;
	public CCNumericSprite STNinjaLv;//游戏界面上的忍者等级数字
	public SpriteText STNinjaScoreAdd;//初始分加成
	public SpriteText STNinjaGoldAdd;//金币加成
	
	public CCNumericSprite STWepLv;//工具等级
	public SpriteText STWepKillRate;//杀敌率
	public PackedSprite PSMuNinjaHead;//界面上的头像
	public CSReuseablePicture PSMuNinjaWeapon;//界面上的工具
	public PackedSprite PSMuDragon;//龙鹤imagePack
	public PackedSprite PSSkillLogo;//技能图标
	
	public GameObject ObjBlood;
	public PackedSprite PSHintInHand;
	public bool isDying = false;
	
	public Transform TrPressSkillHint;
	public bool isDisableNinjaAction = false;//for tutorial
	
	public Material MatNinjaSelected;//for tutorial change color
	public Material[] MatNinja;//for tutorial change color
	public Material MatBaifa;
	
	public Transform TrGameUI;
	public Transform TrGameUILeft;
	
	public float flUpYvalue = 0f;
	public float flDownYvalue = -3f;
	public float flmoveFactor = 2.5f;
	public float flXoffsetOnScreen = 0f;
	public CSMainCamera csCamera;
	
	public Transform TrailRender;
	
	public Texture2D[] picTrailRender;
//	0:for aristocrat
//	1:for beggar
//	others:normal
	public Transform theSelectedTrailRender;
	private float prePosX;//calculate ninja's run distance
	
	public GameObject p_smokefoot;//脚下的烟团
	public GameObject p_smokejump;//跳起的烟团
	public GameObject p_smokejump2;
	public GameObject p_smokedown;//作用同脚下的老烟团
	public CCNumericSprite STScore;//游戏分数

	private float mFlDistance;//distance add: when NinjaAnim.transform.localPosition.x reset to 0,
	public float flDistance
	{
		get{	return mFlDistance + PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mFlDistance = value - PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	
	public float fDisAdd = 10f;//cup和painting作用的参数
//ninja 
	public GameObject ObjHead;
	public Transform TrHeadContainer;
	public PackedSprite[] PSAllHead;
	private PackedSprite theCurHead;
	public GameObject ObjSkirt;
	private GameObject theSkirt;
	public GameObject ObjBaiFaAttack;
	private GameObject TheBaiFaAttack;//游戏内使用工具攻击时动画（例如拜发 标枪等）
	
//ninja run
	private float speed;//默认的忍者左右晃动时的速度系数
	private Vector3 prePos;//多点触控前一个触控的值
	private Vector3 upPos;//多点触控后一个触控的值，通过：收到点击按钮消息，判断是上还是下
	private Vector3 movePos;//用移动鼠标/手指的方式视角向下（通过NinjaAnim的transform实现，NinjaAnim.transform.localPosition）
	private float preYValue;
	private int intYLimit;//大跳限制；
	private MySecret.MyInt jumpCount;//二段跳；
	private bool isScreenAction;
	private bool isJump;
	private bool isDown;
	private bool isFly;
	private bool isToLineDown;
	private bool is0Degree;
	private bool isSkyToOtherSide;//是否在天上转换方向
	private bool isSkyToNormal;//在天上结束状态，转回normal摄像机；
	private bool isBambooDie;
	private bool isBladeDie;
	private Transform TrBambooInsideNinja;//记录在竹筒内的相关物体，实现旋转
	private bool is180Degree;
	private bool isRotate;

//Ninja Cloud
	private bool isShowNinja = false;//
	public GameObject ObjCloudAppear;//云出现动画
	public GameObject ObjCloudTrail;//飞行云轨迹（随忍者移动）
	private GameObject theCloudTrail;//飞行云轨迹
	
//飞行动画要求：  Anim_SkillName 与 cloud同时开始播放动画（音效？）
//					Anim_MonkeyFly 于 monkey到达指定位置后开始
//					monkey到达指定位置后监天解锁，开启监天，云效果（配置各个坐标位置） 玩家回归初始位置
//						更改trail： >8000：super 3000<<8000：friend1 <3000：friend0
//					以trail理念开启相关
	public Transform TrMonkeyCloud;//插入飞行动画
//ninja score 
	public Transform TrCoinDes;//coin tips animation
//	coin settlement
	private float mCoinNum = 0;//游戏内的coin数目
	private float mCoinTotal = 0;
	private int mAdd_Coin = 0;
	public float CoinNum
	{
		get{	return mCoinNum + PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mCoinNum = value - PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	public float CoinTotal
	{
		get{	return mCoinTotal + PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mCoinTotal = value - PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	private int Add_Coin
	{
		get{	return mAdd_Coin ^ PublicHolder.Instance.GlobalData.myintSecretor;	}
		set{	mAdd_Coin = value ^ PublicHolder.Instance.GlobalData.myintSecretor;		}
	}

//score settlement
	private float mScore_Before = 0;//按当前属性计算当前分数(不含本盘游戏属性)，游戏内比最佳时就以此项计算；若当前mScore大于最佳分数，则以此项作为新的最佳分数
	private float Score_Before
	{
		get{	return mScore_Before + PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mScore_Before = value - PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	private float mScore_Total;
	public float Score_Total	//最终分数
	{
		get{	return (int)Score_Base + (int)Score_LevelAdd + (int)Score_Character + (int)Score_Weapon + (int)Score_Other;	}	
	}
	private float mScore_Base = 0;//忍者基础分数
	private float Score_Base
	{
		get{	return mScore_Base + PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mScore_Base = value - PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	private float mScore_LevelAdd = 0;//基础分数调整
	private float Score_LevelAdd
	{
		get{	return mScore_LevelAdd + PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mScore_LevelAdd = value - PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	private float mScore_Character = 0;//忍者属性（特殊加成）
	private float Score_Character
	{
		get{	return mScore_Character + PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mScore_Character = value - PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	private float mScore_Weapon = 0;//忍者工具（击杀敌人）
	private float Score_Weapon
	{
		get{	return mScore_Weapon + PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mScore_Weapon = value - PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	private float mScore_Other = 0;//障碍物金锭等
	private float Score_Other
	{
		get{	return mScore_Other + PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mScore_Other = value - PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	
	private int mAdd_Level = 0;//加成加分等级
	private int Add_Level
	{
		get{	return mAdd_Level ^ PublicHolder.Instance.GlobalData.myintSecretor;	}
		set{	mAdd_Level = value ^ PublicHolder.Instance.GlobalData.myintSecretor;		}
	}
	private int mAdd_Character = 0;//忍者等级
	private int Add_Character
	{
		get{	return mAdd_Character ^ PublicHolder.Instance.GlobalData.myintSecretor;	}
		set{	mAdd_Character = value ^ PublicHolder.Instance.GlobalData.myintSecretor;		}
	}
	private int mAdd_Weapon = 0;//忍者工具
	private int Add_Weapon
	{
		get{	return mAdd_Weapon ^ PublicHolder.Instance.GlobalData.myintSecretor;	}
		set{	mAdd_Weapon = value ^ PublicHolder.Instance.GlobalData.myintSecretor;		}
	}
	private int mAdd_Other = 0;//忍者玉简数量加成
	private int Add_Other
	{
		get{	return mAdd_Other ^ PublicHolder.Instance.GlobalData.myintSecretor;	}
		set{	mAdd_Other = value ^ PublicHolder.Instance.GlobalData.myintSecretor;		}
	}
	
	//屏蔽障碍伤害
	private float mUnattackTime = 0f;
	private float flUnattackTime
	{
		get{	return mUnattackTime + PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mUnattackTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	private bool isTouchForBlade;//
	private float flTouchBladeTime;//判断是否是单次点击屏幕
	public static bool isChangingBG;//防止多次切换背景
	
	//龙技能相关数值
	//拼接屏蔽时间=获取屏蔽时间-临时屏蔽时间，若处于临时可屏蔽时间（已获取Unattackable）则不变化；否则为正开始计时（开始下一次获得）；
	//判断是否处于屏蔽状态为：(Time.timeSinceLevelLoad>=flUnattackTime)
	public GameObject ObjHornCD;//龙技能剩余laundry的倒计时
	public GameObject theHornCD;
	
	//龙鸽流相关变量
	private Vector3 v3DragonPos;//龙鹤下落时的位置
	private float flDragonNinjaPos;//ninja出现后下落的目的位置
	private bool isDragonNinjaDown;
	public Transform TrDragon;//龙跟踪时的位置
	public int iDragonIndex = 0;//标识龙的等级 1 ，2，3，4
	public SmoothMoves.BoneAnimation DragonAnim;//龙TrDragon挂这个脚本，移动TrDragon之下的站在placeholder上的动画；（底座不动）
	public Transform[] Transporter;//传送器TrHole摆放位置
	public SmoothMoves.BoneAnimation[] AnimTransporter;//传送器上的小动画(自动传送器TrHole有)
	private Texture2D thePic;
	private UnityEngine.Object picDragon;
	private bool isDragonToNinja = false;//龙2次飞到ninja头部
	private bool isDragonBGMoveDown;//BG向下移动到BG高度转折点
	private bool isDragonNinjaToPos1 = false;//ninja飞到头部位置1（背景刚好切到当前背景）
	private bool isDragonNinjaToPos2 = false;//ninja飞到头部位置2（背景刚好切到一定位置）
	private int fDragonScoreAdd;//ninja坐龙飞行的加分：最多一半的集气吃满
	private float fDragonFlyDistance;//效果是距离
	private bool isShowOnNewScene = false;
	private bool isDragonOut = true;
	private bool isSceneJump = false;//忍者飞行开启后，过渡到真实环境的动态
	private bool isSceneDown = false;//在placehold行程结束后进行的第二阶段
	private bool isScenePlace = false;//在placehold行程结束后进行的第二阶段状态
	private bool isBaiFaAttack;//使用baifa时一直使用gamobject攻击；不需要动画效果
	
	public GameObject ObjCloud;//背景过渡云
//Background Scene
	public GameObject[] InnerScene;//室内场景
	public GameObject[] OuterScene;//室外场景
//
	public GameObject GameBG;
	private Texture2D theGameBG;
	private UnityEngine.Object picGameBG;
	
	private Texture2D theSmallBG;
	private UnityEngine.Object picSmallBG;
	public Material[] matSmallBG;
	
	private GameObject ObjCurInnerScene;
	private GameObject ObjCurOuterScene;
	
	public static int intSceneChoice = 0;//不表明内外，只区分场景；0号场景为内，1号外；
	
	//平衡木、线部分
	public Transform TrLinesContainer;//底层总挂接
	public Transform[] TrLines;//平衡木
	public Transform[] TrLinePoint;//平衡木的下落点;
	
	private int iDistance;//方便提示忍者信息
	

	private MySecret.MyBool isUnattackable = false;//是否允许障碍无视；
	
	private GameObject theZhenYuan;
	private float mHaveZhenYuanTime = 0;//延长时间，每获得一次时间 +1min；
	private float haveZhenYuanTime
	{
		get{	return mHaveZhenYuanTime + PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mHaveZhenYuanTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	private bool isHaveZhenYuan = false;//非初始化，标识常驻

	public GameObject Dragon;
	public GameObject Dragon_Gold;
	private GameObject theDragon;
	private GameObject theDragon2;
	public Transform[]	TrDragonDisPos;//底层物体先初始化，tr指定位置loacalpos归零；
	
	private float iDragonTime;//飞行时间
	
	private GameObject theTianLun;
	
	//尝试火雨为场景界面上的，整合手榴弹image替换为火雨image
	public GameObject FireBuff;//炸弹buff特效
	public Transform TrFireRain;//火雨集中，暂无boss
	public GameObject ObjCameraShadow;
	public Transform[] theShadow;//影子
	public ParticleSystem ParLine;//线路充能特效
	public GameObject ObjParLine;
	
	//Boost 集气
	public static bool isOnBoosting;//屏蔽依赖类（金币）
	private int intBoostCount = 0;//有足够的集气值
	
	public float flPreMoveRate = 0.25f;//的背景过渡相关系数
	private float mHaveBoostTime;//落在线上开始计算；到位置开始显示（状态1.2（状态1的延时）的OnUpdate中执行相应逻辑）；
	private float flHaveBoostTime
	{
		get{	return mHaveBoostTime - PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mHaveBoostTime = value + PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	private bool isWaitBoosting;
	private bool isToBoostPlace;
	private bool isBoosting;
	private bool isBoostWillEnd = false;
	
	private bool isThundering;
	//Thunder 闪电
	//线上状态，
	//线下状态

	private int mThunderNum;
	private int iThunderNum
	{
		get{	return mThunderNum ^ PublicHolder.Instance.GlobalData.myintSecretor;	}
		set{	mThunderNum = value ^ PublicHolder.Instance.GlobalData.myintSecretor;		}
		
	}
	private GameObject theThuShield;
	//个数
	//速度

	//雷电坐标
	//雷电加速（下落）
	//特效
	private float FirstStageTimeGap = 0.2f;
	private float SecondStageTimeGap = 0.5f;
	private Vector3[] ThunderFirstStage;
	private Vector3[] ThunderSecondStage;
	private int iFirstStage;
	private int iSecondStage;
	private float ThunderDown;//下降倍数
	
	//Auto Coin Catch
	//判断磁场时间；
	private float mHaveAutoCoinTime;//磁场时间延长
	private float flHaveAutoCoinTime
	{
		get{	return mHaveAutoCoinTime + PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mHaveAutoCoinTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	private GameObject theCoinFollow;
	private bool isCoinFollowWarning;
	
	//Protect Shield
	private GameObject theProShield;
	public GameObject protectExp;//真元加护爆炸开始
	//判断加护时间
	private bool isProShieldWarning;
	private float mHaveProtectTime;//加护时间延长
	private float flHaveProtectTime
	{
		get{	return mHaveProtectTime + PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mHaveProtectTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	public bool isProtectShield = false;
	
	//EnemyKillRate
	private float flEnergyAdd;//集气增加
	private float mSpecialKillRate;//工具增加
	private float fSpecialKillRate
	{
		get{	return mSpecialKillRate + PublicHolder.Instance.GlobalData.myfloatSecretor;	}
		set{	mSpecialKillRate = value - PublicHolder.Instance.GlobalData.myfloatSecretor;		}
	}
	
	
//continue Ninja	
	public static List<int> listOfContinueNinja;
	public static List<int> listOfOurCharacter;
	public int iPreContinueNinja = 0;
	public bool isContinuePause = false;
	public bool isContinueForCoin = false;
	
	//Line Logic
	public Transform TrLineChasePoint;
	public Transform TrLineNinjaFoot;
	public Transform TrLineNotSeen;
	public Transform TrLineOverPos;
	private bool isLineStateChasing;//区分追逐和撤退状态；
	private bool isNinjaRetreat;//线下状态追逐结束，从角落撤退；
	private bool isNinjaGoForward;//线下状态忍者停止撤退，并逐渐前进
	private bool isLineReachNinjaFoot;//线追赶ninja尾部5单位长度
	public bool isLineToNotSeenPos;//线从不可见位置移回原位
	private bool isLineFallOver;//线完全下落成功判定
	
	private float fFixChaseTime = 5f;//追逐时间5秒线开始往回落
	private float flCurChaseTime = 0f;//判断达到中间追逐区域
	
	public CSSkillUpgarde csSkillUp;

	//ToolAnimation
	public PackedSprite PSToiletPaper;//厕纸image
	public GameObject ObjSmokeWhite;//团部的大白烟团，用于辅佐厕纸掉落
	public GameObject ObjToiletFall;//掉落的厕纸转（忍者saybye时）
	public GameObject ObjSmokeBandage;//点击屏幕后第一部发射的厕纸，带有烟纬效果

//CSEnemyInit
	public CSEnemyInit csEnemy;
//CSBtnAction
	public CSBtnManager csBtnManager;
	
	public GameObject ObjClearScreen;
//add coin effect
	public GameObject p_coinTrail;
	
	public GameObject EnemyToScore;//show the detail to score of enemy
	public Transform TrCoinBonus;//ninja bonus for number of coins
	public CCNumericSprite STCoinBonusValue;
	public PackedSprite PSBonusHint;
	
	public Transform TrCoinInGame;//coin在游戏中的提示（ingame material）
	public PackedSprite PSCoinHint;
	public SpriteText STJade;
	public SpriteText STCoin;//添加coin时加入相应的显示；（金币点击获取时的提示内容value ++；）
	public PackedSprite PSWeapon;//the weapon in (finalboard ingame)
	
	//finalboard animation
	public Transform TrFinalBoard;//结束板子从上掉下来的动画；
	public Transform TrFinalBoardLeft;//左边分数从左外边滑动进来(split view)
	public Transform TrfinalBoardRight;//右边数据从上一点一点下落显示（split view） Series数据部分；
	public Transform TrfinalBoardBtn;//按钮内容显示；（二选一动画）
	//数据显示：
	public Transform TrPerform;//最几行动画
	public Transform TrPerformBase;
	//进度条动画
	public Transform TrProgress;
	public Transform TrPerformLight;
	
	//score change label show
	public Transform TrScoreDetail;
	

	public PackedSprite PSPerfrom;//表演技艺
	public SpriteText STFinalDistance;//最终分数
	public CCNumericSprite STFinalScore;//
	public SpriteText STFinalCoinGet;//
	public SpriteText STFinalCoinAdd;//基础金币显示
	public PackedSprite PSYourTitle;//
//	celebrity
	public SpriteText STFame;//最终金币
	public PackedSprite PSBestScore;
		
	
	//before
	public Transform TrShareBtn;
	
	
	public Transform TrDragonHead;//图片，用于跳对应位置
	public Transform TrScoreAdd;
	public SpriteText STScoreAdd;
	
	public PackedSprite PSRunMode;//游戏内模式显示
	public Transform TrDoubleScore;//显示剩余时间双倍时间

	public Transform TrAnim_SkillName;//技能名称用于新手提示；替换标签：按左右键唤醒隔壁忍者，双击自己唤醒自己；
	public Transform TrAnim_SkillOutlook;//以下为技能解锁的外观信息
	
	private int[] ListOpenInt = new int[]{0,0,0,0,0};//更换相应值，继续NinjaList与opencost List
	private List<uint> ListOpenCost = new List<uint>
	{
			500,
			200,
			800,
			800,
			1000
	};
	
//continue
	public GameObject theContinueBoard;
	
	public int iContinueNum;
	private byte[] ninjaPrice = new byte[]{3,10,20,40};
	
	public CCNumericSprite[] STOpenItemPrice;
	private List<GameObject> ListOpenBtns = new List<GameObject>();
	public GameObject ObjOpenBtnContainer;
	public GameObject[] ObjOpenBtns;
	public GameObject p_OpenReward;//功能解锁获得动画
	public CCTipsHint[] CCOpenItems;
	
	public PackedSprite[] TrOpenState;
	
	public Transform[] TrOpenBtns;
	public Transform[] TrSelectHint;
	
	public static bool isOpenRush = false; 
	private float fRushNinjaPos;
	private float fRushAngle = 0f;
	private bool isRushPrepare = false;
	private bool isRushForward = false;
	private bool isRushBackward = false;
	private bool isRushing = false;
	private float fRushingTime = 0.3f;
	private bool isRushEnding = false;
	private bool isRushInputCtl = false;
	
//friend 
	public bool isReadMsg;
	public CCTipsHint CCMsgNum;//所有未读消息都显示在最上层的提示板内
	public CCScrollList SLFriendsList;
	public CCScrollList SLRankList;
	public CSReuseablePicture PSPoolLogo;
	public SpriteText STPoolName;
	public Transform[] BtnEnables;
	public SpriteText STFriend;
	public Transform[] BtnDisables;
	public SpriteText[] STBtnStates;//选中对方忍者时显示对方忍者的name-level，未选择状态显示：请选择忍者
	public GameObject p_Friend;
	public bool hasInitFriendList = true;
	public bool hasInitRankList = false;
	public int iFriendIndex;//the index of friend ninja pool
	public Transform TrFriendNinja;
	private bool isInitFriendNinja;
	public SmoothMoves.BoneAnimation Anim_FriendNinja;
	private bool isFirstInitFriendList = true;
	public bool isBonus;
	private bool isReadCompetitionReward = false;
	private int iLastRank = 0;//排名趋势五角星
	public GameObject ObjNewRankStart;
	public bool isShowNewRank = false;
	public bool isWeekNewRank = false;
	public UnityEngine.GameObject ObjUpPerTitle;
	
	public GameObject ObjNewTitle;
	private GameObject theNewTitle;
	public Transform TrMenuTitle;
	
	public bool isTitleChange;
	//new Anim
	public Transform TrCirclePos;//避免team code crush
	public Transform TrCharacterData;//避免team code crush
	public Transform[] TrTreasuresInGame;//避免team code crush
	
//Guide
	public GameObject ObjTutorial;
	public CSTutorialHint csTutorialHint;
	public bool isTutorialRestart = true;
	
//delete friend
	public Transform TrDelFriend;
	
//code for many singleton
	public static CSNinja singleNinja;
	
	public CSGlobalData.TutorialProperty SelectedTP;
	
	void Awake()
	{
		singleNinja = this;
	}

	public static Queue<GameObject> qSmokeFoot = null;
	
	public GameObject ObjPressLeft;
	public GameObject ObjPressRight;
//rank reward
	private int iRankRewardNum = 0;//决定listreward的元素个数，用于记录4个日期
	public List<int> listRankSpot = new List<int>();//ninja list no reward rank spot total 4
	public static List<int> listRankReward;//全局数据，4个

	public GameObject ObjRankReward;
	private bool isStartGetRankList = false;
	
	public GameObject ObjRankBonus;
	
	public Transform TrRank;
	
	public SpriteText STRankTitleDes;
	public Transform TrRankParent;
	public Transform TrRankBonusCD;
	public Transform TrRankNextBonus;
	
	public static float adjustDeltaTime;
	
	public Shader shaderTrans;
	
	public bool isFirstPlayGame = true;//为支付请求加入成功后无需请求服务器相应接口，直接更改值，此变量用以标识是否是返回界面
	
	public GameObject Obj7DaysReward;
	
	public GameObject ObjContinueLogic;
	
	public GameObject ObjFriendWindow;
	private GameObject theFriendWindow;
	
	public GameObject ObjAcceptEnergy;	
	private GameObject theContineInfo;
	public GameObject ObjContinueInfo;
	public GameObject ObjLevelUp;//等级升级
	public GameObject ObjTitleUp;
	public GameObject ObjOnlineNotice;//在线提示框
	public GameObject ObjGoToAppStore;
	public GameObject ObjQuickLooking;//sea refresh test
	public GameObject ObjTransferGuestToYixin;
	public GameObject ObjNameNinja;
	public GameObject ObjChangeToYixin;
	public GameObject ObjLevelUnlockExam;
	public GameObject ObjSkillName;
	private GameObject theSkillName;
	public GameObject ObjWaitChange;//换岛等待缓冲提示窗口
	
	public GameObject ObjPassFriend;
	public GameObject ObjKillFriend;
	private GameObject theKillFriendEffect;
	public GameObject ObjScoreDetail;
	private GameObject theScoreDetail;
	
	private GameObject theBroadCast;
	public GameObject ObjBroadCast;//广播
	public GameObject ObjGameOverRetry;
	private GameObject theGameOverRetry;
	public GameObject ObjGameCharacter;
	private GameObject theGameCharacter;//引用新手提示时用到的相应gameobject
	public GameObject ObjUpToolExp;
	public GameObject ObjBombSmoke;
	
	//升级特效 增强工具带
	public GameObject thuLine;
	public GameObject thuShield;
	public GameObject thuExplosure;
	
	public GameObject customerAttack;
	public GameObject ObjFriendCoin;
	
	public GameObject spiderAttack;
	public GameObject ZhenYuan;
	public GameObject protectShield;
	public GameObject ObjCoinFollow;
	public GameObject PreFireBuff;
	public GameObject PreFireBuff_Blue;
	public GameObject TianLun;
	//new add
	private int ifriend;
	private int iOpenIdx;
	private float mThunderTime;//闪电时间，因为包含2个阶段，所以声明为变量
	private bool isiPhone20 = false;
	private bool isCircleChangeToColor;
	private bool isCircleChangeToGrey;
	private bool isNormalChangeToColor;
	
	//--------------
	private float fRadius=0;
	private float fGreyFactor=0;
	
	private bool isFirstReadMsg = true;
	
	private bool isSkillTrigger;
	
	private Transform TrTutorialHint;
	
		//--------------
	
	private int iscore = 100;
	
	public static bool isTutorialNotControl = false;
	public static bool isFreeMove = false;
	public static int iTryTutorialNum = 0;
	public int iFingerTag = 0;
	private int iPauseTag = 0;
	private int iPauseTime = 0;
	private int iWordTag = 0;
	public Transform TrTutorialFocus;
	private float flFocusType;
	private float flFocusRadiusX;
	private float flFocusRadiusY;
	private int iMovtionHint = 0;
	private byte iUpgradeToolTag = 0;
	public bool isUnattack = false;
	public bool isGetFire = false;
	private bool isGetThunder = false;
	private bool isGetMagnet = false;
	private int iKillFriendNum = 0;
	
	private bool isNetFriend;
	private int iContinueIndex = -1;

	private bool isThisWeekNewScore = false;
	private bool isHistoryNewScore = false;
	private bool isBestScore = false;
	
	public PerformName Curpn;
	
	private float mGameTime = 0;
	private int mPauseCount = 0;
	private float mPauseTime = 0;
	private int mKillEnemy = 0;
	private int mKillEnemyScore = 0;
	private int mObstacle = 0;
	private int mObstacleScore = 0;
	private int mCoinScore = 0;
	private int mCoinCount = 0;
	private int mCoinTotalNum = 0;
	private int mTotalJumpCount = 0;
	private int mTotalRollDownCount = 0;
	private float mTotalFlyTime = 0;

	public Transform TrBeChangedTitle;
	private int[] iSceneIdx = new int[0];
	
	private bool isChangeOperationModeWhenTutorial;
	//New Ojbect Of Summer Ninja
	private byte LoadingNewPopUp = 0;
	
	private byte bPopUpIdx = 0;//current pop up window;
	
	public GameObject ObjShareForFriend;

	private bool isHaoJiaoAnim;

	private GameObject theLevelUp;
	private GameObject theTitleUp;
	private GameObject theQuickLoading;
	
	
	private int[] enemyAmount = new int[7];//0-cloth,1-obstacle,2-mon,3-general,4-bird,5-boss1,6-boss2;
	private byte[] itemAmount = new byte[14];//14  0-cake,1-hat,2-key,3-dino,4-robot,5-rocket,6-bat,7-drt,
//8-dragon,9-robin,10-fireball,11-thunderbolt,12-protectshield,13-magnet;
	private float[] itemTime = new float[14];//14  uncertainty use count or time of it;
	private int[] ControlID = new int[5];//5-2
	private int[] RunDistance = new int[7];//7-2
	private byte[] buyAmount = new byte[6];//1-jewel,2-coin,3-drt,4-bat,5-superbat,6-spider;
	private byte[] getAmount = new byte[6];//0-jewel,1-coin,2-passenger,3-running,4-superjump,5-firstjump
	
	private int iSyncBankIndex;
	
	private GameObject theSkirt_customer;//坐客价格裙子特效
}
