/*
 * Drives a message panel, pinned to the main camera, that shows four message lists through one
 * scroll list; the active list is chosen by the integer tab in iType (1 to 4). Clicking an entry
 * stores it in currentUsingMsgUnit and its index in iMsg, then runs a two-stage network flow.
 * First comes a heartbeat check, which reconnects and waits for a net status event if it fails.
 * Then comes a server request whose callback parses a result Table, applies rewards to global
 * state, marks the message executed and reloads the tab. Handlers unsubscribe themselves when they
 * run, and two callbacks only raise flags that Update acts on at a later frame.
 */
using UnityEngine;
using System.Collections.Generic;
using DataFormat;
using System;

public class CSMsgControl : MonoBehaviour {
	
	#region value
	public GameObject ObjMsgUnit;
	public CCScrollList SLMsg;
	private bool isLateShowMsg = false;
	/// <summary>
	/// Per-tab button states, indexed by tab number minus one; ShowEnableBtn loops over
	/// TrBtnEnable's length and uses the same index on TrBtnDisable and STBtnName, so those two
	/// need at least as many entries.
	/// </summary>
	public Transform[] TrBtnEnable;
	public Transform[] TrBtnDisable;
	public SpriteText[] STBtnName;
	
	//type and msg
	private int iType = 0;
	/// <summary>
	/// Badge counters for the four tabs; ShowTipsNum writes indexes 0 to 3, so four entries are
	/// required.
	/// </summary>
	public CCTipsHint[] STTips;
	
	/// <summary>
	/// Empty-list markers in tab order; ShowNoMsg enables at most the one at iType - 1.
	/// </summary>
	public Transform[] TrNoMsg;
	/// <summary>
	/// Shown by scaling to one and hidden by scaling to zero rather than deactivating; only tab 1
	/// can show it.
	/// </summary>
	public Transform TrReceivedAllBtn;
	/// <summary>
	/// Local offset applied after Start reparents this panel under the main camera.
	/// </summary>
	public Vector3 vPosOnCamera;
	
	//add friend confirm
	public Transform TrAddFriendConfirm;
	public SpriteText STAddFriendDes;
	
	/// <summary>
	/// Prefab instantiated once per reply that yields at least one reward; it must carry a
	/// CSRewardDialog component.
	/// </summary>
	public GameObject ObjReward;
	
	/// <summary>
	/// Rewards gathered from a single server reply, keyed by type; cleared at the start of each
	/// OnExecMessage and handed to the reward dialog.
	/// </summary>
	private Dictionary<DailyRewardType, int> DicReward = new Dictionary<DailyRewardType, int>();
	
	//control add/reject friend message
	private int iMsg = 0;
	/// <summary>
	/// Message picked in ClickReadMsg; every later stage of the flow reads it, so each reply is
	/// applied to whichever message is stored when it arrives.
	/// </summary>
	private CSGlobalData.MsgUnit currentUsingMsgUnit;
	
	//control exec message success
	private bool isExeMsgSuccess = false;
	
	/// <summary>
	/// Energy before a read-all request, subtracted from the energy after the reply to report the
	/// gain.
	/// </summary>
	private int iPreEnergyCount = 0;
	#endregion
	
	#region function
	// Use this for initialization
	void Start () {
		// Stores this panel in global data, then parents it to the main camera at vPosOnCamera.
		PublicHolder.Instance.GlobalData.MsgControl = this;
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;
		LateShowAllMsg();
	}
	
	/// <summary>
	/// Runs work that network callbacks flagged, once per raised flag.
	/// </summary>
	void Update(){
		if (isExeMsgSuccess){
			ExeMsgSuccess();
			isExeMsgSuccess = false;
		}
		
		if (isOnSyncExecAllMsg){
			isOnSyncExecAllMsg = false;
			OnSyncExecAllMsg();
		}
	}
	
	/// <summary>
	/// Refreshes all four badges (index 0 hits the default branch of ShowTipsNum), hides any wait
	/// indicator and opens tab 1.
	/// </summary>
	void LateShowAllMsg(){
		ShowTipsNum(0);
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		iType = 1;
		ClickFanTuan();
	}
	
