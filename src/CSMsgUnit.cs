/*
 * Renders one message row in a scrolling list and forwards taps on it to the global message
 * controller. SetContent binds the row to a CSGlobalData.MsgUnit and picks the sender's head icon:
 * it is shown only on the Channel_Yixin channel when the sender is a known friend with an in-game
 * entry, otherwise it is hidden. If that friend's icon has not been fetched yet, the row
 * subscribes to the entry's OnIconRetrived event and starts a 64x64 fetch. UpdateView then chooses
 * which sub-panels are visible from the message type and fills the title and a shortened body
 * text. UnsubscribeIcon must run before each rebind, so a recycled row never receives an icon
 * meant for an earlier message.
 */
using UnityEngine;

public class CSMsgUnit : CCListItem{

	public SpriteText STName;
    public SpriteText STMsg;
	public Transform TrMsg, TrEnergy, TrGift;
    public UIButton BtnReadMsg;
    public Transform TrHeadLogo, TrSystemLogo;

    /// <summary>
    /// Channel id of the sender of the currently bound message.
    /// </summary>
    private string snID;
    /// <summary>
    /// Friend key that OnYixinIconRetrievedOver is currently subscribed under, kept apart from snID
    /// so the handler can always be removed from the same entry; null when no subscription is
    /// pending.
    /// </summary>
    private string iconSnID;
    /// <summary>
    /// Null when the bound content is not a MsgUnit; ClickReadMsgBtn checks for this before reading
    /// idx.
    /// </summary>
    public CSGlobalData.MsgUnit Msg
    {
        get { return this.mDataHold as CSGlobalData.MsgUnit; }
       
    }
	
