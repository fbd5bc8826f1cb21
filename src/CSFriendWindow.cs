/*
 * Shows a popup with details for one entry of the friend list or the competition ranking, attached
 * to the main camera at vPosOnCamera. ShowFriendWindow fills in name, ID, levels, weapon and
 * dragon frames from ListAllCompetition or ListAllFriend. For a friend in cooldown it starts a
 * countdown that Update refreshes every 30 frames. Deleting runs as a chain: ClickShowDelFriend
 * asks for confirmation, ClickDelFriend checks the connection, OnClickDelFriend sends DelFriend,
 * and OnDeleteFriend removes the entry and closes the window.
 */
using UnityEngine;
using DataFormat;
using ClientProvider;

public class CSFriendWindow : MonoBehaviour {
	public Vector3 vPosOnCamera;
	public SpriteText STFriName;
	public SpriteText STFriendID;
	public CCNumericSprite STFriNinjaLv;
	public CSReuseablePicture PSWeapon;
	public PackedSprite PSWeapnName;
	public SpriteText STFriWepLv;
	public PackedSprite PSDragonName;
	public PackedSprite PSDragon;
	
	public Transform TrBtnDelFriend;
	
	public Transform TrNextContinueTime;
	public SpriteText STNextContineTime;
	/// <summary>
	/// Set by ShowFriendWindow. Update then polls coolDownFP until the countdown ends.
	/// </summary>
	bool isCoolDown = false;
	CSGlobalData.FriendProperty coolDownFP = null;
	public Transform TrDelFriend;
	public SpriteText STDelFriendDes;
	