	/// <summary>
	/// Looks up entry _idx in the current tab's list; if there is none, iMsg is left as it was and
	/// nothing is sent.
	/// </summary>
	public void ClickReadMsg(int _idx){
		currentUsingMsgUnit = PublicHolder.Instance.GlobalData.MsgSystem.GetUnit(iType, _idx);
		if (currentUsingMsgUnit == null){
			print(" read msg is null");
			return;
		}
		
		iMsg = _idx;
		// Tabs 1 and 2 execute at once. Tabs 3 and 4 route by message type: a friend request opens
		// the confirm panel, system notices do nothing, and any other type is executed.
		switch(iType){
		//read 饭团
		case 1:
		case 2:
			ExecPlayerMessage();
			break;
		//read 礼物
		case 3:
		case 4:
			print("current msg  has gift is " + currentUsingMsgUnit.HasGift);
			
			switch(currentUsingMsgUnit.MsgType){
			//friend confirm
			case MsgType.AddFriendConfirm:
				TrAddFriendConfirm.gameObject.SetActive(true);
				STAddFriendDes.Text = "确定添加" + currentUsingMsgUnit.SenderName + " 为好友吗？";
				break;
			case MsgType.SystemNotBroadcast:
			case MsgType.SystemBroadcast:
				break;
				
			default:
				ExecPlayerMessage();
				break;
			}
			break;
		default:
		break;
		}
		
		
		print(" msg type is " + iType + " idx is " + _idx);
	}
	
	#region execute player message
	//execute 饭团 & receive 礼物 & 系统消息
	void ExecPlayerMessage(){
		// On a failed heartbeat it subscribes OnExecPlayerMessage to the net status event and
		// restarts the connection. The handler is removed before it is added, so it is attached
		// once. Otherwise it continues at once with success.
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat()){
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnExecPlayerMessage;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnExecPlayerMessage;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else{
			OnExecPlayerMessage(true);
		}
	}
	
	/// <summary>
	/// Second stage: on a good connection it sends the execute request for currentUsingMsgUnit; on
	/// failure it only hides the wait circle and the message stays unread.
	/// </summary>
	void OnExecPlayerMessage(bool isSuccess){
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnExecPlayerMessage;
		if (isSuccess){
			PublicHolder.Instance.NetworkCallback.Callback_ExecMessage_Event -= OnExecMessage;
			PublicHolder.Instance.NetworkCallback.Callback_ExecMessage_Event += OnExecMessage;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			// Gift code sent with the request: the message's GiftCode for personal system and
			// activity messages, its Flag for friend bonuses, and 0 for every other type including
			// title bonuses.
			uint _giftCode = 0;
			
			switch(currentUsingMsgUnit.MsgType){
				case MsgType.SystemForYouNotPopUp:
				case MsgType.SystemForYouPopUp:
				case MsgType.ActivityReward:
				
					_giftCode = currentUsingMsgUnit.GiftCode;
					break;
					
				case MsgType.TitleBonus:
					break;
					
				case MsgType.AddFriendBonus:
					
					_giftCode = (uint)(currentUsingMsgUnit.Flag);
					break;
					
				default:
					break;
			}
			
			PublicHolder.Instance.GlobalData.client.ExecMessage(PublicHolder.Instance.GlobalData.myId,
				(byte)(currentUsingMsgUnit.MsgType), 
				currentUsingMsgUnit.BeginValid, 
				currentUsingMsgUnit.EndValid,
				_giftCode, true);
		}
	}
	
	/// <summary>
	/// The first value for a type wins; a later add of the same type is ignored, not summed.
	/// Example: Coin 50 then Coin 20 leaves Coin 50.
	/// </summary>
	private void AddRewardToDic(DailyRewardType _type, int _num){
		if (!DicReward.ContainsKey(_type)){
			DicReward.Add(_type, _num);
		}
	}
	
