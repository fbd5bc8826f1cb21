/*
 * Keeps the player's tutorial and title-mission progress, gift packages and inbox messages inside
 * the global data object. TutorialSystem builds its tutorial list once and sets each entry's state
 * from server strings. It fetches or assigns title missions through a heartbeat check, a network
 * event subscription and a server reply, and SyncTitleMissionWithLocalData applies that reply to
 * the local mission entries. GiftSystem maps gift codes to GiftPackage objects that are updated in
 * place. MsgUnit turns a raw server message into display text according to its type. MessageSystem
 * sorts units into category lists, links reward messages to activities, renumbers units and
 * detects whether the broadcast list changed since the last Clear.
 */
#define IS_ANDROID
#define IS_DISTR_BRANCH_TJ
#define IS_UNITY_ANDROID
#define UNITY_ANDROID
using System;
using System.Security ;
using System.Collections.Generic;
using UnityEngine;


public partial class CSGlobalData : MonoBehaviour {

    public partial class TutorialSystem
    {
        /// <summary>
        /// Counts pending title missions. Once the title missions are initialised, it counts
        /// entries in the NotPassed state. Before that, it derives the count from the player's
        /// title rank, one for each rank threshold reached, which matches the four tiers
        /// OnInitTitleMissionFromServer fills. For example, a title at or above SHANGREN but below
        /// KUANGREN yields 2.
        /// </summary>
        public byte NotFinishTitleMissionCount(){
            byte _count = 0;
            if (IsTitleMissionInit) {
                for(int i = 0 ; i < mListofTitleMission.Count; i++){
                    TutorialProperty _tp = mListofTitleMission[i];
                    // Null entries are skipped rather than counted.
                    if (_tp == null) continue;
                    if (_tp.State == TutorialState.NotPassed) _count++;
                }
            } else {
                // Thresholds are checked from the lowest upward, so the first one the title is
                // below decides the count.
                if (PublicHolder.Instance.GlobalData.Title.Title < TitleFinished.ZHONGREN) {
                    _count = 0;
                }else if (PublicHolder.Instance.GlobalData.Title.Title < TitleFinished.SHANGREN ) {
                    _count = 1;
                }else if (PublicHolder.Instance.GlobalData.Title.Title < TitleFinished.KUANGREN){
                    _count = 2;
                }else if (PublicHolder.Instance.GlobalData.Title.Title < TitleFinished.SHENGREN){
                    _count = 3;
                }else {
                    _count = 4;
                }
            }
            
            return _count;
        }

        /// <summary>
        /// Maps a tier index from 0 to 3 to its fixed display name; any other index, including a
        /// negative one, gives an empty string.
        /// </summary>
        public string GetTitleMissionNameByIndex(int _index){
            switch(_index){
            case 0 :
                return "下忍修行";
            case 1 :
                return "中忍修行";
            case 2 :
                return "上忍修行";
            case 3 :
                return "狂忍修行";
            default :
                return string.Empty;
            }
        }

        /// <summary>
        /// True when the ninja's selected tutorial entry is one of the entries built by
        /// InitTutorialSystem, found through List.Contains equality.
        /// </summary>
        public bool CheckIfTutorial()
        {
            if (this._listOfTutorials.Contains(CSNinja.singleNinja.SelectedTP))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds one TutorialProperty per tutorial and title exam, with indices 0 to
        /// mTutorialCount + mTitleExamCount - 1, each paired with its level from CSLevelData. It
        /// then applies the passed and not-passed strings already held by the global data. The
        /// _hasInited flag makes later calls do nothing, so a changed server string is not read
        /// again by this method.
        /// </summary>
        public void InitTutorialSystem()
        {
            if (!this._hasInited)
            {
                // Cleared first so that each entry's list position equals its Index, which
                // CheckIfNewTeaching relies on when it indexes by TutorialKind.
                this._listOfTutorials.Clear();
                for (int i = 0; i < this.mTutorialCount + mTitleExamCount; i++)
                {
                    this._listOfTutorials.Add(new TutorialProperty(i, CSLevelData.Instance.GetTutorialGame(i)));
                }
                this.UndateStatesFromServer(PublicHolder.Instance.GlobalData.mNotPassedFromServer, PublicHolder.Instance.GlobalData.mPassedFromServer);
                this._hasInited = true;
            }
        }

        /// <summary>
        /// Starts loading the title missions. With isHeartBeat true, it first checks the
        /// connection. If the heartbeat fails, it waits for the network status event, shows the
        /// wait circle and asks the global data to enable the server; the request then continues in
        /// OnGetTitleMissionFromServer once the status changes. Passing false skips the check and
        /// sends the request at once.
        /// </summary>
        public void GetTitleMissionFromServer(bool isHeartBeat = true){
            if (isHeartBeat) {
                if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
                    // Removing the handler before adding it keeps repeated calls from stacking
                    // duplicate subscriptions.
                    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetTitleMissionFromServer;
                    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnGetTitleMissionFromServer;
                    CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                    PublicHolder.Instance.GlobalData.EnableServer();
                } else {
                    OnGetTitleMissionFromServer(true);
                }
            } else {
                OnGetTitleMissionFromServer(true);
            }
        }

