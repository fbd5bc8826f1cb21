/*
 * Moves server responses and connection-status changes from the network receive thread onto
 * Unity's main thread, then hands them out through per-request C# events. On the network side,
 * CallbackFromServer appends a DataFormat.Table to a lock-guarded queue, and OnStatusChanged
 * records the latest connection state. Both of them only set flags. Once per frame, Update raises
 * NetStatusChangedEvent if the status flag is set. It also dequeues at most one table, turns its
 * Signal into a success flag and picks the event to raise from the table's FuncId. InitAllMembers
 * must be called once the global client exists, or status changes never reach this object.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// As a MonoBehaviour it delivers only while its GameObject is active and Update runs; tables
/// enqueued while it is disabled wait in the queue until Update runs again.
/// </summary>
public class CSNetWorkCallBack : MonoBehaviour {

    #region EventDefine
    /// <summary>
    /// Raised from Update on the main thread, not from the network thread where OnStatusChanged
    /// runs, so handlers may use Unity objects.
    /// </summary>
    public event ClientProvider.ClientAssistant.OnConnectStatusChanged NetStatusChangedEvent;

    /// <summary>
    /// Every per-request event has this shape. isSuccess is true when the table's Signal is Normal
    /// and false when it is BadRequest. tab is the whole response table, so handlers read their
    /// payload from it and can still inspect it on failure.
    /// </summary>
    public delegate void CallbackDelegate(bool isSuccess,DataFormat.Table tab);
    /// <summary>
    /// Each event below is raised for exactly one FuncId, and the ids 1 to 81 used in Update follow
    /// this declaration order: PlayerLogin is 1, InitSystem 2 and FinishGame3 81. A new event needs
    /// a matching case in Update, or it is never raised.
    /// </summary>
    public event CallbackDelegate Callback_PlayerLogin_Event;
	public event CallbackDelegate Callback_InitSystem_Event;
	public event CallbackDelegate Callback_GetFriendInfo_Event;
	public event CallbackDelegate Callback_AddFriendWithSocialNetwork_Event;
	public event CallbackDelegate Callback_AddFriendWithID_Event;
	public event CallbackDelegate Callback_DelFriend_Event;
	public event CallbackDelegate Callback_GiveEnergy_Event;
	public event CallbackDelegate Callback_HintWhenEnergyFull_Event;
	public event CallbackDelegate Callback_ReadMessage_Event;
	public event CallbackDelegate Callback_ExecMessage_Event;
	public event CallbackDelegate Callback_ExecAllMessages_Event;
	public event CallbackDelegate Callback_GetTutorialInfo_Event;
	public event CallbackDelegate Callback_UnlockTutorial_Event;
	public event CallbackDelegate Callback_PassTutorial_Event;
	public event CallbackDelegate Callback_AddCoinByJade_Event;
	public event CallbackDelegate Callback_GetBankInfo_Event;
	public event CallbackDelegate Callback_SelectNinja_Event;
	public event CallbackDelegate Callback_ChangeSword_Event;
	public event CallbackDelegate Callback_SelectDragon_Event;
	public event CallbackDelegate Callback_UnlockDragon_Event;
	public event CallbackDelegate Callback_GetEverydayTaskInfo_Event;
	public event CallbackDelegate Callback_SetNickname_Event;
	public event CallbackDelegate Callback_GetCompetitorInfo_Event;
	public event CallbackDelegate Callback_GetCompetitionStatus_Event;
	public event CallbackDelegate Callback_GetCurrentOnlineNoticeInfo_Event;
	public event CallbackDelegate Callback_GetVirtualRankInfo_Event;
	public event CallbackDelegate Callback_SetVirtualRankScore_Event;
	public event CallbackDelegate Callback_PassVirtualRank_Event;
	public event CallbackDelegate Callback_ReadCompetitionReward_Event;
	public event CallbackDelegate Callback_GetCompetitionReward_Event;
	public event CallbackDelegate Callback_ExecSystemActivity_Event;
	public event CallbackDelegate Callback_IniviteFriendToOurGame_Event;
	public event CallbackDelegate Callback_GetInvitedFriendId_Event;
	public event CallbackDelegate Callback_UpdateLogInfo_Event;
	public event CallbackDelegate Callback_SetLogActivation_Event;
	public event CallbackDelegate Callback_SetLogLogin_Event;
	public event CallbackDelegate Callback_SetLogLogout_Event;
	public event CallbackDelegate Callback_CheckAccount_Event;
	public event CallbackDelegate Callback_SwitchAccount_Event;
	public event CallbackDelegate Callback_CheckMaintenance_Event;
	public event CallbackDelegate Callback_GetActivationReward_Event;
	public event CallbackDelegate Callback_SetRejectEnergyStatus_Event;
	public event CallbackDelegate Callback_GetLoginRecord_Event;
	public event CallbackDelegate Callback_TakeLoginReward_Event;
	public event CallbackDelegate Callback_GetStrangerToContinue_Event;
	public event CallbackDelegate Callback_ConfirmToMakeFriend_Event;
	public event CallbackDelegate Callback_CancelToMakeFriend_Event;
	public event CallbackDelegate Callback_RefreshAddFriendBonus_Event;
	public event CallbackDelegate Callback_GetVersionInfo_Event;
	public event CallbackDelegate Callback_GetTitleMissionInfo_Event;
	public event CallbackDelegate Callback_InitTitleMission_Event;
	public event CallbackDelegate Callback_UnlockTitleMission_Event;
	public event CallbackDelegate Callback_PassTitleMission_Event;
	public event CallbackDelegate Callback_TakeEverydayTaskReward_Event;
	public event CallbackDelegate Callback_StartGame_Event;
	public event CallbackDelegate Callback_FinishGame_Event;
	public event CallbackDelegate Callback_OpenMiracleEgg_Event;
	public event CallbackDelegate Callback_BuySkillBalls_Event;
	public event CallbackDelegate Callback_RefreshTitleByFame_Event;
	public event CallbackDelegate Callback_TakeTitleExam_Event;
	public event CallbackDelegate Callback_FillHammer4SwordLevelUp_Event;
	public event CallbackDelegate Callback_FillEnergy4Running_Event;
	public event CallbackDelegate Callback_OperateNinja_Event;
	public event CallbackDelegate Callback_OperateSword_Event;
	public event CallbackDelegate Callback_PayContinueFee_Event;
	public event CallbackDelegate Callback_UnlockArchimedes_Event;
	public event CallbackDelegate Callback_SetUDIDInfo_Event;
	public event CallbackDelegate Callback_OperateNinja2_Event;
	public event CallbackDelegate Callback_GetAssetCardInfo_Event;
	public event CallbackDelegate Callback_TakeAssetCardBonus_Event;
	public event CallbackDelegate Callback_GetLinkInfo_Event;
	public event CallbackDelegate Callback_Share2AppStoreAndReward_Event;
	public event CallbackDelegate Callback_FinishGame2_Event;
	public event CallbackDelegate Callback_ReadSystemActivity_Event;
	public event CallbackDelegate Callback_TakeSystemActivityReward_Event;
	public event CallbackDelegate Callback_GetDragonFeedInfo_Event;
	public event CallbackDelegate Callback_FeedDragon_Event;
	public event CallbackDelegate Callback_GetDragonFeedReward_Event;
	public event CallbackDelegate Callback_GetMedalInfo_Event;
	public event CallbackDelegate Callback_GetServerInfo_Event;
	public event CallbackDelegate Callback_FinishGame3_Event;
    #endregion EventDefine

    /// <summary>
    /// Lock object shared by CallbackFromServer on the network side and Update on the main thread.
    /// It guards mEventQueue and keeps each enqueue and the setting of isCheckingMyCallBack
    /// together.
    /// </summary>
    private object mSyncRootBackQueue = new object();
    /// <summary>
    /// Holds pending responses in arrival order. Update removes only one per frame, so a burst of N
    /// responses takes N frames to deliver.
    /// </summary>
    private System.Collections.Generic.Queue<DataFormat.Table> mEventQueue = new System.Collections.Generic.Queue<DataFormat.Table>(); ///< 这个是给其他线程调用的, 请尽量不要修改这个变量的名字

    /// <summary>
    /// Starts true and is read only by Update after OnStatusChanged has set isNetStatusChanged, so
    /// this initial value is never delivered on its own.
    /// </summary>
    private Boolean mIsConnected = true;

    /// <summary>
    /// Set on every enqueue and cleared only by an Update that finds the queue empty, so on frames
    /// with nothing pending Update skips the lock entirely.
    /// </summary>
    private Boolean isCheckingMyCallBack = false;
    /// <summary>
    /// Written by the network thread and cleared by Update before raising NetStatusChangedEvent.
    /// Several changes between two frames collapse into one event carrying the last state.
    /// </summary>
    private Boolean isNetStatusChanged = false;

    /// <summary>
    /// Removing the handler before adding it means that calling this method again still leaves
    /// exactly one OnStatusChanged subscription on the client.
    /// </summary>
    public void InitAllMembers() {
        // Keeps this object, its queue and its event subscribers alive across scene loads, so
        // responses arriving during a scene change are still delivered.
        DontDestroyOnLoad(this.gameObject);
        PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent -= OnStatusChanged;
        PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent += OnStatusChanged;
    }

    //This method is triggered by the Network receive thread. The use of all Unity method is prohibited in the Network receive thread, and the code of such critical logic should be placed in the Update.
    private void OnStatusChanged(bool isConnected) {
        // The state is written before the flag is set. Example: a drop and a reconnect (false,
        // then true) before the next frame produce a single NetStatusChangedEvent carrying true.
        this.mIsConnected = isConnected;
        isNetStatusChanged = true;
    }

    /// <summary>
    /// Runs on the main thread once per frame, and all delivery happens here. The status change is
    /// handled first, then at most one queued response.
    /// </summary>
    void Update() {
        if (isNetStatusChanged) {
            // Cleared before the handlers run, so a change arriving while they run triggers
            // another event on the next frame instead of being lost.
            isNetStatusChanged = false;
            // With no handler attached, the flag is still cleared, so the change is dropped rather
            // than kept for later subscribers.
            if (NetStatusChangedEvent != null) {
                // A throwing handler is logged and not rethrown, so Update still goes on to the
                // response queue this frame. Handlers later in the delegate's invocation list do
                // not run after one throws.
                try {
                    NetStatusChangedEvent(mIsConnected);
                } catch (Exception ex) {
                    // Only the message and the stack trace are logged; the exception is swallowed.
                    UnityEngine.Debug.Log("[Error] NetStatusChanged: " + ex.Message + " [Trace]" + ex.StackTrace);
                }
            }
        }

        // At most one table is taken per call; any others wait for later frames, with the flag
        // still set.
        if (isCheckingMyCallBack) {
            // Stays null unless a table is dequeued below, which is how the code after the lock
            // recognises an empty queue.
            DataFormat.Table tab = null;
            // The check and the dequeue use the same lock as CallbackFromServer. A table enqueued
            // at the same moment is therefore either taken now or leaves the flag set for the next
            // frame.
            lock (mSyncRootBackQueue) {
                // Example: with three tables queued, frames 1 to 3 each deliver one, and frame 4
                // finds the queue empty and clears the flag.
                if (mEventQueue.Count > 0)
                    tab = mEventQueue.Dequeue();
                else
                    isCheckingMyCallBack = false;
            }
            // Nothing to deliver this frame. A null table that was enqueued also ends here without
            // any event.
            if (tab == null)
                return;

            // The table's own Signal decides success: BadRequest gives false, Normal gives true,
            // and any other signal drops the table. The connection state is not consulted.
            Boolean isSuccess = false;
            switch (tab.Signal) {
                case DataFormat.DataSignal.BadRequest: {
                        isSuccess = false;
                        break;
                    }
                case DataFormat.DataSignal.Normal: {
                        isSuccess = true;
                        break;
                    }
                // Tables with any other signal are discarded here. They were already dequeued, so
                // they are not retried.
                default:
                    return;
            }


            // Read before the try block so that the catch can include it in the log line.
            int funcId = tab.FuncId;
            // Wraps the whole dispatch, so a subscriber's exception is logged with its FuncId
            // instead of escaping Update. The next queued table is still handled on the next
            // frame.
            try {
                // Each FuncId selects one event, and events with no subscribers are skipped by the
                // null checks. An id outside 1 to 81 matches no case, so the table is consumed and
                // no event is raised.
                switch (funcId) {
                    // Example: a Normal table with FuncId 1 raises
                    // Callback_PlayerLogin_Event(true, tab), while a BadRequest table with the
                    // same id raises it with false.
                    case 1: {
                            if (Callback_PlayerLogin_Event != null)
                                Callback_PlayerLogin_Event(isSuccess, tab);
                            break;
                        }
                    case 2: {
                            if (Callback_InitSystem_Event != null)
                                Callback_InitSystem_Event(isSuccess, tab);
                            break;
                        }
                    case 3: {
                            if (Callback_GetFriendInfo_Event != null)
                                Callback_GetFriendInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 4: {
                            if (Callback_AddFriendWithSocialNetwork_Event != null)
                                Callback_AddFriendWithSocialNetwork_Event(isSuccess, tab);
                            break;
                        }
                    case 5: {
                            if (Callback_AddFriendWithID_Event != null)
                                Callback_AddFriendWithID_Event(isSuccess, tab);
                            break;
                        }
                    case 6: {
                            if (Callback_DelFriend_Event != null)
                                Callback_DelFriend_Event(isSuccess, tab);
                            break;
                        }
                    case 7: {
                            if (Callback_GiveEnergy_Event != null)
                                Callback_GiveEnergy_Event(isSuccess, tab);
                            break;
                        }
                    case 8: {
                            if (Callback_HintWhenEnergyFull_Event != null)
                                Callback_HintWhenEnergyFull_Event(isSuccess, tab);
                            break;
                        }
                    case 9: {
                            if (Callback_ReadMessage_Event != null)
                                Callback_ReadMessage_Event(isSuccess, tab);
                            break;
                        }
                    case 10: {
                            if (Callback_ExecMessage_Event != null)
                                Callback_ExecMessage_Event(isSuccess, tab);
                            break;
                        }
                    case 11: {
                            if (Callback_ExecAllMessages_Event != null)
                                Callback_ExecAllMessages_Event(isSuccess, tab);
                            break;
                        }
                    case 12: {
                            if (Callback_GetTutorialInfo_Event != null)
                                Callback_GetTutorialInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 13: {
                            if (Callback_UnlockTutorial_Event != null)
                                Callback_UnlockTutorial_Event(isSuccess, tab);
                            break;
                        }
                    case 14: {
                            if (Callback_PassTutorial_Event != null)
                                Callback_PassTutorial_Event(isSuccess, tab);
                            break;
                        }
                    case 15: {
                            if (Callback_AddCoinByJade_Event != null)
                                Callback_AddCoinByJade_Event(isSuccess, tab);
                            break;
                        }
                    case 16: {
                            if (Callback_GetBankInfo_Event != null)
                                Callback_GetBankInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 17: {
                            if (Callback_SelectNinja_Event != null)
                                Callback_SelectNinja_Event(isSuccess, tab);
                            break;
                        }
                    case 18: {
                            if (Callback_ChangeSword_Event != null)
                                Callback_ChangeSword_Event(isSuccess, tab);
                            break;
                        }
                    case 19: {
                            if (Callback_SelectDragon_Event != null)
                                Callback_SelectDragon_Event(isSuccess, tab);
                            break;
                        }
                    case 20: {
                            if (Callback_UnlockDragon_Event != null)
                                Callback_UnlockDragon_Event(isSuccess, tab);
                            break;
                        }
                    case 21: {
                            if (Callback_GetEverydayTaskInfo_Event != null)
                                Callback_GetEverydayTaskInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 22: {
                            if (Callback_SetNickname_Event != null)
                                Callback_SetNickname_Event(isSuccess, tab);
                            break;
                        }
                    case 23: {
                            if (Callback_GetCompetitorInfo_Event != null)
                                Callback_GetCompetitorInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 24: {
                            if (Callback_GetCompetitionStatus_Event != null)
                                Callback_GetCompetitionStatus_Event(isSuccess, tab);
                            break;
                        }
                    case 25: {
                            if (Callback_GetCurrentOnlineNoticeInfo_Event != null)
                                Callback_GetCurrentOnlineNoticeInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 26: {
                            if (Callback_GetVirtualRankInfo_Event != null)
                                Callback_GetVirtualRankInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 27: {
                            if (Callback_SetVirtualRankScore_Event != null)
                                Callback_SetVirtualRankScore_Event(isSuccess, tab);
                            break;
                        }
                    case 28: {
                            if (Callback_PassVirtualRank_Event != null)
                                Callback_PassVirtualRank_Event(isSuccess, tab);
                            break;
                        }
                    case 29: {
                            if (Callback_ReadCompetitionReward_Event != null)
                                Callback_ReadCompetitionReward_Event(isSuccess, tab);
                            break;
                        }
                    case 30: {
                            if (Callback_GetCompetitionReward_Event != null)
                                Callback_GetCompetitionReward_Event(isSuccess, tab);
                            break;
                        }
                    case 31: {
                            if (Callback_ExecSystemActivity_Event != null)
                                Callback_ExecSystemActivity_Event(isSuccess, tab);
                            break;
                        }
                    case 32: {
                            if (Callback_IniviteFriendToOurGame_Event != null)
                                Callback_IniviteFriendToOurGame_Event(isSuccess, tab);
                            break;
                        }
                    case 33: {
                            if (Callback_GetInvitedFriendId_Event != null)
                                Callback_GetInvitedFriendId_Event(isSuccess, tab);
                            break;
                        }
                    case 34: {
                            if (Callback_UpdateLogInfo_Event != null)
                                Callback_UpdateLogInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 35: {
                            if (Callback_SetLogActivation_Event != null)
                                Callback_SetLogActivation_Event(isSuccess, tab);
                            break;
                        }
                    case 36: {
                            if (Callback_SetLogLogin_Event != null)
                                Callback_SetLogLogin_Event(isSuccess, tab);
                            break;
                        }
                    case 37: {
                            if (Callback_SetLogLogout_Event != null)
                                Callback_SetLogLogout_Event(isSuccess, tab);
                            break;
                        }
                    case 38: {
                            if (Callback_CheckAccount_Event != null)
                                Callback_CheckAccount_Event(isSuccess, tab);
                            break;
                        }
                    case 39: {
                            if (Callback_SwitchAccount_Event != null)
                                Callback_SwitchAccount_Event(isSuccess, tab);
                            break;
                        }
                    case 40: {
                            if (Callback_CheckMaintenance_Event != null)
                                Callback_CheckMaintenance_Event(isSuccess, tab);
                            break;
                        }
                    case 41: {
                            if (Callback_GetActivationReward_Event != null)
                                Callback_GetActivationReward_Event(isSuccess, tab);
                            break;
                        }
                    case 42: {
                            if (Callback_SetRejectEnergyStatus_Event != null)
                                Callback_SetRejectEnergyStatus_Event(isSuccess, tab);
                            break;
                        }
                    case 43: {
                            if (Callback_GetLoginRecord_Event != null)
                                Callback_GetLoginRecord_Event(isSuccess, tab);
                            break;
                        }
                    case 44: {
                            if (Callback_TakeLoginReward_Event != null)
                                Callback_TakeLoginReward_Event(isSuccess, tab);
                            break;
                        }
                    case 45: {
                            if (Callback_GetStrangerToContinue_Event != null)
                                Callback_GetStrangerToContinue_Event(isSuccess, tab);
                            break;
                        }
                    case 46: {
                            if (Callback_ConfirmToMakeFriend_Event != null)
                                Callback_ConfirmToMakeFriend_Event(isSuccess, tab);
                            break;
                        }
                    case 47: {
                            if (Callback_CancelToMakeFriend_Event != null)
                                Callback_CancelToMakeFriend_Event(isSuccess, tab);
                            break;
                        }
                    case 48: {
                            if (Callback_RefreshAddFriendBonus_Event != null)
                                Callback_RefreshAddFriendBonus_Event(isSuccess, tab);
                            break;
                        }
                    case 49: {
                            if (Callback_GetVersionInfo_Event != null)
                                Callback_GetVersionInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 50: {
                            if (Callback_GetTitleMissionInfo_Event != null)
                                Callback_GetTitleMissionInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 51: {
                            if (Callback_InitTitleMission_Event != null)
                                Callback_InitTitleMission_Event(isSuccess, tab);
                            break;
                        }
                    case 52: {
                            if (Callback_UnlockTitleMission_Event != null)
                                Callback_UnlockTitleMission_Event(isSuccess, tab);
                            break;
                        }
                    case 53: {
                            if (Callback_PassTitleMission_Event != null)
                                Callback_PassTitleMission_Event(isSuccess, tab);
                            break;
                        }
                    case 54: {
                            if (Callback_TakeEverydayTaskReward_Event != null)
                                Callback_TakeEverydayTaskReward_Event(isSuccess, tab);
                            break;
                        }
                    case 55: {
                            if (Callback_StartGame_Event != null)
                                Callback_StartGame_Event(isSuccess, tab);
                            break;
                        }
                    // FinishGame, FinishGame2 and FinishGame3 are separate events on ids 56, 73
                    // and 81, and a subscriber to one is not told about the others.
                    case 56: {
                            if (Callback_FinishGame_Event != null)
                                Callback_FinishGame_Event(isSuccess, tab);
                            break;
                        }
                    case 57: {
                            if (Callback_OpenMiracleEgg_Event != null)
                                Callback_OpenMiracleEgg_Event(isSuccess, tab);
                            break;
                        }
                    case 58: {
                            if (Callback_BuySkillBalls_Event != null)
                                Callback_BuySkillBalls_Event(isSuccess, tab);
                            break;
                        }
                    case 59: {
                            if (Callback_RefreshTitleByFame_Event != null)
                                Callback_RefreshTitleByFame_Event(isSuccess, tab);
                            break;
                        }
                    case 60: {
                            if (Callback_TakeTitleExam_Event != null)
                                Callback_TakeTitleExam_Event(isSuccess, tab);
                            break;
                        }
                    case 61: {
                            if (Callback_FillHammer4SwordLevelUp_Event != null)
                                Callback_FillHammer4SwordLevelUp_Event(isSuccess, tab);
                            break;
                        }
                    case 62: {
                            if (Callback_FillEnergy4Running_Event != null)
                                Callback_FillEnergy4Running_Event(isSuccess, tab);
                            break;
                        }
                    // OperateNinja on id 63 and OperateNinja2 on id 68 are likewise separate
                    // events.
                    case 63: {
                            if (Callback_OperateNinja_Event != null)
                                Callback_OperateNinja_Event(isSuccess, tab);
                            break;
                        }
                    case 64: {
                            if (Callback_OperateSword_Event != null)
                                Callback_OperateSword_Event(isSuccess, tab);
                            break;
                        }
                    case 65: {
                            if (Callback_PayContinueFee_Event != null)
                                Callback_PayContinueFee_Event(isSuccess, tab);
                            break;
                        }
                    case 66: {
                            if (Callback_UnlockArchimedes_Event != null)
                                Callback_UnlockArchimedes_Event(isSuccess, tab);
                            break;
                        }
                    case 67: {
                            if (Callback_SetUDIDInfo_Event != null)
                                Callback_SetUDIDInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 68: {
                            if (Callback_OperateNinja2_Event != null)
                                Callback_OperateNinja2_Event(isSuccess, tab);
                            break;
                        }
                    case 69: {
                            if (Callback_GetAssetCardInfo_Event != null)
                                Callback_GetAssetCardInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 70: {
                            if (Callback_TakeAssetCardBonus_Event != null)
                                Callback_TakeAssetCardBonus_Event(isSuccess, tab);
                            break;
                        }
                    case 71: {
                            if (Callback_GetLinkInfo_Event != null)
                                Callback_GetLinkInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 72: {
                            if (Callback_Share2AppStoreAndReward_Event != null)
                                Callback_Share2AppStoreAndReward_Event(isSuccess, tab);
                            break;
                        }
                    case 73: {
                            if (Callback_FinishGame2_Event != null)
                                Callback_FinishGame2_Event(isSuccess, tab);
                            break;
                        }
                    case 74: {
                            if (Callback_ReadSystemActivity_Event != null)
                                Callback_ReadSystemActivity_Event(isSuccess, tab);
                            break;
                        }
                    case 75: {
                            if (Callback_TakeSystemActivityReward_Event != null)
                                Callback_TakeSystemActivityReward_Event(isSuccess, tab);
                            break;
                        }
                    case 76: {
                            if (Callback_GetDragonFeedInfo_Event != null)
                                Callback_GetDragonFeedInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 77: {
                            if (Callback_FeedDragon_Event != null)
                                Callback_FeedDragon_Event(isSuccess, tab);
                            break;
                        }
                    case 78: {
                            if (Callback_GetDragonFeedReward_Event != null)
                                Callback_GetDragonFeedReward_Event(isSuccess, tab);
                            break;
                        }
                    case 79: {
                            if (Callback_GetMedalInfo_Event != null)
                                Callback_GetMedalInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 80: {
                            if (Callback_GetServerInfo_Event != null)
                                Callback_GetServerInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 81: {
                            if (Callback_FinishGame3_Event != null)
                                Callback_FinishGame3_Event(isSuccess, tab);
                            break;
                        }
                }
            } catch (Exception ex) {
                // The log line names the FuncId whose handler failed; a FinishGame handler
                // failure, for example, logs a line starting with CallbackEntry_Exception:56_.
                Debug.Log("CallbackEntry_Exception:" + funcId.ToString() + "_" + ex.Message + "_" + ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// Called from the network side. It only queues the table, and the matching event fires later
    /// on the main thread during an Update, so callers must not expect the event to have run when
    /// this returns.
    /// </summary>
    public void CallbackFromServer(DataFormat.Table tab) {
        lock (mSyncRootBackQueue) {
            mEventQueue.Enqueue(tab);
            // Set inside the same lock as the enqueue, so Update can never clear the flag while a
            // table it has not yet seen is waiting.
            isCheckingMyCallBack = true;
        }
    }
}
