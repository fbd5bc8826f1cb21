/*
 * Runs the daily-mission and activity panel. It places itself under the main camera for the menu
 * or on the game-over board, then fills in either the normal or the emergency layout from the
 * shared CurrentDailyMission. When mission data is missing or flagged stale,
 * CheckIfNewDailyMission checks the connection, waits for NetStatusChangedEvent if HeartBeat
 * fails, and requests task info; OnGetEverydayTaskInfo loads it, then FinalShowMissionAndActivity
 * picks the tab. Claiming a reward follows the same heartbeat-then-request chain and ends in
 * OnTakeEverydayTaskReward, which applies the rewards and the next mission from one server row.
 * Each network handler unsubscribes itself, and OnDestroy removes all four.
 */
using UnityEngine;

public class CSDailyMission : MonoBehaviour {
	
	public Transform TrHideItem; 
	//inGame over Mission Complete Flag
	public GameObject ParMissionComplete;
	
	/// <summary>
	/// Set to true when EnlargeEmergencyRewardBtn starts the emergency claim animation.
	/// </summary>
	public bool isMissionReward;
	/// <summary>
	/// Shader put on the normal reward while it cannot be claimed; a claimable reward gets
	/// "Transparent/Vertex Colored" instead.
	/// </summary>
	public Shader NotColor;
	
	public Transform Trblack;
	public Transform TrEmergencyRewardPoint;
	public Transform TrMisstionComplete;
	public Transform TrEmergencyRewardBtn;
	
	public Transform TrMissionItem;
	public SpriteText STMissionCompleteNum;
	public SpriteText STMissionDescribe;
	public Transform TrMissionProgress;
	public Transform TrMissionComplete;
	public Transform TrMissionWaiting;
	
	public Transform TrRewardItems;
	public Transform TrNormalReward;
	public Transform TrNoramlBtn;
	public Transform TrEmergencyReward;
	public Transform TrNormalBox;
	
	public Transform TrEmergencyItem;
	public SpriteText STEmergencyDescribe;
	public SpriteText STEmergencyTimeLeft;
	public bool isTimeOver;
	public string strUnlockPhinex;
	public SpriteText STAcceptReward;
	public SpriteText STMissionState;
	/// <summary>
	/// Index 0 is the state text with no reward pending and index 1 the text for a claimable normal
	/// reward, so at least two entries are needed.
	/// </summary>
	public string[] StrMission;
	
	public SpriteText STEmFameNum;
	public SpriteText STEmRewardNum;
	public SpriteText STNormalFameNum;
	public SpriteText STNormalRewardNum;
	
	public SpriteText STFameInGet;
	public SpriteText STRewardInGet;
	public Transform TrNormalTreasure;
	
	/// <summary>
	/// Reward prefabs indexed by the mission's RewardType; the index is clamped, so with 4 prefabs
	/// a RewardType of 7 shows prefab 3.
	/// </summary>
	public GameObject[] ObjRewards;
	
	/// <summary>
	/// The one spawned reward instance; it is destroyed before each respawn so repeated refreshes
	/// never stack copies.
	/// </summary>
	private GameObject theReward;
	/// <summary>
	/// Lets Update schedule at most one refresh after an emergency expires; only Start sets it back
	/// to true.
	/// </summary>
	private bool isUpdateEmergencyFromServer;
	
	/// <summary>
	/// Four tips cycled by UpdateDailyMission, with the next index kept in PlayerPrefs under
	/// "iDailyMissionTip".
	/// </summary>
	private string[] sDailyTips = {"tips:游戏中暂停可查看游戏距离哦！", "tips:可以多加些好友来完成砍杀忍者的任务哦！", 
		"tips:合理的使用道具可以更快的完成击杀怪物的任务！", "tips:每日任务在当天的24点会刷新哦！"};
	
	public SpriteText STWaitingNet;
	public SpriteText STNoActivity;
	
	public Transform[] TrBtnEnable;
	public Transform[] TrBtnDisable;
	
	public SpriteText[] STBtnName;
	
	public Transform[] TrItemsShow;
	
	public CCScrollList SLActivityList;
	
	//Red tips
	public CCTipsHint STMissions;
	public CCTipsHint STActivitys;
	
	public Transform TrPosUp;
	public Transform TrPosDown;
	
	public SpriteText STDailyTip;
	
