/*
 * Runs the time-based dispatch missions, the monthly card, the activity list, the daily missions
 * and the tutorial records. The mission types share three pools on the global data: available
 * ninjas, swords and dragons. A mission takes members out of these pools and gives them back
 * through DelRole, SetDragon and FreeMember. MissionSystem must be constructed first, because its
 * constructor fills the pools and the mission table. InitMissions then loads saved missions and
 * tops them up with GenerateMission. The activity, daily and tutorial classes parse server strings
 * field by field and fall back to 0 or another default when a field does not parse.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class CSGlobalData : MonoBehaviour
{
    #region 任务系统

    public partial class MissionInProgress
    {
        #region　任务成员变更
        /// <summary>
        /// Clears team slot iPos (0 to 2) and returns its ninja and sword to the shared pools. It
        /// returns false and changes nothing once the mission has left NotBegin or when the slot
        /// index is out of range.
        /// </summary>
        public bool DelRole(int iPos)
        {
            if (status != MissionStatus.NotBegin)
            {
                return false;
            }

            if (iPos < 0 || iPos >= 3)
            {
                return false;
            }

            // A slot value of -1 marks an empty slot, and the range checks below skip it, so
            // clearing an empty slot still returns true.
            int oriNinjaName = listNinja[iPos];
            int oriSwordName = listSword[iPos];

            // A ninja goes back to the pool only if it is a valid kind and is not listed already,
            // so clearing the same slot twice cannot list it twice.
            if (oriNinjaName >= 0 && oriNinjaName < PublicHolder.Instance.GlobalData.NinjaKind)
            {
                NinjaName dummyName = (NinjaName)oriNinjaName;
                if (!PublicHolder.Instance.GlobalData.listNinjaAvail.Contains(dummyName))
                {
                    PublicHolder.Instance.GlobalData.listNinjaAvail.Add(dummyName);
                }
            }

            if (oriSwordName >= 0 && oriSwordName < PublicHolder.Instance.GlobalData.SwordKind)
            {
                SwordName dummyName = (SwordName)oriSwordName;
                // The Default sword is not returned to the pool here or in FreeMember.
                if (dummyName != SwordName.Default && !PublicHolder.Instance.GlobalData.listSwordAvail.Contains(dummyName))
                {
                    PublicHolder.Instance.GlobalData.listSwordAvail.Add(dummyName);
                }
            }

            // Both halves of the slot are reset together, so a slot is either fully empty or holds
            // the pair it was given.
            listNinja[iPos] = -1;
            listSword[iPos] = -1;

            return true;
        }

        /// <summary>
        /// Swaps the mission's dragon for newDragon, moving dragons between the mission and the
        /// shared pool, and recomputes the duration. It only works before the mission starts. It
        /// fails if newDragon is not in the pool, which includes the dragon this mission already
        /// holds, because that one was removed when it was picked.
        /// </summary>
        public bool SetDragon(DragonName newDragon)
        {
            if (status != MissionStatus.NotBegin)
            {
                return false;
            }

            if (!PublicHolder.Instance.GlobalData.listDragonAvail.Contains(newDragon))
            {
                return false;
            }
            // BlackBat is not removed from the pool here or given back below. It acts as the "no
            // dragon" value, so any number of missions can hold it while it stays listed.
            if (newDragon != DragonName.BlackBat)
            {
                PublicHolder.Instance.GlobalData.listDragonAvail.Remove(newDragon);
            }

            // The old dragon is put back only after the new one is taken out of the pool. Swapping
            // A for B therefore leaves A available again.
            DragonName oriDragon = dragon;
            dragon = newDragon;

            if (oriDragon != DragonName.BlackBat)
            {
                PublicHolder.Instance.GlobalData.listDragonAvail.Add(oriDragon);
            }

            uint addTime = GetDragonForce();
            // The dragon's force shortens the base duration, floored at zero so the uint cannot
            // wrap. With TotalFinish 10800 and a force of 1200 the duration is 9600; with a force
            // of 12000 it is 0.
            iTotalTime = addTime > unit.TotalFinish ? 0 : unit.TotalFinish - addTime;

            return true;
        }
        #endregion

        #region 开始，结束状态判定
        /// <summary>
        /// Moves a NotBegin mission to WaitToFinish and fixes its finish time from the current
        /// clock. Calling it in any other state returns false and changes nothing.
        /// </summary>
        public bool BeginMission()
        {
            if (status != MissionStatus.NotBegin)
            {
                return false;
            }

            UpdateSuccessRate();
            uint addTime = GetDragonForce();
            // The same duration formula as SetDragon, recomputed here so the dragon held at the
            // moment of starting decides the time.
            iTotalTime = addTime > unit.TotalFinish ? 0 : unit.TotalFinish - addTime;
            // iTotalTime counts seconds. A 10800 duration finishes three hours after the call.
            dtFinishTime = DateTime.Now.AddSeconds(iTotalTime);
            status = MissionStatus.WaitToFinish;

            return true;
        }

        /// <summary>
        /// Settles a mission that has reached WaitToGetResult. It rolls for success and, on
        /// success, draws one bonus; on failure bonus stays null but the call still returns true.
        /// The mission ends in Finish with its members given back to the pools. Callers must check
        /// both the return value and bonus for null.
        /// </summary>
        public bool GetResult(out MissionBonus bonus)
        {
            bonus = null;
            if (status != MissionStatus.WaitToGetResult)
            {
                return false;
            }

            bool bSuccess = GetIfSuccess();

            if (bSuccess)
            {
                bonus = GetBonus();
            }

            // The status is set to Finish before the members are freed, so a second call fails the
            // status check instead of paying out again.
            status = MissionStatus.Finish;

            FreeMember();

            return true;
        }

        /// <summary>
        /// The same settlement as GetResult, but it accepts a mission still in WaitToFinish. This
        /// skips the wait without checking dtFinishTime.
        /// </summary>
        public bool ForceComplete(out MissionBonus bonus)
        {
            bonus = null;
            if (status != MissionStatus.WaitToFinish)
            {
                return false;
            }

            bool bSuccess = GetIfSuccess();

            if (bSuccess)
            {
                bonus = GetBonus();
            }

            status = MissionStatus.Finish;

            FreeMember();

            return true;
        }
        #endregion

        /// <summary>
        /// Picks one of the unit's three bonus slots with equal chance. In the table MissionSystem
        /// builds, all three slots are 500 RenBi, so every draw gives the same reward.
        /// </summary>
        private MissionBonus GetBonus()
        {
            int idx = rand.Next(0, 3);
            return new MissionBonus(unit.GetBonusName(idx), unit.GetBonusAmount(idx));
        }

        // 将被使用的对象归还队列
        public void FreeMember()
        {
            // Each valid ninja and sword goes back to its pool unless already listed, and its slot
            // becomes -1. Out-of-range values are skipped and left in place. Unlike DelRole, this
            // does not check the mission status.
            for (int i = 0; i < listNinja.Length; i++)
            {
                int iValue = listNinja[i];
                if (iValue < 0 || iValue >= PublicHolder.Instance.GlobalData.NinjaKind)
                {
                    continue;
                }

                NinjaName name = (NinjaName)iValue;
                if (!PublicHolder.Instance.GlobalData.listNinjaAvail.Contains(name))
                {
                    PublicHolder.Instance.GlobalData.listNinjaAvail.Add(name);
                }
                listNinja[i] = -1;
            }
            for (int i = 0; i < listSword.Length; i++)
            {
                int iValue = listSword[i];
                if (iValue < 0 || iValue >= PublicHolder.Instance.GlobalData.SwordKind)
                {
                    continue;
                }

                SwordName name = (SwordName)iValue;
                if (!PublicHolder.Instance.GlobalData.listSwordAvail.Contains(name) && name != SwordName.Default)
                {
                    PublicHolder.Instance.GlobalData.listSwordAvail.Add(name);
                }
                listSword[i] = -1;
            }

            // The dragon goes back unless it is BlackBat or already listed, then the mission falls
            // back to BlackBat. A second FreeMember therefore adds nothing to the pools.
            if (!PublicHolder.Instance.GlobalData.listDragonAvail.Contains(dragon) && dragon != DragonName.BlackBat)
            {
                PublicHolder.Instance.GlobalData.listDragonAvail.Add(dragon);
            }
            dragon = DragonName.BlackBat;
        }

        /// <summary>
        /// Returns at once unless the mission is NotBegin, and past that check the body holds no
        /// statements, so BeginMission's call leaves iSuccessRate as it was.
        /// </summary>
        private void UpdateSuccessRate()
        {
            if (status != MissionStatus.NotBegin)
            {
                return;
            }
        }

        /// <summary>
        /// Draws an integer from 0 to 99 and succeeds when it is at or below iSuccessRate. A rate
        /// of 30 succeeds on draws 0 through 30, which is 31 of the 100 values. A rate of 99 or
        /// more always succeeds.
        /// </summary>
        private bool GetIfSuccess()
        {
            int idx = rand.Next(0, 100);
            if (idx <= iSuccessRate)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Holds up to three missions at once, up to MissionCount of them active, all drawn from the
    /// six-entry MissionList. The mission level decides how many of those entries a new mission may
    /// be drawn from.
    /// </summary>
    public class MissionSystem
    {
        /// <summary>
        /// Seeded with the millisecond part of the current time, so the seed is one of 1000 values.
        /// </summary>
        private System.Random rand = new System.Random(DateTime.Now.Millisecond);

        // 当前支持的任务最大数目
        private MissionInProgress[] allMission;

        // 投入某一等级的任务后，巫女所能带来的任务个数
        private uint iMissionCount;

        // 投入的任务等级
        private MissionLevels missionLevel;

        // 初始化界面上可以使用的忍者、刀、龙的数目
        public MissionSystem()
        {
            // Every ninja, sword and dragon kind is added to the shared pools. These lists are
            // appended to, not cleared, so the pools reflect everything present when the system is
            // built.
            for (int i = 0; i < PublicHolder.Instance.GlobalData.NinjaKind; i++)
            {
                PublicHolder.Instance.GlobalData.listNinjaAvail.Add((NinjaName)i);
            }
            for (int i = 0; i < PublicHolder.Instance.GlobalData.SwordKind; i++)
            {
                PublicHolder.Instance.GlobalData.listSwordAvail.Add((SwordName)i);
            }
            for (int i = 0; i < PublicHolder.Instance.GlobalData.DragonKind; i++)
            {
                PublicHolder.Instance.GlobalData.listDragonAvail.Add((DragonName)i);
            }

            // The mission table is indexed by MissionID. GenerateMission draws IDs from the front
            // of this array, so the entry order decides which missions each level can reach.
            PublicHolder.Instance.GlobalData.MissionList = new CSGlobalData.MissionUnit[6];
            // Durations are in seconds: 10800 is three hours, 43200 is twelve hours and 32400 is
            // nine hours.
            PublicHolder.Instance.GlobalData.MissionList[0] = new MissionUnit(
                0,                                      // uint uiIndex,
                MissionLevels.D,                         // MissionLevels level,
                50,                                    // uint unTargetForce,
                10800,                                  // uint totalFinish,
                2,                                      // count of reward
                new MissionBonus(MissionBonusName.RenBi, 500),
                new MissionBonus(MissionBonusName.RenBi, 500),
                new MissionBonus(MissionBonusName.RenBi, 500));
            
            PublicHolder.Instance.GlobalData.MissionList[1] = new MissionUnit(
                1,                                      // uint uiIndex,
                MissionLevels.D,                         // MissionLevels level,
                60,                                     // uint unTargetForce,
                10800,                                  // uint totalFinish,
                2,                                      // count of reward
                new MissionBonus(MissionBonusName.RenBi, 500),
                new MissionBonus(MissionBonusName.RenBi, 500),
                new MissionBonus(MissionBonusName.RenBi, 500));

            PublicHolder.Instance.GlobalData.MissionList[2] = new MissionUnit(
                2,                                      // uint uiIndex,
                MissionLevels.C,                         // MissionLevels level,
                90,                                     // uint unTargetForce,
                43200, //1*12*60*60,                                     // uint totalFinish,
                1,                                      // count of reward
                new MissionBonus(MissionBonusName.RenBi, 500),
                new MissionBonus(MissionBonusName.RenBi, 500),
                new MissionBonus(MissionBonusName.RenBi, 500));

            PublicHolder.Instance.GlobalData.MissionList[3] = new MissionUnit(
                3,                                      // uint uiIndex,
                MissionLevels.B,                         // MissionLevels level,
                100,                                    // uint unTargetForce,
                10800,                                  // uint totalFinish,
                2,                                      // count of reward
                new MissionBonus(MissionBonusName.RenBi, 500),
                new MissionBonus(MissionBonusName.RenBi, 500),
                new MissionBonus(MissionBonusName.RenBi, 500));

            PublicHolder.Instance.GlobalData.MissionList[4] = new MissionUnit(
                4,                                      // uint uiIndex,
                MissionLevels.A,                         // MissionLevels level,
                120,                                     // uint unTargetForce,
                10800,                                  // uint totalFinish,
                4,                                      // count of reward
                new MissionBonus(MissionBonusName.RenBi, 500),
                new MissionBonus(MissionBonusName.RenBi, 500),
                new MissionBonus(MissionBonusName.RenBi, 500));

            PublicHolder.Instance.GlobalData.MissionList[5] = new MissionUnit(
                5,                                      // uint uiIndex,
                MissionLevels.S,                         // MissionLevels level,
                350,                                    // uint unTargetForce,
                32400,                                  // uint totalFinish,
                30,                                      // count of reward
                new MissionBonus(MissionBonusName.RenBi, 500),
                new MissionBonus(MissionBonusName.RenBi, 500),
                new MissionBonus(MissionBonusName.RenBi, 500));
        }

        /// <summary>
        /// Returns a new array holding the first MissionCount mission references. Resizing or
        /// reassigning the returned array leaves the stored slots alone, but the MissionInProgress
        /// objects are shared.
        /// </summary>
        public MissionInProgress[] AllMission
        {
            get
            {
                if (iMissionCount <= 0 && iMissionCount > 3)
                {
                    return null;
                }
                MissionInProgress[] temp = new MissionInProgress[iMissionCount];
                for (int i = 0; i < iMissionCount; i++)
                {
                    temp[i] = allMission[i];
                }
                return temp;
            }
        }

        public uint MissionCount
        {
            get { return iMissionCount; }
            set
            {
                // Values outside 1 to 3 are ignored and the previous count is kept, unlike
                // InitMissions, which clamps.
                if (value > 0 && value <= 3)
                {
                    iMissionCount = value;
                }
            }
        }
        public MissionLevels MissionLevel
        {
            get { return missionLevel; }
            set { missionLevel = value; }
        }

        // 初始化任务系统，由巫女给出任务的等级和对应数目，如果数目多于3，取3，之后将之前载入的任务存储在本类之中
        public void InitMissions(MissionInProgress[] _loadMission, uint _missionCount, MissionLevels _missionLevel)
        {
            // The count is clamped into 1 to 3: 0 becomes 1 and 5 becomes 3. A uint cannot be
            // negative, so the "<= 0" test only catches 0.
            iMissionCount = _missionCount > 3 ? 3 : (_missionCount <= 0 ? 1 : _missionCount);
            MissionLevel = _missionLevel;

            // Storage is three slots regardless of the count, so raising MissionCount later can
            // expose slots that FillMission has not filled yet.
            allMission = new MissionInProgress[3];
            int iMaxIdx = allMission.Length;
            int j = 0;
            // Non-null loaded missions are packed to the front in their original order, and at
            // most three are kept. Input {null, M1, null, M2} gives slots {M1, M2, null}.
            for (int i = 0; i < (_loadMission == null ? 0 : _loadMission.Length); i++)
            {
                if (j >= iMaxIdx)
                {
                    break;
                }
                if (_loadMission[i] == null)
                {
                    continue;
                }
                allMission[j] = _loadMission[i];
                j++;
            }
            // Tops up the free slots at once, so a fresh load with no saved missions still yields
            // MissionCount missions when the level allows it.
            FillMission();
        }

        // 根据载入的任务和限制的最大任务数目，补充之后的任务操作
        public void FillMission()
        {
            // Only the first MissionCount slots are filled. Filled slots are kept, so saved
            // missions survive a reload.
            for (int i = 0; i < iMissionCount; i++)
            {
                if (allMission[i] == null)
                {
                    MissionInProgress newMission = GenerateMission();
                    if (newMission != null)
                    {
                        allMission[i] = newMission;
                    }
                    else
                    {
                        // GenerateMission returns null only when the level cannot supply enough
                        // distinct IDs. Every later call would fail the same way, so the loop
                        // stops at the first null.
                        break;
                    }
                }
            }
        }

        // 更换任务，用于领取任务
        public bool SwitchMission(int _index)
        {
            // The index is checked against the three storage slots, not MissionCount, so a slot
            // beyond the active count can be switched if it holds a mission.
            if (_index < 0 || _index >= allMission.Length)
            {
                return false;
            }

            MissionInProgress med = allMission[_index];

            if (med == null)
            {
                return false; 
            }

            // Members go back to the pools before the slot is replaced. GenerateMission may return
            // null, in which case the slot is left empty even though true is returned.
            allMission[_index].FreeMember();
            allMission[_index] = GenerateMission();

            return true;
        }

        // 产生新的任务，目前载入任务与当前状态，未连接服务器
        private MissionInProgress GenerateMission()
        {
            // The level sets how many table entries a mission can come from: IDs 0 to level-1. D
            // draws from IDs 0 and 1, C from 0 to 2, B from 0 to 3, A from 0 to 4 and S from 0 to
            // 5. Unknown levels act like D.
            int level = 0;
            switch (missionLevel)
            {
                case MissionLevels.D:
                    level = 2;
                    break;
                case MissionLevels.C:
                    level = 3;
                    break;
                case MissionLevels.B:
                    level = 4;
                    break;
                case MissionLevels.A:
                    level = 5;
                    break;
                case MissionLevels.S:
                    level = 6;
                    break;
                default:
                    level = 2;
                    break;
            }

            // If the ID range is not larger than the active count, no mission is generated. With
            // level D (2 IDs) and a MissionCount of 2 or 3, this returns null.
            if (level <= iMissionCount)
            {
                return null;
            }

            // Draws at random until it finds an ID not held by another active slot. Because the
            // range is larger than MissionCount, at least one ID stays free, so the loop ends.
            while (true)
            {
                uint idx = (uint)rand.Next(0, level);

                bool isBreak = false;
                // Only the first MissionCount slots are compared, so a mission stored past the
                // active count can share an ID with a new one.
                for (int i = 0; i < Mathf.Min(iMissionCount, allMission.Length); i++)
                {
                    if (allMission[i] == null)
                    {
                        continue;
                    }
                    if (allMission[i].Mission.MissionID == idx)
                    {
                        isBreak = true;
                        break;
                    }
                }

                if (isBreak == false)
                {
                    // The new mission is built from the table ID alone. Its state and team come
                    // from MissionInProgress's constructor.
                    return new MissionInProgress(idx);
                }
            }
        }
    }
    #endregion

    #region 月卡
    /// <summary>
    /// Holds the monthly card's day count and jade amount, each parsed from a string with 0 as the
    /// fallback.
    /// </summary>
    public class MonthlyCard
    {
        private int mDays;
        private int mJades;

        /// <summary>
        /// A field that does not parse, such as "" or "12a", becomes 0. Parsing one field does not
        /// affect the other.
        /// </summary>
        public MonthlyCard(string _days, string _Jades)
        {
            if (!int.TryParse(_days, out mDays))
            {
                mDays = 0;
            }
            if (!int.TryParse(_Jades, out mJades))
            {
                mJades = 0;
            }
        }

        public int iMonthlyDays
        {
            get { return mDays; }
        }
        public int iMonthlyJades
        {
            get { return mJades; }
        }

        /// <summary>
        /// Runs the same parsing as the constructor, so an existing card can be refreshed from new
        /// server strings.
        /// </summary>
        public void ResetMonthCard(string _days, string _Jades)
        {
            if (!int.TryParse(_days, out mDays))
            {
                mDays = 0;
            }
            if (!int.TryParse(_Jades, out mJades))
            {
                mJades = 0;
            }
        }
    }
    #endregion

    #region 活动系统

    /// <summary>
    /// Orders activities for display, best first. Higher RewardStatus comes first. Within statuses
    /// 0 to 2, units with a gift code come first. Then higher ShowPriority comes first, then the
    /// higher ActivityId.
    /// </summary>
    public class ActivitySortByDate : IComparer<ActivityUnit>
    {
        public ActivitySortByDate()
        {

        }

        public int Compare(ActivityUnit _left, ActivityUnit _right)
        {
            // A null on either side counts as equal, so nulls end up wherever the sort leaves
            // them.
            if (_left == null || _right == null)
            {
                return 0;
            }
            if (_left.RewardStatus == _right.RewardStatus)
            {
                // The gift-code rule applies only to statuses 0 to 2. Two status-3 units are
                // ordered by priority and ID alone.
                if (_left.RewardStatus <= 2)
                {
                    if (!_left.HasGiftCode.Equals(_right.HasGiftCode))
                    {
                        return _left.HasGiftCode ? -1 : 1;
                    }
                }
                // The negated CompareTo gives descending order. Priorities 5 and 2 put the 5
                // first; equal priorities with IDs 10 and 7 put 10 first.
                if (_left.ShowPriority == _right.ShowPriority)
                {
                    return - _left.ActivityId.CompareTo(_right.ActivityId);
                }
                else
                {
                    return - _left.ShowPriority.CompareTo(_right.ShowPriority);
                }
            }
            else
            {
                // Two units with RewardStatus 2 and 1: the status 2 unit is placed first.
                return -_left.RewardStatus.CompareTo(_right.RewardStatus);
            }
        }
    }

    /// <summary>
    /// Keeps the activity list shown to the player. Units are added from server strings, sorted
    /// whenever the list is read, and removed by position.
    /// </summary>
    public class ActivitySystem
    {
        private List<ActivityUnit> mListOfActivity;

        public ActivitySystem()
        {
            if (mListOfActivity == null)
            {
                mListOfActivity = new List<ActivityUnit>();
            }
        }

        /// <summary>
        /// Each read sorts the list in place and returns the live list, not a copy.
        /// </summary>
        public List<ActivityUnit> ListOfActivity
        {
            get
            {
                // Sort also rewrites every unit's Idx to its new position. Read this property
                // before RemoveActivityUnit so that Idx and the position agree.
                Sort();
                return mListOfActivity;
            }
        }

        /// <summary>
        /// Adds an activity when its show flag is positive. With the flag at 0 or unparseable, it
        /// is added only if its reward status is 3 and its current amount has reached the total. A
        /// hidden unit with status 3 and 8 of 10 done is dropped; with 10 of 10 done it is kept. A
        /// negative flag is never added.
        /// </summary>
        public void AddNewActivityUnit(string _activityid, string _endValid, string _msgTitle, string _msgContent, string _giftLooking, string _type, string _totalAmount, string _currentAmount, string _rewardStatus, string _isShowOnPanel, string _showPriority, string _hasGift)
        {
            int iIsShowOnPanel = 0;
            if (!int.TryParse(_isShowOnPanel, out iIsShowOnPanel))
            {
                iIsShowOnPanel = 0;
            }

            if (iIsShowOnPanel > 0)
            {
                mListOfActivity.Add(new ActivityUnit(_activityid, _endValid, _msgTitle, _msgContent, _giftLooking, _type, _totalAmount, _currentAmount, _rewardStatus, _showPriority, _hasGift));
            }
            else
            {
                int iRewardStatus = 0;
                if (!int.TryParse(_rewardStatus, out iRewardStatus))
                {
                    iRewardStatus = 0;
                }
                int iCurrentAmount = 0;
                if (!int.TryParse(_currentAmount, out iCurrentAmount))
                {
                    iCurrentAmount = 0;
                }
                int iTotalAmount = 0;
                if (!int.TryParse(_totalAmount, out iTotalAmount))
                {
                    iTotalAmount = 0;
                }
                if (iIsShowOnPanel == 0 && iRewardStatus == 3 && iCurrentAmount >= iTotalAmount)
                {
                    mListOfActivity.Add(new ActivityUnit(_activityid, _endValid, _msgTitle, _msgContent, _giftLooking, _type, _totalAmount, _currentAmount, _rewardStatus, _showPriority, _hasGift));
                }
            }
        }

        /// <summary>
        /// Returns 0 regardless of the stored activities.
        /// </summary>
        public int GetCoinAdd()
        {
            return 0;
        }

        public void Clear()
        {
            mListOfActivity.Clear();
        }

        /// <summary>
        /// Sorts with ActivitySortByDate and then numbers the units 0, 1, 2 … in their new order.
        /// </summary>
        private void Sort()
        {
            mListOfActivity.Sort(new ActivitySortByDate());
            for (int i = 0; i < mListOfActivity.Count; ++i)
            {
                mListOfActivity[i].Idx = i;
            }
        }

        /// <summary>
        /// Removes by list position, and an out-of-range position is ignored. After a removal, the
        /// Idx values of later units are off by one until the next sort.
        /// </summary>
        public void RemoveActivityUnit(int _idx)
        {
            if (_idx < 0 || _idx >= mListOfActivity.Count)
            {
                return;
            }
            mListOfActivity.RemoveAt(_idx);
        }
    }

    /// <summary>
    /// One activity as parsed from server strings. Each numeric field falls back to 0 when it does
    /// not parse or does not fit its type, such as "300" for a byte field.
    /// </summary>
    public class ActivityUnit
    {
        #region 成员
        private int idx;
        private uint mActivityId;                           // 活动编号
        private DateTime mEndValid;             // 活动过期时间
        private string mActivityTitle;
        private string mActivityContent;
        private byte mGiftLooking;                       // 0:全民活动，1：VIP活动，2：管理员活动
        private ActivityType mType;
        private uint mTotalAmount;
        private uint mCurrentAmount;
        private byte mRewardStatus;                       // 0：未达成；1：已达成；2：已领取
        private byte mShowPriority;
        private bool mHasGiftCode;
        #endregion

        #region 构造、析构、赋值、重载==操作
        public ActivityUnit(string _activityid, string _endValid, string _msgTitle, string _msgContent, string _giftLooking, string _type, string _totalAmount, string _currentAmount, string _rewardStatus, string _showPriority, string _hasGift)
        {
            uint iActivityId = 0;
            if (!uint.TryParse(_activityid, out iActivityId))
            {
                iActivityId = 0;
            }
            mActivityId = iActivityId;
            // The end time must be exactly fourteen digits in yyyyMMddHHmmss form. If it does not
            // parse, TryParseExact leaves DateTime.MinValue.
            DateTime.TryParseExact(_endValid, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out mEndValid);
            mActivityTitle = _msgTitle;
            mActivityContent = _msgContent;

            byte iGiftLooking = 0;
            if (!byte.TryParse(_giftLooking, out iGiftLooking))
            {
                iGiftLooking = 0;
            }
            mGiftLooking = iGiftLooking;

            uint iTotalAmount = 0;
            if (!uint.TryParse(_totalAmount, out iTotalAmount))
            {
                iTotalAmount = 0;
            }
            mTotalAmount = iTotalAmount;
            
            uint iCurrentAmount = 0;
            if (!uint.TryParse(_currentAmount, out iCurrentAmount))
            {
                iCurrentAmount = 0;
            }
            mCurrentAmount = iCurrentAmount;
            
            byte iRewardStatus = 0;
            if (!byte.TryParse(_rewardStatus, out iRewardStatus))
            {
                iRewardStatus = 0;
            }
            mRewardStatus = iRewardStatus;

            int iType = 0;
            if (!int.TryParse(_type, out iType))
            {
                iType = 0;
            }
            // Type codes outside 0 to 10 are mapped to 0, so the ActivityType cast only gets
            // values in that range.
            if (iType > 10 || iType < 0)
            {
                iType = 0;
            }
            mType = (ActivityType)iType;

            byte iShowPriority = 0;
            if (!byte.TryParse(_showPriority, out iShowPriority))
            {
                iShowPriority = 0;
            }
            mShowPriority = iShowPriority;
            // Only the text "1", after trimming spaces, counts as having a gift code; "true" or
            // "2" do not.
            mHasGiftCode = _hasGift.Trim().Equals("1");
        }
        #endregion

        #region property
        /// <summary>
        /// Position of this unit in the sorted activity list. ActivitySystem.Sort sets it, and
        /// RemoveActivityUnit expects it.
        /// </summary>
        public int Idx
        {
            get { return idx; }
            set { idx = value; }
        }
        public uint ActivityId
        {
            get { return mActivityId; }
        }
        public DateTime EndValid
        {
            get { return mEndValid; }
        }
        public string ActivityTitle
        {
            get { return mActivityTitle; }
        }
        public string ActivityContent
        {
            get { return mActivityContent; }
        }
        public byte GiftLooking
        {
            get { return mGiftLooking; }
        }
        public ActivityType Type
        {
            get { return mType; }
        }
        public uint TotalAmount
        {
            get { return mTotalAmount; }
        }
        public uint CurrentAmount
        {
            get { return mCurrentAmount; }
        }
        public byte RewardStatus
        {
            get { return mRewardStatus; }
        }
        public byte ShowPriority
        {
            get { return mShowPriority; }
        }
        public bool HasGiftCode
        {
            get { return mHasGiftCode; }
        }
        #endregion
    }
    #endregion

    #region 每日任务系统
    /// <summary>
    /// Tracks the player's daily missions: the current type, target and progress, an optional
    /// emergency variant, and the rewards. Progress flows from the shared SingleDailyAmout array
    /// into mcurrentAmount through AddCurAmount and UpdateCurrent. ResetMissionDataFromServer
    /// overwrites everything and derives state.
    /// </summary>
    public class DailyUnit
    {
        // 任务的整体状态,20130614
        private DMState state;

        // 治病任务索引，0-4
        private byte mMissionIndex;

        // 目标类型, 20130708
        private DMType type;

        // 奖励物品类型
        private byte mEmergencyRewardType;

        // 目标
        private uint target;

        // 当前进度
        private uint mcurrentAmount;

        // 是否标准任务有紧急任务
        private bool hasEmergency;
        /// <summary>
        /// True when the current mission itself is the emergency variant, which judges a single run
        /// instead of a running total.
        /// </summary>
        private bool misEmergency;
        /// <summary>
        /// Absolute deadline of the emergency mission, computed from the server's remaining
        /// seconds.
        /// </summary>
        private DateTime endEmergencyTime;
        /// <summary>
        /// Daily limit of missions. It starts at 5 and is replaced by the server's count on each
        /// reset.
        /// </summary>
        private byte maxDailyNum;

        // 本次治病是否完成
        private bool mHasCompleteMission;

        // 治病任务过程中，名声的奖励
        private byte mFameOfMission;

        // 治病完成后，奖励的类型
        private byte mRewardType;

        // 治病完成后，奖励的数值
        private uint mRewardNum;

        public DailyUnit()
        {
            // 重置最大任务数目为5
            maxDailyNum = 5;
        }

        /// <summary>
        /// Bundles one target value per DMType so a target can be looked up by mission type.
        /// </summary>
        public class MissionTarget
        {
            private uint mDistance;
            private uint mScore;
            private int mEnemy;
            private byte mFriend;
            private uint mCoin;
            private byte mSkillBall;
            private byte mRideDragonCount;
            private byte mUseContinueCount;
            private byte mDeathTime;
            private int mRollCount;
            private byte mKillBatCount;
            private byte mUsePaperCount;

            public MissionTarget(uint _dis, uint _score, int _enemy, byte _friend, uint _coin, byte _skillBall, byte _rideDragon, byte _useContinueCount, byte _death, int _rollCout, byte _killbat, byte _usePaper)
            {
                mDistance = _dis;
                mScore = _score;
                mEnemy = _enemy;
                mFriend = _friend;
                mCoin = _coin;
                mSkillBall = _skillBall;
                mRideDragonCount = _rideDragon;
                mUseContinueCount = _useContinueCount;
                mDeathTime = _death;
                mRollCount = _rollCout;
                mKillBatCount = _killbat;
                mUsePaperCount = _usePaper;
            }

            /// <summary>
            /// Returns the target value for the given type, widened to uint, or 0 for a type with
            /// no field.
            /// </summary>
            public uint GetTargetAmout(DMType _type)
            {
                switch(_type)
                {
                    case DMType.Distance:
                        return mDistance;
                    case DMType.Score:
                        return mScore;
                    case DMType.Enemy:
                        // A negative enemy or roll target converts to a very large uint, for
                        // example -1 becomes 4294967295.
                        return (uint)mEnemy;
                    case DMType.Friend:
                        return mFriend;
                    case DMType.Coin:
                        return mCoin;
                    case DMType.SkillBall:
                        return mSkillBall;
                    case DMType.RideDragonCount:
                        return mRideDragonCount;
                    case DMType.UseContinueCount:
                        return mUseContinueCount;
                    case DMType.DeathTime:
                        return mDeathTime;
                    case DMType.RollingTime:
                        return (uint)mRollCount;
                    case DMType.KillBatCount:
                        return mKillBatCount;
                    case DMType.UseToiletPaper:
                        return mUsePaperCount;
                    default:
                        return 0;
                }
            }
        }

        #region property
        public DMState State
        {
            get { return state; }
            set { state = value; }
        }

        public byte MissionIndex
        {
            get { return mMissionIndex; }
            set { mMissionIndex = value; }
        }

        public DMType Type
        {
            get { return type; }
            set { type = value; }
        }
        public byte EmergencyRewardType
        {
            get { return mEmergencyRewardType; }
        }
        public uint Target
        {
            get { return target; }
            set { target = value; }
        }
        public uint CurrentAmount
        {
            get { return mcurrentAmount; }
            set { mcurrentAmount = value; }
        }
        public bool HasEmergency
        {
            get { return hasEmergency; }
            set { hasEmergency = value; }
        }
        public bool IsEmergency
        {
            get { return misEmergency; }
            set { misEmergency = value; }
        }
        public byte MaxDailyNum
        {
            get { return maxDailyNum; }
        }

        public bool HasCompleteMission
        {
            get { return mHasCompleteMission; }
            set { mHasCompleteMission = value; }
        }

        public byte FameOfMission
        {
            get { return mFameOfMission; }
            set { mFameOfMission = value; }
        }
        public byte RewardType
        {
            get { return mRewardType; }
            set { mRewardType = value; }
        }
        public uint RewardNum 
        {
            get {return mRewardNum; }
            set {mRewardNum = value;}
        }
        #endregion

        // 根据服务端返回字符串，重置玩家的治病任务类型
        public void ResetDailyMissionType(string _type)
        {
            // An unparseable type becomes 0 before clamping.
            byte iType = 0;
            if (!byte.TryParse(_type, out iType))
            {
                iType = 0;
            }

            // The value is clamped to the range 0 to DMTypeKind, then cast to DMType.
            iType = (byte)Mathf.Clamp(iType, 0, PublicHolder.Instance.GlobalData.DMTypeKind);

            this.type = (DMType)iType;
        }

        // 为每日标准任务增加当前完成进度
        public void AddCurAmount(DMType _dt, uint _amount)
        {
            // Adds to the shared per-type counter, not to this unit. The amount only reaches
            // mcurrentAmount when UpdateCurrent runs, and every DMType index must fit
            // SingleDailyAmout.
            PublicHolder.Instance.GlobalData.SingleDailyAmout[(int)_dt] += _amount;
        }

        // 查看是否完成当日国际标准任务
        public bool CheckIfFinishDailyMission()
        {
            // The daily run is over once the mission index reaches the daily maximum. With a
            // maximum of 5, index 5 counts as done and index 4 does not.
            return mMissionIndex >= maxDailyNum;
        }

        // 更新当前标准任务的数据
        public void UpdateCurrent()
        {
            // Reads the shared counter for this unit's type and folds it into mcurrentAmount. A
            // counter of 0 leaves progress as it is.
            uint iCurAmout = PublicHolder.Instance.GlobalData.SingleDailyAmout[(int)type];
            if (iCurAmout > 0)
            {
                // Ordinary missions accumulate: 40 stored plus 15 counted gives 55. Emergency
                // missions take the counter as is, since they judge only the latest figure.
                if (!misEmergency)
                {
                    mcurrentAmount += iCurAmout;
                }
                else
                {
                    mcurrentAmount = iCurAmout;
                }
            }
        }

        // 查看是否已经达到标准任务的量
        public bool CheckIfCompleteCurrentMission()
        {
            // 只有当当前任务不是紧急任务的时候，才在此判定
            if (!IsEmergency)
            {
                if (mcurrentAmount >= target)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Emergency missions are judged on the ninja's live run. A Score mission compares
                // the run's total score. Every other type compares the distance run, so an
                // emergency mission of any type besides Score is judged by distance.
                if (type == DMType.Score)
                {
                    int iCurrentScore = (int)CSNinja.singleNinja.Score_Total;
                    if (iCurrentScore >= target)
                        return true;
                    else
                        return false;
                }
                else
                {
                    float iCurrentDist = CSNinja.singleNinja.flDistance;
                    if (iCurrentDist >= target)
                        return true;
                    else
                        return false;
                }
            }
        }

        // 从服务端返回信息，重置每日治病任务的信息
        public void ResetMissionDataFromServer(string _taskId, string _taskAmount, string _taskType, string _currentAmount, string _targetAmount, string _taskStatus, string _emergencyTime, 
            string _fame, string _RewardType, string _RewardNum, string _AcceptStatus)
        {
            // 治病的索引，即完成治病的次数
            byte iMissionIndex = 0;
            // An unparseable index falls back to 1, not 0, unlike the other fields here.
            if (!byte.TryParse(_taskId, out iMissionIndex))
            {
                iMissionIndex = 1;
            }
            mMissionIndex = iMissionIndex;

            // 每日最大治病次数
            byte iMaxMissionNum = 0;
            // An unparseable daily limit becomes 0, which makes CheckIfFinishDailyMission report
            // done for any index.
            if (!byte.TryParse(_taskAmount, out iMaxMissionNum))
            {
                iMaxMissionNum = 0;
            }
            maxDailyNum = iMaxMissionNum;

            // 设置治病任务类型
            byte iMissionType = 0;
            if (!byte.TryParse(_taskType, out iMissionType))
            {
                iMissionType = 0;
            }
            type = (DMType)iMissionType;
            
            // 治病任务的当前数值
            uint iCurrentAmount = 0;
            if (!uint.TryParse(_currentAmount, out iCurrentAmount))
            {
                iCurrentAmount = 0;
            }
            mcurrentAmount = iCurrentAmount;

            // 治病任务的目标值
            uint iTargetAmout = 0;
            if (!uint.TryParse(_targetAmount, out iTargetAmout))
            {
                iTargetAmout = 0;
            }
            target = iTargetAmout;

            // 治病任务是否完成
            byte iMissionFlag = 0;
            // The status flag packs several facts into one value. 1 means the current mission is
            // an emergency. Any value above 1 means an emergency exists. 3 also means the mission
            // is completed. Flag 2 gives hasEmergency only, and flag 0 clears all three.
            if (!byte.TryParse(_taskStatus, out iMissionFlag))
            {
                iMissionFlag = 0;
            }

            // 是否有紧急任务
            misEmergency = iMissionFlag == 1 ? true : false;
            hasEmergency = iMissionFlag > 1 ? true : false;

            // 是否标准完成任务
            mHasCompleteMission = iMissionFlag == 3 ? true : false;

            // 紧急任务的完成时间扒拉扒拉，根据当前的系统时间计算出
            int iEndTime = 0;
            // The emergency time is seconds remaining from now. An unparseable value becomes -1,
            // placing the deadline one second in the past, so GetTimeLeft reports it as over.
            if (!int.TryParse(_emergencyTime, out iEndTime))
            {
                iEndTime = -1;
            }
            endEmergencyTime = DateTime.Now.AddSeconds(iEndTime);

            // 当前任务奖励的名声
            byte fame = 0;
            if (!byte.TryParse(_fame, out fame))
            {
                fame = 0;
            }
            mFameOfMission = fame;

            // 奖励类型
            byte rewardType = 0;
            if (!byte.TryParse(_RewardType, out rewardType))
            {
                rewardType = 0;
            }
            // Reward type 4 is stored as 0.
            if(rewardType == 4)
            {
                rewardType = 0;
            }
            mRewardType = rewardType;

            // 奖励的数值
            uint rewardNum = 0;
            if(!uint.TryParse(_RewardNum, out rewardNum))
            {
                rewardNum = 0;
            }
            mRewardNum = rewardNum;

            // 更新完服务端信息后，更新任务的信息
            if (CurrentAmount >= target)
            {
                // State is derived after all fields are set. Progress at or above target gives
                // NormalReward, otherwise WaitForNormal. A completed flag overrides both with
                // Completed, even when progress is short.
                state = DMState.NormalReward;
            }
            else
            {
                state = DMState.WaitForNormal;
            }

            if (mHasCompleteMission)
            {
                state = DMState.Completed;
            }
        }

        // 取得目前国际标准任务的描述（每个任务类型一句）
        public string GetMissionDescribe()
        {
            // Distance and Score have two wordings: a single-run target for emergency missions and
            // a running total otherwise. The other types use only the running-total wording. A
            // type with no case returns an empty string.
            switch (type)
            {
                case DMType.Distance:
                    if (misEmergency)
                        return "单局游戏中跑" + target.ToString() + " m";
                    else
                        return "从现在起，累计跑" + target.ToString() + " m";
                case DMType.Score:
                    if (misEmergency)
                        return "单局游戏中获得 " + target.ToString() + " 分";
                    else
                        return "从现在起，累计获得 " + target.ToString() + " 分";
                case DMType.Enemy:
                    return "从现在起，累计用忍术杀死  " + target.ToString() + " 个怪物";
                case DMType.Friend:
                    return "从现在起，累计砍杀 " + target.ToString() + " 名忍者";
                case DMType.Coin:
                    return "从现在起，累计获得 " + target.ToString() + " 忍币";
                case DMType.SkillBall:
                    return "从现在起，累计吃到  " + target.ToString() + " 个道具球";
                case DMType.RideDragonCount:
                    return "从现在起，累计进入飞龙模式 " + target.ToString() + " 次";
                case DMType.UseContinueCount:
                    return "从现在起，累计使用角色接力  " + target.ToString() + " 次";
                case DMType.DeathTime:
                    return "从现在起，累计进行 " + target.ToString() + " 局游戏";
                case DMType.RollingTime:
                    return "从现在起，累计进行  " + target.ToString() + " 次翻滚";
                case DMType.KillBatCount:
                    return "从现在起，累计用忍术杀死  " + target.ToString() + " 只蝙蝠";
                case DMType.UseToiletPaper:
                    return "从现在起，累计使用  " + target.ToString() + " 次替身卷轴";
            }
            return string.Empty;
        }

        // 取得紧急任务剩余时间字符串
        public string GetTimeLeft()
        {
            // The remaining time is measured against the clock at each call, so the text counts
            // down as it is polled.
            TimeSpan tim = endEmergencyTime - DateTime.Now;
            if (tim.Ticks <= 0)
            {
                return "TIME OVER";
            }

            // Whole minutes include the days, so 1 day and 5 minutes gives 1445 minutes, not 5.
            long iMinuteLeft = tim.Days * 24 * 60 + tim.Hours * 60 + tim.Minutes;
            int iSecondLeft = tim.Seconds;
            // One second is taken off the shown value with a borrow. 2:00 left shows "01:59" and
            // 1:05 left shows "01:04", so the display reaches zero before the deadline passes.
            if (iSecondLeft == 0)
            {
                iSecondLeft = 59;
                iMinuteLeft--;
            }
            else
            {
                iSecondLeft--;
            }
            // Each part is padded to two digits. Minutes of 100 or more print in full, such as
            // "120:30".
            string front = iMinuteLeft < 10 ? "0" + iMinuteLeft.ToString() : iMinuteLeft.ToString();
            string back = iSecondLeft < 10 ? "0" + iSecondLeft.ToString() : iSecondLeft.ToString();

            return front + ":" + back;
        }
    }
    #endregion

    #region 新手训练系统

    /// <summary>
    /// One tutorial or title-exam level. It is parsed from an '@'-separated level string whose
    /// first part holds comma fields and whose second part is the map. Its state is later synced
    /// from the server's progress value.
    /// </summary>
    public class TutorialProperty
    {
        private Int32 _index;
        private string _name;
        private Int32 _bonusOfJade;
        private Int32 _bonusOfFame;
        private Int32 _useScene;
        private NinjaName _useNinja;
        private SwordName _useSword;
        private TutorialState _state;
        private string _game;
        private byte mStateTag;

        public TutorialProperty(int _idx, string _tutorial)
        {
            _index = _idx;
            // The string must contain '@' with a part after it. Otherwise reading the map part
            // below throws.
            string[] tutorialSomething = _tutorial.Split('@');

            // tutorialSomething中的第１个字符串，代表该新手训练的信息
            // 第２个字符串即为游戏地图的字符串
            string[] information = tutorialSomething[0].Split(',');
            // The comma fields are, in order: name, jade bonus, fame bonus, scene, ninja and
            // sword.
            _name = information[0];
            // The bonus and scene fields have no fallback, so a missing or non-numeric value
            // throws out of the constructor.
            _bonusOfJade = Convert.ToInt32(information[1]);
            _bonusOfFame = Convert.ToInt32(information[2]);
            _useScene = Convert.ToInt32(information[3]);
            // Ninja and sword are optional. Any failure, including a missing field, falls back to
            // XiaoHei and the Default sword.
            try
            {
                _useNinja = (NinjaName)(Convert.ToInt32(information[4]));
            }
            catch (Exception)
            {
                _useNinja = NinjaName.XiaoHei;
            }
            try
            {
                _useSword = (SwordName)(Convert.ToInt32(information[5]));
            }
            catch (Exception)
            {
                _useSword = SwordName.Default;
            }

            // Every level starts Locked until SyncLocalTitleMission applies the server value.
            _state = TutorialState.Locked;
            _game = tutorialSomething[1];
        }

        #region property
        public Int32 Index
        {
            get { return _index; }
        }
        public string Name
        {
            get { return _name; }
        }
        public Int32 BonusOfJade
        {
            get { return _bonusOfJade; }
        }
        public Int32 BonusOfFame
        {
            get { return _bonusOfFame; }
        }
        public Int32 UseScene
        {
            get { return _useScene; }
        }
        public NinjaName UseNinja
        {
            get { return _useNinja; }
        }
        public SwordName UseSword
        {
            get { return _useSword; }
        }
        public TutorialState State
        {
            get { return _state; }
            set { _state = value; }
        }
        public string Game
        {
            get { return _game; }
        }
        public byte StateTag
        {
            get {return mStateTag;}
        }
        #endregion

        // 根据从服务端传入的数据，更新当前进度的具体信息
        public void SyncLocalTitleMission(string _mission)
        {
            byte iNowLevel = 0;
            if (!byte.TryParse(_mission, out iNowLevel))
            {
                iNowLevel = 0;
            }

            mStateTag = iNowLevel;

            // The server value encodes the state. 0 is Locked, an even value is Passed and an odd
            // value is NotPassed. An unparseable value counts as 0.
            if (iNowLevel == 0)
            {
                _state = TutorialState.Locked;
            }
            else if (iNowLevel % 2 == 0)
            {
                _state = TutorialState.Passed;
            }
            else
            {
                _state = TutorialState.NotPassed;
                
                // For an unpassed level, half the progress value picks the next level string. It
                // is clamped to at least TutorialCount + TitleExamCount and at most the last level
                // index. With counts 6 and 4, a value of 5 gives 2, raised to 10; a value of 25
                // gives 12 if that many levels exist.
                string _oriGames = CSLevelData.Instance.GetTutorialGame(Mathf.Clamp(iNowLevel/2, PublicHolder.Instance.GlobalData.Tutorial.TutorialCount+PublicHolder.Instance.GlobalData.Tutorial.TitleExamCount, CSLevelData.Instance.TutorialGameCount-1));
                // Only name, bonuses and map are reloaded. Scene, ninja and sword keep the values
                // from construction.
                string[] tutorialSomething = _oriGames.Split('@');
                string[] information = tutorialSomething[0].Split(',');
                _name = information[0];
                _bonusOfJade = Convert.ToInt32(information[1]);
                _bonusOfFame = Convert.ToInt32(information[2]);
                _game = tutorialSomething[1];
            }
        }
    }

	public partial class TutorialSystem
	{
        /// <summary>
        /// Manages the tutorial list and the title-exam levels. The title exams are built once from
        /// the first level strings in the level data.
        /// </summary>
        public event Action GetTitleMission;
        private List<TutorialProperty> _listOfTutorials;                            // 新手训练的个数目前的读写情况
        private List<TutorialProperty> mListofTitleMission;                         //存放每关的内容
        private byte mTutorialCount;
        private byte mTitleExamCount;
        /// <summary>
        /// Question counts per title exam, one entry per exam. The array length sets how many title
        /// missions the constructor builds.
        /// </summary>
        private byte[] mTitleMissionCount = new byte[4]{8,7,5,4};                               //存放每道考题个数
        private List<TutorialProperty> _listOfUnlockedTutorials;                    // 开锁后的新手训练
        private bool mIsDirdy = true;
        private bool mIsTitleMissionInit = false;
        private bool _hasInited = false; //标记是否已经加载新手训练

		/// <summary>
		/// Builds one TutorialProperty per title exam from level strings 0 to 3. CSLevelData must
		/// therefore be ready before this object is made. The tutorial list starts empty.
		/// </summary>
		public TutorialSystem()
        {
            _listOfTutorials = new List<TutorialProperty>();
            mListofTitleMission = new List<TutorialProperty>();
            mTutorialCount = 6;
            mTitleExamCount = 4;
            // The list index doubles as both the property index and the level string index.
            for (int i = 0; i < mTitleMissionCount.Length; i++)
            {
                mListofTitleMission.Add(new TutorialProperty(i, CSLevelData.Instance.GetTutorialGame(i)));
            }
        }

        #region property
        public List<TutorialProperty> ListOfTutorials
        {
            get { return _listOfTutorials; }
        }
        public List<TutorialProperty> ListOfTitleMission
        {
            get { return mListofTitleMission; }
        }
        public byte TutorialCount
        {
            get { return mTutorialCount; }
        }
        public byte TitleExamCount
        {
            get { return mTitleExamCount; }
        }
        public bool IsTitleMissionInit
        {
            get { return mIsTitleMissionInit; }
            set { mIsTitleMissionInit = value; }
        }
        #endregion

        // 查找有多少目前剩余未完成的新手训练的个数
        public byte NotFinishTutorialCount()
        {
            // Counts tutorials still marked NotPassed. Only the first TutorialCount entries are
            // checked, and null entries are skipped.
            byte ret = 0;

            // The bound is the smaller of the tutorial count and the list size, so a list shorter
            // than six is read safely.
            for (int i = 0; i < Mathf.Min(mTutorialCount, _listOfTutorials.Count); ++i)
            {
                TutorialProperty property = _listOfTutorials[i];
                if (property == null)
                {
                    continue;
                }
                if (property.State == TutorialState.NotPassed)
                {
                    ret += 1;
                }
            }

            return ret;
        }
	}
    #endregion
}
