/*
 * Builds the title screen from the global title data: Start attaches it to the main camera and
 * shows name, level, bonus percentages and a fame bar, then ShowTitle lays out the current and
 * next titles and, when a title exam exists, stores the matching tutorial entry in
 * CSNinja.singleNinja.SelectedTP and shows a priced or unpriced exam panel. The exam click checks
 * coins or jades, waits for the network if the heartbeat fails, and sends TakeTitleExam;
 * OnTakeTitleExam reads the reply code and either starts the exam in tutorial mode or reports the
 * failure. titleIndex and isPlayAudio carry state from the click to the reply.
 */
using UnityEngine;

public class CSNinjaTitle : MonoBehaviour {

	public Vector3 vPosOnCamera;
	
	public GameObject[] ObjTitleAbility;
	private byte titleIndex;
	
	public CCNumericSprite STLevel;

	//忍力加成
	public SpriteText STScoreAdd;
	//忍币加成
	public SpriteText STCoinAdd;

	public Transform TrProgress;
	public SpriteText STProgress;
	public float fStartX;
	
	public float fDis;
	public float fixedProgress;
	
	
	public Transform TrCurrentTitle;
	public Transform TrCurrentTitleHintContainer;
	
	//下面一排
	public Transform TrBottem;

	public SpriteText STNextTitleDes;
	
	public Transform TrNextTitle;

	public Transform TrBtnExam;

	public Transform TrMoney;
	public Transform TrNoMoney;
	
	public PackedSprite PSMoneyLogo;
	public CCNumericSprite STExamCost;
	public SpriteText STExamName_Cost;
	
	public SpriteText STExamName;

	public CCTipsHint STExamHint;
	bool isPlayAudio;

	
	
	public SpriteText STNextUnlockDes;

	public GameObject ObjYiLeiJian;
	public GameObject ObjFanZunJian;

	public SpriteText STName;
	public Transform TrClickMore;

	public Transform TrHeadLogo;

	public GameObject ObjNextTitle;
	
