/*
 * Handles the end of a run: reviving the ninja for a continue, clearing the stage, reporting the
 * run's totals to the server and animating the final score board. A continue goes through
 * NinjaShowAfterDie, which records the distance at death, counts the continue and restores the
 * running state. Declining it leads to CountDownGameOver, which sets GameState.GameOver and queues
 * CheckListOpenBtnsCount. In Normal mode, FinalScoreBoardShow waits for a live connection, then
 * OnFinalScoreBoardShow sends FinishGame3 and OnFinishGame applies the server's reply before
 * AfterFinalScoreBoardShow animates the board. Several counters are read through properties that
 * combine their backing fields with shared values from GlobalData.
 */
using UnityEngine;
using System;

public partial class CSNinja : MonoBehaviour
{
	/// <summary>
	/// 根据 隐藏条和 主屏幕 继续游戏
	/// </summary>
	void NinjaShowAfterDie()
	{
		// Stores the distance at this death in the slot for the current continue before the count
		// goes up. OnFinalScoreBoardShow later subtracts neighbouring slots to get each segment's
		// length. For example, deaths at 300 and 750 and a final distance of 1000 leave
		// RunDistance holding 300, 750 and 1000.
		RunDistance[ iContinueNum] = ( int )flDistance;
		// iContinueNum counts the continues used so far; it selects the ControlID slot below, the
		// RunDistance slot and DistanceRound, and it decides whether the continue info panel is
		// built.
		iContinueNum ++;
		PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount( DMType.UseContinueCount, 1 );
		SetWeaponIndexToDefault();
		ShowSkillLogoAndScore();
		
		NinjaDataInGame();
	
		// Records a ninja only for the first five continues, in slot iContinueNum - 1, so after
		// the first continue ControlID[0] holds the ninja now in use. OnFinalScoreBoardShow reads
		// ControlID[1] through ControlID[3] for its three partner entries.
		if( iContinueNum >= 1 && iContinueNum <= 5)
		{
			ControlID[ iContinueNum - 1] = ( byte )PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
		}
		
		ClearScreen();
		
		Shader.SetGlobalFloat("_NotColor_GreyFactor", -1);
		
		CircleChangeToColor(PublicHolder.Instance.GlobalData.ninjaInUse.SwordName, true);
		EnableTrailRender();
		// Clears the flags set during the death so that movement and input work again for the
		// continued run.
		isDisableNinjaAction = false;
		isBambooDie = false;
		PublicHolder.Instance.GlobalData.isLineChasing = false;
		isDown = true;
		isFly = false;
		isDying = false;
		isRotate = false;
		
		// Forces z back to 0 and keeps x and y.
		myTrans.position = new Vector3(myTrans.position.x,myTrans.position.y,0);
		
		PlayNinjaHeadAnim(  0 , 0.5f );
		
		// Grants the revival bonuses in every mode except Tutorial; in Tutorial mode they are
		// granted only during a title exam or when CheckIfTutorial returns false.
		if( PublicHolder.Instance.GlobalData.theGameMode != GameMode.Tutorial ||
		   PublicHolder.Instance.GlobalData.isTitleExam ||
		   !PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial() )
		{
			// Compares titles by enum order: titles at or above Soke get Thunder and a shield
			// level check, and lower titles get WuMingDao and a 4 second StartUnattackWarning
			// instead.
			if( ( int )PublicHolder.Instance.GlobalData.Title.Title >= ( int )(TitleName.Soke) )
			{
				isGetThunder = true;
				AddGetAmount( DictionarySkillTime.Thunder );
				AddSkillAmount( DictionarySkillTime.Thunder );
				CheckProtectShieldLv( false ,true );
			}
			else
			{
				AddSkillAmount( DictionarySkillTime.WuMingDao );
				StartUnattackWarning( 4.0f );
			}
			
			// Sigui also gets Fire on top of either branch above.
			if( PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Sigui )
			{
				isGetFire = true;
				AddGetAmount( DictionarySkillTime.Fire );
				AddSkillAmount( DictionarySkillTime.Fire );
				CheckFire( false, false );
			}
		}
	}
	
	private void SetWeaponIndexToDefault()
	{
		PublicHolder.Instance.GlobalData.iWeaponIndex = 0;
	}
	
	/// <summary>
	/// Resets the index both in GlobalData and in the value stored by CSDataTool under
	/// "iFanTuanIndex".
	/// </summary>
	private void SetFanTuanIndexToDefault()
	{
		PublicHolder.Instance.GlobalData.iFanTuanIndex = 0;
		CSDataTool.Instance.SetInt( "iFanTuanIndex", 0, true );
	}
	
