/*
 * Declares the ninja's state enums and the setup and UI methods of the CSNinja partial class.
 * These methods reset run counters and flags, build the in-game HUD and on-screen movement
 * buttons, pick friends for continues, turn coin pickups into score, coins and skill charge, and
 * return the ninja to the menu. Almost all of them read or write the shared
 * PublicHolder.Instance.GlobalData object. The two loading pop-up chains keep a step counter and
 * call themselves until a step shows a pop-up. The chain then stops there until the method is
 * called again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

#region Enumerators
/// <summary>
/// Members have no explicit numbers, so their underlying ints follow declaration order from 0;
/// inserting a member shifts every later value.
/// </summary>
public enum GroundState	// State machine for ground control
{ 
    normal,		//default state, able to jump
	disable,	//when continue tutorial image, unable to jump
	climb,		//climbing white fa, unable to jump
	pause,		//showing pause. disable jump
	die,		//when ninja died
	warning0,	//when line from distant monster is about to fall on ninja, line changed to mark place, first frame
	warning1,	//when line from distant monster is about to fall on ninja, line changed to mark place, second frame
	warning2, 	//when line from distant monster is about to fall on ninja, line changed to mark place, third frame
	warning3,	//when line from distant monster is about to fall on ninja, line changed to mark place, fourth frame
	down,		//when grounded, like after a jump or hold down is pressed
	swing,		//when ground is selected to prepair for swinging
	highdown,	//when grounded, like after a jump or hold down is pressed (higher)
	lowdown,
    shieldBossBird,
    pillar
}

/// <summary>
/// States for the ninja while airborne; like the other enums here, its values are implicit ints in
/// declaration order.
/// </summary>
public enum AirState
{
	normal,		//default state, able to jump
	disable,	//when ninja is not in the air, unable to anything
    theBomb,        //when in special level     
    whiteArmor,         //armor attached
}

/// <summary>
/// Rotation states; gotoOtherSide and gotoNormal describe the two directions of crossing the Y
/// axis.
/// </summary>
public enum RotateState
{
	is0degree,		//default state, able to jump
	gotoOtherSide,	//when ninja cross the Y axis coming from 0degree to 180degree
	gotoNormal,		//when ninja cross the Y axis coming back to 0degree
	normal,			//default state, able to jump from 0 to 180
	notbutton,		//state when ninja is going back to normal, cannot press button anymore
	isdeadtruth,	//ninja cannot rotate, rotate owner is dead truth
    isBoss09Flower
}

/// <summary>
/// The int value of each name is used directly as a sprite frame for heads, skill logos and
/// weapons, and as the index into picTrailRender. CheckUnlockNinjaNum casts 0..NinjaKind-1 back to
/// this enum, so the order and count of members must match those assets.
/// </summary>
public enum NinjaName
{ 
    XiaoHei = 0,
    AJMD,	//athene
	TieJia,
	XiaoShimei,	//zero day
	monkey,
	Sigui,
	Baifa,		//white hair
	Heibai,
    Nr_DWMS,
    Nr_FTE,
    Nr_XZSK,
    Vs_CZGX, //vs grey jacket
    Vs_CYLM, //vs wing helmet
    M_GJ, //golden jiang
    M_SL, //green spear
    M_BS, //bulletproof shield
}

/// <summary>
/// Pose variants for a dead ninja's body; the comments on members name the death type that uses
/// them.
/// </summary>
public enum NinjaDropState
{ 
    normal,
	bodyOnGround,	//bomb death
    bodyGoDown,      //con death
	headLow,
    headLowOnGround,
    headHigh,
    headHighOnGround,
    girlOnGround,
}

/// <summary>
/// Stages of a line, from normal through warning and chasing to lying on the ground.
/// </summary>
public enum LineState
{
	normal,
	warning,
	chasingNinja,
    fallOnGround,
}

/// <summary>
/// Only two states: alive or dead.
/// </summary>
public enum BambooState
{
	normal,
	die
}
#endregion

public partial class CSNinja : MonoBehaviour {

    #region Foundation Function

    /// <summary>
    /// Sets every per-run score component, coin counter, bonus percentage, timer and jump counter
    /// to zero, so a new run never inherits totals from the last one.
    /// </summary>
    void InitScoreAndCoin()
    {
        Score_Before = 0;
        Score_Base = 0;
        Score_LevelAdd = 0;
        Score_Character = 0;
        Score_Weapon = 0;
        Score_Other = 0;

        CoinNum = 0;
        CoinTotal = 0;
        Add_Level = 0;
        Add_Character = 0;
        Add_Weapon = 0;
        Add_Other = 0;
        Add_Coin = 0;

        gameTime = 0.0f;

        PauseCount = 0;
        PauseTime = 0f;

        KillEnemy = 0;
        KillEnemyScore = 0;
        Obstacle = 0;
        ObstacleScore = 0;
        CoinScore = 0;
        CoinCount = 0;
        CoinTotalNum = 0;
        TotalFlyTime = 0f;
        TotalJumpCount = 0;
        TotalRollDownCount = 0;
        jumpCount.Value = 0;
        
        flHaveAutoCoinTime = 0f;
        flDistance = 0f;
        jumpCount.Value = 0;
        flUnattackTime = 0f;
        haveZhenYuanTime = 0f;
        flHaveBoostTime = 0f;
        flHaveAutoCoinTime = 0f;
        flHaveProtectTime = 0f;
        fSpecialKillRate = 0f;
        iThunderNum = 0;
    }

    /// <summary>
    /// Prepares the HUD at the start of a run: it clears the distance and score text, loads the
    /// ninja's data into the HUD, and sets the pause button and the on-screen movement buttons for
    /// the current operation mode.
    /// </summary>
    void ActiveGameUI()
    {
        flDistance = 0;
        STScore.Text = "";
        ShowSkillLogoAndScore();
        csSkillUp.SetBladeToNor(true);
        NinjaDataInGame();
        // The pause button is hidden by scaling it to zero, not by deactivating it, so it stays
        // active and keeps its place.
        if(isFirstPlayGame)
            csBtnManager.Btn_pause.transform.localScale = Vector3.zero;
        else
            csBtnManager.Btn_pause.transform.localScale = Vector3.one;

        // Operation mode 0 uses the on-screen left/right buttons; every other mode hides them.
        if(PublicHolder.Instance.GlobalData.iOperationMode == 0)
        {
            ShowMovtionBtns();
            // Cancelling first means that calling this method more than once leaves only one
            // pending fade, 10 seconds after the latest call.
            CancelInvoke("ActiveMovtionBtns");
            Invoke("ActiveMovtionBtns", 10);
        }else{
            HideMovtionBtns();
        }

        // Must run after NinjaDataInGame: that method sets PSSkillLogo from the sword, and this
        // call overwrites the logo and weapon frame when a special weapon index is set.
        CheckWeponAndSkill();
        if (theBroadCast != null)
            theBroadCast.SetActive(false);
    }

    /// <summary>
    /// In the tutorial, the buttons stay hidden while a tutorial is running, unless the selected
    /// TP's name contains "考试"; outside the tutorial they are always shown.
    /// </summary>
    void ShowMovtionBtns()
    {
        bool showBtns = true;
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
        {
            if(PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial() && !SelectedTP.Name.Contains("考试"))
            {
                showBtns = false;
            }
        }

        if (showBtns)
        {
            EnlargeMovtionBtns();
        }else{
            HideMovtionBtns();
        }
        // Both buttons return to opaque mid-grey here, so the later alpha fade in
        // ActiveMovtionBtns starts from full opacity on every run.
        ObjPressLeft.renderer.material.color = new Color(0.5f,0.5f,0.5f,1);
        ObjPressRight.renderer.material.color = new Color(0.5f,0.5f,0.5f,1);
    }

    /// <summary>
    /// Activates both buttons and restores their full size; HideMovtionBtns only scales them to
    /// zero, so both steps are needed.
    /// </summary>
    public void EnlargeMovtionBtns()
    {
        ObjPressLeft.gameObject.SetActive(true);
        ObjPressRight.gameObject.SetActive(true);
        ObjPressLeft.transform.localScale = Vector3.one;
        ObjPressRight.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Stops all tweens on the buttons first; otherwise a running scale or colour tween could
    /// change them again after they are set to zero scale.
    /// </summary>
    public void HideMovtionBtns()
    {
        iTween.Stop(ObjPressLeft);
        iTween.Stop(ObjPressRight);
        ObjPressLeft.transform.localScale = Vector3.zero;
        ObjPressRight.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Runs by Invoke 10 seconds after ActiveGameUI. Outside the tutorial, or during a title exam,
    /// it fades both buttons to half alpha over 10 seconds.
    /// </summary>
    void ActiveMovtionBtns()
    {
        iTween.Stop(ObjPressLeft);
        iTween.Stop(ObjPressRight);
        if (PublicHolder.Instance.GlobalData.theGameMode != GameMode.Tutorial || PublicHolder.Instance.GlobalData.isTitleExam)
        {
            iTween.ColorTo(ObjPressLeft, iTween.Hash("a", 0.5f, "time", 10));
            iTween.ColorTo(ObjPressRight, iTween.Hash("a", 0.5f, "time", 10));
        }
    }

    /// <summary>
    /// Gives pressed feedback by shrinking the left button to 0.7 in 0.1 s, ignoring time scale so
    /// it still animates while the game is paused or slowed. It releases the right button, so at
    /// most one button looks pressed.
    /// </summary>
    void ActiveLeftBtn()
    {
        if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
        {
            // Only the ScaleTo tween is stopped, so a running colour fade goes on.
            iTween.Stop(ObjPressLeft, "ScaleTo");
            iTween.ScaleTo(ObjPressLeft, iTween.Hash("scale", Vector3.one * 0.7f, "time", 0.1f, "ignoretimescale", true, "easetype", iTween.EaseType.spring));
            DeactiveRightBtn();
        }
    }

    /// <summary>
    /// Springs the left button back to full size; it does nothing in other operation modes,
    /// matching ActiveLeftBtn.
    /// </summary>
    void DeactiveLeftBtn()
    {
        if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
        {
            iTween.Stop(ObjPressLeft, "ScaleTo");
            iTween.ScaleTo(ObjPressLeft, iTween.Hash("scale", Vector3.one, "time", 0.1f, "ignoretimescale", true, "easetype", iTween.EaseType.spring));
        }
    }

    /// <summary>
    /// Mirror of ActiveLeftBtn: presses the right button and releases the left one.
    /// </summary>
    void ActiveRightBtn()
    {
        if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
        {
            iTween.Stop(ObjPressRight, "ScaleTo");
            iTween.ScaleTo(ObjPressRight, iTween.Hash("scale", Vector3.one * 0.7f, "time", 0.1f, "ignoretimescale", true, "easetype", iTween.EaseType.spring));
            DeactiveLeftBtn();
        }
    }

    /// <summary>
    /// Mirror of DeactiveLeftBtn for the right button.
    /// </summary>
    void DeactiveRightBtn()
    {
        if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
        {
            iTween.Stop(ObjPressRight, "ScaleTo");
            iTween.ScaleTo(ObjPressRight, iTween.Hash("scale", Vector3.one, "time", 0.1f, "ignoretimescale", true, "easetype", iTween.EaseType.spring));
        }
    }

    /// <summary>
    /// Fills the HUD from the ninja in use: energy level, chase level, skill logo by sword, base
    /// skill data, the status panel and the head icon.
    /// </summary>
    void NinjaDataInGame()
    {
        CheckEnergyLv();			//HANDLE ENERGY LEVEL
        CheckChaseLv(false); 		// CHECK CHASE LEVEL
        // The sword enum's int is used as the logo frame; CheckWeponAndSkill may replace it later
        // with frames 4, 5 or 8.
        PSSkillLogo.DoAnim((int)PublicHolder.Instance.GlobalData.ninjaInUse.SwordName);		//ENABLE SKILL LOGO
        //HANDLE BASE SKILL/SECONDARY WEAPON
        CheckSkillBaseData(); // CHECK FOR BASE SKILL DATA WHICH SWORD CAN HAVE
        //HANDLE CHARACTER SKILL
        ShowCharacterStatus();		//HANDLE SHOW CHARACTER STATUS
        ShowNinjaHead((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);		//HANDLE SHOW NINJA HEAD
    }
    
    /// <summary>
    /// Overrides the sword model and skill logo when a special weapon index is set. Index 0 returns
    /// early and keeps the sword's own frames; 1, 2 and 3 map to frames 4, 5 and 8; any other value
    /// changes nothing.
    /// </summary>
    public void CheckWeponAndSkill()
    {
        if (PublicHolder.Instance.GlobalData.iWeaponIndex == 0) return;
        switch (PublicHolder.Instance.GlobalData.iWeaponIndex)
        {
            case 1:
                    PSWeapon.DoAnim(4);		//CHANGE SWORD MODEL.
                    PSSkillLogo.DoAnim(4);
                    break;
            case 2:
                    PSWeapon.DoAnim(5);		//CHANGE SWORD MODEL.
                    PSSkillLogo.DoAnim(5);
                    break;				
            case 3:
                    PSWeapon.DoAnim(8);		//CHANGE SWORD MODEL.
                    PSSkillLogo.DoAnim(8);
                    // CallFireRain sees iWeaponIndex == 3 and turns the fire rain on.
                    CallFireRain();
                    break;			
        }
    }

    /// <summary>
    /// Builds two lists. listOfContinueNinja holds up to five indices into ListAllFriend of friends
    /// who can be used for a continue, never the player's own id. listOfOurCharacter holds every
    /// unlocked ninja except the one in use. Both lists are cleared first, so each call rebuilds
    /// them.
    /// </summary>
    void CheckUnlockNinjaNum()
    {
        iContinueNum = 0;
        listOfContinueNinja.Clear();
        listOfOurCharacter.Clear();

        List<int> tempAllContinueCan = new List<int>();
        for (int i = 0; i < PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count;i++ )
        {
            if(PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i].isCanBeUseForContinue && PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i].id != PublicHolder.Instance.GlobalData.myId)
            {
                tempAllContinueCan.Add(i);
            }
        }

        // With five or fewer candidates, all are taken in list order. Example: 3 candidates are
        // all added, and if GlobalData.ListOfContinueNinja has fewer than 5 - 3 = 2 entries, more
        // are requested from the server. With exactly 5, the bound is 0, so no request is made.
        if(tempAllContinueCan.Count <= 5)
        {
            for (int i = 0; i < tempAllContinueCan.Count; i++)
            {
                listOfContinueNinja.Add(tempAllContinueCan[i]);
            }

            if(PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count < (5-tempAllContinueCan.Count))
            {
                PublicHolder.Instance.GlobalData.GetContinueNinjaFromServer();
            }
        }else{
            // With more than five candidates, five are drawn at random. Each drawn index is
            // removed from the pool, so no friend is picked twice and the loop always ends after
            // five draws.
            while (listOfContinueNinja.Count < 5)
            {
                int idx = UnityEngine.Random.Range(0, tempAllContinueCan.Count);

                listOfContinueNinja.Add(tempAllContinueCan[idx]);
                tempAllContinueCan.RemoveAt(idx);
            }
        }

        // Only for the Yixin channel: for picked friends of SnType 1 or 2 who appear in
        // InGameFriends and whose icon is not fetched yet, a 64 by 64 profile icon fetch is
        // started.
        if (PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin)
        {
            for (int i = 0; i < listOfContinueNinja.Count; i++)
            {
                CSGlobalData.FriendProperty friendInfo = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[listOfContinueNinja[i]];
                if (friendInfo.SnType == 1 || friendInfo.SnType == 2)
                {
                    string id = friendInfo.SnID;
                    if (PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey(id)
                        && PublishChannelHandler.Singleton.InGameFriends[id].IsGetIcon == false)
                    {
                        PublishChannelHandler.Singleton.StartRetriveGuyProfileIcon(PublishChannelHandler.Singleton.InGameFriends[friendInfo.SnID], 64, 64);
                    }
                }
            }
        }

        // The shared ninjaHandler is pointed at ninja i before its IsLocked and NinjaName are
        // read, so it is left holding the last ninja kind when the loop ends.
        for (int i = 0; i < PublicHolder.Instance.GlobalData.NinjaKind; i++)
        {
            PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja((NinjaName)i);
            if (!PublicHolder.Instance.GlobalData.ninjaHandler.IsLocked && PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName != PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName)
            {
                listOfOurCharacter.Add(i);
            }
        }
    }

    /// <summary>
    /// Stores the base skill of the weapon in use and sets the bonus hint: it is shown at title 赤忍
    /// or higher, a comparison that follows the TitleType enum's order.
    /// </summary>
    void CheckSkillBaseData()
    {
        PublicHolder.Instance.GlobalData.intBaseSkill = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeponBaseSkill();
        if (PublicHolder.Instance.GlobalData.Title.Title >= TitleType.赤忍)
            PSBonusHint.transform.localScale = Vector3.one;
        else
            PSBonusHint.transform.localScale = Vector3.zero;


        // For AJMD only, the in-game coin counter moves to x = -12 to make room for the coin hint,
        // which is shown; for every other ninja the counter goes back to x = 0 and the hint is
        // hidden.
        if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.AJMD)
        {
            TrCoinInGame.localPosition = new Vector3(-12, TrCoinInGame.localPosition.y, TrCoinInGame.localPosition.z);
            PSCoinHint.transform.localScale = Vector3.one;
        }else{
            TrCoinInGame.localPosition = new Vector3(0, TrCoinInGame.localPosition.y, TrCoinInGame.localPosition.z);
            PSCoinHint.transform.localScale = Vector3.zero;
        }

        CallFireRain();
    }

    /// <summary>
    /// Fire rain is on when the sword is MoYanDao or the special weapon index is 3, and off
    /// otherwise, so calling it again always matches the current setup.
    /// </summary>
    void CallFireRain()
    {
        if (PublicHolder.Instance.GlobalData.ninjaInUse.SwordName == SwordName.MoYanDao || PublicHolder.Instance.GlobalData.iWeaponIndex == 3)
        {
            TrFireRain.gameObject.SetActive(true);
        }else{
            TrFireRain.gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// To reset it back to some state
    /// </summary>
    void CancelNinjaAction()
    {
        // Clears only movement and rotation flags and hides the cloud; rush, dragon, line and
        // skill flags are left for SetBoolToFalse and DisableNinjaSkill.
        isDown = false;
    	isFly = false;
        HideCloud();
        isJump = false;
        is0Degree = false;
        is180Degree = false;
        isSkyToOtherSide = false;
    	isSkyToNormal = false;
    	isRotate = false;
        jumpCount.Value = 0;
    }

    // disable all the skill, return back to normal state
    public void DisableNinjaSkill()
    {
        //Extension Skill
        isSkillTrigger = false;
        // Clears every boost flag, so no part of a boost stays half active after the skill ends.
        isOnBoosting = false;
        isWaitBoosting = false;
        isToBoostPlace = false;
        isBoosting = false;
        isBoostWillEnd = false;
        // The trail particle object is destroyed, not hidden, so a later boost must create it
        // again.
        if(ParLine != null)
            Destroy(ParLine.gameObject);

        ObjCameraShadow.SetActive(false);
        // Each shadow is told to stop following the ninja; every entry of theShadow must carry a
        // CSNinjaShadowBehaviour, or GetComponent returns null here.
        for (int i = 0; i < theShadow.Length; i++)
        {
            theShadow[i].GetComponent<CSNinjaShadowBehaviour>().ShadowNotFollow();
        }
        if (FireBuff != null)
            Destroy(FireBuff);
        isProShieldWarning = false;
        isProtectShield = false;
        // Along with the shield flags, the collider radius goes back to 5.
        NinjaColider.radius = 5;
        if (theProShield != null)
        { 
            Destroy(theProShield);
        }
        isHaveZhenYuan = false;
        if (theZhenYuan != null)
        {
            Destroy(theZhenYuan);
        }
        isCoinFollowWarning = false;
        // The global auto-collect flag is cleared as well as the local coin-follow object, since
        // other code reads the global copy.
        PublicHolder.Instance.GlobalData.isAutoGetCoin = false;
        if (theCoinFollow != null)
        {
            Destroy(theCoinFollow);
        }
        // Fire rain is hidden unconditionally; CallFireRain turns it back on the next time
        // CheckSkillBaseData or CheckWeponAndSkill runs.
        TrFireRain.gameObject.SetActive(false);

        PublicHolder.Instance.GlobalData.isHaveRoll = false;
        PSToiletPaper.transform.localScale = Vector3.zero;
        
        if (theDragon != null)
            Destroy(theDragon);
        if (theDragon2 != null)
            Destroy(theDragon2);

        if (theTianLun != null)
            Destroy(theTianLun);

        // The white-hair attack is not destroyed directly; its own DestroyAll cleans up whatever
        // it spawned.
        if (TheBaiFaAttack != null)
            TheBaiFaAttack.GetComponent<CSBaiFaAttack>().DestroyAll();
    }

    /// <summary>
    /// When continue after dead, set back all booleans false before new continue happens
    /// </summary>
    public void SetBoolToFalse()
    {
        // Every action, rush, scene, dragon, line and continue flag goes back to false, so the
        // continued run starts from a neutral state.
        isDisableNinjaAction = false;

        isOpenRush = false;
        isRushPrepare = false;
        isRushForward = false;
        isRushBackward = false;
        isRushing = false;
        isRushEnding = false;
        isRushInputCtl = false;

        isScreenAction = false;
    	isJump = false;
    	isDown = false;
    	isFly = false;
        isToLineDown = false;
        is0Degree = false;
        isSkyToOtherSide = false;
        isSkyToNormal = false;
        isBambooDie = false;
        isBladeDie = false;
        is180Degree = false;
        isRotate = false;
        isShowNinja = false;
        isChangingBG = false;
        isDragonNinjaDown = false;
        isDragonToNinja = false;
        isDragonBGMoveDown = false;
        isDragonNinjaToPos1 = false;
        isDragonNinjaToPos2 = false;
        isShowOnNewScene = false;
        isDragonOut = false;
        isSceneJump = false;
        isSceneDown = false;
        isScenePlace = false;
        isDying = false;

        // isUnattackable is a wrapper and is cleared through its Value property, like jumpCount.
        isUnattackable.Value = false;

        isThundering = false;
        isiPhone20 = false;

        isLineStateChasing = false;
        isLineReachNinjaFoot = false;
        isLineToNotSeenPos = false;
        isLineFallOver = false;
        isContinuePause = false;
        isContinueForCoin = false;
        isHaoJiaoAnim = false;
    }

    void DisableTheBlack()
    {
        // Hides the black overlay by deactivating its GameObject.
        theBlack.gameObject.SetActive(false);
    }

    //Skill count gathered per coin
    public void CoinSupplySkill(int coinValue)
    {
        // In the tutorial, each pickup counts as exactly one coin whatever its value, and the
        // tutorial hint's coin display is refreshed.
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
        {
            CoinNum++;
            CoinTotal++;
            csTutorialHint.UpdateCurruntCoin();
        }else if (isChangingBG)
        {
            // While the background changes, a coin gives 5% of its value instead of the usual 15%.
            // CoinTotal is also raised by Add_Coin percent. Example: coinValue 10 and Add_Coin 20
            // give CoinNum +1.5 and CoinTotal +1.8 normally, or +0.5 and +0.6 during a change.
            CoinNum += coinValue * 0.05f;
            CoinTotal += coinValue * 0.05f * (1 + Add_Coin * 0.01f);
        } else{
            CoinNum += coinValue * 0.15f;
            CoinTotal += coinValue * 0.15f * (1 + Add_Coin * 0.01f);
        }

        // Score is 30 per unit of coin value in every mode, e.g. value 10 adds 300, and it is
        // counted before the skill check below.
        AddScoreBase(coinValue * 30);
        CoinScore += coinValue * 30;
        // With skill collection paused, the coin still scores but gives no skill charge.
        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill) return;
        // Skill charge is 10 scaled by the energy bonus: flEnergyAdd 0.5 gives 15 per coin.
        csSkillUp.UpgradeSkill(10f * (1 + flEnergyAdd));
        if (PublicHolder.Instance.GlobalData.isSkillReady)
        {
            // The hand hint plays only if it is not already playing, so later coins do not restart
            // it.
            if (!PSHintInHand.animation.isPlaying)
            {
                PSHintInHand.animation.Play();
            }
        }

    }

    public void EnlargeTrailRender()
    {
        // Widens the selected trail to 18 at its start and 100 at its end.
        theSelectedTrailRender.GetComponent<TrailRenderer>().startWidth = 18f;
        theSelectedTrailRender.GetComponent<TrailRenderer>().endWidth = 100f;
    }

    // to return when the ninja is died
    public void NinjaAtMenu()
    {
        // Tears down the run scene and loads menu background 11 in battle mode, 10 otherwise.
        DestroyScene();

        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle)
            InitGameBG(11);
        else
            InitGameBG(10);

        // Sets the global shader grey factor back to 1.
        Shader.SetGlobalFloat("_NotColor_GreyFactor", 1);
        CSAudioControl.singleAudio.PlayMenuMusic();
        CSAudioControl.singleAudio.StopBGMusic(true);
        NinjaAnim.animation.Stop();
        NinjaAnim.animation.Play("stand");
        // The trail renderer is turned back on 0.1 s later by name, through Invoke.
        Invoke("EnableTrailRender", 0.1f);

        PublicHolder.Instance.GlobalData.isUICameraMove = true;
        // The ninja is parented to the main camera and placed at the menu pose: local position
        // (-95, 40, 200), no rotation, scale 0.3.
        myTrans.parent = Camera.mainCamera.transform;

        myTrans.transform.localPosition = new Vector3(-95, 40, 200);
        myTrans.transform.localEulerAngles = Vector3.zero;
        myTrans.localScale = Vector3.one * 0.3f;

        UpdateOpenItemView();
        UpdateCoinNum();
        UpdateJadeNum();
        
        // ninjaInUse is reloaded from iPreContinueNinja, and iDragonIndex is set to its
        // DragonName's int minus one.
        PublicHolder.Instance.GlobalData.ninjaInUse.HandleNinja((NinjaName)iPreContinueNinja);
        iDragonIndex = (int)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName - 1;

        if (csTutorialHint != null)
        {
            Destroy(csTutorialHint.gameObject);
        }

        ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true, false);		//ninja change
        PlayNinjaHeadAnim(0, 0.5f);
        // If the tutorial changed the operation mode, mode 1 is restored here and the flag is
        // cleared so this happens once.
        if (isChangeOperationModeWhenTutorial)
        {
            PublicHolder.Instance.GlobalData.iOperationMode = 1;
            isChangeOperationModeWhenTutorial = false;
        }

        // Only after the first game: the flag is cleared, the loading pop-up chain starts, and the
        // BaseSkill and BatTeaching tutorials are checked.
        if (isFirstPlayGame)
        {
            isFirstPlayGame = false;
            ShowLoadingPopUp();
            PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.BaseSkill);
            PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.BatTeaching);
        }
        if (theBroadCast != null)
            theBroadCast.SetActive(true);

        CheckIfNewDayPopUp();
    }

    public void CheckIfNewDayPopUp()
    {
        // Runs only when an update is flagged. Removing the handler before adding it keeps exactly
        // one subscription when this is called repeatedly, and the flag is cleared before the
        // read, so a second call does not start another read.
        if (PublicHolder.Instance.GlobalData.isUpdateMessage)
        {
            PublicHolder.Instance.GlobalData.MsgReadyEvent -= NewDayPopUp;
            PublicHolder.Instance.GlobalData.MsgReadyEvent += NewDayPopUp;
            PublicHolder.Instance.GlobalData.isUpdateMessage = false;
            PublicHolder.Instance.GlobalData.ReadMessageFromServer(false);
        }
    }

    void NewDayPopUp()
    {
        // The handler unsubscribes itself, so it runs at most once per CheckIfNewDayPopUp request.
        PublicHolder.Instance.GlobalData.MsgReadyEvent -= NewDayPopUp;
        // The reset below runs only when IsNeedInitAgain is set, and clearing the flag stops it
        // from running twice.
        if (!PublicHolder.Instance.GlobalData.IsNeedInitAgain)
            return;
        PublicHolder.Instance.GlobalData.IsNeedInitAgain = false;
        
        // Buttons are disabled for 2 s while the daily values are reset.
        csBtnManager.DisableBtn(2f);
        PublicHolder.Instance.GlobalData.isFirstChangeCoin1 = true;
        PublicHolder.Instance.GlobalData.isFirstChangeCoin2 = true;
        PublicHolder.Instance.GlobalData.isMonthlyCard = true;
        csBtnManager.STMonthlyCard.HintBadgeNum = 1;
        PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer = true;
        PublicHolder.Instance.GlobalData.isGetDragonFeedInfo = false;
        PublicHolder.Instance.GlobalData.Tutorial.IsTitleMissionInit = false;
        PublicHolder.Instance.GlobalData.BuyOpenItemIndex = 0;
        // Setting LoadingNewPopUp to 0 makes the next NewLoadingPopUp call start its chain from
        // the daily reward step.
        LoadingNewPopUp = 0;
        PublicHolder.Instance.GlobalData.TotalHammerAdd = 10;
        PublicHolder.Instance.GlobalData.GetFeatherNum = 5;
        PublicHolder.Instance.GlobalData.IsNewSystemLoading = true;
        PublicHolder.Instance.GlobalData.UpdateNewSystemLoading();
    }

    /// <summary>
    /// Steps through the new-day pop-ups using LoadingNewPopUp: 0 is the daily reward, 1 the rank
    /// rewards, 2 a rank competition refresh that never counts as a pop-up, and any later value
    /// reads the system activity. A step that shows nothing advances at once by recursion; a step
    /// that shows something ends the call. Example: with no daily or rank reward, one call runs
    /// steps 0, 1, 2 and the default, leaving the counter at 4.
    /// </summary>
    public void NewLoadingPopUp()
    {
        bool GoPopUp = false;

        switch (LoadingNewPopUp)
        {
            case 0:
                if (PublicHolder.Instance.GlobalData.DailyRewardSingleton.HasDailyReward)
                {
                    GoPopUp = true;
                    Instantiate(Obj7DaysReward);
                }
                break;
            case 1:
                if (PublicHolder.Instance.GlobalData.isShowRankRewardWithBoard)
                {
                    GoPopUp = true;
                    ShowRankRewardBoard(true);
                }
                if (PublicHolder.Instance.GlobalData.isShowRankRewardWithoutBoard)
                {
                    GoPopUp = true;
                    ShowRankRewardBoard(false);
                }
                break;
            case 2:
                UpdateRankCompetition();
                break;
            default:
                PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.Loading, 1);
                // The default step always sets GoPopUp, only to stop the recursion, so every later
                // call runs this step again.
                GoPopUp = true;
                break;
        }

        LoadingNewPopUp++;
        if (!GoPopUp)
            NewLoadingPopUp();
    }

    /// <summary>
    /// Same stepping scheme for the first-play chain, driven by bPopUpIdx: name entry, daily
    /// reward, online notice, rank rewards, rating request, then the final refresh. Recursion depth
    /// is at most six calls.
    /// </summary>
    public void ShowLoadingPopUp()
    {
        bool GoPopUp = false;

        switch (bPopUpIdx)
        {
            case 0:
                // The naming pop-up appears when the nickname is null or empty.
                if (string.IsNullOrEmpty(PublicHolder.Instance.GlobalData.myNickName))
                {
                    GoPopUp = true;
                    Instantiate(ObjNameNinja);
                }
                break;
            case 1:
                if (PublicHolder.Instance.GlobalData.DailyRewardSingleton.HasDailyReward)
                {
                    GoPopUp = true;
                    Instantiate(Obj7DaysReward);
                }
                break;
            case 2:
                // The notice needs both the online flag and a non-empty address at index 0.
                if (PublicHolder.Instance.GlobalData.NoticeSystem.HasOnlineNotice && !string.IsNullOrEmpty(PublicHolder.Instance.GlobalData.NoticeSystem.GetCurrentOnlineNoticeAddress(0)))
                {
                    GoPopUp = true;
                    Instantiate(ObjOnlineNotice);
                }
                break;
            case 3:
                // Both rank flags are checked on their own, so both boards can be shown in the
                // same step.
                if (PublicHolder.Instance.GlobalData.isShowRankRewardWithBoard)
                {
                    GoPopUp = true;
                    ShowRankRewardBoard(true);
                }
                if (PublicHolder.Instance.GlobalData.isShowRankRewardWithoutBoard)
                {
                    GoPopUp = true;
                    ShowRankRewardBoard(false);
                }
                break;
            // Step 4 does not wait: a player who has not rated the game (server or device) is asked to, and the chain goes on.
            case 4:
                PublicHolder.Instance.GlobalData.RefreshAddFriendReward();
                if (!PublicHolder.Instance.GlobalData.isRatingApp && PlayerPrefs.GetString("IsRatingAppStore") != "1")
                    Instantiate(ObjGoToAppStore);
                break;
            // The last step refreshes message and rank counts and reads the system activity;
            // GoPopUp is set only to end the recursion.
            default:
                UpdateMsgNum();
                UpdateRankCompetition();
                GoPopUp = true;
                PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.Loading, 1);
                break;
        }
        bPopUpIdx++;
        if (!GoPopUp)
            ShowLoadingPopUp();
    }

    //menu1
    public void UpdateMenu1View()
    {
        // The shared handlers are pointed at the ninja and sword in use before their level and
        // name are read for the labels.
        PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);
        PublicHolder.Instance.GlobalData.swordHandler.HandleSword(PublicHolder.Instance.GlobalData.ninjaInUse.SwordName);
        STNinjaLv.Text = PublicHolder.Instance.GlobalData.ninjaHandler.NinjaLevel.ToString();
        STWepLv.Text = PublicHolder.Instance.GlobalData.swordHandler.Level.ToString();
        PSMuNinjaHead.DoAnim((int)PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName);
        PSMuNinjaWeapon.DoAnim((int)PublicHolder.Instance.GlobalData.ninjaHandler.SwordName);
        PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(PublicHolder.Instance.GlobalData.ninjaInUse.DragonName);
        // The dragon frame comes from iDragonIndex, not from the dragon handler loaded on the line
        // above.
        PSMuDragon.DoAnim(iDragonIndex);
        PSWeapon.DoAnim((int)PublicHolder.Instance.GlobalData.ninjaHandler.SwordName);
        // The trail texture is picked by the NinjaName int, so picTrailRender needs an entry for
        // every ninja.
        theSelectedTrailRender.renderer.material.mainTexture = picTrailRender[(int)PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName];
        UpdateCoinNum();
        UpdateJadeNum();

        // The second menu is refreshed only while its panel is active in the hierarchy.
        if (csBtnManager.TrAllMenu2Up.gameObject.activeInHierarchy)
        {
            UpdateMenu2View();
        }
    }

    public void UpdateMenu2View()
    {
        // Fan club index 1 adds 5% score, 2 adds 10%, and 3 adds 20% kill rate; any other value
        // adds nothing.
        int iExtraAdd = 0;
        int iExtraKillRate = 0;
        if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 1)
            iExtraAdd = 5;
        if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 2)
            iExtraAdd = 10;
        if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 3)
            iExtraKillRate += 20;

        PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);
        PublicHolder.Instance.GlobalData.swordHandler.HandleSword(PublicHolder.Instance.GlobalData.ninjaInUse.SwordName);
        // Score bonus is ninja level + title + sword + fan club. Example: 12 + 3 + 5 + 10 shows
        // "+30%".
        STNinjaScoreAdd.Text = "+" + (PublicHolder.Instance.GlobalData.ninjaHandler.GetLevelScoreAdd() + PublicHolder.Instance.GlobalData.Title.GetLevelAdd() + PublicHolder.Instance.GlobalData.swordHandler.GetScoreAdd() + iExtraAdd).ToString() + "%";
        // The coin bonus counts only ninja level and title; sword and fan club bonuses do not
        // apply.
        STNinjaGoldAdd.Text = "+" + (PublicHolder.Instance.GlobalData.ninjaHandler.GetLevelCoinAdd() + PublicHolder.Instance.GlobalData.Title.GetLevelAdd()) + "%";
        // The sword's kill rate is cut to an int before the fan club bonus is added.
        STWepKillRate.Text = "+" + ((int)PublicHolder.Instance.GlobalData.swordHandler.GetSpeicalKillRate() + iExtraKillRate) + "%";
    }

    public void UpdateCoinNum()
    {
        // The label updates 0.1 s later and reads the bank balance at that moment; each call
        // queues its own Invoke.
        Invoke("RealUpdateCoinNum", 0.1f);
    }

    void RealUpdateCoinNum()
    {
        STCoin.Text = PublicHolder.Instance.GlobalData.Bank.Coins.ToString();
    }

    public void UpdateJadeNum()
    {
        // Same delayed update as UpdateCoinNum, for jades.
        Invoke("RealUpdateJadeNum", 0.1f);
    }

    void RealUpdateJadeNum()
    {
        STJade.Text = PublicHolder.Instance.GlobalData.Bank.Jades.ToString();
    }

    void CoinBonusReward(uint ibonus)
    {
        // Bonuses during a background change are dropped entirely: no score, label or sound.
        if (isChangingBG) return;
        // At title 赤忍 or higher the bonus triples, e.g. 100 becomes 300, before it is added to
        // score and shown.
        if (PublicHolder.Instance.GlobalData.Title.Title >= TitleType.赤忍)
            ibonus = ibonus * 3;
        AddScoreBase(ibonus);

        CoinScore += (int)ibonus;
        STCoinBonusValue.Text = "+" + ibonus.ToString();
        if (TrCoinBonus == null)
        {
            print(" trcoin bonus not suppose to be null");
        }else{
            // Stopping first lets a new bonus restart the sequence: slide out to x 150 in 0.1 s,
            // back to 0 over 0.3 s, then out again 1.5 s later.
            iTween.Stop(TrCoinBonus.gameObject);
            iTween.MoveTo(TrCoinBonus.gameObject, iTween.Hash("x", 150, "time", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
            iTween.MoveTo(TrCoinBonus.gameObject, iTween.Hash("x", 0, "time", 0.3f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
            iTween.MoveTo(TrCoinBonus.gameObject, iTween.Hash("x", 150, "time", 0.5f, "delay", 1.5f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
        }

        CSAudioControl.singleAudio.PlayAu_Bonus();
    }

    public void PlayRunAnim()
    {
        // AJMD, XiaoShimei and Baifa have their own run clips; every other ninja uses "run". The
        // speed is 1 + flmoveRate * 0.2, e.g. flmoveRate 2.5 gives 1.5.
        switch (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName)
        {
            case NinjaName.AJMD:
                NinjaAnim.animation.Play("run-ji");
                NinjaAnim["run-ji"].speed = 1 + PublicHolder.Instance.GlobalData.flmoveRate * 0.2f; 
                break;
            case NinjaName.XiaoShimei:
                NinjaAnim.animation.Play("run-girl");
                NinjaAnim["run-girl"].speed = 1 + PublicHolder.Instance.GlobalData.flmoveRate * 0.2f; 
                break;
            case NinjaName.Baifa:
                NinjaAnim.animation.Play("run-white");
                NinjaAnim["run-white"].speed = 1 + PublicHolder.Instance.GlobalData.flmoveRate * 0.2f; 
                break;
            default:
                NinjaAnim.animation.Play("run");
                NinjaAnim["run"].speed = 1 + PublicHolder.Instance.GlobalData.flmoveRate * 0.2f; 
                break;
        }
    }

    /// <summary>
    /// Puts the ninja back in the standing menu pose at the same local position and scale used by
    /// NinjaAtMenu, but does not reparent it.
    /// </summary>
    public void PlayAtMenuAnim()
    {
        NinjaAnim.animation.Stop();
        NinjaAnim.animation.Play("stand");
        transform.localScale = Vector3.one * 0.3f;
        myTrans.transform.localPosition = new Vector3(-95, 40, 200);
        HideCloud();
    }

    void ShowCharacterStatus()
    {
        // Makes the character status panel visible in the HUD.
        TrCharacterData.gameObject.SetActive(true);
    }
}