	// Use this for initialization
	void Start () 
	{	
		//品牌服换皮，还没有获取到玩家的头像，在这里获取
		if (PublicHolder.Instance.GlobalData.mySnType == 1 || PublicHolder.Instance.GlobalData.mySnType == 2) {
			// Only for sn types 1 and 2 is the head image replaced, and only when both the head
			// transform and the profile texture exist.
			if (TrHeadLogo != null && PublishChannelHandler.Singleton.PlayerInfo.ProfileTex != null) {
				TrHeadLogo.gameObject.renderer.material.mainTexture = PublishChannelHandler.Singleton.PlayerInfo.ProfileTex;
			}
		}


		// Cleared on each opening; only a successful exam reply in OnTakeTitleExam sets it back to
		// true.
		PublicHolder.Instance.GlobalData.isTitleExam = false;
		
		//隐藏黑色的Board
		CSNinja.singleNinja.HideBlack(0.2f);
		
		STName.Text = PublicHolder.Instance.GlobalData.myNickName;
		STLevel.Text = (PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex).ToString();
		
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;
		
		int titleName = (int)PublicHolder.Instance.GlobalData.Title.Title;
		// Titles beyond the prefab array reuse the last prefab: with 5 prefabs, a title value of 7
		// gives index 4.
		if (titleName >= ObjTitleAbility.Length) {
			titleName = ObjTitleAbility.Length - 1;
		}
		GameObject theTtile = Instantiate(ObjTitleAbility[titleName]) as GameObject;
		theTtile.transform.parent = TrCurrentTitleHintContainer;
		theTtile.transform.localPosition = Vector3.zero;
		
		float fulProgress = PublicHolder.Instance.GlobalData.Title.LevelFameLeft;
		float flToProgress = PublicHolder.Instance.GlobalData.Title.FameGapBetween2Level;
		ShowProgress(fulProgress, flToProgress);

		ShowTitle();

	}
	public void ShowProgress(float curProgress , float _fixedProgress)
	{		
		// A zero gap would divide by zero in UpdatePerformDisplay, so 10 is used instead.
		if (_fixedProgress == 0) {
			//有可能忍力设置为0，就表示出错，维持上一阶的表现值
			_fixedProgress = 10;
		}
		
		// Progress is capped so the bar never overfills: 150 against 100 is shown as 100/100.
		if (curProgress > _fixedProgress) {
			curProgress = _fixedProgress;
		}
		
		byte lvAdd = PublicHolder.Instance.GlobalData.Title.GetLevelAdd();
		STScoreAdd.Text = "+" + lvAdd + "%";
		STCoinAdd.Text = "+" + lvAdd + "%";
		
		fixedProgress = _fixedProgress;
		
		UpdatePerformDisplay(curProgress);
	}

	
	void ShowTitle()
	{
		print(" show title " + PublicHolder.Instance.GlobalData.Title.Title);

		TrCurrentTitle.GetComponent<CSTitleControl>().ShowTitle(PublicHolder.Instance.GlobalData.Title.Title);
        STNextTitleDes.Text = PublicHolder.Instance.GlobalData.Title.GetNextTitleDesAndLevel();
				
		//下一阶称号
        TrNextTitle.GetComponent<CSTitleControl>().ShowTitle(PublicHolder.Instance.GlobalData.Title.NextTitle);
		
		// At the top title the more-info marker is hidden, and ClickCheckNextTitle shows the
		// unlock text instead of a preview.
		if (PublicHolder.Instance.GlobalData.Title.IsMaxTitle) {
			TrClickMore.renderer.enabled = false;
		}

		//显示称号
		if (PublicHolder.Instance.GlobalData.Title.HasTitleExam()) 
		{
			
			PublicHolder.Instance.GlobalData.Tutorial.InitTutorialSystem();
			int tpindex = 0;
			// The exam entry is taken at TutorialCount plus a per-title offset: with TutorialCount
			// 10, XiaRen uses 11, ZhongRenZhen 12 and ShangeRenZhen 13, the same values
			// ClickTitleExam stores as CurrentTitleExamIndex.
			switch (PublicHolder.Instance.GlobalData.Title.Title) 
			{
			case TitleName.XiaRen:
				//下忍入忍考试
				tpindex = PublicHolder.Instance.GlobalData.Tutorial.TutorialCount + 1;
				break;
			case TitleName.ZhongRenZhen:
				//中忍中忍考试
				tpindex = PublicHolder.Instance.GlobalData.Tutorial.TutorialCount + 2;
				break;
			case TitleName.ShangeRenZhen:

				//上忍上忍考试
				tpindex = PublicHolder.Instance.GlobalData.Tutorial.TutorialCount + 3;
				break;
			default:
				//需要检查TutorialCount,因为tutorialcount有时候是0,导致state读取错误
				tpindex = PublicHolder.Instance.GlobalData.Tutorial.TutorialCount;
				break;
			}

			// An index outside the list falls back to TutorialCount, the index the default case
			// uses.
			if (tpindex >= PublicHolder.Instance.GlobalData.Tutorial.ListOfTutorials.Count || tpindex < 0) {
				tpindex = PublicHolder.Instance.GlobalData.Tutorial.TutorialCount;
			}
			
			CSNinja.singleNinja.SelectedTP = PublicHolder.Instance.GlobalData.Tutorial.ListOfTutorials[tpindex];
			
			TrBtnExam.gameObject.SetActive(true);

			STExamHint.HintBadgeNum = 1;
			
			// The priced panel appears only for an exam in the NotPassed state; any other state,
			// and RenSheng, get the panel without a price.
			if (CSNinja.singleNinja.SelectedTP.State == TutorialState.NotPassed 
			    && PublicHolder.Instance.GlobalData.Title.Title != TitleName.RenSheng) //人圣是花钱考试
			{	
				TrMoney.gameObject.SetActive(true);
				STExamName_Cost.Text = PublicHolder.Instance.GlobalData.Title.GetTitleExamName();
				// Prices and logo frames match the checks in ClickTitleExam: 100 and 1000 against
				// Coins with frame 0, 20 against Jades with frame 1.
				switch (PublicHolder.Instance.GlobalData.Title.Title) {
				case TitleName.XiaRen:
					PSMoneyLogo.DoAnim(0);
					STExamCost.Text = 100.ToString();
					break;
				case TitleName.ZhongRenZhen:
					PSMoneyLogo.DoAnim(0);
					STExamCost.Text = 1000.ToString();
					break;
				case TitleName.ShangeRenZhen:
					PSMoneyLogo.DoAnim(1);
					STExamCost.Text = 20.ToString();
					break;
				default:
					break;
				}
			}
			else {
				TrNoMoney.gameObject.SetActive(true);
				STExamName.Text = PublicHolder.Instance.GlobalData.Title.GetTitleExamName();
			}
		}
		
		STNextUnlockDes.Text = PublicHolder.Instance.GlobalData.Title.GetNextUnlockDes();
		
		//当为中忍时，要出现移雷剑
		if (PublicHolder.Instance.GlobalData.Title.Title == TitleName.ZhongRen) {
			GameObject theYiLei = Instantiate(ObjYiLeiJian) as GameObject;
			theYiLei.transform.parent = TrBottem;
			theYiLei.transform.localPosition = new Vector3(-36 , 8 , -1);
		}
		
		//当为上忍时，要出现凡尊印的剑
		if (PublicHolder.Instance.GlobalData.Title.Title == TitleName.ShangRen) {
			GameObject theFanZun = Instantiate(ObjFanZunJian) as GameObject;
			theFanZun.transform.parent = TrBottem;
			theFanZun.transform.localPosition = new Vector3(-36 , 8 , -1);
			
		}

	}

