/*
 * Runs the end-of-run results sequence and the setup for the next run of the ninja. The results
 * side is a chain of timed calls: ShowPerformAnim, then LateShowPerformAnim for the grade, then
 * CheckIfNewRecore, then for a new best PlayBestScoreAnim and CheckIfPassFriend, ending in
 * ShowBackMenuBtn. A separate loop, CheckListOpenBtnsCount and OpenBtnsToScore, cashes in leftover
 * open buttons before the board is shown. The setup side goes PlayTheGame, InitialGameData,
 * InitScene and then a delayed ReStartGame. Several counters are held XORed with a key in
 * GlobalData, so they must be read and written through their properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;
using System.Security.Cryptography;
using AssemblyCSharp;
using System.Linq;

public partial class CSNinja : MonoBehaviour
{
    #region "Properties"
    /// <summary>
    /// The backing field holds the count XORed with myintSecretor, and the getter XORs it back.
    /// Code that reads or writes mCoinCount directly gets or stores the encoded value, not the real
    /// count.
    /// </summary>
    public int CoinCount
    {
        get { return mCoinCount ^ PublicHolder.Instance.GlobalData.myintSecretor; }
        set { mCoinCount = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
    }
    /// <summary>
    /// Stored the same way as CoinCount: the field is the value XORed with the shared integer key.
    /// </summary>
    public int CoinTotalNum
    {
        get { return mCoinTotalNum ^ PublicHolder.Instance.GlobalData.myintSecretor; }
        set { mCoinTotalNum = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
    }
    /// <summary>
    /// Encoded with the shared integer key like the coin counters, so use this property and not
    /// mTotalJumpCount.
    /// </summary>
    int TotalJumpCount
    {
        get { return mTotalJumpCount ^ PublicHolder.Instance.GlobalData.myintSecretor; }
        set { mTotalJumpCount = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
    }
    /// <summary>
    /// Encoded with the shared integer key like the other counters, so use this property and not
    /// mTotalRollDownCount.
    /// </summary>
    int TotalRollDownCount
    {
        get { return mTotalRollDownCount ^ PublicHolder.Instance.GlobalData.myintSecretor; }
        set { mTotalRollDownCount = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
    }
    /// <summary>
    /// The float counterpart of the XOR scheme: the field stores the value minus myfloatSecretor,
    /// and the getter adds it back.
    /// </summary>
    public float TotalFlyTime
    {
        get { return mTotalFlyTime + PublicHolder.Instance.GlobalData.myfloatSecretor; }
        set { mTotalFlyTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor; }
    }
    #endregion

    #region "Get Return Data"
    /// <summary>
    /// Builds a JSON object keyed by the one-based enemy index, with only non-zero counts included
    /// and values written as strings. For example, enemyAmount {3,0,5} gives {"1":"3","3":"5"}, and
    /// all zeros give {}.
    /// </summary>
    string GetEnemyInro()
    {
        string result = string.Empty;

        for (int i = 0; i < enemyAmount.Length; i++)
        {
            if (enemyAmount[i] > 0)
            {
                result = result + "\"" + (i + 1).ToString() + "\":\"" + enemyAmount[i].ToString() + "\",";
            }
        }
        // Each entry is appended with a trailing comma, so the last comma is cut off here before
        // the braces are added.
        if (result.Length > 0)
        {
            result = result.Substring(0, result.Length - 1);
        }
        result = "{" + result + "}";
        return result;
    }
    /// <summary>
    /// Returns comma-separated JSON objects for the items with a positive count, without enclosing
    /// brackets, keyed by the zero-based item index. For example, itemAmount {0,2,0,1} gives
    /// {"item_Id":"1","count":"2"},{"item_Id":"3","count":"1"}. With no items it returns an empty
    /// string.
    /// </summary>
    string GetItemInfo()
    {
        string result = string.Empty;

        for (int i = 0; i < itemAmount.Length; i++)
        {
            if (itemAmount[i] > 0)
            {
                result = result + "{\"item_Id\":\"" + i.ToString() + "\",\"count\":\"" + itemAmount[i].ToString() + "\"}";
                // A comma is added after every entry except the last array slot. When the last
                // slot is zero, a trailing comma is left over, and the EndsWith check below
                // removes it.
                if (i < itemAmount.Length - 1)
                {
                    result += ",";
                }
            }
        }
        if (result.EndsWith(","))
        {
            result = result.Substring(0, result.Length - 1);
        }
        return result;
    }
    /// <summary>
    /// Describes the friend at iContinueIndex as a one-use JSON object. It returns empty when no
    /// friend is chosen, and InitialGameData resets the index to -1 at the start of every run.
    /// </summary>
    string GetContinueFriendInfo()
    {
        string result = string.Empty;

        if (iContinueIndex < 0 || iContinueIndex >= PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count)
        {
            return string.Empty;
        }
        CSGlobalData.FriendProperty theFriend = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[iContinueIndex];

        result = "{\"cishu\":\"" + 1.ToString() + "\",\"friend_roleid\":\"" + theFriend.id.ToString() + "\",\"friend_type\":\"" + theFriend.SnType.ToString() + "\",\"friend_level\":\"" + theFriend.NinjaLevel.ToString() + "\"}";

        return result;
    }
    #endregion

    #region "Final Score Board Show"
    void PlayResultGetScore()
    {
        CSAudioControl.singleAudio.PlayAu_ResultGetScore();
    }

    /// <summary>
    /// Shrinks the score-add display to zero height and stops the counting sound. It then schedules
    /// the grade reveal 0.6 s later. CancelInvoke first keeps repeated calls from stacking several
    /// reveals.
    /// </summary>
    void ShowPerformAnim()
    {
        iTween.ScaleTo(TrScoreAdd.gameObject, iTween.Hash("y", 0, "time", 0.3f, "delay", 0.2f, "islocal", true));
        CSAudioControl.singleAudio.StopAu_ResultGetScore();
        CancelInvoke("LateShowPerformAnim");
        Invoke("LateShowPerformAnim", 0.6f);
    }

    void LateShowPerformAnim()
    {
        // The grade is derived from the final score by GlobalData. Everything else in this method
        // only presents it.
        Curpn = PublicHolder.Instance.GlobalData.GetPerformByScore((uint)Score_Total);
        TrPerform.localScale = Vector3.one;
        int imax = (int)Curpn;
        // The grade's enum ordinal is capped at 6 before it is passed to the particle animation,
        // so the grades past that ordinal reuse its effect.
        PSPerfrom.DoAnim(imax > 6 ? 6 : imax);

        // Lower grades hide the base and light. Higher grades show them with a light scale of 1,
        // 1.5 or 2. SS and SSS also switch to longer animations and delay the reward sound
        // further, to 0.6 s and 0.8 s.
        switch (Curpn)
        {
            case PerformName.F:
                TrPerformBase.localScale = Vector3.zero;
                TrPerform.animation.Play("Anim_Perform1");
                TrPerformLight.localScale = Vector3.zero;
                break;
            case PerformName.E:
                TrPerformBase.localScale = Vector3.zero;
                TrPerform.animation.Play("Anim_Perform1");
                TrPerformLight.localScale = Vector3.zero;
                break;
            case PerformName.D:
                TrPerformBase.localScale = Vector3.one;
                TrPerform.animation.Play("Anim_Perform1");
                TrPerformLight.localScale = Vector3.one;
                Invoke("PlayPerformRewardSound", 0.3f);
                break;
            case PerformName.C:
                TrPerformBase.localScale = Vector3.one;
                TrPerform.animation.Play("Anim_Perform1");
                TrPerformLight.localScale = Vector3.one;
                Invoke("PlayPerformRewardSound", 0.3f);
                break;
            case PerformName.B:
                TrPerformBase.localScale = Vector3.one;
                TrPerform.animation.Play("Anim_Perform1");
                TrPerformLight.localScale = Vector3.one * 1.5f;
                Invoke("PlayPerformRewardSound", 0.3f);
                break;
            case PerformName.A:
                TrPerformBase.localScale = Vector3.one;
                TrPerform.animation.Play("Anim_Perform1");
                TrPerformLight.localScale = Vector3.one * 1.5f;
                Invoke("PlayPerformRewardSound", 0.3f);
                break;
            case PerformName.S:
                TrPerformBase.localScale = Vector3.one;
                TrPerform.animation.Play("Anim_Perform1");
                TrPerformLight.localScale = Vector3.one * 2f;
                Invoke("PlayPerformRewardSound", 0.3f);
                break;
            case PerformName.SS:
                TrPerformBase.localScale = Vector3.one;
                TrPerform.animation.Play("Anim_Perform2");
                TrPerformLight.localScale = Vector3.one * 2f;
                Invoke("PlayPerformRewardSound", 0.6f);
                break;
            case PerformName.SSS:
                TrPerformBase.localScale = Vector3.one;
                TrPerform.animation.Play("Anim_Perform3");
                TrPerformLight.localScale = Vector3.one * 2f;
                Invoke("PlayPerformRewardSound", 0.8f);
                break;
            default:
                break;
        }

        // The record check always follows 0.3 s after the grade, and it continues the result
        // chain.
        Invoke("CheckIfNewRecore", 0.3f);
    }

    void PlayPerformRewardSound()
    {
        CSAudioControl.singleAudio.PlayAu_PerformReward();
    }

    /// <summary>
    /// Branches the result chain three ways. A score above totalBestScore becomes the new best,
    /// clears the cached rank and friend lists, unlocks tutorials and plays the best-score effect.
    /// If isBestScore is already set, the effect replays with myBestScore updated. Otherwise it
    /// goes straight to the menu buttons.
    /// </summary>
    void CheckIfNewRecore()
    {
        int theScore = (int)Score_Total;

        if (theScore > PublicHolder.Instance.GlobalData.totalBestScore)
        {
            isBestScore = true;
            hasInitRankList = false;
            hasInitFriendList = false;
            PublicHolder.Instance.GlobalData.totalBestScore = (uint)theScore;
            PublicHolder.Instance.GlobalData.myBestScore = (uint)theScore;
            // The thresholds are independent checks, so one score can trigger several. For
            // example, a new best of 65000 checks both SkyToGround and GroundBam, but not FlyBam.
            if (PublicHolder.Instance.GlobalData.totalBestScore >= 30000)
            {
                PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.SkyToGround);
            }
            if (PublicHolder.Instance.GlobalData.totalBestScore >= 60000)
            {
                PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.GroundBam);
            }
            if (PublicHolder.Instance.GlobalData.totalBestScore >= 80000)
            {
                PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.FlyBam);
            }

            PSBestScore.DoAnim(1);
            Invoke("PlayBestScoreAnim", 0.3f);
        }
        else if (isBestScore)
        {
            hasInitRankList = false;
            hasInitFriendList = false;
            PublicHolder.Instance.GlobalData.myBestScore = (uint)theScore;
            PSBestScore.DoAnim(0);
            Invoke("PlayBestScoreAnim", 0.3f);
        }
        else
        {
            ShowBackMenuBtn();
        }
    }

    /// <summary>
    /// Creates the new-title object only once. Later calls do nothing while theNewTitle still
    /// refers to it.
    /// </summary>
    public void ShowNewTitle()
    {
        if (theNewTitle == null)
        {
            theNewTitle = (GameObject)Instantiate(ObjNewTitle);
        }
    }

    /// <summary>
    /// Ends the result chain. It grants the daily mission's normal reward if a mission panel
    /// exists, then pops in the share and board buttons.
    /// </summary>
    public void ShowBackMenuBtn()
    {
        if (csBtnManager.theDailyMission != null)
        {
            CSDailyMission csDailyMission = csBtnManager.theDailyMission.GetComponent<CSDailyMission>();
            csDailyMission.OnNormalReward();
        }
        // Tweens still running on these buttons are stopped first, so an earlier scale tween
        // cannot fight the new scale-up.
        iTween.Stop(TrShareBtn.gameObject);
        iTween.Stop(TrfinalBoardBtn.gameObject);
        iTween.ScaleTo(TrShareBtn.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f));
        iTween.ScaleTo(TrfinalBoardBtn.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", 0.2f, "islocal", true));
    }

    void PlayBestScoreAnim()
    {
        PSBestScore.transform.parent.animation.Play();
        Invoke("CheckIfPassFriend", 0.1f);
    }

    /// <summary>
    /// Counts how many entries directly above the player in the competition list and in the friend
    /// list now have a lower weekly high score than myBestScore. It then plays the pass animation
    /// or falls back to the menu buttons.
    /// </summary>
    public void CheckIfPassFriend()
    {
        int passedCompetitionNum = 0;
        int passedFriendNum = 0;
        try
        {
            CSGlobalData.CompetitionProperty competition = PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition.Find(delegate (CSGlobalData.CompetitionProperty obj)
            {
                if (obj == null) return false;
                return obj.id == PublicHolder.Instance.GlobalData.myId;
            });

            // Idx is used as the entry's position in the list. The walk goes upward from the entry
            // just above the player and stops at the first entry that is not beaten. For example,
            // with Idx 5, if entries 4 and 3 are lower and entry 2 is higher, 2 are passed and the
            // animation runs from rank 5 to 3.
            if (competition != null && competition.Idx > 0)
            {
                for (int i = competition.Idx - 1; i >= 0; i--)
                {
                    if (PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[i] != null
                        && PublicHolder.Instance.GlobalData.myBestScore > PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[i].thisWeekHighScore
                        && PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[i].id != PublicHolder.Instance.GlobalData.myId)
                    {
                        passedCompetitionNum++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            CSGlobalData.FriendProperty friend = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Find(delegate (CSGlobalData.FriendProperty obj)
            {
                if (obj == null) return false;
                return obj.id == PublicHolder.Instance.GlobalData.myId;
            });

            if (friend != null && friend.Idx > 0)
            {
                for (int i = friend.Idx - 1; i >= 0; i--)
                {
                    if (PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i] != null
                        && PublicHolder.Instance.GlobalData.myBestScore > PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i].thisWeekHighScore
                        && PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i].id != PublicHolder.Instance.GlobalData.myId)
                    {
                        passedFriendNum++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            if (passedCompetitionNum > 0 || passedFriendNum > 0)
            {
                // The pass animation needs the player's entry in both lists. If either entry is
                // missing, the chain still ends at the menu buttons.
                if (competition != null && friend != null)
                {
                    GameObject ifpf = (GameObject)Instantiate(ObjPassFriend);
                    ifpf.GetComponent<CSPassFriendLogic>().ShowPassFriendAnim(competition.Idx, competition.Idx - passedCompetitionNum, friend.Idx, friend.Idx - passedFriendNum);
                }
                else
                {
                    ShowBackMenuBtn();
                }
            }
            else
            {
                ShowBackMenuBtn();
            }
        }
        catch (Exception e)
        {
            print(e.Message);
            ShowBackMenuBtn();
        }
    }


    #endregion

    /// <summary>
    /// Loops together with OpenBtnsToScore: each pass consumes the first leftover open button,
    /// spawns a reward effect at its spot, hides it and adds score. The tween's oncomplete calls
    /// back here. When no buttons remain, the backdrop dims to alpha 0.5 and FinalScoreBoardShow
    /// runs.
    /// </summary>
    void CheckListOpenBtnsCount()
    {
        if (ListOpenBtns.Count > 0 && ListOpenBtns[0] != null)
        {
            CSAudioControl.singleAudio.PlayAu_NinjaGetSkillball();
            GameObject openReward = (GameObject)Instantiate(p_OpenReward, ListOpenBtns[0].transform.position, Quaternion.identity);
            ListOpenBtns[0].transform.localScale = Vector3.zero;
            ListOpenBtns.RemoveAt(0);

            OpenBtnsToScore();
        }
        else
        {
            theBlack.active=true;
            iTween.Stop(theBlack);
            CSAudioControl.singleAudio.PlayBGOver();
            iTween.ColorTo(theBlack, iTween.Hash("a", 0.5f, "time", 0.3f, "oncomplete", "FinalScoreBoardShow", "oncompletetarget", this.gameObject));
        }
    }

    /// <summary>
    /// Each leftover button is worth 10000. The display counts from the current Score_Total up by
    /// that amount over 0.2 s, and Score_Other takes the bonus.
    /// </summary>
    void OpenBtnsToScore()
    {
        int oldScore = 10000;
        int curScore0 = (int)Score_Total;
        iTween.ValueTo(gameObject, iTween.Hash("from", curScore0, "to", curScore0 + oldScore, "time", 0.2f, "delay", 0.1f, "onupdate", "UpdateScoreDisplay", "oncomplete", "CheckListOpenBtnsCount", "oncompletetarget", gameObject));
        Score_Other += oldScore;
    }

    void UpdateScoreDisplay(int iNewScore)
    {
        STScore.Text = iNewScore.ToString();
    }

    #region "ReStartGame"
    /// <summary>
    /// Puts the final board back in its hidden layout, with the board at y 500 and the side panels
    /// at x ±300, and shrinks the button. Any daily mission panel is destroyed, so the next run
    /// starts without one.
    /// </summary>
    public void FinalScoreBoardHide()
    {
        if (csBtnManager.theDailyMission != null)
        {
            Destroy(csBtnManager.theDailyMission);
        }
        TrFinalBoard.localPosition = new Vector3(TrFinalBoard.localPosition.x, 500f, 0f);
        TrFinalBoardLeft.localPosition = new Vector3(-300f, TrFinalBoardLeft.localPosition.y, TrFinalBoardLeft.localPosition.z);
        TrfinalBoardRight.localPosition = new Vector3(300f, TrfinalBoardRight.localPosition.y, TrfinalBoardRight.localPosition.z);
        TrfinalBoardBtn.localScale = Vector3.zero;
        SetFinalBoardToInitState();
        TrFinalBoard.GetComponent<CSOnEnable>().Hide();
    }

    /// <summary>
    /// 将字符串解析成整数
    /// </summary>
    void ChangeStringToInt(string _str, params char[] _seperator)
    {
        string[] _scenes = _str.Split(_seperator);
        if (_scenes == null || _scenes.Length <= 0)
        {
            iSceneIdx = new int[] { 0, 0, 1, 0, 2, 0, 3, 0, 4, 0, 5, 0, 6, 0 };
        }
        else
        {
            iSceneIdx = new int[_scenes.Length];
            for (int i = 0; i < _scenes.Length; i++)
            {
                if (!int.TryParse(_scenes[i], out iSceneIdx[i]))
                {
                    iSceneIdx[i] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Runs 0.6 s after PlayTheGame. It resets the enemy position offset, starts enemy setup, marks
    /// the state GameWillStart and turns the sword trail back on.
    /// </summary>
    public void ReStartGame()
    {
        if (TrGameUI.gameObject.activeInHierarchy)
        {
            csSkillUp.SetBladeToNor(true);
        }

        csEnemy.totalPosAdd = 0;
        StartIniting();

        PublicHolder.Instance.GlobalData.theGameState = GameState.GameWillStart;
        EnableTrailRender();

        // In tutorial mode, an exam level or a finished tutorial gives the player free movement
        // instead of scripted control.
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
        {
            if (SelectedTP.Name.Contains("考试") || !PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial())
            {
                isTutorialNotControl = false;
                isFreeMove = true;
            }
        }
    }

    /// <summary>
    /// Shows the in-game HUD. The treasure container is moved back to x 150, after any tween on it
    /// is stopped so the new position sticks.
    /// </summary>
    void ShowSkillLogoAndScore()
    {
        TrGameUI.gameObject.SetActive(true);
        TrGameUI.GetComponent<CSOnEnable>().Show();
        TrGameUI.localScale = Vector3.one;
        TrGameUILeft.localScale = Vector3.one;
        iTween.Stop(TrTreasuresInGame[0].parent.gameObject);
        TrTreasuresInGame[0].parent.localPosition = new Vector3(150f, TrTreasuresInGame[0].parent.localPosition.y, TrTreasuresInGame[0].parent.localPosition.z);
    }

    void HideSkillLogoLeft()
    {
        TrGameUILeft.localScale = Vector3.zero;
    }

    void StartIniting()
    {
        csEnemy.StartInitEnemy();
    }

    void EndIniting()
    {
        csEnemy.EndInitEnemy();
    }

    /// <summary>
    /// Picks the level for the mode, prepares the run through InitialGameData, and fades the black
    /// backdrop from its current alpha to 0 over 0.5 s. ReStartGame is scheduled 0.6 s later, just
    /// after the fade ends.
    /// </summary>
    public void PlayTheGame()
    {
        theSelectedTrailRender.GetComponent<TrailRenderer>().startWidth = 2f;
        theSelectedTrailRender.GetComponent<TrailRenderer>().endWidth = 25f;

        switch (PublicHolder.Instance.GlobalData.theGameMode)
        {
            case GameMode.Normal:
                csEnemy.StartInitUpgradeTool();
                int iSceneIndex = 0;
                string strThisGame = string.Empty;

                // A level string has the form "game@scene list". For example, "abc@2,0,3" sends
                // "abc" to SetGame and sets iSceneIdx to {2,0,3}. InitialGameData later uses
                // iSceneIdx[0] as the map.
                if (!PublicHolder.Instance.GlobalData.isSpeedMode)
                {
                    iSceneIndex = UnityEngine.Random.Range(0, CSLevelData.Instance.NormalGameCount);
                    strThisGame = CSLevelData.Instance.GetNormalGame(iSceneIndex);
                }
                else
                {
                    iSceneIndex = UnityEngine.Random.Range(0, CSLevelData.Instance.SpeedGameCount);
                    strThisGame = CSLevelData.Instance.GetSpeedGame(iSceneIndex);
                }

                int iSceneBeginIdx = strThisGame.IndexOf('@');
                csEnemy.SetGame(strThisGame.Substring(0, iSceneBeginIdx));
                strThisGame = strThisGame.Substring(iSceneBeginIdx + 1, strThisGame.Length - iSceneBeginIdx - 1);
                ChangeStringToInt(strThisGame, ',');
                break;
            case GameMode.Tutorial:
                if (csTutorialHint == null)
                {
                    GameObject spHints = (GameObject)Instantiate(ObjTutorial);
                    csTutorialHint = spHints.GetComponent<CSTutorialHint>();
                }

                // During a normal tutorial lesson, a non-zero operation mode is forced to 0.
                // isChangeOperationModeWhenTutorial records that the player's choice was
                // overridden.
                if (PublicHolder.Instance.GlobalData.iOperationMode != 0 && PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial() && !PublicHolder.Instance.GlobalData.isTitleExam && !SelectedTP.Name.Contains("考试"))
                {
                    isChangeOperationModeWhenTutorial = true;
                    PublicHolder.Instance.GlobalData.iOperationMode = 0;
                }
                csEnemy.SetGame(SelectedTP.Game);
                break;
            case GameMode.Battle:
                csEnemy.SetGame(CSLevelData.Instance.GetNormalGame(0));
                break;
        }

        InitialGameData();
        // Only on the first play is the backdrop made fully opaque before the fade-out below.
        if (!isInitFriendNinja)
        {
            theBlack.renderer.material.color = new Color(0f, 0f, 0f, 1f);
            isInitFriendNinja = true;
            Invoke("DarkenTheBlack", 0.01f);
        }
        Invoke("ReStartGame", 0.6f);
        iTween.ColorTo(theBlack, iTween.Hash("a", 0, "time", 0.5f, "oncomplete", "DisableTheBlack", "oncompletetarget", this.gameObject));

        PublicHolder.Instance.GlobalData.GetAllCharacterList();
    }

    #endregion

    #region "DarkenTheBlack"
    void DarkenTheBlack()
    {
        TrFriendNinja.gameObject.SetActive(true);
        TrFriendNinja.gameObject.SetActive(false);
    }
    #endregion

    #region "IniTUI"

    /// <summary>
    /// Consumes one charge from each open-item slot with charges left, and clears the slot's badge
    /// when it reaches zero. Slots 0 and 1 apply at once as rush and scroll. Slots 2, 3 and 4 show
    /// ObjOpenBtns 2, 1 and 0, as Thunder, Fire and Boost, for the player to trigger. TrOpenState
    /// sets the slot count, so ListOpenInt and CCOpenItems must be at least that long.
    /// </summary>
    void TriggerOpenItems()
    {
        ListOpenBtns.Clear();
        for (int i = 0; i < TrOpenState.Length; i++)
        {
            if (ListOpenInt[i] > 0)
            {
                if (ListOpenInt[i] > 0)
                {
                    ListOpenInt[i]--;
                    if (ListOpenInt[i] <= 0)
                    {
                        CCOpenItems[i].HintBadgeNum = 0;
                    }
                }
                switch (i)
                {
                    case 0:
                        AddSkillAmount(DictionarySkillTime.OpenRush);
                        AddBuyAmount(DictionarySkillTime.OpenRush);
                        isOpenRush = true;
                        break;
                    case 1:
                        AddBuyAmount(DictionarySkillTime.Scroll);
                        PublicHolder.Instance.GlobalData.isHaveRoll = true;
                        PSToiletPaper.transform.localScale = Vector3.one;
                        break;
                    case 2:
                        AddBuyAmount(DictionarySkillTime.Thunder);
                        ObjOpenBtns[2].transform.localScale = Vector3.one;
                        ListOpenBtns.Add(ObjOpenBtns[2]);
                        break;
                    case 3:
                        AddBuyAmount(DictionarySkillTime.Fire);
                        ObjOpenBtns[1].transform.localScale = Vector3.one;
                        ListOpenBtns.Add(ObjOpenBtns[1]);
                        break;
                    case 4:
                        AddBuyAmount(DictionarySkillTime.Boost);
                        ObjOpenBtns[0].transform.localScale = Vector3.one;
                        ListOpenBtns.Add(ObjOpenBtns[0]);
                        break;
                    default:
                        break;
                }
            }
        }
        if (ListOpenBtns.Count > 0)
        {
            ObjOpenBtnContainer.SetActive(true);
            ObjOpenBtnContainer.GetComponent<CSOnEnable>().Show();
            ObjOpenBtnContainer.transform.localPosition = new Vector3(ObjOpenBtnContainer.transform.localPosition.x, ObjOpenBtnContainer.transform.localPosition.y, 180f);
            // Centres the shown buttons 40 units apart. For example, three buttons land at x -40,
            // 0 and 40, and one button lands at 0.
            for (int i = 0; i < ListOpenBtns.Count; i++)
            {
                ListOpenBtns[i].transform.localPosition = new Vector3(i * 40 - (ListOpenBtns.Count - 1) * 20, ListOpenBtns[i].transform.localPosition.y, ListOpenBtns[i].transform.localPosition.z);
            }
        }
    }


    /// <summary>
    /// Fires the skill behind an open button: 0 is Boost, 1 is Fire and 2 is Thunder, matching the
    /// buttons set up in TriggerOpenItems. It is ignored while dying, changing background or
    /// rushing, and any other index falls back to Boost. The used button is hidden and removed, so
    /// the end-of-run loop does not cash it in.
    /// </summary>
    public void OpenSkillTrigger(int iSkill)
    {
        if (isDying || isChangingBG || isOpenRush)
            return;
        if (iSkill > 2 || iSkill < 0)
            iSkill = 0;

        switch (iSkill)
        {
            case 0:
                AddGetAmount(DictionarySkillTime.Boost);
                AddSkillAmount(DictionarySkillTime.Boost);
                CheckBoostLevel(false);
                break;
            case 1:
                isGetFire = true;
                AddGetAmount(DictionarySkillTime.Fire);
                AddSkillAmount(DictionarySkillTime.Fire);
                CheckFire(false, false);
                break;
            case 2:
                isGetThunder = true;
                AddGetAmount(DictionarySkillTime.Thunder);
                AddSkillAmount(DictionarySkillTime.Thunder);
                CheckProtectShieldLv(false, false, false);
                break;
            default:
                break;
        }
        ObjOpenBtns[iSkill].transform.localScale = Vector3.zero;
        if (ListOpenBtns.Contains(ObjOpenBtns[iSkill]))
        {
            ListOpenBtns.Remove(ObjOpenBtns[iSkill]);
        }
    }
    /// <summary>
    /// The trail's time controls its length: 1 s draws a trail, and 0 hides it.
    /// </summary>
    public void EnableTrailRender()
    {
        theSelectedTrailRender.GetComponent<TrailRenderer>().time = 1f;
    }
    public void DisableTrailRender()
    {
        theSelectedTrailRender.GetComponent<TrailRenderer>().time = 0f;
    }

    /// <summary>
    /// Releases the previous background copy and its source, loads "bg" plus the index, and keeps
    /// an instantiated copy on the material. The source is unloaded straight after copying, and
    /// only the copy is drawn.
    /// </summary>
    public void InitGameBG(int _idx)
    {
        if (theGameBG != null)
        {
            Destroy(theGameBG);
        }
        if (picGameBG != null)
        {
            Resources.UnloadAsset(picGameBG);
        }

        picGameBG = Resources.Load("bg" + _idx.ToString(), typeof(Texture2D));
        theGameBG = (Texture2D)Instantiate(picGameBG);
        Resources.UnloadAsset(picGameBG);

        GameBG.renderer.material.mainTexture = theGameBG;
        GameBG.renderer.material.mainTextureOffset = Vector2.zero;
    }

    /// <summary>
    /// Works like InitGameBG but for the small background. The loaded source stays loaded until the
    /// next call or DestroyScene, and matSmallBG needs an entry at _idx.
    /// </summary>
    void InitSamllBG(int _idx)
    {
        if (theSmallBG != null)
        {
            Destroy(theSmallBG);
        }
        if (picSmallBG != null)
        {
            Resources.UnloadAsset(picSmallBG);
        }
        picSmallBG = Resources.Load("m_BG_S" + _idx.ToString(), typeof(Texture2D));
        theSmallBG = (Texture2D)Instantiate(picSmallBG);
        matSmallBG[_idx].mainTexture = theSmallBG;
    }

    /// <summary>
    /// Frees every object and texture made by InitScene and the background loaders, so scenes do
    /// not pile up across runs.
    /// </summary>
    void DestroyScene()
    {
        if (ObjCurInnerScene != null)
            Destroy(ObjCurInnerScene);
        if (ObjCurOuterScene != null)
            Destroy(ObjCurOuterScene);
        if (theSmallBG != null)
            Destroy(theSmallBG);
        if (picSmallBG != null)
            Resources.UnloadAsset(picSmallBG);
        if (theGameBG != null)
            Destroy(theGameBG);
        if (picGameBG != null)
            Resources.UnloadAsset(picGameBG);
    }

    /// <summary>
    /// Builds the map for _idx. The inner scene scrolls with the background root, and the outer
    /// scene is parented to the main camera so it stays on screen. InnerScene, OuterScene and
    /// matSmallBG must all have an entry at _idx, including 9 for repeat tutorial runs.
    /// </summary>
    void InitScene(int _idx)
    {
        DestroyScene();//销毁上一局所有地图元素

        ObjCurInnerScene = (GameObject)Instantiate(InnerScene[_idx]);
        ObjCurOuterScene = (GameObject)Instantiate(OuterScene[_idx]);

        ObjCurInnerScene.transform.parent = theBG.transform;
        ObjCurInnerScene.transform.localPosition = Vector3.zero;
        ObjCurOuterScene.transform.parent = Camera.mainCamera.transform;
        ObjCurOuterScene.transform.localPosition = Vector3.zero;

        InitGameBG(_idx);
        InitSamllBG(_idx);
    }

    /// <summary>
    /// Resets all per-run state before a run: score and coins, global flags, map choice, camera,
    /// ninja pose, guide lines, skill counts, open items, daily counts, enemy counts and the
    /// best-score flag. It must run before ReStartGame, which PlayTheGame schedules afterwards.
    /// </summary>
    void InitialGameData()
    {
        PublicHolder.Instance.GlobalData.isNeedReadSystemActivity = true;
        InitScoreAndCoin();

        if (qSmokeFoot == null)
        {
            qSmokeFoot = new System.Collections.Generic.Queue<GameObject>();
        }
        PublicHolder.Instance.GlobalData.SetGlobalDataToDefault();
        Shader.SetGlobalFloat("_NotColor_GreyFactor", 0f);
        iTween.Stop(TrCoinBonus.gameObject);
        TrCoinBonus.localPosition = new Vector3(150f, TrCoinBonus.localPosition.y, TrCoinBonus.localPosition.z);
        int iSceneChoice = 0;    //选择地图编号
        iUpgradeToolTag = 0;
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Normal)
        {
            intSceneChoice = 1;
        }
        else if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
        {
            if (PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial())
            {
                if (!PublicHolder.Instance.GlobalData.isTitleExam && !SelectedTP.Name.Contains("考试"))
                {
                    iSceneChoice = SelectedTP.UseScene;
                    PublicHolder.Instance.GlobalData.ninjaInUse.HandleNinja(new CSGlobalData.NinjaProperty(SelectedTP.UseNinja, 0), new CSGlobalData.SwordProperty(SelectedTP.UseSword, 0), new CSGlobalData.DragonProperty((DragonName)(iDragonIndex + 1), 0));
                    ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true, false);
                }
                else if (SelectedTP.Name.Contains("考试"))
                {
                    isTutorialNotControl = false;
                    isFreeMove = true;
                }
            }
            // In tutorial mode this choice decides the map: 0 on the first play and 9 after that.
            if (isFirstPlayGame)
            {
                iSceneChoice = 0;
            }
            else
            {
                iSceneChoice = 9;
            }
        }
        else
        {
            iSceneChoice = 0;
        }

        // In normal mode the first entry of iSceneIdx picks the map. An empty list or a value
        // outside 0 to 6 falls back to map 0.
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Normal)
        {
            if (iSceneIdx.Length <= 0)
            {
                iSceneChoice = 0;
            }
            else
            {
                iSceneChoice = iSceneIdx[0];
            }

            if (iSceneChoice < 0 || iSceneChoice > 6)
            {
               iSceneChoice = 0;
            }
        }
        InitScene(iSceneChoice);    //调用InitScene方法，传入iSceneChoice变量，初始化当局的具体地图
        if (iSceneChoice == 0)    //当地图是初始的跑酷地图的时候，把萤火虫打开
        {
            PublicHolder.Instance.GlobalData.isFireFly = true;
        }
        else
        {
            PublicHolder.Instance.GlobalData.isFireFly = false;
        }
        
        Shader.SetGlobalFloat("_NotColor_Radius", 0f);
        NinjaAnim.animation.Stop();
        // The ninja is held kinematic without gravity during setup, so physics does not move it
        // before play starts.
        gameObject.rigidbody.useGravity = false;
        gameObject.rigidbody.isKinematic = true;
        Camera.mainCamera.transform.position = new Vector3(0, 0, Camera.mainCamera.transform.position.z);
        flmoveFactor = 2.0f;
        csCamera.offsetX = 400f;
        theBG.transform.position = new Vector3(0, 0, 0);
       
        // The ninja is moved to the camera's parent so it shares the camera's space, and it is
        // reset to the left-side start point with no rotation. prePosX starts from this position.
        this.myTrans.parent = Camera.mainCamera.transform.parent;
        this.myTrans.position = new Vector3(-150f, 200f, 0f);     //将Ninja的transform放到屏幕左侧
        this.myTrans.localEulerAngles = new Vector3(0, 0, 0);//重新设置Ninja初始方向
        prePosX = this.myTrans.position.x;


        Invoke("ActiveGameUI", 0.3f);


        for (int i = 0; i < TrLines.Length; i++)
        {
            TrLines[i].gameObject.SetActive(true);
            TrLines[i].GetComponent<CSLineMove>().ActiveAllLines();
        }
        if (!TrLineChasePoint.gameObject.activeInHierarchy)
        {
            TrLineChasePoint.gameObject.SetActive(true);
        }
        TrLineChasePoint.position = TrLineNotSeen.position;
        // The two guide lines restart at fixed x positions of -540 and -60, and their container
        // returns to y 0.
        TrLines[0].transform.position = new Vector3(-540, TrLines[0].transform.position.y, TrLines[0].transform.position.z);
        TrLines[1].transform.position = new Vector3(-60, TrLines[1].transform.position.y, TrLines[1].transform.position.z);
        TrLinesContainer.position = new Vector3(TrLinesContainer.position.x, 0f, TrLinesContainer.position.z);
        CheckUnlockNinjaNum();
        ResetSkillAmount();
        // Open items are not used in tutorial runs, so no charges are consumed there.
        if (PublicHolder.Instance.GlobalData.theGameMode != GameMode.Tutorial)
        {
            TriggerOpenItems();
        }
        iLastRank = PublicHolder.Instance.GlobalData.iCurRank;
        for (int i = 0; i < PublicHolder.Instance.GlobalData.SingleDailyAmout.Length; i++)
        {
            PublicHolder.Instance.GlobalData.SingleDailyAmout[i] = 0;
        }
        isNetFriend = false;
        // -1 means no friend has been chosen yet, so GetContinueFriendInfo returns empty until one
        // is set.
        iContinueIndex = -1;
        ResetEnemyAmount();
        // Cleared here, so the replay branch in CheckIfNewRecore only applies after a new best in
        // this run.
        isBestScore = false;
    }
    #endregion
}
