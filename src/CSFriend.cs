/*
 * Draws one row of the friend ranking list and handles its two buttons. SetContent binds a
 * CSGlobalData.FriendProperty and, on the Channel_Yixin channel, either shows a cached head
 * texture or starts an icon download that reports back through OnYixinIconRetrievedOver.
 * RefeshItemContent redraws the row through UpdateView, and every 30th frame Update re-checks the
 * energy-send state against server time. The player's own row is found by comparing the id with
 * GlobalData.myId, and is drawn from global player data instead of the friend record.
 */
using UnityEngine;
using System;
public class CSFriend : CCListItem {

	public SpriteText STName;
	public SpriteText STRank;
	public PackedSprite PSHead;
	public UIButton btnFriend;
	public UIButton btnSend;
	public Transform TrMeHint;
	public Transform TrYourTitle;
    public TitleName title;
	public SpriteText STTimeLeft;
	/// <summary>
	/// Indicators picked by ShowSendState. In UpdateSendState, 0 means energy can be sent, 1 means
	/// waiting with a countdown, 2 means the friend rejects energy, and 3 and 4 mean the player's
	/// own row is accepting or rejecting.
	/// </summary>
	public Transform[] TrSendState;
	public PackedSprite PSGoodRank;
	public CCNumericSprite STScore;
	
	public Transform TrYixinHead;

	public Transform TrCoolDown;
    public SpriteText STNinjaLv;
	/// <summary>
	/// Holds the last record UpdateView drew. Binding the same reference again skips the whole
	/// redraw.
	/// </summary>
	protected CSGlobalData.FriendProperty mLastData = null;
	/// <summary>
	/// Holds the friend whose icon event this row is subscribed to. It is null when no request is
	/// pending.
	/// </summary>
	private CSGlobalData.FriendProperty mIconRequestData = null;
	public override void SetContent(object content, int dataIdx)
	{
		base.SetContent(content,dataIdx);
		CSGlobalData.FriendProperty fp = mDataHold as CSGlobalData.FriendProperty;
		if(fp == null)
		{
			return;
		}
		
		// The player's own row gets its head texture in UpdateView, from PlayerInfo.
		if(fp.id == PublicHolder.Instance.GlobalData.myId)
		{
			return;
		}
		
		if(PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin)
		{
			// Only SnType 1 or 2 entries are looked up in InGameFriends by SnID. Any other type
			// hides the head picture.
			if( fp.SnType == 1|| fp.SnType == 2 )
			{
				if(PublishChannelHandler.Singleton != null && PublishChannelHandler.Singleton.InGameFriends != null)
				{
					if(PublishChannelHandler.Singleton.InGameFriends.ContainsKey(fp.SnID))
					{
						// IsGetIcon means a download already finished. If ProfileTex is still null
						// after that, no second request is made.
						if(PublishChannelHandler.Singleton.InGameFriends[fp.SnID].IsGetIcon)
						{
							if(PublishChannelHandler.Singleton.InGameFriends[fp.SnID].ProfileTex != null)
							{
								TrYixinHead.renderer.enabled = true;
								TrYixinHead.renderer.material.mainTexture = PublishChannelHandler.Singleton.InGameFriends[fp.SnID].ProfileTex;
							}
							else
							{
								TrYixinHead.renderer.enabled = false;
							}
						}
						else
						{
							TrYixinHead.renderer.enabled = false;
							// The handler is removed again in OnYixinIconRetrievedOver; the callback
							// resolves SnID from the friend recorded here, not from the current data.
							ReleaseIconRequest();
							mIconRequestData = fp;
							PublishChannelHandler.Singleton.InGameFriends[fp.SnID].OnIconRetrived += OnYixinIconRetrievedOver;
							PublishChannelHandler.Singleton.StartRetriveGuyProfileIcon(PublishChannelHandler.Singleton.InGameFriends[fp.SnID] , 64 , 64);
						}
					}
					else
					{
						TrYixinHead.renderer.enabled = false;
					}
				}
				else
				{
					TrYixinHead.renderer.enabled = false;
				}
			}
			else
			{
				TrYixinHead.renderer.enabled = false;
			}
			
			
		}
		else
		{
			TrYixinHead.renderer.enabled = false;
		}
	}