	/// <summary>
	/// Index into ListAllFriend of the friend offered for deletion. It is set only where the delete
	/// button is shown.
	/// </summary>
	int iFriendIndex = 0;
	void Start () {
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;
	}
	
	
	// Update is called once per frame
	void Update () {
		if(isCoolDown && Time.frameCount % 30 == 0)
		{
			string CoolDown = coolDownFP.GetCoolDownTime();
			// The literal "CoolDown" marks the end of the countdown. Any other string is the
			// remaining time to display.
			if(CoolDown == "CoolDown")
			{
				TrNextContinueTime.localScale = Vector3.zero;
				isCoolDown = false;
			}
			else
			{
				STNextContineTime.Text = CoolDown;
			}
		}
	}
	public void ShowFriendWindow(int _idx,bool isRankList = false)
	{
		CSGlobalData gd = PublicHolder.Instance.GlobalData;
		TrNextContinueTime.localScale = Vector3.zero;
		if(isRankList)
		{
			TrBtnDelFriend.localScale = Vector3.zero;
			CSGlobalData.CompetitionProperty cp = PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[_idx];
			// For the player's own entry, name, gear and levels are copied from GlobalData into
			// the list record itself before display.
			if(cp.id == PublicHolder.Instance.GlobalData.myId)
			{
				cp.nickname = gd.myNickName;
				cp.dragon = gd.ninjaInUse.DragonName;
				cp.sword = gd.ninjaInUse.SwordName;
				cp.SwordLevel = gd.ninjaInUse.SwordLevel;
				cp.NinjaLevel = gd.ninjaInUse.NinjaLevel;
			}
			STFriName.Text = cp.nickname;
			STFriendID.Text = "ID:" + PublicHolder.Instance.GlobalData.Encrypt(cp.id).ToString();
			STFriNinjaLv.Text = Mathf.Max(1, cp.NinjaLevel).ToString();
			
			int sword = (int)cp.sword;
			if(sword < 0 || sword >= PublicHolder.Instance.GlobalData.SwordKind)
			{
				sword = 0;
			}
			
			PSWeapon.DoAnim(sword);
			PSWeapnName.DoAnim(sword);
			STFriWepLv.Text = "强化等级 +" + Mathf.Max(1, cp.SwordLevel).ToString();

			// Dragon values start at 1, so value 1 gives frame 0. Values below 1, or at DragonKind
			// and above, also fall back to frame 0.
			int dragon = (int)cp.dragon - 1;
			if(dragon < 0 || dragon >= PublicHolder.Instance.GlobalData.DragonKind - 1)
			{
				dragon = 0;
			}
			PSDragonName.DoAnim(dragon);
			PSDragon.DoAnim(dragon);
		}
		else
		{
			CSGlobalData.FriendProperty fp = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx];
			if(fp.id == PublicHolder.Instance.GlobalData.myId)
			{
				TrBtnDelFriend.localScale = Vector3.zero;
				fp.nickname = gd.myNickName;
				fp.dragon = gd.ninjaInUse.DragonName;
				fp.sword = gd.ninjaInUse.SwordName;
				fp.SwordLevel = gd.ninjaInUse.SwordLevel;
				fp.NinjaLevel = gd.ninjaInUse.NinjaLevel;
			}
			else
			{
				// For friends with the player's SnType 1 or 2 and AddMethod 1, the empty branch
				// leaves TrBtnDelFriend and iFriendIndex as they were.
				if((PublicHolder.Instance.GlobalData.mySnType == 1 || PublicHolder.Instance.GlobalData.mySnType == 2) && fp.SnType == PublicHolder.Instance.GlobalData.mySnType && fp.AddMethod == 1)
				{
					
				}
				else
				{
					TrBtnDelFriend.localScale = Vector3.one;
					
					iFriendIndex = _idx;
				}
			}
			print(" idx is " + _idx + "friend sn type is " + fp.SnType);
			STFriName.Text = fp.nickname;
			STFriendID.Text = "ID:" + PublicHolder.Instance.GlobalData.Encrypt(fp.id).ToString();
			STFriNinjaLv.Text = fp.NinjaLevel.ToString();
			int sword = (int)fp.sword;
			if(sword < 0 || sword >= PublicHolder.Instance.GlobalData.SwordKind)
			{
				sword = 0;
			}

			PSWeapon.DoAnim(sword);
			PSWeapnName.DoAnim(sword);
			STFriWepLv.Text = "强化等级 +" + fp.SwordLevel.ToString();

			int dragon = (int)fp.dragon - 1;
			if(dragon < 0 || dragon >= PublicHolder.Instance.GlobalData.DragonKind - 1)
			{
				dragon = 0;
			}
			PSDragonName.DoAnim(dragon);
			PSDragon.DoAnim(dragon);
			if(!fp.isCanBeUseForContinue && fp.id != PublicHolder.Instance.GlobalData.myId)
			{
				TrNextContinueTime.localScale = Vector3.one;
				isCoolDown = true;
				coolDownFP = fp;
			}
		}
	}
	
	void ClickCloseFriend()
	{
		CSNinja.singleNinja.CloseFriendWindow();
	}
	void ClickShowDelFriend()
	{
		TrDelFriend.gameObject.SetActive(true);
		STDelFriendDes.Text = "确定删除好友" + PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[iFriendIndex].nickname + "  吗？";
	}
	void ClickDelFriend()
	{
		// If HeartBeat fails, the server is re-enabled and the request continues from
		// NetStatusChangedEvent. Removing the handler before adding it keeps a single
		// subscription.
		if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickDelFriend;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickDelFriend;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else
		{
			OnClickDelFriend(true);
		}
	}
	private void OnClickDelFriend(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickDelFriend;
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event -= OnDeleteFriend;
			PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event += OnDeleteFriend;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			// Reads the friend id again at iFriendIndex, so the list must not shift between
			// confirmation and this call.
			PublicHolder.Instance.GlobalData.client.DelFriend(PublicHolder.Instance.GlobalData.myId,PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[iFriendIndex].id,true);
		}
	}	
	
	private void OnDeleteFriend(bool isSuccess,Table tab)
	{
		// The window closes whether the deletion succeeded or not.
		PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event -= OnDeleteFriend;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(isSuccess)
		{
			CSReceiveRewardDialog.Instance.ShowReceivedWord("删除好友成功！",2.0f);
			
			
			PublicHolder.Instance.GlobalData.AllFriends.DelFriend(iFriendIndex);
			CSNinja.singleNinja.UpdateFriendList();
		}
		ClickCloseFriend();
	}
	
	void ClickCancelDelFriend()
	{
		TrDelFriend.gameObject.SetActive(false);
	}
	/// <summary>
	/// Detaches both network handlers in case the window is destroyed while a request is in flight.
	/// </summary>
	void OnDestroy()
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickDelFriend;
		PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event -= OnDeleteFriend;
	}
}