	/// <summary>
	/// Handles the execute reply; a failed call or empty table only logs and does not mark the
	/// message executed.
	/// </summary>
	void OnExecMessage(bool isSuccess, Table tab){
		DicReward.Clear();
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.Callback_ExecMessage_Event -= OnExecMessage;
		if (isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0){
			// Result code: read from cell [0][0] only when the table has exactly one field; with
			// more fields it stays 0 and the row is read as a reward row. A non-numeric single
			// field becomes -3.
			int _state = 0;
			
			if (tab.FieldCount == 1){
				if (!Int32.TryParse(tab.Value[0][0],out _state)){
					//not int value
					_state = -3;
				}
			}
			
			string _sDes = string.Empty;
			
			string _sFish = string.Empty;
			string _sStorm = string.Empty;
			
			// Codes -1, -2 and -3 only set an error text; any other value, positive ones included,
			// goes on to per-type handling.
			switch(_state){
				case -1:
					_sDes = "消息已执行，但是礼包不存在!";
					break;
				
				case -2:
					_sDes = "消息不存在!";
					break;
				
				case -3:
					_sDes = "消息读取失败！";
					break;
					
				default:
				switch(currentUsingMsgUnit.MsgType){
					case MsgType.Energy:
						// Energy is added locally only on state 0.
						if (_state == 0){
							_sDes = "饭团收取成功！";
							
							PublicHolder.Instance.GlobalData.Energy.AddEnergy(1,false);
						}
						else{
							_sDes = "饭团收取失败，可能已经达到上限！";
						}
						break;
						
					case MsgType.ContinueBonus:
						if (_state == 0){
							uint _detailUseCoin = 0;
							// Column 1 is the coin amount and column 2 the new coin total; an
							// unparsable amount counts as 0 and adds no reward entry.
							if (!uint.TryParse(tab.Value[0][1], out _detailUseCoin)){
								_detailUseCoin = 0;
							}
							
							if (_detailUseCoin > 0){
								AddRewardToDic(DailyRewardType.Coin, (int)(_detailUseCoin));
							}
							
							PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][2],false);
							
							_sDes = "收取角色使用费成功！";
						}
						else{
							_sDes = "收取角色使用费成功！";
						}
						break;
						
					case MsgType.SystemForYouNotPopUp:
					case MsgType.SystemForYouPopUp:
					case MsgType.ActivityReward:
					
						// The row is read by fixed column. Column 1 is jade, 3 coin, 5 wind, 7
						// fire, 9 thunder, 11 scroll, 13 open rush, 15 hammer, 17 feather, 18
						// piece count and 21 fame. Columns 6, 8, 10, 12, 14 and 16 feed the item
						// resets, 2 and 4 feed Bank.Reset, and 19 and 20 are kept as text, so at
						// least 22 columns are needed.
						uint _vJade = 0;
						if (!uint.TryParse(tab.Value[0][1], out _vJade)){
							_vJade = 0;
						}
						
						PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4],tab.Value[0][2],true);
					
						uint _vCoin = 0;
						if (!uint.TryParse(tab.Value[0][3], out _vCoin)){
							_vCoin = 0;
						}
					
						byte _vWind = 0;
						if (!byte.TryParse(tab.Value[0][5], out _vWind)){
							_vWind = 0;
						}
						
						CSNinja.singleNinja.ResetOpenItem(ItemName.Boost, tab.Value[0][6]);
					
						byte _vFire = 0;
						if (!byte.TryParse(tab.Value[0][7], out _vFire)){
							_vFire = 0;
						}
						CSNinja.singleNinja.ResetOpenItem(ItemName.Fire, tab.Value[0][8]);
					
						int _vThunder = 0;
						if (!int.TryParse(tab.Value[0][9], out _vThunder)){
							_vThunder = 0;
						}
						CSNinja.singleNinja.ResetOpenItem(ItemName.Thunder, tab.Value[0][10]);
					
						int _vPaper = 0;
						if (!int.TryParse(tab.Value[0][11], out _vPaper)){
							_vPaper = 0;
						}
						CSNinja.singleNinja.ResetOpenItem(ItemName.Scroll, tab.Value[0][12]);
					
						byte _vOpenRush = 0;
						if (!byte.TryParse(tab.Value[0][13], out _vOpenRush)){
							_vOpenRush = 0;
						}
						CSNinja.singleNinja.ResetOpenItem(ItemName.OpenRush, tab.Value[0][14]);
					
