extern alias server;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using server::GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The run (and the title exam): the tutorial, normal and speed runs, continues, the score
	/// upload and forced quits, through the real scripts and the stand-in servers.
	/// </summary>
	public class RunJobTests : JobTest
	{
		// The device's guest on the stand-in server.
		static PlayerState Me { get { return Host.Servers.Logic.Players.Find(0, SystemInfo.deviceUniqueIdentifier); } }

		public RunJobTests() { FreshStatics(); }

		// As a new process: the run's static state (CSNinja, CSEnemyInit) back to its start values.
		static void FreshStatics()
		{
			foreach (Type t in new[] { typeof(CSNinja), typeof(CSEnemyInit) }) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly)
						f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
			CSEnemyInit.qCoins = new Queue<GameObject>();                   // a type initializer runs once a process, so its pools are made here
			CSEnemyInit.qCoinTrail = new Queue<GameObject>();
		}

		// A guest who played the tutorial once, among other players, with the server's account changed first; the second start gets the menu.
		static void ReturningGuestWith(Action<PlayerState> change)
		{
			GuestLogin();
			Befriend(Other("影丸", 0));	// another player a friend, and one a stranger: the continues they lend
			Other("雷鸣", 0);
			lock (Host.Servers.Logic) {                                  // as the server's own thread changes it
				change(Me);
				Host.Servers.Logic.Players.Save();
			}
			EngineHost.SendApplicationQuit();
			Host.Run("wait 0.5");
			FreshStatics();
			GuestLogin();
		}

		// Frames in half seconds until show prints the text (at most the seconds given); answers that screen.
		static string Until(string text, float seconds)
		{
			string s = "";
			for (float t = 0; t < seconds && !s.Contains(text); t += 0.5f)
				s = Host.Run("wait 0.5", "show");
			Assert.Contains(text, s);
			return s;
		}

		[Fact]
		public void FirstTutorialTeachesJumpAndFlipThenFinishingPaysTheLessonAndOpensTheMenu()
		{
			GuestLogin();
			Assert.Contains("STWords: 点屏幕右边：跳起", Host.Run("wait 8", "show"));
			Assert.Contains("STWords: 点屏幕左边：翻到线下", Host.Run("touch 700 300", "wait 4.5", "show"));
			string s = Host.Run("touch 100 300", "wait 4.5", "show");
			Assert.Contains("ObjPassCondition/Text: 收集金币", s);
			s = Host.Run("wait 4", "show");
			Assert.Contains("[ClickFinishFirstTutorial]", s);
			Assert.Contains("STJade: 10", s);
			s = Host.Run("tap CSFirstPassTutorial ClickFinishFirstTutorial", "wait 1.5", "show");
			Assert.DoesNotContain("ObjResult", s);
			Assert.Contains("STJade: 15", s);
		}
	

		[Fact]
		public void SpeedRunOpensAtABestOf500000AndStartTakesARiceBallForAToken()
		{
			ReturningGuestWith(p => p.BestScore = 600000);
			Assert.Contains("速度模式已开启", Host.Run("tap CSBtnManager ClickWindNextBtn", "wait 0.2", "show"));
			Host.Run("tap CSBtnManager ClickWindNextBtn", "wait 0.6", "tap CSBtnManager ClickPlayBtn");
			Until("TrGameUI/STScore:", 8);
			Assert.True(PublicHolder.Instance.GlobalData.isSpeedMode);
			Assert.Equal(4, Me.Energy);
			Assert.Equal(Me.RunToken, PublicHolder.Instance.GlobalData.GameToken);
		}

		[Fact]
		public void SpeedModeIsLockedBelow500000AndPlayWithoutRiceBallsOpensTheEnergyShop()
		{
			ReturningGuestWith(p => { p.Energy = 0; p.Messages.Clear(); });
			Assert.Contains("最高分达到500000开启", Host.Run("tap CSBtnManager ClickWindNextBtn", "wait 0.2", "show"));
			string s = Host.Run("tap CSBtnManager ClickNormalNextBtn", "wait 0.6", "tap CSBtnManager ClickPlayBtn", "wait 1.5", "show");
			Assert.Contains("p_buyEnergy(Clone)/STNextEnergyTime", s);
			Assert.DoesNotContain("TrGameUI/STScore", s);
			Assert.Equal(0u, Me.RunToken);
		}
	

		[Fact]
		public void DeathOffersFriendsFreeAndStrangersForCoinsAStrangerRunsOnAndIsAskedToBeAFriend()
		{
			ReturningGuestWith(p => { });
			Host.Run("tap CSBtnManager ClickNormalNextBtn", "wait 0.6", "tap CSBtnManager ClickPlayBtn");
			string s = Until("[ClickSkipBtn]", 45);
			Assert.Contains("TrAllCharacters0/STContinueFnName: 影丸", s);       // a friend: free
			Assert.Contains("TrAllCharacters1/STContinueFnName: 雷鸣", s);       // a stranger (GetStrangerToContinue)
			Assert.Contains("PSMoneyLogo/STContinuePrice: 100", s);
			s = Host.Run("tap CSContinueNinjaLogic ClickCtuCharacter1", "wait 1", "show");
			Assert.DoesNotContain("[ClickSkipBtn]", s);
			Assert.Equal(900UL, PublicHolder.Instance.GlobalData.Bank.Coins);
			Assert.NotEqual(s, Host.Run("wait 1", "show"));                    // the score runs on
			// At the end the final board names the stranger, who can be asked to be a friend.
			Until("STContinueName: 雷鸣", 50);
			Assert.Contains("己向玩家 雷鸣 发送邀请", Host.Run("tap CSContinueInfo ClickAddNetFriend", "wait 1.5", "show"));
			Assert.Contains(Host.Servers.Logic.Players.Find(0, "device-雷鸣").Messages, m => m.Type == Codes.MsgFriendConfirm && m.Sender == Me.Id);
		}

		[Fact]
		public void CountdownEndsTheRunAndTheBoardShowsWhatTheServerKeptThenTheMenu()
		{
			ReturningGuestWith(p => p.OpenItems[1] = 1);
			Host.Run("tap CSBtnManager ClickNormalNextBtn", "wait 0.6", "tap CSBtnManager ClickPlayBtn");
			Until("[ClickSkipBtn]", 45);
			string s = Until("TrFinalBoardLeft/STFinalScore", 13);             // the 10 s countdown ends alone
			Assert.Contains("[ClickEndSceneToMenu]", s);
			Assert.True(Me.BestScore > 0);
			Assert.Equal(0u, Me.RunToken);
			Assert.Contains("STFinalDistance: " + Me.DmCurrent + "\n", s); // the daily mission (run 2000 m) counts the run
			Assert.DoesNotContain("TrNetConnectedBoard", s);                    // the upload's wait circle went with its reply
			Assert.Equal(0, Me.OpenItems[1]);                                   // the scroll bought before is used up
			s = Host.Run("tap CSNinja ClickSkipScoreAdd", "tap CSNinja ClickScoreDetail", "wait 0.5", "show");
			Assert.Contains("ObjScoreDetail(Clone)/STTotal: " + Me.BestScore, s);
			s = Host.Run("tap CSScoreDetail ClickCloseScoreDetail", "tap CSBtnManager ClickEndSceneToMenu", "wait 1.5", "show");
			Assert.DoesNotContain("STFinalScore", s);
			Assert.Contains("STCoin: " + Me.Coins, s);
		}
	

		[Fact]
		public void PlayJumpsUsesABoughtThunderPausesResumesAndQuitsWithoutUpload()
		{
			ReturningGuestWith(p => p.OpenItems[3] = 1);                     // a fire ball bought before
			Host.Run("tap CSNinja ClickOpenItem2", "wait 1");                  // a thunder ball for 800 coins
			Assert.Equal(1, Me.OpenItems[2]);
			Host.Run("tap CSBtnManager ClickNormalNextBtn", "wait 0.6", "tap CSBtnManager ClickPlayBtn");
			Assert.Contains("ObjOpenBtns2/Text: [ClickOpenBtn2]", Until("TrGameUI/STScore:", 8));
			CSEnemyInit track = UnityEngine.Object.FindObjectOfType<CSEnemyInit>();   // a big coin on the track: ten coins of one
			UnityEngine.Object.Instantiate(Array.Find(track.Prefabs, p => p.CompareTag("item_bigCoin")), CSNinja.singleNinja.transform.position, Quaternion.identity);
			Host.Run("wait 1");
			Assert.Equal(1.5f, CSNinja.singleNinja.CoinNum, 2);
			Host.Run("touch 700 300", "wait 0.2");
			Assert.True(CSNinja.singleNinja.transform.position.y > CSNinja.singleNinja.flUpYvalue);   // a jump
			string s = Host.Run("tap CSBtnManager ClickOpenBtn2", "tap CSBtnManager ClickOpenBtn1", "wait 0.3", "show");
			Assert.DoesNotContain("[ClickOpenBtn2]", s);
			Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(CSSkillFire)));   // the fires circle the ninja
			// With enemies in reach each fire throws; its replacement waits out its cooldown before it throws.
			List<GameObject> near = new List<GameObject>();
			for (int i = 0; i < 12; i++)
				near.Add(new GameObject("enemy") { transform = { position = CSNinja.singleNinja.transform.position + Vector3.right * (20 + 10 * i) } });
			PublicHolder.Instance.GlobalData.AllSmallEnemys.AddRange(near);
			CSSkillFire fresh = null;
			for (int i = 0; i < 60 && fresh == null; i++) {
				Host.Run("wait 0.05");
				fresh = UnityEngine.Object.FindObjectsOfType(typeof(CSSkillFire)).Cast<CSSkillFire>().FirstOrDefault(f => f.gameObject.activeSelf && f.IsInCD);
			}
			Assert.NotNull(fresh);
			Host.Run("wait 0.3");
			Assert.False(fresh.MarkAsDead);
			near.ForEach(UnityEngine.Object.Destroy);
			PublicHolder.Instance.GlobalData.isSkillReady = true;              // the sword's skill charged
			Host.Run("tap CSBtnManager ClickWeaponAttack", "wait 0.5");
			Assert.Equal(0.1f, Time.timeScale);                                // the skill's slow motion
			Host.Run("wait 2");
			Assert.Equal(1, Time.timeScale);
			s = Host.Run("tap CSBtnManager ClickPauseBtn", "wait 0.5", "show");
			Assert.Contains("[ClickResumeBtn]", s);
			Assert.Equal(0, Time.timeScale);
			Assert.Contains("STCountDownNumber: 3", Host.Run("tap CSBtnManager ClickResumeBtn", "show"));
			Assert.Contains("[ClickPauseBtn]", Host.Run("wait 3", "show"));
			Assert.Equal(1, Time.timeScale);
			Assert.Contains("[ClickResumeSceneToMenu]", Host.Run("pause", "wait 0.2", "show"));   // the app went to the background
			s = Host.Run("resume", "tap CSBtnManager ClickResumeSceneToMenu", "wait 1.5", "show");
			Assert.DoesNotContain("TrGameUI/STScore", s);
			Assert.Equal(0u, Me.BestScore);                                    // nothing uploaded
		}
	

		[Fact]
		public void ABoughtRushHornRushesAndEachHazardItPassesLeavesTheTrack()
		{
			ReturningGuestWith(p => p.OpenItems[0] = 1);                     // a rush horn bought before
			Host.Run("tap CSBtnManager ClickNormalNextBtn", "wait 0.6", "tap CSBtnManager ClickPlayBtn");
			Until("TrGameUI/STScore:", 8);
			FieldInfo rushing = typeof(CSNinja).GetField("isRushInputCtl", BindingFlags.Instance | BindingFlags.NonPublic);
			Assert.True(CSNinja.isOpenRush);
			HashSet<GameObject> seen = new HashSet<GameObject>();
			for (int i = 0; i < 150 && (bool)rushing.GetValue(CSNinja.singleNinja); i++) {   // till the rush slows down
				float passed = CSNinja.singleNinja.transform.position.x;        // a hazard left of here was passed a frame or more ago
				Host.Run("wait 0.1");
				foreach (GameObject g in PublicHolder.Instance.GlobalData.AllEnemys.Concat(PublicHolder.Instance.GlobalData.AllSmallEnemys)) {
					Assert.False(g.activeSelf && g.transform.position.x < passed, g.name + " left behind the rushing ninja");
					seen.Add(g);
				}
			}
			Assert.Contains(seen, g => g == null);                            // the ones passed are off the track
		}

		[Fact]
		public void ALoginElsewhereDuringTheRunEndsItInAForcedQuitBackToLoading()
		{
			ReturningGuestWith(p => { });
			Host.Run("tap CSBtnManager ClickNormalNextBtn", "wait 0.6", "tap CSBtnManager ClickPlayBtn");
			Until("TrGameUI/STScore:", 8);
			// The same account logs in on another device.
			Send(0, 1, "0", SystemInfo.deviceUniqueIdentifier);
			Until("[ClickSkipBtn]", 45);
			string s = Host.Run("tap CSContinueNinjaLogic ClickSkipBtn", "wait 1.5", "show");
			Assert.Contains("STForceHint: 账号已在别处登录，请重新登录( Error:-2)", s);
			Assert.DoesNotContain("STFinalScore", s);
			Host.Run("tap CSForceQuit ClickForceQuit", "wait 2");
			Assert.Equal("Loading", Application.loadedLevelName);
		}

		[Fact]
		public void TitleExamShortOfCoinsIsRefusedThenPaidItRunsToItsResult()
		{
			ReturningGuestWith(p => { p.Title = 2; p.Fame = 1500; p.Coins = 50; p.TitleMissions = new int[4]; });   // 下忍 who opened the school: no level reached
			Assert.Contains("TrNoMoney/STExamName: 中忍考试", Host.Run("tap CSBtnManager ClickOpenMenuTitle", "wait 0.5", "show"));
			Assert.Contains("STShowWord: 忍币不足", Host.Run("tap CSNinjaTitle ClickTitleExam", "wait 0.5", "show"));    // the server's -2
			Assert.Contains("ObjBuyCoin(Clone)", Host.Run("tap CSNinjaTitle ClickTitleExam", "wait 0.5", "show"));     // now the local check
			Assert.Equal(50UL, Me.Coins);
			lock (Host.Servers.Logic) {
				Me.Coins = 1000;
				Host.Servers.Logic.Players.Save();
			}
			EngineHost.SendApplicationQuit();
			Host.Run("wait 0.5");                                         // the server answers the quit's last requests
			GuestLogin();
			Host.Run("tap CSBtnManager ClickOpenMenuTitle", "wait 0.5", "tap CSNinjaTitle ClickTitleExam", "wait 0.5");
			Assert.Equal(900UL, Me.Coins);                                        // the exam's 100 coins
			Assert.True(PublicHolder.Instance.GlobalData.isTitleExam);
			// A death: the fail board, no pass; back goes to the menu, the title kept and the exam over.
			Assert.DoesNotContain("ObjResult/", Until("BtnBack/Text: [BackToTutorialScene]", 40));
			Assert.DoesNotContain("ObjSchool", Host.Run("tap CSTutorialHint BackToTutorialScene", "wait 2", "show"));
			Assert.Equal(2, Me.Title);
			Assert.Equal(0, Me.Exam);
			Host.Run("tap CSBtnManager ClickOpenMenuTitle", "wait 0.5", "tap CSNinjaTitle ClickTitleExam", "wait 0.5");
			Assert.Equal(800UL, Me.Coins);                                        // taken again
			// Played to the course's end: a double jump over the saw, under the line past the spider and the bamboo, up, double jumps over the blade and the bomb.
			Host.Run("wait 13", "touch 700 300", "wait 0.3", "touch 700 300", "wait 2.3", "touch 100 300", "wait 2.5", "touch 700 300",
				"wait 3.9", "touch 700 300", "wait 0.3", "touch 700 300", "wait 2.2", "touch 700 300", "wait 0.3", "touch 700 300");
			Assert.DoesNotContain("ObjResultFail", Until("BtnFinish/Text: [ClickFinishFirstTutorial]", 6));  // passed
			Assert.Contains("TrNewTitle/STTitleName: 中忍", Host.Run("tap CSFirstPassTutorial ClickFinishFirstTutorial", "wait 3", "show")); // the exam's title
			Assert.True(Me.TitleMissions[0] % 2 == 1);                            // 中忍 opens the first title-mission level
		}

		[Fact]
		public void NinjaWarsPanelEntersTheRunMenuOrCloses()
		{
			ReturningGuestWith(p => { });
			GameObject wars = Array.Find(EngineHost.Objects, g => g.name == "NinjaWars");   // opened as its opener would (none in the code)
			wars.SetActive(true);
			Assert.Contains("[ClickCoinEntry]", Host.Run("wait 0.2", "show"));
			Assert.DoesNotContain("[ClickCoinEntry]", Host.Run("tap CSNinjaWarsInterface ClickCoinEntry", "wait 0.5", "show"));
			Assert.False(wars.activeSelf);
			wars.SetActive(true);
			PublicHolder.Instance.GlobalData.theGameMode = GameMode.Battle;
			Host.Run("tap CSNinjaWarsInterface ClickCloseNinjaWars", "wait 0.2");
			Assert.Equal(GameMode.Normal, PublicHolder.Instance.GlobalData.theGameMode);
			Assert.Null(GameObject.Find("NinjaWars"));
		}

		[Fact]
		public void AfterAFriendsContinueAnOwnNinjaContinuesForJade()
		{
			ReturningGuestWith(p => { p.Title = 3; p.Fame = 1600; p.NinjaLv[1] = 1; });   // 中忍 owning a second ninja
			Host.Run("tap CSBtnManager ClickNormalNextBtn", "wait 0.6", "tap CSBtnManager ClickPlayBtn");
			Until("[ClickSkipBtn]", 45);
			Host.Run("tap CSContinueNinjaLogic ClickCtuCharacter0");            // a friend: free
			Assert.Contains("PSMoneyLogo/STContinuePrice: 3", Until("[ClickSkipBtn]", 45));
			Assert.DoesNotContain("[ClickSkipBtn]", Host.Run("wait 1", "tap CSContinueNinjaLogic ClickCtuCharacter0", "wait 0.5", "show"));
			Assert.Equal(12UL, PublicHolder.Instance.GlobalData.Bank.Jades);   // FinishGame3 keeps it
		}
	}
}
