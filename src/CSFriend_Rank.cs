/*
 * Fills one row of a weekly competition leaderboard from the record held by the list item.
 * UpdateView checks whether the row's id matches the local player's id. The player's own row takes
 * level, name, score and title from global data, shows the highlight sprite, and uses white
 * 25-size rank text. Other rows use the record's own fields with black 20-size text. Popup
 * overrides fade the highlight's alpha through iTween, and the friend button forwards taps with
 * the row's index.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSFriend_Rank : CCListItem
{
    public SpriteText STRank;
    public PackedSprite PSHead;
    public SpriteText STName;
    public Transform TrYourTitle;
    public CCNumericSprite STScore;
    public PackedSprite TrMeHint;
    public PackedSprite PSGoodRank;
    public UIButton btnFriend;
    public SpriteText STNinjaLv;


    protected CSGlobalData.CompetitionProperty mLastData;
    private int iMark;

    //LOAD
    public override void RefeshItemContent()
    {
        UpdateView();
    }

    //UPDATEVIEW SHOW CONTENT AND COLOR
    public void UpdateView()
    {
        // When the held data is missing or is not a CompetitionProperty, the method returns early
        // and the row keeps whatever it showed before.
        CSGlobalData.CompetitionProperty param = mDataHold as CSGlobalData.CompetitionProperty;

        if(param == null)
        {
            return;
        }

        mLastData = param;
        if(param.id == PublicHolder.Instance.GlobalData.myId)
        {
            STNinjaLv.Text = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString();

            TrMeHint.transform.localScale = Vector3.one;
            STRank.FontColor = Color.white;
            STRank.FontSize = 25;
            // Names over eight characters are cut to the first eight plus "...", so a
            // ten-character name shows as eight characters followed by the dots.
            if (PublicHolder.Instance.GlobalData.myNickName.Length <= 8)
            {
                STName.Text = PublicHolder.Instance.GlobalData.myNickName;
            }
            else
            {
                STName.Text = PublicHolder.Instance.GlobalData.myNickName.Substring(0, 8) + "...";
            }

            // With the rank reward hidden, the player's row shows this week's high score from the
            // record; otherwise it shows the stored best score from global data.
            if (PublicHolder.Instance.GlobalData.isHideRankReward)
            {
                STScore.Text = param.thisWeekHighScore.ToString();
            }
            else
            {
                STScore.Text = PublicHolder.Instance.GlobalData.myBestScore.ToString();
            }


            TrYourTitle.GetComponent<CSTitleControl>().ShowTitle(PublicHolder.Instance.GlobalData.Title.Title, false, null);

        }
        else
        {
            STNinjaLv.Text = param.NinjaLevel.ToString();

            TrMeHint.transform.localScale = Vector3.zero;
            STRank.FontColor = Color.black;
            STRank.FontSize = 20;
            if (param.nickname.Length <= 8)
            {
                STName.Text = param.nickname;
            }
            else
            {
                STName.Text = param.nickname.Substring(0, 8) + "...";
            }

            // The cast to int drops any fractional part of the score before display.
            STScore.Text = ((int)(param.thisWeekHighScore)).ToString();

            TrYourTitle.GetComponent<CSTitleControl>().ShowTitle(param.title, false, null);
        }

        // The tap handler reads the index from the currently held data through
        // CompetitionProperty, not from mLastData.
        btnFriend.SetInputDelegate(ClickFriendBtn);

        // Idx is zero-based: Idx 0 gives rank 1 and plays medal animation 0 with no rank text,
        // while Idx 3 gives rank 4, hides the medal and shows "4".
        int tRank = param.Idx + 1;
        if (tRank <= 3)
        {
            PSGoodRank.transform.localScale = Vector3.one;
            PSGoodRank.DoAnim(tRank - 1);

            STRank.Text = string.Empty;
        }
        else
        {
            PSGoodRank.transform.localScale = Vector3.zero;
            STRank.Text = ((param.Idx + 1)).ToString();
        }


        // The ninja value, cast to int, is used as the head animation index.
        PSHead.DoAnim((int)param.ninja);
    }

    //ADD FRIEND INFORMATION
    void ClickFriendBtn(ref POINTER_INFO ptr)
    {
        // Only taps open the friend info; other pointer events are ignored.
        if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            CSNinja.singleNinja.ClickFriendBtn(CompetitionProperty.Idx, true);
        }
    }

    public override void StartPopupping(float scaleupTime)
    {
        base.StartPopupping(scaleupTime);

        // After the base popup runs, the highlight is taken out of mUiObjs and unclipped, then
        // activated and faded in from alpha 0 to 1 over scaleupTime.
        SpriteRoot tData = TrMeHint;
        if(mUiObjs.Contains(tData))
        {
            mUiObjs.Remove(tData);
            tData.Unclip();
        }

        TrMeHint.gameObject.SetActive(true);

        iTween.ValueTo(TrMeHint.gameObject, iTween.Hash("from", 0, "to", 1, "time", scaleupTime, "easetype", iTween.EaseType.linear,
                                                         "onupdate", "updateBgPopupColor", "onupdatetarget", gameObject));
    }

    public override void StartPopuppingBack(float scalebackTime)
    {
        base.StartPopuppingBack(scalebackTime);

        // This runs the same linear alpha tween in reverse, from 1 to 0 over scalebackTime.
        iTween.ValueTo(TrMeHint.gameObject, iTween.Hash("from", 1, "to", 0, "time", scalebackTime, "easetype", iTween.EaseType.linear,
                                                         "onupdate", "updateBgPopupColor", "onupdatetarget", gameObject));
    }

    void updateBgPopupColor(float updateVale)
    {
        // This writes alpha to the shared material, so every renderer using that material fades
        // along with the highlight.
        TrMeHint.renderer.sharedMaterial.color = new Color(TrMeHint.renderer.sharedMaterial.color.r, TrMeHint.renderer.sharedMaterial.color.g,
                                                           TrMeHint.renderer.sharedMaterial.color.b, updateVale);
    }

    public CSGlobalData.CompetitionProperty CompetitionProperty
    {
        get
        {
            return mDataHold as CSGlobalData.CompetitionProperty;
        }
    }
}
