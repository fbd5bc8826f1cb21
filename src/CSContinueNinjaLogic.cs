/*
 * Drives a continue panel: it pins itself under the main camera, mirrors the bank's coin and jade
 * totals, and shows a death hint and the distance run. ShowContinueFriend or ShowOurCharacter
 * fills up to five slots and starts a ten-tick countdown that Update advances once per real
 * second. When the count reaches zero it calls CountDownGameOver and destroys the panel. Choosing
 * a slot runs a click handler that stores the slot index and calls OnContinueCharacter, which
 * either continues at once or first pays a fee on the server via BeforeContinueCharacter and
 * OnPayContinueFee. The isContinuePause and isContinueForCoin flags on CSNinja.singleNinja are the
 * shared state that halts and resumes the countdown.
 */
using System;
using DataFormat;

using UnityEngine;

using ClientProvider;


public class CSContinueNinjaLogic : MonoBehaviour
{
	// Used to Position The LayOut on the Screen
	public Vector3 vPosOnCamera;
	
	public CCNumericSprite STTime;
	
	/// <summary>
	/// Remaining ticks of the countdown. The label shows one less than this, so StartCountDown(10)
	/// first shows 9 and game over fires on the tenth tick.
	/// </summary>
	public int	iFixTime;
	
	/// <summary>
	/// Real time of the last tick. It is compared against realtimeSinceStartup, so the countdown
	/// ignores Time.timeScale.
	/// </summary>
	public float fCurTime;
	
	public PackedSprite PSTitle;
	
	public Transform[] TrAllCharacters = new Transform[5]; // 最多5个角色
	/// <summary>
	/// These slot arrays are parallel: index i in each refers to the same on-screen character slot,
	/// filled by ShowContinueFriend or ShowOurCharacter.
	/// </summary>
	public Transform[] TrFriends = new Transform[5];
	public Transform[] TrFreeHints = new Transform[5];
	public Transform[] TrContinueHeadIcon = new Transform[5];
	public SpriteText[] STContinueFnName = new SpriteText[5];
	public CCNumericSprite[] STContinueLv = new CCNumericSprite[5];
	public PackedSprite[]	PSContinueHead = new PackedSprite[5];
	public CSReuseablePicture[]	PSWeapon = new CSReuseablePicture[5];
	
	public PackedSprite[] PSMoneyLogo = new PackedSprite[5];
	public CCNumericSprite[] STContinuePrice = new CCNumericSprite[5];
	
	public SpriteText STCoin;
	public SpriteText STJade;
	
	/// <summary>
	/// Set only by StartCountDown; until then Update never ticks, even while the ninja is in
	/// continue pause.
	/// </summary>
	private bool isCountDown = false; 
	
	public SpriteText STDeathHint;
	
	public CCNumericSprite STDistance;
	
	private int[] ninjaPrice = new int[] {3, 10, 20, 40};
	
	/// <summary>
	/// Slot chosen by the last click handler. AfterContinueCharacter reads it later, possibly after
	/// a server reply arrives.
	/// </summary>
	private int iContinueIndex;
	
	// Use this for initialization
	void Start () {
		// Parenting to the main camera keeps the panel fixed in view at vPosOnCamera.
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;
		
		STCoin.Text = PublicHolder.Instance.GlobalData.Bank.Coins.ToString();
		STJade.Text = PublicHolder.Instance.GlobalData.Bank.Jades.ToString();
		
		STDeathHint.Text = GetDeathHint();
		
		// These callbacks keep the coin and jade labels in step with later bank changes; OnDestroy
		// removes them.
		PublicHolder.Instance.GlobalData.Bank.AddNotify( UpdateCoinNum );
		PublicHolder.Instance.GlobalData.Bank.AddNotify( UpdateJadeNum );
		
		// The distance is truncated, not rounded: 123.9 shows as "123m".
		int dis = (int)CSNinja.singleNinja.flDistance;
		STDistance.Text = dis.ToString() + "m";
	}
	