    public override void RefeshItemContent()
    {
        UpdateView();
    }
    public override void SetContent(object content, int dataIdx)
    {
        base.SetContent(content, dataIdx);
        // The row may be reused for another message while a fetch for its previous sender is still
        // pending, so that handler is dropped before any new lookup.
        UnsubscribeIcon();
        CSGlobalData.MsgUnit temp = this.mDataHold as CSGlobalData.MsgUnit;
        if (temp == null)
            return;
        if (PublishChannelHandler.Singleton != null && PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin)
        {
            // The sender is matched by SenderId against the full friend list, and the friend's
            // SnID is the key into InGameFriends.
            CSGlobalData.FriendProperty fri = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Find(someone => someone.id == temp.SenderId);
            if (fri != null)
            {
                this.snID = fri.SnID;
                if (PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey(this.snID))
                {
                    // The icon was already fetched, but ProfileTex can still be null, and in that
                    // case the logo is hidden instead of showing a stale texture.
                    if (PublishChannelHandler.Singleton.InGameFriends[this.snID].IsGetIcon)
                    {
                        if (PublishChannelHandler.Singleton.InGameFriends[this.snID].ProfileTex != null)
                        {
                            TrHeadLogo.renderer.enabled = true;
                            TrHeadLogo.renderer.material.mainTexture = PublishChannelHandler.Singleton.InGameFriends[this.snID].ProfileTex;
                        }
                        else
                            TrHeadLogo.renderer.enabled = false;

                    }
                    else
                    {
                        // The key is recorded before subscribing so that UnsubscribeIcon can later
                        // remove the handler from this exact entry.
                        this.iconSnID = this.snID;
                        PublishChannelHandler.Singleton.InGameFriends[this.snID].OnIconRetrived += OnYixinIconRetrievedOver;
                        PublishChannelHandler.Singleton.StartRetriveGuyProfileIcon(PublishChannelHandler.Singleton.InGameFriends[this.snID], 64, 64);
                    }
                }
                else
                {
                    TrHeadLogo.renderer.enabled = false;
                }

            }
            else
            {
                TrHeadLogo.renderer.enabled = false;
            }
        
        }
        else
        {
            TrHeadLogo.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Event handler for an icon fetch started in SetContent. A null icon hides the logo. After
    /// applying the icon the row unsubscribes itself, but it returns first if no message is bound
    /// any more, leaving iconSnID set until the next SetContent.
    /// </summary>
    private void OnYixinIconRetrievedOver(Texture2D icon)
    {
        if (icon != null)
        {
            TrHeadLogo.renderer.enabled = true;
            TrHeadLogo.renderer.material.mainTexture = icon;
        }
        else
            TrHeadLogo.renderer.enabled = false;

        CSGlobalData.MsgUnit temp = this.mDataHold as CSGlobalData.MsgUnit;
        if (temp == null)
            return;
        // Unsubscribe uses the id stored when subscribing in SetContent.
        UnsubscribeIcon();

    }

    private void UnsubscribeIcon()
    {
        if (this.iconSnID != null && PublishChannelHandler.Singleton != null && PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey(this.iconSnID))
            PublishChannelHandler.Singleton.InGameFriends[this.iconSnID].OnIconRetrived -= this.OnYixinIconRetrievedOver;
        this.iconSnID = null;
    }
    /// <summary>
    /// Visibility is switched through localScale (one or zero), separately from the renderer
    /// toggling in SetContent, so a head logo enabled there still stays hidden for message types
    /// that zero its scale.
    /// </summary>
    public void UpdateView()
    {
        CSGlobalData.MsgUnit temp = this.mDataHold as CSGlobalData.MsgUnit;
        if (temp == null)
        {
            return;
        }
        print("~~~~~~~~~~~~~~~~~~~~~~~~~"+temp.MsgType);
		this.BtnReadMsg.SetInputDelegate(this.ClickReadMsgBtn);
		// Energy messages show the energy panel with the sender's head logo; the three bonus types
		// show the gift panel with the system logo; every other type shows the text panel with the
		// system logo.
		if(temp.MsgType == MsgType.Energy)
		{
			TrEnergy.localScale = Vector3.one;
			TrMsg.localScale = Vector3.zero;
			TrGift.localScale = Vector3.zero;
            TrHeadLogo.localScale = Vector3.one;
            TrSystemLogo.localScale = Vector3.zero;
		}
		else if(temp.MsgType == MsgType.AddFriendBonus || temp.MsgType == MsgType.TitleBonus || temp.MsgType == MsgType.ContinueBonus)
		{
			TrEnergy.localScale = Vector3.zero;
			TrMsg.localScale = Vector3.zero;
			TrGift.localScale = Vector3.one;
            TrHeadLogo.localScale = Vector3.zero;
            TrSystemLogo.localScale = Vector3.one;
		}
		else
		{
			TrEnergy.localScale = Vector3.zero;
			TrMsg.localScale = Vector3.one;
			TrGift.localScale = Vector3.zero;
            TrHeadLogo.localScale = Vector3.zero;
            TrSystemLogo.localScale = Vector3.one;
		}
        
		// Bodies longer than 28 characters are cut to their first 27 characters plus a trailing
		// dot; a 30-character body becomes 28 characters, while one of exactly 28 is shown whole.
		if(temp.MsgContent.Length > 28)
        {
            this.STMsg.Text = temp.MsgContent.Substring(0, Mathf.Min(27, temp.MsgContent.Length)) + ".";
        }
        else
        {
            this.STMsg.Text = temp.MsgContent;
        }
        this.STName.Text = temp.Title;

    }

    
	/// <summary>
	/// Only a TAP event counts, and it forwards the bound message's idx to MsgControl.ClickReadMsg.
	/// </summary>
	private void ClickReadMsgBtn( ref POINTER_INFO ptr )
	{
        if ( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && this.Msg!=null)
		{
            if (PublicHolder.Instance.GlobalData.MsgControl != null)
            {
                print(" in click read message index is " + this.Msg.idx + this.Msg.GiftCode);
                PublicHolder.Instance.GlobalData.MsgControl.ClickReadMsg(this.Msg.idx);
            }
            else
                print("msg control pointer is null!!!");
		}
	}
}
