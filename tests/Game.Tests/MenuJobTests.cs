/*
 * Tests the main menu's panels and daily rewards by scripting the example client through Host.Run
 * and reading the show dump, mostly starting from AtMenu: a guest on a second start, named, with
 * day one's reward claimed and the notice closed. Server state is set directly on the player's
 * record in Host.Servers.Logic, and Restart then saves the players and starts again so the client
 * reads that state at login. Other players come from JobTest's Other, Befriend and Send, which
 * call the server's handler with no client. Coin totals build on 1588 after AtMenu: 1000 plus day
 * one's 588.
 */
extern alias server;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The main menu and its daily content, from the example's start as a returning guest.</summary>
	public class MenuJobTests : JobTest
	{
		// Names the ninja on the name board the login chain opens first.
		static string Name(string name)
		{
			// The waits let the input field open and the typed text settle before OK; the returned
			// dump shows the refusal or success message.
			return Host.Run("tap CSNameNinja ClickNameInputField", "wait 0.6", "type " + name, "wait 1", "tap CSNameNinja ClickNameBoardOK", "wait 1", "show");
		}

		// A returning guest named Hanzo, through the login pop-ups to the bare menu.
		static void AtMenu()
		{
			ReturningGuest();
			Name("Hanzo");
			// After this the rate prompt is still open over the menu, which some tests close
			// first.
			Host.Run("tap CS7DaysReward ClickGet7DaysReward", "wait 1", "tap CS7DaysReward ClickConfirmGetReward", "wait 0.5",
				"tap CSOnlineNotice ClickCloseNotice", "wait 1");
		}

		[Fact]
		public void LoginPopUpsOpenOneAfterTheOther()
		{
			GuestLogin();
			Play(Me(), 1000);	// a run on the first day: its pool's rank is paid once the day closes
			// A full server day closes the run's day, so the next login has a rank reward waiting.
			Host.Servers.Logic.Advance(System.TimeSpan.FromHours(24));
			EngineHost.SendApplicationQuit();
			// The pop-ups come one at a time, in this order: name board, 7-day reward, notice,
			// rank bonus.
			string s = GuestLogin();
			Assert.Contains("ObjNameNinja(Clone)/Title: NameNinja", s);
			Assert.DoesNotContain("7DaysReward", s);
			s = Name("Hanzo");
			Assert.Contains("Obj7DaysReward(Clone)/STDaysOfReward: (1/7)", s);
			Assert.DoesNotContain("NameNinja", s);
			s = Host.Run("tap CS7DaysReward ClickConfirmGetReward", "wait 0.5", "show");
			Assert.Contains("ObjOnlineNotice(Clone)/STTitle: 公告", s);
			Assert.Contains("ObjOnlineNotice(Clone)/WebPage: 欢迎", s);	// the notice page the server names
			s = Host.Run("tap CSOnlineNotice ClickCloseNotice", "wait 1", "show");
			Assert.Contains("ObjRankBonus(Clone)/Title: RankBonus", s);
			Assert.Contains("STName: Hanzo", s);
		}

		[Fact]
		public void NameRefusedNamesAndRenames()
		{
			ReturningGuest();
			// OK with an empty field is refused before anything is typed.
			Assert.Contains("STShowWord: 您的名字不能为空", Host.Run("tap CSNameNinja ClickNameBoardOK", "wait 0.2", "show"));
			// Worked example: six CJK characters and X are typed, 13 units in all; five CJK fill
			// the 10 units, so the sixth character and the X are dropped.
			Assert.Contains("STUserName: 忍者忍者忍\n", Host.Run("tap CSNameNinja ClickNameInputField", "wait 0.6", "type 忍者忍者忍者X", "wait 0.2", "show")); // 10 units, 2 a CJK
			Host.Run("wait 1");
			// Another device's guest takes the name first; score 0 means it plays no run.
			Other("影丸", 0);
			Assert.Contains("STShowWord: 对不起，您的名字不合法", Name("影丸")); // another player's name
			Assert.Contains("7DaysReward", Name("Hanzo"));
			Host.Run("tap CS7DaysReward ClickConfirmGetReward", "wait 0.5", "tap CSOnlineNotice ClickCloseNotice", "wait 1",
				"tap CSBtnManager ClickSetting", "wait 0.5", "tap CSSetting ClickChangeNickName", "wait 0.3");
			Assert.Contains("STShowWord: 对不起，您的名字不合法", Name("影丸"));
			// A refused rename leaves the name as it was.
			Assert.Contains("ObjNinjaTitle(Clone)/STName: Hanzo", Host.Run("tap CSNameNinja ClickNameNinja", "wait 0.5", "tap CSSetting ClickCloseSetting",
				"wait 0.5", "tap CSBtnManager ClickOpenMenuTitle", "wait 1", "show"));
			Host.Run("tap CSNinjaTitle ClickCloseNinjaTitle", "wait 0.5", "tap CSBtnManager ClickSetting", "wait 0.5", "tap CSSetting ClickChangeNickName", "wait 0.3");
			// The second naming passes; the comment below covers the cost of a third.
			Assert.Contains("STShowWord: 恭喜你，更改名字成功！", Name("Jin"));
			// The third name costs 300 jade: with 10 the not-enough prompt opens.
			Assert.Contains("ObjBuyCoin(Clone)/STBuyDes: 勾玉不够", Host.Run("tap CSSetting ClickChangeNickName", "wait 0.5", "show"));
		}

		[Fact]
		public void ANewDayInsideOneSessionComesWithTheNextRunsStart()
		{
			AtMenu();
			// The day moves on while the client is in the menu; the new day shows only after a run
			// starts and the player returns to the menu.
			Host.Run("clock 24", "tap CSBtnManager ClickNormalNextBtn", "wait 0.6", "tap CSBtnManager ClickPlayBtn", "wait 9",
				"tap CSBtnManager ClickPauseBtn", "wait 0.5", "tap CSBtnManager ClickResumeSceneToMenu");
			string s = Host.Run("wait 5", "show");
			Assert.Contains("STDaysOfReward: (2/7)", s);
			Assert.Contains("STDayNums0: 已领取", s);
			// The monthly card test reaches the same 115 with 100 jade, so the total here starts
			// from 15 as well.
			Assert.Contains("STJade: 115", Host.Run("tap CS7DaysReward ClickGet7DaysReward", "wait 1", "show"));
		}

		[Fact]
		public void SevenDayRewardPaysDayOneThenDayTwoOnTheNextDay()
		{
			ReturningGuest();
			Name("Hanzo");
			string s = Host.Run("tap CS7DaysReward ClickGet7DaysReward", "wait 1", "show");
			// Day one pays 588 coins: 1000 + 588 = 1588.
			Assert.Contains("STRewardNum: x588", s);
			Assert.Contains("STCoin: 1588", s);
			// Here the day passes and a restart follows, with no run.
			Host.Run("clock 24");
			UnityEngine.EngineHost.SendApplicationQuit();
			Assert.Contains("STDaysOfReward: (2/7)", GuestLogin());
			Assert.Contains("STJade: 115", Host.Run("tap CS7DaysReward ClickGet7DaysReward", "wait 1", "show"));
		}

		// The app quits and starts again (the stand-in's players saved first, a change made here with them); the notice closed.
		static void Restart()
		{
			// Saving while holding Host.Servers.Logic's lock makes the save wait for any other
			// holder of that lock, and it writes the fields the test edited so the next start
			// reads them.
			lock (Host.Servers.Logic)
				Host.Servers.Logic.Players.Save();
			EngineHost.SendApplicationQuit();
			GuestLogin();
			Host.Run("tap CSOnlineNotice ClickCloseNotice", "wait 0.5");
		}

		// The stand-in's record of the device's guest.
		static server::GameServer.PlayerState Player() { return Host.Servers.Logic.Players.Find(0, SystemInfo.deviceUniqueIdentifier); }

		[Fact]
		public void ForumAndCustomerCentreOpenTheirPagesAndHistoryItsUrl()
		{
			AtMenu();
			// The forum and the customer centre each reuse the online-notice panel with their own
			// title; opening the second replaces the first.
			string s = Host.Run("tap CSBtnManager ClickSetting", "wait 0.5", "tap CSSetting ClickGameForun", "wait 0.5", "show");
			Assert.Contains("ObjOnlineNotice(Clone)/STTitle: 游戏论坛", s);
			s = Host.Run("tap CSOnlineNotice ClickCloseNotice", "wait 0.2", "tap CSSetting ClickGameCenter", "wait 0.5", "show");
			Assert.Contains("ObjOnlineNotice(Clone)/STTitle: 客服中心", s);
			Assert.DoesNotContain("游戏论坛", s);
			// Unlike the two above, update history opens no notice panel.
			Assert.DoesNotContain("ObjOnlineNotice", Host.Run("tap CSOnlineNotice ClickCloseNotice", "wait 0.2", "tap CSSetting ClickUpdateHistory", "show"));
		}

		[Fact]
		public void SettingsKeepTheirStateAndTheReminderReachesTheServer()
		{
			AtMenu();
			string s = Host.Run("tap CSBtnManager ClickSetting", "wait 0.5", "tap CSSetting ClickChangeMusicOnOffState",
				"tap CSSetting ClickChangeSoundOnOffState", "tap CSSetting ClickChangeFanTuanRemindState",
				"tap CSSetting ClickChangeOperationModeToUpDown", "show");
			// The first state row now reads off and the third reads on.
			Assert.Contains("STState0: 关", s);
			Assert.Contains("STState2: 开", s);
			Assert.Contains("STVersion: 当前版本:1.0.0", s);
			Assert.Equal("1", PlayerPrefs.GetString("isMusicOn")); // kept inverted: "1" is off
			Assert.Equal("1", PlayerPrefs.GetString("isSoundEffect"));
			Assert.Equal(1, PlayerPrefs.GetInt("iOperationMode"));
			s = Host.Run("tap CSSetting ClickContactUs", "show");
			Assert.Contains("CSAskAndAnswer(Clone)/STTitle: Q:勾玉的作用是什么?", s);
			// Contact us replaces the settings rows with the Q&A page.
			Assert.DoesNotContain("STState0", s);
			// The reminder change reaches the server only when the settings panel closes, not when
			// it is tapped.
			Assert.False(Player().EnergyRemind);
			Host.Run("tap CSSetting ClickCloseSetting", "wait 0.5");
			Assert.True(Player().EnergyRemind);
		}

		[Fact]
		public void DailyMissionPaysOnceFromThePanelAndFromTheTreasureBox()
		{
			AtMenu();
			Player().DmCurrent = 2000; // what the run would have counted
			string s = Host.Run("tap CSBtnManager ClickMission", "wait 1", "tap CSDailyMission ClickMission", "show");
			Assert.Contains("STMissionDescribe: 从现在起，累计跑2000 m", s);
			Assert.Contains("STMissionState: 领取奖励", s);
			// The normal reward pays 500 coins (1588 + 500 = 2088) and raises the completed count
			// to 2 of 3.
			s = Host.Run("tap CSDailyMission ClickNormalReward", "wait 1", "tap CSDailyMission ClickCloseNormalTreasure", "show");
			Assert.Contains("STCoin: 2088", s);
			Assert.Contains("STMissionCompleteNum: 任务(2/3)", s);
			Assert.Contains("STShowWord: 任务奖励已领取", Host.Run("tap CSDailyMission ClickNormalReward", "wait 1", "show"));
			// 300 m is enough for the treasure box's mission: the first opening pays two hammers.
			Player().DmCurrent = 300;
			Host.Run("tap CSDailyMission ClickCloseDailyMission", "wait 0.5", "tap CSBtnManager ClickOpenTreasureBox", "wait 0.4",
				"tap CSBtnManager ClickOpenBox2", "wait 0.4", "tap CSBtnManager ClickCloseTreasureBox2", "wait 1");
			Assert.Equal(2u, Player().Hammers);
			// A second opening gives an error message, not another payment.
			Assert.Contains("STShowWord: 任务类型不存在", Host.Run("tap CSBtnManager ClickOpenTreasureBox", "wait 0.4",
				"tap CSBtnManager ClickOpenBox2", "wait 0.4", "tap CSBtnManager ClickCloseTreasureBox2", "wait 1", "show"));
		}

		[Fact]
		public void ActivityRewardOpensTheRewardDialogAndTheRowGoes()
		{
			AtMenu();
			string s = Host.Run("tap CSBtnManager ClickMission", "wait 1", "show");
			Assert.Contains("CSActivityUnit(Clone)/STTitle: 新手礼包", s);
			Assert.Contains("CSActivityUnit(Clone)/STTitle: 累计奔跑", s);
			Assert.Equal(Host.Servers.Logic.Now.Date.AddDays(30), PublicHolder.Instance.GlobalData.ActSystem.ListOfActivity[0].EndValid);	// the server's end date
			// Reading the first row pays its rewards, 1588 + 300 = 1888 coins, and the row leaves
			// the list.
			s = Host.Run("tap CSActivityUnit ClickReadActivityBtn", "wait 1", "show");
			Assert.Contains("TrRewards0/STRewardDes: 忍币 x300", s);
			Assert.Contains("TrRewards1/STRewardDes: 铁锤 x2", s);
			Assert.Contains("STCoin: 1888", s);
			Assert.DoesNotContain("新手礼包", s);
		}

		[Fact]
		public void MailboxPaysEnergyAndGiftsAndAnswersAFriendRequest()
		{
			AtMenu();
			// Three other devices' guests: two become friends and send rice balls, and the third
			// only sends a friend request.
			uint kage = Other("影丸", 0), sakura = Other("小樱", 0), tsuki = Other("月影", 0);
			foreach (uint friend in new[] { kage, sakura }) {
				Befriend(friend);
				Send(friend, 7, "", Me().ToString());	// a friend's rice ball
			}
			Send(tsuki, 5, "", Me().ToString());	// a friend request
			Restart();	// the mailbox is read at login
			string s = Host.Run("tap CSBtnManager ClickMessage", "wait 1", "show");
			Assert.Contains("CSMsgUnit(Clone)/STMsg: 影丸  送来一个饭团，尽情跑吧！", s);
			Assert.Contains("STShowWord: 饭团收取成功！", Host.Run("tap CSMsgUnit ClickReadMsgBtn", "wait 1", "show"));
			// The friend tab's row asks for confirmation; agreeing makes the requester a friend on
			// the server.
			s = Host.Run("tap CSMsgControl ClickFriendInfo", "tap CSMsgUnit ClickReadMsgBtn", "wait 0.3", "show");
			Assert.Contains("TrAddFriendConfirm/STAddFriendDes: 确定添加月影 为好友吗？", s);
			Assert.Contains("STShowWord: 成功添加月影 为好友!", Host.Run("tap CSMsgControl ClickAgreeAddFriend", "wait 1", "show"));
			Assert.NotNull(Player().Find(tsuki));
			s = Host.Run("tap CSMsgControl ClickShowSystem", "tap CSMsgUnit ClickReadMsgBtn", "wait 1", "show");
			Assert.Contains("TrRewards1/STRewardDes: 忍币 x500", s);
			// Read-all on the rice-ball tab collects the one still unread, since one of the two
			// was read on its own above.
			s = Host.Run("tap CSRewardDialog CloseDialog", "tap CSMsgControl ClickFanTuan", "tap CSMsgControl ClickReadAllMsg", "wait 1", "show");
			Assert.Contains("STShowWord: 获得 1 个饭团，努力奔跑吧！", s);
		}

		// Types CODE into the activation-code field and sends it.
		static string Code(string code)
		{
			return Host.Run("tap CSActivityCode ClickActiveCodeInput", "wait 0.2", "type " + code, "wait 0.3",
				"tap CSActivityCode ClickAcceptActiveCodeGiftFromServer", "wait 1", "show");
		}

		[Fact]
		public void ActivationCodePaysOnceAndRefusesWrongAndUsedCodes()
		{
			AtMenu();
			string me = Player().Id.ToString();
			Host.Run("tap CSBtnManager ClickActivityCode", "wait 0.5", "tap CSActivityCode ClickActivityCode");
			// The code is the id's digit count, then the id, then six digits: id 12 gives "2" +
			// "12" + "666666" = "212666666"; with 123456 as the digits it is refused.
			Assert.Contains("STShowWord: 激活码无效", Code(me.Length + me + "123456"));
			string s = Code(me.Length + me + "666666");
			Assert.Contains("TrRewards1/STRewardDes: 忍币 x1000", s);
			// The code's reward takes jade from 15 to 25.
			Assert.Contains("STJade: 25", s);
			Host.Run("tap CSRewardDialog CloseDialog", "tap CSBtnManager ClickActivityCode", "wait 0.5", "tap CSActivityCode ClickActivityCode");
			// A used code gets a different refusal from a wrong one.
			Assert.Contains("STShowWord: 激活码无效或已被使用", Code(me.Length + me + "666666"));
		}

		[Fact]
		public void MonthlyCardPaysItsJadeOnceAndAGuestIsAskedToBind()
		{
			AtMenu();
			Player().CardDays = 30; // a card bought before (a guest cannot pay)
			Player().CardJade = 100;
			// The restart lets the client read the card fields at login.
			Restart();
			string s = Host.Run("tap CSBtnManager ClickActivityCode", "wait 0.5", "show");
			Assert.Contains("Stage1/STNotAcceptTimeLeft:  还剩 30 天未领取", s);
			// Accepting pays 100 jade (15 + 100 = 115) and moves the panel to its claimed stage.
			s = Host.Run("tap CSActivityCode ClickAcceptJade", "wait 1", "show");
			Assert.Contains("TrRewards0/STRewardDes: 勾玉 x100", s);
			Assert.Contains("STJade: 115", s);
			Assert.Contains("Stage2/STAcceptTimeLeft:  还剩30 天,记得明天再来哦！", s);
			// A guest buying a card gets the bind prompt instead of a payment.
			s = Host.Run("tap CSRewardDialog CloseDialog", "tap CSActivityCode ClickBuyMonthlyCard", "tap CSActivityCode ClickConfirmBuyMonthlyCard", "wait 0.3", "show");
			Assert.Contains("TrChangeToYixin/Title: ChangeToYixin", s);
		}

		[Fact]
		public void AChannelAccountsCardStaysUnpaidUntilThePayServerMarksItPaid()
		{
			Host.Start("--yixin-app");
			Host.Servers.Logic.Players.Login(1, "carol").Passed.Add(0);	// played before
			Host.Run("wait 1.5", "tap 0", "wait 0.5");
			AppLogin("carol");
			string buy = "tap CSActivityCode ClickBuyMonthlyCard", confirm = "tap CSActivityCode ClickConfirmBuyMonthlyCard";
			// This first order is still unpaid on the pay server when its callback arrives, so no
			// card days are granted.
			Host.Run("tap CSBtnManager ClickActivityCode", "wait 0.5", buy, confirm, "wait 1", "send PublishChannelHandler NativePayCallBack 0", "wait 1");
			Assert.Equal(0, Host.Servers.Logic.Players.Find(1, "carol").CardDays);	// unpaid: no card
			Host.Run(buy, confirm, "wait 1");
			// Marks the second purchase's order paid, so the callback after it grants the 30-day
			// card.
			Host.Servers.Pay.MarkPaid("order2");
			string s = Host.Run("send PublishChannelHandler NativePayCallBack 0", "wait 1.5", "show");
			Assert.Contains("恭喜你成功购买月卡！", s);
			Assert.Contains("还剩 30 天未领取", s);
		}

		[Fact]
		public void SchoolListsTutorialsAndFromTitleTwoItsTitleMissions()
		{
			AtMenu();
			string s = Host.Run("tap CSBtnManager ClickTutorialOnMenu", "wait 1", "show");
			Assert.Contains("CSTutorialUnit(Clone)/STName: 跳跃训练", s);
			Assert.Contains("CSTutorialUnit(Clone)/STState: 已通过", s);
			Assert.Null(Player().TitleMissions); // below title 2 nothing is asked
			// A row plays its lesson; its result board leads back to the school.
			s = Host.Run("wait 1", "tap CSTutorialUnit ClickPlayTutorial", "wait 20", "show");
			Assert.Contains("ObjTutorial(Clone)/STWords: 点屏幕右边：跳起", s);
			// A touch on the right, then one on the left, plays the lesson through to its end
			// board.
			s = Host.Run("touch 700 300", "wait 4.5", "touch 100 300", "wait 8.5", "show");
			Assert.Contains("ObjResult/Text: 训练结束", s);
			s = Host.Run("tap CSFirstPassTutorial ClickFinishFirstTutorial", "wait 4", "show");
			Assert.Contains("ObjSchool(Clone)/Title: School", s);
			Assert.DoesNotContain("ObjResult", s);
			Assert.DoesNotContain("ObjSchool", Host.Run("wait 1", "tap CSNinjaSchool ClickSchoolBackToMenu", "wait 1", "show"));
			Player().Title = 3; // 中忍 (the title exam is the run's)
			// The restart lets the client read the new title, and from title 2 the school offers
			// title missions.
			Restart();
			s = Host.Run("tap CSBtnManager ClickTutorialOnMenu", "wait 1.5",
				"tap CSNinjaSchool ClickShowTitleMission", "show");
			Assert.Contains("CSTutorialUnit(Clone)/STName: 称号任务", s);
			Assert.True(Player().TitleMissions[0] % 2 == 1); // InitTitleMission: the first level's pick, an odd code
		}

		[Fact]
		public void TitlePanelNextTitleAndTheNewTitleBoard()
		{
			AtMenu();
			string s = Host.Run("tap CSBtnManager ClickOpenMenuTitle", "wait 0.5", "show");
			Assert.Contains("TrCurrentTitle/STTitleName: 小小小", s);
			Assert.Contains("STNextTitleDes: 下一忍阶：忍生（声望 100）", s);
			Assert.Contains("ObjNextTitle(Clone)/STNextTitleDesAndLeve: 下一忍阶：忍生（声望 100）", Host.Run("tap CSNinjaTitle ClickCheckNextTitle", "wait 0.3", "show"));
			s = Host.Run("tap CSNextTitleDescribe ClickCloseNextTitle", "tap CSNinjaTitle ClickCloseNinjaTitle", "wait 0.5", "show");
			Assert.DoesNotContain("NinjaTitle", s);
			// The title-up button opens the new-title board for the next title.
			s = Host.Run("tap CSBtnManager ClickTitleUp", "wait 3", "show");
			Assert.Contains("TrNewTitle/STTitleName: 忍生", s);
			Assert.Contains("TrBtnAccept/Text: [ClickCloseNewTitle]", s);
			s = Host.Run("tap CSNewTitle ClickCloseNewTitle", "wait 0.5", "show");
			Assert.DoesNotContain("NewTitle", s);
			Assert.Contains("ObjNinjaTitle(Clone)/Title: NinjaTitle", s); // the title panel opens after the board
			Assert.Equal("1", PlayerPrefs.GetString("isShowNewTitleHint")); // set "0" by the board, seen once the panel opens
			// Fame reaching 100 by a rank reward raises the title: the level-up board, closed, goes on with the login pop-ups.
			Player().Fame = 70;
			// A pending rank 1 makes the login offer the rank bonus, whose fame takes 70 to 100 or
			// more.
			Player().PendingRank = 1;
			Restart();
			// Confirm and accept the bonus, then close the level-up board; the rate prompt
			// follows.
			s = Host.Run("tap CSRankBonus ClickConfirmScore", "wait 1", "tap CSRankBonus ClickAcceptRankBonus", "wait 3", "tap CSNewTitle ClickCloseNewTitle", "wait 1", "show");
			Assert.Contains("ObjGoToAppStore(Clone)", s);  // the rate prompt
			Assert.Contains("TrYourTitle/STTitleName: 忍生", s);
		}

		[Fact]
		public void RatePromptAtLoginUntilRatedAndRatingPaysOnce()
		{
			AtMenu();
			Assert.Contains("ObjGoToAppStore(Clone)/Title: GoToAppStore", Host.Run("show"));
			Assert.DoesNotContain("GoToAppStore", Host.Run("tap CSGoToAppStore ClickLaterRate", "wait 0.2", "show"));
			Restart();
			Assert.Contains("GoToAppStore", Host.Run("show")); // asked again next login
			string s = Host.Run("tap CSGoToAppStore ClickGoToRate", "wait 1", "show");
			Assert.DoesNotContain("GoToAppStore", s);
			// Rating pays 1000 coins (1588 + 1000 = 2588), and the flag is kept both in prefs and
			// on the server.
			Assert.Contains("STCoin: 2588", s);
			Assert.Equal("1", PlayerPrefs.GetString("IsRatingAppStore"));
			Assert.True(Player().Rated);
			// A device that forgot it (prefs deleted) is not asked either: the server's flag (isRatingApp) holds.
			Host.Run("tap CSBtnManager ClickDeletePrefabs");
			// The prefs are now cleared, so only the server's Rated flag keeps the prompt away.
			Restart();
			Assert.DoesNotContain("GoToAppStore", Host.Run("show"));
		}

		[Fact]
		public void LeftoverMenuButtonsDoWhatTheirCodeSays()
		{
			AtMenu();
			CSBtnManager menu = Object.FindObjectOfType<CSBtnManager>();
			// Closes the rate prompt first; ClickShowWord shows the message label with its
			// placeholder text.
			Assert.Contains("STShowWord: ShowWord", Host.Run("tap CSGoToAppStore ClickLaterRate", "tap CSBtnManager ClickShowWord", "wait 0.2", "show"));
			Host.Run("tap CSBtnManager ClickScreenShotTest", "wait 0.2", "tap CSBtnManager ClickShowHeadLogo");
			Assert.NotNull(menu.MatSC1.mainTexture); // the screen read back onto MatSC1
			// The level-up button opens the new-title board directly.
			Assert.Contains("TrNewTitle/STTitleName: 忍生", Host.Run("tap CSBtnManager ClickLevelUp", "wait 0.3", "show"));
			string s = Host.Run("tap CSNewTitle ClickCloseNewTitle", "wait 0.3", "tap CSNinjaTitle ClickCloseNinjaTitle", "wait 0.5",
				"tap CSBtnManager ClickMenuToStoreBtn", "wait 1.5", "show");
			Assert.Contains("STOpenItemPrice0: 500", s); // the first menu faded out to the pre-run store
			Assert.Equal("1", PlayerPrefs.GetString("isShowNewTitleHint"));
			Host.Run("tap CSBtnManager ClickDeletePrefabs");
			// Deleting the prefs clears the key that the title panel set.
			Assert.Equal("", PlayerPrefs.GetString("isShowNewTitleHint"));
		}
	}
}
