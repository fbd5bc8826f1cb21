/*
 * Holds several nested data classes of CSGlobalData. MessageSystem gets bulk pruning of its
 * message lists, energy-message handling and single-entry deletion followed by ReRankAllUnit.
 * DailyRewardSystem builds a seven-slot sign-in table from server values or built-in defaults.
 * OnlineNotice keeps login notice URLs and IDs in step, with a read cursor. AllPoolUnit builds
 * per-pool ranking reward tables and maps a rank to its reward band. AllPoolUnit reads PoolKind
 * from PublicHolder.Instance.GlobalData, so that value must be set before any AllPoolUnit is
 * built.
 */
using UnityEngine;
using System;
using DataFormat;
using System.Collections.Generic;
using SmoothMoves;

/// <summary>
/// 管理全局数据和基础UI界
/// </summary>
public partial class CSGlobalData : MonoBehaviour
{
    #region 消息系统剧情模式相关
    public partial class MessageSystem
    {
        /// <summary>
        /// Removes null entries and all activity and system-broadcast messages from the six message
        /// lists, and keeps the broadcast list as it was before the removal.
        /// </summary>
        public void ClearAsWish()
        {
            // The copy is taken before mListOfBroadCast is filtered, so mListOfPreBroadCast still
            // holds the unfiltered broadcast entries as a new list of the same references.
            mListOfPreBroadCast = new List<MsgUnit>(mListOfBroadCast);
            // The same predicate is used on every list: null entries go, as do the four types
            // ActivityNotPopUp, ActivityPopUp, SystemBroadcast and SystemNotBroadcast.
            mListOfFanTuan.RemoveAll((MsgUnit obj) => { if (obj == null) return true; return obj.MsgType == MsgType.ActivityNotPopUp || obj.MsgType == MsgType.ActivityPopUp || obj.MsgType == MsgType.SystemBroadcast || obj.MsgType == MsgType.SystemNotBroadcast; });
            mListOfContinueInfo.RemoveAll((MsgUnit obj) => { if (obj == null) return true; return obj.MsgType == MsgType.ActivityNotPopUp || obj.MsgType == MsgType.ActivityPopUp || obj.MsgType == MsgType.SystemBroadcast || obj.MsgType == MsgType.SystemNotBroadcast; });
            mListOfFriendInfo.RemoveAll((MsgUnit obj) => { if (obj == null) return true; return obj.MsgType == MsgType.ActivityNotPopUp || obj.MsgType == MsgType.ActivityPopUp || obj.MsgType == MsgType.SystemBroadcast || obj.MsgType == MsgType.SystemNotBroadcast; });
            mListOfActivity.RemoveAll((MsgUnit obj) => { if (obj == null) return true; return obj.MsgType == MsgType.ActivityNotPopUp || obj.MsgType == MsgType.ActivityPopUp || obj.MsgType == MsgType.SystemBroadcast || obj.MsgType == MsgType.SystemNotBroadcast; });
            mListOfSystem.RemoveAll((MsgUnit obj) => { if (obj == null) return true; return obj.MsgType == MsgType.ActivityNotPopUp || obj.MsgType == MsgType.ActivityPopUp || obj.MsgType == MsgType.SystemBroadcast || obj.MsgType == MsgType.SystemNotBroadcast; });
            mListOfBroadCast.RemoveAll((MsgUnit obj) => { if (obj == null) return true; return obj.MsgType == MsgType.ActivityNotPopUp || obj.MsgType == MsgType.ActivityPopUp || obj.MsgType == MsgType.SystemBroadcast || obj.MsgType == MsgType.SystemNotBroadcast; });
        }
        public bool CheckContainEnergyUnit()
        {
            // Only mListOfFanTuan is searched. Null entries are skipped rather than treated as
            // energy messages.
            for (int i = 0; i < mListOfFanTuan.Count; ++i)
            {
                var temp = mListOfFanTuan[i];
                if (temp != null && temp.MsgType == MsgType.Energy)
                {
                    return true;
                }
            }
            return false;
        }
        public void RemoveAllEnergyUnit()
        {
            // Walks from the end so that RemoveAt shifts only entries already visited, and no
            // index is skipped.
            for (int i = mListOfFanTuan.Count - 1; i >= 0; --i)
            {
                var temp = mListOfFanTuan[i];
                // Null entries are dropped along with Energy messages.
                if (temp == null || temp.MsgType == MsgType.Energy)
                {
                    mListOfFanTuan.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// _type picks the list (1 FanTuan, 2 ContinueInfo, 3 FriendInfo, 4 System) and _idx the
        /// entry to delete.
        /// </summary>
        public void ExeMsg(int _type, int _idx)
        {
            switch (_type)
            {
                case 1:
                    // An index outside the list is ignored rather than throwing, for example _idx
                    // 5 on a 3-entry list.
                    if (_idx >= 0 && _idx < mListOfFanTuan.Count)
                    {
                        mListOfFanTuan.RemoveAt(_idx);
                    }
                    break;
                case 2:
                    if (_idx >= 0 && _idx < mListOfContinueInfo.Count)
                    {
                        mListOfContinueInfo.RemoveAt(_idx);
                    }
                    break;
                case 3:
                    if (_idx >= 0 && _idx < mListOfFriendInfo.Count)
                    {
                        mListOfFriendInfo.RemoveAt(_idx);
                    }
                    break;
                case 4:
                    if (_idx >= 0 && _idx < mListOfSystem.Count)
                    {
                        mListOfSystem.RemoveAt(_idx);
                    }
                    break;
                default:
                    break;
            }

            // Runs even when nothing was removed or _type matched no case, so the list for _type
            // is always re-ranked.
            ReRankAllUnit(_type);
        }
    }
    #endregion 消息系统

    #region 关于广播消息的数据
    /// <summary>
    /// Declares no fields or methods.
    /// </summary>
    public class RankData
    {
        /// <summary>
        /// 存储消息排序用
        /// </summary>


        public RankData()
        {
        }
    }
    #endregion

    #region 每日签到系统

    /// <summary>
    /// Holds the seven-day sign-in reward table, the received tag, today's value and whether
    /// rewards are pending. Only LoadNormalDailyReward and the HasDailyReward setter change this
    /// state.
    /// </summary>
    public class DailyRewardSystem
    {
        /// <summary>
        /// One unit per sign-in day, index 0 being day 1.
        /// </summary>
        private DailyRewardUnit[] mTheDailyRewarUnits;
        /// <summary>
        /// Stores _count from LoadNormalDailyReward unchanged.
        /// </summary>
        private byte mReceivedDailyRewardTag;
        private bool mHasDailyReward;
        private uint mToday;
        private bool mIsFirst7Day;

        public DailyRewardSystem()
        {
            // Every slot is created up front, so LoadNormalDailyReward can call InitDailyUnit on
            // each index without null checks.
            mTheDailyRewarUnits = new DailyRewardUnit[7];
            for (int i = 0; i < mTheDailyRewarUnits.Length; ++i)
            {
                mTheDailyRewarUnits[i] = new DailyRewardUnit();
            }
        }

        public DailyRewardUnit[] TheDailyRewardUnits
        {
            get { return mTheDailyRewarUnits; }
        }

        public byte ReceivedDailyRewardTag
        {
            get { return mReceivedDailyRewardTag; }
        }

        public bool HasDailyReward
        {
            get { return mHasDailyReward; }
            set { mHasDailyReward = value; }
        }

        public uint Today
        {
            get { return mToday; }
        }

        public bool IsFirst7Day
        {
            get { return mIsFirst7Day; }
        }

        /// <summary>
        /// Marks a reward as available and fills all seven slots. Slot k (0-based) takes the passed
        /// type and amount only when _stage is at least k+1, and otherwise takes a built-in
        /// default. Example: with _stage 3, slots 0–2 use _type0.._type2, and slots 3–6 get Jade
        /// 40, Coin 2888, Coin 5888 and Dragon 1.
        /// </summary>
        public void LoadNormalDailyReward(byte _count, byte _stage, uint _today, byte _type0, uint _amount0, byte _type1, uint _amount1, byte _type2, uint _amount2, byte _type3,
                    uint _amount3, byte _type4, uint _amount4, byte _type5, uint _amount5, byte _type6, uint _amount6)
        {
            mHasDailyReward = true;
            mReceivedDailyRewardTag = _count;
            mToday = _today;
            // Byte type values are cast straight to DailyRewardType without range checks.
            if (_stage < 1)
                mTheDailyRewarUnits[0].InitDailyUnit(DailyRewardType.Coin, 588);
            else
                mTheDailyRewarUnits[0].InitDailyUnit((DailyRewardType)_type0, _amount0);

            if (_stage < 2)
                mTheDailyRewarUnits[1].InitDailyUnit(DailyRewardType.Jade, 100);
            else
                mTheDailyRewarUnits[1].InitDailyUnit((DailyRewardType)_type1, _amount1);

            if (_stage < 3)
                mTheDailyRewarUnits[2].InitDailyUnit(DailyRewardType.Coin, 1288);
            else
                mTheDailyRewarUnits[2].InitDailyUnit((DailyRewardType)_type2, _amount2);

            if (_stage < 4)
                mTheDailyRewarUnits[3].InitDailyUnit(DailyRewardType.Jade, 40);
            else
                mTheDailyRewarUnits[3].InitDailyUnit((DailyRewardType)_type3, _amount3);

            if (_stage < 5)
                mTheDailyRewarUnits[4].InitDailyUnit(DailyRewardType.Coin, 2888);
            else
                mTheDailyRewarUnits[4].InitDailyUnit((DailyRewardType)_type4, _amount4);

            if (_stage < 6)
                mTheDailyRewarUnits[5].InitDailyUnit(DailyRewardType.Coin, 5888);
            else
                mTheDailyRewarUnits[5].InitDailyUnit((DailyRewardType)_type5, _amount5);

            if (_stage < 7)
                mTheDailyRewarUnits[6].InitDailyUnit(DailyRewardType.Dragon, 1);
            else
                mTheDailyRewarUnits[6].InitDailyUnit((DailyRewardType)_type6, _amount6);

            // True whenever slot 6 fell back to its default. This method only ever sets the flag
            // to true.
            if (_stage < 7)
                mIsFirst7Day = true;
        }
    }

    /// <summary>
    /// A reward type and amount pair, changed only through InitDailyUnit.
    /// </summary>
    public class DailyRewardUnit
    {
        private DailyRewardType mRewardType;
        private uint mRewardNum;
        public DailyRewardType RewardType
        {
            get { return mRewardType; }
        }

        public uint RewardNum
        {
            get { return mRewardNum; }
        }

        public void InitDailyUnit(DailyRewardType _rewardType, uint _rewardNum)
        {
            mRewardType = _rewardType;
            mRewardNum = _rewardNum;
        }
    }
    #endregion 每日签到系统

    #region 关于连续消除友情点
    /// <summary>
    /// Read-only snapshot of a player's id, name, ninja, sword and dragon with their levels, set
    /// once by the constructor.
    /// </summary>
    public class ContinueNinjaProperty
    {
        private uint mId;
        private string mName;
        private NinjaName mNinja;
        private byte mNinjaLv;
        private SwordName mSword;
        private byte mSwordLv;
        private DragonName mDragon;
        public ContinueNinjaProperty(uint _id, string _name, NinjaName _ninja, byte _ninjaLv,
            SwordName _swordName, byte _swordLv, DragonName _dragon)
        {
            mId = _id;
            mName = _name;
            mNinja = _ninja;
            mNinjaLv = _ninjaLv;
            mSword = _swordName;
            mSwordLv = _swordLv;
            mDragon = _dragon;
        }

        public uint Id
        {
            get { return mId; }
        }
        public string Name
        {
            get { return mName; }
        }
        public NinjaName Ninja
        {
            get { return mNinja; }
        }
        public byte NinjaLv
        {
            get { return mNinjaLv; }
        }
        public SwordName Sword
        {
            get { return mSword; }
        }
        public byte SwordLv
        {
            get { return mSwordLv; }
        }
        public DragonName Dragon
        {
            get { return mDragon; }
        }
    }

    #endregion

    #region 登陆面板上的活动公告URL等数据
    /// <summary>
    /// Notice URLs and their numeric IDs are kept in two parallel lists, plus a byte cursor that
    /// GetLoadingOnlineNoticeAddress moves forward.
    /// </summary>
    public class OnlineNotice
    {
        private List<MsgUnit> mListOfOnlineNotice;
        private byte mOnlineIndex;

        /// <summary>
        /// Index i here pairs with index i in mOnlineNoticeID. AddOnlineNotice and ClearNoticeList
        /// change both lists together to keep them aligned.
        /// </summary>
        private List<string> mOnlineNoticeAddress;
        public List<string> OnlineNoticeAddress;
        private byte mOnlineNoticeCount;


        /// <summary>
        /// 活动公告ID
        /// </summary>
        private List<uint> mOnlineNoticeID;
        public OnlineNotice()
        {
            mOnlineNoticeAddress = new List<string>();
            mListOfOnlineNotice = new List<MsgUnit>();
            mOnlineNoticeID = new List<uint>();
            mOnlineIndex = 0;
        }

        public List<MsgUnit> ListOfOnlineNotice
        {
            get { return mListOfOnlineNotice; }
        }

        public byte OnlineIndex
        {
            get { return mOnlineIndex; }
        }

        /// <summary>
        /// True while the cursor has not yet handed out every stored address.
        /// </summary>
        public bool HasOnlineNotice
        {
            get { return mOnlineIndex < mOnlineNoticeAddress.Count; }
        }

        /// <summary>
        /// The count is narrowed to a byte, so counts above 255 wrap.
        /// </summary>
        public byte OnlineNoticeCount
        {
            get { return (byte)mOnlineNoticeAddress.Count; }
        }
        public List<uint> OnlineNoticeId
        {
            get { return mOnlineNoticeID; }
        }
        public void ClearNoticeList()
        {
            mOnlineNoticeAddress.Clear();
            mOnlineNoticeID.Clear();
        }
        /// <summary>
        /// _title must parse as a uint ID. If it does not, neither list changes, so an ID and its
        /// URL are always added or skipped together.
        /// </summary>
        public void AddOnlineNotice(string _notice, string _title, int _idx)
        {
            uint idTemp = 0;
            if (!uint.TryParse(_title, out idTemp))
            {
                // 解析错误
                return;
            }
            else
            {
                mOnlineNoticeID.Add(idTemp);
                mOnlineNoticeAddress.Add(_notice);
            }
        }

        public string GetUrlByOnticeId(uint id)
        {
            // With duplicate IDs, the URL of the first match is returned. An unknown ID gives
            // string.Empty.
            int indexTemp = mOnlineNoticeID.IndexOf(id);
            if (indexTemp < 0 || indexTemp >= mOnlineNoticeAddress.Count)
            {
                return string.Empty;
            }
            return mOnlineNoticeAddress[indexTemp];
        }

        /// <summary>
        /// Returns the next address and advances the cursor, then returns string.Empty once all
        /// addresses have been handed out.
        /// </summary>
        public string GetLoadingOnlineNoticeAddress()
        {
            if (mOnlineIndex < mOnlineNoticeAddress.Count)
            {
                string noticeAddress = mOnlineNoticeAddress[mOnlineIndex];
                ++mOnlineIndex;
                return noticeAddress;
            }

            return string.Empty;
        }

        /// <summary>
        /// Random access by index. It does not move the cursor, and an out-of-range index gives
        /// string.Empty.
        /// </summary>
        public string GetCurrentOnlineNoticeAddress(int _idx)
        {
            if (_idx < 0 || _idx >= mOnlineNoticeAddress.Count)
                return string.Empty;
            return mOnlineNoticeAddress[_idx];
        }
    }
    #endregion

    #region 关于签到下载完成帮助提示
    public delegate void BeginLoad();
    #endregion

    #region 关于加载后游戏数据的回调函数
    public delegate void LoadingStatus(string sStatus);
    // 表示读取到xml标记系统消息时调用的函数
    public delegate void EventOnReadMessage(int num);
    #endregion

    #region 关于账号冻结
    public delegate void OnFronzenAccount(string unfreezeTime, string freezeReason);
    #endregion

    #region 排行榜相关
    /// <summary>
    /// Fame and coin reward for one rank band, fixed at construction.
    /// </summary>
    public class PoolUnit
    {
        private int mFame;
        private int mCoin;
        public PoolUnit(int _fame, int _coin)
        {
            mFame = _fame;
            mCoin = _coin;
        }

        public int Fame
        {
            get { return mFame; }
        }
        public int Coin
        {
            get { return mCoin; }
        }
    }

    /// <summary>
    /// Reward tables for one ranking pool: seven rank bands of fame and coin, per-pool medal
    /// counts, and the first-place rewards of all eight pools.
    /// </summary>
    public class AllPoolUnit
    {
        private PoolUnit[] mAllUnits;

        private int[] mFameReward;
        private int[] mCoinReward;

        private int[] mMedal;

        public AllPoolUnit(int _poolIndex)
        {
            // mAllUnits and mMedal are sized by PoolKind, but exactly seven bands are filled
            // below. PoolKind must therefore be at least 7, and any slots past index 6 stay null.
            int kindNum = PublicHolder.Instance.GlobalData.PoolKind;
            int[] fameTemp = new int[0];
            int[] coinTemp = new int[0];
            mAllUnits = new PoolUnit[kindNum];
            mMedal = new int[kindNum];
            for (int i = 0; i < kindNum; ++i)
            {
                mMedal[i] = 0;
            }

            // Pool indexes 0–7 each pick a band table. Any other index falls back to the pool-0
            // values.
            switch (_poolIndex)
            {
                case 0:
                    {
                        fameTemp = new int[] { 100, 90, 80, 70, 60, 50, 50 };
                        coinTemp = new int[] { 0, 0, 0, 0, 0, 0, 0 };
                    }
                    break;
                case 1:
                    {
                        fameTemp = new int[] { 120, 110, 100, 90, 80, 75, 70 };
                        coinTemp = new int[] { 3500, 3000, 2500, 2000, 1500, 1000, 1000 };
                    }
                    break;
                case 2:
                    {
                        fameTemp = new int[] { 130, 120, 110, 100, 90, 85, 80 };
                        coinTemp = new int[] { 6000, 5000, 4000, 3500, 3000, 2500, 2000 };
                    }
                    break;
                case 3:
                    {
                        fameTemp = new int[] { 150, 140, 130, 120, 110, 100, 90 };
                        coinTemp = new int[] { 8000, 7000, 6000, 5500, 5000, 4500, 4000 };
                    }
                    break;
                case 4:
                    {
                        fameTemp = new int[] { 170, 160, 150, 140, 130, 120, 110 };
                        coinTemp = new int[] { 12000, 11000, 10000, 9000, 8000, 7000, 6000 };
                    }
                    break;
                case 5:
                    {
                        fameTemp = new int[] { 190, 180, 170, 160, 150, 140, 130 };
                        coinTemp = new int[] { 14000, 13000, 12000, 11000, 10000, 9500, 9000 };
                    }
                    break;
                case 6:
                    {
                        fameTemp = new int[] { 210, 200, 190, 180, 170, 160, 150 };
                        coinTemp = new int[] { 18000, 17000, 16000, 15000, 14000, 13000, 12000 };
                    }
                    break;
                case 7:
                    {
                        fameTemp = new int[] { 230, 220, 210, 200, 190, 180, 170 };
                        coinTemp = new int[] { 20000, 19000, 18000, 17000, 16000, 15500, 15000 };
                    }
                    break;
                default:
                    {
                        fameTemp = new int[] { 100, 90, 80, 70, 60, 50, 50 };
                        coinTemp = new int[] { 0, 0, 0, 0, 0, 0, 0 };
                    }
                    break;
            }

            // Band i gets fameTemp[i] and coinTemp[i], with band 0 holding the rank-1 reward.
            for (int i = 0; i < 7; ++i)
            {
                mAllUnits[i] = new PoolUnit(fameTemp[i], coinTemp[i]);
            }

            // Entry p equals the first-band value of pool p above, for example pool 2 gives 130
            // fame and 6000 coin.
            mFameReward = new int[] { 100, 120, 130, 150, 170, 190, 210, 230 };
            mCoinReward = new int[] { 0, 3500, 6000, 8000, 12000, 14000, 18000, 20000 };
        }
        public PoolUnit[] AllUnits
        {
            get { return mAllUnits; }
        }

        public int[] FameReward
        {
            get { return mFameReward; }
        }

        public int[] CoinReward
        {
            get { return mCoinReward; }
        }

        public int[] Medal
        {
            get { return mMedal; }
        }

        /// <summary>
        /// Parses a 1-based pool number and a medal count from text. A count that fails to parse
        /// becomes 0.
        /// </summary>
        public void ResetMedalNum(string _idx, string _num)
        {
            int indexTemp = 0;
            if (!int.TryParse(_idx, out indexTemp))
            {
                indexTemp = 0;
            }

            // Only values in 1..PoolKind are turned into 0-based indexes, for example "3" writes
            // slot 2. Other values are used unchanged, so "0" and unparseable text both write slot
            // 0.
            if (indexTemp >= 1 && indexTemp <= PublicHolder.Instance.GlobalData.PoolKind)
            {
                indexTemp--;
            }

            int medalNum = 0;
            if (!int.TryParse(_num, out medalNum))
            {
                medalNum = 0;
            }

            mMedal[indexTemp] = medalNum;
        }

        /// <summary>
        /// Rank bands: 1, 2, 3, 4–5, 6–10 and 11–20 map to bands 0–5, and every other rank,
        /// including 0 and negatives, maps to band 6. Example: rank 7 in pool 2 falls in band 4 and
        /// gives 90 fame.
        /// </summary>
        public int GetFameReward(int _rank)
        {
            if (_rank == 1)
                return mAllUnits[0].Fame;
            if (_rank == 2)
                return mAllUnits[1].Fame;
            if (_rank == 3)
                return mAllUnits[2].Fame;
            if (_rank >= 4 && _rank <= 5)
                return mAllUnits[3].Fame;
            if (_rank >= 6 && _rank <= 10)
                return mAllUnits[4].Fame;
            if (_rank >= 11 && _rank <= 20)
                return mAllUnits[5].Fame;

            return mAllUnits[6].Fame;
        }

        /// <summary>
        /// Uses the same bands as GetFameReward, so rank 7 in pool 2 gives 3000 coin.
        /// </summary>
        public int GetCoinReward(int _rank)
        {
            if (_rank == 1)
                return mAllUnits[0].Coin;
            if (_rank == 2)
                return mAllUnits[1].Coin;
            if (_rank == 3)
                return mAllUnits[2].Coin;
            if (_rank >= 4 && _rank <= 5)
                return mAllUnits[3].Coin;
            if (_rank >= 6 && _rank <= 10)
                return mAllUnits[4].Coin;
            if (_rank >= 11 && _rank <= 20)
                return mAllUnits[5].Coin;

            return mAllUnits[6].Coin;
        }
    }
    #endregion
}