        /// <summary>
        /// Runs either directly or as the status-change handler, and unsubscribes itself so a later
        /// status change does not trigger it again. When connected, it subscribes to the title
        /// mission reply and asks the server for this player's missions, showing the wait circle
        /// until OnGetTitleMissionInfo hides it.
        /// </summary>
        private void OnGetTitleMissionFromServer ( bool isConnected ){
            CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetTitleMissionFromServer;

            if (isConnected) {
                PublicHolder.Instance.NetworkCallback.Callback_GetTitleMissionInfo_Event -= OnGetTitleMissionInfo;
                PublicHolder.Instance.NetworkCallback.Callback_GetTitleMissionInfo_Event += OnGetTitleMissionInfo;

                PublicHolder.Instance.GlobalData.client.GetTitleMissionInfo(PublicHolder.Instance.GlobalData.myId);
                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            }
        }

        /// <summary>
        /// Handles the reply to GetTitleMissionInfo. A null or empty table means the player has no
        /// missions stored yet, so new ones are assigned through InitTitleMissionFromServer without
        /// a second heartbeat, since the connection was just used. A row with at least four fields
        /// is passed on as the four tier strings; a non-empty table with fewer fields is ignored.
        /// </summary>
        private void OnGetTitleMissionInfo(bool isSuccess , DataFormat.Table tab){
            CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.Callback_GetTitleMissionInfo_Event -= OnGetTitleMissionInfo;
            
            if (isSuccess) {
                if (tab == null || tab.Value.Count <= 0) {
                    InitTitleMissionFromServer(false);
                } else if (tab.FieldCount > 3) {
                    SyncTitleMissionWithLocalData(tab.Value [0] [0], tab.Value [0] [1], tab.Value [0] [2], tab.Value [0] [3]);
                }
            } else {
                Debug.Log("On Get Title Mission Info Failed!");
            }
        }

        /// <summary>
        /// Hands string i to title mission entry i, then marks the missions initialised and raises
        /// GetTitleMission if it has listeners. The loop runs over the local list, so missions must
        /// hold at least as many strings as there are entries. An exception in the loop, from a
        /// short array or from SyncLocalTitleMission, is only logged and leaves the init flag unset
        /// and the event unraised.
        /// </summary>
        public void SyncTitleMissionWithLocalData(params string[] missions){
            try{
                for (int i = 0; i < mListofTitleMission.Count; i++){
                    mListofTitleMission[i].SyncLocalTitleMission(missions[i]);
                }
                mIsTitleMissionInit = true;
                if (GetTitleMission != null) GetTitleMission();
            }catch (Exception ex){
                Debug.Log(" sync title mission with local data" + ex.Message);
            }
        }
        
        /// <summary>
        /// Same heartbeat pattern as GetTitleMissionFromServer, but the follow-up asks the server
        /// to assign new title missions instead of reading existing ones.
        /// </summary>
        public void InitTitleMissionFromServer(bool isHeartBeat = true){
            if (isHeartBeat) {
                if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
                    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnInitTitleMissionFromServer;
                    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnInitTitleMissionFromServer;
                    CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                    PublicHolder.Instance.GlobalData.EnableServer();
                } else {
                    OnInitTitleMissionFromServer(true);
                }
            } else {
                OnInitTitleMissionFromServer(true);
            }
        }
        /// <summary>
        /// Picks one random mission for each tier the title has reached and sends the four codes to
        /// the server; tiers not reached send 0.
        /// </summary>
        private void OnInitTitleMissionFromServer ( bool isSuccess ){
            CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnInitTitleMissionFromServer;
            
            if (isSuccess) {
                PublicHolder.Instance.NetworkCallback.Callback_InitTitleMission_Event -= OnInitTitleMissionBack;
                PublicHolder.Instance.NetworkCallback.Callback_InitTitleMission_Event += OnInitTitleMissionBack;
                
                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;

                // Each code is the mission's position in the shared index range, doubled plus one.
                // The position is the tier start from GetTitleMissionStartIndex plus a pick from
                // Random.Range, whose integer form excludes its upper bound. For example, with 10
                // tutorials, 4 title exams and 3 missions in tier 0, a tier-1 pick of 2 gives (17
                // + 2) * 2 + 1 = 39. Codes are always odd, so 0 stays free to mean an unassigned
                // tier. The byte cast keeps only the low eight bits, so positions must stay at or
                // below 127 to fit.
                byte _xia= 0 , _zhong = 0 , _shang = 0 , _kuang = 0;

                // A tier counts as reached by the next title: tier 0 needs ZHONGREN, tier 1
                // SHANGREN, tier 2 KUANGREN and tier 3 SHENGREN.
                if (PublicHolder.Instance.GlobalData.Title.Title >= TitleFinished.ZHONGREN) {
                    _xia = (byte)UnityEngine.Random.Range(0, mTitleMissionCount[0]);
                    _xia = (byte)((GetTitleMissionStartIndex(0) + _xia) * 2 + 1);
                }
                if (PublicHolder.Instance.GlobalData.Title.Title >= TitleFinished.SHANGREN) {
                    _zhong = (byte)UnityEngine.Random.Range(0, mTitleMissionCount[1]);
                    _zhong = (byte)((GetTitleMissionStartIndex(1) + _zhong) * 2 + 1);
                }
                if (PublicHolder.Instance.GlobalData.Title.Title >= TitleFinished.KUANGREN) {
                    _shang = (byte)UnityEngine.Random.Range(0, mTitleMissionCount[2]);
                    _shang = (byte)((GetTitleMissionStartIndex(2) + _shang) * 2 + 1);
                }
                if (PublicHolder.Instance.GlobalData.Title.Title >= TitleFinished.SHENGREN) {
                    _kuang = (byte)UnityEngine.Random.Range(0, mTitleMissionCount[3]);
                    _kuang = (byte)((GetTitleMissionStartIndex(3) + _kuang) * 2 + 1);
                }
                PublicHolder.Instance.GlobalData.client.InitTitleMission(PublicHolder.Instance.GlobalData.myId, _xia, _zhong, _shang, _kuang);
            } else {
                Debug.Log("on init title mission from server fail :: " );
            }
        }

