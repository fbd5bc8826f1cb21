/*
 * Drives the client's sign-in and startup loading against a game server and parses each server
 * reply table into the shared player state kept on this component. Requests are asynchronous: a
 * method subscribes a handler to a PublicHolder.Instance.NetworkCallback event with a
 * remove-then-add pair, so the handler is attached once, then calls the client. Every reply
 * handler shown here detaches itself before doing anything else. While mIsSystemLoading is set,
 * the handlers chain in a fixed order: login, InitSystem, GetFriendInfo, ReadMessage, then
 * GetLoginRecord. When the connection is down, the on-demand refreshes first wait for
 * NetStatusChangedEvent. A wait circle stays up between the steps of the loading chain.
 */
using System;
using UnityEngine;

public partial class CSGlobalData : MonoBehaviour {
    /// <summary>
    /// Feather count parsed from column 72 of the InitSystem reply; it falls back to 0 when that
    /// cell is not an integer.
    /// </summary>
    public int GetFeatherNum {
        get;
        set;
    }

    /// <summary>
    /// Hammer total taken from column 65 of the InitSystem reply, or 0 when that cell fails to
    /// parse.
    /// </summary>
    public int TotalHammerAdd {
        get;
        set;
    }

    /// <summary>
    /// The player's own best score from column 6 of the InitSystem reply, or 0 when that cell does
    /// not parse as a uint.
    /// </summary>
    public uint myBestScore {
        get;
        set;
    }

    /// <summary>
    /// Best score from column 4 of the InitSystem reply, kept apart from myBestScore, which comes
    /// from column 6.
    /// </summary>
    public uint totalBestScore {
        get;
        set;
    }

    /// <summary>
    /// Starts a login with the stored social-network type and id. With an empty id it only prints
    /// and returns, so no handler is attached and no request is sent.
    /// </summary>
    public void PlayerLoginEntry() {
        if (string.IsNullOrEmpty(mySnId)) {
            print(" my snid is empty");
            return;
        }

        // myId stays 0 until OnPlayerLogin parses the id the server returns, so code that runs in
        // between sees no id from an earlier session.
        myId = 0;

        PublicHolder.Instance.NetworkCallback.Callback_PlayerLogin_Event -= OnPlayerLogin;
        PublicHolder.Instance.NetworkCallback.Callback_PlayerLogin_Event += OnPlayerLogin;

        client.PlayerLogin(mySnType, mySnId, DeviceInfo, true);
    }

    /// <summary>
    /// Handles the reply that checks whether the social-network account exists. An empty or failed
    /// table ends the flow here and leads to no login.
    /// </summary>
    private void OnCheckSnAccount(bool isSuccess, DataFormat.Table tab) {
        PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event -= OnCheckSnAccount;
        if (isSuccess && tab != null) {
            if (tab.Value.Count > 0) {
                // A first cell of "0" moves on to the account itself. Any other value leads to a
                // second check, this time of the device's guest account.
                if (tab.Value[0][0].Equals("0")) {
                    // The preference flag works one time only: it is reset to "0" before
                    // CoverYixinAccount runs, so the next reply of this kind goes straight to
                    // login.
                    if (PlayerPrefs.GetString("isNeedToCheckSnAccountExit", "0") == "1") {
                        PlayerPrefs.SetString("isNeedToCheckSnAccountExit", "0");
                        if (CoverYixinAccount != null) {
                            CoverYixinAccount();
                        }                        
                    }
                    else {
                        PlayerLoginEntry();
                    }
                }
                else {
                    PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event -= OnCheckGuestAccount;
                    PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event += OnCheckGuestAccount;

                    // Type 0 with the device info asks about the guest account.
                    // OnCheckGuestAccount is attached just before, and it detaches itself when the
                    // reply comes.
                    client.CheckAccount(0, DeviceInfo, true);
                }
            }
        }
    }

    /// <summary>
    /// Decides whether the guest account's data can be carried over. A first cell of "0" raises
    /// TransferGuestPropertyEvent, and any other value logs in directly.
    /// </summary>
    private void OnCheckGuestAccount(bool isSuccess, DataFormat.Table tab) {
        PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event -= OnCheckGuestAccount;
        if (isSuccess && tab != null) {
            if (tab.Value[0][0].Equals("0")) {
                //ask player
                try {
                    // Any exception thrown by a subscriber is swallowed here, so a failing dialog
                    // cannot break the reply handler; the print below still runs.
                    if (TransferGuestPropertyEvent != null) {
                        TransferGuestPropertyEvent();
                    }
                }
                catch {
                }

                print("show dialog: if transfer guest property to sn account!");
            }
            else {
                PlayerLoginEntry();
            }
        }
        else {
            print("fail to check sn account");
        }
    }