	//prevent auto show activtiy when error to load data, default is false
	private bool isForceShowDailyMission = false;
	
	//if login in game over, alarm not show, flag, for won't reset alarm view when update
	private bool isShowInGameOver = false;
	
	/// <summary>
	/// Set when a claimed reward raises the title; the emergency path handles it at once, the
	/// normal path when the treasure popup closes.
	/// </summary>
	private bool isLevelUp = false;
	
	/// <summary>
	/// Switches tabs: TrBtnEnable, TrBtnDisable, TrItemsShow and STBtnName are parallel arrays, and
	/// only index _idx is shown, with a black label, while the others get grey labels and hidden
	/// content. Both badge counts are refreshed on every switch.
	/// </summary>
	private void ShowEnableBtn(int _idx)
	{	
		STMissions.HintBadgeNum = PublicHolder.Instance.GlobalData.GetMissionNum();
		STActivitys.HintBadgeNum = PublicHolder.Instance.GlobalData.GetActivityNum();
		for(int i=0;i<TrBtnEnable.Length;++i)
		{
			TrBtnEnable[i].localScale = Vector3.one * ((i == _idx)?1:0);
			TrBtnDisable[i].localScale = Vector3.one * ((i != _idx)?1:0);
			TrItemsShow[i].gameObject.SetActive(i == _idx);
			
			if(i == _idx){
				STBtnName[i].FontColor = Color.black;
			}
			else{
				STBtnName[i].FontColor = new Color(0.72f,0.72f,0.72f,1);
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		isForceShowDailyMission = false;
		isUpdateEmergencyFromServer = true;
	}
	
	// Update is called once per frame
	void Update () 
	{	
		//CHeck if is Emergency mission
		if(Time.frameCount % 20 == 0)
		{
			CSGlobalData.DailyUnit DUTemp = PublicHolder.Instance.GlobalData.CurrentDailyMission;
			if(DUTemp.IsEmergency)
			{
				string timeTemp = PublicHolder.Instance.GlobalData.CurrentDailyMission.GetTimeLeft();
				STEmergencyTimeLeft.Text = timeTemp;
				// GetTimeLeft returns "TIME OVER" once the emergency has expired; the label stays
				// blank unless a refresh is scheduled below.
				if(timeTemp == "TIME OVER")
				{
					timeTemp = "";
					STEmergencyTimeLeft.Text = "";
					// Refresh only if missions remain today, none is scheduled yet and the game is
					// in STATE_NONE; for example MissionIndex 3 of MaxDailyNum 5 qualifies, 5 of 5
					// does not.
					if(DUTemp.MissionIndex < DUTemp.MaxDailyNum &&
						isUpdateEmergencyFromServer &&
						PublicHolder.Instance.GlobalData.theGameState == CSGlobalData.GameState.STATE_NONE)
					{	
						// Makes FinalShowMissionAndActivity open the mission tab instead of the
						// activity tab after the reload.
						isForceShowDailyMission = true;
						//if time up, get new daily mission
						Invoke("CheckIfNewDailyMission",3f);
						STEmergencyTimeLeft.Text = "TIME OVER";
						isUpdateEmergencyFromServer = false;
					}
				}
			}
		}
	}
	
	public void ShowMissionAndActivity()
	{
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = new Vector3(0,0,100);
		
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		
		//load from server
		if(PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer || 
			PublicHolder.Instance.GlobalData.CurrentDailyMission.MissionIndex <= 0)
		{
			PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer = false;
			CheckIfNewDailyMission();
		}
		else
		{
			FinalShowMissionAndActivity();
		}
	}
	
	private void FinalShowMissionAndActivity()
	{
		CSGlobalData.DailyUnit DUTemp = PublicHolder.Instance.GlobalData.CurrentDailyMission;
		if(DUTemp.HasCompleteMission)
		{
			STMissionCompleteNum.Text = "任务完成";
		}
		else
		{
			// Shows progress as index over daily maximum, e.g. "(2/5)" for MissionIndex 2 and
			// MaxDailyNum 5.
			STMissionCompleteNum.Text = "任务("+ DUTemp.MissionIndex.ToString() + "/" + 
				DUTemp.MaxDailyNum.ToString() + ")";
		}
		
		//if have new activity, otherwise show daily mission
		if(!isForceShowDailyMission && (PublicHolder.Instance.GlobalData.GetActivityNum() > 0 ||
			PublicHolder.Instance.GlobalData.CurrentDailyMission.HasCompleteMission))
		{
			ClickActivity();
		}
		else
		{
			isForceShowDailyMission = false;
			ShowInMenu();
		}
	}
	
	public void ShowInMenu()
	{
		// The menu layout puts the emergency point, button and completion badge back at x = 0,
		// undoing the left offsets set by ShowInGameOver.
		isShowInGameOver = false;
		transform.localScale = Vector3.one;
		ShowEnableBtn(0);
		
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = new Vector3(0,0,100);
		TrHideItem.localScale = Vector3.one;
		TrEmergencyRewardPoint.localPosition = new Vector3(0,TrEmergencyRewardPoint.localPosition.y,
											TrEmergencyRewardPoint.localPosition.z);
		TrEmergencyRewardBtn.localPosition = new Vector3(0,TrEmergencyRewardBtn.localPosition.y,
											TrEmergencyRewardBtn.localPosition.z);
		TrMisstionComplete.localPosition = new Vector3(0,TrMisstionComplete.localPosition.y,
											TrMisstionComplete.localPosition.z);
		
		UpdateDailyMission();
	}
	
	public void ShowInGameOver()
	{
		isShowInGameOver = true;
		// On the game-over board the panel is scaled to 0.9, TrHideItem is collapsed and three
		// elements shift left to fit; isShowInGameOver keeps claim buttons hidden.
		transform.parent = CSNinja.singleNinja.TrfinalBoardRight;
		transform.localPosition = new Vector3(-5f,-35f,0);
		transform.localScale = Vector3.one * 0.9f;
		TrHideItem.localScale = Vector3.zero;
		TrEmergencyRewardPoint.localPosition = new Vector3(-90,TrEmergencyRewardPoint.localPosition.y,
											TrEmergencyRewardPoint.localPosition.z);
		TrEmergencyRewardBtn.localPosition = new Vector3(-77,TrEmergencyRewardBtn.localPosition.y,
											TrEmergencyRewardBtn.localPosition.z);
		TrMisstionComplete.localPosition = new Vector3(-80,TrMisstionComplete.localPosition.y,
											TrMisstionComplete.localPosition.z);
		
		UpdateDailyMission();
	}
	
	private void CheckIfNewDailyMission()
	{
		// Buttons stay blocked while the request runs; OnGetEverydayTaskInfo sets isBtnNotWork
		// back to false.
		CSBtnManager.singleBtnManager.DisableBtn(5);
		if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
		{
			// Removing before adding keeps the handler subscribed once even if this runs twice
			// before the network answers.
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnCheckIfNewDailyMission;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnCheckIfNewDailyMission;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			// The reconnect result reaches OnCheckIfNewDailyMission through NetStatusChangedEvent.
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else
		{
			OnCheckIfNewDailyMission(true);
		}
	}
	
	private void OnCheckIfNewDailyMission(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnCheckIfNewDailyMission;
		// On a failed connection nothing more is requested; the wait circle was already hidden
		// above.
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_GetEverydayTaskInfo_Event -= OnGetEverydayTaskInfo;
			PublicHolder.Instance.NetworkCallback.Callback_GetEverydayTaskInfo_Event += OnGetEverydayTaskInfo;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.GetEverydayTaskInfo(PublicHolder.Instance.GlobalData.myId,true);
		}
	}
	
	private void OnGetEverydayTaskInfo(bool isSuccess,DataFormat.Table tab)
	{
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_GetEverydayTaskInfo_Event -= OnGetEverydayTaskInfo;
		// FieldCount above 10 guarantees the eleven columns of row 0 read below; on failure the
		// panel and STWaitingNet stay as they were.
		if (isSuccess && 
			tab != null && 
			tab.Value.Count > 0 && tab.FieldCount > 10)
		{
			PublicHolder.Instance.GlobalData.CurrentDailyMission.ResetMissionDataFromServer(tab.Value[0][0],tab.Value[0][1],
				tab.Value[0][2], tab.Value[0][3],tab.Value[0][4],tab.Value[0][5],tab.Value[0][6],
				tab.Value[0][7],tab.Value[0][8],tab.Value[0][9],tab.Value[0][10]);	
			FinalShowMissionAndActivity();
			STWaitingNet.renderer.enabled = false;
		}
	}
	
	//show new daily mission, maybe emergency comes, or just daily mission
	private void UpdateDailyMission()
	{
		Trblack.gameObject.SetActive(false);
		
		// The tip index comes from GlobalData and falls back to 0 when out of range. If it matches
		// the stored index, the next one is stored: with index 3 shown and 3 stored, 0 is saved.
		int idx = PublicHolder.Instance.GlobalData.iDailyMissionTip;
		if(idx >= sDailyTips.Length)
		{
			idx = 0;
		}
		STDailyTip.Text = sDailyTips[idx];
		if(idx == PlayerPrefs.GetInt("iDailyMissionTip",0))
		{
			//get next idx
			idx++;
			if(idx >= sDailyTips.Length)
			{
				idx = 0;
			}
			PlayerPrefs.SetInt("iDailyMissionTip",idx);
		}
		
		STMissions.HintBadgeNum = PublicHolder.Instance.GlobalData.GetMissionNum();
		
		CSGlobalData.DailyUnit DUTemp = PublicHolder.Instance.GlobalData.CurrentDailyMission;
		// Returning here leaves the waiting and no-activity labels visible while no mission is
		// loaded.
		if(DUTemp.MissionIndex <= 0)
		{
			return;
		}
		STNoActivity.renderer.enabled =false;
		STWaitingNet.renderer.enabled = false;
		
		// With all missions done, only the completion marker shows; the emergency item is parked
		// off-panel at x = 400 and the reward area is collapsed.
		if(DUTemp.HasCompleteMission)
		{
			STMissionCompleteNum.Text = "任务完成";
			TrMissionItem.localScale = Vector3.one;
			TrMissionItem.localPosition = Vector3.zero;
			TrEmergencyItem.localPosition = new Vector3(400,0,TrEmergencyItem.localPosition.z);
			TrMissionComplete.localScale = Vector3.one;
			TrMissionWaiting.localScale = Vector3.zero;
			TrRewardItems.localScale = Vector3.zero;
		}
		else
		{
			STMissionCompleteNum.Text = "任务("+ DUTemp.MissionIndex.ToString() + "/" + 
				DUTemp.MaxDailyNum.ToString() + ")";
		
			if(!DUTemp.IsEmergency)
			{
		#region NormalMissionDisplay		
				STNormalFameNum.Text = "+" + DUTemp.FameOfMission.ToString();
				STNormalRewardNum.Text = "+" + DUTemp.RewardNum.ToString();
				
				//Normal mission view is same with got mission failed or complete mission  
				TrEmergencyItem.localPosition = new Vector3(400,0,TrEmergencyItem.localPosition.z);
				TrMissionItem.localPosition = new Vector3(0,0,TrMissionItem.localPosition.z);
				TrMissionItem.localScale = Vector3.one;	//diff with emergency mission, emergency may hide, scale is zero;
				TrMissionComplete.localScale = Vector3.zero;
				TrMissionWaiting.localScale = Vector3.one;
				STMissionDescribe.Text = DUTemp.GetMissionDescribe();
				TrMissionProgress.GetComponent<CSProgress>().ShowProgress(DUTemp.CurrentAmount,DUTemp.Target,false);
				
				TrNormalReward.localScale = Vector3.one;
				TrEmergencyReward.localScale = Vector3.zero;
				TrNormalBox.localScale = Vector3.one;
				if(theReward != null)
					Destroy(theReward);
				theReward = Instantiate(ObjRewards[Mathf.Clamp((int)DUTemp.RewardType,0,ObjRewards.Length -1)]) as GameObject;
				theReward.transform.parent = TrNormalBox;
				theReward.transform.localScale = Vector3.one * 0.5f;
				theReward.transform.localPosition = new Vector3(-15f,-8f,-1);
				
				// The claim button appears only in the menu; on the game-over board a pending
				// reward still shows StrMission[0].
				if(DUTemp.State == DMState.NormalReward && !isShowInGameOver)
				{
					STMissionState.Text = StrMission[1];
					STAcceptReward.renderer.enabled = true;
					TrNormalReward.animation.Play();
					TrNormalReward.renderer.material.shader = Shader.Find("Transparent/Vertex Colored");
					TrNoramlBtn.localScale = Vector3.one;
				}
				else
				{
					STMissionState.Text = StrMission[0];
					TrNormalReward.renderer.material.shader = NotColor;
					TrNoramlBtn.localScale = Vector3.zero;
					STAcceptReward.renderer.enabled = false;
				}
		#endregion
			}
			else
			{
		#region EmergencyDisplay
				STEmFameNum.Text = "+" + DUTemp.FameOfMission.ToString();
				STEmRewardNum.Text = "+" + DUTemp.RewardNum.ToString();
				STAcceptReward.renderer.enabled = false;
			
				// Shows the reward containers first; the lines below then hide the normal pieces
				// again.
				UpdateEmergencyReward();
				
				TrMissionItem.localScale = Vector3.zero;
				TrEmergencyItem.localScale = Vector3.one;
				TrNormalBox.localScale = Vector3.zero;
				TrNormalReward.localScale = Vector3.zero;
				
				//get reward
				if(theReward != null)
					Destroy(theReward);
				theReward = Instantiate(ObjRewards[Mathf.Clamp((int)DUTemp.RewardType,0,ObjRewards.Length -1)]) as GameObject;
				theReward.transform.parent = TrEmergencyReward;
				theReward.transform.localPosition = Vector3.zero;
				theReward.transform.localScale = Vector3.one * 0.7f;
				TrEmergencyItem.localPosition = new Vector3(0,0,TrEmergencyItem.localPosition.z);
				STEmergencyDescribe.Text = DUTemp.GetMissionDescribe();
				STEmergencyTimeLeft.Text = DUTemp.GetTimeLeft();
				
				// A claimable emergency in the menu dims the screen and tweens the item to
				// TrEmergencyRewardPoint over 0.5 s; iTween then calls EnlargeEmergencyRewardBtn
				// by name on this object.
				if(DUTemp.State == DMState.NormalReward && !isShowInGameOver)
				{
					Trblack.gameObject.SetActive(true);
					iTween.MoveTo(TrEmergencyItem.gameObject,iTween.Hash("position",
						TrEmergencyRewardPoint.localPosition,"time",0.5f,"islocal",true,
						"oncomplete","EnlargeEmergencyRewardBtn","oncompletetarget",gameObject));
				}
		#endregion
			}
		}
	}
	
	/// <summary>
	/// Shows the claim state without rebuilding the panel and does nothing unless the state is
	/// NormalReward; unlike UpdateDailyMission it does not check isShowInGameOver.
	/// </summary>
	public void OnNormalReward()
	{
		CSGlobalData.DailyUnit DUTemp = PublicHolder.Instance.GlobalData.CurrentDailyMission;
		if(DUTemp.State == DMState.NormalReward)
		{
			if(!DUTemp.IsEmergency)
			{
				STMissionState.Text = StrMission[1];
				STAcceptReward.renderer.enabled = true;
				TrNormalReward.animation.Play();
				TrNormalReward.renderer.material.shader = Shader.Find("Transparent/Vertex Colored");
				TrNoramlBtn.localScale = Vector3.one;
			}
			else
			{
				Trblack.gameObject.SetActive(true);
				iTween.MoveTo(TrEmergencyItem.gameObject,iTween.Hash("position",
						TrEmergencyRewardPoint.localPosition,"time",0.5f,"islocal",true,
						"oncomplete","EnlargeEmergencyRewardBtn","oncompletetarget",gameObject));
			}
		}
	}
	
	private void EmergencyMissionComeIn()
	{
		// UpdateDailyMission rebuilds the layout, then the reward containers are scaled up again
		// whatever branch it took.
		UpdateDailyMission();
		
		UpdateEmergencyReward();
	}
	
	//Only time out/need to get full reward display
	private void UpdateEmergencyReward()
	{
		TrRewardItems.localScale = Vector3.one;
		TrEmergencyReward.localScale = Vector3.one;
		TrNormalReward.localScale = Vector3.zero;
		
		// The reward type is reduced modulo 5, so 7 gives 2.
		int type = PublicHolder.Instance.GlobalData.CurrentDailyMission.EmergencyRewardType % 5;
	}
	
	private void NewDailyMissionComeIn()
	{
		UpdateDailyMission();
		// Starts the mission item at x = -300 and slides it to 0 over 0.3 s.
		TrMissionItem.localPosition = new Vector3(-300,TrMissionItem.localPosition.y,TrMissionItem.localPosition.z);
		iTween.MoveTo(TrMissionItem.gameObject,iTween.Hash("x",0,"time",0.3f,"islocal",true));
	}
	
	private void ClickCloseDailyMission()
	{
		// Ignored while a request blocks the buttons.
		if(CSBtnManager.singleBtnManager.isBtnNotWork)return;
		
		CSBtnManager.singleBtnManager.ClickCloseDailyMission();
	}
	
	private void EnlargeEmergencyRewardBtn()
	{
		// Both elements start at zero scale and spring to full size; the button has a 0.5 s delay
		// so it pops after the completion badge.
		isMissionReward = true;
		TrEmergencyRewardBtn.localScale = Vector3.zero;
		TrMisstionComplete.localScale = Vector3.zero;
		iTween.ScaleTo(TrMisstionComplete.gameObject,
			iTween.Hash("scale",Vector3.one,"time",0.5f,"easetype",iTween.EaseType.spring));
		iTween.ScaleTo(TrEmergencyRewardBtn.gameObject,
			iTween.Hash("scale",Vector3.one,"time",0.5f,"delay",0.5f,"easetype",iTween.EaseType.spring));
	}
	
	private void ClickNormalReward()
	{
		if(CSBtnManager.singleBtnManager.isBtnNotWork) return;
		
		// Same heartbeat-then-request chain as CheckIfNewDailyMission, ending in
		// TakeEverydayTaskReward and OnTakeEverydayTaskReward.
		CSBtnManager.singleBtnManager.DisableBtn(5);
		if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickGetEmergencyReward;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickGetEmergencyReward;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else
		{
			OnClickGetEmergencyReward(true);
		}
	}
	
	private void OnClickGetEmergencyReward(bool isSuccess)
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickGetEmergencyReward;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_TakeEverydayTaskReward_Event -= OnTakeEverydayTaskReward;
			PublicHolder.Instance.NetworkCallback.Callback_TakeEverydayTaskReward_Event += OnTakeEverydayTaskReward;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.TakeEverydayTaskReward(PublicHolder.Instance.GlobalData.myId,true);
		}
	}
	
