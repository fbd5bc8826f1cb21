/*
 * Drives the ninja's social and skill features. It shows a friend or ranking ninja inside a friend
 * window, gifts energy, and deletes friends through a server callback. In adventure mode it
 * replays friends' ninjas as the player's score passes their weekly best, and it buys start-of-run
 * skill items after checking coins and the connection. It also activates in-run skills: shield,
 * protective aura, boost, fire, dragons and fire rain. Network actions follow one order:
 * unsubscribe then subscribe the handler, show the wait circle, and send the request; the handler
 * then hides the circle and unsubscribes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using DataFormat;
using System;

public partial class CSNinja : MonoBehaviour
{
	//-->
	public void ClickFriendBtn(int _idx , bool isRankList = false)
	{
		// 超出范围返回
		if ((!isRankList && (_idx < 0 || _idx >= PublicHolder.Instance.GlobalData.AllFriends.Count)) ||
			(isRankList && (_idx < 0 || _idx >= PublicHolder.Instance.GlobalData.AllCompetitions.Count)) ||
			(!isRankList && PublicHolder.Instance.GlobalData.AllFriends.Count == 0) ||
			(isRankList && PublicHolder.Instance.GlobalData.AllCompetitions.Count == 0))
			return ;

		// Checked after the range test, so no friend window opens while isBonus is set.
		if( isBonus == true )
			return ;
		// CloseFriendWindow deactivates the friend ninja, so it must be reactivated before its
		// animation and materials are changed.
		if( TrFriendNinja.gameObject.activeSelf == false )
			TrFriendNinja.gameObject.SetActive(true);

		// 显示下一个好友玩家
		int inj;
		// inj and swor are the entry's ninja and sword enums cast to int; inj indexes MatNinja and
		// swor is passed to PSWeapon.DoAnim.
		int swor;
		// Both branches do the same work; only the source list differs (friends or competition
		// ranking), and each bails out on a null entry.
		if (!isRankList)
		{
			if (PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx] == null)
				return;
			inj = (int)PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx].ninja;
			swor = (int)PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx].sword;
			// The run clip depends on the ninja: XiaoShimei plays "run-girl", Baifa plays
			// "run-white", and every other ninja plays "run".
			if (PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx].ninja == NinjaName.XiaoShimei)
				Anim_FriendNinja.animation.Play("run-girl");
			else if (PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx].ninja == NinjaName.Baifa)
				Anim_FriendNinja.animation.Play("run-white");
			else
				Anim_FriendNinja.animation.Play("run");
		}
		else
		{
			if (PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[_idx] == null)
				return;
			inj = (int)PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[_idx].ninja;
			swor = (int)PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[_idx].sword;
			if (PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[_idx].ninja == NinjaName.XiaoShimei)
				Anim_FriendNinja.animation.Play("run-girl");
			else if (PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[_idx].ninja == NinjaName.Baifa)
				Anim_FriendNinja.animation.Play("run-white");
			else
				Anim_FriendNinja.animation.Play("run");
		}

		CSNinjaCustomer stru = TrFriendNinja.GetComponent<CSNinjaCustomer>();
		// The name label is cleared here, while ShowFriendNinja fills it with the nickname.
		stru.STName.Text = string.Empty;
		stru.PSWeapon.DoAnim(swor);
		// Replaces MatNinjaSelected with the chosen ninja's material, so inj must be a valid index
		// into MatNinja.
		Anim_FriendNinja.SwapMaterial( MatNinjaSelected , MatNinja[inj] );
		
		// Stored for the delete and cancel-delete handlers, which index ListAllFriend with it;
		// ClickCancelDelFriend reopens the window with isRankList left false.
		ifriend = _idx;


		// 更换服装

		if (inj == 6)
			AddSkirtToCustomerNinja();
		else
			Destroy (theSkirt_customer);		// 自动判断

		// Fades the dim overlay to half alpha over 0.2 s; CloseFriendWindow fades it back to 0.
		theBlack.active = true;
		iTween.ColorTo (theBlack, iTween.Hash ("a", 0.5f, "time", 0.2f));

		// A new window is instantiated on each click and kept in theFriendWindow, which
		// CloseFriendWindow destroys.
		theFriendWindow = (GameObject)Instantiate (ObjFriendWindow);
		theFriendWindow.GetComponent<CSFriendWindow> ().ShowFriendWindow (ifriend , isRankList);
		// Parenting the ninja under the window makes it move with the window; CloseFriendWindow
		// moves it back under the camera's parent.
		TrFriendNinja.transform.parent = theFriendWindow.transform;
		TrFriendNinja.localPosition = new Vector3 (-55, 0, -5);
		TrFriendNinja.localEulerAngles = Vector3.zero;
	}
	#region 赠送能量
	/// <summary>
	/// 赠送能量
	/// </summary>
	/// <param name="_idx"></param>
	public void ClickSendEnergy(int _idx)
	{
		// 超出范围返回
		if (_idx < 0 || _idx >= PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count || PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx] == null)
			return;
		// After sending the gift request, the local cooldown is set straight away to server time
		// plus 90 minutes, without waiting for a reply.
		uint id = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx].id;
		// 赠送体力
		PublicHolder.Instance.GlobalData.client.GiveEnergy(PublicHolder.Instance.GlobalData.myId, id, false);
		// 设置赠送体力CD
		PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx].nextGiveEnergy = PublicHolder.Instance.GlobalData.ServerTime.AddMinutes(90);
	}
	#endregion

	#region 删除好友
	/// <summary>
	/// 显示删除好友窗口
	/// </summary>
	private void ClickShowDelFriend()
	{
		// 关掉之前的窗口
		CloseFriendWindow();

		// CloseFriendWindow runs first, so the friend window and ninja are gone before the confirm
		// dialog appears.
		TrDelFriend.gameObject.SetActive(true);
		TrDelFriend.GetComponent<CSOnEnable>().Show();
	}
	/// <summary>
	/// 删除好友
	/// </summary>
	private void ClickDelFriend()
	{
		TrDelFriend.GetComponent<CSOnEnable>().Hide();

		// Removing the handler before adding it keeps exactly one subscription, even if the button
		// is pressed more than once.
		PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event -= OnDelFriend;
		PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event += OnDelFriend;

		// 删除好友
		PublicHolder.Instance.GlobalData.client.DelFriend(PublicHolder.Instance.GlobalData.myId, PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[ifriend].id, true);
		// The wait circle stays up until OnDelFriend hides it.
		CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
	}
	/// <summary>
	/// 删除好友回调
	/// </summary>
	/// <param name="isSuccess"></param>
	/// <param name="tab"></param>
	private void OnDelFriend(bool isSuccess, Table tab)
	{
		// The circle is hidden and the handler removed whatever the outcome. The deletion is
		// applied locally only when the request succeeded and the first cell of the first row,
		// trimmed, equals "0"; any other reply leaves the list unchanged.
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event -= OnDelFriend;

		// 删除好友成功
		if (isSuccess && tab != null && tab.Value != null && tab.Value[0][0].Trim() == "0")
			DelFriendSuccess();
	}
	/// <summary>
	/// 删除好友成功
	/// </summary>
	private void DelFriendSuccess()
	{
		// The global friend list and the scrolling list are both trimmed at the same index
		// ifriend, which keeps them aligned row for row.
		PublicHolder.Instance.GlobalData.AllFriends.DelFriend(ifriend);
		SLFriendsList.RemoveData(ifriend);
	}
	/// <summary>
	/// 取消删除好友
	/// </summary>
	private void ClickCancelDelFriend()
	{
		// Cancelling reopens the friend window for the same friend before the confirm dialog is
		// hidden.
		ClickFriendBtn(ifriend);
		TrDelFriend.GetComponent<CSOnEnable>().Hide();
	}
	#endregion
	//<--

	//-->
	public void CloseFriendWindow(){
		// Parks the ninja at local y 200 under the camera's parent; ShowFriendNinja only reuses it
		// while its world y is above 100.
		TrFriendNinja.transform.parent = Camera.mainCamera.transform.parent;
		TrFriendNinja.localPosition = new Vector3 (TrFriendNinja.localPosition.x , 200, TrFriendNinja.localPosition.z);
		if( theFriendWindow != null )
		Destroy( theFriendWindow );
		// When the fade to alpha 0 finishes, iTween calls BlackATo0 on this object.
		iTween.ColorTo (theBlack, iTween.Hash ("a", 0, "time", 0.3f, "oncomplete", "BlackATo0",
		                                       "oncompletetarget", gameObject));
		TrFriendNinja.gameObject.SetActive(false);
	}
	
	//-->
	void ShowFriendNinja()
	{

		// Friend ninjas appear only in adventure mode; in any other mode the method returns and
		// the Invoke chain ends.
		if ((int)PublicHolder.Instance.GlobalData.theGameMode != (int)GameMode.Adventure)
			return;

		#region 是否等待背景出现
		// While the background is changing, the check is retried every 0.2 s.
		if( isChangingBG )
		{
			Invoke ("ShowFriendNinja" , 0.2f);
			return ;
		}
		#endregion
		// 序列表越界
		if (iFriendIndex < 0 || iFriendIndex > PublicHolder.Instance.GlobalData.ListAllCharacter.Count - 1)
			return;

		// 若是自己 idx--
		if (PublicHolder.Instance.GlobalData.ListAllCharacter[iFriendIndex].id == PublicHolder.Instance.GlobalData.myId)
		{
			// The player's own entry is skipped by stepping to the next lower index; if that goes
			// below 0, nothing more is shown.
			iFriendIndex--;
			if (iFriendIndex < 0)
				return;
		}

		// Any exception is printed and no retry is scheduled, which ends the chain.
		try{
			// A friend ninja appears only once the player's Score_Total is above that character's
			// thisWeekHighScore; until then the check repeats every 0.2 s.
			if(PublicHolder.Instance.GlobalData.ListAllCharacter[iFriendIndex] != null && 
			   (int)Score_Total > (long)(Int64)PublicHolder.Instance.GlobalData.ListAllCharacter[iFriendIndex].thisWeekHighScore)
			{
				// The ninja is reused only when it is not already on screen and has been parked
				// high (world y above 100).
				if( !TrFriendNinja.GetComponent<CSNinjaCustomer>().isShowOnScreen )
				{
					if( TrFriendNinja.position.y > 100 )
					{
						if( TrFriendNinja.gameObject.activeSelf == false )
							TrFriendNinja.gameObject.SetActive(true);
						// The collider is enabled so the shown ninja can be hit or clicked again.
						TrFriendNinja.collider.enabled = true;
						CSNinjaCustomer stru = TrFriendNinja.GetComponent<CSNinjaCustomer>();
						int inj = (int)PublicHolder.Instance.GlobalData.ListAllCharacter[iFriendIndex].ninja;
						int swor = (int)PublicHolder.Instance.GlobalData.ListAllCharacter[iFriendIndex].sword;
						string name = PublicHolder.Instance.GlobalData.ListAllCharacter[iFriendIndex].nickname;
						stru.PSWeapon.DoAnim(swor);
						Anim_FriendNinja.SwapMaterial( MatNinjaSelected , MatNinja[inj] );

						// 更换服装

						if( inj == 6 )
							AddSkirtToCustomerNinja();
						else
							Destroy (theSkirt_customer);		// 自动判断

						stru.STName.Text = name;
						// isShowOnScreen is set right after ShowOnScreen, so later checks wait
						// until the ninja has been released.
						stru.ShowOnScreen(iFriendIndex);
						stru.isShowOnScreen = true;
						// Moves down the list; the next friend is checked after 5 s while the
						// index stays at 0 or above, so showing index 0 ends the chain.
						iFriendIndex --;
						if( iFriendIndex >= 0 )
						Invoke("ShowFriendNinja" , 5f );
					}
					else
					{
						// The ninja is still in view, so the check is tried again in 0.2 s.
						Invoke ("ShowFriendNinja" , 0.2f );
					}
				}
				else
				{
					// Another ninja is on screen, so the check is tried again in 0.2 s.
					Invoke ("ShowFriendNinja" , 0.2f );
				}
			}
			else
			{
				// The score has not passed this friend yet, or the entry is null, so the check is
				// polled again.
				Invoke ("ShowFriendNinja" , 0.2f );
			}
		}
		catch(Exception ex)
		{
			// Logs the failure; nothing rethrows it.
			print (" exception show friend ninja" + ex.Message);
		}
	}
	//<--

	//-->
	private void StringTurnToIntList(string strToTurn , List<int> listToTurn)
	{
		// The output list is cleared and then always ends with exactly 5 entries. Characters build
		// up until ',' or ';', and each separator adds the parsed number, or 0 if parsing fails.
		// Text after the last separator is dropped. Example: "3,x;2;" gives [3,0,2], padded to
		// [3,0,2,0,0]; "1,2" gives [1], padded to [1,0,0,0,0].
		listToTurn.Clear ();
		string tmpStr = string.Empty;
		for( int i = 0 ; i < strToTurn.Length ; i ++ )
		{
			if( strToTurn[i].ToString() == "," || strToTurn[i].ToString() == ";")
			{
				int itmp = 0;
				int.TryParse(tmpStr , out itmp);
				
				listToTurn.Add(itmp);
				tmpStr = string.Empty;
			}
			else
			{
				tmpStr += strToTurn[i].ToString();
			}
		}
		
		// 若 list 数量不到 5 ， 补充到 5 个	
		if (listToTurn.Count < 5)
		{
			// Pads with zeros up to index 4.
			int _countTemp = listToTurn.Count;
			for (int i = _countTemp; i < 5; i++)
			{
				listToTurn.Add(0);
			}
		}
		
		// 若 list 数量 超过 5 ， 移除 多余部分
		if (listToTurn.Count > 5)
		{
			int _countTemp =listToTurn.Count;
			// Removes from the end down to index 5, so the first five values are kept.
			for( int i = _countTemp - 1 ; i >=5 ; i -- )
			{
				listToTurn.RemoveAt(i);
			}
		}
	}
	//<--

	//-->
	void ClickOpenItem0()
	{
		// The five buttons map to slots 0 to 4, the same order ListOpenCost and ListOpenInt use.
		HandleOpenItem (0);
	}
	void ClickOpenItem1()
	{
		HandleOpenItem (1);
	}
	void ClickOpenItem2()
	{
		HandleOpenItem (2);
	}
	void ClickOpenItem3()
	{
		HandleOpenItem (3);
	}
	void ClickOpenItem4()
	{
		HandleOpenItem (4);
	}
	
	void HandleOpenItem( int _idx )
	{

		// The button lock blocks repeat taps for up to 5 s; it is released early on too few coins
		// and in OnBuySkillBalls.
		if (csBtnManager.isBtnNotWork)return;
		csBtnManager.DisableBtn (5.0f);
		
		// The slot is kept in a field because the purchase may be sent later, after the connection
		// check.
		iOpenIdx = _idx;

		// Title 7 or higher gets a 20% discount, truncated by the uint cast; for example, 150
		// becomes 120 and 99 becomes 79.
		uint cost = ListOpenCost[_idx];
		// 手套
		if ((int)PublicHolder.Instance.GlobalData.Title.Title >= 7)
		{
			cost = (uint)((float)cost * 0.8f);
		}
		// 金币不足
		if (PublicHolder.Instance.GlobalData.Bank.Coins < cost)
		{
			// Opens the coin shop and releases the button lock at once, since no request will
			// follow.
			csBtnManager.ShowBuyCoin(1);
			csBtnManager.isBtnNotWork = false;
			return;
		}
		
		// If the heartbeat fails, the purchase waits for the next net status change after
		// EnableServer(false). Otherwise OnHandleOpenItem runs at once, as if the connection had
		// just succeeded.
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnHandleOpenItem;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnHandleOpenItem;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else
		{
			OnHandleOpenItem(true);
		}
	}
	// 购买开局技能回调
	void OnHandleOpenItem(bool isSuccess)
	{
		// The purchase request is sent only on success; it carries the slot as a byte and a count
		// of 1, and OnBuySkillBalls handles the reply.
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnHandleOpenItem;

		if (isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_BuySkillBalls_Event -= OnBuySkillBalls;
			PublicHolder.Instance.NetworkCallback.Callback_BuySkillBalls_Event += OnBuySkillBalls;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			PublicHolder.Instance.GlobalData.client.BuySkillBalls(PublicHolder.Instance.GlobalData.myId,(byte)iOpenIdx , 1, true);
		}
	}
	// 购买开局技能回调
	void OnBuySkillBalls(bool isSuccess, Table tab)
	{
		// The lock is released both here and at the end, so every reply ends the 5-second block
		// early.
		csBtnManager.isBtnNotWork = false;

		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.Callback_BuySkillBalls_Event -= OnBuySkillBalls;
		// 操作结果
		int result = -3;
		// result stays -3 when the request failed, the table is empty, or the first cell is not an
		// integer.
		if (isSuccess && tab != null && tab.Value.Count > 0)
		{
			if (!int.TryParse(tab.Value[0][0], out result))
				result = -3;
		}
		
		switch (result)
		{
		// A success row is read as: column 1 slot index, column 2 new count, column 3 coin
		// balance, column 4 coins spent.
		case (int)PublicHolder.APIErrorCode.Success:
			CSAudioControl.singleAudio.PlayAu_UseCoinJade();
			//BL当时的金币余量
			PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][3], true);

			int itemIndex = -1;
			if (!int.TryParse(tab.Value[0][1], out itemIndex))
				itemIndex = -1;		// 购买的技能球编号

			int buyNum = 0;
			if (!int.TryParse(tab.Value[0][2], out buyNum))
				buyNum = 0;			// 购买个数

			// Only slots 0 to 4 are updated. The count from the server replaces the local count
			// instead of being added to it.
			if(itemIndex>=0 && itemIndex<5)
			{
				int costCoin = 0;
				//_花费金币
				if(!int.TryParse(tab.Value[0][4], out costCoin))
					costCoin = 0;
				ListOpenInt[itemIndex] = buyNum;
				CheckOpenItems(itemIndex,costCoin);
			}			
			break;

		// With too few coins, column 1 holds the balance used to resync the local coins.
		case (int)PublicHolder.NetworkErrorCode01.BalanceNotEnough_C:
			//BL当时的金币余量
			PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][1], true);
			CSReceiveRewardDialog.Instance.ShowReceivedWord("忍币不足！" , 2f);
			break;

		default:
			break;
		}

		csBtnManager.isBtnNotWork = false;

	}
	//<--
	void CheckOpenItems( int index, int cost )
	{
		// Slots 0 to 4 each show their own purchase message with the cost; then every slot's view
		// is refreshed.
		switch (index) {
		case 0:
			CSReceiveRewardDialog.Instance.ShowReceivedWord("花费 " + cost.ToString() + " 忍币购买开场冲刺号角成功" , 2f);
			break;
		case 1:
			CSReceiveRewardDialog.Instance.ShowReceivedWord("花费 " + cost.ToString() + " 忍币购买替身卷轴成功" , 2f);
			break;
		case 2:
			CSReceiveRewardDialog.Instance.ShowReceivedWord("花费 " + cost.ToString() + " 忍币购买雷球成功" , 2f);
			break;
		case 3:
			CSReceiveRewardDialog.Instance.ShowReceivedWord("花费 " + cost.ToString() + " 忍币购买火球成功" , 2f);
			break;
		case 4:
			CSReceiveRewardDialog.Instance.ShowReceivedWord("花费 " + cost.ToString() + " 忍币购买风球成功" , 2f);
			break;
		default:
			break;
		}

		UpdateOpenItemView ();
	}
	
	//-->
	public void UpdateOpenItemView()
	{
		// Loops over CCOpenItems, so the price, state, button and hint arrays and both lists need
		// at least that many entries. The discounted price is shown as the float product; for
		// example, 150 shows 120.
		for (int i=0;i<CCOpenItems.Length;i++)
		{
			// 手套
			if ((int)PublicHolder.Instance.GlobalData.Title.Title < 7)
			{
				STOpenItemPrice[i].Text = ListOpenCost[i].ToString();
			}
			else
			{
				STOpenItemPrice[i].Text = ((float)ListOpenCost[i] * 0.8f).ToString();
			}

			// A slot with items shows its owned state and hint and hides its buy button by scaling
			// it to zero; the badge shows the count.
			if (ListOpenInt[i] > 0)
			{
				TrOpenState[i].transform.localScale = Vector3.one;
				TrOpenBtns[i].transform.localScale  = Vector3.zero;
				TrSelectHint[i].localScale = Vector3.one;
				CCOpenItems[i].HintBadgeNum = ListOpenInt[i];
			}
			else
			{
				TrOpenState[i].transform.localScale = Vector3.zero;
				TrOpenBtns[i].transform.localScale  = Vector3.one;
				TrSelectHint[i].localScale = Vector3.zero;
				CCOpenItems[i].HintBadgeNum = 0;
			}
		}
	}
	//<--

	//-->
	public void AddOpenItem(ItemName _item , int _num)
	{
		// Adds to the matching slot; the slot order matches the buttons. Items outside these five
		// are ignored.
		switch(_item)
		{
		case ItemName.OpenRush:
			ListOpenInt[0] += _num;
			break;
		case ItemName.Scroll:
			ListOpenInt[1] += _num;
			break;
		case ItemName.Thunder:
			ListOpenInt[2] += _num;
			break;
		case ItemName.Fire:
			ListOpenInt[3] += _num;
			break;
		case ItemName.Boost:
			ListOpenInt[4] += _num;
			break;
		default:
			break;
		}
	}
	//<--

	//-->
	public void ResetOpenItem(ItemName _item , string str)
	{
		// Unlike AddOpenItem, this replaces the count; a value that fails to parse sets the slot
		// to 0.
		int inum =0;
		if(!int.TryParse(str , out inum))
			inum = 0;

		switch(_item)
		{
		case ItemName.OpenRush:
			ListOpenInt[0] = inum;
			break;
		case ItemName.Scroll:
			ListOpenInt[1] = inum;
			break;
		case ItemName.Thunder:
			ListOpenInt[2] = inum;
			break;
		case ItemName.Fire:
			ListOpenInt[3] = inum;
			break;
		case ItemName.Boost:
			ListOpenInt[4] = inum;
			break;
		default:
			break;
		}
	}
	//<--

	//-->
	// 保存开局技能
	void SaveOpenItems()
	{	
	}
	//<--

	/// <summary>
	/// 开启免伤
	/// </summary>
	private void StartUnattackWarning(float time)
	{
		// The aura effect is created only when missing and follows the ninja. Each call resets the
		// timer and sets the collider radius to 30.
		if( theZhenYuan == null )
		{
			theZhenYuan = Instantiate(ZhenYuan , myTrans.position , Quaternion.identity) as GameObject;
			theZhenYuan.transform.GetComponent<CSFollowPos>().Target = myTrans;
		}
		haveZhenYuanTime = time;
		NinjaColider.radius = 30;
		isHaveZhenYuan = true;
		
	}
	
	
	
	/// <summary>
	/// 开启真元护体
	/// </summary>
	void CheckZhenYuanLv ()
	{
		// The aura lasts for the weapon skill time.
		haveZhenYuanTime =PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
		
		// An active shield is ended with an explosion effect and its time zeroed, so shield and
		// aura never run together.
		if( theProShield != null )
		{
			GameObject go = (GameObject)Instantiate(protectExp, myTrans.position, Quaternion.identity);
			go.GetComponent<CSClearScreen>().TrNinja = myTrans;
			Destroy( theProShield );
			flHaveProtectTime = 0;
		}
		isProShieldWarning = false;
		if( theZhenYuan !=null )
		{
			Destroy(theZhenYuan);
		}
		// Any existing aura is destroyed and a fresh one created, restarting its effect.
		theZhenYuan = Instantiate(ZhenYuan, myTrans.position,	Quaternion.identity)as GameObject;
		theZhenYuan.transform.GetComponent<CSFollowPos>().Target = myTrans;
		NinjaColider.radius = 30;
		isHaveZhenYuan = true;
		// This guard appears in every skill activation: when skill collection is paused and not
		// being reduced, an empty soul block runs for the skill's duration.
		if (PublicHolder.Instance.GlobalData.isPauseCollectSkill&&!csSkillUp.isSkillReduce) 
			csSkillUp.StartEmptySoulBlock(true,haveZhenYuanTime);
		//吸收伤害
		CSAudioControl.singleAudio.PlayAu_ZhenYuan();
	}
	
	
	/// <summary>
	/// 查看保护盾Lv
	/// 修改免疫时间
	/// </summary>
	public void CheckProtectShieldLv(bool isWeaponTrigger = false, bool isTitleTime = false , bool _isIphone20 = false)
	{

		// The duration comes from one of three sources: a fixed 5 s for title time, the weapon
		// skill time, or the thunder skill time. With the IPHONE20 sword and the flag set,
		// ThunderTime is then subtracted.
		if (!isTitleTime)
		{
			if (!isWeaponTrigger)
			{
				flHaveProtectTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.Thunder);
			}
			else
			{
				flHaveProtectTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
			}
		}
		else
		{
			flHaveProtectTime = 5;
		}
		
		if( PublicHolder.Instance.GlobalData.ninjaInUse.SwordName == SwordName.IPHONE20 && _isIphone20 == true )
			flHaveProtectTime = flHaveProtectTime - ThunderTime;
		isiPhone20= _isIphone20;
		
		//真元时间中断
		if( theZhenYuan != null )
			haveZhenYuanTime = 0;

		isProShieldWarning=false;
		
		//再次获取雷球的话移除之前的
		if (theProShield!=null)
		{
			// Picking up another thunder ball replaces the current shield instead of stacking a
			// second one.
			Destroy(theProShield);
		}
		
		theProShield=Instantiate(protectShield,myTrans.position,Quaternion.identity)as GameObject;
		CSAudioControl.singleAudio.PlayAu_ThuGet();
		// The shield flies in from beside the off-screen ninja position, 60 to 199 units to the
		// right (integer Random.Range excludes the upper bound), toward the ninja.
		theProShield.GetComponent<CSProShield>().V3StartPos = csBtnManager.TrNinjaPos_NoSeen.position + new Vector3(UnityEngine.Random.Range(60 , 200) , 0 , 0);
		theProShield.GetComponent<CSProShield>().V3EndPos = myTrans.position;
		theProShield.transform.GetComponent<CSFollowPos>().Target = myTrans;
		
		// Camera follow and movement stop during the 0.25 s shake; NinjaMoveAfterShakeCamera
		// restores them when the shake completes.
		csCamera.enabled=false;
		flmoveFactor=0.0f;
		
		iTween.ShakePosition(Camera.mainCamera.gameObject,iTween.Hash("y",10,"time",0.25f ,
		                                                              "oncomplete","NinjaMoveAfterShakeCamera" , 
		                                                              "oncompletetarget",gameObject));
		
		// The shield widens the collider to 110, compared with 30 for the aura.
		NinjaColider.radius = 110;
		isProtectShield=true;

		if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !csSkillUp.isSkillReduce)
			csSkillUp.StartEmptySoulBlock(true,flHaveProtectTime);
	}

	/// <summary>
	/// 晃动后相机继续移动
	/// </summary>
	private void NinjaMoveAfterShakeCamera()
	{
		// Resets the movement factor to 2.
		flmoveFactor = 2f;
		csCamera.enabled = true;
	}

	/// <summary>
	/// 查看疾风时间
	/// </summary>
	public void CheckBoostLevel (bool isWeaponTrigger = false)
	{
		
		// The speed-line particle system is created only once and then reused.
		if( ParLine == null )
		{
			GameObject go = (GameObject)Instantiate (ObjParLine);
			ParLine =go.GetComponent<ParticleSystem> ();
		}
		
		CSAudioControl.singleAudio.PlayAu_WindGet ();
		
		// The default of 2 is always overwritten by the skill or weapon time.
		float time = 2.0f;
		
		if (!isWeaponTrigger)
			time = PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.Boost);
		else
			time = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
		
		//若有关闭摄影机的延时，取消该延时
		CancelInvoke ("DisableShadowCamera");
		
		// flPreMoveRate is saved only when a boost stretch begins, so a second boost keeps the
		// rate from before the first.
		if( !isOnBoosting )
		{
			isOnBoosting = true;
			isWaitBoosting = true;
			flPreMoveRate = PublicHolder.Instance.GlobalData.flmoveRate;
		}
		
		
		//重置持续时间
		flHaveBoostTime = time - 1;
		//修改碰撞范围
		NinjaColider.radius = 100;
		
		// The stored boost time is one second shorter than the skill time, while the soul block
		// runs three seconds longer; for example, 6 s gives 5 and 9.
		flCurChaseTime = 0;
		
		if( PublicHolder.Instance.GlobalData.isPauseCollectSkill && !csSkillUp.isSkillReduce)
			csSkillUp.StartEmptySoulBlock(true ,time + 3f);

		// For the monkey ninja, boosting hides the cloud and turns a flight into a fall.
		if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.monkey)
		{
			HideCloud();
			if(isFly)
			{
				NinjaAnim.animation.Play("fall");
				isFly = false;
				isDown = true;
			}
		}	
	}

	/// <summary>
	/// 停止斜射镜头
	/// </summary>
	void DisableShadowCamera ()
	{
		// 将摄像机设置
		ObjCameraShadow.SetActive (false);
	}
	
	#region 查看火球数量与火球时间
	/// <summary>
	///  查看火球数量
	/// </summary>
	/// <param name="_fireTime">Fire time.</param>
	public int GetFireNum(float _fireTime)
	{
		// Maps fire duration to fireball count: under 9 s gives 2, 9 to 13 gives 3, 13 to 16 gives
		// 4, and 16 or more gives 5. For example, 12 s gives 3 and the phoenix's 50 s gives 5.
		int num = 0;
		
		if (_fireTime < 9)
		{
			num = 2;
		}
		else if (_fireTime >= 9 && _fireTime < 13)
		{
			num = 3;
		}
		else if (_fireTime >= 13 && _fireTime < 16)
		{
			num = 4;
		}
		else 
		{
			num = 5;
		}
		
		return num;
	}
	#endregion
		
	/// <summary>
	/// 查看火球技能等级
	/// </summary>
	public void CheckFire (bool isWeaponTrigger = false , bool isPhenix = false)
	{

		// Any exception is printed, leaving the fire buff as far as it got.
		try
		{
			int num = 0;
			float _fireTime = 8f;
			
			
			if (!isWeaponTrigger)
			{
				if (!isPhenix)
				{
					_fireTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.Fire);
				}
				// 凤凰
				else
				{
					// The phoenix gives a fixed 50 s.
					_fireTime = 50f;
				}
			}
			else
			{
				_fireTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
			}
			
			num = GetFireNum(_fireTime);
			
			// 清除原有火球
			if (FireBuff != null)
				Destroy(FireBuff);
			
			CSAudioControl.singleAudio.PlayAu_FireGet();
			
			// 佐助火球
			if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName != NinjaName.Sigui)
			{
				// Sigui uses the blue fire prefab; every other ninja uses the normal one.
				FireBuff = (GameObject)Instantiate(PreFireBuff, transform.position, Quaternion.identity);
			}
			// 仙鬼使用蓝色火练
			else
			{
				FireBuff = (GameObject)Instantiate(PreFireBuff_Blue, transform.position, Quaternion.identity);
			}
			
			CSSkillFireBuff tmpFireScript = FireBuff.GetComponent<CSSkillFireBuff>();
			
			FireBuff.GetComponent<CSFollowPos>().Target = myTrans;
			
			// The buff starts with the fireball count from GetFireNum and lasts _fireTime.
			tmpFireScript.InitFireCount = num;
			//初始火球个数
			tmpFireScript.SkillTime = _fireTime;
			//持续时间
			tmpFireScript.TrNinja = myTrans;
			
			if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !csSkillUp.isSkillReduce)
				csSkillUp.StartEmptySoulBlock (true, _fireTime);
		}
		catch(Exception ex)
		{
			print (" check fire  exception " + ex.Message);
		}
	}
	
	
	
	/// <summary>
	/// 召唤第二条龙
	/// </summary>
	void CallAnotherDragon ()
	{
		// The second dragon is created only if missing and otherwise reconfigured. It uses
		// disappear point 1, hit speed 4 and index 2.
		if (theDragon2 == null)
		{
			theDragon2 = (GameObject)Instantiate(Dragon,	new Vector3(TrCoinDes.position.x,TrCoinDes.position.y,0),	Quaternion.identity);
		}
		CSI_Dragon scriptD = theDragon2.GetComponent<CSI_Dragon>();
		scriptD.TrFollowPos = myTrans;
		scriptD.TrDisappearPos = TrDragonDisPos[1];
		scriptD.fHaveDragonTime = iDragonTime;
		scriptD.iHitSpeed = 4;
		scriptD.iDragonIndex = 2;
	}
	
	/// <summary>
	/// 双龙
	/// </summary>
	public void CheckDragonLv ()
	{
		// With a nonzero weapon index the dragons last a fixed 16 s; otherwise they last the
		// weapon skill time.
		if (PublicHolder.Instance.GlobalData.iWeaponIndex != 0)
		{
			iDragonTime = 16;
		}
		else
		{
			iDragonTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
		}
		
		if (theDragon == null)
		{
			theDragon=	(GameObject)Instantiate(Dragon,	new Vector3(TrCoinDes.position.x,TrCoinDes.position.y,0),Quaternion.identity);
		}
		
		CSAudioControl.singleAudio.PlayAu_SkillGetDoubleDragon();
		CSI_Dragon scriptD = theDragon.GetComponent<CSI_Dragon>();
		scriptD.TrFollowPos = myTrans;
		scriptD.TrDisappearPos = TrDragonDisPos[0];
		scriptD.fHaveDragonTime = iDragonTime;
		scriptD.iHitSpeed = 5;
		scriptD.iDragonIndex = 1;
		// The second dragon follows 0.5 s later, so the soul block adds that 0.5 s.
		Invoke ("CallAnotherDragon", 0.5f);
		if (PublicHolder.Instance.GlobalData.isPauseCollectSkill&&!csSkillUp.isSkillReduce) 
			csSkillUp.StartEmptySoulBlock(true,iDragonTime+0.5f);
	}
	
	/// <summary>
	/// 召唤第二条龙
	/// </summary>
	void CallAnotherGoldDragon ()
	{
		if (theDragon2 == null)
		{
			theDragon2 = (GameObject)Instantiate(Dragon_Gold,	new Vector3(TrCoinDes.position.x,TrCoinDes.position.y,0),	Quaternion.identity);
		}
		CSI_Dragon scriptD = theDragon2.GetComponent<CSI_Dragon>();
		scriptD.TrFollowPos = myTrans;
		scriptD.TrDisappearPos = TrDragonDisPos[1];	// 第二条龙消失的位置
		scriptD.fHaveDragonTime = iDragonTime;
		scriptD.iHitSpeed = 4;
		scriptD.iDragonIndex = 2;
	}
	
	/// <summary>
	/// 金龙
	/// </summary>
	public void CheckGoldDragonLv ()
	{
		// The gold dragons always use the weapon skill time and add 3 s to the soul block.
		iDragonTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
		
		if (theDragon == null)
		{
			theDragon=	(GameObject)Instantiate(Dragon_Gold,	new Vector3(TrCoinDes.position.x,TrCoinDes.position.y,0),Quaternion.identity);
		}
		
		CSAudioControl.singleAudio.PlayAu_SkillGetDoubleDragon();
		CSI_Dragon scriptD = theDragon.GetComponent<CSI_Dragon>();
		scriptD.TrFollowPos = myTrans;
		scriptD.TrDisappearPos = TrDragonDisPos[0];
		scriptD.fHaveDragonTime = iDragonTime;
		scriptD.iHitSpeed = 5;
		scriptD.iDragonIndex = 1;
		// The second gold dragon is called 0.5 s after the first, in the same way as
		// CheckDragonLv.
		Invoke ("CallAnotherGoldDragon", 0.5f);
		if (PublicHolder.Instance.GlobalData.isPauseCollectSkill&&!csSkillUp.isSkillReduce)
			csSkillUp.StartEmptySoulBlock(true,iDragonTime+3f);
	}
	
	/// <summary>
	/// 火雨
	/// </summary>
	public void CheckFireRain ()
	{
		// The starting value of 8 is always replaced: 16 s with a nonzero weapon index, otherwise
		// the weapon skill time.
		float _fireTime = 8f;
		
		if (PublicHolder.Instance.GlobalData.iWeaponIndex != 0)
			_fireTime = 16;
		else
			_fireTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
		
		
		// The fire rain object must be active before BeginSkill starts it.
		if (!TrFireRain.gameObject.activeSelf)
			TrFireRain.gameObject.SetActive(true);
		
		
		TrFireRain.GetComponent<SkyFireGenerator>().BeginSkill(_fireTime);
		
		if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !csSkillUp.isSkillReduce)
			csSkillUp.StartEmptySoulBlock(true, _fireTime );
	}
	//<--
}