    /// <summary>
    /// Without the switch, login starts at once. When the switch is confirmed, OnSwitchAccount
    /// starts the login after the server replies. The handler is kept subscribed once, so a
    /// repeated call does not queue a second reply handler.
    /// </summary>
    public void SwitchAccount(bool isConfirmed) {
        if (isConfirmed) {
            PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event -= OnSwitchAccount;
            PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event += OnSwitchAccount;

            client.SwitchAccount(DeviceInfo, mySnType, mySnId, true);
        }
        else {
            PlayerLoginEntry();
        }
    }

    /// <summary>
    /// After a confirmed switch, login follows only on success. On failure nothing further is
    /// requested, and the handler is already detached.
    /// </summary>
    private void OnSwitchAccount(bool isSuccess, DataFormat.Table tab) {
        PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event -= OnSwitchAccount;
        if (isSuccess) {
            PlayerLoginEntry();
        }
    }

    /// <summary>
    /// Reads the login reply. Row 0 column 0 holds the player id and column 1 the account state,
    /// where "0" means usable. Columns 2 and 3 are passed on to FrozenAccountEvent when the account
    /// is blocked.
    /// </summary>
    private void OnPlayerLogin(bool isSuccess, DataFormat.Table tab) {
        PublicHolder.Instance.NetworkCallback.Callback_PlayerLogin_Event -= OnPlayerLogin;
        if (isSuccess) {
            // When parsing fails, uint.TryParse leaves myId at 0, so a bad id cell ends the flow
            // with no id set.
            if (!uint.TryParse(tab.Value[0][0], out myId)) {
                Debug.Log("PlayerLogin_Fail: myId is not a non-negative number: " + tab.Value[0][0]);
            }
            else {                
                if (tab.Value[0][1].Equals("0")) {
                    // Only the startup load goes on to InitSystem. A login outside loading just
                    // logs the id.
                    if (mIsSystemLoading) {
                        PublicHolder.Instance.NetworkCallback.Callback_InitSystem_Event -= OnInitSystem;
                        PublicHolder.Instance.NetworkCallback.Callback_InitSystem_Event += OnInitSystem;

                        client.InitSystem(myId, true);
                    }
                    else {
                        print("player is logined successfully, and id is " + myId.ToString());
                    }
                }
                else {
                    // close network
                    client.Disable();
                    // invoke event
                    if (FrozenAccountEvent != null) {
                        FrozenAccountEvent(tab.Value[0][2], tab.Value[0][3]);
                    } 
                    print("player account is frozen: " + tab.Value[0][1]);
                }
            }
        }
        else {
            // The first cell is printed only when the table has at least one row, so a null or
            // empty reply still logs without an index error.
            Debug.LogError("Login Failed:" + (tab != null && tab.Value.Count > 0 ? tab.Value[0][0] : ""));
        }
    }

    public DateTime NextOpenCompetitionTime {
        get { return mNextOpenCompetitionTime; }
        set { mNextOpenCompetitionTime = value; }
    }

    public DateTime NextCompetitionBonusTime {
        get { return mNextCompetitionBonusTime; }
        set { mNextCompetitionBonusTime = value; }
    }

    /// <summary>
    /// Estimates current server time as the last synced server time plus the real seconds elapsed
    /// since that sync. For example, a sync reading 12:00:00 taken at realtimeSinceStartup 100
    /// gives 12:01:00 when the clock reaches 160.
    /// </summary>
    public DateTime ServerTime {
        get {
            return mSystemInitTime.AddSeconds(Time.realtimeSinceStartup - mInitStartUpTime);
        }
    }

    public bool IsNeedInitAgain {
        get { return mIsNeedInitAgain; }
        set { mIsNeedInitAgain = value; }
    }

    /// <summary>
    /// Re-requests the login record outside the startup chain and shows the wait circle while the
    /// reply is pending; OnGetLoginReward handles it.
    /// </summary>
    public void UpdateNewSystemLoading() {
        // getlogin reward?
        PublicHolder.Instance.NetworkCallback.Callback_GetLoginRecord_Event -= OnGetLoginReward;
        PublicHolder.Instance.NetworkCallback.Callback_GetLoginRecord_Event += OnGetLoginReward;
        CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
        client.GetLoginRecord(myId, true);
    }

    /// <summary>
    /// Resets the time base used by ServerTime. On a non-init sync it compares the day of the month
    /// from the previous sync with the new one. A different day sets mIsNeedInitAgain, and the same
    /// day clears IsNewSystemLoading.
    /// </summary>
    public void UpdateSystemTimeFromServer(string timeFromServer, bool isSystemInit) {
        mSystemInitTime = GetTimeByString(timeFromServer, 0);
        // The startup timestamp must be taken together with the parsed time, or ServerTime would
        // add the wrong elapsed seconds.
        mInitStartUpTime = Time.realtimeSinceStartup;
        if (isSystemInit) {
            mIsNeedInitAgain = false;
        }
        else {
            // need another check
            if (mSystemInitialDay != mSystemInitTime.Day) {
                mIsNeedInitAgain = true;
            }
            else {
                IsNewSystemLoading = false;
            }
        }

        // Stored last, so the comparison above always sees the day from the sync before this one.
        mSystemInitialDay = mSystemInitTime.Day;
    }

