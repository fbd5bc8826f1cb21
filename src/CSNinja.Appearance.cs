/*
 * Manages the player ninja's look and the end-of-run screens, and also runs the account login
 * chain, the per-run counters and a timed bank sync. Look changes flow from ChangeNinjaOutLook
 * into ShowNinjaHead and then into the head-animation state machine, where Invoke callbacks and
 * the isHaoJiaoAnim flag decide which frame is shown. The login chain goes from
 * OnGuestToYixinLogin through the channel callback to a heartbeat check, then an account check,
 * and ends by spawning one of two dialogs. Many steps use Invoke and CancelInvoke by method name,
 * so renaming a callback silently stops it firing.
 */
using UnityEngine;
using System;
using SmoothMoves;
using DataFormat;
using ClientProvider;
using MySecret;

public partial class CSNinja : MonoBehaviour
{
	/// <summary>
	/// Value holder for continue data: a distance plus ninja and sword indices and levels, each
	/// packed into a byte (0 to 255).
	/// </summary>
	public class ContinueNinjaInfo
	{
		public uint Distance;
		public byte NinjaID;
		public byte NInjaLv;
		public byte NinjaSword;
		public byte NinjaSwordLv;
		
		
		public ContinueNinjaInfo(uint _distance, byte _ninjaIndex, byte _ninjaLv, byte _swordIndex, byte _swordLv)
		{
			
			this.Distance = _distance;
			
			this.NinjaID = _ninjaIndex;
			this.NInjaLv = _ninjaLv;
			this.NinjaSword = _swordIndex;
			this.NinjaSwordLv = _swordLv;
		}
		
	}
	