	public void UpdateCoinNum()
	{
		STCoin.Text = PublicHolder.Instance.GlobalData.Bank.Coins.ToString();
	}
	
	public void UpdateJadeNum()
	{
		STJade.Text = PublicHolder.Instance.GlobalData.Bank.Jades.ToString();
	}
	
	// Update is called once per frame
	void Update () {
		// Ticks only while counting has started, the ninja waits in continue pause, no payment is
		// pending, the game isn't paused and the network board is hidden. If any of these fails,
		// the count holds where it is.
		if(isCountDown && CSNinja.singleNinja.isContinuePause && !CSNinja.singleNinja.isContinueForCoin
			&&	!CSBtnManager.singleBtnManager.isGamePause
			&&	!CSCallBackEvent.singleCallBack.TrNetConnectedBoard.gameObject.activeInHierarchy)
		{
			// At most one tick per frame, once more than a second has passed. Resetting fCurTime
			// to now rather than adding one lets late frames stretch the total.
			if(Time.realtimeSinceStartup > fCurTime + 1)
			{
				CSAudioControl.singleAudio.PlayAu_ClockCick();
				iFixTime --;
				STTime.Text = (iFixTime-1).ToString();
				fCurTime = Time.realtimeSinceStartup;
				
				if(iFixTime <= 0)
				{
					CSNinja.singleNinja.isContinuePause = false;
					CSNinja.singleNinja.isContinueForCoin = false;
					CSNinja.singleNinja.CountDownGameOver();
					// The panel removes itself, which also runs OnDestroy and drops its event
					// subscriptions.
					Destroy(this.gameObject);						
				}
			}
		}
		else if(Time.frameCount % 60 == 0)
		{
			print(" is continue pause " + CSNinja.singleNinja.isContinuePause + " is continue for coin" + CSNinja.singleNinja.isContinueForCoin + " is game pause "+ CSBtnManager.singleBtnManager.isGamePause);
			
		}
	}
	
	public void StartCountDown(int time)
	{
		isCountDown = true;
		iFixTime = time;
		fCurTime = Time.realtimeSinceStartup;
		STTime.Text = (iFixTime-1).ToString();
	}
	
	/// <summary>
	/// Clears the label and both ninja flags. isCountDown stays true, but with isContinuePause
	/// false Update stops ticking.
	/// </summary>
	public void PauseCountDown()
	{
		STTime.Text = string.Empty;
		CSNinja.singleNinja.isContinuePause = false;
		CSNinja.singleNinja.isContinueForCoin = false;
	}
	
