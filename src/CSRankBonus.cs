/*
 * Runs the daily-competition reward panel. It attaches to the main camera and may first show the
 * previous round's leaderboard; on confirmation it asks the server for the competition reward,
 * then shows rank, title, fame, coin and medal. ShowRankBonus is the entry point: it either
 * borrows CSNinja's shared rank list by reparenting TrRank under this panel, or goes straight to
 * ShowRewardBoard. ClickConfirmScore checks the connection, OnClickAcceptRankBonus sends the
 * request, and OnGetCompetitionReward parses the reply into the private reward fields, hands
 * TrRank back and shows the board. ClickAcceptRankBonus then applies the stored reply to title,
 * fame and bank and destroys the panel.
 */
using UnityEngine;
using DataFormat;

public class CSRankBonus : MonoBehaviour
{
	/// <summary>
	/// Local offset under the main camera, applied in Start.
	/// </summary>
	public Vector3 vPosOnCamera;
	
	public Transform TrPreRank;
	public Transform TrReward;
	public CCNumericSprite CCRank;
	public PackedSprite PsRankName;
	public SpriteText STName;
	public Transform TrFame, TrCoin, TrMedal;
	public SpriteText STFameAdd, STCoinAdd;

	/// <summary>
	/// Rank is stored XORed with GlobalData.myintSecretor; read and write it only through iRank.
	/// </summary>
	int mRank;
	/// <summary>
	/// Reward values parsed from the server reply in OnGetCompetitionReward and shown by
	/// ShowRewardBoard; iTitle is the frame index for PsRankName.
	/// </summary>
	private int iFame, iCoin, iMedal, iTitle;
	
	public Transform TrBtnAccept;
	
	public Transform TrHeadLogo;
	
	public Transform TrBtnShare;
	
	public CSReuseablePicture[] PSPoolLogo;
	
	public CSReuseablePicture PSMedal;
	
	public PackedSprite[] PSPoolName;
	
	/// <summary>
	/// Both accessors apply the same XOR, so a set followed by a get returns the original value as
	/// long as myintSecretor does not change in between.
	/// </summary>
	public int iRank
	{
		get
		{
			return mRank ^ PublicHolder.Instance.GlobalData.myintSecretor;
		}
		set
		{
			mRank = value ^ PublicHolder.Instance.GlobalData.myintSecretor;
		}
	}
	
	/// <summary>
	/// Last successful reward reply. ClickAcceptRankBonus reads row 0 columns 1, 2, 5 and 6 from it
	/// and skips those updates while it is null.
	/// </summary>
	DataFormat.Table preTab;
	
	// Use this for initialization
	void Start ()
	{
		// Parenting to the main camera keeps the panel fixed on screen at vPosOnCamera.
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;
		
		// The share button is shown only when GlobalData.isShowGiftBox is set.
		TrBtnShare.gameObject.SetActive(PublicHolder.Instance.GlobalData.isShowGiftBox);
		
		// Every pool logo and pool name sprite shows the frame that matches the last pool type.
		for(int i = 0 ; i < PSPoolLogo.Length ; i++)
		{
			PSPoolLogo[i].DoAnim((int)PublicHolder.Instance.GlobalData.lastPoolType);
		}
		
		for(int i = 0 ; i < PSPoolName.Length ; i++)
		{
			PSPoolName[i].DoAnim((int)PublicHolder.Instance.GlobalData.lastPoolType);
		}
	}
	
	/// <summary>
	/// Handles a late profile icon: shows it on TrHeadLogo, or hides the head when the icon is
	/// null, then unsubscribes itself so it runs only once.
	/// </summary>
	void OnYixinIconRetrievedOver(Texture2D icon)
	{
		if(icon != null)
		{
			TrHeadLogo.renderer.enabled = true;
			
			TrHeadLogo.renderer.material.mainTexture = icon;
		}
		else
		{
			TrHeadLogo.renderer.enabled = false;
		}
		
		PublishChannelHandler.Singleton.PlayerInfo.OnIconRetrived -= OnYixinIconRetrievedOver;
	}
	