	#region player get something action
	
	
	public void ShowNinjaHead(int _idx)
	{
		// The int maps straight onto NinjaName; it also indexes PSAllHead, so the array order must
		// match the enum order.
		NinjaName _name = (NinjaName)_idx;
		// The old head is destroyed for every ninja, so Baifa and the default case end up with no
		// separate head object.
		if(theCurHead != null)
			Destroy(theCurHead.gameObject);
		
		switch(_name)
		{
		// AJMD and XiaoShimei fall through to monkey; these three share one path that removes any
		// skirt and spawns a head prefab.
		case NinjaName.AJMD:
			
		case NinjaName.XiaoShimei:
			
		case NinjaName.monkey:
			if(theSkirt != null)
				Destroy(theSkirt);

			if(PSAllHead[_idx]!=null)
			{
				theCurHead = Instantiate(PSAllHead[_idx]) as PackedSprite;
				theCurHead.transform.parent = TrHeadContainer;
				theCurHead.transform.localPosition = new Vector3(0f, 0f, 0f);
				// The head sits under TrHeadContainer, tilted 25 degrees around z.
				theCurHead.transform.localEulerAngles = new Vector3(0f, 0f, 25f);
				theCurHead.transform.localScale = Vector3.one;
			}
			break;
			
		case NinjaName.Baifa:
			// The null check keeps repeated calls from stacking skirts; the skirt follows the
			// "skirt" bone at 3.3 times scale.
			if(theSkirt == null)
			{
				theSkirt = (GameObject)Instantiate(ObjSkirt);
				theSkirt.transform.parent = NinjaAnim.GetBoneTransform("skirt");
				theSkirt.transform.localPosition = new Vector3(-30f, 1.8f, -1f);
				theSkirt.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				theSkirt.transform.localScale = Vector3.one * 3.3f;
			}
			break;
			
		default:
			if(theSkirt != null)
				Destroy(theSkirt);
			break;
		}
		
		
		
		
		
		// Head animation 0 is the normal frame; it is played right after the swap so a new head
		// never keeps a stale frame.
		PlayNinjaHeadAnim(0, 0.5f);
		
		
		//==============================
			
		ChangeHeadZDeath();
	}
	
	
	/// <summary>
	/// Shows the press-right hint frame and places the head in front (z -2) or behind (z 2) along
	/// z. In operation mode 0 the front case plays hint frame 0 only while jumpCount is below 2,
	/// while the back case plays frame 1 whenever the hint is active.
	/// </summary>
	private void ChangeHeadZDeath(bool isOnFront = true)
	{
		if(isOnFront)
		{
			if(PublicHolder.Instance.GlobalData.iOperationMode == 0)
			{
				if(ObjPressRight.activeInHierarchy && jumpCount.Value < 2)
					ObjPressRight.GetComponent<PackedSprite>().DoAnim(0);
			}
			
			
			if(theCurHead != null)
			{
				theCurHead.transform.localPosition = new Vector3(theCurHead.transform.localPosition.x, theCurHead.transform.localPosition.y, -2f);
			}
			
		}
		else
		{
			
			if(PublicHolder.Instance.GlobalData.iOperationMode == 0)
			{
				if(ObjPressRight.activeInHierarchy)
					ObjPressRight.GetComponent<PackedSprite>().DoAnim(1);
			}
			
			
			if(theCurHead != null)
			{
				theCurHead.transform.localPosition = new Vector3(theCurHead.transform.localPosition.x, theCurHead.transform.localPosition.y, 2f);
			}
			
			
			
		}
	}
	/// <summary>
	/// Plaies the ninja head anim.
	/// </summary>
	/// <param name='_idx'>
	/// _idx 0	normal
	/// _idx 1	eat
	/// _idx 2	die
	/// _idx 3	haojiao
	/// </param>
	public void PlayNinjaHeadAnim(int _idx, float _time = 0.5f)
	{
		// Dying overrides everything: frame 2 is forced and any pending howl is cancelled, so a
		// later howl callback cannot replace the death face.
		if(isDying)
		{
			_idx = 2;
			isHaoJiaoAnim = false;
			CancelInvoke("PlayHaoJiaoHead");
			if(theCurHead != null)
			{
				theCurHead.DoAnim(_idx);
			}
			return;
		}
		
		// Any earlier eat-to-normal timer is dropped first, so the eat frame from the last call
		// decides when normal returns.
		CancelInvoke("PlayNormalAnim");
					
		
		if(_idx == 1)
		{
			// Eat (1) shows at once, and PlayNormalAnim restores frame 0 after _time seconds.
			Invoke("PlayNormalAnim", _time);
		}
		else if(_idx == 3)
		{
			
			// Howl (3) sets the lock and returns without changing the frame. About 1.7 s later
			// PlayHaoJiaoHead shows frame 3, and 1.3 s after that EnableHaoJiaoAnim unlocks and
			// goes back to normal, so the whole sequence takes about 3 s.
			isHaoJiaoAnim = true;
			Invoke("PlayHaoJiaoHead", 1.7f);
			
			return;
		}
		// While the howl lock is set, normal and eat requests are ignored, so only death can cut
		// the howl short.
		if(!isHaoJiaoAnim)
		if(theCurHead != null)
		{
			theCurHead.DoAnim(_idx);
		}
	}
	
	
	private void PlayHaoJiaoHead()
	{
		if(theCurHead != null)
		{
			theCurHead.DoAnim(3);
		}
		Invoke("EnableHaoJiaoAnim", 1.3f);
	}
	

	private void EnableHaoJiaoAnim()
	{
		isHaoJiaoAnim = false;
		PlayNinjaHeadAnim(0, 0.5f);
	}

	private void PlayNormalAnim()
	{
		// This guards against the timer firing after death and overwriting the death frame with
		// the normal one.
		if(isDying)
			return;
		
		PlayNinjaHeadAnim(0, 0.5f);
		
	}
	
	
	
	
	
	//========================

	
	void ClickShareBtn()
	{
		
		
		// Prepares the share board: the share text type and the ninja from iPreContinueNinja are
		// set before the board is instantiated, and the board is parented to this ninja's
		// transform.
		PublicHolder.Instance.GlobalData.theYixinShareType = YixinShareWordType.BestRecord;
		
		PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja((NinjaName)(this.iPreContinueNinja));
		
		
		GameObject TheShareBoard = (GameObject)Instantiate(this.ObjShareForFriend);
		TheShareBoard.GetComponent<CSShareLogic>().TrParent = myTrans;
		
		
		if(csBtnManager.theDailyMission != null)
		csBtnManager.theDailyMission.SetActive(false);
		
		//change color to normal
		Shader.SetGlobalFloat("_NotColor_GreyFactor", 0);
		//=============================
		
		
		//---------------------------------
		//move final board to left
		this.TrFinalBoardLeft.localPosition = new Vector3(-50f, 30f, 0f);
		// Scaling to zero hides these elements without deactivating them, so OnCloseShareBtn can
		// scale them back.
		this.TrScoreDetail.localScale = Vector3.zero;
		this.TrShareBtn.localScale = Vector3.zero;
		this.TrfinalBoardBtn.localScale = Vector3.zero;
		//-=------------------------------
		
		// continue btn disappear
		if(theContineInfo != null)
		theContineInfo.transform.localScale = Vector3.zero;
		

		//=============
		
	}
	