	/// <summary>
	/// Declining a continue clears both continue flags and goes straight to CountDownGameOver.
	/// </summary>
	public void SkipContinueGame()
	{
		isContinuePause = false;
		isContinueForCoin = false;
		CountDownGameOver();
	}
	#region //游戏结束 //
	/// <summary>
	/// 清除屏幕上已有对象
	/// </summary>
	public void ClearWhenOver( bool isOnlyEnemy = false )
	{
		// Each list is walked from its end, so indices stay valid even if a RemoveFromList handler
		// takes its object out of the list during the call. Only non-null, active entries get the
		// message, and the list is then cleared outright, which also drops null or inactive
		// entries.
		if( PublicHolder.Instance.GlobalData.AllEnemys.Count > 0 )
		{
			for( int i = PublicHolder.Instance.GlobalData.AllEnemys.Count - 1; i >= 0; i -- )
			{
				if( PublicHolder.Instance.GlobalData.AllEnemys[i] != null && PublicHolder.Instance.GlobalData.AllEnemys[i].activeSelf )
				{
					PublicHolder.Instance.GlobalData.AllEnemys[i].SendMessage( "RemoveFromList" );
				}
			}
			PublicHolder.Instance.GlobalData.AllEnemys.Clear();
		}
		if( PublicHolder.Instance.GlobalData.AllSmallEnemys.Count > 0 )
		{
			for( int i = PublicHolder.Instance.GlobalData.AllSmallEnemys.Count - 1; i >= 0; i -- )
			{
				if( PublicHolder.Instance.GlobalData.AllSmallEnemys[i] != null && PublicHolder.Instance.GlobalData.AllSmallEnemys[i].activeSelf )
				{
					PublicHolder.Instance.GlobalData.AllSmallEnemys[i].SendMessage( "RemoveFromList" );
				}
			}
			PublicHolder.Instance.GlobalData.AllSmallEnemys.Clear();
		}
		// With isOnlyEnemy set, coins, benefits and theHornCD stay in place.
		if( isOnlyEnemy ){ return; }
		if( PublicHolder.Instance.GlobalData.AllCoins.Count > 0 )
		{
			for( int i = PublicHolder.Instance.GlobalData.AllCoins.Count - 1; i >= 0; i -- )
			{
				if( PublicHolder.Instance.GlobalData.AllCoins[i] != null && PublicHolder.Instance.GlobalData.AllCoins[i].activeSelf )
				{
					PublicHolder.Instance.GlobalData.AllCoins[i].SendMessage( "RemoveFromList" );
				}
			}
			PublicHolder.Instance.GlobalData.AllCoins.Clear();
		}
		if( PublicHolder.Instance.GlobalData.AllBenefit.Count > 0 )
		{
			for( int i = PublicHolder.Instance.GlobalData.AllBenefit.Count - 1; i >= 0; i -- )
			{
				if( PublicHolder.Instance.GlobalData.AllBenefit[i] != null && PublicHolder.Instance.GlobalData.AllBenefit[i].activeSelf )
				{
					// Benefit objects are destroyed directly instead of being sent RemoveFromList.
					Destroy( PublicHolder.Instance.GlobalData.AllBenefit[i] );
				}
			}
			PublicHolder.Instance.GlobalData.AllBenefit.Clear();
		}
		if( theHornCD != null ){ Destroy( theHornCD ); }
	}
	/// <summary>
	/// 显示最终分数
	/// </summary>
	public void CountDownGameOver()
	{
		// Hides the in-game UI and its movement buttons only when it is still active.
		if( TrGameUI.gameObject.activeSelf )
		{
			HideMovtionBtns();
			TrGameUI.GetComponent<CSOnEnable>().Hide();
		}
		// Parents the ninja to the main camera's transform.
		myTrans.parent = Camera.mainCamera.transform;
		if( theHornCD != null )
		{
			Destroy( theHornCD );
		}
		isContinueForCoin = false;
		isContinuePause = false;
		PublicHolder.Instance.GlobalData.theGameState = GameState.GameOver;
		// Restoring timeScale to 1 matters for the Invoke below, because Unity delays Invoke in
		// scaled time and at a timescale of 0 it would never fire.
		Time.timeScale = 1;
		
		if( theContinueBoard != null )
		{
			Destroy( theContinueBoard );
		}
		// Pushes the open-button container to z 80 only when there are buttons, keeping its x and
		// y.
		if( ListOpenBtns.Count > 0 )
		{
			ObjOpenBtnContainer.transform.localPosition = new Vector3( ObjOpenBtnContainer.transform.localPosition.x,
				ObjOpenBtnContainer.transform.localPosition.y, 80);
		}
		// Runs CheckListOpenBtnsCount half a second after this call.
		Invoke( "CheckListOpenBtnsCount", 0.5f );
	}
    #endregion //游戏结束 //
    #region //收集数据，最终分数界面展示，新年奖励进入//