        /// <summary>
        /// Applies the server's reply to the assignment in the same four-field form as
        /// OnGetTitleMissionInfo; a null or short table is dropped without a log entry.
        /// </summary>
        private void OnInitTitleMissionBack ( bool isSuccess , DataFormat.Table tab) {
            CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.Callback_InitTitleMission_Event -= OnInitTitleMissionBack;
            if (isSuccess) {
                
                if (tab != null && tab.FieldCount > 3) {
                    SyncTitleMissionWithLocalData(tab.Value [0] [0], tab.Value [0] [1], tab.Value [0] [2], tab.Value [0] [3]);
                }
            } else {
                Debug.Log(" On get title Mission info fail ~~~");
            }
        }



        /// <summary>
        /// Repeats the random pick of OnInitTitleMissionFromServer for the current title and sends
        /// it as an unlock request, with no heartbeat check and no wait circle; the reply goes to
        /// OnUnlockTitleMission.
        /// </summary>
        public void UnlockTitleMission(){
            byte _xia= 0 , _zhong = 0 , _shang = 0 , _kuang = 0;
            
            if (PublicHolder.Instance.GlobalData.Title.Title >= TitleFinished.ZHONGREN) {
                _xia = (byte)UnityEngine.Random.Range(0, mTitleMissionCount[0]);
                _xia = (byte)((GetTitleMissionStartIndex(0) + _xia) * 2 + 1);
            }
            if (PublicHolder.Instance.GlobalData.Title.Title >= TitleFinished.SHANGREN) {
                _zhong = (byte)UnityEngine.Random.Range(0, mTitleMissionCount[1]);
                _zhong = (byte)((GetTitleMissionStartIndex(1) + _zhong) * 2 + 1);  
            }
            if (PublicHolder.Instance.GlobalData.Title.Title >= TitleFinished.KUANGREN) {
                _shang = (byte)UnityEngine.Random.Range(0, mTitleMissionCount[2]);
                _shang = (byte)((GetTitleMissionStartIndex(2) + _shang) * 2 + 1);  
            }
            if (PublicHolder.Instance.GlobalData.Title.Title >= TitleFinished.SHENGREN) {
                _kuang = (byte)UnityEngine.Random.Range(0, mTitleMissionCount[3]);
                _kuang = (byte)((GetTitleMissionStartIndex(3) + _kuang) * 2 + 1);  
            }
            PublicHolder.Instance.NetworkCallback.Callback_UnlockTitleMission_Event -= OnUnlockTitleMission;
            PublicHolder.Instance.NetworkCallback.Callback_UnlockTitleMission_Event += OnUnlockTitleMission;
            PublicHolder.Instance.GlobalData.client.UnlockTitleMission(PublicHolder.Instance.GlobalData.myId , _xia , _zhong , _shang , _kuang);
        }

        /// <summary>
        /// Unsubscribes first, then syncs the four returned mission strings. Unlike the init reply,
        /// a successful call with a null or short table is logged.
        /// </summary>
        private void OnUnlockTitleMission (bool isSuccess , DataFormat.Table tab ){
            PublicHolder.Instance.NetworkCallback.Callback_UnlockTitleMission_Event -= OnUnlockTitleMission;
            if (isSuccess) {
                if (tab != null && tab.FieldCount > 3) {
                    SyncTitleMissionWithLocalData(tab.Value [0] [0], tab.Value [0] [1], tab.Value [0] [2], tab.Value [0] [3]);
                } else {
                    Debug.Log("Inside on unlock title mission fail ~~~");
                }
            } else {
                Debug.Log(" on unlock title mission fail .");
            }

        }