	public void ShowRankBonus(int _Rank, bool isShowPreRank)
	{
		// Both pending-reward flags are cleared as soon as the panel is shown.
		PublicHolder.Instance.GlobalData.isShowRankRewardWithBoard = false;
		
		PublicHolder.Instance.GlobalData.isShowRankRewardWithoutBoard = false;
		
		// If the icon is already fetched, the cached profile texture is used. If player info is
		// loaded but the icon is not, the head stays hidden until OnIconRetrived fires. With no
		// player info, the head stays hidden.
		if(PublishChannelHandler.Singleton.PlayerInfo.Retrived)
		{
			if(PublishChannelHandler.Singleton.PlayerInfo.IsGetIcon)
			{
				if(PublishChannelHandler.Singleton.PlayerInfo.ProfileTex != null)
				{
					TrHeadLogo.renderer.enabled = true;
					
					TrHeadLogo.renderer.material.mainTexture = PublishChannelHandler.Singleton.PlayerInfo.ProfileTex;
				}
				else
				{
					TrHeadLogo.renderer.enabled = false;
				}
			}
			else
			{
				TrHeadLogo.renderer.enabled = false;
				
				PublishChannelHandler.Singleton.PlayerInfo.OnIconRetrived += OnYixinIconRetrievedOver;
			}
		}
		else
		{
			TrHeadLogo.renderer.enabled = false;
		}
		
		// The leaderboard step needs both the caller's request and at least one competition entry;
		// otherwise the reward board shows at once.
		if(isShowPreRank
			&& PublicHolder.Instance.GlobalData.AllCompetitionsRewards.ListAllCompetition.Count > 0)
		{
			#region 如果显示排行榜
			
			// Marks the reward as not yet shown; OnGetCompetitionReward clears it again.
			PublicHolder.Instance.GlobalData.isHideRankReward = true;
			
			TrPreRank.localScale = Vector3.one;
			
			TrReward.localScale = Vector3.zero;
			
			CSNinja.singleNinja.SLFriendsList.gameObject.SetActive(false);
			
			CSNinja.singleNinja.SLRankList.gameObject.SetActive(true);
			
			// Borrows CSNinja's rank panel by reparenting it under this panel; AfterConfirmScore
			// gives it back to TrRankParent.
			CSNinja.singleNinja.TrRank.parent = transform;
			
			CSNinja.singleNinja.STRankTitleDes.Text = "上一轮每日竞赛";
			
			CSNinja.singleNinja.TrRank.localPosition = new Vector3(0.0f, 60.0f, 0.0f);
			
			// The list is marked dirty and force-updated before ScrollTo, so it is rebuilt from
			// the new data source before scrolling to the caller's rank.
			CSNinja.singleNinja.SLRankList.SetDataSource(PublicHolder.Instance.GlobalData.AllCompetitionsRewards.ListAllCompetition);
			
			CSNinja.singleNinja.SLRankList.MakeDirty();
			
			CSNinja.singleNinja.SLRankList.ForceUpdate();
			
			CSNinja.singleNinja.SLRankList.ScrollTo(_Rank, false);
			
			CSNinja.singleNinja.TrRankNextBonus.localScale = Vector3.zero;
			
			// After 0.1 s the list is rebuilt again and scrolled to GlobalData.iCurRank rather
			// than to _Rank.
			Invoke("AdjustToShowRankCompetition", 0.1f);
			
			#endregion
		}
		else
		{
			#region 如果不显示排行榜
			
			ShowRewardBoard();
			
			#endregion
		}
	}
	
	void AdjustToShowRankCompetition()
	{
		CSNinja.singleNinja.SLRankList.MakeDirty();
		
		CSNinja.singleNinja.SLRankList.ForceUpdate();
		
		CSNinja.singleNinja.SLRankList.ScrollTo(PublicHolder.Instance.GlobalData.iCurRank, false);
	}
	
