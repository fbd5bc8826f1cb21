/*
 * Draws a row in the invite list for a CSSocialGuyInfo contact, with a button that invites the
 * contact into the game. SetContent shows or fetches the contact's head texture on the
 * Channel_Yixin channel. UpdateView draws the name and either the invited marker or the send
 * button. A tap runs a chain: ClickSendInviteBtn checks the connection, OnSendFriendInvite calls
 * IniviteFriendToOurGame, and OnIniviteFriendToOurGame reads the server's result code. On code 0,
 * SendYixinInvite posts a message whose completion arrives in OnYixinInviteOver. Each outcome that
 * marks the contact invited also makes the SLYixinInvite list dirty and forces it to update.
 */
using UnityEngine;
using System;
public class CSFriend_Invite : CCListItem {

	public SpriteText STName;
	
	public Transform TrInvited;
	public UIButton btnSendInvite;
	public Transform TrYixinHead;
	
	/// <summary>
	/// Holds the last contact drawn. UpdateView returns early for the same reference.
	/// </summary>
	protected CSSocialGuyInfo mLastData = null;
	public override void SetContent(object content, int dataIdx)
	{
		base.SetContent(content,dataIdx);
		CSSocialGuyInfo guyInfo = mDataHold as CSSocialGuyInfo;
		if(guyInfo == null)
		{
			return;
		}
		if(PublishChannelHandler.Singleton != null)
		{
			if(PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin)
			{
				if(guyInfo.IsGetIcon)
				{
					if(guyInfo.ProfileTex != null)
					{
						TrYixinHead.renderer.enabled = true;
						TrYixinHead.renderer.material.mainTexture = guyInfo.ProfileTex;
					}
					else
					{
						TrYixinHead.renderer.enabled = false;
					}
				}
				else
				{
					// The icon is requested once; IsGetIcon is set when it arrives while this row
					// still shows the contact, so rebinding the row later uses the cached texture.
					CSSocialGuyInfo requestedGuy = guyInfo;
					guyInfo.OnIconRetrived += delegate(Texture2D icon)
					{
						if(object.ReferenceEquals(mDataHold, requestedGuy))
						{
							OnYixinIconRetrievedOver(icon);
						}
					};
					PublishChannelHandler.Singleton.StartRetriveGuyProfileIcon(guyInfo , 64 , 64);
				}
			}
		}
	}

	/// <summary>
	/// Sets IsGetIcon on the contact bound now. The filter in SetContent only forwards results
	/// while that contact is still bound.
	/// </summary>
	private void OnYixinIconRetrievedOver(Texture2D icon)
	{
		if(icon != null)
		{
			TrYixinHead.renderer.enabled = true;
			TrYixinHead.renderer.material.mainTexture = icon;
		}
		else
		{
			TrYixinHead.renderer.enabled = false;
		}
		
		CSSocialGuyInfo guyInfo = mDataHold as CSSocialGuyInfo;
		if(guyInfo == null)
		{
			return;
		}
		guyInfo.IsGetIcon = true;
	}
	public override void RefeshItemContent()
	{
		UpdateView();
	}
	public void UpdateView()
	{
		CSSocialGuyInfo _GuyInfo = mDataHold as CSSocialGuyInfo;
		if(_GuyInfo == null)
		{
			return;
		}
		if(mLastData != null && mLastData == _GuyInfo)
		{
			return;
		}
		mLastData = _GuyInfo;
		btnSendInvite.SetInputDelegate(new EZInputDelegate(ClickSendInviteBtn));

		STName.Text = _GuyInfo.Name;
		if(_GuyInfo.IsInvited)
		{
			TrInvited.localScale = Vector3.one;
			btnSendInvite.transform.localScale = Vector3.zero;
		}
		else
		{
			TrInvited.localScale = Vector3.zero;
			btnSendInvite.transform.localScale = Vector3.one;
		}
	}
	