    /// <summary>
    /// Parses a 14-digit "yyyyMMddHHmmss" string. On any parse failure it returns local
    /// DateTime.Now shifted by whenWrongOffset seconds, and callers here pass 0.
    /// </summary>
    private DateTime GetTimeByString(string timeString, int whenWrongOffset) {
        System.Globalization.DateTimeFormatInfo dtFormat = new System.Globalization.DateTimeFormatInfo();
        dtFormat.LongDatePattern = "yyyyMMddHHmmss";

        DateTime tempTime;
        try {
            tempTime = DateTime.ParseExact(timeString, dtFormat.LongDatePattern, dtFormat);
        }
        catch {
            tempTime = DateTime.Now.AddSeconds(whenWrongOffset);
        }

        return tempTime;
    }

    /// <summary>
    /// Fills the player state from the single-row InitSystem reply, one fixed column per value.
    /// Nearly every numeric cell that fails to parse falls back to 0, so a short or malformed value
    /// does not stop the load. The friend request below runs during loading even when this reply
    /// failed.
    /// </summary>
    private void OnInitSystem(bool isSuccess, DataFormat.Table tab) {
        PublicHolder.Instance.NetworkCallback.Callback_InitSystem_Event -= OnInitSystem;

        if (isSuccess && tab != null) {

            // get system initial time
            UpdateSystemTimeFromServer(tab.Value[0][0], true);

            // name
            myNickName = tab.Value[0][1].Trim();
            // The server value is compared untrimmed with its trimmed copy. The trimmed name is
            // sent back only when the stored one had surrounding whitespace and something is left
            // after trimming.
            if (!tab.Value[0][1].Equals(myNickName.Trim()) && !string.IsNullOrEmpty(myNickName)) {
                PublicHolder.Instance.GlobalData.client.SetNickname(myId, myNickName.Trim(), false);
            }

            // Friends
            if (!Int32.TryParse(tab.Value[0][2], out PublicHolder.Instance.GlobalData.iTotalFriendAdd)) {
                PublicHolder.Instance.GlobalData.iTotalFriendAdd = 0;
            }
            // Title
            uint titleScore = 0;
            if (!UInt32.TryParse(tab.Value[0][3], out titleScore)) {
                titleScore = 0;
            }
            byte titleIndex = 0;
            if (!Byte.TryParse(tab.Value[0][56], out titleIndex)) {
                titleIndex = 0;
            }
            // cover title
            if (Title == null) {
                // Title score comes from column 3 and index from column 56. An existing
                // TitleSystem is overwritten in place instead of replaced.
                Title = new TitleSystem(titleScore, titleIndex);
            }
            else {
                Title.CoverTitleSystem(titleScore, titleIndex);
            }

            uint serverBestScore = 0;
            if (!UInt32.TryParse(tab.Value[0][4], out serverBestScore)) {
                serverBestScore = 0;
            }
            totalBestScore = serverBestScore;

            if (!UInt32.TryParse(tab.Value[0][5], out myLastWeekScore)) {
                myLastWeekScore = 0;
            }

            uint myServerBestScore = 0;
            if (!UInt32.TryParse(tab.Value[0][6], out myServerBestScore)) {
                myServerBestScore = 0;
            }
            myBestScore = myServerBestScore;

            byte dra = 0;
            if (!Byte.TryParse(tab.Value[0][8], out dra)) {
                dra = 0;
            }

            // The server sends a zero-based dragon index, and the enum value is one higher, so a
            // cell of "0" becomes (DragonName)1.
            DragonInuse = (DragonName)(dra + 1);

            // Ninja slots 0–4 read their two fields from columns 9–13 and 14–18. Slots 5 and 6 use
            // the pairs at 70/71 and 76/77.
            for (int i = 0; i < 5; i++) {
                NinjaList[i] = new CSGlobalData.NinjaProperty(i, tab.Value[0][9 + i], tab.Value[0][14 + i]);
            }
            NinjaList[5] = new CSGlobalData.NinjaProperty(5, tab.Value[0][70], tab.Value[0][71]);
            NinjaList[6] = new CSGlobalData.NinjaProperty(6, tab.Value[0][76], tab.Value[0][77]);

            // sword
            for (int i = 0; i < SwordKind; i++) {
                SwordList[i] = new CSGlobalData.SwordProperty(i, tab.Value[0][19 + i]);
            }
                        

            // dragon
            DragonList[0] = new CSGlobalData.DragonProperty(0, string.Empty);
            // Dragon slot 0 gets an empty value and is not read from the reply. Slot i reads
            // column 29+i and feed state from 76+2i and 77+2i, so slot 1 uses 30, 78 and 79.
            for (int i = 1; i < DragonKind; i++) {
                DragonList[i] = new CSGlobalData.DragonProperty(i, tab.Value[0][29 + i]);
                DragonList[i].ResetFeedState(tab.Value[0][76 + 2 * i], tab.Value[0][77 + 2 * i], "3");
            }

            // ninjaInUse
            ninjaInUse = new NinjaInUse(tab.Value[0][7]);
            // treasure
            Treasure = new TreasureBox(new string[]{
                        tab.Value[0][34], tab.Value[0][35], tab.Value[0][36], tab.Value[0][37], tab.Value[0][38]
                    });

            // Columns 39–43 become the five open flags, with a cell that fails to parse stored as
            // 0.
            ListOpenInt = new int[5];
            for (int i = 0; i < 5; i++) {
                if (!Int32.TryParse(tab.Value[0][39 + i], out ListOpenInt[i]))
                    ListOpenInt[i] = 0;
            }

            uint havePie4 = 0;
            if (!UInt32.TryParse(tab.Value[0][44], out havePie4)) {
                havePie4 = 0;
            }
            DragonList[4].HavePiece = havePie4;
            // Dragon 4 stays locked while its owned pieces, from column 44, are below UnlockCost.
            // For example, 3 pieces against a cost of 5 keep it locked.
            if (DragonList[4].HavePiece < DragonList[4].UnlockCost)
                DragonList[4].IsLocked = true;
            else
                DragonList[4].IsLocked = false;

            Bank = new BankSystem(myulongSecretor, tab.Value[0][45], tab.Value[0][46]);
            Energy = new EnergySystem(5, 10, tab.Value[0][47], tab.Value[0][48]);

            // Wrapping the list in commas leaves every entry, first and last included, with a
            // comma on both sides.
            mPassedFromServer = "," + tab.Value[0][49].Trim() + ",";
            mNotPassedFromServer = "," + tab.Value[0][50].Trim() + ",";

            if (!byte.TryParse(tab.Value[0][51], out iRankIndex)) {
                iRankIndex = 0;
            }

            if (!UInt32.TryParse(tab.Value[0][52], out iRankScore)) {
                iRankScore = 0;
            }

            if (!int.TryParse(tab.Value[0][53], out isFanTuanRemindOn)) {
                isFanTuanRemindOn = 0;
            }
                        

            byte tempByte = 0;
            if (!Byte.TryParse(tab.Value[0][54], out tempByte)) {
                tempByte = 0;
            }
            isRejectReceiveEnergy = (tempByte != 0);


            // A failed Int16.TryParse sets the out value to 0, so the explicit -1 is what marks a
            // missing tutorial mission.
            Int16 tutorialMission = -1;
            if (!Int16.TryParse(tab.Value[0][57] , out tutorialMission)) {
                tutorialMission = -1;
            }

            // Only a mission value of 0 or more syncs columns 57–60 into the tutorial; otherwise
            // the title mission is marked uninitialised.
            if (tutorialMission >= 0) {            
                PublicHolder.Instance.GlobalData.Tutorial.SyncTitleMissionWithLocalData(
                    new string[] { tab.Value[0][57], tab.Value[0][58], tab.Value[0][59], tab.Value[0][60] });
            }
            else {
                PublicHolder.Instance.GlobalData.Tutorial.IsTitleMissionInit = false;
            }

            if(!byte.TryParse(tab.Value[0][61], out mBuyOpenItemIndex)) {
                // An unparsable index falls back to the last entry of buyOpenItemCost.
                mBuyOpenItemIndex = (byte)(buyOpenItemCost.Length - 1);
            }

            if (!Int32.TryParse(tab.Value[0][62], out iWeaponIndex))
                iWeaponIndex = 0;

            if (!Int32.TryParse(tab.Value[0][63], out iFanTuanIndex))
                iFanTuanIndex = 0;

            if (CurrentDailyMission != null) 
                CurrentDailyMission.ResetDailyMissionType(tab.Value[0][64]);

            int num = 0;
            if(!int.TryParse(tab.Value[0][65], out num)) {
                num = 0;
            }
            TotalHammerAdd = num;


            // A cell of "0" means the first coin change has not happened yet, so the flag is true.
            isFirstChangeCoin1 = tab.Value[0][66].Trim().Equals("0");
            isFirstChangeCoin2 = tab.Value[0][67].Trim().Equals("0");

            TheMonthlyCard = new MonthlyCard(tab.Value[0][68], tab.Value[0][69]);


            Int32 tempInt = 0;
            if (!Int32.TryParse(tab.Value[0][72], out tempInt)) {
                tempInt = 0;
            }
            GetFeatherNum = tempInt;

            Int32 singleNickNameModifyCount = 0;
            if (!Int32.TryParse(tab.Value[0][73], out singleNickNameModifyCount)) {
                singleNickNameModifyCount = 0;
            }

            isIphone20Open = !tab.Value[0][74].Trim().Equals("0");

            isMoyandaoOpen = !tab.Value[0][86].Trim().Equals("0");

            // With the feature at column 86 closed, the new-weapon marker is cleared too.
            if (!isMoyandaoOpen) {
                isNewWeapon = false;
            }

            isRatingApp = !tab.Value[0][75].Trim().Equals("0");

            iSetNickNameCount = singleNickNameModifyCount;
        }

        // Outside the success branch on purpose: during startup a failed InitSystem still moves
        // the chain on to the friend list.
        if (mIsSystemLoading) {
            PublicHolder.Instance.NetworkCallback.Callback_GetFriendInfo_Event -= OnGetFriendInfo;
            PublicHolder.Instance.NetworkCallback.Callback_GetFriendInfo_Event += OnGetFriendInfo;
            client.GetFriendInfo(myId, true);
        }
    }

