/*
 * Runs the menu and in-game buttons: Unity calls the Click* methods, and most of them return early
 * while isBtnNotWork is set. DisableBtn sets that lock, and Update lifts it after a real-time
 * timeout, though many callbacks lift it sooner. Update also steps several flag-driven ninja
 * animations frame by frame; the jump-to-play chain ends in a black fade whose iTween completion
 * calls GamePlay. Server actions check HeartBeat first and, if that fails, wait on
 * NetStatusChangedEvent; they then subscribe a result handler and send the request, and each
 * handler shown unsubscribes itself when called. Shared state lives mostly in
 * PublicHolder.Instance.GlobalData and the csNinja reference, and dialogs are instantiated from
 * prefabs, often lazily and cached in fields.
 */
using UnityEngine;

public class CSBtnManager : MonoBehaviour {
	
	/// <summary>
	/// Player controller that this class drives for animations, trail rendering, game start, pause
	/// counting and menu refreshes.
	/// </summary>
	public CSNinja csNinja;
	
	/// <summary>
	/// Shows the post-resume countdown digits "3", "2", "1"; ChangeCountDownText steps it by
	/// comparing its Text.
	/// </summary>
	public CCNumericSprite STCountDownNumber;
	/// <summary>
	/// Real time, from Time.realtimeSinceStartup, of the last countdown digit change; the next step
	/// fires 0.8 s after it.
	/// </summary>
	float flCountDownTime;
	/// <summary>
	/// While true, Update calls ChangeCountDownText every 0.8 real seconds until the count reaches
	/// its end.
	/// </summary>
	bool isCountDown = false;
	
	public GameObject Btn_pause;
	public GameObject ObjResume;
	
	public GameObject theBlack;
	
	/// <summary>
	/// Receives the texture captured by DoScreenShot; width and height below hold the screen size
	/// read at capture time.
	/// </summary>
	public Material MatSC1;
	private int width;
	private int height;
	public int intSCIndex;
	
	public Transform TrNinja;
	public float fltest;
	
	public Transform TrMenu;
	public Transform TrMenu_1U;
	public Transform TrMenu_1D;
	public Transform TrAllMenuRight;
	public Transform TrAllMenu1Up;
	public Transform TrAllMenu2Up;
	public Transform TrBtnNext;
	public Transform TrBtnPlay;
	public Transform TrBackToMenu1;
	
	public GameObject ObjSchool;
	public GameObject theSchool;
	
	public UIScrollList scrollListOpenItems;
	
	
	/// <summary>
	/// Shared click lock. Most Click* handlers return while it is true. DisableBtn sets it with a
	/// timeout that Update enforces, and NinjaShowOn sets it with no timeout, so only the landing
	/// in Update or a callback clears it.
	/// </summary>
	public bool isBtnNotWork = false;
	/// <summary>
	/// Master flag for the jump-to-play sequence in Update. The sub-flags below run in order:
	/// isNinjaJumpUp, isNinjaSky, isNinjaJumpDown1, isNinjaShakeCamera, then isNinjaJumpDown2.
	/// </summary>
	public bool isNinjaJumpToPlay = false;
	public GameObject ObjJumpSmoke;
	public bool isNinjaJumpUp = false;
	public bool isNinjaSky = false;
	/// <summary>
	/// Seconds left of the pause at the top of the jump; it is set to 1 and reduced by
	/// CSNinja.adjustDeltaTime each frame.
	/// </summary>
	public float flNinjaSkyTime;
	public bool isNinjaJumpDown1 = false;
	/// <summary>
	/// Real-time frame step used while shaking, because Time.timeScale is 0.1 in that phase and
	/// scaled time would crawl.
	/// </summary>
	public float flpreTime, flTimeDelt;
	/// <summary>
	/// Real time when the shake began; the shake phase ends 0.5 real seconds later.
	/// </summary>
	public float flNinjaPauseTime;
	public bool isNinjaJumpDown2 = false;
	public bool isNinjaShakeCamera = false;
	
	
	public Transform TrTreasureBox;
	public Transform TrBox;
	public PackedSprite PSTreaseType;
	public Transform TrLight;
	public Transform TrAllTreasure;
	/// <summary>
	/// Chooses where the revealed treasure flies and what DisableNewLogo refreshes: -1 means none,
	/// 0 the fan-tuan sprite, 1 the dragon sprite, and any other value the open-items list.
	/// </summary>
	public int iSpecialTreasure = 0;
	/// <summary>
	/// One display object per treasure kind, indexed in step with StrTreasureName and
	/// StrTreasureDes; ShowTreasure activates only the one whose index it is given.
	/// </summary>
	public Transform[] TrTreasures;
	public SpriteText STTreasureNum;
	public SpriteText STMissionRewardCoinNum;
	public GameObject ObjBoxExplosure;
	public Transform TrCloseTreasureBox;
	public SpriteText STTreasureTitle;
	public SpriteText STTreasureDes;
	/// <summary>
	/// Title and description lists are parallel, with 20 entries each, and are read with the same
	/// index in ShowTreasure. Entry 8 is the mission reward, whose description is empty because the
	/// coin amount is shown in its own label.
	/// </summary>
	private string[] StrTreasureName = new string[]{"开场冲刺","替身卷轴","疾风之球! ","烈火之球! ","雷盾之球! ","忍币","勾玉","铁锤","任务奖励",
					"晶石","牛奶","火腿","梅子饭团","三文鱼寿司","黄金鱼王寿司","凤凰羽毛","青龙","8级绝地光剑","8级龙豪笔","8级魔焰刀"};
	private string[] StrTreasureDes = new string[]{"驾驭你的召唤兽开场冲刺","抵挡一次伤害","发动绝影疾风步 ","召唤炎魂守卫进行攻击","获得雷神之盾进入无敌状态 ","可以用来购买角色和武器","稀有的宝玉","锻造升级你的武器","",
					"升级武器的稀有宝石","饲养召唤兽的牛奶","召唤兽最喜欢吃的肉","得分加5%","得分加10%","暴击加20%","收集100支解锁新召唤兽！","获得新召唤兽！快去试试吧！","“Bui！Bui！Bui！”（单次使用）",
					"召唤墨龙！（单次使用）","天火降临！（单次使用）"}; 
	
	/// <summary>
	/// Badge slots filled by CheckMenuNewLogoState: 0 new character, 1 new weapon, 2 dragon, 3
	/// speed mode.
	/// </summary>
	public Transform[] TrMenuNewLogo;
	
	public CCTipsHint STMissionNum;
	public CCTipsHint STNewTitleHint;
	public CCTipsHint STNewTeaching;
	public CCTipsHint STMonthlyCard;
	
	/// <summary>
	/// TrNinjaPos_NoSeen is where the ninja is placed before falling in; TrNinjaPos_Menu is its
	/// landing point on the menu.
	/// </summary>
	public Transform TrNinjaPos_NoSeen;
	public Transform TrNinjaPos_Menu;
	public Transform TrNinjaPos_NoSeen_Forward;
	/// <summary>
	/// Distance between the off-screen point and the menu point, computed once in Start.
	/// </summary>
	public float fPreMagnitude;
	public bool isNinjaJumpUpShow = false;
	public bool isNinjaJumpShow = false;
	public bool isPlayStandAnim = false;
	
	
	public GameObject p_DailyMission;
	public GameObject theDailyMission;
	
	public Transform TrArena;
	public Transform TrTutorial;
	
	public GameObject p_buyEnergy;
	public GameObject theBuyEnergy;
	
	public PackedSprite PSFanTuan;
	public GameObject ObjFanTuanExp;
	
	
	public UIScrollList SLOpenItems;
	public UIListItemContainer ObjOpenWeapon;
	public CSReuseablePicture PSOpenWeapon;
	public PackedSprite PSOpenWepName;
	
	public Transform TrSetting;
	public CCScrollList SLTutorialList;
	public Transform TrFanTuanAdd;
	public SpriteText STFanTuanAdd;
	/// <summary>
	/// Bonus label per iFanTuanIndex 0 to 3. Entry 0 is empty because ShowFanTuan hides the label
	/// when no special fan tuan is chosen.
	/// </summary>
	private string[] StrFanTuan = new string[]{"","分数+5%","分数+10%","暴击+20%"};
	public Transform TrBtnHome;
	public Transform TrNotYourTurn;
	
	/// <summary>
	/// Static handle to the live instance, assigned in Start.
	/// </summary>
	public static CSBtnManager singleBtnManager;
	
	public GameObject ObjCharacter;
	public GameObject theObjCharacter;
	public GameObject ObjWeapon;
	public GameObject theObjWeapon;
	public GameObject ObjDragon;
	public GameObject theObjDragon;
	
	public CCTipsHint STFeedRewardNum;
	
	public GameObject ObjBuyDialog;
	private GameObject theBuyDialog;
	public GameObject ObjBuyMaterial;
	private GameObject theBuyMaterial;
	public GameObject ObjBuyCoin;
	private GameObject theBuyCoin;
	
	public GameObject ObjNinjaTitle;
	
	private int iBuyIndex;
	
	public GameObject ObjAddFriend;
	public GameObject theAddFriend;
	public GameObject ObjPurchasedHint;
	
	public SpriteText STVersion;
	
	public GameObject ObjSetting;
	public GameObject ObjMessage;
	
	public GameObject ObjDialog;
	
	public GameObject ObjActivityCode;
	
	public GameObject ObjForceQuit;
	
	public GameObject ObjUnlockSpeedMode;
	public GameObject ObjOpenSpeedMode;
	
	public Transform TrNinjaLevelProgress;
	public SpriteText STNinjaLevelProgress;
	public Transform TrBuyOpenItemFree;
	public Transform TrBuyOpenItemMoney;
	public CCNumericSprite STBuyOpenItemCost;
	
	public Transform TrMissionLogo;
	public Transform TrRankNextCDBg;
	public Transform[] TrHideBtns;
	public Transform TrPlayBtn_Normal;
	public Transform TrPlayBtn_Speed;
	
	public GameObject ObjReward;
	
	private string mJadeToSync = "";
	
	
	void Start ()
	{
		// The static handle is set first so other components can reach this manager as soon as
		// Start runs.
		singleBtnManager = this;
		fPreMagnitude = (TrNinjaPos_NoSeen.position - TrNinjaPos_Menu.position).magnitude;
		
		ShowMenu1Items();
		
		// The rank-countdown background is shown only while the stored IsRankNextCD flag is still
		// 0 or missing.
		if(PlayerPrefs.GetInt ("IsRankNextCD", 0) == 0)
		{
			TrRankNextCDBg.gameObject.SetActive(true);
		}
		
		// After 20 seconds the next mission click re-reads system activity; ClickMission restarts
		// this timer.
		Invoke("EnableReadSystemActivity", 20);
	}
	
	/// <summary>
	/// Shows the free icon when BuyOpenItemIndex is 0 and the coin icon otherwise, then prints the
	/// cost at that index. For example, index 0 gives free scale 1 and money scale 0; after one egg
	/// is opened, ClickCloseTreasureBox2 raises the index to 1 and the displayed price becomes
	/// buyOpenItemCost[1].
	/// </summary>
	private void ShowBuyOpenItemState()
	{
		CSGlobalData tmpGlobalData = PublicHolder.Instance.GlobalData;
		TrBuyOpenItemFree.localScale = Vector3.one * (tmpGlobalData.BuyOpenItemIndex == 0?1:0);
		TrBuyOpenItemMoney.localScale = Vector3.one * (tmpGlobalData.BuyOpenItemIndex == 0?0:1);
		
		STBuyOpenItemCost.Text = tmpGlobalData.buyOpenItemCost[tmpGlobalData.BuyOpenItemIndex].ToString();
	}
	
	
	/// <summary>
	/// Weapon index 1 plays picture animation 4 and index 2 plays animation 5. The name sprite uses
	/// index minus 1, so weapon 2 shows name frame 1.
	/// </summary>
	private void AddOpenWeapon()
	{
		if(PublicHolder.Instance.GlobalData.iWeaponIndex == 1)
		{
			PSOpenWeapon.DoAnim(4);
		}
		else if(PublicHolder.Instance.GlobalData.iWeaponIndex == 2)
		{
			PSOpenWeapon.DoAnim(5);
		}
		PSOpenWepName.DoAnim(PublicHolder.Instance.GlobalData.iWeaponIndex - 1);
		
		// The weapon entry is inserted at slot 1 only while the list holds 8 items or fewer;
		// RemoveOpenWeapon uses the same count rule, so calling either twice does not add or
		// remove twice.
		if(SLOpenItems.Count <= 8)
		{
			SLOpenItems.InsertItem(ObjOpenWeapon, 1);
		}
		SLOpenItems.ScrollListTo(0);
	}
	
	private void RemoveOpenWeapon()
	{
		if(SLOpenItems.Count > 8)
		{
			SLOpenItems.RemoveItem(1, false);
		}
	}
	