	//修改忍者力的槽像是血槽的样子
	private void UpdatePerformDisplay (float newScore)  
	{
		// The ratio of progress to fixedProgress drives both the texture offset and the bar
		// position: at 25 of 100 the offset is 0.75 and x is fStartX + 0.25 * fDis.
		TrProgress.gameObject.renderer.material.mainTextureOffset = new Vector2(1 - newScore/fixedProgress,0);
		TrProgress.localPosition = new Vector3(fStartX + fDis*(newScore/fixedProgress) , TrProgress.localPosition.y , TrProgress.localPosition.z);
		STProgress.Text = ((int)newScore).ToString()+"/"+fixedProgress.ToString();
		
	}

	
	private void ClickCloseNinjaTitle()
	{
		// Three exits: over an active final board the black overlay returns at half alpha; with a
		// school panel present it is re-enabled; otherwise the ninja and the first menu are shown.
		// Each path destroys this panel.
		if (CSNinja.singleNinja.TrFinalBoard.gameObject.activeInHierarchy) {
			//这里是记分板领取奖励
			CSNinja.singleNinja.theBlack.gameObject.SetActive(true);
			CSNinja.singleNinja.theBlack.renderer.material.color = new Color(0 , 0 , 0 , 0.5f);
			Destroy(this.gameObject);
		}
		else {

			if (CSBtnManager.singleBtnManager.theSchool != null) {//如果从 任务界面出来

				CSBtnManager.singleBtnManager.theSchool.SetActive(true);
				Destroy(this.gameObject);
			}
			else 
			{
				CSNinja.singleNinja.NinjaAtMenu();
				CSBtnManager.singleBtnManager.ShowMenu1();
				Destroy(this.gameObject);
			}
		}
		
	}

	void ClickCheckNextTitle()
	{

		if (PublicHolder.Instance.GlobalData.Title.IsMaxTitle) {

			CSReceiveRewardDialog.Instance.ShowReceivedWord(STNextUnlockDes.text , 2);
		}
		else {
			//下一阶称号预览
			Instantiate(ObjNextTitle);
		}
	}

	

	#region 忍者考试

	void ClickTitleExam()
	{
		// Titles without a case here leave titleIndex at its earlier value, which starts at 0.
		switch (PublicHolder.Instance.GlobalData.Title.Title) {
		case TitleName.RenSheng:
			titleIndex = 1;
			break;
		case TitleName.XiaRen:
			titleIndex = 2;
			break;
		case TitleName.ZhongRenZhen:
			titleIndex = 3;
			break;
		case TitleName.ShangeRenZhen:
			titleIndex = 4;
			break;
		default:
			break;
		}

		PublicHolder.Instance.GlobalData.CurrentTitleExamIndex = titleIndex + PublicHolder.Instance.GlobalData.Tutorial.TutorialCount - 1;
		
		// Balance is checked here only for an unpassed exam; a shortfall opens the buy dialog (1
		// for coins, 0 for jades) and stops, and isPlayAudio is set only when the balance
		// suffices.
		if (CSNinja.singleNinja.SelectedTP.State == TutorialState.NotPassed) 
		{
			switch (titleIndex) {
			case 2:
				if (PublicHolder.Instance.GlobalData.Bank.Coins < 100) {
					CSBtnManager.singleBtnManager.ShowBuyCoin(1);
					return;
				}
				else {
					isPlayAudio = true;
				}
				break;
			case 3:
				if (PublicHolder.Instance.GlobalData.Bank.Coins < 1000) {
					CSBtnManager.singleBtnManager.ShowBuyCoin(1);
					return;
				}
				else {
					isPlayAudio = true;
				}
				break;
			case 4:
				if (PublicHolder.Instance.GlobalData.Bank.Jades < 20) {
					CSBtnManager.singleBtnManager.ShowBuyCoin(0);
					return;
				}
				else {
					isPlayAudio = true;
				}
				break;
			default:
				break;
			}
		}
		
		// If the heartbeat fails, the exam waits for the next network status event instead of
		// sending now; removing before adding keeps repeated clicks from subscribing twice.
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickTitleExam;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += this.OnClickTitleExam;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else {
			OnClickTitleExam(true);
		}
		
	}
	