	/// <summary>
	/// Right btn execuate
	/// </summary>
	void OnCloseShareBtn()
	{
		//================================
		if(csBtnManager.theDailyMission != null)
		csBtnManager.theDailyMission.SetActive(true);
		
		// Undoes ClickShareBtn: it restores grey, moves the board back from x -50 to -80, and
		// shows the score detail.
		Shader.SetGlobalFloat("_NotColor_GreyFactor", 1.0f);
		//=============================
		this.TrFinalBoardLeft.localPosition = new Vector3(-80f, 30f, 0f);
		this.TrScoreDetail.localScale = Vector3.one;
		// Running tweens are stopped first so an unfinished scale tween cannot fight the spring
		// tween that follows.
		iTween.Stop(this.TrfinalBoardBtn.gameObject);
		iTween.Stop(this.TrShareBtn.gameObject);
		iTween.ScaleTo(this.TrfinalBoardBtn.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.spring));
		iTween.ScaleTo(this.TrShareBtn.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.spring));
	
		if(theContineInfo != null)
		theContineInfo.transform.localScale = Vector3.one;
	}
	
	

	/// <summary>
	/// Inits the level up.
	/// </summary>
	public void InitLevelUp()
	{
		// The null check makes repeated calls spawn only one level-up window.
		if(theLevelUp == null)
			theLevelUp = (GameObject)Instantiate(ObjLevelUp);
	}
	
	public void InitTitleUp(float _timeDelay = 0)
	{
		// A delay of exactly 0 opens the title window at once; any other value defers it through
		// Invoke.
		if(_timeDelay != 0)
			Invoke("InitNewTitleWindow", _timeDelay);
		else
			this.InitNewTitleWindow();
	}
	
	void InitNewTitleWindow()
	{
		if(theTitleUp == null)
		{
			theTitleUp = (GameObject)Instantiate(ObjTitleUp);
		}
	}
	
	#endregion
	
	
	#region Public func
	
	/// <summary>
	/// Hides the black.
	/// </summary>
	/// <param name='_time'>
	/// _time is time
	/// </param>
	public void HideBlack(float _time)
	{
		// The fade runs only when the overlay is active. It ignores timescale, so it still
		// finishes while the game is paused, and BlackATo0 on this object is then called.
		if(theBlack.activeInHierarchy)
		iTween.ColorTo(theBlack, iTween.Hash("a", 0,
			"time", _time,
			"ignoretimescale", true,
			"oncomplete","BlackATo0",
			"oncompletetarget", gameObject));

	}

	

	#endregion
	
	#region transfer and update sn account
	public void OnGuestToYixinLogin()
	{
		// This starts only when mySnType is 0 and the buttons are not locked; button 2 is disabled
		// so the login cannot be started twice.
		if(PublicHolder.Instance.GlobalData.mySnType != 0 || (csBtnManager!=null && csBtnManager.isBtnNotWork))
			return;
		
		if(csBtnManager!=null)
			csBtnManager.DisableBtn(2);
		
		// Removing the handler before adding it keeps a single subscription across repeated calls.
		PublishChannelHandler.Singleton.EventOnLoginProgressCallBack -= Singleton_EventOnLoginProgressCallBack;
		PublishChannelHandler.Singleton.EventOnLoginProgressCallBack += Singleton_EventOnLoginProgressCallBack;
		PublishChannelHandler.Singleton.GoLoginProgress();
		
	}
	
	public void DoYixinLogin()
	{
		// Spawns a wait object, then restarts the session via StartYixinLogin.
		Instantiate(ObjWaitChange);
		if(PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
		{
		
			// During play the state switches to menu and the screen dims to 0.8 alpha over 0.2 s
			// (ignoring timescale), and the restart runs when the fade completes.
			PublicHolder.Instance.GlobalData.theGameState = GameState.GameMenu;
			
			theBlack.SetActive(true);

			iTween.Stop(theBlack);

			iTween.ColorTo(theBlack, iTween.Hash("a", 0.8f,
			"time", 0.2f,
			"ignoretimescale", true,
			"oncomplete","StartYixinLogin",
			"oncompletetarget", gameObject));
		}
		else
		{
			// Invoke uses scaled time, so timescale is set back to 1 first or the delayed restart
			// would never fire while paused.
			Time.timeScale = 1;
			CancelInvoke("StartYixinLogin");
			Invoke("StartYixinLogin", 0.2f);
		}
	}
	
	
	private void StartYixinLogin()
	{
		// Tears down the session: the client is disabled and cleared, the global data and channel
		// handler objects are destroyed immediately rather than at frame end, and then the Loading
		// scene is requested.
		Time.timeScale = 1f;
		if(PublicHolder.Instance.GlobalData.client != null)
		{
			PublicHolder.Instance.GlobalData.client.Disable();
			PublicHolder.Instance.GlobalData.client = null;
		}
		
		DestroyImmediate(PublicHolder.Instance.GlobalData.gameObject);
		
		DestroyImmediate(GameObject.Find("PublishChannelHandler"));
		
		Application.LoadLevel("Loading");
		
	}
	
	/// <summary>
	/// Result of the account check, separate from OnCheckSNAccount, which handles the network
	/// status. An answer of "0" in the first cell of the first row opens the change dialog, and any
	/// other value opens the transfer dialog. The quick-loading object is removed in both cases,
	/// and a failed or empty result only logs.
	/// </summary>
	private void OnCheckSnAccount(bool isSuccess, Table tab)
	{
		// This is unsubscribed first so each check request is handled once.
		PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event -= OnCheckSnAccount;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(isSuccess && tab != null && tab.Value.Count > 0)
		{
			if(tab.Value[0][0].Equals("0"))
			{
				if(theQuickLoading != null)
				Destroy(theQuickLoading);

				Instantiate(ObjChangeToYixin);
			}
			else
			{
				if(theQuickLoading != null)
				Destroy(theQuickLoading);
				
				Instantiate(ObjTransferGuestToYixin);
			}
			
		}
		else
		{
			
			print("fail to check sn account");
		}
	}
	
	private void CheckSNAccount()
	{
		
		// A failed heartbeat means the connection is down, so the check waits for the next network
		// status event after EnableServer(false); otherwise it continues at once as if that event
		// had succeeded.
		if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnCheckSNAccount;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnCheckSNAccount;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else
		{
			OnCheckSNAccount(true);
		}
	}
	
	/// <summary>
	/// The second step of the login chain: it stops listening for network status and, on success,
	/// subscribes to the account-check result and sends CheckAccount for the channel player ID.
	/// </summary>
	private void OnCheckSNAccount(bool isSuccess)
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnCheckSNAccount;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event -= OnCheckSnAccount;
			PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event += OnCheckSnAccount;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			string _id = PublishChannelHandler.Singleton.PlayerInfo.ID;
			if(PublicHolder.Instance.GlobalData.mySnType == 0)
			{
				PublicHolder.Instance.GlobalData.client.CheckAccount(1, _id, true);
			}
					
				
		}
	}
	
	/// <summary>
	/// Called by the channel SDK with the login outcome. Only a success moves on, scheduling
	/// CheckSNAccount after 0.1 s. A wrong device time shows a message, and the other failures end
	/// the chain silently.
	/// </summary>
	private void Singleton_EventOnLoginProgressCallBack (CCChannelLoginStatus loginStatus, string descrp)
	{
		
		
		// A login result ends the subscription; a missing app keeps it for the web login's result.
		PublishChannelHandler.Singleton.EventOnLoginProgressCallBack -= Singleton_EventOnLoginProgressCallBack;
		switch(loginStatus)
		{
		case CCChannelLoginStatus.Status_OK:
			CancelInvoke("CheckSNAccount");
			Invoke("CheckSNAccount",0.1f);
			break;
			
		case CCChannelLoginStatus.Status_ValidateFailFromGAS:
			break;
		case CCChannelLoginStatus.Status_NetworkError:
			break;
		case CCChannelLoginStatus.Status_DateTimeWrong:
			CSReceiveRewardDialog.Instance.ShowReceivedWord("您的系统时间不对，请检查您设备的系统时间",2);
			break;
			
		case CCChannelLoginStatus.Status_AuthUserCancel:
		case CCChannelLoginStatus.Status_AuthUserDenied:
		case CCChannelLoginStatus.Status_Failed:
			break;
		case CCChannelLoginStatus.Status_AppNotSupported:
		case CCChannelLoginStatus.Status_AppNotInstalled:
			// The quick-loading object is created once; OnCheckSnAccount destroys it when the
			// account result arrives.
			if(theQuickLoading == null)
			{
				theQuickLoading = (GameObject)Instantiate(ObjQuickLooking);	
			}
			PublishChannelHandler.Singleton.EventOnLoginProgressCallBack += Singleton_EventOnLoginProgressCallBack;
			break;
		case CCChannelLoginStatus.Status_WebAuthCancel:
			break;
		}
	}

	#endregion

	#region uesd to send item information to server
	
	/// <summary>
	/// Each enum value casts to an array slot, so these counter arrays must hold at least as many
	/// slots as their enums have values.
	/// </summary>
	public void AddEnemyAmount(EnemyType _type)
	{
		enemyAmount[(int)_type] ++;
	}
	
	private void AddSkillAmount(DictionarySkillTime _item)
	{
		itemAmount[(int)_item] ++;
	}
	
	private void AddBuyAmount(DictionarySkillTime _item)
	{
		buyAmount[(int)_item] ++ ;
		
	}
	
	private void AddGetAmount(DictionarySkillTime _item)
	{
		getAmount[(int)_item] ++;
		
	}
	
	public void AddSkillTime(DictionarySkillTime _item, float _time)
	{
		itemTime[(int)_item] += _time;
	}
	
	
	/// <summary>
	/// Clears every per-run counter and the three pickup flags. ControlID slots go to -1 rather
	/// than 0, while all the others go to 0. Enemy counts are cleared separately in
	/// ResetEnemyAmount.
	/// </summary>
	private void ResetSkillAmount()
	{
		
		isGetFire = false;
		isGetThunder = false;
		isGetMagnet = false;
		
		for(int i=0;i<this.itemAmount.Length;i++)
		{
			itemAmount[i] = 0;
		}
		
		for(int i=0;i<this.itemTime.Length;i++)
		{
			itemTime[i] = 0;
		}

		for(int i=0;i<this.ControlID.Length;i++)
		{
			ControlID[i] = -1;
		}
		
		for(int i=0;i<this.RunDistance.Length;i++)
		{
			RunDistance[i] = 0;
		}
		
		
		//buy 
		for(int i=0;i<this.buyAmount.Length;i++)
		{
			buyAmount[i] = 0;
		}
		
		
		//get
		for(int i=0;i<this.getAmount.Length;i++)
		{
			getAmount[i] = 0;
		}
		
	}
	
	
	private void ResetEnemyAmount()
	{
		for(int i=0;i<this.enemyAmount.Length;i++)
		{
			enemyAmount[i] = 0;
		}
	}

	#endregion
	
	
	private void ChangeOutlookToInSkillBaifa()
	{
		NinjaAnim.SwapMaterial(MatNinjaSelected, MatBaifa);
		
	}
	
	
	//1, find which ninja is in user, change trail to selected color
	//2, ninja outlook
	//3, ninja head
	//4, ninja sword
	public void ChangeNinjaOutLook(int _pos, bool isNinjaInUse, bool isNotBandageBaifa = false)
	{

		// Indices below 0 or above NinjaKind are ignored; the same index picks the trail texture,
		// the material, the head and the list entry.
		if(_pos < 0 || _pos > PublicHolder.Instance.GlobalData.NinjaKind)
			return;
		
		theSelectedTrailRender.renderer.material.mainTexture = picTrailRender[_pos];
		
		
		// When this flag is set, the Baifa skill material replaces the ninja's own material; the
		// head and sword still follow _pos.
		if(isNotBandageBaifa)
		{
			this.ChangeOutlookToInSkillBaifa();
		}
		else
		{
			NinjaAnim.SwapMaterial(MatNinjaSelected, MatNinja[_pos]);
		}
		
		
		ShowNinjaHead(_pos);
		
		
		
		// The in-use ninja shows its equipped sword, and any other ninja shows the sword stored in
		// its NinjaList entry; the sword enum value is used as the weapon frame index.
		if(isNinjaInUse)
		{
			PSWeapon.DoAnim((int)PublicHolder.Instance.GlobalData.ninjaInUse.SwordName);
		}
		else
		{
			PSWeapon.DoAnim((int)PublicHolder.Instance.GlobalData.NinjaList[_pos].Sword);
		}
		
	}
	
	
	public void BandageDisappear()
	{
		//acquire player use information
		ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true);
		
		if(this.TheBaiFaAttack != null)
			TheBaiFaAttack.GetComponent<CSBaiFaAttack>().BaiFaAttackEnd();
		
	}
	
	
	public void BandageDisappearOnMenu()
	{
		if(this.TheBaiFaAttack!=null)
			TheBaiFaAttack.GetComponent<CSBaiFaAttack>().DestroyAll();
	}
	
	
	
	//===================================
	
	//returns scene index number equivalent to the texture rendered in this ninja gameobject
	public int GetSceneIndex()
	{
		// Takes the background object's name without "(Clone)", drops its first two characters and
		// parses the rest. For example, "bg3(Clone)" becomes "bg3", then "3", then 3; a part that
		// is not a number gives 0.
		string _name = theGameBG.name;
		
		if(_name.Contains("(Clone)"))
		{
			_name = _name.Replace("(Clone)", string.Empty);
		}
		
		_name = _name.Substring(2);
		int _value=0;
		if(!int.TryParse(_name, out _value))
			_value = 0;
		
		return _value;
	}
	
	
	
	public void AddSkirtToCustomerNinja()
	{
		// This mirrors the player's skirt on the friend ninja's "skirt" bone at offset -23, but
		// keeps the prefab scale instead of 3.3.
		if(theSkirt_customer == null)
		{
			theSkirt_customer = (GameObject)Instantiate(ObjSkirt);
			theSkirt_customer.transform.parent = Anim_FriendNinja.GetBoneTransform("skirt");
			theSkirt_customer.transform.localPosition = new Vector3(-23f, 0f, -1f);
			theSkirt_customer.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			
		}
	}
	
	public void SyncBankInfo()
	{
		// Starts a backoff chain. Each RealSyncBankInfo syncs and then schedules the next call,
		// with waits of 5, 30, 60 and 150 s, so syncs happen at 5, 35, 95 and 245 s after this
		// call. The chain then stops once the index passes 3.
		iSyncBankIndex = 0;
		StartSynceBankInfo();
	}
	
	private void StartSynceBankInfo()
	{
		switch(iSyncBankIndex)
		{
		case 0:
			CancelInvoke("RealSyncBankInfo");
			Invoke("RealSyncBankInfo", 5);
			break;
		case 1:
			CancelInvoke("RealSyncBankInfo");
			Invoke("RealSyncBankInfo", 30);
			break;
		case 2:
			CancelInvoke("RealSyncBankInfo");
			Invoke("RealSyncBankInfo", 60);
			break;
		case 3:
			CancelInvoke("RealSyncBankInfo");
			Invoke("RealSyncBankInfo", 150);
			break;
		default:
			break;
		}
		iSyncBankIndex ++;
	}



	
	private void RealSyncBankInfo()
	{
		PublicHolder.Instance.GlobalData.SyncBankInfoFromServer();
		StartSynceBankInfo();
	}
	
	
	private void OnApplicationQuit()
	{
		// A logout is logged only when the global data and its client still exist at quit.
		if(PublicHolder.Instance.GlobalData != null && PublicHolder.Instance.GlobalData.client != null)
		PublicHolder.Instance.GlobalData.client.SetLogLogout(PublicHolder.Instance.GlobalData.myId, 0,0,0,false);
	}
	
}