	/// <summary>
	/// Detaches every handler this component may have left on the shared NetworkCallback so events
	/// never reach a destroyed panel.
	/// </summary>
	void OnDestroy()
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnCheckIfNewDailyMission;
		PublicHolder.Instance.NetworkCallback.Callback_GetEverydayTaskInfo_Event -= OnGetEverydayTaskInfo;
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickGetEmergencyReward;
		PublicHolder.Instance.NetworkCallback.Callback_TakeEverydayTaskReward_Event -= OnTakeEverydayTaskReward;
	}
	
	private void OnTakeEverydayTaskReward(bool isSuccess,DataFormat.Table tab)
	{
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		
		PublicHolder.Instance.NetworkCallback.Callback_TakeEverydayTaskReward_Event -= OnTakeEverydayTaskReward;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		// Column 0 of row 0 is the result code; text that does not parse becomes -5 and falls to
		// the default case.
		if (isSuccess && 
			tab != null && 
			tab.Value.Count > 0 )
		{
			int iResult = 0;
			if(!int.TryParse(tab.Value[0][0],out iResult))
			{
				//Error
				iResult	= -5;
			}
			switch(iResult)
			{
			// On success, columns 1-2 feed title and fame, 4 and 3 the bank, 5 the piece count of
			// DragonList[4], 6 the Hammer treasure, and 7-17 the next mission.
			case 0://success
				//Title
				if(PublicHolder.Instance.GlobalData.Title.ResetTitleAndFame(tab.Value[0][1],tab.Value[0][2]))
				{
					isLevelUp = true;
				}
				//Bank
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4],tab.Value[0][3], true);
				//Piece
				uint piece = 0;
				// A piece count that does not parse is stored as 0.
				if(!uint.TryParse(tab.Value[0][5],out piece))
				{
					piece = 0;
				}
				PublicHolder.Instance.GlobalData.DragonList[4].HavePiece = piece;
				//Treasure
				PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer,tab.Value[0][6]);
				
				//if emergency reward, mission continue
				if(!PublicHolder.Instance.GlobalData.CurrentDailyMission.IsEmergency)
				{
					//show treasure box
					if(isShowInGameOver)
					{
						// Moves the treasure popup to fit the smaller game-over board.
						TrNormalTreasure.localPosition = new Vector3(-90,30,-10);
					}
					STMissionState.Text = StrMission[0];
					TrNormalReward.renderer.material.shader = NotColor;
					TrNormalReward.animation.Stop();
					TrNoramlBtn.localScale = Vector3.zero;
					STAcceptReward.renderer.enabled = false;
					
					TrNormalTreasure.gameObject.SetActive(true);
					// Copies the claimed amounts before ResetMissionDataFromServer loads the next
					// mission, so the popup shows what was just earned.
					STFameInGet.Text = STNormalFameNum.text;
					STRewardInGet.Text = STNormalRewardNum.text; 
					
					//renew mission
					PublicHolder.Instance.GlobalData.CurrentDailyMission.ResetMissionDataFromServer(tab.Value[0][7],tab.Value[0][8],
				tab.Value[0][9], tab.Value[0][10],tab.Value[0][11],tab.Value[0][12],tab.Value[0][13],
				tab.Value[0][14],tab.Value[0][15],tab.Value[0][16],tab.Value[0][17]);
				}
				else
				{
					if(isLevelUp)
					{
						CSNinja.singleNinja.InitLevelUp();
						PublicHolder.Instance.GlobalData.isLevelUpRequireRankUpdate = true;
						isLevelUp = false;
					}
					//renew mission
					PublicHolder.Instance.GlobalData.CurrentDailyMission.ResetMissionDataFromServer(tab.Value[0][7],tab.Value[0][8],
				tab.Value[0][9], tab.Value[0][10],tab.Value[0][11],tab.Value[0][12],tab.Value[0][13],
				tab.Value[0][14],tab.Value[0][15],tab.Value[0][16],tab.Value[0][17]);
					
					UpdateDailyMission();
				}
				break;
			// Each failure code flags a reload so the next ShowMissionAndActivity fetches fresh
			// data, and shows a message for 2 seconds.
			case -1://Time out
				PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer = true;
				CSReceiveRewardDialog.Instance.ShowReceivedWord("任务奖励已过期",2f);
				break;
			case -2://Reward already taken
				PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer = true;
				CSReceiveRewardDialog.Instance.ShowReceivedWord("任务奖励已领取", 2f);
				break;
			default:
				PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer = true;
				CSReceiveRewardDialog.Instance.ShowReceivedWord("任务数据错误", 2f);
				break;
			}
		}
		
		// Runs whatever the result, so a failed claim still removes the dim overlay and the
		// emergency claim elements.
		Trblack.gameObject.SetActive(false);
		TrEmergencyRewardBtn.localScale = Vector3.zero;
		TrMisstionComplete.localScale = Vector3.zero;
	}
	
	private void ClickCloseNormalTreasure()
	{
		// Applies a level-up deferred by a normal reward claim, then rebuilds the panel for the
		// next mission.
		if(isLevelUp)
		{
			CSNinja.singleNinja.InitLevelUp();
			PublicHolder.Instance.GlobalData.isLevelUpRequireRankUpdate = true;
			isLevelUp = false;
		}
		TrNormalTreasure.gameObject.SetActive(false);
		UpdateDailyMission();
	}
	
	private void ClickMission()
	{
		if(CSBtnManager.singleBtnManager.isBtnNotWork) return;
		
		ShowEnableBtn(0);
		ShowInMenu();
	}
	
	/// <summary>
	/// Activity clicks are ignored while busy; the waiting label is hidden because the activity
	/// list replaces it.
	/// </summary>
	private void ClickActivity()
	{
		if(CSBtnManager.singleBtnManager.isBtnNotWork) return;
		STWaitingNet.renderer.enabled = false;
		ShowEnableBtn(1);
		ShowActivityView();
	}
	
	/// <summary>
	/// Refreshes the badge and list without switching tabs or checking isBtnNotWork, so it also
	/// updates the list when another tab is open.
	/// </summary>
	public void UpdateActivity()
	{
		STActivitys.HintBadgeNum = PublicHolder.Instance.GlobalData.GetActivityNum();
		ShowActivityView();
	}
	
	private void ShowActivityView()
	{
		SLActivityList.SetDataSource<CSGlobalData.ActivityUnit>(PublicHolder.Instance.GlobalData.ActSystem.ListOfActivity);
		SLActivityList.ForceUpdate();
		// An empty activity list shows STNoActivity instead.
		if(PublicHolder.Instance.GlobalData.ActSystem.ListOfActivity.Count > 0)
		{
			STNoActivity.renderer.enabled = false;
		}
		else
		{
			STNoActivity.renderer.enabled = true;
		}
	}
	
}