	void OnClickTitleExam(bool isSuccess)
	{
		// The wait circle shown before either request is hidden here, and the handler unsubscribes
		// itself so later status changes do not retrigger the exam.
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickTitleExam;
		if (isSuccess) 
		{	
			//该称号考试被解锁
			if (CSNinja.singleNinja.SelectedTP.State == TutorialState.Locked) {
				PublicHolder.Instance.GlobalData.Title.UnlockTitleExam();
			}
			
			//click funcion
			PublicHolder.Instance.NetworkCallback.Callback_TakeTitleExam_Event -= this.OnTakeTitleExam;
			PublicHolder.Instance.NetworkCallback.Callback_TakeTitleExam_Event += this.OnTakeTitleExam;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.TakeTitleExam(PublicHolder.Instance.GlobalData.myId , titleIndex ,true);
		}
	}
	
	void OnTakeTitleExam(bool isSuccess , DataFormat.Table tab)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.Callback_TakeTitleExam_Event -= this.OnTakeTitleExam;
		// The reply is ignored unless the call succeeded and the table has at least one row;
		// column 0 of that row holds the result code.
		if (isSuccess && tab != null && tab.Value.Count > 0) {
			int lastResult = 0;
			// An unreadable code becomes 1, which no case handles, so nothing happens.
			if (!int.TryParse(tab.Value[0][0] , out lastResult)) {
				lastResult = 1;
			}
			
			switch (lastResult) 
			{
				#region success
			case 0:

				if (isPlayAudio) {
					CSAudioControl.singleAudio.PlayAu_UseCoinJade();
				}
				
				// Columns 2 and 1 go to Bank.Reset in that order, the same as for a shortfall
				// below.
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);

				//开始考试
				PublicHolder.Instance.GlobalData.theGameMode = GameMode.Tutorial;
					
				
				
				PublicHolder.Instance.GlobalData.isTitleExam = true;

				//如果state为0，则修改为1
				if (CSNinja.singleNinja.SelectedTP.State == TutorialState.Locked) {
					CSNinja.singleNinja.SelectedTP.State = TutorialState.NotPassed;
				}

				CSNinja.isTutorialNotControl = false;

				CSNinja.isFreeMove = true;
				CSNinja.iTryTutorialNum = 0;
					
				//进入游戏界面
				if (!CSBtnManager.singleBtnManager.TrMenu_1D.parent.gameObject.activeInHierarchy) {
					// When the parent of TrMenu_1D is inactive, the ninja is first put back at the
					// menu before the play click.
					CSNinja.singleNinja.NinjaAtMenu();
				}
				
				//点击进入游戏
				CSNinja.singleNinja.csBtnManager.ClickPlayBtn();
				
					
				Destroy(this.gameObject);
				break;
				#endregion
				#region failed
			case -1:
				CSReceiveRewardDialog.Instance.ShowReceivedWord("无此考试", 2);
				break;
			case -2:
				// The shortfall message follows titleIndex: coins for 2 and 3, jades for 4, a
				// general message otherwise; the bank is then reset from the reply.
				switch (titleIndex) {
				case 2:
				case 3:
					CSReceiveRewardDialog.Instance.ShowReceivedWord("忍币不足" , 2);
					break;
				case 4:
					CSReceiveRewardDialog.Instance.ShowReceivedWord("勾玉不足" , 2);
					break;
				default:
					CSReceiveRewardDialog.Instance.ShowReceivedWord("金钱不足" , 2);
					break;
				}
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
				break;
			case -3:
				CSReceiveRewardDialog.Instance.ShowReceivedWord("您的忍阶/称号不匹配！", 2);
				
				// On a title mismatch, column 1 is read as the score and column 2 as the title,
				// each falling back to 0 when unreadable, and the local title system is
				// overwritten with them.
				uint curScore = 0;
				if (!uint.TryParse(tab.Value[0][1] , out curScore)) {
					curScore = 0;
				}
				byte curTitle = 0;
				if (!byte.TryParse(tab.Value[0][2] , out curTitle)) {
					curTitle = 0;
				}
				
				PublicHolder.Instance.GlobalData.Title.CoverTitleSystem(curScore , curTitle);
				break;
				#endregion
			default:
				break;
			}
		}
	}


	void OnDestroy()
	{
		// Removes both handlers so network events arriving after the panel is destroyed are not
		// sent to it.
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickTitleExam;
		PublicHolder.Instance.NetworkCallback.Callback_TakeTitleExam_Event -= this.OnTakeTitleExam;
	}
	#endregion


}