	/// <summary>
	/// Builds the board from the private fields, so iRank, iFame, iCoin, iMedal and iTitle must be
	/// filled before this runs.
	/// </summary>
	void ShowRewardBoard()
	{
		CSAudioControl.singleAudio.PlayAu_Applause();
		
		TrReward.localScale = Vector3.one;
		
		TrPreRank.localScale = Vector3.zero;
		
		CCRank.Text = iRank.ToString();
		
		STName.Text = PublicHolder.Instance.GlobalData.myNickName;
		
		// With no coin reward, the coin row is hidden and the fame row moves to x = -10.
		if(iCoin <= 0)
		{
			TrCoin.localScale = Vector3.zero;
			
			TrFame.localPosition = new Vector3(-10.0f, TrFame.localPosition.y, TrFame.localPosition.z);
			
			STFameAdd.Text = "+" + iFame.ToString();
		}
		else
		{
			STFameAdd.Text = "+" + iFame.ToString();
			
			STCoinAdd.Text = "+" + iCoin.ToString();
		}
		
		// The medal shows only for values 1 through PoolKind, using frame iMedal - 1, so medal 2
		// shows frame 1. Out-of-range values leave TrMedal as it was.
		if(iMedal >= 1 && iMedal <= PublicHolder.Instance.GlobalData.PoolKind)
		{
			TrMedal.gameObject.SetActive(true);
			
			PSMedal.DoAnim(iMedal - 1);
		}
		
		PsRankName.DoAnim(iTitle);
		
		// Running tweens are stopped first so repeated calls do not stack. The accept button
		// springs in 0.5 s after the share button.
		iTween.Stop(TrBtnShare.gameObject);
		
		iTween.Stop(TrBtnAccept.gameObject);
		
		iTween.ScaleTo(TrBtnShare.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.spring));
		
		iTween.ScaleTo(TrBtnAccept.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", 0.5f, "easetype", iTween.EaseType.spring));
	}
	
	/// <summary>
	/// Does nothing while buttons are locked; otherwise it locks them for 5 s. A failed heartbeat
	/// makes it wait for a connection-state event after calling EnableServer(false); a good
	/// heartbeat goes straight to the request.
	/// </summary>
	void ClickConfirmScore()
	{
		if(CSBtnManager.singleBtnManager.isBtnNotWork)
		{
			return;
		}
			
		CSBtnManager.singleBtnManager .DisableBtn (5f );
		
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat ())
		{
			// Removing the handler before adding it keeps repeated clicks from subscribing it
			// twice.
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAcceptRankBonus;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickAcceptRankBonus;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;

			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else
		{
			OnClickAcceptRankBonus(true);
		}
	}
	