						byte _vHammer = 0;
						if (!byte.TryParse(tab.Value[0][15], out _vHammer)){
							_vHammer = 0;
						}
						PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer, tab.Value[0][16]);
					
						ushort _vFeather = 0;
						// The result is not checked; a failed parse still leaves 0, because
						// TryParse writes the default on failure.
						ushort.TryParse(tab.Value[0][17], out _vFeather);
						
						uint _vPieceNum = 0;
						if (!uint.TryParse(tab.Value[0][18], out _vPieceNum)){
							_vPieceNum = 0;
						}
						// Overwrites the piece count of DragonList entry 4 with the server value,
						// so that list needs at least five entries.
						PublicHolder.Instance.GlobalData.DragonList[4].HavePiece = _vPieceNum;
					
						uint _vFame = 0;
						if (!uint.TryParse(tab.Value[0][21], out _vFame)){
							_vFame = 0;
						}
						
						// Fish and storm columns go to the reward dialog as raw strings.
						_sFish = tab.Value[0][19];
						
						_sStorm = tab.Value[0][20];
					
					
						// Only positive amounts become reward entries, so an all-zero row shows no
						// reward dialog, though the resets above still run.
						if (_vJade > 0){
							AddRewardToDic(DailyRewardType.Jade, (int)(_vJade));
						}
						
						if (_vCoin > 0){
							AddRewardToDic(DailyRewardType.Coin, (int)(_vCoin));
						}
						
						if (_vPaper > 0){
							AddRewardToDic(DailyRewardType.Paper, _vPaper);
						}
						
						if (_vWind > 0){
							AddRewardToDic(DailyRewardType.Wind, (int)_vWind);
						}
						
						if (_vFire > 0){
							AddRewardToDic(DailyRewardType.Fire, (int)_vFire);
						}
						
						if (_vThunder > 0){
							AddRewardToDic(DailyRewardType.Thunder, _vThunder);
						}
						
						if (_vOpenRush > 0){
							AddRewardToDic(DailyRewardType.OpenRush, (int)_vOpenRush);
						}
						
						if (_vHammer > 0){
							AddRewardToDic(DailyRewardType.Hammer, (int)_vHammer);
						}
						
						if (_vFeather > 0){
							AddRewardToDic(DailyRewardType.Feather, (int)_vFeather);
						}
				
						if (_vFame > 0){
							AddRewardToDic(DailyRewardType.Fame, (int)_vFame);
						}
						
						break;
					
					case MsgType.TitleBonus:
						break;
						
					case MsgType.AddFriendBonus:
					
						// Column 0 picks the reward kind (1 coin, 2 jade, 3 hammer), column 1 the
						// amount and column 2 the new total. The amount is parsed only when the
						// kind is positive, so kind 0 or unparsable input leaves it 0 and shows
						// the failure text.
						byte _idFriend = 0;
						if (!byte.TryParse(tab.Value[0][0], out _idFriend)){
							_idFriend = 0;
						}
						
						int _addFriendReward = 0;
						if (_idFriend > 0 && !int.TryParse(tab.Value[0][1], out _addFriendReward)){
							_addFriendReward = 0;
						}
			
						if (_addFriendReward == 0){
							CSReceiveRewardDialog.Instance.ShowReceivedWord("获取失败", 2);
						}
						else{
							// A kind above 3 with a non-zero amount also ends in the failure text.
							switch(_idFriend){
							//coin
							case 1:
								AddRewardToDic(DailyRewardType.Coin, _addFriendReward);
								PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][2],false);
								break;
							case 2:
								AddRewardToDic(DailyRewardType.Jade, _addFriendReward);
								PublicHolder.Instance.GlobalData.Bank.ResetJade(tab.Value[0][2],false);
								break;
							case 3:
								AddRewardToDic(DailyRewardType.Hammer, _addFriendReward);
								PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer, tab.Value[0][2]);
								break;
							default:
								CSReceiveRewardDialog.Instance.ShowReceivedWord("获取失败", 2);
								break;
							}
						}
						break;
					
					// Refreshes bank data from the server instead of reading the row.
					case MsgType.PaidInfo:
						PublicHolder.Instance.GlobalData.SyncBankInfoFromServer();
						break;
						
					default:
						break;
				}
				break;
			}
			
			// A new dialog instance is created for each reply that has rewards.
			if (DicReward.Count > 0){
				GameObject _objReward = (GameObject)Instantiate(ObjReward);
				_objReward.GetComponent<CSRewardDialog>().ShowReward(DicReward, _sFish, _sStorm);
			}
			
			if (!string.IsNullOrEmpty(_sDes)){
				CSReceiveRewardDialog.Instance.ShowReceivedWord(_sDes, 2);
			}
			
			// Marks the message executed and reloads the current tab so list and badge match. This
			// also runs for codes -1, -2 and -3; only a failed call skips it.
			PublicHolder.Instance.GlobalData.MsgSystem.ExeMsg(iType, iMsg);
			
			//refresh list view after receive
			switch(iType){
				case 1:
					ClickFanTuan();
					break;
				
				case 2:
					ClickContinueInfo();
					break;
				
				case 3:
					ClickFriendInfo();
					break;
					
				case 4:
					ClickShowSystem();
					break;
					
				default:
					break;
			}
		}
		else{
			print("on exec message failed!");
		}
	}
	#endregion
	#region exec add friend
	//friend confirm 
	void ClickAgreeAddFriend(){
		// Same heartbeat gate as ExecPlayerMessage; OnClickAgreeAddFriend then sends the
		// confirmation for the stored sender.
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat()){
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAgreeAddFriend;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickAgreeAddFriend;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else{
			OnClickAgreeAddFriend(true);
		}
	}
	
	void OnClickAgreeAddFriend(bool isSuccess){
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAgreeAddFriend;
		
		if (isSuccess){
			PublicHolder.Instance.NetworkCallback.Callback_ConfirmToMakeFriend_Event -= OnAgreeAddFriend;
			PublicHolder.Instance.NetworkCallback.Callback_ConfirmToMakeFriend_Event += OnAgreeAddFriend;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			PublicHolder.Instance.GlobalData.client.ConfirmToMakeFriend(PublicHolder.Instance.GlobalData.myId,
				currentUsingMsgUnit.SenderId, true);
		}
	}
	
	/// <summary>
	/// Maps the confirm result to a message text shown to the player.
	/// </summary>
	void OnAgreeAddFriend(bool isSuccess, Table tab){
		
		print(" on agree add friend");
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.Callback_ConfirmToMakeFriend_Event -= OnAgreeAddFriend;
		if (isSuccess){
			int _state = 0;
			// An empty table or non-numeric first cell becomes 10, which reaches the generic error
			// text.
			if (tab.Value.Count > 0){
				if (!int.TryParse(tab.Value[0][0], out _state)){
					_state = 10;
				}
			}
			else{
				_state = 10;
			}
			
			print(" state is  " + _state);
				
			string _sDes = string.Empty;
			
			switch(_state){
				case 0:
					// Marking the friend list uninitialised before UpdateFriendList makes it
					// reload.
					_sDes = "成功添加" + currentUsingMsgUnit.SenderName + " 为好友!";
				
					//reload friend list 
					CSNinja.singleNinja.hasInitFriendList = false;
					CSNinja.singleNinja.UpdateFriendList();
				
					print(" need to refresh friend list ");
					break;
				
				//already friend
				case -5:
				case -2:
					_sDes = "对方已经是你的好友！";
					break;
				
				//this castle friend is full
				case -3:
					_sDes = "对不起，你的好友己达上限";
					break;
				
				//target friend is full
				case -4:
					_sDes = "对不起，对方的好友己达上限";
					break;
					
				//operate exception
				default:
					_sDes = "添加好友错误";
					break;
			}
			
			// The message is marked executed and the friend tab reloaded for every result code;
			// only a failed call leaves it in the list.
			CSReceiveRewardDialog.Instance.ShowReceivedWord (_sDes, 2);
			TrAddFriendConfirm.gameObject.SetActive(false);
			
			PublicHolder.Instance.GlobalData.MsgSystem.ExeMsg(iType, iMsg);
			ClickFriendInfo();
		}
		else{
			TrAddFriendConfirm.gameObject.SetActive(false);
			print(" on agree add friend fail ~~~~~");
		}
	}
	
	/// <summary>
	/// Starts the reject flow through the same heartbeat gate. It then calls ExecSystemMessages at
	/// once without waiting for the reject reply, and that call only sends a request for personal
	/// system and activity types.
	/// </summary>
	void ClickRejectAddFriend(){
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat()){
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickRejectAddFriend;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickRejectAddFriend;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else{
			OnClickRejectAddFriend(true);
		}
		
		//call execute message
		ExecSystemMessages();
	}
	
	void OnClickRejectAddFriend(bool isSuccess){
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickRejectAddFriend;
		
		if (isSuccess){
			PublicHolder.Instance.NetworkCallback.Callback_CancelToMakeFriend_Event -= OnCancelToMakeFriend;
			PublicHolder.Instance.NetworkCallback.Callback_CancelToMakeFriend_Event += OnCancelToMakeFriend;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			
			PublicHolder.Instance.GlobalData.client.CancelToMakeFriend(PublicHolder.Instance.GlobalData.myId,
				currentUsingMsgUnit.SenderId, true);
		}
	}
	
	/// <summary>
	/// On success it shows a cancel text, hides the panel, marks the message executed and reloads
	/// the friend tab; on failure it only hides the panel.
	/// </summary>
	void OnCancelToMakeFriend(bool isSuccess, Table tab){
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.Callback_CancelToMakeFriend_Event -= OnCancelToMakeFriend;
		
		if (isSuccess){
			CSReceiveRewardDialog.Instance.ShowReceivedWord ("您己取消添加 " + currentUsingMsgUnit.SenderName + " 为好友", 2);
			TrAddFriendConfirm.gameObject.SetActive(false);
			
			//remove
			PublicHolder.Instance.GlobalData.MsgSystem.ExeMsg(iType, iMsg);
			ClickFriendInfo();
		}
		else{
			TrAddFriendConfirm.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Sends an execute request with gift code 0 for personal system and activity messages;
	/// broadcast and other types send nothing.
	/// </summary>
	void ExecSystemMessages(){
		switch(currentUsingMsgUnit.MsgType){
			case MsgType.SystemForYouNotPopUp:
			case MsgType.SystemForYouPopUp:
			case MsgType.ActivityReward:
			
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				PublicHolder.Instance.NetworkCallback.Callback_ExecMessage_Event += OnExecSysMessage;
				PublicHolder.Instance.GlobalData.client.ExecMessage(PublicHolder.Instance.GlobalData.myId,
					(byte)(currentUsingMsgUnit.MsgType), 
					currentUsingMsgUnit.BeginValid, 
					currentUsingMsgUnit.EndValid,
					0, true);
				
				break;
				
			case MsgType.SystemNotBroadcast:
			case MsgType.SystemBroadcast:
			
				break;
			
			default:
			
				break;
		}
	}
	
	//after execute message
	void OnExecSysMessage(bool isSuccess, Table tab){
		// Sets isExeMsgSuccess only when the call succeeded and cell [0][0], trimmed, equals "0";
		// Update then runs ExeMsgSuccess.
		print("on exec message");
		if (tab != null && tab.Value != null && tab.Value.Count > 0)
			print(tab.Value[0][0]);
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.Callback_ExecMessage_Event -= OnExecSysMessage;
		if (isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0 && tab.Value[0][0].Trim().Equals("0")){
			isExeMsgSuccess = true;
		}
	}
	
	/// <summary>
	/// Only tab 1 gets a per-type text: energy adds one locally with a text, title bonus shows a
	/// text, friend bonus shows nothing. Afterwards it marks the message executed, removes row iMsg
	/// from the scroll list, refreshes all badges and reloads tab 1 when that tab is current.
	/// </summary>
	void ExeMsgSuccess(){
		print("exe msg success");
		
		switch(iType){
			//饭团
			case 1:
				switch(currentUsingMsgUnit.MsgType){
					case MsgType.Energy:
				
						CSReceiveRewardDialog.Instance.ShowReceivedWord("获得1个饭团，努力奔跑吧！", 2);
						
						PublicHolder.Instance.GlobalData.Energy.AddEnergy(1,false);
						break;
						
					case MsgType.AddFriendBonus:
						break;
						
					case MsgType.TitleBonus:
						CSReceiveRewardDialog.Instance.ShowReceivedWord("获得好友忍阶升级分享的礼物！", 2);
						break;
				}
				break;
			
			case 2:
			break;
			
			case 3:
			break;
			
			default:
				break;
		}
		
		PublicHolder.Instance.GlobalData.MsgSystem.ExeMsg(iType, iMsg);
		SLMsg.RemoveData(iMsg);
		
		ShowTipsNum(0);
		
		if(iType == 1)
			ClickFanTuan();
		
		CSNinja.singleNinja.isReadMsg = true;
	}
	#endregion
	
	/// <summary>
	/// Records energy before asking the server to execute all messages, so the gain can be reported
	/// after the reply.
	/// </summary>
	void ClickReadAllMsg(){
		iPreEnergyCount = PublicHolder.Instance.GlobalData.Energy.Energy;
		
		CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.Callback_ExecAllMessages_Event += OnExecAllMsg;
		PublicHolder.Instance.GlobalData.client.ExecAllMessages(PublicHolder.Instance.GlobalData.myId, true);
	}
	
	void OnExecAllMsg(bool isSuccess, Table tab){
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.Callback_ExecAllMessages_Event -= OnExecAllMsg;
		if (isSuccess){
			// Energy is reset from columns 0 and 1 of the first row; a failed call only hides the
			// wait circle and raises no flag.
			if (tab != null && tab.Value.Count > 0){
				PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][0], tab.Value[0][1]);
			}
			
			isOnSyncExecAllMsg = true;
		}
	}
	
	/// <summary>
	/// Raised by OnExecAllMsg and cleared by Update before OnSyncExecAllMsg runs.
	/// </summary>
	private bool isOnSyncExecAllMsg = false;
	void OnSyncExecAllMsg(){
		// Example: 3 energy before and 7 after reports 4; zero or negative gain shows no text.
		int _addEnergyNum = PublicHolder.Instance.GlobalData.Energy.Energy - iPreEnergyCount;
		if (_addEnergyNum > 0){
			CSReceiveRewardDialog.Instance.ShowReceivedWord("获得 " + _addEnergyNum + " 个饭团，努力奔跑吧！",2);
		}
		
		TrReceivedAllBtn.localScale = Vector3.zero;
		
		//remove 饭团
		PublicHolder.Instance.GlobalData.MsgSystem.RemoveAllEnergyUnit();
		// Energy entries are removed from the local lists and the scroll list is rebound, with no
		// new fetch.
		SLMsg.SetDataSource<CSGlobalData.MsgUnit>(PublicHolder.Instance.GlobalData.MsgSystem.ListOfFanTuan);
		
		ShowTipsNum(1);
		
		
		CSNinja.singleNinja.isReadMsg = true;
		
		// Rebinds tab 1 once more and re-evaluates the read-all button.
		ClickFanTuan();
	}
	
	/// <summary>
	/// Updates coin, jade and message counts elsewhere before destroying the panel; OnDestroy then
	/// detaches handlers.
	/// </summary>
	void ClickCloseMsg(){
		CSNinja.singleNinja.UpdateCoinNum();
		CSNinja.singleNinja.UpdateJadeNum();
		CSNinja.singleNinja.UpdateMsgNum();
		
		Destroy(gameObject);
	}
	
	void ClickFanTuan(){
		iType = 1;
		// The read-all button shows only when the list is non-empty and contains an energy entry.
		if (PublicHolder.Instance.GlobalData.MsgSystem.ListOfFanTuan.Count > 0 &&
			PublicHolder.Instance.GlobalData.MsgSystem.CheckContainEnergyUnit()){
			
			TrReceivedAllBtn.localScale = Vector3.one;
		}
		else{
			TrReceivedAllBtn.localScale = Vector3.zero;
		}
		ShowEnableBtn();
		SLMsg.SetDataSource<CSGlobalData.MsgUnit>(PublicHolder.Instance.GlobalData.MsgSystem.ListOfFanTuan);
		ShowTipsNum(1);
	}
	
	/// <summary>
	/// The other three tabs follow the same pattern and always hide the read-all button.
	/// </summary>
	void ClickContinueInfo(){
		iType = 2;
		TrReceivedAllBtn.localScale = Vector3.zero;
		ShowEnableBtn();
		SLMsg.SetDataSource<CSGlobalData.MsgUnit>(PublicHolder.Instance.GlobalData.MsgSystem.ListOfContinueInfo);
		ShowTipsNum(2);
	}
	
	void ClickFriendInfo(){
		iType = 3;
		TrReceivedAllBtn.localScale = Vector3.zero;
		ShowEnableBtn();
		SLMsg.SetDataSource<CSGlobalData.MsgUnit>(PublicHolder.Instance.GlobalData.MsgSystem.ListOfFriendInfo);
		ShowTipsNum(3);
	}
	
	void ClickShowSystem(){
		iType = 4;
		TrReceivedAllBtn.localScale = Vector3.zero;
		ShowEnableBtn();
		SLMsg.SetDataSource<CSGlobalData.MsgUnit>(PublicHolder.Instance.GlobalData.MsgSystem.ListOfSystem);
		ShowTipsNum(4);
	}
	
	/// <summary>
	/// The flag is true when the current tab's list has entries, and then every marker is off. When
	/// the list is empty only the marker at iType - 1 is on. Tab 4 and any other value use the
	/// system list. Example: iType 2 with an empty list turns on TrNoMsg[1] only.
	/// </summary>
	private void ShowNoMsg(){
		
		bool _bIsNodata = true;
		
		switch(iType){
			case 1:
				if (PublicHolder.Instance.GlobalData.MsgSystem.ListOfFanTuan.Count <= 0){
					_bIsNodata = false;
				}
				break;
			
			case 2:
				if (PublicHolder.Instance.GlobalData.MsgSystem.ListOfContinueInfo.Count <= 0){
					_bIsNodata = false;
				}
				break;
			
			case 3:
				if (PublicHolder.Instance.GlobalData.MsgSystem.ListOfFriendInfo.Count <= 0){
					_bIsNodata = false;
				}
				break;
			
			default:
				if (PublicHolder.Instance.GlobalData.MsgSystem.ListOfSystem.Count <= 0){
					_bIsNodata = false;
				}
				break;
		}
		
		
		for (int _t1 = 0; _t1 < TrNoMsg.Length; _t1++){
			if (_bIsNodata){
				TrNoMsg[_t1].renderer.enabled = false;
			}
			else{
				TrNoMsg[_t1].renderer.enabled = _t1 == iType - 1;
			}
			
		}
	}
	
	/// <summary>
	/// For the tab at iType - 1, the enabled button is at full scale, the disabled button hidden
	/// and the label black. Every other tab gets the reverse and a grey label, so call it after
	/// iType is set.
	/// </summary>
	private void ShowEnableBtn(){
		
		ShowNoMsg();
		
		for (int _t1 = 0; _t1 < TrBtnEnable.Length; _t1++){
			TrBtnEnable[_t1].localScale = _t1 == iType - 1 ? Vector3.one : Vector3.zero;
			TrBtnDisable[_t1].localScale = _t1 != iType - 1 ? Vector3.one : Vector3.zero;
			
			if (_t1 == iType - 1){
				STBtnName[_t1].FontColor = Color.black;
			}
			else {
				STBtnName[_t1].FontColor = new Color(0.72f, 0.72f, 0.72f, 1.0f);
			}
		}
	}
	
	/// <summary>
	/// Detaches six network handlers; OnExecSysMessage and OnExecAllMsg are detached only inside
	/// their own callbacks.
	/// </summary>
	void OnDestroy(){
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAgreeAddFriend;
		PublicHolder.Instance.NetworkCallback.Callback_ConfirmToMakeFriend_Event -= OnAgreeAddFriend;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnExecPlayerMessage;
		PublicHolder.Instance.NetworkCallback.Callback_ExecMessage_Event -= OnExecMessage;
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickRejectAddFriend;
		PublicHolder.Instance.NetworkCallback.Callback_CancelToMakeFriend_Event -= OnCancelToMakeFriend;
	}
	
	/// <summary>
	/// Indexes 1 to 4 update the single badge one below them; any other value, such as the 0 used
	/// after bulk changes, updates all four.
	/// </summary>
	void ShowTipsNum(int _index){
		switch(_index){
			case 1:
				STTips[0].HintBadgeNum = PublicHolder.Instance.GlobalData.MsgSystem.ListOfFanTuan.Count;
				break;
			case 2:
				STTips[1].HintBadgeNum = PublicHolder.Instance.GlobalData.MsgSystem.ListOfContinueInfo.Count;
				break;
			case 3:
				STTips[2].HintBadgeNum = PublicHolder.Instance.GlobalData.MsgSystem.ListOfFriendInfo.Count;
				break;
			case 4:
				STTips[3].HintBadgeNum = PublicHolder.Instance.GlobalData.MsgSystem.ListOfSystem.Count;
				break;
			default:
				STTips[0].HintBadgeNum = PublicHolder.Instance.GlobalData.MsgSystem.ListOfFanTuan.Count;
				STTips[1].HintBadgeNum = PublicHolder.Instance.GlobalData.MsgSystem.ListOfContinueInfo.Count;
				STTips[2].HintBadgeNum = PublicHolder.Instance.GlobalData.MsgSystem.ListOfFriendInfo.Count;
				STTips[3].HintBadgeNum = PublicHolder.Instance.GlobalData.MsgSystem.ListOfSystem.Count;
				break;
		}
	}
	#endregion
}