        /// <summary>
        /// True if any title mission entry is NotPassed. Unlike NotFinishTitleMissionCount, it does
        /// not check whether the missions were initialised, so before that point it reflects
        /// whatever states the entries hold.
        /// </summary>
        public bool CheckAnyTitleMission(){
            for (int i = 0 ; i < mListofTitleMission.Count ; i++){
                TutorialProperty _tp = mListofTitleMission[i];
                if (_tp == null) continue;
                if (_tp.State == TutorialState.NotPassed) return true;
            }
            return false;
        }

        /// <value>The list of unlocked tutorials.</value>
        public List<TutorialProperty> ListOfUnlockedTutorials
        {
            // Rebuilt only while mIsDirdy is true; otherwise the previous list is returned as is.
            // The same list instance is cleared and refilled, so a reference a caller keeps sees
            // the new contents. Only the first mTutorialCount entries are scanned, so title exams
            // never appear, and entries in any state except Locked are included.
            get
            {
                if (this.mIsDirdy)
                {
                    if (this._listOfUnlockedTutorials == null)
                    {
                        this._listOfUnlockedTutorials = new List<TutorialProperty>();
                    }
                    else
                    {
                        this._listOfUnlockedTutorials.Clear();
                    }
                    CSGlobalData _globalData = PublicHolder.Instance.GlobalData;
                    for (int i = 0; i < this.mTutorialCount; i++)
                    {
                        if ((this._listOfTutorials[i] != null) && (this._listOfTutorials[i].State != TutorialState.Locked))
                        {
                            this._listOfUnlockedTutorials.Add(this._listOfTutorials[i]);
                        }
                    }
                }
                return this._listOfUnlockedTutorials;
            }
        }
        /// <summary>
        /// Sets each tutorial's state from two comma-separated index strings. Each index is
        /// searched with a comma on both sides, so both strings need a leading and a trailing
        /// comma. With passed set to ",3,12," index 3 matches but index 1 does not, even though 1
        /// occurs inside 12. The passed string is tested first and wins when an index appears in
        /// both, and an index in neither becomes Locked.
        /// </summary>
        private void UndateStatesFromServer(string _notPassed, string _passed)
        {
            for (int i = 0; i < this._listOfTutorials.Count; i++)
            {
                TutorialProperty _tp = this._listOfTutorials[i];
                if (_tp == null)
                {
                    continue;
                }
                if (_passed.IndexOf("," + _tp.Index.ToString() + ",") >= 0)
                {
                    _tp.State = TutorialState.Passed;
                }
                else if (_notPassed.IndexOf("," + _tp.Index.ToString() + ",") >= 0)
                {
                    _tp.State = TutorialState.NotPassed;
                }
                else
                {
                    _tp.State = TutorialState.Locked;
                }
            }
        }

        /// <summary>
        /// Returns where tier _count starts in the shared index range: after all tutorials and
        /// title exams, plus the mission counts of the tiers before it. For tier 0 this is
        /// mTutorialCount + mTitleExamCount. Both the running sum and the result are kept as bytes.
        /// </summary>
        private byte GetTitleMissionStartIndex(int _count){
            byte _index = 0;
            for (int i = 0; i < _count; i++){
                _index += mTitleMissionCount [i];
            }

            return (byte)(mTutorialCount + mTitleExamCount + _index);
        }