	/// <summary>
	/// Nothing runs until GlobalData exists. The button lock and the countdown are checked against
	/// real time so they keep working while Time.timeScale is 0 during a pause.
	/// </summary>
	void Update ()
	{
		if(PublicHolder.Instance.GlobalData == null)
		{
			return;
		}
		
		if(isBtnNotWorkCountDown && (Time.realtimeSinceStartup - lastRealTime) > maxTimeOut)
		{
			isBtnNotWorkCountDown = false;
			isBtnNotWork = false;
		}
		
		if(isCountDown && (Time.realtimeSinceStartup > flCountDownTime + 0.8f))
		{
			ChangeCountDownText();
		}
		
		// All the ninja movement below happens only in the menu state; in-game motion is handled
		// elsewhere.
		if(PublicHolder.Instance.GlobalData.theGameState == GameState.GameMenu)
		{
			// Landing slide: the ninja moves toward the menu point at 610 units per adjusted
			// second and snaps once it is within 10 units.
			if(isNinjaJumpShow)
			{
				if((TrNinja.position - TrNinjaPos_Menu.position).magnitude > 10f)
				{
					TrNinja.position -= CSNinja.adjustDeltaTime * (TrNinja.position - TrNinjaPos_Menu.position).normalized * 610;
				}
				else
				{
					// The snap lands 30 units left of the menu point, and the button lock set in
					// NinjaShowOn is cleared here.
					TrNinja.position = TrNinjaPos_Menu.position + new Vector3(-30, 0, 0);
					
					isNinjaJumpShow = false;
					isBtnNotWork = false;
					
					// Without a stand request the per-character idle plays. With one, "Floor"
					// plays first and "stand" follows 1 s later.
					if(!isPlayStandAnim)
					{
						PlayMenuCharacterAnim();
					}
					else
					{
						csNinja.NinjaAnim.animation.Play("Floor");
						Invoke("PlayStandAnim", 1);
						isPlayStandAnim = false;
					}
					
					// Landing smoke is parented to the main camera so it moves with the view.
					GameObject tmpOb = (GameObject)Instantiate(csNinja.p_smokedown, TrNinjaPos_Menu.position + new Vector3(-10, -17,0), Quaternion.identity);
					tmpOb.transform.parent = Camera.mainCamera.transform;
					isBtnNotWork = false;
				}
			}
			
			// Takeoff for the arena jump: the trail is turned off above y 150, and the ninja heads
			// for the forward off-screen point at 600 units per adjusted second until the landing
			// phase starts.
			if(isNinjaJumpUpShow)
			{
				if(TrNinja.position.y > 150)
				{
					DisableTrailRender();
				}
				if(!isNinjaJumpShow)
				{
					if((TrNinja.position - TrNinjaPos_NoSeen_Forward.position).magnitude > 0)
					{
						TrNinja.position -= CSNinja.adjustDeltaTime * (TrNinja.position - TrNinjaPos_NoSeen_Forward.position).normalized * 600;
					}
				}
				else
				{
					isNinjaJumpUpShow = false;
				}
			}
				
			// Each phase below ends by clearing its own flag and setting the next, so only one
			// phase moves the ninja in any frame.
			if(isNinjaJumpToPlay)
			{
				if(isNinjaJumpUp)
				{
					// Rises 300 right and 1000 up per adjusted second until local y reaches 500,
					// then switches to the 1-second sky pause at scale 0.8.
					if(TrNinja.localPosition.y < 500)
					{
						TrNinja.localPosition += new Vector3(CSNinja.adjustDeltaTime*300,CSNinja.adjustDeltaTime*1000,0f);
					}
					else
					{
						isNinjaJumpUp = false;
						isNinjaSky = true;
						flNinjaSkyTime = 1;
						TrNinja.localScale = Vector3.one*0.8f;
					}
				}
				
				if(isNinjaSky)
				{
					flNinjaSkyTime -= CSNinja.adjustDeltaTime;
					// When the pause ends the ninja is moved back down to y 200 and starts
					// falling, with an enlarged trail and the fall sound.
					if(flNinjaSkyTime < 0)
					{
						csNinja.EnlargeTrailRender();
						TrNinja.localPosition = new Vector3(TrNinja.localPosition.x, 200, TrNinja.localPosition.z);
						isNinjaJumpDown1 = true;
						csNinja.NinjaAnim.animation.Play("down");
						isNinjaSky = false;
						CSAudioControl.singleAudio.PlayAU_OPFall();
					}
				}
				
				if(isNinjaJumpDown1)
				{
					if(TrNinja.localPosition.y > 50)
					{
						// Subtracting a negative x moves the ninja right: each adjusted second it
						// goes 200 right and 1500 down, until local y is 50 or less.
						TrNinja.localPosition -= new Vector3(CSNinja.adjustDeltaTime*-200,CSNinja.adjustDeltaTime*1500,0f);
					}
					else
					{
						isNinjaJumpDown1 = false;
						// Impact slow motion: at timeScale 0.1 the shake clip is sped to 20, so it
						// still plays at twice its normal rate (0.1 × 20 = 2).
						Time.timeScale = 0.1f;
						if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle)
						{
							TrArena.animation.Play("Anim_MenuShake");
							TrArena.animation["Anim_MenuShake"].speed = 20;
						}
						else
						{
							TrMenu.gameObject.animation.Play("Anim_MenuShake");
							TrMenu.animation["Anim_MenuShake"].speed = 20;
						}
						
						// Both timestamps start at the same moment so the first shake frame
						// measures a real-time step from impact.
						flNinjaPauseTime = flpreTime = Time.realtimeSinceStartup;
						isNinjaShakeCamera = true;
					}
				}
				
				if(isNinjaShakeCamera)
				{
					// Real-time delta, because scaled time runs at a tenth of normal speed during
					// the shake.
					flTimeDelt = Time.realtimeSinceStartup - flpreTime;
					flpreTime = Time.realtimeSinceStartup;
					// Pins the menu's x to 0 and z to 20 every frame, so only its y follows the
					// shake clip.
					TrMenu.localPosition = new Vector3(0,TrMenu.localPosition.y,20);
					// For 0.5 real seconds the ninja sinks 100 and drifts 50 right per real
					// second. After that, time scale and clip speed go back to 1 and the final
					// drop begins.
					if(Time.realtimeSinceStartup - flNinjaPauseTime < 0.5f)
					{
						TrNinja.localPosition -= new Vector3(flTimeDelt*-50,flTimeDelt*100,0f);
						flpreTime = Time.realtimeSinceStartup;
					}
					else
					{
						isNinjaShakeCamera = false;
						Time.timeScale = 1;
						if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle)
						{
							TrArena.animation["Anim_MenuShake"].speed = 1;
						}
						else
						{
							TrMenu.animation["Anim_MenuShake"].speed = 1;
						}
						isNinjaJumpDown2 = true;
					}
				}
				
				// The final drop runs at 300 right and 1500 down per adjusted second until local y
				// passes -300. The screen then fades to black over 0.2 s, and the fade's
				// completion calls GamePlay.
				if(isNinjaJumpDown2)
				{
					if(TrNinja.localPosition.y > -300)
					{
						TrNinja.localPosition -= new Vector3(CSNinja.adjustDeltaTime*-300,CSNinja.adjustDeltaTime*1500,0f);
					}
					else
					{
						TrMenu.gameObject.animation.Stop();
						isNinjaJumpDown2 = false;
						theBlack.SetActive(true);
						iTween.ColorTo(theBlack, iTween.Hash("a", 1, "time", 0.2f, "oncomplete", "GamePlay", "oncompletetarget", gameObject));
						isNinjaJumpToPlay = false;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Resets the run speed to 1 and stops all clips, then starts the idle chosen for the ninja in
	/// use. Names not listed fall back to "run".
	/// </summary>
	public void PlayMenuCharacterAnim()
	{
		csNinja.NinjaAnim["run"].speed = 1;
		csNinja.NinjaAnim.animation.Stop();
		switch(PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName)
		{
		case NinjaName.TieJia:
			csNinja.NinjaAnim.animation.Play("run");
			csNinja.NinjaAnim.animation.CrossFade("baifa");
			break;
		case NinjaName.monkey:
			csNinja.NinjaAnim.animation.Play("wukong");
			break;
		case NinjaName.AJMD:
			csNinja.NinjaAnim.animation.Play("run-ji");
			csNinja.NinjaAnim.animation.CrossFade("tiejia");
			csNinja.NinjaAnim["run-ji"].speed = 1;
			break;
		case NinjaName.XiaoShimei:
			csNinja.NinjaAnim.animation.Play("run-girl");
			csNinja.NinjaAnim.animation.Play("sigui2");
			csNinja.NinjaAnim["run-girl"].speed = 1;
			break;
		case NinjaName.Sigui:
			csNinja.NinjaAnim.animation.Play("run");
			csNinja.NinjaAnim.animation.CrossFade("sigui3");
			csNinja.NinjaAnim["run-girl"].speed = 1;
			break;
		case NinjaName.Baifa:
			csNinja.NinjaAnim.animation.Play("run-white");
			csNinja.NinjaAnim["run-white"].speed = 1;
			break;
		default:
			csNinja.NinjaAnim.animation.Play("run");
			break;
		}
	}
	
	/// <summary>
	/// Steps "3" to "2" to "1", resetting the timer each time so every step is 0.8 real seconds
	/// apart. Any other text hides the digits and resumes the game. Traced from a resume at real
	/// time 0: "2" at 0.8, "1" at 1.6, and the game resumes at 2.4.
	/// </summary>
	void ChangeCountDownText()
	{
		if(STCountDownNumber.Text == "3")
		{
			STCountDownNumber.Text = "2";
			flCountDownTime = Time.realtimeSinceStartup;
		}
		else if(STCountDownNumber.Text == "2")
		{
			STCountDownNumber.Text = "1";
			flCountDownTime = Time.realtimeSinceStartup;
		}
		else
		{
			STCountDownNumber.transform.localScale = Vector3.zero;
			
			isCountDown = false;
			
			GameResume();
		}
		
	}
	
	/// <summary>
	/// Lock length in real seconds, set by DisableBtn.
	/// </summary>
	private float maxTimeOut = 1f;
	private float lastRealTime = 0;
	private bool isBtnNotWorkCountDown = false;
	
	/// <summary>
	/// Locks clicks for _time real seconds. Update clears the lock once that time has passed, and
	/// callbacks may clear it sooner. A new call restarts the timer with the new length, so
	/// DisableBtn(2) in OnStartGame replaces the 20-second lock from ClickPlayBtn.
	/// </summary>
	public void DisableBtn(float _time)
	{
		// Cancels any pending EnableBtn invoke so it cannot release this new lock early.
		CancelInvoke("EnableBtn");
		lastRealTime = Time.realtimeSinceStartup;
		maxTimeOut = _time;
		isBtnNotWork = true;
		isBtnNotWorkCountDown = true;
	}
	
	public bool isGamePause = false;
	
	float preTimeScale;
	float prePauseTime;
	bool isTutorialResume = false;
	/// <summary>
	/// Starts a run. The path depends on GameMode: Normal asks the server, Battle only plays the
	/// fan-tuan animation, and every other mode goes straight to the ready sequence.
	/// </summary>
	public void ClickPlayBtn()
	{
		if(isBtnNotWork)
		{
			return;
		}
		
		// A long 20-second lock covers the server round trip; the start, error and buy-energy
		// paths shorten or clear it.
		DisableBtn(20);
		
		// A full collection is forced before the run begins.
		System.GC.Collect();
		
		// Records which ninja started the run so the continue logic in CSNinja can refer back to
		// it.
		csNinja.iPreContinueNinja = (int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
		
		if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle 
			|| PublicHolder.Instance.GlobalData.theGameMode == GameMode.Normal)
		{
			// With no special fan tuan chosen (index 0) and no energy left, Normal and Battle runs
			// cannot start: the buy-energy dialog opens and the lock is released at once.
			if(PublicHolder.Instance.GlobalData.iFanTuanIndex == 0 && PublicHolder.Instance.GlobalData.Energy.Energy <= 0)
			{
				ShowBuyEnergy();
				isBtnNotWork = false;
				return;
			}
		}
		
		switch(PublicHolder.Instance.GlobalData.theGameMode)
		{
		case GameMode.Normal:
			if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
			{
				// Removing before adding keeps exactly one subscription even if the button is
				// pressed again while a connection attempt is pending.
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickPlayBtn_NormalMode;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickPlayBtn_NormalMode;
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				PublicHolder.Instance.GlobalData.EnableServer(false);
			}
			else
			{
				OnClickPlayBtn_NormalMode(true);
			}
			break;
		case GameMode.Battle:
			EnterSelectOpponent();
			break;
		default:
			// Modes other than Normal and Battle, such as Tutorial, start locally; the pending
			// stand animation is cancelled so it cannot override the "op" clip scheduled 1 s
			// later.
			if(theSchool != null)
			{
				theSchool.GetComponent<CSNinjaSchool>().HideSchoolForAMoment();
			}
			
			CancelInvoke("PlayStandAnim");
			Invoke("NinjaReadyToPlay", 1);
			isGamePause = false;
			break;
		}
	}
		
	void EnterSelectOpponent()
	{
		PSFanTuan.transform.animation.Play();
	}
	
	/// <summary>
	/// Runs after a connection attempt or directly when the heartbeat passes. On failure only the
	/// wait circle is hidden, and the 20-second lock from ClickPlayBtn stays until it times out.
	/// </summary>
	void OnClickPlayBtn_NormalMode(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickPlayBtn_NormalMode;
		
		if(isSuccess)
		{
			CSGlobalData tmpGlobalData = PublicHolder.Instance.GlobalData;
		
			PublicHolder.Instance.NetworkCallback.Callback_StartGame_Event -= OnStartGame;
			PublicHolder.Instance.NetworkCallback.Callback_StartGame_Event += OnStartGame;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			// Queued packets are dropped before the start request so it is not sent behind earlier
			// traffic.
			tmpGlobalData.client.ClearAllSendPackages();
			tmpGlobalData.client.StartGame(tmpGlobalData.myId, tmpGlobalData.DeviceInfo, 
						1, (byte)tmpGlobalData.iWeaponIndex, (byte)tmpGlobalData.iFanTuanIndex, true);
		}
	}
	
	/// <summary>
	/// Handles the server's answer to StartGame. Row 0 holds the return code in column 0; on
	/// success columns 1 to 8 carry the game token, energy (2, 3), bank (5 then 4, in that order),
	/// fame (6), title (7) and server time (8).
	/// </summary>
	void OnStartGame(bool isSuccess, DataFormat.Table tab)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_StartGame_Event -= OnStartGame;
		
		// A failed call, a null table or an empty table leaves everything unchanged, including the
		// button lock.
		if(isSuccess && tab != null && tab.Value.Count > 0)
		{
			DisableBtn(2);
		
			int returnCode = 0;
			// An unparseable return code counts as 0, so it takes the success branch and relies on
			// the token check below.
			if(!int.TryParse(tab.Value[0][0],out returnCode))
			{
				returnCode = 0;
			}
			switch(returnCode)
			{
			case 0:
				uint hash = 0;
				if(!uint.TryParse(tab.Value[0][1], out hash))
				{
					hash = 0;
				}
				// A token that is 0 or unparseable stops the start with an error message before
				// any state is changed.
				if(hash <= 0)
				{
					CSReceiveRewardDialog.Instance.ShowReceivedWord("数据异常!",2);
					return;
				}
				PublicHolder.Instance.GlobalData.GameToken = hash;
				
				PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][2], tab.Value[0][3]);
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][5], tab.Value[0][4],true);
				
				int title = 0;
				if(!int.TryParse(tab.Value[0][7], out title))
				{
					title = 0;
				}
				uint fame = 0;
				if(!uint.TryParse(tab.Value[0][6], out fame))
				{
					fame = 0;
				}
				
				PublicHolder.Instance.GlobalData.Title.CoverTitleSystem(fame, (byte)title);
				PublicHolder.Instance.GlobalData.UpdateSystemTimeFromServer(tab.Value[0][8],false);
				
				#region 通知服务器扣除道具，在启动游戏时就扣除，防止crash 没扣除(杀进程，人太多)
				csNinja.CheckWeponAndSkill();
				#endregion
				
				CSAudioControl.singleAudio.PlayAu_NinjaGetSkillball();
				GameObject tmpGlowSprite = (GameObject)Instantiate(ObjFanTuanExp);
				tmpGlowSprite.transform.parent = PSFanTuan.transform;
				tmpGlowSprite.transform.localPosition = new Vector3(0,0,-20);
				
				PSFanTuan.transform.animation.Play();
				
				// Pending invokes are cancelled first so NinjaReadyToPlay runs once, 1 s from now,
				// even after repeated responses.
				CancelInvoke("PlayStandAnim");
				CancelInvoke("NinjaReadyToPlay");
				Invoke("NinjaReadyToPlay", 1);
				isGamePause = false;
				break;
			case -1://version wrong
				GenForceQuit(0,returnCode);
				break;
			case -2://verification wrong
				GenForceQuit(1,returnCode);
				break;
			case -3://special weapon error
				CSReceiveRewardDialog.Instance.ShowReceivedWord("数据异常: 特殊武器已被使用!",2);
				PublicHolder.Instance.GlobalData.iWeaponIndex = 0;
				RemoveOpenWeapon();
				break;
			case -4://special fantuan error
				CSReceiveRewardDialog.Instance.ShowReceivedWord("数据异常: 特殊饭团已被使用!",2);
				PublicHolder.Instance.GlobalData.iFanTuanIndex = 0;
				ShowFanTuan();
				break;
			case -5://fantuan not enough
				CSReceiveRewardDialog.Instance.ShowReceivedWord("饭团不足!",2);
				// For "not enough", the server's energy numbers are in columns 1 and 2 rather than
				// 2 and 3 as in the success row.
				PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][1],tab.Value[0][2]);
				ShowBuyEnergy();
				break;
			default:
				break;
			}
		}
	}
	
	/// <summary>
	/// Creates the force-quit dialog; OnStartGame passes hint 0 for return code -1 and hint 1 for
	/// -2, along with the code itself.
	/// </summary>
	public void GenForceQuit(int _idx,int _errorCode)
	{
		GameObject tmpOb = (GameObject)Instantiate(ObjForceQuit);
		tmpOb.GetComponent<CSForceQuit>().iForceHint = _idx;
		tmpOb.GetComponent<CSForceQuit>().ErrorCode = _errorCode;
	}
	
	/// <summary>
	/// Starts the pre-run show. The ninja is put under the main camera and plays "op"; the sword
	/// colour changes at 0.4 s, the jump sound plays at 1.9 s and the jump starts at 2 s. The menu
	/// halves slide out meanwhile.
	/// </summary>
	void NinjaReadyToPlay()
	{
		PublicHolder.Instance.GlobalData.isUpdateMessage = true;
		
		// Parenting to the camera lets the jump in Update use local coordinates relative to the
		// view.
		TrNinja.parent = Camera.mainCamera.transform;
		csNinja.NinjaAnim.animation.Stop();
	
		csNinja.NinjaAnim.animation.Play("op");
		// Earlier schedules are cancelled so a repeated call does not stack duplicate jumps or
		// sounds.
		CancelInvoke("PlayNinjaJumpAudio");
		CancelInvoke("NinjaJumpToPlay");
		CancelInvoke("MenuSceneChangeColor");
		Invoke("PlayNinjaJumpAudio",1.9f);
		Invoke("NinjaJumpToPlay",2);
		Invoke("MenuSceneChangeColor", 0.4f);
		
		iTween.Stop(TrMenu_1D.gameObject);
		iTween.Stop(TrMenu_1U.gameObject);
		
		// The upper menu slides to y 200 and the lower one to y -200 over 0.5 s; the lower tween's
		// completion hides the menu panel.
		iTween.MoveTo(TrMenu_1U.gameObject, iTween.Hash(  "y",200, "time",0.5f, "islocal",true));
		iTween.MoveTo(TrMenu_1D.gameObject, iTween.Hash(  "y",-200, "time",0.5f, "islocal",true, "oncomplete", "DeactiveMenu1", "oncompletetarget", gameObject));
		
		// A chosen special weapon's entry leaves the open-items list once the run begins.
		if(PublicHolder.Instance.GlobalData.iWeaponIndex != 0)
		{
			RemoveOpenWeapon();
		}
	}
	
	void MenuSceneChangeColor()
	{
		CSAudioControl.singleAudio.PlayAu_ShowSword();
		csNinja.NormalChangeToColor(PublicHolder.Instance.GlobalData.ninjaInUse.SwordName, true);
	}
	
	void PlayNinjaJumpAudio()
	{
		CSAudioControl.singleAudio.PlayAU_OPJump();
	}
	
	/// <summary>
	/// Setting both flags hands control to Update's jump-to-play phases; the smoke stays behind on
	/// the menu because it is parented to TrMenu.
	/// </summary>
	void NinjaJumpToPlay()
	{
		isNinjaJumpToPlay = true;
		isNinjaJumpUp = true;
		GameObject tmpOb = (GameObject)Instantiate(ObjJumpSmoke, TrNinjaPos_Menu.position + new Vector3(-7, -5, 0), Quaternion.identity);
		tmpOb.transform.parent = TrMenu.transform;
	}
	
	/// <summary>
	/// Called by iTween when the black fade finishes. It releases the lock, moves the ninja out
	/// from under the camera to (-150, 150) at scale 0.3 for play, starts the run and stops the
	/// menu music.
	/// </summary>
	public void GamePlay(){
		
		isBtnNotWork = false;
		
		PublicHolder.Instance.GlobalData.isUICameraMove = false;
		// The ninja goes to the camera's parent, so it no longer moves with the camera as it did
		// during the menu jump.
		TrNinja.parent = Camera.mainCamera.transform.parent;
		TrNinja.position = new Vector3(-150 , 150 , TrNinja.position.z);
		TrNinja.localScale = Vector3.one*0.3f;
		csNinja.PlayTheGame();
		DisableTrailRender();
		
		CSAudioControl.singleAudio.Au_Main.Stop();
	}
	
	/// <summary>
	/// Freezes the game behind a dimmed overlay and shows the resume panel. Its tweens ignore time
	/// scale because GamePause sets Time.timeScale to 0 at the end.
	/// </summary>
	public void ClickPauseBtn ()
	{
		// In Tutorial the current time scale is saved so GameResume can restore it instead of
		// forcing 1, and the tutorial's own overlay is hidden while paused.
		if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
		{
			preTimeScale = Time.timeScale;
			csNinja.csTutorialHint.theBlack.renderer.enabled = false;
		}
		isGamePause = true;
		
		CSAudioControl.singleAudio.StopBGMusic(false);
		
		PublicHolder.Instance.GlobalData.EnableBtnCountDown(0.2f);
		
		iTween.ScaleTo(Btn_pause,iTween.Hash("scale", Vector3.zero, "time", 0.1f,"ignoretimescale",true));
		
		ObjResume.SetActive(true);
		ObjResume.GetComponent<CSOnEnable>().Show();
		
		csNinja.csEnemy.ShowDistance();
		
		theBlack.active = true;
		iTween.Stop(theBlack);
		iTween.ColorTo(theBlack, iTween.Hash("a",0.6f, "time", 0.05f,"ignoretimescale",true));
		
		GamePause();
		
		// The home button is hidden in Battle, so a pause there cannot lead back to the menu.
		if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle)
		{
			TrBtnHome.localScale = Vector3.zero;
		}
		else
		{
			TrBtnHome.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Movement buttons are hidden only in operation mode 0 outside Tutorial. The pause count is
	/// raised, and the real start time is stored for GameResume's duration sum.
	/// </summary>
	void GamePause()
	{
		if(PublicHolder.Instance.GlobalData.iOperationMode == 0 && PublicHolder.Instance.GlobalData.theGameMode != GameMode.Tutorial)
		{
			csNinja.HideMovtionBtns();
		}
		Time.timeScale = 0;
		csNinja.PauseCount += 1;
		prePauseTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Resuming is delayed: this only hides the panel and restarts the countdown from "3". Update
	/// resumes the game through ChangeCountDownText about 2.4 real seconds later.
	/// </summary>
	public void ClickResumeBtn()
	{
		PublicHolder.Instance.GlobalData.EnableBtnCountDown(5);
		
		// Drops any scheduled GamePause invoke so it cannot refreeze the game during the
		// countdown.
		CancelInvoke("GamePause");
		
		STCountDownNumber.Text = "3";
		STCountDownNumber.transform.localScale = Vector3.one;
		if(ObjResume.activeSelf)
		{
			ObjResume.GetComponent<CSOnEnable>().Hide();
		}
		isCountDown = true;
		flCountDownTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Adds the real time spent paused to csNinja.PauseTime. Paused at 100.0 and resumed at 112.4,
	/// it adds 12.4, countdown included.
	/// </summary>
	void GameResume()
	{
		csNinja.csEnemy.HideDisMark();
		
		csNinja.PauseTime += Time.realtimeSinceStartup - prePauseTime;
		isGamePause = false;
		
		PublicHolder.Instance.GlobalData.isBtnClick = false;
		
		if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
		{
			Time.timeScale = preTimeScale;
			csNinja.csTutorialHint.theBlack.renderer.enabled = true;
		}
		else
		{
			Time.timeScale = 1;
		}
		
		if(PublicHolder.Instance.GlobalData.iOperationMode == 0)
		{
			csNinja.EnlargeMovtionBtns();
		}
		
		// If a continue board is open, its 10-second countdown restarts instead of the overlay
		// clearing and the music resuming.
		if(csNinja.theContinueBoard != null)
		{
			csNinja.theContinueBoard.GetComponent<CSContinueNinjaLogic>().StartCountDown(10);
		}
		else
		{
			theBlack.renderer.material.color = Vector4.zero;
			TheBlackaTo0();
			
			CSAudioControl.singleAudio.PlayBGWhenContinue();
		}
		
		Btn_pause.transform.localScale = Vector3.one;
		// The countdown digits are hidden again after 0.5 s as a second safeguard.
		Invoke("EmptyCountDownWord", 0.5f);
	}
	
	void EmptyCountDownWord()
	{
		STCountDownNumber.transform.localScale = Vector3.zero;
	}
	
	void TheBlackaTo0()
	{
		theBlack.active = false;
	}
	
	void ClickContinueBtn()
	{
		csNinja.ContinueGame();
	}
	
	void ClickScreenShotTest()
	{
		if(intSCIndex > 2)
			return;
		intSCIndex = 1;
		StartCoroutine("DoScreenShot");
	}
	
	// Reads the drawn screen as the share capture does and shows it on MatSC1.
	System.Collections.IEnumerator DoScreenShot()
	{
		yield return new WaitForEndOfFrame();
		width = Screen.width;
		height = Screen.height;
		Texture2D tex = new Texture2D(width, height);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		MatSC1.mainTexture = tex;
	}
	
	/// <summary>
	/// Fades to black over 0.5 s; MenuStoreShow then runs at full black, hides the menu and fades
	/// back out after a 0.3 s delay.
	/// </summary>
	void ClickMenuToStoreBtn()
	{
		if(isBtnNotWork)
		{
			return;
		}
		theBlack.active = true;
		iTween.ColorTo(theBlack, iTween.Hash("a",1, "time", 0.5f,  "oncomplete", "MenuStoreShow", "oncompletetarget", gameObject));
	}
	
	/// <summary>
	/// The menu is hidden and reset to local (0, 0, 20), and the ninja plays "run". TheBlackaTo0
	/// turns the overlay off when the fade ends.
	/// </summary>
	void MenuStoreShow()
	{
		TrMenu.gameObject.SetActive(false);
		TrMenu.localPosition = new Vector3(0,0,20);
		csNinja.NinjaAnim.animation.Play("run");
		iTween.ColorTo(theBlack, iTween.Hash("a",0, "time", 0.3f,"delay", 0.3f,"oncomplete", "TheBlackaTo0", "oncompletetarget", gameObject));
	}
	
	/// <summary>
	/// The state switches to GameMenu before the fade, so Update's menu animations are live when
	/// the menu reappears; the fade ignores time scale in case play was frozen.
	/// </summary>
	public void ClickEndSceneToMenu()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(1);
		PublicHolder.Instance.GlobalData.theGameState = GameState.GameMenu;
		theBlack.active = true;
		iTween.ColorTo(theBlack, iTween.Hash("a",1, "time", 0.5f, "ignoretimescale",true, "oncomplete", "EndSceneMenuShow", "oncompletetarget", gameObject));
	}
	
	/// <summary>
	/// Runs at full black. The run is reset, menu 1 is shown and the score board hidden before the
	/// ninja returns to the menu.
	/// </summary>
	public void EndSceneMenuShow()
	{
		csNinja.GameOverInitial();
		
		ShowMenu1();
		
		csNinja.FinalScoreBoardHide();
		
		csNinja.NinjaAtMenu();
		TrMenu.gameObject.SetActive(true);
		TrMenu.localPosition = new Vector3(0,0,20);
		
		iTween.Stop(theBlack);
		// Clearing these flags makes the rank and friend lists rebuild the next time they are
		// needed.
		CSNinja.singleNinja.hasInitRankList = false;
		CSNinja.singleNinja.hasInitFriendList = false;
		iTween.ColorTo(theBlack, iTween.Hash("a",0, "time", 0.1f,"oncomplete", "UpdateRankCompetition", "oncompletetarget", gameObject));
	}
	
	/// <summary>
	/// Called when the fade-in ends. It turns the overlay off and refreshes the rank competition
	/// only when GlobalData does not need a full re-initialisation.
	/// </summary>
	void UpdateRankCompetition()
	{
		TheBlackaTo0();
		if(!PublicHolder.Instance.GlobalData.IsNeedInitAgain)
		{
			csNinja.UpdateRankCompetition();
		}
	}
	
	void ShowNewRank()
	{
		csNinja.ShowNewRankAnim();
	}
	
	/// <summary>
	/// Invoked 0.1 s after UpdateOpenItemAndStartBtn so the list scrolls back to its start after
	/// the items refresh; coin and jade counts are refreshed too.
	/// </summary>
	void MoveScrollList()
	{
		scrollListOpenItems.ScrollListTo(0);
		
		UpdateMoneyView();
	}
	
	/// <summary>
	/// Quits from the pause screen. Time scale goes back to 1 at once, and the countdown is stopped
	/// so Update cannot call GameResume after the player has left.
	/// </summary>
	public void ClickResumeSceneToMenu()
	{
		// While the background is changing, the clouds are turned off before the run is reset.
		if(CSNinja.isChangingBG)
		{
			csNinja.ObjCloud.GetComponent<CSCloudControl>().DisableCloud();
		}
		if(csNinja.csTutorialHint != null)
		{
			csNinja.csTutorialHint.gameObject.SetActive(false);
		}
		csNinja.GameOverInitial();
		
		PublicHolder.Instance.GlobalData.theGameState = GameState.GameMenu;
		Time.timeScale = 1;
		Btn_pause.transform.localScale = Vector3.one;
		ObjResume.GetComponent<CSOnEnable>().Hide();
		theBlack.active = true;
		iTween.Stop(theBlack);
		iTween.ColorTo(theBlack, iTween.Hash("a",1, "time", 0.5f, "ignoretimescale",true, "oncomplete", "ResumeSceneToMenu", "oncompletetarget", gameObject));
		STCountDownNumber.transform.localScale = Vector3.zero;
		isCountDown = false;
	}
	
	/// <summary>
	/// Runs at full black. It opens the title dialog if a title exam is pending, shows menu 1, puts
	/// the ninja back and fades in; the mode resets to Normal at the end.
	/// </summary>
	void ResumeSceneToMenu()
	{
		if(PublicHolder.Instance.GlobalData.isTitleExam)
		{
			Instantiate(ObjNinjaTitle);
		}
	
		Time.timeScale = 1;
		
		ShowMenu1();
		
		csNinja.NinjaAtMenu();
		TrMenu.gameObject.SetActive(true);
		TrMenu.localPosition = new Vector3(0,0,20);
		
		iTween.ColorTo(theBlack, iTween.Hash("a",0, "time", 0.3f,"ignoretimescale",true,"oncomplete", "TheBlackaTo0", "oncompletetarget", gameObject));
		
		PublicHolder.Instance.GlobalData.theGameMode = GameMode.Normal;
		
	}
	
	void PlayStandAnim()
	{
		csNinja.NinjaAnim.animation.Play("stand");
	}

	void UpdateMoneyView()
	{
		csNinja.UpdateCoinNum();
		
		csNinja.UpdateJadeNum();
	}
	
	/// <summary>
	/// Chooses normal (non-speed) play and slides to the second menu panel.
	/// </summary>
	void ClickNormalNextBtn()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(0.5f);
		PublicHolder.Instance.GlobalData.isSpeedMode = false;
		PublicHolder.Instance.GlobalData.theGameMode = GameMode.Normal;
		ShowMenu2Items();
	}
	
	/// <summary>
	/// Speed mode is entered only on the third path. A best score under 500000 shows the unlock
	/// dialog; the first click after unlocking shows the opening dialog and records the visit;
	/// later clicks enter speed mode.
	/// </summary>
	public void ClickWindNextBtn()
	{
		if(isBtnNotWork)
		{
			return;
		}

		// Example: a best of 499999 shows the unlock dialog on every click. A best of 500000 shows
		// the opening dialog once and enters on the next click.
		if(!CheckIfUnlockSpeedMode())
		{
			CSDataTool.Instance.SetString("isSpeedModeOpen","1",true);
			Instantiate(ObjUnlockSpeedMode);
			return;
		}
		else if(CSDataTool.Instance.GetString("isEnterSpeedMode","0",true) == "0")
		{
			CSDataTool.Instance.SetString("isEnterSpeedMode","1",true);
			CSDataTool.Instance.SetString("isSpeedModeOpen","1",true);
			Instantiate(ObjOpenSpeedMode);
			return;
		}
		
		// Speed mode shares GameMode.Normal; isSpeedMode alone marks the difference.
		DisableBtn(0.5f);
		PublicHolder.Instance.GlobalData.isSpeedMode = true;
		PublicHolder.Instance.GlobalData.theGameMode = GameMode.Normal;
		ShowMenu2Items();
	}
	
	/// <summary>
	/// Unlock rule: the total best score must be at least 500000.
	/// </summary>
	bool CheckIfUnlockSpeedMode()
	{
		return PublicHolder.Instance.GlobalData.totalBestScore >= 500000;
	}
	
	/// <summary>
	/// Slides panel 1 in and panel 2 out. Running tweens on every moving part are stopped first, so
	/// fast toggling between panels does not leave two tweens fighting over one object.
	/// </summary>
	public void ShowMenu1Items()
	{
		CSAudioControl.singleAudio.PlayAu_UIChangeRankTab();
		
		CheckMenuNewLogoState();
		
		TrAllMenu1Up.gameObject.SetActive(true);
		
		iTween.Stop(TrAllMenu2Up.gameObject);
		iTween.Stop(TrAllMenu1Up.gameObject);
		iTween.Stop(TrBackToMenu1.gameObject);
		iTween.Stop(TrBtnNext.gameObject);
		iTween.Stop(TrBtnPlay.gameObject);
		iTween.Stop(TrMissionLogo.gameObject);
		
		// Panel 2 slides to x 300 and is deactivated when its tween completes; panel 1 comes in
		// from there after a 0.2 s delay.
		iTween.MoveTo(TrAllMenu2Up.gameObject, iTween.Hash(  "x",300, "time",0.5f, "islocal",true, "oncomplete", "DeactiveMenu2Up", "oncompletetarget", gameObject));
		
		iTween.MoveTo(TrAllMenu1Up.gameObject, iTween.Hash(  "x",0, "time",0.5f, "delay",0.2f,  "islocal",true));
		iTween.MoveTo(TrBackToMenu1.gameObject, iTween.Hash(  "x",-300, "time",0.5f,  "islocal",true));
		
		// The two lower buttons trade places: Next rises to y -95 after 0.5 s while Play drops to
		// y -200; ShowMenu2Items does the reverse.
		iTween.MoveTo(TrBtnNext.gameObject, iTween.Hash(  "y",-95, "time",0.5f, "delay",0.5f, "islocal",true));
		iTween.MoveTo(TrBtnPlay.gameObject, iTween.Hash(  "y",-200, "time",0.5f, "islocal",true));
		
		iTween.MoveTo(TrMissionLogo.gameObject, iTween.Hash("x", -33f, "islocal",true, "time", 0.3f));
	}
	
	/// <summary>
	/// Mirror of ShowMenu1Items. It also picks the normal or speed play button, then refreshes open
	/// items, the egg price, the fan tuan and the special weapon entry.
	/// </summary>
	public void ShowMenu2Items()
	{
		TrPlayBtn_Normal.gameObject.SetActive(!PublicHolder.Instance.GlobalData.isSpeedMode);
		TrPlayBtn_Speed.gameObject.SetActive(PublicHolder.Instance.GlobalData.isSpeedMode);
		
		CSAudioControl.singleAudio.PlayAu_UIChangeRankTab();
		
		TrAllMenu2Up.gameObject.SetActive(true);
		
		iTween.Stop(TrAllMenu1Up.gameObject);
		iTween.Stop(TrAllMenu2Up.gameObject);
		iTween.Stop(TrBackToMenu1.gameObject);
		iTween.Stop(TrBtnNext.gameObject);
		iTween.Stop(TrBtnPlay.gameObject);
		iTween.Stop(TrMissionLogo.gameObject);
		
		iTween.MoveTo(TrAllMenu1Up.gameObject, iTween.Hash(  "x",300, "time",0.5f, "islocal",true, "oncomplete", "DeactiveMenu1Up", "oncompletetarget", gameObject));
		
		iTween.MoveTo(TrAllMenu2Up.gameObject, iTween.Hash(  "x",0, "time",0.5f, "delay",0.2f, "islocal",true));
		iTween.MoveTo(TrBackToMenu1.gameObject, iTween.Hash(  "x",-150, "time",0.5f, "delay",0.5f,  "islocal",true));
		iTween.MoveTo(TrBtnNext.gameObject, iTween.Hash(  "y",-200, "time",0.5f, "islocal",true));
		iTween.MoveTo(TrBtnPlay.gameObject, iTween.Hash(  "y",-95, "time",0.5f, "islocal",true));
		
		iTween.MoveTo(TrMissionLogo.gameObject, iTween.Hash("x", 0f, "islocal",true, "time", 0.3f));
		
		csNinja.UpdateMenu2View();
		UpdateOpenItemAndStartBtn();
		ShowBuyOpenItemState();
		ShowFanTuan();
		
		// The weapon entry is added when a special weapon is chosen and removed when none is.
		if(PublicHolder.Instance.GlobalData.iWeaponIndex != 0)
		{
			AddOpenWeapon();
		}
		else
		{
			RemoveOpenWeapon();
		}
	}
	
	void DeactiveMenu1Up()
	{
		TrAllMenu1Up.gameObject.SetActive(false);
	}
	
	void ClickBackToMenu()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(0.5f);
		
		if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle)
		{
		}
		else
		{
			ShowMenu1Items();
		}
	}
	
	/// <summary>
	/// Shows the menu panel through CSOnEnable. Outside Battle it slides the halves back in and
	/// snaps the sub-panels to the layout that ShowMenu1Items ends with, without animating them.
	/// </summary>
	public void ShowMenu1()
	{
		TrMenu_1D.parent.gameObject.SetActive(true);
		TrMenu_1D.parent.GetComponent<CSOnEnable>().Show();
		
		if(PublicHolder.Instance.GlobalData.theGameMode != GameMode.Battle)
		{
			iTween.Stop(TrMenu_1U.gameObject);
			iTween.Stop(TrMenu_1D.gameObject);
			iTween.Stop(TrAllMenu1Up.gameObject);
			iTween.Stop(TrAllMenu2Up.gameObject);
			
			iTween.MoveTo(TrMenu_1U.gameObject, iTween.Hash(  "y",0, "time",0.5f,"delay",0.2f,"islocal",true));
			iTween.MoveTo(TrMenu_1D.gameObject, iTween.Hash(  "y",0, "time",0.5f,"delay",0.2f, "islocal",true));
			
			TrAllMenu1Up.gameObject.SetActive(true);
			// These positions match ShowMenu1Items' end state: panel 1 at x 0, panel 2 at x 300
			// and inactive, back button at x -300, mission logo at x -33, Next at y -95 and Play
			// at y -200.
			TrAllMenu1Up.localPosition = new Vector3(0,TrAllMenu1Up.localPosition.y, TrAllMenu1Up.localPosition.z);
			TrAllMenu2Up.gameObject.SetActive(false);
			TrAllMenu2Up.localPosition = new Vector3(300, TrAllMenu2Up.localPosition.y,TrAllMenu2Up.localPosition.z);
			TrBackToMenu1.localPosition = new Vector3(-300, TrBackToMenu1.localPosition.y,TrBackToMenu1.localPosition.z);
			
			TrMissionLogo.localPosition = new Vector3(-33, TrMissionLogo.localPosition.y,TrMissionLogo.localPosition.z);
			
			TrBtnNext.localPosition = new Vector3(TrBtnNext.localPosition.x, - 95, TrBtnNext.localPosition.z);
			TrBtnPlay.localPosition = new Vector3(TrBtnPlay.localPosition.x, - 200, TrBtnPlay.localPosition.z);
			
			CheckMenuNewLogoState();
			
			// Any open school screen is destroyed rather than hidden when menu 1 returns.
			if(theSchool != null)
			{
				Destroy(theSchool);
			}
		}
	}
	
	void DeactiveMenu2Up()
	{
		TrAllMenu2Up.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Same 0.5 s slide-out as in NinjaReadyToPlay, ending with the menu panel hidden.
	/// </summary>
	public void HideMenu1()
	{
		iTween.Stop(TrMenu_1U.gameObject);
		iTween.Stop(TrMenu_1D.gameObject);
		iTween.MoveTo(TrMenu_1U.gameObject, iTween.Hash(  "y",200, "time",0.5f, "islocal",true));
		iTween.MoveTo(TrMenu_1D.gameObject, iTween.Hash(  "y",-200, "time",0.5f, "islocal",true,"oncomplete", "DeactiveMenu1", "oncompletetarget", gameObject));
	}
	
	/// <summary>
	/// The fan-tuan sprite is visible, tinted grey at 0.5, when a special fan tuan is chosen or
	/// energy is above 0, and hidden otherwise. Its frame and the bonus label both use
	/// iFanTuanIndex, whose values 1 to 3 are set in RewardTreasure2.
	/// </summary>
	public void ShowFanTuan()
	{
		if(PublicHolder.Instance.GlobalData.iFanTuanIndex != 0 || PublicHolder.Instance.GlobalData.Energy.Energy > 0)
		{
			PSFanTuan.transform.localScale = Vector3.one;
			PSFanTuan.renderer.material.color = new Color(0.5f,0.5f,0.5f,1);
		}
		else
		{
			PSFanTuan.transform.localScale = Vector3.zero;
		}
		PSFanTuan.DoAnim(PublicHolder.Instance.GlobalData.iFanTuanIndex);
		
		// Index 0 hides the bonus label; index 2, for example, shows StrFanTuan entry 2.
		if(PublicHolder.Instance.GlobalData.iFanTuanIndex != 0)
		{
			TrFanTuanAdd.localScale = Vector3.one;
			STFanTuanAdd.Text = StrFanTuan[PublicHolder.Instance.GlobalData.iFanTuanIndex];
		}
		else
		{
			TrFanTuanAdd.localScale = Vector3.zero;
		}
	}
	
	/// <summary>
	/// The view refresh happens now; the scroll back to the start and the money refresh follow 0.1
	/// s later in MoveScrollList.
	/// </summary>
	public void UpdateOpenItemAndStartBtn()
	{
		Invoke("MoveScrollList",0.1f);
		csNinja.UpdateOpenItemView();
	}
	
	/// <summary>
	/// Hides the menu panel only if it is still active, because CSOnEnable.Hide is called on it.
	/// </summary>
	void DeactiveMenu1()
	{
		if(TrMenu_1D.parent.gameObject.activeSelf)
		{
			TrMenu_1D.parent.GetComponent<CSOnEnable>().Hide();
		}
	}
	
	/// <summary>
	/// Recomputes every menu badge from stored flags and GlobalData.
	/// </summary>
	void CheckMenuNewLogoState()
	{
		// HandleDragon is called with the phoenix before HavePiece is read, and the logo shows
		// only with at least one piece and a stored "1" in DragonNewState.
		PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(DragonName.Phenix);
		if(PublicHolder.Instance.GlobalData.dragonHandler.HavePiece >= 1)
		{
			string tmpS = CSDataTool.Instance.GetString("DragonNewState","0",true);
			if(tmpS == "1")
			{
				TrMenuNewLogo[2].localScale = Vector3.one;
			}
			else
			{
				TrMenuNewLogo[2].localScale = Vector3.zero;
			}
		}
		else
		{
			TrMenuNewLogo[2].localScale = Vector3.zero;
		}
		// Until ShowDragon stores "1" in DragonFeedLogo, the dragon badge is forced on whatever
		// the piece check decided.
		if(PlayerPrefs.GetString("DragonFeedLogo","0") == "0")
		{
			TrMenuNewLogo[2].localScale = Vector3.one;
		}
		
		// The weapon badge shows when SwordNewState holds "1" or GlobalData flags a new weapon.
		string tmpWeaponS = CSDataTool.Instance.GetString("SwordNewState","0",true);
		if(tmpWeaponS == "1" || PublicHolder.Instance.GlobalData.isNewWeapon)
		{
			TrMenuNewLogo[1].localScale = Vector3.one;
		}
		else
		{
			TrMenuNewLogo[1].localScale = Vector3.zero;
		}
		
		if(PublicHolder.Instance.GlobalData.isNewCharacter)
		{
			TrMenuNewLogo[0].localScale = Vector3.one;
		}
		else
		{
			TrMenuNewLogo[0].localScale = Vector3.zero;
		}
		
		CheckIfClickSpeedMode();
		
		// The mission badge carries a count, while the title badge shows 1 for a pending hint or
		// exam and 0 otherwise.
		STMissionNum.HintBadgeNum = PublicHolder.Instance.GlobalData.GetMissionAndActivityNum();
		
		if(PublicHolder.Instance.GlobalData.isShowNewTitleHint || PublicHolder.Instance.GlobalData.Title.HasTitleExam())
		{
			STNewTitleHint.HintBadgeNum = 1;
		}
		else
		{
			STNewTitleHint.HintBadgeNum = 0;
		}
		
		RefreshNoFinishTitleMissionAndTutorial();
		
		// The monthly-card badge shows when unclaimed monthly jades remain or when no days are
		// left on the card.
		if(PublicHolder.Instance.GlobalData.TheMonthlyCard.iMonthlyJades > 0 || 
			PublicHolder.Instance.GlobalData.TheMonthlyCard.iMonthlyDays == 0)
		{
			STMonthlyCard.HintBadgeNum = 1;
		}
		else
		{
			STMonthlyCard.HintBadgeNum = 0;
		}
		
		ShowDragonFeedRewardNum();
	}
	
	/// <summary>
	/// Shows badge 3 or shrinks it with a spring tween.
	/// </summary>
	public void CheckIfClickSpeedMode()
	{
		// && binds tighter than ||, so this reads: the open flag was never set, OR (best score at
		// least 500000 AND the speed mode was never entered). Traced with the flag set to "1", a
		// best of 600000 and isEnterSpeedMode "0": the badge shows.
		if(CSDataTool.Instance.GetString("isSpeedModeOpen","0",true) == "0"
			|| PublicHolder.Instance.GlobalData.totalBestScore >= 500000
			&& PlayerPrefs.GetString("isEnterSpeedMode","0") == "0")
		{
			TrMenuNewLogo[3].localScale = Vector3.one;
		}
		else if(TrMenuNewLogo[3].localScale == Vector3.one)
		{
			// The shrink tween starts only when the badge is at full scale, so it is not restarted
			// on every check.
			iTween.ScaleTo(TrMenuNewLogo[3].gameObject, iTween.Hash("scale",Vector3.zero, 
					"time", 0.2f, "easetype",iTween.EaseType.spring
					));
		}
	}
	
	public void ShowDragonFeedRewardNum()
	{
		STFeedRewardNum.HintBadgeNum = PublicHolder.Instance.GlobalData.CheckDragonFeedRewardNum();
	}
	
	/// <summary>
	/// The teaching badge adds unfinished tutorials and unfinished title missions; with 2 and 1 it
	/// shows 3.
	/// </summary>
	public void RefreshNoFinishTitleMissionAndTutorial()
	{
		STNewTeaching.HintBadgeNum = PublicHolder.Instance.GlobalData.Tutorial.NotFinishTutorialCount() + 
								PublicHolder.Instance.GlobalData.Tutorial.NotFinishTitleMissionCount();
	}
	
	/// <summary>
	/// Hides or shows the right-hand menu column and the lower menu while a sub-screen such as
	/// character, weapon or dragon is open.
	/// </summary>
	public void ChangeAllMenuItemsState(bool isShow)
	{
		TrAllMenuRight.gameObject.SetActive(isShow);
		TrMenu_1D.gameObject.SetActive(isShow);
	}
	
	/// <summary>
	/// Opens the character screen, creating it once and reusing it afterwards.
	/// </summary>
	void ClickCharacter()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(1);
		// The ninja is shrunk to 0.4 and moved to (-40, 0, 200) to fit the character screen.
		TrNinja.localScale = Vector3.one*0.4f;
		TrNinja.localPosition = new Vector3(-40, 0, 200);
		
		if(theObjCharacter == null)
		{
			theObjCharacter = (GameObject)Instantiate(ObjCharacter);
		}
		theObjCharacter.SetActive(true);
		theObjCharacter.GetComponent<CSCharacterControl>().ShowSelf();
		
		ChangeAllMenuItemsState(false);
	}
	
	void ClickWeapon()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(1);
		if(theObjWeapon == null)
		{
			theObjWeapon = (GameObject)Instantiate(ObjWeapon);
		}
		theObjWeapon.SetActive(true);
		theObjWeapon.GetComponent<CSWeaponControl>().ShowSelf();
		ChangeAllMenuItemsState(false);
	}
	
	void HideMenuForPerformance()
	{
		TrMenu_1D.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Brings the ninja back onto the menu. A plain call slides it straight in; an arena jump first
	/// leaps off the screen and then falls back. The lock set here has no timeout; Update's landing
	/// branch clears it.
	/// </summary>
	public void NinjaShowOn(bool isStandAnim = false, bool isArenaJump=false)
	{
		csNinja.NinjaAnim.Stop();
		isNinjaJumpUp = false;
		isNinjaJumpUpShow = false;
		
		// Arena jump timeline: takeoff movement starts after 0.05 s, and after 1.2 s the ninja is
		// moved to the off-screen point and falls with its trail on.
		if(isArenaJump)
		{
			GameObject tmpOb = (GameObject)Instantiate(csNinja.p_smokejump, TrNinjaPos_Menu.position + new Vector3(-10, -10,0), Quaternion.identity);
			tmpOb.transform.parent = Camera.mainCamera.transform;
			
			csNinja.NinjaAnim.animation.Play("jump");
			Invoke("PlayNinjaJumpOnArena",1.2f);
			Invoke("PlayNinjaJumpOnDelay",0.05f);
		}
		else
		{
			TrNinja.localScale = Vector3.one*0.4f;
			isNinjaJumpShow = true;
		}
		isBtnNotWork = true;
		// A stand request makes the landing in Update play "Floor" and then "stand" 1 s later.
		if(isStandAnim)
		{
			isPlayStandAnim = true;
		}
	}
	
	void PlayNinjaJumpOnDelay()
	{
		isNinjaJumpUpShow = true;
	}
	
	/// <summary>
	/// The takeoff flag is cleared and the ninja is moved to the off-screen point before the
	/// landing flag is set, so Update switches from the takeoff branch to the landing branch.
	/// </summary>
	void PlayNinjaJumpOnArena()
	{
		isNinjaJumpUpShow = false;
		TrNinja.position = TrNinjaPos_NoSeen.position;
		csNinja.NinjaAnim.animation.Play("fall");
		EnableTrailRender();
		isNinjaJumpShow = true;
	}
	
	void DisableTrailRender()
	{
		csNinja.DisableTrailRender();
	}
	void EnableTrailRender()
	{
		csNinja.EnableTrailRender();
	}
	
	/// <summary>
	/// Dragon feeding info is fetched from the server only until ShowDragon marks it as loaded;
	/// later clicks open the screen directly.
	/// </summary>
	void ClickDragon()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(1);
		
		if(!PublicHolder.Instance.GlobalData.isGetDragonFeedInfo)
		{
			if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
			{
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickDragon;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickDragon;
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				PublicHolder.Instance.GlobalData.EnableServer(false);
			}
			else
			{
				OnClickDragon(true);
			}
		}
		else
		{
			ShowDragon();
		}
	}
	
	void OnClickDragon(bool isSuccess)
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickDragon;
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedInfo_Event -= OnGetDragonFeedInfo;
			PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedInfo_Event += OnGetDragonFeedInfo;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.GetDragonFeedInfo(PublicHolder.Instance.GlobalData.myId,true);
		}
	}
	
	/// <summary>
	/// Each dragon i from 1 to DragonKind-1 reads three columns of row 0 starting at 3i-3. Dragon 1
	/// uses columns 0 to 2 and dragon 2 uses columns 3 to 5; dragon 0 is skipped.
	/// </summary>
	void OnGetDragonFeedInfo(bool isSuccess,DataFormat.Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedInfo_Event -= OnGetDragonFeedInfo;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if(isSuccess && tab != null)
		{
			for(int i=1; i<PublicHolder.Instance.GlobalData.DragonKind; i++)
			{
				PublicHolder.Instance.GlobalData.DragonList[i].ResetFeedState(tab.Value[0][3*i-3], tab.Value[0][3*i-2], tab.Value[0][3*i-1]);
			}
			ShowDragon();
		}
	}
	
	/// <summary>
	/// Marks feed info as loaded, then opens the dragon screen, created once and reused afterwards.
	/// </summary>
	void ShowDragon()
	{
		PublicHolder.Instance.GlobalData.isGetDragonFeedInfo = true;
		if(theObjDragon == null)
		{
			theObjDragon = (GameObject)Instantiate(ObjDragon);
		}
		theObjDragon.SetActive(true);
		theObjDragon.GetComponent<CSDragonControl>().ShowSelf();
		
		// The first opening stores "1" in DragonFeedLogo, which ends the forced dragon badge in
		// CheckMenuNewLogoState.
		if(PlayerPrefs.GetString("DragonFeedLogo","0") == "0")
		{
			PlayerPrefs.SetString("DragonFeedLogo","1");
			TrMenuNewLogo[2].localScale = Vector3.zero;
		}
		
		ChangeAllMenuItemsState(false);
	}
	
	int mLastPos;
	/// <summary>
	/// Opens the store at tab pos. Unsaved changes on an open character screen, or failing that a
	/// weapon screen, are synced to the server first, and the store opens in the sync callback.
	/// </summary>
	public void ShowPurchaseView(int pos)
	{
		// Kept in a field because OnShowPurchaseView is passed as a callback with no arguments.
		mLastPos = pos;
		if(theObjCharacter != null)
		{
			CSCharacterControl tempController = theObjCharacter.GetComponent<CSCharacterControl>();
			if(tempController.IsNinjaOperated())
			{
				tempController.SyncNinjaInfoFromServer(true, OnShowPurchaseView);
			}
			else
			{
				OnShowPurchaseView();
			}
		}
		else if(theObjWeapon != null)
		{
			CSWeaponControl tempController = theObjWeapon.GetComponent<CSWeaponControl>();
			if(tempController.IsWeaponOperated())
			{
				tempController.SyncWeaponInfoFromServer(true, OnShowPurchaseView);
			}
			else
			{
				OnShowPurchaseView();
			}
		}
		else
		{
			OnShowPurchaseView();
		}
	}
	
	/// <summary>
	/// The buy dialog is created once and reused; each call selects the tab stored in mLastPos.
	/// </summary>
	private void OnShowPurchaseView()
	{
		if(theBuyDialog == null)
		{
			theBuyDialog = (GameObject)Instantiate(ObjBuyDialog);
		}
		theBuyDialog.GetComponent<CSBuyDialog>().ShowPurchaseView(mLastPos);
	}
	
	/// <summary>
	/// Tab 0 is jade and ClickShowCoins uses tab 1. If the continue screen has paused play, CSNinja
	/// is told the store was opened from there.
	/// </summary>
	public void ClickShowJade()
	{
		if(isBtnNotWork)
		{
			return;
		}
		if(csNinja.isContinuePause)
		{
			csNinja.isContinueForCoin = true;
		}
		ShowPurchaseView(0);
	}
	public void ClickShowCoins()
	{
		if(isBtnNotWork)
		{
			return;
		}
		
		if(csNinja.isContinuePause)
		{
			csNinja.isContinueForCoin = true;
		}
		ShowPurchaseView(1);
	}
	
	/// <summary>
	/// Nothing happens when energy is already at its maximum; otherwise pending character or weapon
	/// changes are synced before the buy-energy dialog opens.
	/// </summary>
	void ClickShowSoul()
	{
		if(isBtnNotWork)
		{
			return;
		}
		if(PublicHolder.Instance.GlobalData.Energy.Energy >= PublicHolder.Instance.GlobalData.Energy.MaxEnergy)
		{
			return;
		}
		if(theObjCharacter != null)
		{
			CSCharacterControl tempController = theObjCharacter.GetComponent<CSCharacterControl>();
			if(tempController.IsNinjaOperated())
			{
				tempController.SyncNinjaInfoFromServer(true, ShowBuyEnergy);
			}
			else
			{
				ShowBuyEnergy();
			}
		}
		else if(theObjWeapon != null)
		{
			CSWeaponControl tempController = theObjWeapon.GetComponent<CSWeaponControl>();
			if(tempController.IsWeaponOperated())
			{
				tempController.SyncWeaponInfoFromServer(true, ShowBuyEnergy);
			}
			else
			{
				ShowBuyEnergy();
			}
		}
		else
		{
			ShowBuyEnergy();
		}
	}
	
	/// <summary>
	/// A new buy-energy dialog is created on every call and only the latest is kept in
	/// theBuyEnergy.
	/// </summary>
	public void ShowBuyEnergy()
	{
		theBuyEnergy = (GameObject)Instantiate(p_buyEnergy);
	}
	
	/// <summary>
	/// Releases the button lock before showing the coin dialog, which is created once and reused;
	/// ilogo is passed through unchanged.
	/// </summary>
	public void ShowBuyCoin(int ilogo)
	{
		isBtnNotWork = false;
		if(theBuyCoin == null)
		{
			theBuyCoin = (GameObject)Instantiate(ObjBuyCoin);
		}
		theBuyCoin.GetComponent<CSBuyCoin>().ShowBuyCoin(ilogo);
	}
		
	void ClickWeaponAttack()
	{
		csNinja.CheckIfTiggerSkill();
	}
	
	/// <summary>
	/// Each ClickCtuCharacterN continues the run with character N under a 1-second lock.
	/// </summary>
	void ClickCtuCharacter0()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(1);
		csNinja.ContinueCharacter(0);
	}
	void ClickCtuCharacter1()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(1);
		csNinja.ContinueCharacter(1);
	}
	void ClickCtuCharacter2()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(1);
		csNinja.ContinueCharacter(2);
	}
	void ClickCtuCharacter3()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(1);
		csNinja.ContinueCharacter(3);
	}
	void ClickCtuCharacter4()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(1);
		csNinja.ContinueCharacter(4);
	}
	void ClickCtuCharacter5()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(1);
		csNinja.ContinueCharacter(5);
	}
	
	void ClickOpenBtn0()
	{
		csNinja.OpenSkillTrigger(0);
	}
	
	void ClickOpenBtn1()
	{
		csNinja.OpenSkillTrigger(1);
	}
	
	void ClickOpenBtn2()
	{
		csNinja.OpenSkillTrigger(2);
	}
	
	/// <summary>
	/// The field stores the type XORed with myintSecretor, and the getter XORs again to recover it.
	/// With myintSecretor 0x5A, setting 3 stores 0x59 and reading gives 3 back. If myintSecretor
	/// changes between set and get, the value read changes.
	/// </summary>
	private int mMiracleType;
	int MiracleType
	{
		get{
			return mMiracleType ^ PublicHolder.Instance.GlobalData.myintSecretor;
		}
		set{
			mMiracleType = value ^ PublicHolder.Instance.GlobalData.myintSecretor;
		}
    }
	private string sSyncMiracleNum;
	/// <summary>
	/// Buys a surprise egg. The price is the current entry of buyOpenItemCost. With enough coins it
	/// connects and calls OpenMiracleEgg; otherwise the coin dialog opens with logo 1, which also
	/// releases the 5-second lock.
	/// </summary>
	public void ClickTreasureOnMenu2()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(5);
		CSGlobalData _gData = PublicHolder.Instance.GlobalData;
		// The price is kept so OnOpenMiracleEgg can tell a free opening (0) from a paid one in its
		// message.
		miracleCost = _gData.buyOpenItemCost[_gData.BuyOpenItemIndex];
		if(_gData.Bank.Coins >= (ulong)miracleCost)
		{
			if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
			{
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickTreasureOnMenu2;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickTreasureOnMenu2;
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				PublicHolder.Instance.GlobalData.EnableServer(false);
			}
			else
			{
				OnClickTreasureOnMenu2(true);
			}
		}
		else
		{
			ShowBuyCoin(1);
		}
	}
	int miracleCost;
	/// <summary>
	/// Connection callback: on success it subscribes the egg handler and sends the request; on
	/// failure only the wait circle is hidden.
	/// </summary>
	void OnClickTreasureOnMenu2(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickTreasureOnMenu2;
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_OpenMiracleEgg_Event -= OnOpenMiracleEgg;
			PublicHolder.Instance.NetworkCallback.Callback_OpenMiracleEgg_Event += OnOpenMiracleEgg;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.OpenMiracleEgg(PublicHolder.Instance.GlobalData.myId,true);
		}
	}
	
	/// <summary>
	/// Row 0: column 0 is the status, column 2 the coin balance, column 3 the egg type and column 4
	/// the synced count for that reward.
	/// </summary>
	void OnOpenMiracleEgg(bool isSuccess, DataFormat.Table tab)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_OpenMiracleEgg_Event -= OnOpenMiracleEgg;
		
		if(isSuccess && tab != null && tab.Value.Count > 0)
		{
			// The coin balance is applied before the status is checked, so a failed purchase still
			// updates coins.
			PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][2], true);
			if(tab.Value[0][0].Trim().Equals("0"))
			{
				if(miracleCost == 0)
				{
					CSReceiveRewardDialog.Instance.ShowReceivedWord("每天首次免费，来试试运气吧！",2);
				}
				else
				{
					CSReceiveRewardDialog.Instance.ShowReceivedWord("花费 "+miracleCost.ToString()+" 忍币购买彩蛋成功!",2);
				}
				CSAudioControl.singleAudio.PlayAu_UseCoinJade();
				
				// An unparseable type becomes 0, which shows and syncs the first reward kind.
				int tmpType = 0;
				if(!int.TryParse(tab.Value[0][3], out tmpType))
				{
					tmpType = 0;
				}
				MiracleType = tmpType;
				// The count is kept as text until ClickCloseTreasureBox2 applies it for the
				// matching reward type.
				sSyncMiracleNum = tab.Value[0][4];
				ClickOpenTreasureBox2();
			}
		}
	}
	
	private int[] RndBound = new int[]{120, 240, 360, 480, 600, 640, 680, 750, 820, 890, 950, 960, 963, 997};
	int iRandomNum;
	int numToAdd;
	/// <summary>
	/// Prepares the closed egg view with sprite frame 1 and marks it as a paid egg rather than a
	/// mission box. The treasure and close button stay hidden until ClickOpenBox2.
	/// </summary>
	void ClickOpenTreasureBox2()
	{
		// The lock from ClickTreasureOnMenu2 is released here so the box can be tapped open.
		isBtnNotWork = false;
		isMissionTreasure = false;
		
		STTreasureTitle.Text = "";
		STTreasureDes.Text = "";
		
		TrTreasureBox.gameObject.SetActive(true);
		TrTreasureBox.GetComponent<CSOnEnable>().Show();
		PSTreaseType.DoAnim(1);
		
		CSAudioControl.singleAudio.PlayAu_BoxShow();
		TrTreasureBox.localPosition = new Vector3(0,0,TrTreasureBox.localPosition.z);
		TrCloseTreasureBox.localScale = Vector3.zero;
		
		TrBox.localScale = Vector3.one;
		TrLight.localScale = Vector3.one;
		TrAllTreasure.transform.localScale = Vector3.zero;
		
		STTreasureNum.transform.gameObject.SetActive(false);
	}
	/// <summary>
	/// Opens the box. The box and glow disappear, an explosion is placed at the box and parented to
	/// the camera, the close button appears, and RewardTreasure2 fills in the prize.
	/// </summary>
	void ClickOpenBox2()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(0.3f);
		TrBox.localScale = Vector3.zero;
		TrLight.localScale = Vector3.zero;
		
		GameObject tmpOb = (GameObject)Instantiate(ObjBoxExplosure,TrTreasureBox.transform.position,Quaternion.identity);
		tmpOb.transform.parent = Camera.mainCamera.transform;
		tmpOb.transform.localPosition = Vector3.zero;
		
		TrCloseTreasureBox.localScale = Vector3.one;
		
		RewardTreasure2();
	}
	/// <summary>
	/// Mission version of ClickOpenTreasureBox2: sprite frame 0, and isMissionTreasure is set so
	/// opening and closing follow the mission path.
	/// </summary>
	public void ClickOpenTreasureBox()
	{
		STTreasureTitle.Text = "";
		STTreasureDes.Text = "";
		isMissionTreasure = true;
		TrTreasureBox.gameObject.SetActive(true);
		TrTreasureBox.GetComponent<CSOnEnable>().Show();
		PSTreaseType.DoAnim(0);
		CSAudioControl.singleAudio.PlayAu_BoxShow();
		TrTreasureBox.localPosition = new Vector3(0,0,TrTreasureBox.localPosition.z);
		TrCloseTreasureBox.localScale = Vector3.zero;
		
		TrBox.localScale = Vector3.one;
		TrLight.localScale = Vector3.one;
		TrAllTreasure.transform.localScale = Vector3.zero;
		
		STTreasureNum.transform.gameObject.SetActive(false);
	}
	
	private byte bRandonIndex;
	int iTreasureIdx = 0;
	/// <summary>
	/// Shows the prize. A mission box shows coins by MissionIndex (1 gives 800, 2 gives 1000, 3
	/// gives 1200, 4 gives 1400, anything else 1600). An egg maps MiracleType to a display index
	/// and quantity.
	/// </summary>
	void RewardTreasure2()
	{
		TrAllTreasure.transform.localScale = Vector3.one;
		STTreasureNum.transform.gameObject.SetActive(true);
		if(isMissionTreasure)
		{
			switch(PublicHolder.Instance.GlobalData.CurrentDailyMission.MissionIndex)
			{
			case 1:
				ShowMissionReward(800);
				break;
			case 2:
				ShowMissionReward(1000);
				break;
			case 3:
				ShowMissionReward(1200);
				break;
			case 4:
				ShowMissionReward(1400);
				break;
			default:
				ShowMissionReward(1600);
				break;
			}
			return;
		}
		else
		{
			// Defaults before the switch: no fly-to target and quantity 1. Types 10 and unlisted
			// ones give 5, and type 12 gives 2.
			iSpecialTreasure = -1;
			numToAdd = 1;
			switch(MiracleType)
			{
			case 0:
				ShowTreasure(0);
				break;
			case 1:
				ShowTreasure(1);
				break;
			case 2:
				ShowTreasure(2);
				break;
			case 3:
				ShowTreasure(3);
				break;
			case 4:
				ShowTreasure(4);
				break;
			// Types 5 to 9 also select the special weapon or fan tuan now, so the menu reflects
			// it. For example, type 7 shows display index 12, sets iFanTuanIndex 1, targets the
			// fan-tuan sprite and labels "X1".
			case 5:
				ShowTreasure(17);
				PublicHolder.Instance.GlobalData.iWeaponIndex = 1;
				iSpecialTreasure = 2;
				break;
			case 6:
				ShowTreasure(18);
				PublicHolder.Instance.GlobalData.iWeaponIndex = 2;
				iSpecialTreasure = 2;
				break;
			case 7:
				ShowTreasure(12);
				PublicHolder.Instance.GlobalData.iFanTuanIndex = 1;
				iSpecialTreasure = 0;
				break;
			case 8:
				ShowTreasure(13);
				PublicHolder.Instance.GlobalData.iFanTuanIndex = 2;
				iSpecialTreasure = 0;
				break;
			case 9:
				ShowTreasure(14);
				PublicHolder.Instance.GlobalData.iFanTuanIndex = 3;
				iSpecialTreasure = 0;
				break;
			case 10:
				numToAdd = 5;
				ShowTreasure(6);
				break;
			case 11:
				ShowTreasure(15);
				break;
			case 12:
				numToAdd = 2;
				ShowTreasure(15);
				break;
			case 13:
				ShowTreasure(7);
				break;
			default:
				numToAdd = 5;
				ShowTreasure(7);
				break;
			}
			// The quantity label reads "X" plus the amount, such as "X5" for type 10.
			STTreasureNum.Text = "X"+numToAdd.ToString();
		}
		
	}
	
	/// <summary>
	/// Closes the box. A mission box claims its reward from the server. An egg advances the next
	/// egg price, applies the synced count for its type, and may fly the prize to its menu target
	/// before the box hides 0.1 s later.
	/// </summary>
	void ClickCloseTreasureBox2()
	{
		if(isMissionTreasure)
		{
			if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
			{
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickCloseMissionTreasureBox;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickCloseMissionTreasureBox;
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				PublicHolder.Instance.GlobalData.EnableServer(false);
			}
			else
			{
				OnClickCloseMissionTreasureBox(true);
			}
		}
		else
		{
			// Each opened egg moves to the next price entry, which ShowBuyOpenItemState shows at
			// once.
			PublicHolder.Instance.GlobalData.BuyOpenItemIndex++;
			ShowBuyOpenItemState();
			
			SLOpenItems.ForceUpdate();
			
			// Types 0 to 4 overwrite the matching open item's count with the server value; the
			// types that follow set special choices or store totals.
			switch(MiracleType)
			{
			case 0:
				csNinja.ResetOpenItem(ItemName.OpenRush, sSyncMiracleNum);
				csNinja.UpdateOpenItemView();
				break;
			case 1:
				csNinja.ResetOpenItem(ItemName.Scroll, sSyncMiracleNum);
				csNinja.UpdateOpenItemView();
				break;
			case 2:
				csNinja.ResetOpenItem(ItemName.Boost, sSyncMiracleNum);
				csNinja.UpdateOpenItemView();
				break;
			case 3:
				csNinja.ResetOpenItem(ItemName.Fire, sSyncMiracleNum);
				csNinja.UpdateOpenItemView();
				break;
			case 4:
				csNinja.ResetOpenItem(ItemName.Thunder, sSyncMiracleNum);
				csNinja.UpdateOpenItemView();
				break;
			case 5:
				PublicHolder.Instance.GlobalData.iWeaponIndex = 1;
				
				iSpecialTreasure = 2;
				break;
			case 6:
				PublicHolder.Instance.GlobalData.iWeaponIndex = 2;
				
				iSpecialTreasure = 2;
				break;
			case 7:
				PublicHolder.Instance.GlobalData.iFanTuanIndex = 1;
				
				iSpecialTreasure = 0;
				break;
			case 8:
				PublicHolder.Instance.GlobalData.iFanTuanIndex = 2;
				
				iSpecialTreasure = 0;
				break;
			case 9:
				PublicHolder.Instance.GlobalData.iFanTuanIndex = 3;
				
				iSpecialTreasure = 0;
				break;
			case 10:
				PublicHolder.Instance.GlobalData.Bank.ResetJade(sSyncMiracleNum, true);
				break;
			// Types 11 and 12 set dragon 4's piece count to the server's total rather than adding
			// the displayed amount.
			case 11:
				uint tmpUI = 0;
				if(!uint.TryParse(sSyncMiracleNum,out tmpUI))
				{
					tmpUI = 0;
				}
				PublicHolder.Instance.GlobalData.DragonList[4].HavePiece = tmpUI;
				break;
			case 12:
				uint tmpUI2 = 0;
				if(!uint.TryParse(sSyncMiracleNum,out tmpUI2))
				{
					tmpUI = 0;
				}
				PublicHolder.Instance.GlobalData.DragonList[4].HavePiece = tmpUI2;
				break;
			case 13:
				PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer, sSyncMiracleNum);
				break;
			default:
				PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer,sSyncMiracleNum);
				break;
			}
			// Only special rewards fly. The copy grows to 1.5 over 0.5 s and settles back to 1
			// over 1 s, moving to its target under the camera, with clicks locked for up to 10 s.
			if(iSpecialTreasure>=0)
			{
				CSTreasureMove tmpTM = TrAllTreasure.GetComponent<CSTreasureMove>();
				if(iSpecialTreasure == 0)
				{
					tmpTM.TrTarget = PSFanTuan.transform;
				}
				else if(iSpecialTreasure == 1)
				{
					tmpTM.TrTarget = csNinja.PSMuDragon.transform;
				}
				else
				{
					tmpTM.TrTarget = SLOpenItems.transform;
				}
				iTween.ScaleTo(TrAllTreasure.gameObject, iTween.Hash("scale", Vector3.one*1.5f, 
					"time", 0.5f
					));
				iTween.ScaleTo(TrAllTreasure.gameObject, iTween.Hash("scale", Vector3.one, 
					"time", 1f,"delay", 0.5f
					));
				TrAllTreasure.transform.parent = Camera.mainCamera.transform;
				tmpTM.isMoveToTarget = true;
				
				DisableBtn(10);
			}
			
			Invoke("DisableTreasureBox",0.1f);
		}
	}
	
	/// <summary>
	/// Connection callback for the mission box: on success it subscribes the reward handler, sends
	/// the claim and clears the mission flag.
	/// </summary>
	private void OnClickCloseMissionTreasureBox(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickCloseMissionTreasureBox;
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_TakeEverydayTaskReward_Event -= OnTakeEverydayTaskReward;
			PublicHolder.Instance.NetworkCallback.Callback_TakeEverydayTaskReward_Event += OnTakeEverydayTaskReward;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.TakeEverydayTaskReward(PublicHolder.Instance.GlobalData.myId,true);
			isMissionTreasure = false;
		}
	}
	
	/// <summary>
	/// Applies the mission claim. On return code 0, columns 1 and 2 update title and fame, columns
	/// 4 and 3 the bank, column 5 dragon 4's pieces and column 6 the hammer count. Negative codes
	/// show a matching message.
	/// </summary>
	void OnTakeEverydayTaskReward(bool isSuccess, DataFormat.Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_TakeEverydayTaskReward_Event -= OnTakeEverydayTaskReward;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if(isSuccess)
		{
			if(tab != null && tab.Value.Count > 0)
			{
				int returnCode = 0;
				// An unparseable code becomes -5, which falls to the default error message.
				if(!int.TryParse(tab.Value[0][0],out returnCode))
				{
					returnCode = -5;
				}
				switch(returnCode)
				{
				case 0:
					// A true result from ResetTitleAndFame starts the level-up display and flags
					// the rank list for an update.
					if(PublicHolder.Instance.GlobalData.Title.ResetTitleAndFame(tab.Value[0][1],tab.Value[0][2]))
					{
						CSNinja.singleNinja.InitLevelUp();
						PublicHolder.Instance.GlobalData.isLevelUpRequireRankUpdate = true;
					}
					PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4], tab.Value[0][3], true);
					uint tmpUI = 0;
					if(!uint.TryParse(tab.Value[0][5],out tmpUI))
					{
						tmpUI = 0;
					}
					PublicHolder.Instance.GlobalData.DragonList[4].HavePiece = tmpUI;
					
					PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer,tab.Value[0][6]);
					
					break;
				case -1:
					CSReceiveRewardDialog.Instance.ShowReceivedWord("任务奖励已过期",2);
					break;
				case -2:
					CSReceiveRewardDialog.Instance.ShowReceivedWord("任务类型不存在",2);
					break;
				case -3:
					CSReceiveRewardDialog.Instance.ShowReceivedWord("任务ID不存在",2);
					break;
				case -4:
					CSReceiveRewardDialog.Instance.ShowReceivedWord("任务奖励已领取",2);
					break;
				default:
					CSReceiveRewardDialog.Instance.ShowReceivedWord("任务数据错误",2);
					break;
				}
			}
			
			if(theDailyMission != null)
			{
				Invoke("DailyMissionReward", 0.1f);
			}
			
			// On a successful call the box hides 0.1 s later whatever the return code was, and the
			// mission flag is cleared.
			Invoke("DisableTreasureBox",0.1f);
			isMissionTreasure = false;
		}
	}
	
	/// <summary>
	/// Ends the fly-to effect: stops its tweens and returns the treasure under the box at (-17, 0,
	/// -10) with scale 0, refreshes the target chosen by iSpecialTreasure, then releases the click
	/// lock.
	/// </summary>
	public void DisableNewLogo()
	{
		iTween.Stop(TrAllTreasure.gameObject);
		TrAllTreasure.transform.parent = TrTreasureBox;
		TrAllTreasure.transform.localPosition = new Vector3(-17,0,-10);
		TrAllTreasure.transform.localScale = Vector3.zero;
		
		// 0 redraws the fan tuan and 1 shows the dragon badge and stores "1" in DragonNewState;
		// any other value adds the weapon entry to the open-items list.
		if(iSpecialTreasure == 0)
		{
			PSFanTuan.DoAnim(PublicHolder.Instance.GlobalData.iFanTuanIndex);
			ShowFanTuan();
		}
		else if(iSpecialTreasure == 1)
		{
			TrMenuNewLogo[2].localScale = Vector3.one;
			CSDataTool.Instance.SetString("DragonNewState","1",true);
		}
		else
		{
			AddOpenWeapon();
			
		}
		
		SLOpenItems.ForceUpdate();
		
		csNinja.UpdateMenu2View();
		
		isBtnNotWork = false;
	}
	
	/// <summary>
	/// Activates only the display object at _idx, sets the title and description from the same
	/// index, and remembers it; _idx must be below 20 to stay within the text lists.
	/// </summary>
	void ShowTreasure(int _idx)
	{
		for(int i=0; i<TrTreasures.Length; i++)
		{
			TrTreasures[i].gameObject.SetActive(i == _idx);
		}
		
		STTreasureTitle.Text = StrTreasureName[_idx];
		STTreasureDes.Text = StrTreasureDes[_idx];
		iTreasureIdx = _idx;
	}
	
	/// <summary>
	/// Mission rewards use display index 8 with an empty quantity label, and the coin amount goes
	/// in its own label.
	/// </summary>
	void ShowMissionReward(int _coin)
	{
		ShowTreasure(8);
		STTreasureNum.Text = "";
		STMissionRewardCoinNum.Text = _coin.ToString();
		numToAdd = _coin;
	}
	
	void DisableTreasureBox()
	{
		if(TrTreasureBox.gameObject.activeSelf)
		{
			TrTreasureBox.GetComponent<CSOnEnable>().Hide();
		}
		SLOpenItems.ForceUpdate();
	}
	
	void DailyMissionReward()
	{
	}
	
	private bool isMissionTreasure = false;
	
	GameObject theDialog;
	/// <summary>
	/// Creates a new dialog for each call and passes all arguments through to CSDialog.
	/// </summary>
	public void ShowNotEnoughLv(string discription, bool isPiece = false, int pieceIndex = 0, bool isSword = false)
	{
		theDialog = (GameObject)Instantiate(ObjDialog);
		theDialog.GetComponent<CSDialog>().ShowNotEnoughLv(discription, isPiece, pieceIndex, isSword);
	}
	
	void EnableBtn()
	{
		isBtnNotWork = false;
	}
	
	GameObject theObjNinjaTitle;
	/// <summary>
	/// Opens the title screen. Exceptions are caught and printed so a failure here does not stop
	/// the caller.
	/// </summary>
	public void ClickOpenMenuTitle()
	{
		try
		{
			if(isBtnNotWork)
				return;
			
			// In speed mode the click is ignored while the mission logo's parent is scaled to
			// zero.
			if(PublicHolder.Instance.GlobalData.isSpeedMode
				&& TrMissionLogo.transform.parent.localScale == Vector3.zero)
				return;
			
			// A pending level-unlock exam comes first: it closes the daily mission, clears its
			// flag and starts the exam instead of opening titles.
			if(PublicHolder.Instance.GlobalData.isLevelUnlockExam)
			{
				if(theDailyMission != null)
				{
					Destroy(theDailyMission);
				}
				
				PublicHolder.Instance.GlobalData.isLevelUnlockExam = false;
				csNinja.InitLevelUnlockExam();
				return;
			}
			
			// The new-title hint is dismissed once and remembered in PlayerPrefs; the badge stays
			// on while a title exam remains.
			if(PublicHolder.Instance.GlobalData.isShowNewTitleHint)
			{
				PublicHolder.Instance.GlobalData.isShowNewTitleHint = false;
				PlayerPrefs.SetString("isShowNewTitleHint","1");
				
				if(!PublicHolder.Instance.GlobalData.Title.HasTitleExam())
				{
					STNewTitleHint.HintBadgeNum = 0;
				}
			}
			
			// Any previous title screen is destroyed so only one exists, and the lower menu is
			// hidden behind it.
			if(theObjNinjaTitle != null)
			{
				Destroy(theObjNinjaTitle);
			}
			theObjNinjaTitle = (GameObject)Instantiate(ObjNinjaTitle);
			TrMenu_1D.parent.gameObject.SetActive(false);
		}
		catch(System.Exception ex)
		{
			print("on click menu tile "+ex.Message);
		}
	}
	
	/// <summary>
	/// When system activity is due for a re-read, it requests one, restarts the 20-second timer and
	/// shows missions when the read event fires; otherwise missions show at once.
	/// </summary>
	void ClickMission()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(1);
		if(PublicHolder.Instance.GlobalData.isNeedReadSystemActivity)
		{
			CancelInvoke("EnableReadSystemActivity");
			Invoke("EnableReadSystemActivity", 20);
			PublicHolder.Instance.GlobalData.ReadSystemActivity();
			PublicHolder.Instance.GlobalData.EventReadSystemActivity -= OnReadSystemActivity;
			PublicHolder.Instance.GlobalData.EventReadSystemActivity += OnReadSystemActivity;
		}
		else
		{
			ShowDailyMission();
		}
	}
	
	void EnableReadSystemActivity()
	{
		PublicHolder.Instance.GlobalData.isNeedReadSystemActivity = true;
	}
	
	private void OnReadSystemActivity()
	{
		PublicHolder.Instance.GlobalData.EventReadSystemActivity -= OnReadSystemActivity;
		ShowDailyMission();
	}
	
	/// <summary>
	/// In the menu the mission logo first slides to x 0 over 0.1 s, and the panel opens when that
	/// tween completes. Elsewhere the panel is created if needed and shown in its game-over form.
	/// </summary>
	public void ShowDailyMission(bool isShowInMenu = true)
	{
		if(isShowInMenu)
		{
			iTween.Stop(TrMissionLogo.gameObject);
			iTween.MoveTo(TrMissionLogo.gameObject, iTween.Hash("x", 0f, "islocal",true, "time", 0.1f, "oncomplete", "LateShowDailyMission", "oncompletetarget", gameObject));
		}
		else
		{
			if(theDailyMission == null)
			{
				theDailyMission = (GameObject)Instantiate(p_DailyMission);
				
			}
			
			theDailyMission.GetComponent<CSDailyMission>().ShowInGameOver();
		}
	}
	
	/// <summary>
	/// Creates the mission panel once and reuses it for the menu view.
	/// </summary>
	void LateShowDailyMission()
	{
		if(theDailyMission == null)
		{
			theDailyMission = (GameObject)Instantiate(p_DailyMission);
		}
		theDailyMission.GetComponent<CSDailyMission>().ShowMissionAndActivity();
	}
	
	/// <summary>
	/// Destroys the mission panel and slides the logo back to x -33 only if it is active in the
	/// hierarchy. The forced red point is cleared before the badge is recounted.
	/// </summary>
	public void ClickCloseDailyMission()
	{
		if(theDailyMission != null)
		{
			Destroy(theDailyMission);
		}
		
		if(TrMissionLogo.gameObject.activeInHierarchy)
		{
			iTween.MoveTo(TrMissionLogo.gameObject, iTween.Hash("x", -33f, "islocal",true, "time", 0.3f));
		}
		
		PublicHolder.Instance.GlobalData.isForceShowMissionRedPoint = false;
		STMissionNum.HintBadgeNum = PublicHolder.Instance.GlobalData.GetMissionAndActivityNum();
	}
	
	/// <summary>
	/// Title missions are fetched from the server first only when they are not yet loaded and the
	/// title value is at least 2; otherwise the tutorial opens at once.
	/// </summary>
	void ClickTutorialOnMenu()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(3);
		if(!PublicHolder.Instance.GlobalData.Tutorial.IsTitleMissionInit)
		{
			if((int)PublicHolder.Instance.GlobalData.Title.Title >= 2)
			{
				PublicHolder.Instance.GlobalData.Tutorial.GetTitleMission -= OnGetTitleMission;
				PublicHolder.Instance.GlobalData.Tutorial.GetTitleMission += OnGetTitleMission;
				PublicHolder.Instance.GlobalData.Tutorial.GetTitleMissionFromServer(true);
			}
			else
			{
				OnGetTitleMission();
			}
		}
		else
		{
			OnGetTitleMission();
		}
	}
	
	/// <summary>
	/// Releases the 3-second lock from ClickTutorialOnMenu first, because ClickTutorial checks the
	/// same lock and would return otherwise.
	/// </summary>
	void OnGetTitleMission()
	{
		PublicHolder.Instance.GlobalData.Tutorial.GetTitleMission -= OnGetTitleMission;
		isBtnNotWork = false;
		ClickTutorial();
	}
	
	/// <summary>
	/// Switches to Tutorial mode and shows the school, created once and reused. The menu halves
	/// slide out, and if the black overlay is active it fades out.
	/// </summary>
	public void ClickTutorial()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(1);
		PublicHolder.Instance.GlobalData.theGameMode = GameMode.Tutorial;
		
		if(theSchool == null)
		{
			theSchool = (GameObject)Instantiate(ObjSchool);
		}
		else
		{
			theSchool.gameObject.SetActive(true);
		}
		
		TrMenu.gameObject.SetActive(true);
		TrMenu.localPosition = new Vector3(0,0,20);
		iTween.Stop(TrMenu_1U.gameObject);
		iTween.Stop(TrMenu_1D.gameObject);
		iTween.MoveTo(TrMenu_1U.gameObject, iTween.Hash(  "y",200, "time",0.5f, "islocal",true));
		iTween.MoveTo(TrMenu_1D.gameObject, iTween.Hash(  "y",-200, "time",0.6f, "islocal",true, "oncomplete", "DeactiveMenu1", "oncompletetarget", gameObject));
		
		if(theBlack.gameObject.activeInHierarchy)
		{
			iTween.Stop(theBlack);
			iTween.ColorTo(theBlack, iTween.Hash("a",0, "time", 0.2f,"oncomplete", "TheBlackaTo0", "oncompletetarget", gameObject));
		}		
	}
	
	/// <summary>
	/// Returns from the school to Normal mode. The menu panel reappears with the current title, the
	/// halves slide back in after 0.2 s, and the school hides itself and is destroyed.
	/// </summary>
	public void ClickSchoolBackToMenu()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(0.5f);
		PublicHolder.Instance.GlobalData.theGameMode = GameMode.Normal;
		TrMenu_1D.parent.gameObject.SetActive(true);
		TrMenu_1D.parent.GetComponent<CSOnEnable>().Show();
		
		csNinja.TrMenuTitle.GetComponent<CSTitleControl>().ShowTitle(PublicHolder.Instance.GlobalData.Title.Title, false, null);
		
		iTween.Stop(TrMenu_1U.gameObject);
		iTween.Stop(TrMenu_1D.gameObject);
		
		iTween.MoveTo(TrMenu_1U.gameObject, iTween.Hash("y",0, "time",0.5f, "delay",0.2f, "islocal",true));
		iTween.MoveTo(TrMenu_1D.gameObject, iTween.Hash("y",0, "time",0.5f, "delay",0.2f, "islocal",true));
		
		if(theSchool != null)
		{
			theSchool.GetComponent<CSNinjaSchool>().HideSchoolAndDestroy();
		}
	}
	
	public bool isChangingID;
	public string strWord;
	public float wordTime;
	
	GameObject theMessage;
	bool isGetMsgFromServer = true;
	public Transform TrFameTesting;
	/// <summary>
	/// Messages are read from the server at most once per 10 seconds; clicks inside that window
	/// open the window with what is already loaded.
	/// </summary>
	void ClickMessage()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(5);
		if(isGetMsgFromServer)
		{
			isGetMsgFromServer = false;
			Invoke("EnableGetMsgFromServerSignal", 10);
			PublicHolder.Instance.GlobalData.MsgReadyEvent -= OnMsgReady;
			PublicHolder.Instance.GlobalData.MsgReadyEvent += OnMsgReady;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.ReadMessageFromServer(false);
		}
		else
		{
			OnClickMessage();
		}
	}
	
	void OnMsgReady()
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.GlobalData.MsgReadyEvent -= OnMsgReady;
		OnClickMessage();
	}
	
	void EnableGetMsgFromServerSignal()
	{
		isGetMsgFromServer = true;
	}
	
	/// <summary>
	/// The message window opens only in the menu state, replacing any open one, and the lock is
	/// released only in that case.
	/// </summary>
	void OnClickMessage()
	{
		if(PublicHolder.Instance.GlobalData.theGameState == GameState.GameMenu)
		{
			isBtnNotWork = false;
			if(theMessage != null)
			{
				Destroy(theMessage);
			}
			theMessage = (GameObject)Instantiate(ObjMessage);
		}
	}
	
	void ClickActivityCode()
	{
		if(isBtnNotWork)
		{
			return;
		}
		
		Instantiate(ObjActivityCode);
	}
	
	/// <summary>
	/// The first click fetches the list of invited friend ids; clicks after that open the dialog.
	/// </summary>
	bool isFirstClickAddFriendWithID = true;
	
	public void ClickAddFriendWithID()
	{
		if(isBtnNotWork)
		{
			return;
		}
		if(isFirstClickAddFriendWithID)
		{
			isFirstClickAddFriendWithID = false;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.NetworkCallback.Callback_GetInvitedFriendId_Event -= OnGetInvitedFriendId;
			PublicHolder.Instance.NetworkCallback.Callback_GetInvitedFriendId_Event += OnGetInvitedFriendId;
			PublicHolder.Instance.GlobalData.client.GetInvitedFriendId(PublicHolder.Instance.GlobalData.myId,true);
			return;
		}
		if(theAddFriend == null)
		{
			theAddFriend = (GameObject)Instantiate(ObjAddFriend);
		}
	}
	
	/// <summary>
	/// Marks every returned id found among NotInGameFriends as invited, then calls
	/// ClickAddFriendWithID again, which now opens the dialog because the first-click flag is
	/// already cleared.
	/// </summary>
	void OnGetInvitedFriendId(bool isSuccess, DataFormat.Table tab)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_GetInvitedFriendId_Event -= OnGetInvitedFriendId;
		if(isSuccess && tab.Value != null)
		{
			for(int i=0; i<tab.Value.Count; i++)
			{
				CSSocialGuyInfo tmpSocial = null;
				if(PublishChannelHandler.Singleton.NotInGameFriends != null &&
					PublishChannelHandler.Singleton.NotInGameFriends.TryGetValue(tab.Value[i][0], out tmpSocial))
				{
					tmpSocial.IsInvited = true;
				}
			}
		}
		
		ClickAddFriendWithID();
	}
	
	GameObject theSetting;
	void ClickSetting()
	{
		if(isBtnNotWork)
		{
			return;
		}
		DisableBtn(0.2f);
		if(theSetting == null)
		{
			theSetting = (GameObject)Instantiate(ObjSetting);
		}
	}
	
	/// <summary>
	/// The material dialog is created once and reused, and matKind and idx are passed through to
	/// it.
	/// </summary>
	public void ShowBuyMaterial(string matKind,int idx)
	{
		if(theBuyMaterial == null)
		{
			theBuyMaterial = (GameObject)Instantiate(ObjBuyMaterial);
		}
		theBuyMaterial.GetComponent<CSBuyMaterial>().ShowBuyMaterial(matKind,idx);
	}
	
	/// <summary>
	/// Shows a purchase notice under the camera at local (0, 0, 30) with the coin icon, or the jade
	/// icon when isCoin is false.
	/// </summary>
	public void InitPurchaseHint(bool isCoin = true)
	{
		GameObject tmpObj = (GameObject)Instantiate(ObjPurchasedHint);
		tmpObj.transform.parent = Camera.mainCamera.transform;
		tmpObj.transform.localPosition = new Vector3(0,0,30);
		if(isCoin)
		{
			tmpObj.GetComponent<CSPurchasedHint>().TrCoin.gameObject.SetActive(true);
		}
		else
		{
			tmpObj.GetComponent<CSPurchasedHint>().TrJade.gameObject.SetActive(true);
		}
	}
	
	void ShowReloadingMenu()
	{
	}
	
	void ClickDeletePrefabs()
	{
		PlayerPrefs.DeleteAll();
	}
	
	void ClickShowWord()
	{
		CSReceiveRewardDialog.Instance.ShowReceivedWord(strWord, wordTime);
	}
	
	void ClickShowHeadLogo()
	{
		csNinja.TrFriendNinja.GetComponent<CSNinjaCustomer>().TrHeadLogo.renderer.material.mainTexture = PublishChannelHandler.Singleton.PlayerInfo.ProfileTex;
	}
	void ClickUpgradeTitle()
	{
	}
	
	void ShowReward()
	{
		Instantiate(ObjReward);
	}
	
	void ClickTitleUp()
	{
		csNinja.InitTitleUp(0f);
	}
	
	void ClickLevelUp()
	{
		csNinja.InitTitleUp(0f);
	}
	
	void ClickNinjaWars()
	{
		
	}
	
}
