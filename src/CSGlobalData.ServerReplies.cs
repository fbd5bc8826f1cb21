/*
 * Nested data classes and CSGlobalData network-reply handlers that turn server result tables into
 * client game state. Most numeric fields in DragonProperty and SwordUpgradeCost are stored
 * XOR-masked with PublicHolder.Instance.GlobalData.myintSecretor or myuintSecretor, and their
 * properties XOR again on read, so those secrets must not change while masked values exist. Each
 * On… handler first unsubscribes itself from its NetworkCallback event, so it runs once per
 * request. During system loading the handlers chain requests: competition status leads to online
 * notices, which clear mIsSystemLoading. Login reward leads to ReadSystemActivity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using DataFormat;

public partial class CSGlobalData : MonoBehaviour
{
    /// <summary>
    /// Fixed-length list of (TreasureName, amount) pairs, built once with a length and then filled
    /// through chained SetItem calls.
    /// </summary>
    public class UpgradeElement
    {
        private uint iCount;
        private TreasureName[] Names;
        private uint[] Amounts;

        public uint Count
        {
            get { return iCount; }
        }

        /// <summary>
        /// For a length of 0 the arrays stay null and Count stays 0, so every later index check
        /// fails and the accessors return their defaults instead of touching the arrays.
        /// </summary>
        public UpgradeElement(uint iLength)
        {
            if (0 >= iLength)
            {
                return;
            }

            iCount = iLength;
            Names = new TreasureName[iCount];
            Amounts = new uint[iCount];
        }

        /// <summary>
        /// Returns this so calls can be chained, for example new UpgradeElement(2).SetItem(0, a,
        /// 5).SetItem(1, b, 3); an index at or past Count is ignored silently.
        /// </summary>
        public UpgradeElement SetItem(uint iIndex, TreasureName name, uint iAmount)
        {
            if (iIndex < iCount)
            {
                Names[iIndex] = name;
                Amounts[iIndex] = iAmount;
            }

            return this;
        }

        /// <summary>
        /// Out-of-range indexes yield TreasureName.Hammer rather than throwing, so callers cannot
        /// tell a real Hammer entry from a bad index.
        /// </summary>
        public TreasureName GetName(uint iIndex)
        {
            if (iIndex < iCount)
            {
                return Names[iIndex];
            }

            return TreasureName.Hammer;
        }

        public uint GetAmount(uint iIndex)
        {
            if (iIndex < iCount)
            {
                return Amounts[iIndex];
            }

            return 0;
        }
    }

    /// <summary>
    /// Per-dragon state: identity, level 0–10, lock flag, unlock rule and cost, collected pieces,
    /// flight distance, score bonus and feeding timer. The numeric stats are kept XOR-masked and
    /// only appear in plain form through the properties.
    /// </summary>
    public class DragonProperty
    {
        private DragonName name;
        public string NickName;
        /// <summary>
        /// Holds level XOR myintSecretor; read it only through Level.
        /// </summary>
        private int mLevel;
        /// <summary>
        /// Holds 0 or 1 XOR myintSecretor; see IsLocked for which value means locked.
        /// </summary>
        private int mIsLocked;
        private UnlockType unlockType;
        private readonly uint iUnlockCost;
        private uint iHavePiece;
        private readonly int mFlyDistance;
        private int mDragonScoreAdd;
        private bool mHasFeed = false;
        private DateTime mTimeToGetReward;
        private int mFeedNum = 0;

        /// <summary>
        /// Builds a dragon from an explicit level. The switch fixes unlock type, masked cost,
        /// flight distance and score bonus per DragonName. Every case writes each readonly field,
        /// because readonly fields can only be set in a constructor.
        /// </summary>
        public DragonProperty(DragonName _dn, byte _level)
        {
            name = _dn;
            Level = _level;
            // Dragons default to unlocked here. Only Nothing and BlackDragon set it again, so the
            // others stay unlocked with this constructor.
            IsLocked = false;

            switch (name)
            {
                case DragonName.Nothing:
                    {
                        IsLocked = false;
                        unlockType = UnlockType.ByNothing;
                        iUnlockCost = 0 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mFlyDistance = 300 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        mDragonScoreAdd = 0 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        NickName = string.Empty;
                    }
                    break;
                case DragonName.BlackDragon:
                    {
                        IsLocked = false;
                        unlockType = UnlockType.ByNothing;
                        iUnlockCost = 0 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mFlyDistance = 300 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        mDragonScoreAdd = 0 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        NickName = "黑龙";
                    }
                    break;
                case DragonName.GreenDragon:
                    {
                        unlockType = UnlockType.ByOther;
                        iUnlockCost = 0 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mFlyDistance = 350 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        mDragonScoreAdd = 5 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        NickName = "青龙";
                    }
                    break;
                case DragonName.CuteDragon:
                    {
                        unlockType = UnlockType.ByJade;
                        iUnlockCost = 680 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mFlyDistance = 350 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        mDragonScoreAdd = 5 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        NickName = "精灵龙";
                    }
                    break;
                case DragonName.Phenix:
                    {
                        unlockType = UnlockType.ByPiece;
                        iUnlockCost = 100 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mFlyDistance = 400 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        mDragonScoreAdd = 10 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        NickName = "凤凰";
                    }
                    break;
                // Any DragonName without its own case is unlocked with coins at 50000, flies 300
                // and adds 10 score.
                default:
                    {
                        unlockType = UnlockType.ByCoin;
                        iUnlockCost = 50000 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mFlyDistance = 300 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        mDragonScoreAdd = 10 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        NickName = string.Empty;
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a dragon from its enum index and a level string. Unparsable text or 0 gives level
        /// 0 and a locked dragon. Levels above 10 are cut to 10, so "12" becomes level 10 and
        /// unlocked. The switch below then overrides the lock only for Nothing and BlackDragon,
        /// which are always unlocked.
        /// </summary>
        public DragonProperty(int index, string str)
        {
            name = (DragonName)index;
            byte level;
            if (!byte.TryParse(str, out level))
            {
                level = 0;
            }
            Level = level;
            if (0 >= this.Level)
            {
                IsLocked = true;
            }
            else
            {
                IsLocked = false;
                if (10 < this.Level)
                {
                    Level = 10;
                }
            }
            switch (name)
            {
                case DragonName.Nothing:
                    {
                        IsLocked = false;
                        unlockType = UnlockType.ByNothing;
                        iUnlockCost = 0 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mFlyDistance = 300 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        mDragonScoreAdd = 0 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        NickName = string.Empty;
                    }
                    break;
                case DragonName.BlackDragon:
                    {
                        IsLocked = false;
                        unlockType = UnlockType.ByNothing;
                        iUnlockCost = 0 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mFlyDistance = 300 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        mDragonScoreAdd = 0 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        NickName = "黑龙";
                    }
                    break;
                case DragonName.GreenDragon:
                    {
                        unlockType = UnlockType.ByOther;
                        iUnlockCost = 0 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mFlyDistance = 350 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        mDragonScoreAdd = 5 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        NickName = "青龙";
                    }
                    break;
                case DragonName.CuteDragon:
                    {
                        unlockType = UnlockType.ByJade;
                        iUnlockCost = 680 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mFlyDistance = 350 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        mDragonScoreAdd = 5 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        NickName = "精灵龙";
                    }
                    break;
                case DragonName.Phenix:
                    {
                        unlockType = UnlockType.ByPiece;
                        iUnlockCost = 100 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mFlyDistance = 400 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        mDragonScoreAdd = 10 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        NickName = "凤凰";
                    }
                    break;
                default:
                    {
                        unlockType = UnlockType.ByCoin;
                        iUnlockCost = 50000 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mFlyDistance = 300 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        mDragonScoreAdd = 10 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                        NickName = string.Empty;
                    }
                    break;
            }
        }
        public DragonName Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// The getter unmasks and clamps to 0–10, so even a masked value outside that range reads
        /// back inside it.
        /// </summary>
        public byte Level
        {
            get
            {
                return (byte)Mathf.Clamp(this.mLevel ^ PublicHolder.Instance.GlobalData.myintSecretor, 0, 10);
            }
            set
            {
                mLevel = value ^ PublicHolder.Instance.GlobalData.myintSecretor;
            }
        }

        /// <summary>
        /// Locked is stored as 0 and unlocked as 1, both masked. The getter only reports unlocked
        /// when the unmasked value is exactly 1, so any other stored value reads as locked.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return !((this.mIsLocked ^ PublicHolder.Instance.GlobalData.myintSecretor) == 1);
            }
            set
            {
                this.mIsLocked = (value ? 0 : 1) ^ PublicHolder.Instance.GlobalData.myintSecretor;
            }
        }

        public UnlockType TypeOfUnlock
        {
            get { return unlockType; }
        }

        /// <summary>
        /// Returns the plain unlock cost, whose meaning depends on TypeOfUnlock. Phenix, for
        /// example, reads 100, which AddPiece compares against pieces.
        /// </summary>
        public uint UnlockCost
        {
            get { return this.iUnlockCost ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
        }

        /// <summary>
        /// Pieces collected toward a piece unlock. The setter masks and the getter unmasks, so
        /// assigning and reading round-trips the plain number.
        /// </summary>
        public uint HavePiece
        {
            get { return this.iHavePiece ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
            set
            {
                this.iHavePiece = value ^ PublicHolder.Instance.GlobalData.myuintSecretor;
            }
        }

        public int FlyDistance
        {
            get { return mFlyDistance ^ PublicHolder.Instance.GlobalData.myintSecretor; }
        }

        public int DragonScoreAdd
        {
            get { return mDragonScoreAdd ^ PublicHolder.Instance.GlobalData.myintSecretor; }
        }

        public bool HasFeed
        {
            get { return mHasFeed; }
            set { mHasFeed = value; }
        }

        public DateTime TimeToGetReward { get { return this.mTimeToGetReward; } }

        public int FeedNum { get { return mFeedNum; } }

        /// <summary>
        /// True only while a feed is active and the current local time has reached the reward time
        /// set by ResetFeedState.
        /// </summary>
        public bool CheckIfFeedReward()
        {
            return mHasFeed && DateTime.Now >= mTimeToGetReward;
        }

        /// <summary>
        /// Loads feeding state from three server strings. A nonzero feed flag starts a timer that
        /// many seconds from now. Unparsable seconds become 0, so the reward is due at once. A zero
        /// or unparsable flag clears HasFeed but leaves the previous reward time in place. The feed
        /// count is replaced in all cases, defaulting to 0.
        /// </summary>
        public void ResetFeedState(string _hasFeed, string _timeLeft, string _num)
        {
            byte hasFeed = 0;
            if (!byte.TryParse(_hasFeed, out hasFeed))
            {
                hasFeed = 0;
            }
            if (hasFeed == 0)
            {
                this.mHasFeed = false;
            }
            else
            {
                this.mHasFeed = true;
                uint uiTimeLeft = 0;
                if (!uint.TryParse(_timeLeft, out uiTimeLeft))
                {
                    uiTimeLeft = 0;
                }
                this.mTimeToGetReward = DateTime.Now.AddSeconds(uiTimeLeft);
            }
            int feedNum = 0;
            if (!int.TryParse(_num, out feedNum))
            {
                feedNum = 0;
            }
            this.mFeedNum = feedNum;
        }

        /// <summary>
        /// Formats the time until TimeToGetReward with hour, minute and second suffixes, showing at
        /// most two units. For 1h05m it gives hours then ":5" minutes. For 3m20s it gives minutes
        /// then ":20" seconds. For 45s it gives seconds only. Once the reward time has passed it
        /// returns an empty string. Only the Hours, Minutes and Seconds components are used, not
        /// Days.
        /// </summary>
        public string GetTimeLeft()
        {
            string str = string.Empty;
            if (DateTime.Now <= this.TimeToGetReward)
            {
                TimeSpan deltaTime = this.TimeToGetReward - DateTime.Now;
                if (deltaTime.Hours > 0)
                {
                    str = str + deltaTime.Hours + "小时";
                    if (deltaTime.Minutes > 0)
                    {
                        str = str + ":" + deltaTime.Minutes + " 分钟";
                    }
                }
                else
                {
                    if (deltaTime.Minutes > 0)
                    {
                        str = str + deltaTime.Minutes + "分钟";
                        if (deltaTime.Seconds > 0)
                        {
                            str = str + ":" + deltaTime.Seconds + "秒";
                        }
                    }
                    else
                    {
                        if (deltaTime.Seconds >= 0)
                        {
                            str = str + deltaTime.Seconds + "秒";
                        }
                    }
                }
            }
            return str;
        }
        /// <summary>
        /// Clears the lock only; the isToServer argument does not affect what this method does.
        /// </summary>
        public void Unlock(bool isToServer = true)
        {
            this.IsLocked = false;
        }

        /// <summary>
        /// Resets level from a string. The lock follows the level, so level 0 or unparsable text
        /// locks the dragon and any level of 1 or more unlocks it.
        /// </summary>
        public void Reset(string _lv)
        {
            byte _level;
            if (!byte.TryParse(_lv, out _level))
            {
                _level = 0;
            }
            this.Level = _level;
            this.IsLocked = (_level < 1);
        }

        /// <summary>
        /// Adds pieces toward unlocking and returns true only when this call unlocks the dragon. An
        /// already unlocked dragon gets nothing and returns false. For example, with UnlockCost 100
        /// and 95 pieces, adding 10 reaches 105 ≥ 100, so pieces are capped at 100, the dragon
        /// unlocks and the call returns true. Adding 3 instead stores 98 and returns false.
        /// </summary>
        public bool AddPiece(uint iPiece = 1)
        {
            if (false == IsLocked)
            {
                return false;
            }

            if (HavePiece + iPiece >= UnlockCost)
            {
                // Copies the still-masked cost field directly, which works because pieces and cost
                // are masked with the same myuintSecretor.
                this.iHavePiece = iUnlockCost;
                Unlock(true);

                return true;
            }

            // Addition binds tighter than ^, so the plain sum is computed first and then masked
            // before storing.
            this.iHavePiece = this.HavePiece + iPiece ^ PublicHolder.Instance.GlobalData.myuintSecretor;

            return false;
        }
    }

    /// <summary>
    /// Coin and hammer cost for one sword upgrade. The getters unmask with myintSecretor, but the
    /// setters store the value unchanged, so callers must assign values that are already masked for
    /// the getters to return plain numbers.
    /// </summary>
    public class SwordUpgradeCost
    {
        private int mCoinCost;
        private int mHammerCost;

        public SwordUpgradeCost()
        {
        }

        public int CoinCost
        {
            get
            {
                return this.mCoinCost ^ PublicHolder.Instance.GlobalData.myintSecretor;
            }
            set
            {
                this.mCoinCost = value;
            }
        }

        public int HammerCost
        {
            get
            {
                return this.mHammerCost ^ PublicHolder.Instance.GlobalData.myintSecretor;
            }
            set
            {
                this.mHammerCost = value;
            }
        }
    }

    public partial class SwordProperty
    {
        private SwordName name;
        private int mLevel;
        private float mSkillTime;
        private int mIsLocked;
        private UnlockType unlockType;
        private readonly uint iUnlockCost;
        private uint iHavePiece;
        private uint iMinLevelToUse;
        private uint minSkillUsed;
        private readonly int[] mSwordUpCoin;
        private readonly int[] mSwordUpHammer;
        private byte mWeaponStar;
        private int mMaxLevel;
    }

    /// <summary>
    /// Handles the competition status reply. It reads the seconds value in row 0, column 2 and sets
    /// mNextCompetitionBonusTime that far from now. Text that cannot be parsed counts as 43200
    /// seconds. An exception, such as a missing cell, or a failed or null reply, sets
    /// mNextOpenCompetitionTime 86400 seconds ahead instead.
    /// </summary>
    void OnGetCompetitionStatus(bool isSuccess, Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionStatus_Event -= OnGetCompetitionStatus;
        bool bValid = false;
        if (isSuccess && tab != null)
        {
            try
            {
                int iStatus = 0;
                if (!int.TryParse(tab.Value[0][2], out iStatus))
                {
                    iStatus = 43200;
                }
                this.mNextCompetitionBonusTime = DateTime.Now.AddSeconds(iStatus);
                bValid = true;
            }
            catch (Exception ex)
            {
                print("OnGetCompetitionStatus Fail: " + ex.Message);
            }
        }
        if (!bValid)
        {
            this.mNextOpenCompetitionTime = DateTime.Now.AddSeconds(86400);
        }

        // Next step of the loading chain. Unsubscribing before subscribing keeps the handler
        // attached exactly once even if it was still registered.
        if (mIsSystemLoading)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetCurrentOnlineNoticeInfo_Event -= OnGetCurrentOnlineNoticeInfo;
            PublicHolder.Instance.NetworkCallback.Callback_GetCurrentOnlineNoticeInfo_Event += OnGetCurrentOnlineNoticeInfo;
            client.GetCurrentOnlineNoticeInfo(true);
        }
    }
	
	/// <summary>
	/// Registers each returned row as an online notice, using columns 0 and 3 and the row position
	/// as its index. This runs whether or not the request succeeded, and it ends system loading.
	/// </summary>
	void OnGetCurrentOnlineNoticeInfo(bool isSuccess, Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetCurrentOnlineNoticeInfo_Event -= OnGetCurrentOnlineNoticeInfo;
        if (isSuccess && tab != null)
        {
            for (int i = 0; i < tab.Value.Count; i++)
            {
                NoticeSystem.AddOnlineNotice(tab.Value[i][0], tab.Value[i][3], i);
            }
        }

        if (mIsSystemLoading)
        {
            mIsSystemLoading = false;
        }
    }

    /// <summary>
    /// Handles the login reward reply. Outside system loading it hides the wait circle first. A
    /// successful reply needs at least one row and more than 17 fields. Row 0 then holds a prize
    /// time at column 0 followed by alternating byte and uint values in columns 1–17. Every parse
    /// failure falls back to 0.
    /// </summary>
    void OnGetLoginReward(bool isSuccess, Table tab)
    {
        if (!mIsSystemLoading)
        {
            CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        }

        PublicHolder.Instance.NetworkCallback.Callback_GetLoginRecord_Event -= OnGetLoginReward;
        if (isSuccess)
        {
            if (tab != null && tab.Value.Count > 0 && tab.FieldCount > 17)
            {
                uint uiPrize = 0;
                if (!uint.TryParse(tab.Value[0][0], out uiPrize))
                { uiPrize = 0; }

                byte by = 0;
                if (!byte.TryParse(tab.Value[0][1], out by))
                { by = 0; }

                byte bg = 0;
                if (!byte.TryParse(tab.Value[0][2], out bg))
                { bg = 0; }

                uint uiFstLastTime = 0;
                if (!uint.TryParse(tab.Value[0][3], out uiFstLastTime))
                { uiFstLastTime = 0; }

                byte bsn = 0;
                if (!byte.TryParse(tab.Value[0][4], out bsn))
                { bsn = 0; }

                uint uiSndLastTime = 0;
                if (!uint.TryParse(tab.Value[0][5], out uiSndLastTime))
                { uiSndLastTime = 0; }

                byte btn = 0;
                if (!byte.TryParse(tab.Value[0][6], out btn))
                { btn = 0; }

                uint uiTrdLastTime = 0;
                if (!uint.TryParse(tab.Value[0][7], out uiTrdLastTime))
                { uiTrdLastTime = 0; }

                byte bfn = 0;
                if (!byte.TryParse(tab.Value[0][8], out bfn))
                { bfn = 0; }

                uint uiFthLastTime = 0;
                if (!uint.TryParse(tab.Value[0][9], out uiFthLastTime))
                { uiFthLastTime = 0; }

                byte bsxn = 0;
                if (!byte.TryParse(tab.Value[0][10], out bsxn))
                { bsxn = 0; }

                uint uiSthLastTime = 0;
                if (!uint.TryParse(tab.Value[0][11], out uiSthLastTime))
                { uiSthLastTime = 0; }

                byte beno = 0;
                if (!byte.TryParse(tab.Value[0][12], out beno))
                { beno = 0; }

                uint uiEthTime = 0;
                if (!uint.TryParse(tab.Value[0][13], out uiEthTime))
                { uiEthTime = 0; }

                byte bnon = 0;
                if (!byte.TryParse(tab.Value[0][14], out bnon))
                { bnon = 0; }

                uint uiNthTime = 0;
                if (!uint.TryParse(tab.Value[0][15], out uiNthTime))
                { uiNthTime = 0; }

                byte btth = 0;
                if (!byte.TryParse(tab.Value[0][16], out btth))
                { btth = 0; }

                uint uiTthTime = 0;
                if (!uint.TryParse(tab.Value[0][17], out uiTthTime))
                { uiTthTime = 0; }

                // Unsigned subtraction: unless the first time is exactly 86400 seconds past the
                // prize value, by is reset to 0. For example, prize 1000 and first time 87400 keep
                // by, while 88000 clears it.
                if (uiFstLastTime - uiPrize != 24 * 3600)
                {
                    by = 0;
                }

                // Equal first time and prize value means no daily reward is offered. Otherwise by
                // is limited to 0–6 before all seventeen values go to LoadNormalDailyReward in
                // column order.
                if (uiFstLastTime != uiPrize)
                {
                    if (by > 6)
                    {
                        by = 0;
                    }

                    DailyRewardSingleton.LoadNormalDailyReward(by, bg, uiFstLastTime, bsn, uiSndLastTime, btn, uiTrdLastTime
                        , bfn, uiFthLastTime, bsxn, uiSthLastTime, beno, uiEthTime, bnon, uiNthTime, btth, uiTthTime);
                }
                else
                {
                    DailyRewardSingleton.HasDailyReward = false;
                }
            }
            else
            {
                if (null != tab)
                {
                    print(" login reward num is " + tab.Value.Count + " field count is " + tab.FieldCount);
                }
            }
        }
        else
        {
            if (null != tab && null != tab.Value && tab.Value.Count > 0)
            {
                Debug.Log(" fail on get login reward" + tab.Value[0][0]);
            }
            else
            {
                Debug.Log(" fail on get login reward");
            }
        }

        // Both loading modes then request system activity. The new-loading path also shows the
        // wait circle, which the normal loading path leaves as is.
        if (mIsSystemLoading)
        {
            PublicHolder.Instance.NetworkCallback.Callback_ReadSystemActivity_Event -= OnReadSystemActivity;
            PublicHolder.Instance.NetworkCallback.Callback_ReadSystemActivity_Event += OnReadSystemActivity;
            client.ReadSystemActivity(myId, 0, true);
        }

        if (IsNewSystemLoading)
        {
            PublicHolder.Instance.NetworkCallback.Callback_ReadSystemActivity_Event -= OnReadSystemActivity;
            PublicHolder.Instance.NetworkCallback.Callback_ReadSystemActivity_Event += OnReadSystemActivity;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            client.ReadSystemActivity(myId, 0, true);
        }
    }

    /// <summary>
    /// Handles the competition reward reply. It always requests competition status again. Then it
    /// either reads one rank value, when there is at most one field, or rebuilds
    /// AllCompetitionsRewards from one row per player. A failed or empty reply leaves the reward
    /// list untouched.
    /// </summary>
    void OnReadCompetitionReward(bool isSuccess, Table tab)
    {
        if (!mIsSystemLoading)
        {
            CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        }

        PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event -= OnReadCompetitionReward;

        GetCompetitionStatusFromServer();

        if (isSuccess && null != tab && null != tab.Value && tab.Value.Count > 0)
        {
            this.AllCompetitionsRewards.Clear();

            // In single-rank form the server rank is converted to zero-based by subtracting 1 and
            // then masked into mCurRank. For example, "5" stores 4. Unparsable text stores
            // iMaxRankListCount without the decrement.
            if (1 >= tab.FieldCount)
            {
                int iRank = iMaxRankListCount;
                if (!int.TryParse(tab.Value[0][0], out iRank))
                {
                    iRank = iMaxRankListCount;
                }
                else
                {
                    --iRank;
                }
                this.mCurRank = iRank ^ myintSecretor;
                isShowRankRewardWithoutBoard = true;
            }
            else
            {
                for (int i = 0; i < tab.Value.Count; ++i)
                {
                    uint _id = 0;
                    if (!uint.TryParse(tab.Value[i][0], out _id))
                    {
                        continue;
                    }

                    if (_id == PublicHolder.Instance.GlobalData.myId)
                    {
                        byte bTemp = 0;
                        // Column 11 is only read when the table has that many fields. Otherwise
                        // bTemp stays 0. A value of 0 or above PoolKind becomes 1, so lastPoolType
                        // is always between 0 and PoolKind − 1.
                        if (tab.FieldCount > 11 && !byte.TryParse(tab.Value[i][11], out bTemp))
                        {
                            bTemp = 0;
                        }

                        if (0 >= bTemp || bTemp > PublicHolder.Instance.GlobalData.PoolKind)
                        {
                            bTemp = 1;
                        }

                        PublicHolder.Instance.GlobalData.lastPoolType = (PoolType)(bTemp - 1);
                    }

                    string _nickname = tab.Value[i][1].Trim();
                    if (string.IsNullOrEmpty(_nickname))
                    {
                        _nickname = "Player";
                    }

                    uint _competiAmount = 0;
                    if (!uint.TryParse(tab.Value[i][2], out _competiAmount))
                    {
                        _competiAmount = 0;
                    }

                    uint _killAmount = 0;
                    uint _rank = 0;
                    if (!uint.TryParse(tab.Value[i][3], out _rank))
                    {
                        _rank = 0;
                    }

                    // Ninja and sword indexes outside 0..Kind−1, unparsable indexes, or a level
                    // column of 0 all fall back to XiaoHei and SwordName.Default.
                    NinjaName _Ninja = NinjaName.XiaoHei;
                    int _ninja = -1;
                    if (int.TryParse(tab.Value[i][4], out _ninja))
                    {
                        if (_ninja >= 0 && _ninja < PublicHolder.Instance.GlobalData.NinjaKind)
                        {
                            _Ninja = (NinjaName)_ninja;
                        }
                    }

                    byte _ve = 0;
                    if (!byte.TryParse(tab.Value[i][5], out _ve))
                    {
                        _ve = 0;
                    }

                    if (_ve <= 0)
                    {
                        _Ninja = NinjaName.XiaoHei;
                    }

                    SwordName _Sword = SwordName.Default;
                    int _sword = -1;
                    if (int.TryParse(tab.Value[i][6], out _sword))
                    {
                        if (_sword >= 0 && _sword < PublicHolder.Instance.GlobalData.SwordKind)
                        {
                            _Sword = (SwordName)_sword;
                        }
                    }

                    byte __ve = 0;
                    if (!byte.TryParse(tab.Value[i][7], out __ve))
                    {
                        __ve = 0;
                    }
                    if (0 >= __ve)
                    {
                        _Sword = SwordName.Default;
                    }

                    // Server dragon indexes are shifted by one because enum value 0 is Nothing.
                    // Index 0 becomes DragonName value 1, and indexes at or beyond DragonKind − 1
                    // become Nothing.
                    DragonName _Dragon = DragonName.Nothing;
                    int _dragon = -1;
                    if (!int.TryParse(tab.Value[i][8], out _dragon))
                    {
                        _dragon = 0;
                    }
                    if (_dragon >= 0 && _dragon < PublicHolder.Instance.GlobalData.DragonKind - 1)
                    {
                        _Dragon = (DragonName)(_dragon + 1);
                    }
                    else
                    {
                        _Dragon = DragonName.Nothing;
                    }

                    byte ___ve = 0;
                    if (!byte.TryParse(tab.Value[i][9], out ___ve))
                    {
                        ___ve = 0;
                    }

                    // A dragon level of 0 clears the dragon. Otherwise the level is made
                    // zero-based, so server level 3 is stored as 2.
                    if (0 >= ___ve)
                    {
                        _Dragon = DragonName.Nothing;
                    }
                    else
                    {
                        --___ve;
                    }

                    byte btemp = 0;
                    if (!byte.TryParse(tab.Value[i][10], out btemp))
                    {
                        btemp = 0;
                    }
                    TitleName _titleName = (TitleName)btemp;

                    // The kill amount passed here is always 0, since no column is read into
                    // _killAmount.
                    this.AllCompetitionsRewards.AddCompetitionProperty(_id, _nickname, _killAmount, _rank,
                        _Ninja, _ve, _Sword, __ve,
                        _competiAmount, _titleName, _Dragon, ___ve);
                }

                // The ranks are recomputed once after every row is added, and then the reward
                // board is flagged for display.
                AllCompetitionsRewards.ResetAllRank(true);
                this.isShowRankRewardWithBoard = true;
            }
        }
        else
        {
            print(" first place no reward");
        }

        if (IsNewSystemLoading)
        {
            CSNinja.singleNinja.NewLoadingPopUp();
        }

    }

    public List<ContinueNinjaProperty> ListOfContinueNinja { get { return this.mListOfContinueNinja; } }

    /// <summary>
    /// Requests strangers to continue with. The reply is handled by OnGetStrangerToContinue, and
    /// the -= before += keeps it subscribed only once.
    /// </summary>
    public void GetContinueNinjaFromServer()
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetStrangerToContinue_Event -= OnGetStrangerToContinue;
        PublicHolder.Instance.NetworkCallback.Callback_GetStrangerToContinue_Event += OnGetStrangerToContinue;
        PublicHolder.Instance.GlobalData.client.GetStrangerToContinue(PublicHolder.Instance.GlobalData.myId, true);
    }

    /// <summary>
    /// Appends one ContinueNinjaProperty per valid row to mListOfContinueNinja without clearing
    /// earlier entries. Rows whose id cannot be parsed are skipped, and so are ids already in the
    /// friend list. Ninja, sword and dragon are decoded with the same fallbacks as the competition
    /// rows. The dragon level column is not present.
    /// </summary>
    void OnGetStrangerToContinue(bool isSuccess, Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetStrangerToContinue_Event -= OnGetStrangerToContinue;
        if (isSuccess)
        {
            if (tab != null)
            {
                for (int i = 0; i < tab.Value.Count; ++i)
                {
                    uint _id = 0;
                    if (!uint.TryParse(tab.Value[i][0], out _id))
                    {
                        continue;
                    }

                    string _nickname = tab.Value[i][1].Trim();
                    if (string.IsNullOrEmpty(_nickname))
                    {
                        // A blank nickname becomes "Player" followed by the result of
                        // Encrypt(_id).
                        _nickname = ("Player" + Encrypt(_id));
                    }

                    NinjaName _Ninja = NinjaName.XiaoHei;
                    int _ninja = -1;
                    if (int.TryParse(tab.Value[i][2], out _ninja))
                    {
                        if (_ninja >= 0 && _ninja < this.NinjaKind)
                        {
                            _Ninja = (NinjaName)_ninja;
                        }
                    }

                    byte _ve = 0;
                    if (!byte.TryParse(tab.Value[i][3], out _ve))
                    {
                        _ve = 0;
                    }

                    if (_ve <= 0)
                    {
                        _Ninja = NinjaName.XiaoHei;
                    }

                    SwordName _Sword = SwordName.Default;
                    int _sword = -1;
                    if (int.TryParse(tab.Value[i][4], out _sword))
                    {
                        if (_sword >= 0 && _sword < this.SwordKind)
                        {
                            _Sword = (SwordName)_sword;
                        }
                    }

                    byte __ve = 0;
                    if (!byte.TryParse(tab.Value[i][5], out __ve))
                    {
                        __ve = 0;
                    }

                    if (__ve <= 0)
                    {
                        _Sword = SwordName.Default;
                    }

                    DragonName _Dragon = DragonName.Nothing;
                    int _dragon = -1;
                    if (!int.TryParse(tab.Value[i][6], out _dragon))
                    {
                        _dragon = 0;
                    }
                    if (_dragon >= 0 && _dragon < this.DragonKind - 1)
                    {
                        _Dragon = (DragonName)(_dragon + 1);
                    }
                    else
                    {
                        _Dragon = DragonName.Nothing;
                    }

                    FriendProperty isFriend = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Find(obj => (null != obj && obj.id == _id));
                    if (null == isFriend)
                    {
                        this.mListOfContinueNinja.Add(new ContinueNinjaProperty((uint)(_id), _nickname,
                            _Ninja, _ve, _Sword, __ve, _Dragon));
                    }
                    else
                    {
                        UnityEngine.MonoBehaviour.print(" some one has the same id with your friend list name is " + isFriend.nickname);
                    }
                }
            }
            else
            {
                print(" on get stranger to continue fail inside ..");
            }
        }
        else
        {
            print(" on get stranger to continue fail ..");
        }
    }

    /// <summary>
    /// Bounds-checked lookup into PoolName, giving an empty string for any index outside the array.
    /// </summary>
    public string GetPoolName(int _idx)
    {
        if (_idx < 0 || _idx >= PoolName.Length)
        {
            return string.Empty;
        }
        return PoolName[_idx];
    }

    /// <summary>
    /// Builds the text explaining which ranks from last week's pool lead into the current pool. It
    /// uses the difference between thePoolType and lastPoolType. For example, last 2 and now 3 give
    /// a difference of 1 and the text for ranks 1–10 of pool 2. Any difference other than −1, 0 or
    /// 1 gives an empty string.
    /// </summary>
    public string GetPoolTypeDescribe()
    {
        PoolType lastPoolType = this.lastPoolType;
        PoolType nowPoolType = this.thePoolType;
        int iDelata = nowPoolType - lastPoolType;
        int iNowPool = (int)nowPoolType;
        switch (iDelata)
        {
            default:
                {
                    return string.Empty;
                }
            case 1:
                {
                    if (PoolType.Xinshou0 == lastPoolType)
                    {
                        return "上周【" + GetPoolName((int)lastPoolType) + "】1-20名的玩家会晋级到此组";
                    }
                    else
                    {
                        return "上周【" + GetPoolName((int)lastPoolType) + "】1-10名的玩家会晋级到此组";
                    }
                }
            // Same pool: the quoted range depends on the pool. The lowest named pool quotes ranks
            // 21–30, Wangzhe7 quotes 1–20, and every other pool quotes 11–20.
            case 0:
                {
                    switch (lastPoolType)
                    {
                        default:
                            {
                                return "上周【" + GetPoolName(iNowPool) + "】11-20名的玩家会分配到此组";
                            }
                        case PoolType.Xinshou0:
                            {
                                return "上周【" + GetPoolName(iNowPool) + "】21-30名的玩家会分配到此组";
                            }
                        case PoolType.Wangzhe7:
                            {
                                return "上周【" + GetPoolName(iNowPool) + "】1-20名的玩家会分配到此组";
                            }
                    }
                }
            // A difference of −1 names pool Wangzhe7 itself when that was last week's pool.
            // Otherwise it names the pool at index lastPoolType + 1.
            case -1:
                {
                    if (PoolType.Wangzhe7 == lastPoolType)
                    {
                        return "上周【" + GetPoolName((int)(lastPoolType)) + "】21-30名的玩家会分配到此组";
                    }
                    else
                    {
                        return "上周【" + GetPoolName((int)(lastPoolType + 1)) + "】21-30名的玩家会分配到此组";
                    }
                }
        }
    }

    /// <summary>
    /// Maps one less than the friend-list count to the highest reached tier among 0, 3, 5, 10, 15,
    /// 20, 25 and 30. For example, 12 entries give 11 and tier 10. When that tier is above
    /// iTotalFriendAdd, a friend-bonus refresh is requested from the server.
    /// </summary>
    public void RefreshAddFriendReward()
    {
        int fNum = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count - 1;
        if (fNum < 3)
            fNum = 0;
        else if (fNum < 5)
            fNum = 3;
        else if (fNum < 10)
            fNum = 5;
        else if (fNum < 15)
            fNum = 10;
        else if (fNum < 20)
            fNum = 15;
        else if (fNum < 25)
            fNum = 20;
        else if (fNum < 30)
            fNum = 25;
        else
            fNum = 30;
        if (fNum > iTotalFriendAdd)
        {
            PublicHolder.Instance.GlobalData.client.RefreshAddFriendBonus(myId, false);
        }
    }
}