        /// <summary>
        /// Unlocks a tutorial the first time its kind is met. Out-of-range kinds are ignored, and a
        /// tutorial already NotPassed or Passed is left alone. Kinds below TAOZI_TUTORIAL_TX3 are
        /// also reported to the server by index. In either case the local state becomes NotPassed
        /// at once, without waiting for a reply.
        /// </summary>
        public void CheckIfNewTeaching(TutorialKind _tk)
        {
            if (((int)_tk < 0) || ((int)_tk >= this._listOfTutorials.Count))
            {
                return;
            }
            // The enum value is used directly as a list position, which holds because
            // InitTutorialSystem adds entries in index order.
            TutorialProperty _tp = this._listOfTutorials[(int)_tk];
            if ((_tp != null) && (_tp.State == TutorialState.Locked))
            {
                if (_tk < TutorialKind.TAOZI_TUTORIAL_TX3)
                {
                    PublicHolder.Instance.GlobalData.client.UnlockTutorial(PublicHolder.Instance.GlobalData.myId, (byte)_tp.Index);
                }
                _tp.State = TutorialState.NotPassed;
            }
        }
    }
    /// <summary>
    /// Holds the rewards tied to one gift code; the values are read-only from outside and change
    /// only through SetAll.
    /// </summary>
    public class GiftPackage
    {
        private uint mGiftCode;
        private uint mJade;
        private uint mCoin;
        private byte mWind;
        private byte mFire;
        private byte mThunder;
        private byte mPaper;

        public GiftPackage( uint giftCode, uint jade, uint coin,
                            byte wind, byte fire, byte thunder, byte paper)
        {
            this.SetAll(giftCode,jade,coin,wind,fire,thunder,paper);
        }

        public uint GiftCode{ get { return mGiftCode; }}
        public uint Jade { get { return mJade; } }
        public uint Coin { get { return mCoin; } }
        public byte Wind { get { return mWind; } }
        public byte Fire { get { return mFire; } }
        public byte Thunder { get { return mThunder; } }
        public byte Paper { get { return mPaper; } }

        /// <summary>
        /// Shared by the constructor and GiftSystem so an existing package can be overwritten
        /// without creating a new object.
        /// </summary>
        public void SetAll( uint giftCode, uint jade, uint coin, 
                            byte wind, byte fire, byte thunder, byte paper)
        {
            mGiftCode = giftCode;
            mJade = jade;
            mCoin = coin;
            mWind = wind;
            mFire = fire;
            mThunder = thunder;
            mPaper = paper;
        }
    }

    public class GiftSystem
    {
        private Dictionary<uint, GiftPackage> mDictOfGift;
        public GiftSystem()
        {
            mDictOfGift = new Dictionary<uint, GiftPackage>();
        }

        public Dictionary<uint,GiftPackage> DictOfGift
        {
            get { return this.mDictOfGift; }
        }
        /// <summary>
        /// Adds a new package for a code not yet stored. For a stored code, the existing package is
        /// rewritten in place, so callers holding that object see the new values and the dictionary
        /// keeps its entry.
        /// </summary>
        public void AddOrReplaceGift( uint giftCode, uint jade, uint coin,
                            byte wind, byte fire, byte thunder, byte paper)
        {
            GiftPackage gp = null;
            if(!mDictOfGift.TryGetValue(giftCode,out gp) || gp == null)
            {
                mDictOfGift.Add(giftCode, new GiftPackage(giftCode,jade,coin,wind,fire,thunder,paper));
            }
            else
            {
                gp.SetAll(giftCode,jade,coin,wind,fire, thunder, paper);
            }
        }
        /// <summary>
        /// Returns the package for the code, or null when no entry exists.
        /// </summary>
        public GiftPackage GetGiftByCode(uint giftCode)
        {
            GiftPackage gp = null;
            if(!mDictOfGift.TryGetValue(giftCode, out gp))
            {
                gp = null;
            }
            return gp;
        }
    }


    /// <summary>
    /// One inbox message. The full constructor stores the raw fields and, depending on the message
    /// type, fills in the title, sender name and display text; the short constructor makes a
    /// title-only unit with empty content.
    /// </summary>
    public class MsgUnit
    {
        private MsgType mMsgType;            //消息类型 ：饭团，连接，好友邀请，添加好友成功，解封，屏蔽，系统广播
        private uint mSenderId;              //自己或对方ID
        private string mBeginValid;           //起始时间
        private string mEndValid;             //失效时间 
        private string mMsgContent;           //消息内容 
        /// <summary>
        /// Position of the unit in its category list, kept in step by MessageSystem.ReRankAllUnit.
        /// </summary>
        public int idx;
        private bool mHasGift;               //是否有开奖码
        private uint mGiftCode;               //开奖码
        private GiftLooking mGiftLooking;     //开奖后的收获
        private uint mMsgId;
        private string mSenderName;              //发送者名称
        private string mTitle;                //消息外观 (Title)
        private int mFlag;                   //添加好友奖励使用的数字
        /// <summary>
        /// Type and the two amount fields hold values XOR-masked with the global secretor; read and
        /// write them through their properties.
        /// </summary>
        private uint mType;
        private uint mTotalAmount;
        private uint mCurrentAmount;

        public MsgUnit(string _title , int _idx)
        {
            idx = _idx;
            mTitle = _title;
            mMsgContent = string.Empty;
        }

        public MsgUnit( MsgType _msgType, uint _senderId, string _beginValid, string _endValid, 
                        string _msgContent, int _idx, bool _hasGift, uint _giftCode, GiftLooking _giftLooking,
                        uint _msgId ,uint _type , uint _total , uint _current)
        {
            mMsgType = _msgType;
            mBeginValid = _beginValid;
            mEndValid = _endValid;
            mSenderId = _senderId;
            mHasGift = _hasGift;
            mGiftCode = _giftCode;
            mGiftLooking = _giftLooking;
            mMsgId = _msgId;
            // Assigned through the properties so that the stored fields hold masked values.
            Type = _type;
            TotalAmount = _total;
            CurrentAmount = _current;
            // Each case sets its own title, sender name and text; only AddFriendBonus also sets
            // mFlag.
            switch (_msgType )
            {
                // The content holds the other player's name, which is reused as the sender name.
                case MsgType.AddFriendConfirm:
                    mTitle = "好友确认";
                    mSenderName = _msgContent;
                    mMsgContent = _msgContent + "  向您发来好友邀请";
                    break;
                case MsgType.ContinueBonus:
                    mTitle = "接力奖励";
                    mSenderName = _msgContent;
                    mMsgContent = _msgContent + "  使用你的角色接力,特来报恩！";
                    break;
                // When no name is given, the sender's id passed through the global Encrypt is
                // shown as the name instead; a given name is trimmed.
                case MsgType.Energy:
                    if (string.IsNullOrEmpty(_msgContent))
                    {
                        mSenderName = PublicHolder.Instance.GlobalData.Encrypt(_senderId).ToString();
                    }
                    else
                    {
                        mSenderName = _msgContent.Trim();
                    }
                    mTitle = "赠送饭团";
                    mMsgContent = mSenderName + "  送来一个饭团，尽情跑吧！";
                    break;
                // The content carries the friend count as text; empty or non-numeric content gives
                // 0.
                case MsgType.AddFriendBonus:
                    mTitle = "添加好友奖励";
                    if (string.IsNullOrEmpty(_msgContent))
                    {
                        mFlag = 0;
                    }
                    else if (!int.TryParse(_msgContent, out mFlag))
                    {
                        mFlag = 0;
                    }
                    mSenderName = string.Empty;
                    mMsgContent = "你己成功添加" + mFlag.ToString() + " 位好友，领取奖励吧！";
                    break;
                case MsgType.TitleBonus:
                    mTitle = "好友忍阶升级奖励";
                    if (string.IsNullOrEmpty(_msgContent))
                    {
                        mSenderName = PublicHolder.Instance.GlobalData.Encrypt(_senderId).ToString();
                    }
                    else
                    {
                        mSenderName = _msgContent.Trim();
                    }
                    mMsgContent = mSenderName + "忍阶升级了，一起来分享吧！";
                    break;
                case MsgType.ActivityPopUp:
                    mTitle = "活动";
                    mSenderName = "消息";
                    mMsgContent = _msgContent;
                    break;
                // Besides building text, this case changes global state: content exactly equal to
                // "0,0" sets isMonthlyCard on the global data. Other content containing a comma
                // shows the part before the first comma as the amount, so "60,2" shows 60. Content
                // without a comma is shown as is.
                case MsgType.PaidInfo:
                    mTitle = "支付确认";
                    mSenderName = "系统";
                    if(_msgContent.Contains(","))
                    {
                        if(_msgContent.Equals("0,0"))
                        {
                            mMsgContent = "您已成功购买月卡!";
                            PublicHolder.Instance.GlobalData.isMonthlyCard = true ;
                        }
                        else 
                            mMsgContent = "您已成功购买 " + _msgContent.Substring(0,_msgContent.IndexOf(','))+ " 勾玉!";
                    }
                    else 
                        mMsgContent = _msgContent;
                    break;
                default:
                    mTitle = "系统消息";
                    mSenderName = "系统消息";
                    mMsgContent = _msgContent;
                    break;
            }         
        }

        public MsgType MsgType{ get{ return mMsgType;} set{mMsgType = value;}}
        public uint SenderId{get{ return mSenderId; }}
        public string BeginValid{ get{ return mBeginValid; }}
        public string EndValid{ get{ return mEndValid;}}

        public string MsgContent
        {
            get{ return mMsgContent;}
            set{mMsgContent = value;}
        }
        public bool HasGift{ get{ return mHasGift;}}
        public uint GiftCode{ get{ return mGiftCode;}}
        public GiftLooking GiftLooking{ get{ return mGiftLooking;}}
        public uint MsgId{get{ return mMsgId; } }
        public string SenderName{ get{ return mSenderName; }}
        public string Title{ get{ return mTitle;}}
        public int Flag{ get{ return mFlag ; } }

        /// <summary>
        /// XOR with the same key is its own inverse: if the key were 5, setting 3 stores 6 and
        /// reading gives back 3. A read is only correct while myuintSecretor keeps the value it had
        /// when the field was set.
        /// </summary>
        public uint Type{
            get{ return mType ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
            set{ mType = value ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
        }
        public uint TotalAmount{
            get{ return mTotalAmount ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
            set{ mTotalAmount = value ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
        }
        public uint CurrentAmount{
            get{ return mCurrentAmount ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
            set{ mCurrentAmount = value ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
        }
    }

    public partial class MessageSystem
    {
        /// <summary>
        /// One list per inbox category. The number codes 1 to 4 used by GetUnit, ReRankAllUnit and
        /// Clear refer to these four lists in this order.
        /// </summary>
        private List<MsgUnit> mListOfFanTuan;
        private List<MsgUnit> mListOfContinueInfo;
        private List<MsgUnit> mListOfFriendInfo;
        private List<MsgUnit> mListOfSystem;

        /// <summary>
        /// AddMsgUnit never adds to the activity list; PostDeal reads it to trigger activities and
        /// to resolve reward messages.
        /// </summary>
        private List<MsgUnit> mListOfActivity;
        private List<MsgUnit> mListOfBroadCast;

        /// <summary>
        /// A copy of the broadcast list taken at each Clear, which ReRankAllUnit uses to see
        /// whether a different set of broadcasts has arrived.
        /// </summary>
        private List<MsgUnit> mListOfPreBroadCast;
        private bool mIsBroadCast;

        public MessageSystem()
        {
            mListOfFanTuan = new List<MsgUnit>();
            mListOfContinueInfo = new List<MsgUnit>();
            mListOfFriendInfo = new List<MsgUnit>();
            mListOfSystem = new List<MsgUnit>();
       
            mListOfBroadCast = new List<MsgUnit> ();
            mListOfPreBroadCast = new List<MsgUnit> ();
            mListOfContinueInfo =new List<MsgUnit> ();
            mListOfActivity = new List<MsgUnit> ();
        }

        public List<MsgUnit> ListOfFanTuan{ get { return mListOfFanTuan; } }
        public List<MsgUnit> ListOfContinueInfo{ get { return mListOfContinueInfo; } }
        public List<MsgUnit> ListOfFriendInfo{ get { return mListOfFriendInfo; } }
        public List<MsgUnit> ListOfSystem{ get { return mListOfSystem; } }
        public List<MsgUnit> ListOfActivity{ get { return mListOfActivity; } }
        public List<MsgUnit> ListOfBroadCast{ get { return mListOfBroadCast; } }

        /// <summary>
        /// Covers only the four inbox categories; activity and broadcast units are not counted.
        /// </summary>
        public int Count
        {
            get { return mListOfFanTuan.Count + mListOfContinueInfo.Count + mListOfFriendInfo.Count + mListOfSystem.Count; }
        }

        public bool IsBroadCast
        {
            get { return mIsBroadCast; }
            set { mIsBroadCast = value; }
        }

        /// <summary>
        /// Returns the unit at _idx in the category given by _type, 1 to 4. An unknown type or an
        /// index outside the list gives null rather than throwing.
        /// </summary>
        public MsgUnit GetUnit(int _type, int _idx)
        {
           
            switch (_type)
            {
                case 1:
                    if (_idx < 0 || _idx >= mListOfFanTuan.Count) return null;
                    return mListOfFanTuan[_idx];
                case 2:
                    if (_idx < 0 || _idx >= mListOfContinueInfo.Count) return null;
                    return mListOfContinueInfo[_idx];

                case 3:
                    if (_idx < 0 || _idx >= mListOfFriendInfo.Count) return null;
                    return mListOfFriendInfo[_idx];
                case 4:
                    if (_idx < 0 || _idx >= mListOfSystem.Count) return null;
                    return mListOfSystem[_idx];
                default:
                    return null;
            }
        }

        /// <summary>
        /// Routes a unit to its category list by message type. Both friend types share one list,
        /// and SystemNotBroadcast units are dropped. Every other type, including PaidInfo and
        /// ActivityReward, goes to the system list.
        /// </summary>
        public void AddMsgUnit(MsgUnit _mu)
        {
            switch (_mu.MsgType)
            {
                case MsgType.Energy:
                    mListOfFanTuan.Add(_mu);
                    break;
                case MsgType.ContinueBonus:
                    mListOfContinueInfo.Add(_mu);
                    break;

                case MsgType.AddFriendBonus:
                case MsgType.AddFriendConfirm:
                    mListOfFriendInfo.Add(_mu);
                    break;
                case MsgType.SystemBroadcast:
                    mListOfBroadCast.Add(_mu);
                    break;
                case MsgType.SystemNotBroadcast:
                    break;
                default:
                    mListOfSystem.Add(_mu);
                    break;
            }
        }

        /// <summary>
        /// Only activity type 2 reaches the server, as one ExecSystemActivity call for this player
        /// with fixed arguments; other types do nothing.
        /// </summary>
        public void AddAmount(uint _activityType , uint _addAmount){
            if (_activityType == 2) {
                PublicHolder.Instance.GlobalData.client.ExecSystemActivity(PublicHolder.Instance.GlobalData.myId , 0 , 1 , false);
            }
        }

        /// <summary>
        /// After the server send to data , activate the sys activity..
        /// </summary>
        public void PostDeal ()
        {
            // First pass: every activity unit, popup or not, whose unmasked Type is 1 calls
            // AddAmount(1, 1) on the global message system.
            for (int i = 0; i< mListOfActivity.Count; i++) {
                MsgUnit _mu = mListOfActivity [i];
                if (_mu == null)
                    continue;
                if (_mu.MsgType == MsgType.ActivityNotPopUp || _mu.MsgType == MsgType.ActivityPopUp) {
                    if (_mu.Type == 1) {
                        PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(1, 1);
                    }
                }
            }

            // The second pass runs backwards so that RemoveAt does not shift units still to be
            // visited. Null units are removed. An ActivityReward unit's content is an activity's
            // MsgId as text. If an activity with that id exists, its content replaces the
            // reward's; otherwise the reward is removed. For example, a reward with content "17"
            // takes the text of the activity whose MsgId is 17. A second call on the same units
            // removes any reward whose new text does not equal an activity id.
            for (int i = mListOfSystem.Count - 1; i >= 0; i--) {
                MsgUnit _mu = mListOfSystem [i];
                if (_mu == null) {
                    mListOfSystem.RemoveAt(i);
                    continue;
                }
                if (_mu.MsgType == MsgType.ActivityReward) {
                    MsgUnit _uniqueActivity = mListOfActivity.Find(obj => obj.MsgId.ToString().Equals(_mu.MsgContent));
                    if (_uniqueActivity == null) {
                        mListOfSystem.RemoveAt(i);
                    } else {
                        _mu.MsgContent = _uniqueActivity.MsgContent;
                    }
                }
            }
        }

        /// <summary>
        /// Sets each unit's idx to its list position for the category given, or for all four
        /// categories when _type is 0 or unknown, so idx again matches the index GetUnit expects.
        /// </summary>
        public void ReRankAllUnit(int _type = 0)
        {
            switch (_type)
            {
                case 1:
                    for (int i = 0; i < mListOfFanTuan.Count; i++)
                        mListOfFanTuan[i].idx = i;
                    break;
                case 2:
                    for (int i = 0; i < mListOfContinueInfo.Count; i++)
                        mListOfContinueInfo[i].idx = i;
                    break;
                case 3:
                    for (int i = 0; i < mListOfFriendInfo.Count; i++)
                        mListOfFriendInfo[i].idx = i;
                    break;
                case 4:
                    for (int i = 0; i < mListOfSystem.Count; i++)
                        mListOfSystem[i].idx = i;
                    break;
                default:
                    for (int i = 0; i < mListOfFanTuan.Count; i++)
                        mListOfFanTuan[i].idx = i;
                    for (int i = 0; i < mListOfContinueInfo.Count; i++)
                        mListOfContinueInfo[i].idx = i;
                    for (int i = 0; i < mListOfFriendInfo.Count; i++)
                        mListOfFriendInfo[i].idx = i;
                    for (int i = 0; i < mListOfSystem.Count; i++)
                        mListOfSystem[i].idx = i;
                    break;
            }
            // Checks the broadcasts against the snapshot from the last Clear: a different count,
            // or any current MsgId missing from the snapshot, sets the flag. Previous ids {4, 5}
            // and current ids {5, 6} have equal counts, but 6 is missing, so the flag is set. This
            // method only ever sets the flag; only the IsBroadCast setter can clear it.
            if(mListOfPreBroadCast.Count != mListOfBroadCast.Count) mIsBroadCast = true;
            else
            {
                for (int i = 0; i < mListOfBroadCast.Count; i++)
                {
                    MsgUnit _mu = mListOfPreBroadCast.Find(obj => obj.MsgId == mListOfBroadCast[i].MsgId);
                    if (_mu == null) {
                        mIsBroadCast = true; break;
                    }
                }
            }
        }

        /// <summary>
        /// Snapshots the broadcast list before clearing, whatever _type is, so the next
        /// ReRankAllUnit compares newly arrived broadcasts against those held now. Codes 1 to 4
        /// clear one inbox category, 5 clears the broadcast list, and 0 or any other value clears
        /// all five; the activity list is never cleared here.
        /// </summary>
        public void Clear(int _type = 0)
        {
            // The new list copies the references, so clearing mListOfBroadCast below does not
            // empty the snapshot.
            mListOfPreBroadCast = new List<MsgUnit>(mListOfBroadCast);
         
            switch (_type)
            {
                case 1:
                    this.mListOfFanTuan.Clear();
                    break;
                case 2:
                    this.mListOfContinueInfo.Clear();
                    break;
                case 3:
                    this.mListOfFriendInfo.Clear();
                    break;
                case 4:
                    this.mListOfSystem.Clear();
                    break;
                case 5:
                    this.mListOfBroadCast.Clear();
                    break;
                default:
                    this.mListOfFanTuan.Clear();
                    this.mListOfContinueInfo.Clear();
                    this.mListOfFriendInfo.Clear();
                    this.mListOfSystem.Clear();
                    this.mListOfBroadCast.Clear();
                    break;
            }
        }
    }
}