    public void FinalScoreBoardShow()
    {
        // Puts ninjaInUse back to the ninja stored in iPreContinueNinja before results are
        // gathered and reported.
        PublicHolder.Instance.GlobalData.ninjaInUse.HandleNinja((NinjaName)iPreContinueNinja);
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Normal)
        {
            // Only Normal mode reports to the server. When HeartBeat fails, the method subscribes
            // OnNetStatusChanged, shows the wait circle and calls EnableServer(false). The report
            // then starts from that callback rather than from here.
            if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
            {
                // Removing before adding keeps at most one subscription, because C# delegate
                // removal matches the same target and method, so repeated calls do not stack
                // handlers.
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnNetStatusChanged);
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnNetStatusChanged);

                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                PublicHolder.Instance.GlobalData.EnableServer(false);
            }
            else
            {
                // With a live connection the success path runs at once, as if the status callback
                // had reported success.
                OnNetStatusChanged(true);
            }
        }
        else
        {
            AfterFinalScoreBoardShow();
        }
    }

    /// <summary>
    /// Hides the wait circle on every call. Only a success unsubscribes and goes on to
    /// OnFinalScoreBoardShow; after a failure the handler stays subscribed and waits for the next
    /// status change.
    /// </summary>
    private void OnNetStatusChanged(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnNetStatusChanged);
            OnFinalScoreBoardShow();
        }
    }

    /// <summary>
    /// 收集要传送的各种数据
    /// </summary>
    private void OnFinalScoreBoardShow()
    {
        CSGlobalData globalHandler = PublicHolder.Instance.GlobalData;
        // Snapshots the run totals as unsigned values for the report.
        uint FinalScore = (uint)Score_Total;
        uint FinalCoin = (uint)CoinTotal;

        int coinAdd = PublicHolder.Instance.GlobalData.ActSystem.GetCoinAdd();
        // coinAdd is a percentage bonus. For example, CoinTotal 1000 with coinAdd 20 gives 1000 ×
        // 1.2 = 1200 reported coins; a zero or negative bonus leaves the total unchanged.
        if (coinAdd > 0)
        {
            FinalCoin = (uint)(FinalCoin * (1 + coinAdd * 0.01f));
        }
        
        uint UserId = 0;
        uint friendId = 0;
        
        uint TimeCount = (uint)gameTime;
        byte DistanceRound = 0;

        // Curpn is derived from the final score and is sent as the highest rank reached.
        Curpn = PublicHolder.Instance.GlobalData.GetPerformByScore(FinalScore);

        try 
        {  
            // Picks the partner id for a continue: a net friend's Id from ListOfContinueNinja goes
            // into friendId, and otherwise a friend's id from AllFriends goes into UserId. An
            // out-of-range index or null entry leaves the id at 0, and any exception is printed
            // and the report still goes on.
            if (iContinueNum >= 1)
            {
                if (isNetFriend)
                {
                    if( iContinueIndex >= 0 && iContinueIndex < PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count )
                    {
                        var theFriend = PublicHolder.Instance.GlobalData.ListOfContinueNinja[iContinueIndex];
                        if (theFriend != null)
                        {
                            friendId = theFriend.Id;
                        }
                    }
                }
                else
                {
                    if( iContinueIndex >= 0 && iContinueIndex < PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count  )
                    {
                        var theFriend = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[iContinueIndex];
                        if (theFriend != null)
                        {
                            UserId = theFriend.id;

                        }
                    }
                }
            }
        }
        catch (Exception exception)
        {
            print(" exception on final score board show :" + exception.Message);
        }
        

        // DistanceRound is 0 with no continue, iContinueNum for a local friend and 4 +
        // iContinueNum for a net friend; for example, two continues with a net friend give 6.
        if (iContinueNum == 0)
        {
            DistanceRound = 0;
        }
        else
        {
            if (!isNetFriend)
            {
                DistanceRound = (byte)iContinueNum;
            }
            else
            {
                DistanceRound = (byte)(4 + iContinueNum);
            }
        }

        // Adds this run's distance, score, coins and one death to the daily mission before
        // UpdateCurrent refreshes it.
        PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.Distance, (uint)flDistance);
        PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.Score, (uint)Score_Total);
        PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.Coin, FinalCoin);
        PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.DeathTime, 1);
        PublicHolder.Instance.GlobalData.CurrentDailyMission.UpdateCurrent();

        // Writes the final distance after the last death's slot. With one continue, RunDistance[0]
        // is the first death and RunDistance[1] is the end of the run.
        RunDistance[iContinueNum] = (int)flDistance;
        /// <summary>
        /// 每种模式的次数，跑酷、闯关、任务
        /// </summary>
        uint MissionModeTimes = PublicHolder.Instance.GlobalData.SingleDailyAmout[(int)PublicHolder.Instance.GlobalData.CurrentDailyMission.Type];
        uint ContinueTransNum ;
        // ContinueTransNum is the distance covered between the first death and the next recorded
        // distance.
        if (ControlID[0] >= 0)
        {
            ContinueTransNum = (uint)(RunDistance[1]-RunDistance[0]);
        }
        else
        {
            ContinueTransNum = 0;
        }
        ContinueNinjaInfo firstInfo;
        // Each partner entry holds the segment length between consecutive RunDistance slots plus
        // the ninja id from ControlID and that ninja's level, sword and sword level from NinjaList
        // and SwordList. For example, RunDistance[1] 750 and RunDistance[2] 1000 give firstInfo a
        // distance of 250. The else branch fills an entry with zeros.
        if ( ControlID[1] >= 0)
        {
            firstInfo = new ContinueNinjaInfo((uint)(RunDistance[2]-RunDistance[1]), (byte)ControlID[1],
                (byte)globalHandler.NinjaList[ControlID[1]].Level, (byte)globalHandler.NinjaList[ControlID[1]].Sword,
                globalHandler.SwordList[(int)globalHandler.NinjaList[ControlID[1]].Sword].Level);
        }
        else
        {
            firstInfo = new ContinueNinjaInfo(0, 0, 0, 0, 0);
        }
        ContinueNinjaInfo secondInfo;
        if (ControlID[2] >= 0)
        {
            secondInfo = new ContinueNinjaInfo((uint)(RunDistance[3]-RunDistance[2]), (byte)ControlID[2],
                (byte)globalHandler.NinjaList[ControlID[2]].Level, (byte)globalHandler.NinjaList[ControlID[2]].Sword,
                globalHandler.SwordList[(int)globalHandler.NinjaList[ControlID[2]].Sword].Level);
        }
        else
        {
            secondInfo = new ContinueNinjaInfo(0, 0, 0, 0, 0);
        }
        ContinueNinjaInfo thirdInfo;
        if (ControlID[3] >= 0)
        {
            thirdInfo = new ContinueNinjaInfo((uint)(RunDistance[4] - RunDistance[3]), (byte)ControlID[3],
                (byte)globalHandler.NinjaList[ControlID[3]].Level, (byte)globalHandler.NinjaList[ControlID[3]].Sword,
                globalHandler.SwordList[(int)globalHandler.NinjaList[ControlID[3]].Sword].Level);
        }
        else
        {
            thirdInfo = new ContinueNinjaInfo(0, 0, 0, 0, 0);
        }

        // The same remove-then-add pattern as above, so exactly one OnFinishGame handler waits for
        // this send.
        PublicHolder.Instance.NetworkCallback.Callback_FinishGame3_Event -= new CSNetWorkCallBack.CallbackDelegate(OnFinishGame);
        PublicHolder.Instance.NetworkCallback.Callback_FinishGame3_Event += new CSNetWorkCallBack.CallbackDelegate(OnFinishGame);

        // Clears any queued send packages first, and shows the wait circle that OnFinishGame
        // hides.
        globalHandler.client.ClearAllSendPackages();
        CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
        // The argument order is fixed by FinishGame3's parameter list. itemAmount, itemTime,
        // buyAmount and getAmount are read in the index order shown rather than in ascending
        // order, and the literal zeros fill fixed slots, so reordering any argument changes what
        // the server receives.
        globalHandler.client.FinishGame3(
            //------7个头部参数。----//
            globalHandler.myId, globalHandler.DeviceInfo, globalHandler.GameToken,
            MissionModeTimes,//跑酷次数
            FinalScore,//最终成绩
            FinalCoin,//最终金币
            (uint)flDistance,//最终距离
            TimeCount,//时间
            (byte)Curpn,//最高职位
            (byte)globalHandler.iFanTuanIndex,
            (byte)globalHandler.iWeaponIndex,
            //----------通用道具 42个参数--------//
                itemAmount[1], itemAmount[0], (int)itemTime[0], itemAmount[4], (int)itemTime[4], 
                itemAmount[3], (int)itemTime[3], itemAmount[2], (int)itemTime[2], itemAmount[5],
                (int)itemTime[5], itemAmount[6], (int)itemTime[6], (byte)0, 0 ,itemAmount[7],
                (int)itemTime[7], itemAmount[8], (int)itemTime[8], itemAmount[9], (int)itemTime[9],
                itemAmount[10], (int)itemTime[10], itemAmount[11], (int)itemTime[11], itemAmount[12],
                (int)itemTime[12], itemAmount[13], (int)itemTime[13],(byte)0, 0,(byte)0, 0,
            //--------------------4个头部道具和 打造工具 10个参数----//
                buyAmount[1], buyAmount[0], buyAmount[4], buyAmount[3],
                buyAmount[2], getAmount[1], getAmount[4], getAmount[3],
                getAmount[2], getAmount[5], (byte)(iUpgradeToolTag == 1 ? 1 : 0), (byte)(iUpgradeToolTag == 2 ? 1 : 0),
            //------------行踪锦囊 6个参数-------//
                (uint)PauseCount, (uint)PauseTime, (uint)TotalJumpCount, (uint)TotalRollDownCount,
                (byte)globalHandler.SingleDailyAmout[(int)DailyMissionHandler.SingleType.Count_PracticeTimes],
                (uint)TotalFlyTime,
            //------------搭档参数12 个-----//
                 DistanceRound, isNetFriend == true ? friendId : UserId, ContinueTransNum,
                firstInfo.NinjaID, firstInfo.NInjaLv, firstInfo.NinjaSword, firstInfo.NinjaSwordLv, firstInfo.Distance,
                secondInfo.NinjaID, secondInfo.NInjaLv, secondInfo.NinjaSword, secondInfo.NinjaSwordLv, secondInfo.Distance,
                thirdInfo.NinjaID, thirdInfo.NInjaLv, thirdInfo.NinjaSword, thirdInfo.NinjaSwordLv, thirdInfo.Distance,
            //------------搜索项：双倍赚钱，12个----//
                (byte)(PublicHolder.Instance.GlobalData.isSpeedMode ? 1 : 0), (uint)Score_Base,
                (uint)CoinNum, (uint)globalHandler.SingleDailyAmout[(int)DailyMissionHandler.SingleType.Count_HandlingTime], 
                (uint)KillEnemy, (uint)KillEnemyScore, (uint)Obstacle, (uint)ObstacleScore, (uint)CoinScore,
                (uint)CoinCount, (uint)CoinTotalNum, 
                //--------生命--
                true
            );
    }

    private void OnFinishGame(bool isSuccess, DataFormat.Table tab)
    {
        // Unsubscribes straight away so this handler runs once for each FinishGame3 sent.
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_FinishGame3_Event -= new CSNetWorkCallBack.CallbackDelegate(OnFinishGame);


        uint finalScore = (uint)Score_Total;
        // Reads everything from row 0 of the table. Column 0 holds the result code, and a value
        // that does not parse becomes -10, which falls through to the default branch.
        if (isSuccess && tab != null && tab.Value.Count > 0)
        {
            /// <summary>
            /// -3: user not exist
            /// -2: user is sleeping
            /// -1: data is mismatch
            /// 0: 挖掘的金币与余额不服。如果分数低于玩家现有的分数，则数据丢弃。
            /// 1：今日金币到达上限
            /// </summary>
            int connectResult = 0;
            if (!int.TryParse(tab.Value[0][0], out connectResult))
            {
                connectResult = -10;
            }

            uint userbestScore = 0;
            uint userChip = 0;
            uint getTitlePoint = 0;
            byte haveCoverTitle = 0;

            CSGlobalData globalHandler = PublicHolder.Instance.GlobalData;
            switch (connectResult)
            {
                // Code 1 shows the daily coin limit message, then jumps to case 0 so the account
                // data is still applied.
                case 1: //超出上限
                    CSReceiveRewardDialog.Instance.ShowReceivedWord("今天您十分努力，奔跑获得的忍币村子已经无法支付了！明天再来赚钱啦！", 2);
                    goto case 0;
                case -3: //user没找到
                case 0: 
                    // Row 0 layout used here: column 1 best score, columns 3 and 2 bank values
                    // (passed in that order), column 4 Phenix pieces, column 5 hammer data, column
                    // 6 title points, column 7 cover-title flag and columns 8 to 18 daily mission
                    // data. Any number that fails to parse becomes 0.
                    if (!uint.TryParse(tab.Value[0][1], out userbestScore))
                    {
                        userbestScore = 0;
                    }
                    // isBestScore compares against the local best before it is merged with the
                    // server's. For example, a local best of 900, a score of 1000 and a server
                    // best of 950 set isBestScore and leave myBestScore at Max(900, 950) = 950.
                    if (finalScore > globalHandler.myBestScore)
                    {
                        isBestScore = true;
                    }
                    globalHandler.myBestScore = (uint)Mathf.Max(globalHandler.myBestScore, userbestScore);
                    globalHandler.Bank.Reset(tab.Value[0][3], tab.Value[0][2], true);
                    if (!uint.TryParse(tab.Value[0][4], out userChip))
                    {
                        userChip = 0;
                    }
                    globalHandler.DragonList[(int)DragonName.Phenix].HavePiece = userChip;
                    globalHandler.Treasure.Reset(TreasureName.Hammer, tab.Value[0][5]);

                    if (!uint.TryParse(tab.Value[0][6], out getTitlePoint))
                    {
                        getTitlePoint = 0;
                    }
                    if (!byte.TryParse(tab.Value[0][7], out haveCoverTitle))
                    {
                        haveCoverTitle = 0;
                    }
                    PublicHolder.Instance.GlobalData.Title.CoverTitleSystem(getTitlePoint, haveCoverTitle);

                    // Loading the mission data from this reply clears the flag that would
                    // otherwise fetch it from the server again.
                    PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer = false;
                    PublicHolder.Instance.GlobalData.CurrentDailyMission.ResetMissionDataFromServer(
                        tab.Value[0][8], tab.Value[0][9], tab.Value[0][10], tab.Value[0][11], tab.Value[0][12],
                        tab.Value[0][13], tab.Value[0][14], tab.Value[0][15], tab.Value[0][16], tab.Value[0][17],
                        tab.Value[0][18]);

                    // Shows the board first, then adds the run distance to the achievement and
                    // challenge message counters.
                    AfterFinalScoreBoardShow();
                    ///*****走过的米数 数据统计
                    PublicHolder.Instance.GlobalData.MsgSystem.AddAmount((uint)MsgType.Achievement_GainDistance,
                        (uint)flDistance);
                    PublicHolder.Instance.GlobalData.MsgSystem.AddAmount((uint)MsgType.Challenge_GainDistance,
                        (uint)flDistance);
                    //*****
                    break;
                // Codes -1 and -2 reset the whole game with GameOverInitial before the forced
                // quit, with quit kinds 0 and 1.
                case -1: //数据被修改，终止游戏，恢复到初始状态。
                    GameOverInitial();
                    csBtnManager.GenForceQuit(0, -1);
                    break;//
                case -2: //账号在别处登录
                    GameOverInitial();
                    csBtnManager.GenForceQuit(1, -2);
                    break;//
                // Codes -4, -5 and -6 force a quit of kind 2 carrying the code, without
                // GameOverInitial; -100 uses kind 3.
                case -6://该设备被禁止
                case -5://账号被禁止
                case -4://手机被禁止
                    csBtnManager.GenForceQuit(2, connectResult);
                    break;//
                case -100://非法传输
                    csBtnManager.GenForceQuit(3, connectResult);
                    break;//
                // Any other code, including -10 for an unreadable one, applies the same account
                // updates as case 0 but skips the daily mission data and the board, then forces a
                // quit of kind 2.
                default:
                    {
                        if (!uint.TryParse(tab.Value[0][1], out userbestScore))
                        {
                            userbestScore = 0;
                        }
                        if (finalScore > globalHandler.myBestScore)
                        {
                            /// <summary>
                            /// 打破最高纪录的特效
                            /// </summary>
                            isBestScore = true;
                        }
                        globalHandler.myBestScore = (uint)Mathf.Max(globalHandler.myBestScore, userbestScore);
                        globalHandler.Bank.Reset(tab.Value[0][3], tab.Value[0][2], true);

                        if (!uint.TryParse(tab.Value[0][4], out userChip))
                        {
                            userChip = 0;
                        }
                        globalHandler.DragonList[(int)DragonName.Phenix].HavePiece = userChip;
                        globalHandler.Treasure.Reset(TreasureName.Hammer, tab.Value[0][5]);

                        if (!uint.TryParse(tab.Value[0][6], out getTitlePoint))
                        {
                            getTitlePoint = 0;
                        }
                        if (!byte.TryParse(tab.Value[0][7], out haveCoverTitle))
                        {
                            haveCoverTitle = 0;
                        }
                        PublicHolder.Instance.GlobalData.Title.CoverTitleSystem(getTitlePoint, haveCoverTitle);

                        csBtnManager.GenForceQuit(2, connectResult);//未知原因关闭游戏对话框
                        break;
                    }
            }
        }
        else//网络出错
        {
            // A failed call, a null table or an empty table logs a warning, shows an error word
            // and returns to the menu.
            UnityEngine.Debug.LogWarning(" check data efficient fail>>>>>>>>>>>>>>>" + tab);
            CSReceiveRewardDialog.Instance.ShowReceivedWord("数据异常！", 5);
            csBtnManager.ClickResumeSceneToMenu();
        }
    }

    private void AfterFinalScoreBoardShow()
    {
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Normal)
        {
            // Consumes the upgrade tool that was used: tag 2 takes one from TotalHammerAdd and tag
            // 1 takes one feather. If Phenix then has exactly one piece, the menu's new logo is
            // shown and "DragonNewState" is saved as "1".
            switch (iUpgradeToolTag)
            {
                case 2:
                    PublicHolder.Instance.GlobalData.TotalHammerAdd--;
                    break;
                case 1:
                    PublicHolder.Instance.GlobalData.GetFeatherNum--;
                    PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(DragonName.Phenix);
                    if (PublicHolder.Instance.GlobalData.dragonHandler.HavePiece == 1)
                    {
                        csBtnManager.TrMenuNewLogo[2].localScale = Vector3.one;
                        CSDataTool.Instance.SetString("DragonNewState", "1", true);
                    }
                    break;
                default:
                    break;
            }
            TrFinalBoard.gameObject.SetActive(true);
            TrFinalBoard.GetComponent<CSOnEnable>().Show();

            // PSRunMode plays frame 0 in normal runs and frame 1 in speed mode, and TrDoubleScore
            // is shown only in speed mode.
            if (!PublicHolder.Instance.GlobalData.isSpeedMode)
            {
                PSRunMode.DoAnim(0);
            }
            else
            {
                PSRunMode.DoAnim(1);
            }
            TrDoubleScore.gameObject.SetActive(PublicHolder.Instance.GlobalData.isSpeedMode);

            ShowMission();
            // Slides the left and right panels to local x -80 and 90 over 0.5 s with an
            // overshooting ease.
            iTween.MoveTo(TrFinalBoardLeft.gameObject, iTween.Hash("x", -80, "time", 0.5f, "islocal", true,
                "easetype", iTween.EaseType.easeOutBack));
            iTween.MoveTo(TrfinalBoardRight.gameObject, iTween.Hash("x", 90, "time", 0.5f, "islocal", true,
                "easetype", iTween.EaseType.easeOutBack));
            TrShareBtn.gameObject.SetActive(PublicHolder.Instance.GlobalData.isShowGiftBox);

            // The continue info panel is rebuilt each time after any old one is destroyed, and it
            // shows the friend picked by isNetFriend and iContinueIndex.
            if (iContinueNum > 0)
            {
                if (theContineInfo != null)
                {
                    Destroy(theContineInfo);
                }
                theContineInfo = (GameObject)Instantiate(ObjContinueInfo);
                theContineInfo.transform.parent = TrFinalBoardLeft;
                theContineInfo.transform.localPosition = new Vector3(-60, -125, 0);
                theContineInfo.GetComponent<CSContinueInfo>().ShowFriendInfo(isNetFriend, iContinueIndex);
            }

            TrPerform.localScale = Vector3.zero;
            if (!PublicHolder.Instance.GlobalData.isSpeedMode)
            {
                // Starts the score label at the base score, or at half of mScore_Total in speed
                // mode. The gap up to Score_Total goes in STScoreAdd and is counted up later.
                STFinalScore.Text = ((int)Score_Base).ToString();
            }
            else
            {
                STFinalScore.Text = ((int)(mScore_Total * 0.5f)).ToString();//分数减半
            }
            STScoreAdd.Text = ((int)(Score_Total - Score_Base)).ToString();
            STFinalDistance.Text = ((int)flDistance).ToString();
            PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.Distance_Single, (int)flDistance);

            //获得金币
            uint userFinalCoin = (uint)CoinTotal;
            bool isMax = false;
            // Caps displayed coins at 8500 before the activity bonus. For example, CoinTotal 9000
            // with coinAdd 10 shows 8500 × 1.1 = 9350 marked "(满)" with no bonus line.
            if (userFinalCoin >= 8500)
            {
                userFinalCoin = 8500;
                isMax = true;
            }
            int coinAdd = PublicHolder.Instance.GlobalData.ActSystem.GetCoinAdd();
            float coinActAdd = (1 + coinAdd * 0.01f);
            // baseCoin always carries the bonus factor. Uncapped, the label shows baseCoin and the
            // rest as a plus line: CoinNum 400, CoinTotal 600 and coinAdd 0 show "400" and "+200".
            uint baseCoin = (uint)(CoinNum * coinActAdd);
            if (coinAdd > 0)
            {
                userFinalCoin = (uint)(userFinalCoin * (1 + coinAdd * 0.01f));
            }

            if (isMax)
            {
                STFinalCoinGet.Text = userFinalCoin.ToString() + "(满)";
                STFinalCoinAdd.Text = string.Empty;
            }
            else
            {
                STFinalCoinGet.Text = baseCoin.ToString();
                STFinalCoinAdd.Text = "+" + (userFinalCoin - baseCoin);
            }

            //当前位置
            PSYourTitle.transform.GetComponent<CSTitleControl>().ShowTitle(
                PublicHolder.Instance.GlobalData.Title.Title, false);

            // Collapses the score-add row vertically. A gap over 10 grows it back over 0.3 s after
            // 0.5 s and then starts AddScoreToTotalScore; a smaller gap skips straight to the
            // final total.
            TrScoreAdd.localScale = new Vector3(1, 0, 1);
            if (Score_Total - Score_Base > 10)
            {
                iTween.ScaleTo(TrScoreAdd.gameObject, iTween.Hash(
                    "y", 1, "time", 0.3f,
                    "delay", 0.5f, "oncomplete", "AddScoreToTotalScore", "oncompletetarget", gameObject));
            }
            else
            {
                ClickSkipScoreAdd();
            }
        }
        else //新闯关强制退出之类
        {
            // Outside Normal mode, the board is not shown; a tutorial result is shown only during
            // a title exam or when CheckIfTutorial returns false.
            if (PublicHolder.Instance.GlobalData.isTitleExam || !PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial())
            {
                csTutorialHint.ShowResult(true);
            }
        }
    }
    private void AddScoreBase(float _score)
    {
        // Doubles only in speed mode during Normal mode, so adding 5 adds 10 there and 5
        // everywhere else.
        if (PublicHolder.Instance.GlobalData.isSpeedMode &&
			PublicHolder.Instance.GlobalData.theGameMode == GameMode.Normal)
        {
            Score_Base += (_score * 2);
        }
        else
        {
            Score_Base += (_score);

        }
    }
    private void AddScoreToTotalScore()
    {
        // Two 2 second tweens, each after a 0.5 s delay, run at once: the total counts up from
        // Score_Base to Score_Total while the add label counts down to 0. ShowPerformAnim runs
        // when the second one finishes, and PlayResultGetScore fires after 0.5 s.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", Score_Base, "to", Score_Total,
            "time", 2.0f, "delay", 0.5f,
            "onupdate", "UpdateScoreFloat"
            ));
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", Score_Total - Score_Base, "to", 0,
            "time", 2.0f, "delay", 0.5f,
            "onupdate", "UpdateAddScoreFloat", "oncomplete", "ShowPerformAnim", "oncompletetarget", gameObject
            ));
        Invoke("PlayResultGetScore", 0.5f);
    }

    private void UpdateScore(int iNewScore)
    {
        STFinalScore.Text = iNewScore.ToString();
    }

    private void UpdateAddScore(int iNewScore)
    {
        STScoreAdd.Text = iNewScore.ToString();
    }

    /// <summary>
    /// The tweened float is truncated toward zero before it is shown.
    /// </summary>
    private void UpdateScoreFloat(float flNewScore)
    {
        UpdateScore((int)flNewScore);
    }

    private void UpdateAddScoreFloat(float flNewScore)
    {
        UpdateAddScore((int)flNewScore);
    }

    /// <summary>
    /// 简化加分的展示
    /// </summary>
    private void ClickSkipScoreAdd()
    {
        // Stops every iTween on this object and the pending PlayResultGetScore, writes the final
        // total and shows the rank at once. STScoreAdd is left as it is.
        iTween.Stop(gameObject);
        CancelInvoke("PlayResultGetScore");
        STFinalScore.Text = ((int)Score_Total).ToString();
        ShowPerformAnim();
    }
    private void ClickScoreDetail()//查看分数细节
    {
        // Builds at most one detail panel; while theScoreDetail is not null, a click does nothing.
        if (theScoreDetail == null)
        {
            theScoreDetail = (GameObject)Instantiate(ObjScoreDetail);
            theScoreDetail.GetComponent<CSScoreDetail>().ShowDetailScore((int)Score_Base,
                (int)Score_LevelAdd, (int)Score_Character, (int)Score_Weapon, (int)Score_Other, (int)Score_Total);
        }
    }
    public void GameOverInitial()
    {
        if (theGameCharacter != null)
        {
            Destroy(theGameCharacter);
        }

        HidePressHint();
        SetWeaponIndexToDefault();
        SetFanTuanIndexToDefault();

        // Returns the state to the menu and undoes the run's objects, physics, UI and skills.
        PublicHolder.Instance.GlobalData.theGameState = GameState.GameMenu;
        isTutorialNotControl = false;

        DisableTrailRender();
        myTrans.parent = Camera.mainCamera.transform;
        myTrans.position = new Vector3(-150, 200, 0);
        // With no argument, CancelInvoke cancels every pending Invoke on this component, including
        // CheckListOpenBtnsCount and PlayResultGetScore.
        CancelInvoke();
        csEnemy.EndInitAllStuff();

        csCamera.enabled = true;
        theBlack_noTrans.renderer.enabled = false;
        Camera.mainCamera.orthographicSize = 120;
        DisableNinjaSkill();
        EndIniting();
        CancelNinjaAction();
        ClearWhenOver();
        SetBoolToFalse();
        isDying = false;
        TrLineChasePoint.position = TrLineNotSeen.position;
        // Turns the body kinematic without gravity so physics no longer moves it while in the
        // menu.
        rigidbody.useGravity = false;
        rigidbody.isKinematic = true;
        for (int i = 0; i < TrLines.Length; i++)
        {
            TrLines[i].gameObject.SetActive(false);
        }
        TrailRender.localPosition = new Vector3(0, 0, 2);
        ChangeHeadZDeath(true);
        TrDragon.parent = Camera.mainCamera.transform.parent;
        TrDragon.localPosition = new Vector3(0, -300, 0);
        DestroyDragonTexture();
        TrDragon.gameObject.SetActive(false);
        PublicHolder.Instance.GlobalData.isSkillReady = false;
        PSHintInHand.animation.Stop();
        PSHintInHand.transform.localScale = Vector3.zero;
        if (TrGameUI.gameObject.activeSelf)
        {
            HideMovtionBtns();
            TrGameUI.GetComponent<CSOnEnable>().Hide();
        }
        TrFriendNinja.GetComponent<CSNinjaCustomer>().WaitForNextShow();
        // Hides each open button by scaling it to zero before the list is emptied.
        if (ListOpenBtns.Count > 0)
        {
            for (int i = 0; i < ListOpenBtns.Count; i++)
            {
                ListOpenBtns[i].transform.localScale = Vector3.zero;
            }
            ListOpenBtns.Clear();
        }
        // After a continue with a net friend, that friend is removed from ListOfContinueNinja if
        // the index is in range.
        if (iContinueNum > 0)
        {
            if (isNetFriend && iContinueIndex >= 0 && iContinueIndex < PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count)
            {
                PublicHolder.Instance.GlobalData.ListOfContinueNinja.RemoveAt(iContinueIndex);
            }
        }
        if (theSkillName != null)
        {
            Destroy(theSkillName);
        }
        // Forces a full garbage collection after the teardown.
        System.GC.Collect();
    }



    private void BlackATo0()
    {
        theBlack.active = false;
    }

    private void ShowMission()
    {
        // Rebuilds the character picture under the right panel at (11, 10, 0) and plays the
        // animation indexed by the ninja in use.
        if (theGameCharacter != null)
        {
            Destroy(theGameCharacter);
        }
        theGameCharacter = (GameObject)Instantiate(ObjGameCharacter);
        theGameCharacter.transform.parent = TrfinalBoardRight;
		theGameCharacter.transform.localPosition = new Vector3(11, 10, 0);
		theGameCharacter.GetComponent<CSReuseablePicture>().DoAnim((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);
    }

    /// <summary>
    /// 游戏结束时的初始化
    /// </summary>
    public void SetFinalBoardToInitState()
    {
        // Hides the best-score group and both buttons by scaling them to zero.
        PSBestScore.transform.parent.localScale = Vector3.zero;
        TrfinalBoardBtn.localScale = Vector3.zero;
        TrShareBtn.localScale = Vector3.zero;
    }

    /// <summary>
    /// The field holds the value minus myfloatSecretor and the getter adds it back. With an offset
    /// of 100, setting 12.5 stores -87.5 and reading gives 12.5. Float rounding can shift the
    /// result slightly, and the round trip holds only while the offset stays the same.
    /// </summary>
    float gameTime { get { return mGameTime + PublicHolder.Instance.GlobalData.myfloatSecretor; } set { mGameTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor; } }
    /// <summary>
    /// XOR undoes itself: with a value of 3 in myintSecretor, setting 5 stores 6 and reading gives
    /// 5 again. The round trip holds only while myintSecretor stays the same between the set and
    /// the get.
    /// </summary>
    public int PauseCount { get { return mPauseCount ^ PublicHolder.Instance.GlobalData.myintSecretor; } set { mPauseCount = value ^ PublicHolder.Instance.GlobalData.myintSecretor; } }
    public float PauseTime { get { return mPauseTime + PublicHolder.Instance.GlobalData.myfloatSecretor; } set { mPauseTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor; } }

    /// <summary>
    /// 击败敌人的数量
    /// </summary>
    int KillEnemy { get { return mKillEnemy ^ PublicHolder.Instance.GlobalData.myintSecretor; } set { mKillEnemy = value ^ PublicHolder.Instance.GlobalData.myintSecretor; } }
    /// <summary>
    /// 击败敌人的积分
    /// </summary>
    int KillEnemyScore { get { return mKillEnemyScore ^ PublicHolder.Instance.GlobalData.myintSecretor; } set { mKillEnemyScore = value ^ PublicHolder.Instance.GlobalData.myintSecretor; } }
    /// <summary>
    /// 绕开的障碍件数
    /// </summary>
    int Obstacle { get { return mObstacle ^ PublicHolder.Instance.GlobalData.myintSecretor; } set { mObstacle = value ^ PublicHolder.Instance.GlobalData.myintSecretor; } }
    /// <summary>
    /// 绕开障碍的积分
    /// </summary>
    int ObstacleScore { get { return mObstacleScore ^ PublicHolder.Instance.GlobalData.myintSecretor; } set { mObstacleScore = value ^ PublicHolder.Instance.GlobalData.myintSecretor; } }
    /// <summary>
    /// Same XOR scheme as the counters above, here for the score earned from coins.
    /// </summary>
    int CoinScore { get { return mCoinScore ^ PublicHolder.Instance.GlobalData.myintSecretor; } set { mCoinScore = value ^ PublicHolder.Instance.GlobalData.myintSecretor; } }

    #endregion //收集数据，最终分数界面展示，新年奖励进入//
}