	/// <summary>
	/// Called by the connection event or directly. On success it subscribes for the reward reply
	/// and sends GetCompetitionReward for myId; on failure it only hides the wait circle.
	/// </summary>
	void OnClickAcceptRankBonus(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAcceptRankBonus;
		
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionReward_Event -= OnGetCompetitionReward;
			PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionReward_Event += OnGetCompetitionReward;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			PublicHolder.Instance.GlobalData.client.GetCompetitionReward(PublicHolder.Instance.GlobalData.myId, true);
		}
	}
	
	void OnGetCompetitionReward(bool isSuccess, DataFormat.Table tab)
	{
		// On any reply, buttons are unlocked and state flags reset before the result is checked.
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionReward_Event -= OnGetCompetitionReward;
		
		CSNinja.singleNinja.isShowNewRank = true;
		
		PublicHolder.Instance.GlobalData.isHideRankReward = false;
		
		CSNinja.singleNinja.isBonus = false;
		
		// Row 0 columns are: 0 result code, 3 fame, 4 coin, 7 medal, 9 rank, 10 weekly new-rank
		// flag. Only result 0 updates the panel; an unparsable code becomes -1 and the panel stays
		// as it was.
		if(isSuccess && tab != null && tab.Value.Count > 0)
		{
			print(" on get competition reward" + tab.ToString());
			
			int result = 0;
			
			if(!int.TryParse(tab.Value[0][0], out result))
			{
				result = -1;
			}
			
			if(result == 0)
			{
				preTab = tab;
				
				int rank = 0;
				
				// An unparsable rank falls back to 1.
				if(!int.TryParse(tab.Value[0][9], out rank))
				{
					rank = 1;
				}
				
				iRank = rank;
				
				// Title frame by rank is 1 → 0, 2 → 1, 3 → 2, 4 to 10 → 3 and above 10 → 4; for
				// example, rank 7 gives 3.
				if(rank == 1)
				{
					iTitle = 0;
				}
				else if(rank == 2)
				{
					iTitle = 1;
				}
				else if(rank == 3)
				{
					iTitle = 2;
				}
				else if(rank <= 5)
				{
					iTitle = 3;
				}
				else if(rank <= 10)
				{
					iTitle = 3;
				}
				else
				{
					iTitle = 4;
				}
				
				if(!int.TryParse(tab.Value[0][3], out iFame))
				{
					iFame = 0;
				}
				
				if(!int.TryParse(tab.Value[0][4], out iCoin))
				{
					iCoin = 0;
				}
				
				if(!int.TryParse(tab.Value[0][7], out iMedal))
				{
					iMedal = 0;
				}
				
				// The weekly flag is true only when column 10, trimmed, is exactly 1.
				CSNinja.singleNinja.isWeekNewRank = tab.Value[0][10].Trim().Equals("1");
				
				AfterConfirmScore();
			}
		}
	}
	
	/// <summary>
	/// Returns TrRank to CSNinja's own parent and position, restores the title text and the
	/// next-bonus marker, hides the list and shows the reward board.
	/// </summary>
	void AfterConfirmScore()
	{
		CSNinja.singleNinja.STRankTitleDes.Text = "每日竞赛";
		
		CSNinja.singleNinja.TrRank.parent = CSNinja.singleNinja.TrRankParent;
		
		CSNinja.singleNinja.TrRank.localPosition = new Vector3(8.0f, 75.0f, -2.0f);
		
		CSNinja.singleNinja.TrRankNextBonus.localScale = Vector3.one;
		
		TrPreRank.localScale = Vector3.zero;
		
		CSNinja.singleNinja.SLRankList.gameObject.SetActive(false);
		
		ShowRewardBoard();
	}
	
	/// <summary>
	/// If the stored reply changes title and fame, the level-up flow starts; otherwise a loading
	/// pop-up opens, in the new or old style depending on IsNewSystemLoading. The bank is then
	/// reset from columns 5 and 6, and the panel is destroyed.
	/// </summary>
	void ClickAcceptRankBonus()
	{
		if(preTab != null && PublicHolder.Instance.GlobalData.Title.ResetTitleAndFame(preTab.Value[0][1], preTab.Value[0][2]))
		{
			CSNinja.singleNinja.InitLevelUp();
			PublicHolder.Instance.GlobalData.isLoadingTitleUp = true;
			
			PublicHolder.Instance.GlobalData.isLevelUpRequireRankUpdate = true;
		}
		else
		{
			if(PublicHolder.Instance.GlobalData.IsNewSystemLoading)
			{
				CSNinja.singleNinja.NewLoadingPopUp();
			}
			else
			{
				CSNinja.singleNinja.ShowLoadingPopUp();
			}
		}
		
		if(preTab != null)
		{
			PublicHolder.Instance.GlobalData.Bank.Reset(preTab.Value[0][5], preTab.Value[0][6], true);
		}
		
		CSNinja.singleNinja.theBlack.gameObject.SetActive(false);
		
		Object.Destroy(gameObject);
	}
	
	/// <summary>
	/// Hides both buttons, opens the share overlay with this panel as its TrParent and moves the
	/// reward block aside; OnCloseShareBtn springs the buttons back and restores the reward
	/// position.
	/// </summary>
	void ClickShareBtn()
	{
		PublicHolder.Instance.GlobalData.theYixinShareType = YixinShareWordType.AcceptRankBonus;
		
		CSAudioControl.singleAudio.PlayAu_Shutter();
		
		iTween.Stop(TrBtnShare.gameObject);
		
		iTween.Stop(TrBtnAccept.gameObject);
		
		TrBtnShare.localScale = Vector3.zero;
		
		TrBtnAccept.localScale = Vector3.zero;
		
		GameObject ShareForYixin = (GameObject)Instantiate(CSNinja.singleNinja.ObjShareForFriend);
		
		ShareForYixin.GetComponent<CSShareLogic>().TrParent = transform;
		
		TrReward.localPosition = new Vector3(-35.0f, 75.0f, 3.0f);
	}
	
	void OnCloseShareBtn()
	{
		iTween.Stop(TrBtnShare.gameObject);
		
		iTween.Stop(TrBtnAccept.gameObject);
		
		iTween.ScaleTo(TrBtnShare.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.spring));
	
		iTween.ScaleTo(TrBtnAccept.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", 0.5f, "easetype", iTween.EaseType.spring));
		
		TrReward.localPosition = new Vector3(0.0f, 45.0f, 3.0f);
	}
	
	/// <summary>
	/// Drops both network handlers and the icon handler so a late reply cannot reach a destroyed panel.
	/// </summary>
	void OnDestroy()
	{
		PublicHolder.Instance .NetworkCallback .NetStatusChangedEvent -= OnClickAcceptRankBonus;
		PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionReward_Event -= OnGetCompetitionReward;
		PublishChannelHandler.Singleton.PlayerInfo.OnIconRetrived -= OnYixinIconRetrievedOver;
	}
}