    public bool IsNeedToChangeYixin() {
        return mySnType == 0;
    }

    /// <summary>
    /// Refreshes the friend list on demand. With no heartbeat it attaches to the connection-status
    /// event and calls EnableServer(false), and the fetch runs once the status changes. Otherwise
    /// it fetches at once.
    /// </summary>
    public void GetFriendInfoFromServer() {
        if (!client.HeartBeat()) {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetFriendInfoFromServer;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnGetFriendInfoFromServer;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            EnableServer(false);
        }
        else {
            OnGetFriendInfoFromServer(true);
        }
    }

    /// <summary>
    /// The wait circle is hidden before the connection outcome is checked, then shown again for the
    /// friend request. A failed reconnect leaves it hidden and sends nothing.
    /// </summary>
    private void OnGetFriendInfoFromServer(bool isConnected) {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetFriendInfoFromServer;
        if (isConnected) {
            PublicHolder.Instance.NetworkCallback.Callback_GetFriendInfo_Event -= OnGetFriendInfo;
            PublicHolder.Instance.NetworkCallback.Callback_GetFriendInfo_Event += OnGetFriendInfo;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            client.GetFriendInfo(myId, true);
        }
    }

    /// <summary>
    /// During startup the wait circle is left up because the chain continues. Rows with a
    /// non-numeric id in column 0 are skipped, and the others are added to AllFriends before it is
    /// re-sorted.
    /// </summary>
    private void OnGetFriendInfo(bool isSuccess, DataFormat.Table tab) {
        if (!mIsSystemLoading) {
            CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        }

        PublicHolder.Instance.NetworkCallback.Callback_GetFriendInfo_Event -= OnGetFriendInfo;
        if (isSuccess && tab != null) {
            // If forces to get friend info from server, there should have chances to invoke this func while formal friend list is still in use. Clear formal friend list at the very beginning
            AllFriends.Clear();
            for (int i = 0; i < tab.Value.Count; i++) {
                uint fId;
                if (!UInt32.TryParse(tab.Value[i][0], out fId)) {
                    continue;
                }

                String fNickName = tab.Value[i][1];
                String tempStrForEmpty = tab.Value[i][2].Trim();
                // A blank display name is replaced with "Player" followed by the id passed through
                // Encrypt, so the raw id is not shown.
                if (String.IsNullOrEmpty(tempStrForEmpty))
                    tempStrForEmpty = "Player" + Encrypt(fId).ToString();

                uint fFanTuanScore = 0;
                if (!UInt32.TryParse(tab.Value[i][3], out fFanTuanScore)) {
                    fFanTuanScore = 0;
                }
                uint fLastWeekScore = 0;
                if (!UInt32.TryParse(tab.Value[i][4], out fLastWeekScore)) {
                    fLastWeekScore = 0;
                }
                uint fMyBestScore = 0;
                if (!UInt32.TryParse(tab.Value[i][5], out fMyBestScore)) {
                    fMyBestScore = 0;
                }
                NinjaName fNinja = NinjaName.XiaoHei;
                Int32 fNinjaKind = -1;
                // A ninja kind outside 0 to NinjaKind-1, or a level of 0, falls back to XiaoHei.
                // The sword checks below follow the same rule with Default.
                if (Int32.TryParse(tab.Value[i][6], out fNinjaKind) && (fNinjaKind >= 0 && fNinjaKind < NinjaKind) ) {
                    fNinja = (NinjaName)fNinjaKind;
                }

                byte fNinjaLevel = 0;
                if (!Byte.TryParse(tab.Value[i][7], out fNinjaLevel)) {
                    fNinjaLevel = 0;
                }
                if (fNinjaLevel <= 0) {
                    fNinja = NinjaName.XiaoHei;
                }

                SwordName fSword = SwordName.Default;
                Int32 fSwordKind = -1;
                if (Int32.TryParse(tab.Value[i][8], out fSwordKind) && (fSwordKind >= 0 && fSwordKind < SwordKind)) {
                    fSword = (SwordName)fSwordKind;
                }
                byte fSwordLevel = 0;
                if (!Byte.TryParse(tab.Value[i][9], out fSwordLevel)) {
                    fSwordLevel = 0;
                }
                if (fSwordLevel <= 0) {
                    fSword = SwordName.Default;
                }

                DragonName fDragon = DragonName.Nothing;
                Int32 fDragonKind = -1;
                if (!Int32.TryParse(tab.Value[i][10], out fDragonKind)) {
                    fDragonKind = 0;
                }
                // The friend's dragon kind is zero-based and shifted up one into the enum, limited
                // to kinds below DragonKind-1. For example, kind "2" with level "3" gives
                // (DragonName)3 at level 2.
                if (fDragonKind >= 0 && fDragonKind < (DragonKind - 1)) {
                    fDragon = (DragonName)(fDragonKind + 1);
                }
                else {
                    fDragon = DragonName.Nothing;
                }

                byte fDragonLevel = 0;
                if (!Byte.TryParse(tab.Value[i][11], out fDragonLevel)) {
                    fDragonLevel = 0;
                }
                if (fDragonLevel <= 0) {
                    fDragon = DragonName.Nothing;
                }
                else {
                    // Server level 1 is the lowest owned level and is stored as 0 after the
                    // decrement. Level 0 means no dragon.
                    fDragonLevel -= 1;
                }

                String fImageUrl = tab.Value[i][12];

                // A friend whose network type cell does not parse gets the player's own type.
                byte fSnType = 0;
                if (!Byte.TryParse(tab.Value[i][13], out fSnType)) {
                    fSnType = mySnType;
                }

                byte isOnline = 0;
                if (!Byte.TryParse(tab.Value[i][15], out isOnline)) {
                    isOnline = 0;
                }

                TitleName fDesignation = TitleName.XiaoXiaoXiao;

                byte _iTitleIndex = 0;
                if(!Byte.TryParse(tab.Value[i][17], out _iTitleIndex)) {
                    _iTitleIndex = 0;
                }
                fDesignation = (TitleName)_iTitleIndex;

                byte titleLevel = 0;
                // Column 18 is read only when the table has more than 18 fields; otherwise the
                // title level stays 0.
                if (tab.FieldCount > 18) {
                    if (!byte.TryParse(tab.Value[i][18], out titleLevel)) {
                        titleLevel = 0;
                    }
                }
                
                AllFriends.AddFriend(fId, tempStrForEmpty, fLastWeekScore, fMyBestScore, fNinja, fNinjaLevel,
                    fSword, fSwordLevel, fFanTuanScore, fDesignation, fNickName, fDragon, fDragonLevel,
                    fImageUrl, fSnType, tab.Value[i][14], (isOnline != 0), titleLevel);
            }     
            AllFriends.AddMyRecordAndRerange();

            // Startup continues by reading all messages (type filter 0). Outside startup the
            // friend ranking view is rebuilt instead.
            if (mIsSystemLoading) {
                isReadAllMessageMode = true;
                PublicHolder.Instance.NetworkCallback.Callback_ReadMessage_Event -= OnReadMessage;
                PublicHolder.Instance.NetworkCallback.Callback_ReadMessage_Event += OnReadMessage;
                client.ReadMessage(myId, 0, true);
            }
            else {
                CSNinja.singleNinja.InitialFriendRankView();
            }

        }
        else {
            // A failed friend reply still moves startup on to messages, so one failed step does
            // not halt loading.
            if (mIsSystemLoading) {
                isReadAllMessageMode = true;
                PublicHolder.Instance.NetworkCallback.Callback_ReadMessage_Event -= OnReadMessage;
                PublicHolder.Instance.NetworkCallback.Callback_ReadMessage_Event += OnReadMessage;
                client.ReadMessage(myId, 0, true);
            }
        }
    }