	void ClickSendInviteBtn(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
			{
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSendFriendInvite;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnSendFriendInvite;
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				PublicHolder.Instance.GlobalData.EnableServer(false);
			}
			else
			{
				OnSendFriendInvite(true);
			}
		}
	}
	private void OnSendFriendInvite(bool isSuccess)
	{
		print(" on send friend invite");
		// Returns before touching the wait circle or subscriptions when no contact is bound.
		if(this.CSSocialGuyInfo == null)
		{
			return;
		}
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSendFriendInvite;
		if(isSuccess)
		{
			print("success  on send friend invite");
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.NetworkCallback.Callback_IniviteFriendToOurGame_Event -= OnIniviteFriendToOurGame;
			PublicHolder.Instance.NetworkCallback.Callback_IniviteFriendToOurGame_Event += OnIniviteFriendToOurGame;
			// Sends the ID of the contact bound when the connection check completes.
			PublicHolder.Instance.GlobalData.client.IniviteFriendToOurGame(PublicHolder.Instance.GlobalData.myId,1,this.CSSocialGuyInfo.ID,true);
		}
		
	}	
	
	private void OnIniviteFriendToOurGame(bool isSuccess,DataFormat.Table tab)
	{
		print("OnIniviteFriendToOurGame  on send friend invite");
		if(this.CSSocialGuyInfo == null)
		{
			return;
		}
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.Callback_IniviteFriendToOurGame_Event -= OnIniviteFriendToOurGame;
		// In row 0, column 0 is the result code, columns 2 and 1 go to Bank.Reset, and columns 3
		// and 4 go to Energy.Reset.
		if(isSuccess && tab.Value!= null && tab.Value.Count > 0)
		{
			int result = 0;
			// A code that cannot be parsed is treated as 1.
			if(!Int32.TryParse(tab.Value[0][0],out result))
			{
				result = 1;
			}
			print(" res is " + result);
			// Code 0 grants the reward and sends the message, 1 and 2 mark the contact invited,
			// and 4 only shows a notice. Other codes do nothing.
			switch(result)
			{
			case 0:
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2],tab.Value[0][1],true);
				PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][3],tab.Value[0][4]);
				
				PublishChannelHandler.Singleton.EventOnCompleteSendInviteMessage -= OnYixinInviteOver;
				PublishChannelHandler.Singleton.EventOnCompleteSendInviteMessage += OnYixinInviteOver;
				PublishChannelHandler.Singleton.SendYixinInvite(this.CSSocialGuyInfo.ID , "来自忍者必须死2 的邀请" , "" , "忍者必须死2" , "");
				// Hides the button at once. OnYixinInviteOver shows it again if the message is not
				// confirmed.
				btnSendInvite.transform.localScale = Vector3.zero;
				TrInvited.localScale = Vector3.one;
				this.CSSocialGuyInfo.IsInvited = true;
				if(CSBtnManager.singleBtnManager.theAddFriend != null)
				{
					CSBtnManager.singleBtnManager.theAddFriend.GetComponent<CSAddFriend>().SLYixinInvite.MakeDirty();
					CSBtnManager.singleBtnManager.theAddFriend.GetComponent<CSAddFriend>().SLYixinInvite.ForceUpdate();
				}
				CSReceiveRewardDialog.Instance.ShowReceivedWord(" 成功邀请 [" + this.CSSocialGuyInfo.Name + "] ,获得500忍币 1个饭团",4.0f);
				break;
			case 1:
				CSReceiveRewardDialog.Instance.ShowReceivedWord(" 已经邀请过" + this.CSSocialGuyInfo.Name,2.0f);
				TrInvited.localScale = Vector3.one;
				this.CSSocialGuyInfo.IsInvited = true;
				if(CSBtnManager.singleBtnManager.theAddFriend != null)
				{
					CSBtnManager.singleBtnManager.theAddFriend.GetComponent<CSAddFriend>().SLYixinInvite.MakeDirty();
					CSBtnManager.singleBtnManager.theAddFriend.GetComponent<CSAddFriend>().SLYixinInvite.ForceUpdate();
				}
				break;
			case 2:
				CSReceiveRewardDialog.Instance.ShowReceivedWord(" 好友已经在系统中!",2.0f);
				TrInvited.localScale = Vector3.one;
				this.CSSocialGuyInfo.IsInvited = true;
				if(CSBtnManager.singleBtnManager.theAddFriend != null)
				{
					CSBtnManager.singleBtnManager.theAddFriend.GetComponent<CSAddFriend>().SLYixinInvite.MakeDirty();
					CSBtnManager.singleBtnManager.theAddFriend.GetComponent<CSAddFriend>().SLYixinInvite.ForceUpdate();
				}
				break;
			case 4:
				CSReceiveRewardDialog.Instance.ShowReceivedWord(" 邀请已满60次，继续邀请没有奖励！",4.0f);
				break;
			default:
				
				break;
			}
		}
		else
		{
			print("oops... invite friend failed!");
		}
	}
	private void OnYixinInviteOver(CSSocialGuyInfo sourceGuyInfo , int code , string descrp)
	{
		print(" on yixin invite over ~~~~~~");
		// The handler is removed on the first completion, whichever contact it was for. Only a
		// matching ID updates this row.
		PublishChannelHandler.Singleton.EventOnCompleteSendInviteMessage -= OnYixinInviteOver;
		if(sourceGuyInfo == null)
		{
			return;
		}
		
		print(" outside my id is " + sourceGuyInfo.ID + " base id is " + this.CSSocialGuyInfo.ID + " code is " + code + descrp);
		if(sourceGuyInfo.ID.Equals(this.CSSocialGuyInfo.ID))
		{
			// Code 1 counts as delivered. Any other code restores the send button.
			if(code == 1)
			{
				print(" on yixin invite over suppose to be ");
				TrInvited.localScale = Vector3.one;
				this.CSSocialGuyInfo.IsInvited = true;
				if(CSBtnManager.singleBtnManager.theAddFriend != null)
				{
					CSBtnManager.singleBtnManager.theAddFriend.GetComponent<CSAddFriend>().SLYixinInvite.MakeDirty();
					CSBtnManager.singleBtnManager.theAddFriend.GetComponent<CSAddFriend>().SLYixinInvite.ForceUpdate();
				}
			}
			else
			{				
				btnSendInvite.transform.localScale = Vector3.one;
			}
			print("OnYixinInviteOver " + code + "   " + descrp + "my id is " + sourceGuyInfo.ID);
		}		
	}
	public override void StartPopupping(float scaleupTime)
	{
		base.StartPopupping (scaleupTime);
	}
	public override void StartPopuppingBack(float scalebackTime)
	{
		base.StartPopuppingBack (scalebackTime);
	}

	private void updateBgPopupColor(float updateVale)
	{
	}
    /// <summary>
    /// Returns the bound record as a contact, or null when mDataHold is not a CSSocialGuyInfo.
    /// </summary>
    public CSSocialGuyInfo CSSocialGuyInfo
    {
        get
        {
            return mDataHold as CSSocialGuyInfo;
        }
    }
}