	/// <summary>
	/// Reads the friend from mIconRequestData rather than mDataHold. A result that arrives after
	/// the row was rebound still marks the requested entry as fetched, but it paints the head only
	/// if that friend is still shown.
	/// </summary>
	private void OnYixinIconRetrievedOver(Texture2D icon)
	{
		CSGlobalData.FriendProperty fp = mIconRequestData;
		if(fp == null)
		{
			return;
		}
		if(mDataHold == fp)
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
		}
		
		if(PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey(fp.SnID))
		{
			// Set even when the icon came back null, so later SetContent calls stop requesting it.
			PublishChannelHandler.Singleton.InGameFriends[fp.SnID].IsGetIcon = true;
		}
		ReleaseIconRequest();
	}

	/// <summary>
	/// Unsubscribes from the pending friend's event and clears the record. SetContent calls this
	/// before every new subscription, so a row listens to at most one friend.
	/// </summary>
	private void ReleaseIconRequest()
	{
		if(mIconRequestData != null && PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey(mIconRequestData.SnID))
		{
			PublishChannelHandler.Singleton.InGameFriends[mIconRequestData.SnID].OnIconRetrived -= OnYixinIconRetrievedOver;
		}
		mIconRequestData = null;
	}
	public override void RefeshItemContent()
	{
		UpdateView();
	}
	void Update()
	{
		// Uses the global frame count, so all rows refresh on the same frame, about once every 30
		// frames.
		if(Time.frameCount % 30 == 0)
		{
			UpdateSendState();
		}
	}
	void UpdateSendState()
	{
		if(FriendProperty != null)
		{
			if(FriendProperty.id == PublicHolder.Instance.GlobalData.myId)
			{
				if(!PublicHolder.Instance.GlobalData.isRejectReceiveEnergy)
				{
					ShowSendState(3);
				}
				else
				{
					ShowSendState(4);
				}
			}
			else
			{
				if(FriendProperty.IsRejectReceiveEnergy)
				{
					STTimeLeft.Text = string.Empty;
					ShowSendState(2);
				}
				else
				{
					// Example: nextGiveEnergy 10:05:30 against a server time of 10:02:00 leaves 3
					// min 30 s, which shows as 03:30. With 1 h 2 min 5 s left it shows 01:02:05.
					TimeSpan timespan = FriendProperty.nextGiveEnergy - PublicHolder.Instance.GlobalData.ServerTime;
					if(timespan.Ticks > 0)
					{
						ShowSendState(1);
						if(timespan.Hours > 0)
						{
							STTimeLeft.Text = timespan.Hours.ToString().PadLeft(2 , '0') + ":" + timespan.Minutes.ToString().PadLeft(2 , '0') + ":" + timespan.Seconds.ToString().PadLeft(2 , '0');
						}
						else
						{
							STTimeLeft.Text = timespan.Minutes.ToString().PadLeft(2 , '0') + ":" + timespan.Seconds.ToString().PadLeft(2 , '0');
						}
					}
					else
					{
						ShowSendState(0);
						STTimeLeft.Text = string.Empty;
					}	
				}
			}
			
		}
	}
	public void UpdateView()
	{
		CSGlobalData.FriendProperty fp = mDataHold as CSGlobalData.FriendProperty;
		if(fp == null)
		{
			return;
		}
		if(mLastData != null && mLastData == fp)
		{
			return;
		}
		if(fp.isCanBeUseForContinue || fp.id == PublicHolder.Instance.GlobalData.myId)
		{
			TrCoolDown.localScale = Vector3.zero;
		}
		else
		{
			TrCoolDown.localScale = Vector3.one;
		}
		mLastData = fp;
		
		UpdateSendState();
		
		// Both handlers read FriendProperty when tapped, so they act on whatever record is bound
		// at that moment.
		btnFriend.SetInputDelegate(ClickFriendBtn); 
		btnSend.SetInputDelegate(ClickSendEnergyBtn);

		if(fp.id == PublicHolder.Instance.GlobalData.myId)
		{
			if(PublicHolder.Instance.GlobalData.mySnType == 1 || PublicHolder.Instance.GlobalData.mySnType == 2)
			{

				if(PublishChannelHandler.Singleton.PlayerInfo != null)
				{
					if(PublishChannelHandler.Singleton.PlayerInfo.ProfileTex != null)
					{
						TrYixinHead.renderer.enabled = true;
						TrYixinHead.renderer.material.mainTexture = PublishChannelHandler.Singleton.PlayerInfo.ProfileTex;
					}
					else
					{
						TrYixinHead.renderer.enabled = false;
					}
				}
				else
				{
					TrYixinHead.renderer.enabled = false;
				}
			}
			else
			{
				TrYixinHead.renderer.enabled = false;
			}
			TrYourTitle.GetComponent<CSTitleControl>().ShowTitle(PublicHolder.Instance.GlobalData.Title.Title, false, null);
			TrMeHint.localScale = Vector3.one;
			STRank.FontColor = Color.white;
			STRank.FontSize = 25;
			STScore.Text = PublicHolder.Instance.GlobalData.myBestScore.ToString();
			STTimeLeft.Text = string.Empty;
            STNinjaLv.Text = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString();
		}
		else
		{
			TrYourTitle.GetComponent<CSTitleControl>().ShowTitle(fp.title, false, null);

			TrMeHint.localScale = Vector3.zero;
			STRank.FontColor = Color.black;
			STRank.FontSize = 20;
			STScore.Text = fp.thisWeekHighScore.ToString();
            STNinjaLv.Text = fp.NinjaLevel.ToString();
		}
		// Idx is zero-based. Ranks 1 to 3 show medal frame rank-1 with empty text; for example Idx
		// 3 shows the text "4".
		int rank = fp.Idx + 1;
		if(rank <= 3)
		{
			PSGoodRank.transform.localScale = Vector3.one;
			PSGoodRank.DoAnim(rank - 1);
			STRank.Text = string.Empty;
		}
		else
		{
			PSGoodRank.transform.localScale = Vector3.zero;
			STRank.Text = rank.ToString();
		}
		// Names longer than 8 characters are cut to their first 8 characters followed by "...".
		if(fp.nickname.Length <= 8)
		{
			STName.Text = fp.nickname;
		}
		else
		{
			STName.Text = fp.nickname.Substring(0,8) + "...";
		}
        
		PSHead.DoAnim((int)fp.ninja);
	}
	
	void ClickFriendBtn(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			CSNinja.singleNinja.ClickFriendBtn(FriendProperty.Idx , false);
		}
	}
	/// <summary>
	/// On the own row, a tap either switches back to accepting energy or opens ObjAcceptEnergy. On
	/// a friend row, energy is sent only when the friend does not reject it and the countdown has
	/// run out. MakeDirty runs only on paths that do not return early.
	/// </summary>
	void ClickSendEnergyBtn(ref POINTER_INFO ptr)
	{ 
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && FriendProperty != null)
		{
			if(FriendProperty.id == PublicHolder.Instance.GlobalData.myId)
			{
				if(PublicHolder.Instance.GlobalData.isRejectReceiveEnergy)
				{
					ShowSendState(3);
					PublicHolder.Instance.GlobalData.client.SetRejectEnergyStatus(PublicHolder.Instance.GlobalData.myId,0,false);
					PublicHolder.Instance.GlobalData.isRejectReceiveEnergy = false;
				}
				else
				{
    					GameObject.Instantiate(CSNinja.singleNinja.ObjAcceptEnergy);
				}
			}
			else
			{
				if(FriendProperty.IsRejectReceiveEnergy)
				{
					return;
				}
				TimeSpan timespan = FriendProperty.nextGiveEnergy - PublicHolder.Instance.GlobalData.ServerTime;
				if(timespan.Ticks > 0)
				{
					return;
				}
                		// Shows the waiting state at once, before the send result arrives.
                		ShowSendState(1);
				CSNinja.singleNinja.ClickSendEnergy(FriendProperty.Idx);
			}
            		this.mParentList.MakeDirty();
		}
	}
	
	void ClickAddFriendBtn(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			CSBtnManager.singleBtnManager.ClickAddFriendWithID();
		}
	}
	/// <summary>
	/// Scales the child at _idx to one and every other child to zero. An index outside the array
	/// hides them all.
	/// </summary>
	void ShowSendState(int _idx)
	{
		for(int i = 0; i < TrSendState.Length; i++)
		{
			TrSendState[i].localScale = Vector3.one * ((_idx == i) ? 1 : 0);
		}
	}
	public CSGlobalData.FriendProperty FriendProperty
	{
		get
		{
			return mDataHold as CSGlobalData.FriendProperty;
		}
	}
}