	public void ShowContinueFriend()
	{
		// Title frame 0 is the friend view. The slot count adds friends (indexes into
		// AllFriends.ListAllFriend) to the global continue list and clamps the sum to 1..5, so one
		// slot stays shown even when both lists are empty.
		PSTitle.DoAnim(0);
		// ArrangeCharacter(总人数)
		ArrangeContinueNinja( Mathf.Clamp( CSNinja.listOfContinueNinja.Count 
							+ PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count, 1, 5 ) );
		
		print( "my friend count is " + CSNinja.listOfContinueNinja.Count );
		// Friends take slots from 0; each shows the free hint and hides the money logo.
		for( int i = 0; i < CSNinja.listOfContinueNinja.Count; ++i )
		{
			CSGlobalData.FriendProperty friend = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[
				CSNinja.listOfContinueNinja[i] ];
			
			TrContinueHeadIcon[i].gameObject.SetActive( true );
			// A profile picture is shown only on this publish channel, for friends of SnType 1 or
			// 2 whose texture is loaded in InGameFriends. Every other case hides the icon
			// renderer.
			if( PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin )
			{
				if( friend.SnType == 1 || friend.SnType == 2 )
				{
					string snId = friend.SnID;				
					if( PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey( snId ) )
					{
						if( PublishChannelHandler.Singleton.InGameFriends[snId].ProfileTex != null )
						{
							TrContinueHeadIcon[i].renderer.material.mainTexture = PublishChannelHandler.Singleton.InGameFriends[snId].ProfileTex;
						}
						else
						{
							TrContinueHeadIcon[i].renderer.enabled = false;
						}
					}
					else
					{
						TrContinueHeadIcon[i].renderer.enabled = false;
					}
				}
				else
				{
					TrContinueHeadIcon[i].renderer.enabled = false;
				}
			}
			else
			{
				TrContinueHeadIcon[i].renderer.enabled = false;
			}
			// Names longer than five characters are cut to their first five plus "...".
			if( friend.nickname.Length <= 5 )
			{
				STContinueFnName[i].Text = friend.nickname;
			}
			else
			{
				STContinueFnName[i].Text = friend.nickname.Substring( 0, 5 ) + "...";
			}
			
			STContinueLv[i].Text = friend.NinjaLevel.ToString();
			PSContinueHead[i].DoAnim( (int)friend.ninja );
			PSWeapon[i].DoAnim( (int)friend.sword );

			TrFreeHints[i].localScale = Vector3.one;
			PSMoneyLogo[i].transform.localScale = Vector3.zero;
		}
		
		// Entries of the global list fill the slots after the friends, capped so the total stays
		// within five. With 2 friends and 4 entries, len = clamp(4, 0, 3) = 3, filling slots 2 to
		// 4.
		int start = CSNinja.listOfContinueNinja.Count;
		int len = Mathf.Clamp( PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count, 0, 5 - start );
		for( int i = start; i < start + len; ++i )
		{
			CSGlobalData.ContinueNinjaProperty ninjaInfo = PublicHolder.Instance.GlobalData.ListOfContinueNinja[i - start];
			
			TrContinueHeadIcon[i].gameObject.SetActive( false );
			if( ninjaInfo.Name.Length <= 5 )
			{
				STContinueFnName[i].Text = ninjaInfo.Name;
			}
			else
			{
				STContinueFnName[i].Text = ninjaInfo.Name.Substring( 0, 5 ) + "...";
			}
			
			STContinueLv[i].Text = ninjaInfo.NinjaLv.ToString();
			PSContinueHead[i].DoAnim( (int)ninjaInfo.Ninja );
			PSWeapon[i].DoAnim( (int)ninjaInfo.Sword );
			
			// These slots show a price of 100 with the money logo instead of the free hint.
			TrFreeHints[i].localScale = Vector3.zero;
			PSMoneyLogo[i].transform.localScale = Vector3.one;
			STContinuePrice[i].Text = "100";
		}
		
		StartCountDown( 10 );
	}
	
	public void ShowOurCharacter()
	{
		print(" show our character " + CSNinja.singleNinja.GetContinuePrice());
		
		// Title frame 1 marks the player's own characters; their slots are raised to y 15 and the
		// friend markers are hidden.
		PSTitle.DoAnim(1);
		// ArrangeCharacter(总人数)		
		int characterCount = CSNinja.listOfOurCharacter.Count;
		characterCount = Mathf.Clamp(characterCount, 0, TrAllCharacters.Length); // 最多5个角色
		
		ArrangeContinueNinja(characterCount, true);
		
		for(int i = 0; i < characterCount; ++i)
		{
			TrFriends[i].localScale = Vector3.zero;
			
			// HandleNinja must run first, because the level, name and sword read below come from
			// the handler's state for that character.
			PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja((NinjaName)CSNinja.listOfOurCharacter[i]);
			
			STContinueLv[i].Text = PublicHolder.Instance.GlobalData.ninjaHandler.NinjaLevel.ToString();
			PSContinueHead[i].DoAnim((int)PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName);
			
			PSMoneyLogo[i].DoAnim(1);
			
			STContinuePrice[i].Text = CSNinja.singleNinja.GetContinuePrice().ToString();
			
			PSWeapon[i].DoAnim((int)PublicHolder.Instance.GlobalData.ninjaHandler.SwordName);
		}
		
		StartCountDown(10);
	}
	
