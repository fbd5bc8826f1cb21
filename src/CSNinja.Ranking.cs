/*
 * Sets up the ninja menu scene and drives its rank and friend lists. Start attaches props to
 * animation bones, applies the saved ninja and dragon, loads the background, registers bank, bonus
 * and message listeners, then either auto-starts the tutorial or shows the loading popup, and
 * finally reports device info to the server. The competition tab runs GetRankListFromServer, then
 * OnGetRankListFromServer, then OnGetCompetitorInfo, which fills AllCompetitions, and then
 * InitialRankList, which binds that data to SLRankList; ReadCompetitionReward fills
 * AllCompetitionsRewards the same way. Each network handler removes its own subscription and hides
 * the wait circle when the reply arrives. hasInitRankList and hasInitFriendList make repeat clicks
 * reuse cached data until an Invoke clears them 20 seconds later.
 */
#define NO_USE_PUBLISH101_CHANNEL
using UnityEngine;
using System.Collections.Generic;
using System;

using Random = UnityEngine.Random;

using MySecret;

using SmoothMoves;

public partial class CSNinja : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        jumpCount = new MyInt();
        isUnattackable = new MyBool();

        // Puts the off-screen marker 46 units left of the global left limit and keeps its current
        // y and z.
        TrLineNotSeen.localPosition = new Vector3(PublicHolder.Instance.GlobalData.iLeftLimit - 46, TrLineNotSeen.localPosition.y, TrLineNotSeen.localPosition.z);
        myTrans = transform;
        preYValue = myTrans.position.y;
        prePosX = myTrans.position.x;

        // Parenting these objects to skeleton bones makes them follow the ninja animation, so each
        // local offset set afterwards is measured from its bone.
        ObjHead.transform.parent = NinjaAnim.GetBoneTransform("head");
        TrMonkeyCloud.parent = NinjaAnim.GetBoneTransform("point");
        // The cloud is shifted in world space after parenting, while the sword and paper get
        // bone-local positions.
        TrMonkeyCloud.position += new Vector3(8f, 0, 0);
        PSWeapon.transform.parent = NinjaAnim.GetBoneTransform("sword");
        PSWeapon.transform.localPosition = new Vector3(-6, -18, 2);
        PSWeapon.transform.localEulerAngles = new Vector3(0, 0, -10f);
        PSWeapon.DoAnim((int)PublicHolder.Instance.GlobalData.ninjaInUse.SwordName);
        ObjHead.transform.localPosition = new Vector3(0f, 10f, 0f);

        PSToiletPaper.transform.parent = NinjaAnim.GetBoneTransform("point");
        PSToiletPaper.transform.localPosition = new Vector3(-18, 2, -2);
        NinjaAnim.animation.Play("stand");

        // DragonName values sit one above Transporter indices, so DragonName 3 selects
        // Transporter[2]; a name value of 0 would give -1, and it is clamped to the first entry.
        iDragonIndex = (int)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName - 1;
        if (iDragonIndex < 0)
        {
            iDragonIndex = 0;
        }
        TrDragon = Transporter[iDragonIndex];
        DragonAnim = AnimTransporter[iDragonIndex];

        MatNinjaSelected = MatNinja[0];
        ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true, false);
        // Remembers which ninja was applied at scene start.
        iPreContinueNinja = (int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
        PublicHolder.Instance.GlobalData.ninjaInUse.HandleNinja((NinjaName)iPreContinueNinja);

        intSceneChoice = 1;

        ThunderFirstStage = new Vector3[] { new Vector3(256f, 125f, 0f), new Vector3(-140f, -234f, 0f), new Vector3(-100f, -160f, 0f), new Vector3(460f, -140f, 0f), new Vector3(-126f, 205f, 0f), new Vector3(320f, -214f, 0f), new Vector3(-161f, -111f, 0f), new Vector3(200f, 115f, 0f) };
        ThunderSecondStage = new Vector3[] { new Vector3(183f, -160f, 0f), new Vector3(188f, 100f, 0f), new Vector3(180f, -123f, 0f), new Vector3(205f, 55f, 0f), new Vector3(180f, -123f, 0f), new Vector3(205f, 55f, 0f), new Vector3(180f, -123f, 0f) };

        ListOpenInt = PublicHolder.Instance.GlobalData.ListOpenInt;

        // UpdateCoinNum and UpdateJadeNum run on bank notifications, and CoinBonusReward runs when
        // the coin bonus event fires.
        PublicHolder.Instance.GlobalData.Bank.AddNotify(UpdateCoinNum);
        PublicHolder.Instance.GlobalData.Bank.AddNotify(UpdateJadeNum);
        PublicHolder.Instance.GlobalData.CoinBonus.RegisterBonusOccurEvent(CoinBonusReward);

        Shader.SetGlobalFloat("_NotColor_Radius", 1);
        Shader.SetGlobalFloat("_NotColor_GreyFactor", 1);

		// The loaded texture is copied with Instantiate and the loaded asset is unloaded, so the
		// material holds only the copy.
		picGameBG = Resources.Load("bg10", typeof(Texture2D));
		theGameBG = (Texture2D)Instantiate(picGameBG);
		Resources.UnloadAsset(picGameBG);
		GameBG.renderer.material.mainTexture = theGameBG;

		// The two lists pair by index: entry 0 is 1 with 10, entry 1 is 5 with 5, entry 2 is 10
		// with 3.
		listRankSpot = new List<int> () { 1, 5, 10 };
		listRankReward = new List<int> () { 10, 5, 3 };
		
        CSAudioControl.singleAudio.PlayMenuMusic();
		
		listOfContinueNinja = new List<int>();
		listOfOurCharacter = new List<int>();
		
		PublicHolder.Instance.GlobalData.Tutorial.InitTutorialSystem();
		SelectedTP = PublicHolder.Instance.GlobalData.Tutorial.ListOfTutorials[0];
		
		// Treated as a first play whenever the first tutorial's state is anything other than
		// Passed.
		isFirstPlayGame = SelectedTP.State != TutorialState.Passed;
		
		if ( isFirstPlayGame )
		{
			// On a first play the server is told that tutorial 0 is passed and log activation is
			// turned off, and then tutorial gameplay starts without a click.
			PublicHolder.Instance.GlobalData.client.PassTutorial(PublicHolder.Instance.GlobalData.myId, 0);
			PublicHolder.Instance.GlobalData.client.SetLogActivation(PublicHolder.Instance.GlobalData.myId, false);

            AutoStartTutorialMode();
		}
		else
		{
			if ( SelectedTP.State == TutorialState.NotPassed )
			{
				SelectedTP.State = TutorialState.Passed;
				PublicHolder.Instance.GlobalData.client.PassTutorial(PublicHolder.Instance.GlobalData.myId, 0);
			}
			
			// A returning player gets the menu music and the loading popup instead of the
			// tutorial.
			CSAudioControl.singleAudio.PlayMenuMusic();
			
			ShowLoadingPopUp();
		}

		PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(DragonName.Phenix);
		
		UpdateMenu1View();
		
        CSGlobalData theGlobalData = PublicHolder.Instance.GlobalData;
		PublishChannelHandler.Singleton.CheckIOSLocalIAPHistory();
		// Model and OS strings are cut to at most 20 characters before they are sent, so a
		// 25-character model keeps only its first 20.
		string modelstr = theGlobalData.DeviceModel.Length > 20 ? theGlobalData.DeviceModel.Substring(0, 20) : theGlobalData.DeviceModel;
		string osstr = theGlobalData.OperatingSystem.Length > 20 ? theGlobalData.OperatingSystem.Substring(0, 20) : theGlobalData.OperatingSystem;
		
		
		theGlobalData.client.UpdateLogInfo(theGlobalData.myId, "129.168.1.1", modelstr, theGlobalData.ScreenHeight, theGlobalData.ScreenWeight, 1, osstr, 
		                                   "00:00:00", theGlobalData.DeviceInfo, 86, theGlobalData.GetAppChannel(), theGlobalData.Version, string.Empty, 0, false);
		theGlobalData.client.SetLogLogin(theGlobalData.myId, false);

		
		// Friend sync runs only on the Android or iOS platform types and only for that channel
		// type; the `as` cast gives null for any other channel object, and the null check guards
		// the call.
		if ( theGlobalData.mySnType == (int)PlatformType.type_Android || theGlobalData.mySnType == (int)PlatformType.type_ios )
		{
			if ( PublishChannelHandler.Singleton.Channel.ChannelType == PublishChannelTypes.Channel_Yixin )
			{
				ChannelYixin YiXinAccess = PublishChannelHandler.Singleton.Channel as ChannelYixin;
				if ( YiXinAccess != null )
				{
					YiXinAccess.SyncFriendFromYixin();
				}
			}
		}
		
		// Badge shows the current message count; OnMsgReady refreshes it each time MsgReadyEvent
		// fires, and that subscription is added at the end of Start.
		CCMsgNum.HintBadgeNum = theGlobalData.MsgSystem.Count;
		
		TrShareBtn.gameObject.SetActive(theGlobalData.isShowGiftBox);
		
		PublicHolder.Instance.GlobalData.MsgReadyEvent += OnMsgReady;
	}
	
	void OnMsgReady()
	{
		CCMsgNum.HintBadgeNum = PublicHolder.Instance.GlobalData.MsgSystem.Count;
	}
	
	public void UpdateMsgNum ()
	{
		// The broadcast flag is reset as soon as it is read, so each broadcast creates one banner,
		// and any earlier banner is destroyed first so only one exists at a time.
		if ( PublicHolder.Instance.GlobalData.MsgSystem.IsBroadCast == true )
		{
			PublicHolder.Instance.GlobalData.MsgSystem.IsBroadCast = false;
			
			if ( theBroadCast != null ) Destroy(theBroadCast);
			
			theBroadCast = (GameObject)(Instantiate(ObjBroadCast) );
		}
		
		CCMsgNum.HintBadgeNum = PublicHolder.Instance.GlobalData.MsgSystem.Count;
	}

	public void ShowOnlineNotice (string _url, bool isCustomerService = false, string _title = "")
	{
		// A null or empty URL shows nothing; the title and customer-service flag are set only for
		// customer service, otherwise the prefab's values stay.
		if ( string.IsNullOrEmpty(_url) == false )
		{
			GameObject _obj =  (GameObject)Instantiate(ObjOnlineNotice);
			if ( isCustomerService )
			{
				_obj.GetComponent<CSOnlineNotice>().isCustomerService = isCustomerService;
				_obj.GetComponent<CSOnlineNotice>().title = _title;
			}
			_obj.GetComponent<CSOnlineNotice>().isSystemLoading = false;
			_obj.GetComponent<CSOnlineNotice>().UrlOnGame = _url;
		}
	}

    /// <summary>
    /// Hides the main menu, sets the global mode to Tutorial and resets the tutorial try count, and
    /// only then calls GamePlay.
    /// </summary>
    void AutoStartTutorialMode()
    {
        //auto click tutorial
        csBtnManager.TrMenu_1D.parent.gameObject.SetActive(false);
       
        PublicHolder.Instance.GlobalData.theGameMode = GameMode.Tutorial;

        isTutorialNotControl = true;
        isFreeMove = false;
        iTryTutorialNum = 0;

        csBtnManager.GamePlay();
    }
    
	public void InitialFriendRankView ()
	{
		// Works only while the friend list is visible: it sorts, reorders and binds the friends,
		// refreshes at once, and refreshes again 0.2 s later through ForceUpdateFriendList.
		if ( SLFriendsList.gameObject.activeInHierarchy )
		{
			PublicHolder.Instance.GlobalData.AllFriends.Sort();
			
			PublicHolder.Instance.GlobalData.AllFriends.Rerange();
			
			SLFriendsList.SetDataSource(PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend);

            SLFriendsList.MakeDirty();

                SLFriendsList.ForceUpdate();

            Invoke("ForceUpdateFriendList", 0.2f);
		}
	}

    void ForceUpdateFriendList ()
    {
			SLFriendsList.ForceUpdate();
    }

	void ShowRankRewardBoard(bool _isWithBoard = true)
	{
		// While isBonus is set, UpdateRankCompetition returns at once.
		isBonus = true;

		GameObject _obj = (GameObject)Instantiate(ObjRankBonus);
		_obj.GetComponent<CSRankBonus>().ShowRankBonus(PublicHolder.Instance.GlobalData.iCurRank, _isWithBoard);
	}
	
	public void ReadCompetitionReward()
	{
		// Removing the handler before adding it keeps a single subscription however often this is
		// called; the handler removes itself when the reply arrives.
		PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event -= OnReadCompetitionReward;
		PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event += OnReadCompetitionReward;
		
		CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
		PublicHolder.Instance.GlobalData.client.ReadCompetitionReward(PublicHolder.Instance.GlobalData.myId, true);
	}
	
	void OnReadCompetitionReward(bool isSuccess, DataFormat.Table tab)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event -= OnReadCompetitionReward;

		// Competition status is refreshed whether or not the reward read succeeded.
		PublicHolder.Instance.GlobalData.GetCompetitionStatusFromServer();
		
		if ( isSuccess == true && tab != null )
		{
			// An empty table means no reward rows; it only sets isStartGetRankList.
			if ( tab.Value.Count <= 0 )
			{
				isStartGetRankList = true;
			}
			
			else
			{
				PublicHolder.Instance.GlobalData.AllCompetitionsRewards.Clear();
				
				// A one-column reply holds a single 1-based rank that is stored 0-based, so "3"
				// becomes 2. TryParse writes 0 to its out value on failure, which discards the
				// initializer, so the fallback to iMaxRankListCount has to be assigned again.
				if ( tab.FieldCount <= 1 )
				{
					int _tmp = PublicHolder.Instance.GlobalData.iMaxRankListCount;
					if ( Int32.TryParse(tab.Value[0][0], out _tmp) == false )
					{
						_tmp = PublicHolder.Instance.GlobalData.iMaxRankListCount;
					}
					else
					{
						_tmp--;
					}
					
					// The rank is stored XORed with myintSecretor; anything reading mCurRank must
					// XOR with the same value to get the rank back.
					PublicHolder.Instance.GlobalData.mCurRank = _tmp ^ PublicHolder.Instance.GlobalData.myintSecretor;
					
					PublicHolder.Instance.GlobalData.isShowRankRewardWithoutBoard = true;
					
				}
				else
				{
					// Each row describes one competitor, and rows whose first column is not a
					// number are skipped. Row 0 takes the local player's nickname and fame; other
					// rows read name and fame from columns 1 and 2, and a blank name becomes
					// "Player".
					for ( int i = 0; i < tab.Value.Count; ++i )
					{
						uint _tmpid = 0;
						
						if ( UInt32.TryParse(tab.Value[i][0], out _tmpid) == false ) continue;
						
						string str = null;
						if ( i == 0 )
							str = PublicHolder.Instance.GlobalData.myNickName;
						else
						{
							str = tab.Value[i][1].Trim();
							if ( string.IsNullOrEmpty(str) )
							{
								str = "Player";
							}
						}
						
						uint _fame = 0;
						if ( i == 0 )
							_fame = PublicHolder.Instance.GlobalData.Title.Fame;
						else if ( UInt32.TryParse(tab.Value[i][2], out _fame) == false )
						{
							_fame = 0;
						}

						// Contribution stays 0 for reward rows; only power is read, from column 3.
						uint _contri = 0;
						uint _power = 0;
						if ( UInt32.TryParse(tab.Value[i][3], out _power) == false )
						{
							_power = 0;
						}
						
						// The ninja id is kept only when it lies in [0, NinjaKind), and a level of
						// 0 or an unparsable level resets it to XiaoHei; the sword below follows
						// the same rule with SwordKind and Default.
						NinjaName _ninja = NinjaName.XiaoHei;
						int _tmpVal = -1;
						if ( Int32.TryParse(tab.Value[i][4], out _tmpVal) == true
						    && _tmpVal >= 0 && _tmpVal < PublicHolder.Instance.GlobalData.NinjaKind )
						{
							_ninja = (NinjaName)_tmpVal;
						}
						byte _ninjaLvl = 0;
						if ( Byte.TryParse(tab.Value[i][5], out _ninjaLvl) == false )
						{
							_ninjaLvl = 0;
						}
						if ( _ninjaLvl <= 0 )
						{
							_ninja = NinjaName.XiaoHei;
						}
						
						SwordName _sword = SwordName.Default;
						_tmpVal = -1;
						if ( Int32.TryParse(tab.Value[i][6], out _tmpVal) == true
						    && _tmpVal >= 0 && _tmpVal < PublicHolder.Instance.GlobalData.SwordKind )
						{
							_sword = (SwordName)_tmpVal;
						}
						byte _swordLvl = 0;
						if ( Byte.TryParse(tab.Value[i][7], out _swordLvl) == false )
						{
							_swordLvl = 0;
						}
						if ( _swordLvl <= 0 )
						{
							_sword = SwordName.Default;
						}
						
						// Dragon value v in [0, DragonKind-1) maps to DragonName v+1, so with
						// DragonKind 13 the value 4 gives DragonName 5 and 12 gives Nothing. A
						// level of 0 clears the dragon; other levels are stored one lower, so 3
						// becomes 2.
						DragonName _dragon = DragonName.Nothing;
						_tmpVal = -1;
						if ( Int32.TryParse(tab.Value[i][8], out _tmpVal) == false )
						{
							_tmpVal = 0;//0?nothing 1-12?dragon 13?NULL
						}
						if ( _tmpVal >= 0 && _tmpVal < PublicHolder.Instance.GlobalData.DragonKind-1 )
						{
							_dragon = (DragonName)(_tmpVal+1);
						}
						else
						{
							_dragon = DragonName.Nothing;
						}
						byte _dragonLvl = 0;
						if ( Byte.TryParse(tab.Value[i][9], out _dragonLvl) == false )
						{
							_dragonLvl = 0;
						}
						if ( _dragonLvl <= 0 )
						{
							_dragon = DragonName.Nothing;
						}
						else
						{
							_dragonLvl--;
						}
						
						byte _title = 0;
						if ( Byte.TryParse(tab.Value[i][10], out _title) == false ) _title = 0;
						
						PublicHolder.Instance.GlobalData.AllCompetitionsRewards.AddCompetitionProperty(
							_tmpid, str, _contri, _power, 
							_ninja, _ninjaLvl, _sword, _swordLvl, _fame, (TitleName)_title, _dragon, _dragonLvl);
					}
					
					// Ranks are recomputed once after all rows are added, and only then is the
					// board flag raised.
					PublicHolder.Instance.GlobalData.AllCompetitionsRewards.ResetAllRank(true);
					
					PublicHolder.Instance.GlobalData.isShowRankRewardWithBoard = true;

					isReadCompetitionReward = true;
				}
			}
		}
	}
	
	void GetRankListFromServer ()
	{
		// If the heartbeat fails, the server is re-enabled and the rank request waits for the next
		// network status change; otherwise it goes ahead at once as a success.
		if ( PublicHolder.Instance.GlobalData.client.HeartBeat() == false )
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetRankListFromServer;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnGetRankListFromServer;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		
		else
		{
			OnGetRankListFromServer(true);
		}
	}
	
	void OnGetRankListFromServer(bool isSuccess)
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetRankListFromServer;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		// On failure only the wait circle is hidden and no list request is made.
		if ( isSuccess )
		{
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;

            PublicHolder.Instance.NetworkCallback.Callback_GetCompetitorInfo_Event -= OnGetCompetitorInfo;
            PublicHolder.Instance.NetworkCallback.Callback_GetCompetitorInfo_Event += OnGetCompetitorInfo;

            PublicHolder.Instance.GlobalData.client.GetCompetitorInfo(PublicHolder.Instance.GlobalData.myId, true);
        }
    }

    void OnGetCompetitorInfo(bool isSuccess, DataFormat.Table tab)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_GetCompetitorInfo_Event -= OnGetCompetitorInfo;

		if ( isSuccess == true && tab != null )
		{
			PublicHolder.Instance.GlobalData.AllCompetitions.Clear();
			
			// A reply of two or fewer columns is a status, not a list. For state 2 or 3, column 1
			// is the number of seconds until the next competition, with negatives clamped to 0, so
			// "90" sets the open time 90 s from now. Missing rows or cells throw, and the catch
			// only prints.
			if ( tab.FieldCount <= 2 )
			{
				try
				{
					int _tmp = 0;
					if ( Int32.TryParse(tab.Value[0][0], out _tmp) == false )
					{
						_tmp = 0;
					}
					
					if ( _tmp == 2 || _tmp == 3 )
					{
						int _tmpCD = 0;
						if ( Int32.TryParse(tab.Value[0][1], out _tmpCD) == false )
						{
							_tmpCD = 0;
						}
						
						if ( _tmpCD < 0 ) _tmpCD = 0;
						
						PublicHolder.Instance.GlobalData.NextOpenCompetitionTime = DateTime.Now.AddSeconds(_tmpCD);
					}
					else
					{
						print("istate is " + _tmp);
					}
					
					InitialRankList();
					if ( PublicHolder.Instance.GlobalData.NextOpenCompetitionTime > DateTime.Now )
					{
						TrRankBonusCD.gameObject.SetActive(true);
					}
				}
				catch (Exception exp)
				{
					print("OnGetCompetitorInfo except here:" + exp.Message);
				}
			}
			
			else
			{
				for ( int i = 0; i < tab.Value.Count; ++i )
				{
					uint _tmp = 0;
					
					if ( UInt32.TryParse(tab.Value[i][0], out _tmp) == false )
					{
						continue;
					}
					
					// Only the local player's row sets the pool. Column 12, when present, holds a
					// 1-based pool; 0, a missing column or a value above PoolKind falls back to 1,
					// and the result is stored 0-based, so "2" becomes PoolType 1.
					if ( _tmp == PublicHolder.Instance.GlobalData.myId )
					{
						byte _poolval = 0;
						if ( tab.FieldCount > 12 && Byte.TryParse(tab.Value[i][12], out _poolval) == false )
						{
							_poolval = 0;
						}
						if ( _poolval <=0 || _poolval > PublicHolder.Instance.GlobalData.PoolKind )
						{
							_poolval = 1; //default pool
						}
						
						PublicHolder.Instance.GlobalData.thePoolType = (PoolType)(_poolval-1);
					}
					
					string str = tab.Value[i][1].Trim();
					
					if ( string.IsNullOrEmpty(str) )
					{
						str = "Player";
					}
					
					uint _fame = 0;
					if ( UInt32.TryParse(tab.Value[i][2], out _fame) == false )
					{
						_fame = 0;
					}
					
					uint _power = 0;
					if ( UInt32.TryParse(tab.Value[i][3], out _power) == false )
					{
						_power = 0;
					}
					
					uint _contri = 0;
					if ( UInt32.TryParse(tab.Value[i][4], out _contri) == false )
					{
						_contri = 0;
					}
					
					NinjaName _ninja = NinjaName.XiaoHei;
					int _tmpVal = -1;
					if ( Int32.TryParse(tab.Value[i][5], out _tmpVal) == true
						&& _tmpVal >= 0 && _tmpVal < PublicHolder.Instance.GlobalData.NinjaKind )
					{
						_ninja = (NinjaName)_tmpVal;
					}
					byte _ninjaLvl = 0;
					if ( Byte.TryParse(tab.Value[i][6], out _ninjaLvl) == false )
					{
						_ninjaLvl = 0;
					}
					if ( _ninjaLvl <= 0 )
					{
						_ninja = NinjaName.XiaoHei;
					}
					
					SwordName _sword = SwordName.Default;
					_tmpVal = -1;
					if ( Int32.TryParse(tab.Value[i][7], out _tmpVal) == true
						&& _tmpVal >= 0 && _tmpVal < PublicHolder.Instance.GlobalData.SwordKind )
					{
						_sword = (SwordName)_tmpVal;
					}
					byte _swordLvl = 0;
					if ( Byte.TryParse(tab.Value[i][8], out _swordLvl) == false )
					{
						_swordLvl = 0;
					}
					if ( _swordLvl <= 0 )
					{
						_sword = SwordName.Default;
					}
					
					DragonName _dragon = DragonName.Nothing;
					_tmpVal = -1;
					if ( Int32.TryParse(tab.Value[i][9], out _tmpVal) == false )
					{
						_tmpVal = 0;//0?nothing 1-12?dragon 13?NULL
					}
					if ( _tmpVal >= 0 && _tmpVal < PublicHolder.Instance.GlobalData.DragonKind-1 )
					{
						_dragon = (DragonName)(_tmpVal+1);
					}
					else
					{
						_dragon = DragonName.Nothing;
					}			
					byte _dragonLvl = 0;
					if ( Byte.TryParse(tab.Value[i][10], out _dragonLvl) == false )
					{
						_dragonLvl = 0;
					}
					if ( _dragonLvl <= 0 )
					{
						_dragon = DragonName.Nothing;
					}
					else
					{
						_dragonLvl--;
					}
					
					byte _title = 0;
					if ( Byte.TryParse(tab.Value[i][11], out _title) == false )
						_title = 0;
					
					// Unlike the reward rows, here contribution is read from column 4 and the
					// ninja data starts at column 5.
					PublicHolder.Instance.GlobalData.AllCompetitions.AddCompetitionProperty(_tmp, str, _power, _contri, 
						_ninja, _ninjaLvl, _sword, _swordLvl, _fame, (TitleName)_title, _dragon, _dragonLvl);
				}
				
				// Ranks are recomputed after every row is in, and only then is the list bound.
				PublicHolder.Instance.GlobalData.AllCompetitions.ResetAllRank(false);
				
				InitialRankList();
				if ( PublicHolder.Instance.GlobalData.NextOpenCompetitionTime > DateTime.Now )
				{
					TrRankBonusCD.gameObject.SetActive(true);
				}
			}
			
		}
		else
		{
			print(" on get competition info fail");
		}
	}
	
	void InitialRankList ()
	{
		// The pool logo and name update even when the rank list is hidden.
		PSPoolLogo.DoAnim((int)PublicHolder.Instance.GlobalData.thePoolType);
		STPoolName.Text = PublicHolder.Instance.GlobalData.PoolName[(int)PublicHolder.Instance.GlobalData.thePoolType] + "组";
		
		if ( SLRankList.gameObject.activeInHierarchy )
		{
			// While the next competition is still in the future the list is hidden; otherwise it
			// is sorted and bound. Both paths fade theBlack to alpha 0 over 0.2 s and call
			// BlackATo0 when the fade ends.
			if ( PublicHolder.Instance.GlobalData.NextOpenCompetitionTime > DateTime.Now )
			{
				SLRankList.gameObject.SetActive(false);
				
				if ( theBlack.activeInHierarchy )
				{
					iTween.Stop(theBlack);
					
					iTween.ColorTo(theBlack, iTween.Hash("a", 0, "time", 0.2f, "oncomplete", "BlackATo0", "oncompletetarget", this.gameObject));
				}
			}
			else
			{
				PublicHolder.Instance.GlobalData.AllCompetitions.Sort(true);
				
				SLRankList.SetDataSource(PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition);
	
				SLRankList.MakeDirty();
				SLRankList.ForceUpdate();

                if (theBlack.activeInHierarchy)
                {
                    iTween.Stop(theBlack);

                    iTween.ColorTo(theBlack, iTween.Hash("a", 0, "time", 0.2f, "oncomplete", "BlackATo0", "oncompletetarget", this.gameObject));
                }
			}
			
			// Scrolls to the player's rank 0.2 s later, after the list has rebuilt.
			Invoke("ShowRankList", 0.2f);


			// isShowNewRank fires only once. If reward rows exist and this is not a weekly new
			// rank, the intro is skipped; otherwise the buttons are locked until ShowNewRank runs
			// 1 s later and unlocks them.
			if ( isShowNewRank )
			{
				isShowNewRank = false;
				if ( PublicHolder.Instance.GlobalData.AllCompetitionsRewards.ListAllCompetition.Count > 0 && isWeekNewRank == false )
				{
					if ( PublicHolder.Instance.GlobalData.isLevelUnlockExam )  csBtnManager.ClickOpenMenuTitle();
					return;
				}

				isWeekNewRank = false;
				csBtnManager.isBtnNotWork = true;
				Invoke("ShowNewRank", 1f);
			}

			if ( PublicHolder.Instance.GlobalData.isLevelUnlockExam )  csBtnManager.ClickOpenMenuTitle();

		}
	}

	void ShowRankList()
	{
			if ( SLRankList.gameObject.activeInHierarchy )
			SLRankList.ScrollTo(PublicHolder.Instance.GlobalData.iCurRank, false);
	}

	public void InitLevelUnlockExam()
	{
		Instantiate(ObjLevelUnlockExam);
	}


	void ShowNewRank()
	{
		Instantiate(ObjNewRankStart);

		csBtnManager.isBtnNotWork = false;
	}
	
	public void UpdateFriendList ()
	{
		// Ignored while the new-rank intro has the buttons locked.
		if ( csBtnManager.isBtnNotWork ) return;
		
		ShowMenuUpBtns(1);
		
		SLRankList.gameObject.SetActive(false);
		
		SLFriendsList.gameObject.SetActive(true);
		
		// The first call, or any call 20 s after it, fetches from the server; calls in between
		// rebuild from cached friends.
		if ( hasInitFriendList == false )
		{
			hasInitFriendList = true;
			
			Invoke("EnableFriendList", 20);
			
			GetFriendInfo ();
		}
		else
		{
			InitialFriendRankView ();
		}
		
		TrRankBonusCD.gameObject.SetActive(false);
	}
	
	void EnableFriendList ()
	{
		hasInitFriendList = false;
	}
	
	void GetFriendInfo ()
	{
		PublicHolder.Instance.GlobalData.GetFriendInfoFromServer();
	}
	
	void ShowMenuUpBtns(int _idx)
	{
		// Any index above 1 highlights tab 0. Index 2 also hides both states of tab 1, so tab 0 is
		// shown black and tab 1 disappears.
		int _tmpIdx = _idx;
		if ( _tmpIdx > 1 )
		{
			_tmpIdx = 0;
		}
		
		for ( int i = 0; i < BtnEnables.Length; ++i )
		{
			BtnEnables[i].localScale = Vector3.one * ((i == _tmpIdx) ? 1 : 0);
			
			BtnDisables[i].localScale = Vector3.one * ((i == _tmpIdx) ? 0 : 1);
			
			if ( i == _tmpIdx )
			{
				STBtnStates[i].FontColor = Color.black;
			}
			else
			{
				STBtnStates[i].FontColor = new Color(0.72f, 0.72f, 0.72f, 1f);
			}
		}
		
		if ( _idx == 2 )
		{
			//weekly rank clear friend list font
			BtnEnables[1].localScale = Vector3.zero;
			BtnDisables[1].localScale = Vector3.zero;
		}
	}
	
	public void UpdateRankCompetition ()
	{
		if ( isBonus ) return;
		
		SLFriendsList.gameObject.SetActive(false);

		SLRankList.gameObject.SetActive(true);
		
		ShowMenuUpBtns(0);
		
		// During the cooldown the countdown shows, the list and next-bonus panel are hidden, and
		// nothing is fetched.
		if ( PublicHolder.Instance.GlobalData.NextOpenCompetitionTime > DateTime.Now )
		{
			TrRankBonusCD.gameObject.SetActive(true);
			TrRankNextBonus.gameObject.SetActive(false);
			SLRankList.gameObject.SetActive(false);
			
			return;
		}
		
		TrRankBonusCD.gameObject.SetActive(false);
		TrRankNextBonus.gameObject.SetActive(true);
		
		csBtnManager.isBtnNotWork = false;
		
		// An empty cached list forces a refetch even inside the 20-second window.
		if ( PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition.Count <= 0 )
		{
			hasInitRankList = false;
		}
		
		if ( hasInitRankList == false )
		{
			hasInitRankList = true;
			
			STFriend.renderer.enabled = true;
			
			GetRankListFromServer ();
			
			Invoke("EnableUpdateRankCompetition", 20);
		}
		else
		{
			InitialRankList();
		}
	}
	
	void EnableUpdateRankCompetition ()
	{
		hasInitRankList = false;
	}

	public void ShowNewRankAnim ()
	{
		// Shows the fader fully transparent before the move animation starts.
		theBlack.SetActive(true);
		iTween.Stop(theBlack);
		theBlack.renderer.material.color = new Color(0, 0, 0, 0);

		object o = SLRankList.DataSource[PublicHolder.Instance.GlobalData.iCurRank];

		// The removal happens before the insert, so the insert index counts from the shortened
		// list. For example, [A,B,C,D] with iCurRank 1 and iLastRank 3 becomes [A,C,D] and then
		// [A,C,D,B].
		SLRankList.DataSource.RemoveAt(PublicHolder.Instance.GlobalData.iCurRank);
		SLRankList.DataSource.Insert(iLastRank, o);

		// Starts the popup animation with iLastRank and iCurRank as its two positions.
		SLRankList.BeginPopupItemAnim(0.6f, 0.4f, 30, Vector3.one * 1.3f, iLastRank, PublicHolder.Instance.GlobalData.iCurRank);
	}

}