    // System Activity
    public void ReadSystemActivity() {
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeReadSystemActivity;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += BeforeReadSystemActivity;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else {
            BeforeReadSystemActivity(true);
        }
    }

    /// <summary>
    /// Runs after the heartbeat check or after a reconnect attempt, and a false result ends the
    /// refresh with only a log line.
    /// </summary>
    private void BeforeReadSystemActivity(bool isSuccess) {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeReadSystemActivity;
        if (isSuccess) {
            PublicHolder.Instance.NetworkCallback.Callback_ReadSystemActivity_Event -= OnReadSystemActivity;
            PublicHolder.Instance.NetworkCallback.Callback_ReadSystemActivity_Event += OnReadSystemActivity;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.ReadSystemActivity(PublicHolder.Instance.GlobalData.myId, 0, true);
        }
        else {
            print(" before read system activity failed ..");
        }
    }

    /// <summary>
    /// Rebuilds the activity list from the reply. Rows whose column 0 is not a uint are skipped,
    /// and the others pass their first 12 columns unparsed to AddNewActivityUnit. The
    /// competition-reward request below is made whether or not this reply succeeded.
    /// </summary>
    private void OnReadSystemActivity(bool isSuccess, DataFormat.Table tab) {
        PublicHolder.Instance.NetworkCallback.Callback_ReadSystemActivity_Event -= OnReadSystemActivity;
        if (!mIsSystemLoading) {
            CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        }

        if (isSuccess && tab != null) {
            ActSystem.Clear();
            // Cleared only on success, so a failed read leaves the re-read request set from
            // CheckIfNeedReadSystemActivity.
            isNeedReadSystemActivity = false;
            for (int i = 0; i < tab.Value.Count; i++) {
                uint id2 = 0;
                if (!uint.TryParse(tab.Value[i][0], out id2))
                    continue;                

                ActSystem.AddNewActivityUnit(tab.Value[i][0], tab.Value[i][1], tab.Value[i][2], tab.Value[i][3], 
                    tab.Value[i][4], tab.Value[i][5], tab.Value[i][6], tab.Value[i][7], 
                    tab.Value[i][8], tab.Value[i][9], tab.Value[i][10], tab.Value[i][11]);
            }

            if (EventReadSystemActivity != null) {
                EventReadSystemActivity();
            }
        }
        else {
            print("Read System Activity Fail");
        }

        if (mIsSystemLoading) {
            PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event -= OnReadCompetitionReward;
            PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event += OnReadCompetitionReward;
            client.ReadCompetitionReward(myId, true);
        }

        // A new-day reload also reads unreceived competition rewards, this time showing the wait
        // circle.
        if (IsNewSystemLoading) {
            // to show unreceived competition reward
            PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event -= OnReadCompetitionReward;
            PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event += OnReadCompetitionReward;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            client.ReadCompetitionReward(myId, true);
        }
    }