	/// <summary>
	/// Spreads the first _count slots 55 units apart, centred on x 0: x = 55*i - (_count-1)*27.5,
	/// so three slots sit at -55, 0 and 55. Unused slots are hidden. isPosUp forces y to 15;
	/// otherwise y is kept.
	/// </summary>
	private void ArrangeContinueNinja(int _count, bool isPosUp = false)
	{
		for(int i = 0; i < TrAllCharacters.Length; ++i)
		{
			if(i < _count)
			{
				TrAllCharacters[i].gameObject.SetActive(true);
				if(!isPosUp)
				{
					TrAllCharacters[i].localPosition = new Vector3(55*i - (_count-1)*27.5f, TrAllCharacters[i].transform.localPosition.y, TrAllCharacters[i].transform.localPosition.z);
				}
				else
				{
					TrAllCharacters[i].localPosition = new Vector3(55*i - (_count-1)*27.5f, 15, TrAllCharacters[i].transform.localPosition.z);
				}
			}
			else
			{
				TrAllCharacters[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Each slot's handler does nothing while buttons are disabled. Otherwise it disables them,
	/// records its slot and continues.
	/// </summary>
	private void ClickCtuCharacter0()
	{
		if (CSBtnManager.singleBtnManager.isBtnNotWork) { return; }
		CSBtnManager.singleBtnManager.DisableBtn(1);
		iContinueIndex = 0;
		OnContinueCharacter();
	}
	
	private void ClickCtuCharacter1()
	{
		if (CSBtnManager.singleBtnManager.isBtnNotWork) { return; }
		CSBtnManager.singleBtnManager.DisableBtn(1);
		iContinueIndex = 1;
		OnContinueCharacter();
	}
	
	private void ClickCtuCharacter2()
	{
		if (CSBtnManager.singleBtnManager.isBtnNotWork) { return; }
		CSBtnManager.singleBtnManager.DisableBtn(1);
		iContinueIndex = 2;
		OnContinueCharacter();
	}
	
	private void ClickCtuCharacter3()
	{
		if (CSBtnManager.singleBtnManager.isBtnNotWork) { return; }
		CSBtnManager.singleBtnManager.DisableBtn(1);
		iContinueIndex = 3;
		OnContinueCharacter();
	}
	
	private void ClickCtuCharacter4()
	{
		if (CSBtnManager.singleBtnManager.isBtnNotWork) { return; }
		CSBtnManager.singleBtnManager.DisableBtn(1);
		iContinueIndex = 4;
		OnContinueCharacter();
	}
	
	private void OnContinueCharacter()
	{
		print(" on continue character");
		// Set before the branches so the countdown stops while payment is pending; a synchronous
		// AfterContinueCharacter clears it again.
		CSNinja.singleNinja.isContinueForCoin = true;
		// Only tutorial-mode games that are outside an active tutorial or in a title exam are
		// charged through the server; every other case continues at once.
		if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
		{
			if(PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial() == false || PublicHolder.Instance.GlobalData.isTitleExam)
			{
				// Without a live heartbeat, the fee request waits for the next network status
				// change. Removing the handler before adding it keeps a single subscription
				// however often this runs.
				if( !PublicHolder.Instance.GlobalData.client.HeartBeat() )
				{
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeContinueCharacter;
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += BeforeContinueCharacter;
					
					CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
					PublicHolder.Instance.GlobalData.EnableServer( false );
				}
				else
				{
					BeforeContinueCharacter( true );
				}
			}
			else
			{
				AfterContinueCharacter();
			}
		}
		else
		{
			AfterContinueCharacter();
		}
	}
	
	/// <summary>
	/// One-shot: it unsubscribes itself on entry. On success it asks the server to charge the
	/// continue, using type 1 for a title exam and sending the attempt number iContinueNum + 1 as a
	/// byte.
	/// </summary>
	private void BeforeContinueCharacter( bool isSuccess )
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeContinueCharacter;
		if( isSuccess )
		{
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.NetworkCallback.Callback_PayContinueFee_Event -= OnPayContinueFee;
			PublicHolder.Instance.NetworkCallback.Callback_PayContinueFee_Event += OnPayContinueFee;
			byte type = 0;
			if( PublicHolder.Instance.GlobalData.isTitleExam )
			{
				type = 1;
			}
			int time = CSNinja.singleNinja.iContinueNum + 1;
			PublicHolder.Instance.GlobalData.client.PayContinueFee(PublicHolder.Instance.GlobalData.myId, type, (byte)time, 0, true);
		}
	}
	
	/// <summary>
	/// Unsubscribes itself and hides the wait circle first. The status comes from the first cell of
	/// the first row. An unparseable cell, a failed call or an empty table leaves -4 with the
	/// generic data-error hint.
	/// </summary>
	private void OnPayContinueFee( bool isSuccess, DataFormat.Table tab )
	{
		PublicHolder.Instance.NetworkCallback.Callback_PayContinueFee_Event -= OnPayContinueFee;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true; // 收到服务器回应，就关掉这个
		
		print( " OnPayContinueFee continue character" );
		int status = -4;
		string hint = "数据异常";
		if(isSuccess && tab != null && tab.Value.Count > 0)
		{
			if( !int.TryParse( tab.Value[0][0], out status ) )
			{
				status = -4;
			}
			switch (status)
			{
			case 0 :
				hint = string.Empty;
				// Cells 2 and 1 of the row are passed to Bank.Reset; every listed status refreshes
				// the bank this way.
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
				break;
				
			case -1:
				hint = "不是好友关系";
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
				break;
				
			case -2:
				hint = "忍币不足";
				// Statuses -2 and -3 also open the purchase screen, with argument 1 and 0
				// respectively.
				CSBtnManager.singleBtnManager.ShowBuyCoin(1);
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
				break;
				
				case -3:
				hint = "勾玉不足";
				CSBtnManager.singleBtnManager.ShowBuyCoin(0);
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
				break;
				
			case -4:
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
				break;
				
				default: break;
			}
			
		}
		
		// Any status other than 0 shows the hint for 2 and clears isContinueForCoin, which lets
		// the countdown resume.
		if(status == 0)
		{
			AfterContinueCharacter();
		}
		else
		{
			// show dialog
			CSReceiveRewardDialog.Instance.ShowReceivedWord( hint, 2 );
			
			CSNinja.singleNinja.isContinueForCoin = false;
		}
		print(" OnPayContinueFee continue character" + status);
	}
	
	/// <summary>
	/// Clears the pending flag, then hands the recorded slot to CSNinja.ContinueCharacter.
	/// </summary>
	private void AfterContinueCharacter()
	{
		CSNinja.singleNinja.isContinueForCoin = false;
		CSNinja.singleNinja.ContinueCharacter(iContinueIndex);
	}
	
	
	private void ClickShowCoins()
	{
		CSBtnManager.singleBtnManager.ClickShowCoins();
	}
	
	private void ClickShowJade()
	{
		CSBtnManager.singleBtnManager.ClickShowJade();
	}
	
	private void ClickSkipBtn()
	{
		CSNinja.singleNinja.SkipContinueGame();
	}
	
	/// <summary>
	/// Picks one hint in a fixed priority: a nearby competition rank, then the player's own best
	/// score, then the horn distance, then a nearby friend. It returns empty in tutorial mode or on
	/// any exception.
	/// </summary>
	private string GetDeathHint()
	{
		try
		{
			if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
			{
				return string.Empty;
			}

			int curScore = (int)CSNinja.singleNinja.Score_Total;
			CSGlobalData gb = PublicHolder.Instance.GlobalData;
			// The rank hint needs a score above the player's best but below the top entry. The
			// walk goes from the player's index toward 0 and takes the first other entry within
			// 90% of reach; their 1000 against a score of 950 gives 51 points for rank i+1.
			if(curScore > gb.myBestScore && gb.AllCompetitions.ListAllCompetition != null && gb.AllCompetitions.ListAllCompetition.Count > 1 && curScore < (long)gb.AllCompetitions.ListAllCompetition[0].thisWeekHighScore)
			{
				CSGlobalData.CompetitionProperty competition = gb.AllCompetitions.ListAllCompetition.Find((CSGlobalData.CompetitionProperty obj) => {
					if (obj == null) { return false; }
					return obj.id == gb.myId;
				});

				if(competition != null)
				{
					for(int i = competition.Idx; i >= 0; --i)
					{
						if(curScore < (long)gb.AllCompetitions.ListAllCompetition[i].thisWeekHighScore
						   && curScore >= gb.AllCompetitions.ListAllCompetition[i].thisWeekHighScore * 0.9
							&& gb.myId != gb.AllCompetitions.ListAllCompetition[i].id)
						{
							CSGlobalData.CompetitionProperty cc = gb.AllCompetitions.ListAllCompetition[i];

							if(cc != null)
							{
								return "还有 " + (cc.thisWeekHighScore - curScore + 1) + " 分就可以打败 "
									+ cc.nickname + " 获得第 " + (i + 1) + " 名！";
							}
						}
					}
				}
			}
			
			// Applies when the score is within 90% of the player's best: a best of 2000 and a
			// score of 1900 gives 101 points to a new record.
			if(curScore < (long)gb.myBestScore && curScore >= (gb.myBestScore * 0.9))
			{
				return "还有 " + (gb.myBestScore - curScore + 1) + " 分就可以创本周最高分新纪录！";
			}

			// Whenever the horn exists this block returns, so the friend hint appears only without
			// it. cut is the distance still needed: fDistance 500, flDistance 1300 and flFixDis
			// 1000 give 200 m. Zero or less gives the summon-on-continue message.
			if(CSNinja.singleNinja.theHornCD != null)
			{
				CSChangeBGCD _cscg = CSNinja.singleNinja.theHornCD.GetComponent<CSChangeBGCD>();
				int cut = (int)(_cscg.fDistance - (CSNinja.singleNinja.flDistance - _cscg.flFixDis));

				if(cut > 0)
				{
					return "还有 " + cut + " 米就可以召唤出强大的飞龙！";
				}
				else
				{
					return "复活马上就能召唤出强大的飞龙！";
				}
			}

			if(gb.AllFriends.ListAllFriend != null && gb.AllFriends.ListAllFriend.Count > 1 && curScore < (long)gb.AllFriends.ListAllFriend[0].thisWeekHighScore)
			{
				CSGlobalData.FriendProperty cur = gb.AllFriends.ListAllFriend.Find((CSGlobalData.FriendProperty obj) => {
					if (obj == null) { return false; }			
					return obj.id == gb.myId;
				});
				
				if(cur != null)
				{
					// Stops at the first other friend above the score. It returns a hint if that
					// friend is within 90%, otherwise it ends the search. Null entries are
					// skipped.
					for(int i = cur.Idx; i >= 0; --i)
					{
						if(curScore < (long)gb.AllFriends.ListAllFriend[i].thisWeekHighScore
							&& gb.myId != gb.AllFriends.ListAllFriend[i].id)
						{
							CSGlobalData.FriendProperty temp = gb.AllFriends.ListAllFriend[i];
							if(temp == null) { continue; }

							if(curScore >= temp.thisWeekHighScore * 0.9)
							{
								return "还有 " + (temp.thisWeekHighScore - curScore + 1) + " 分就可以超越 " + temp.nickname + " !";
							}
							else
							{
								break;
							}
						}
					}
				}
			}
			
			return string.Empty;
		}
		catch(Exception)
		{
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Detaches every handler this panel may have registered, so no callback reaches a destroyed
	/// object.
	/// </summary>
	void OnDestroy() {
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeContinueCharacter;
		PublicHolder.Instance.NetworkCallback.Callback_PayContinueFee_Event -= OnPayContinueFee;
		PublicHolder.Instance.GlobalData.Bank.DelNotify( UpdateCoinNum );
		PublicHolder.Instance.GlobalData.Bank.DelNotify( UpdateJadeNum );
	}
}