    /// <summary>
    /// Flags that progress of num may complete an activity, which forces the mission red point and
    /// a re-read. For distance types every single-run and total-distance unit is checked without
    /// stopping. Any other type stops at the first matching unit that qualifies. For example,
    /// current 80 plus num 25 against total 100 qualifies.
    /// </summary>
    public void CheckIfNeedReadSystemActivity(ActivityType _type, int num) {
        for (int i = 0; i < ActSystem.ListOfActivity.Count; i++) {
            ActivityUnit unit = ActSystem.ListOfActivity[i];
            if (_type == ActivityType.Distance_Single || _type == ActivityType.Distance_Total) {
                switch (unit.Type) {
                    case ActivityType.Distance_Single:
                        if (num >= unit.TotalAmount) {
                            isForceShowMissionRedPoint = true;
                            isNeedReadSystemActivity = true;
                        }
                        break;
                    case ActivityType.Distance_Total:
                        if (unit.CurrentAmount + num >= unit.TotalAmount) {
                            isForceShowMissionRedPoint = true;
                            isNeedReadSystemActivity = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            else {
                if (unit.Type == _type && unit.CurrentAmount + num >= unit.TotalAmount) {
                    isForceShowMissionRedPoint = true;
                    isNeedReadSystemActivity = true;
                    break;
                }
            }
        }
    }

    public int GetMissionAndActivityNum() {
        // A forced red point reports 1 no matter the real counts.
        if (isForceShowMissionRedPoint) {
            return 1;
        }
        return GetMissionNum() + GetActivityNum();
    }

    /// <summary>
    /// Counts 1 only while the daily mission is in NormalReward and not yet completed.
    /// </summary>
    public int GetMissionNum() {
        if (PublicHolder.Instance.GlobalData.CurrentDailyMission.State == DMState.NormalReward &&
            !PublicHolder.Instance.GlobalData.CurrentDailyMission.HasCompleteMission)
            return 1;
        return 0;
    }

    /// <summary>
    /// Counts activities whose RewardStatus equals 3.
    /// </summary>
    public int GetActivityNum() {
        int iNum = 0;
        for (int i = 0; i < ActSystem.ListOfActivity.Count; i++) {
            ActivityUnit unit = ActSystem.ListOfActivity[i];
            if (unit.RewardStatus == 3) {
                iNum++;
            }
        }
        return iNum;
    }

    // Message System
    public void ReadMessageFromServer(bool isReadAll = false) {
        isReadAllMessageMode = isReadAll;
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnReadMessageFromServer;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnReadMessageFromServer;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else {
            OnReadMessageFromServer(true);
        }
    }

    private void OnReadMessageFromServer(bool isSuccess) {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnReadMessageFromServer;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;


        if (isSuccess) {
            PublicHolder.Instance.NetworkCallback.Callback_ReadMessage_Event -= OnReadMessage;
            PublicHolder.Instance.NetworkCallback.Callback_ReadMessage_Event += OnReadMessage;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            // Read-all mode passes 0 as the second argument and any other mode passes 4.
            client.ReadMessage(myId, isReadAllMessageMode ? (uint)0 : (uint)4, true);
        }
    }

    /// <summary>
    /// Rebuilds the message list. Read-all mode clears everything and otherwise ClearAsWish is
    /// used. Rows with a type outside 0 to MsgTypeKind-1 are dropped. Startup then goes on to the
    /// login record, while on-demand reads raise MsgReadyEvent.
    /// </summary>
    private void OnReadMessage(bool isSuccess, DataFormat.Table tab) {
        if (!mIsSystemLoading) {
            CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        }

        PublicHolder.Instance.NetworkCallback.Callback_ReadMessage_Event -= OnReadMessage;

        if (isSuccess && tab != null) {
            if (isReadAllMessageMode) {
                MsgSystem.Clear();
            }
            else {
                MsgSystem.ClearAsWish();
            }

            for (int i = 0; i < tab.Value.Count; i++) {

                int iMsgType = 0;
                if (!int.TryParse(tab.Value[i][0], out iMsgType))
                    continue;

                if (iMsgType < 0 || iMsgType >= MsgTypeKind)
                    continue;

                uint iMsgId = 0;
                if (!UInt32.TryParse(tab.Value[i][1], out iMsgId))
                    iMsgId = 0;

                // A gift id or look value that fails to parse turns off the pass check for that
                // message but still keeps it.
                bool isNeedToCheckPass = true;

                uint iGiftId = 0;
                if (!UInt32.TryParse(tab.Value[i][5], out iGiftId)) {
                    iGiftId = 0;
                    isNeedToCheckPass = false;
                }

                byte gLook = 0;
                if (!byte.TryParse(tab.Value[i][6], out gLook)) {
                    gLook = 0;
                    isNeedToCheckPass = false;
                }

                uint iCount = 0;
                if (!UInt32.TryParse(tab.Value[i][7], out iCount)) {
                    iCount = 0;
                }

                uint iAddtimeyear = 0;
                if(!UInt32.TryParse(tab.Value[i][8], out iAddtimeyear)) {
                    iAddtimeyear = 0;
                }

                uint iAddtimemonth = 0;
                if (!UInt32.TryParse(tab.Value[i][9], out iAddtimemonth)) {
                    iAddtimemonth = 0;
                }

                uint iAddtimeday  = 0;
                if(!UInt32.TryParse(tab.Value[i][10], out iAddtimeday)) {
                    iAddtimeday = 0;
                }

                // The row position i is passed into each unit, and ReRankAllUnit then orders the
                // units before PostDeal runs.
                MsgSystem.AddMsgUnit(new MsgUnit(((MsgType)iMsgType), iMsgId, tab.Value[i][2], tab.Value[i][3], tab.Value[i][4], i, isNeedToCheckPass, iGiftId, (GiftLooking) gLook, iCount, iAddtimeyear, iAddtimemonth, iAddtimeday));
            }

            MsgSystem.ReRankAllUnit();
            MsgSystem.PostDeal();
        }
        else {
            print("Read Message Fail");
        }

        if (mIsSystemLoading) {
            PublicHolder.Instance.NetworkCallback.Callback_GetLoginRecord_Event -= OnGetLoginReward;
            PublicHolder.Instance.NetworkCallback.Callback_GetLoginRecord_Event += OnGetLoginReward;

            client.GetLoginRecord(myId, true);
        }
        else if (MsgReadyEvent != null) {
            MsgReadyEvent();
        }
    }
    
    /// <summary>
    /// XORs the id with myEncryptor and then reverses its four bytes. Decrypt undoes the steps in
    /// the opposite order, so Decrypt(Encrypt(x)) returns x. For example, an XORed value 0x01020304
    /// becomes 0x04030201.
    /// </summary>
    public uint Encrypt(uint _id) {
        _id ^= myEncryptor;
        byte[] origByteArray = BitConverter.GetBytes(_id);
        byte[] newByteArray = new byte[4];

        newByteArray[0] = origByteArray[3];
        newByteArray[1] = origByteArray[2];
        newByteArray[2] = origByteArray[1];
        newByteArray[3] = origByteArray[0];

        return BitConverter.ToUInt32(newByteArray, 0);
    }

    /// <summary>
    /// Reverses the bytes first and then XORs, the reverse order of Encrypt. The result does not
    /// depend on the machine's byte order, because BitConverter is used the same way in both
    /// directions.
    /// </summary>
    public uint Decrypt(uint _id) {
        byte[] origByteArray = BitConverter.GetBytes(_id);
        byte[] newByteArray = new byte[4];

        newByteArray[0] = origByteArray[3];
        newByteArray[1] = origByteArray[2];
        newByteArray[2] = origByteArray[1];
        newByteArray[3] = origByteArray[0];

        _id = BitConverter.ToUInt32(newByteArray, 0);

        return (_id ^ myEncryptor);
    }


    /// <summary>
    /// Requests competition status; OnGetCompetitionStatus handles the reply.
    /// </summary>
    public void GetCompetitionStatusFromServer() {
        PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionStatus_Event -= OnGetCompetitionStatus;
        PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionStatus_Event += OnGetCompetitionStatus;
        PublicHolder.Instance.GlobalData.client.GetCompetitionStatus(true);
    }
}
