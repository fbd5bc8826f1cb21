/*
 * Drives the game's friend, gift, add-by-id, rank-pool, share and invite screens through typed
 * host lines, checking both what the screens dump and what the server's player records hold. Most
 * tests log in the device's guest, make other players through direct server calls, then restart
 * the guest with Again so the game reads the new friends and ranks at its start. Send answers rows
 * whose fields are compared as strings, while Host.Run answers the screen text printed by each
 * show.
 */
extern alias server;
using System;
using Example;
using server::GameServer;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The social jobs: the device's returning guest among other players, each made as the
	/// game makes them (another device's guest logging in, naming itself, playing a run).
	/// </summary>
	public class SocialJobTests : JobTest
	{
		/// <summary>The device's guest starts again (the game reads friends and ranks at its start).</summary>
		static string Again()
		{
			// Quitting first makes the next login a fresh start, so friends and scores written
			// since the last start are read again.
			UnityEngine.EngineHost.SendApplicationQuit();
			return GuestLogin();
		}

		/// <summary>
		/// Each update gets a second's wait so its server reply has landed before the single show
		/// dumps the screen that the tests search.
		/// </summary>
		static string Friends() { return Host.Run("tap CSNinja UpdateRankCompetition", "wait 1", "tap CSNinja UpdateFriendList", "wait 1", "show"); }

		[Fact]
		public void FriendListInScoreOrderCardAndDelete()
		{
			GuestLogin();
			Befriend(Other("Kaede", 3000));
			Befriend(Other("Jiro", 5000));
			Again();
			string s = Friends();
			// Jiro's 5000 beats Kaede's 3000, so his row must come first; the first half also
			// fails if Jiro is missing.
			Assert.True(s.IndexOf("STName: Jiro") >= 0 && s.IndexOf("STName: Jiro") < s.IndexOf("STName: Kaede"), s);
			Assert.Contains("STScore: 5000", s);
			s = Host.Run("tap CSFriend ClickFriendBtn", "wait 0.5", "tap CSFriendWindow ClickShowDelFriend", "show");
			Assert.Contains("STFriName: Jiro", s);
			Assert.Contains("STDelFriendDes: 确定删除好友Jiro  吗？", s);
			s = Host.Run("tap CSFriendWindow ClickCancelDelFriend", "show");
			Assert.DoesNotContain("STDelFriendDes", s);
			// The prompt is opened again because cancel closed it; after the delete only Kaede's
			// row may remain.
			s = Host.Run("tap CSFriendWindow ClickShowDelFriend", "tap CSFriendWindow ClickDelFriend", "wait 1", "show");
			Assert.Contains("删除好友成功！", s);
			Assert.DoesNotContain("STName: Jiro", s);
			Assert.Contains("STName: Kaede", s);
		}
	
		/// <summary>
		/// Reads player p's mailbox (request 9) and counts rows whose first field is 0, the gifts;
		/// friend requests come back as kind 1.
		/// </summary>
		static int Gifts(uint p) { return Send(p, 9, "", "0").FindAll(r => r[0] == "0").Count; }

		[Fact]
		public void GiftOnAFriendsRowReachesHisMailboxOnceIn90Minutes()
		{
			GuestLogin();
			uint kaede = Other("Kaede", 3000);
			Befriend(kaede);
			Again();
			Friends();
			// The second tap falls inside the cooldown, so exactly one gift must arrive.
			string s = Host.Run("tap CSFriend ClickSendEnergyBtn", "wait 1", "tap CSFriend ClickSendEnergyBtn", "wait 1", "show");
			Assert.Equal(1, Gifts(kaede));
			// 01:29:5 matches 1:29:50 to 1:29:59 left, allowing up to ten seconds between the send
			// and the show.
			Assert.Contains("CSFriend(Clone)/STTimeLeft: 01:29:5", s);
			Send(Me(), 7, "", kaede.ToString()); // the server keeps the 90 minutes too
			Assert.Equal(1, Gifts(kaede));
		}

		[Fact]
		public void RefusingGiftsOnTheOwnRowStopsThem()
		{
			GuestLogin();
			uint kaede = Other("Kaede", 3000);
			Befriend(kaede);
			// 6000 over Kaede's 3000 puts the guest's own row first, so the first send button
			// found is on that row and opens the refuse dialog instead of sending.
			Play(Me(), 6000); // the own row comes first
			Again();
			Friends();
			Host.Run("tap CSFriend ClickSendEnergyBtn", "wait 0.5", "tap CSAcceptEnergy ClickRejectEnergy", "wait 0.5");
			Send(kaede, 7, "", Me().ToString());
			// Kaede's direct send after the refusal must leave no gift rows in the guest's
			// mailbox.
			Assert.Equal(0, Gifts(Me()));
		}
	
		/// <summary>
		/// Ids are shown and typed in encrypted form, so expected text is built with the game's own
		/// Encrypt.
		/// </summary>
		static string Encrypted(uint id) { return PublicHolder.Instance.GlobalData.Encrypt(id).ToString(); }

		static string AddById(string typed)
		{
			// The short wait lets the field take the typed text before add is tapped; the longer
			// one lets the server reply before the dump.
			return Host.Run("tap CSAddFriend ClickEnterFriendID", "type " + typed, "wait 0.2", "tap CSAddFriend ClickAddFriend", "wait 1", "show");
		}

		[Fact]
		public void AddByTypedIdPutsARequestInTheOtherMailbox()
		{
			ReturningGuest();
			uint kaede = Other("Kaede", 0);
			Assert.Contains("STMyID: " + Encrypted(Me()), Host.Run("tap CSBtnManager ClickAddFriendWithID", "wait 1", "show"));
			Assert.Contains("已向ID为 " + Encrypted(kaede) + "  的玩家发出邀请", AddById(Encrypted(kaede)));
			// The request lands in Kaede's mailbox as a kind 1 row whose second field is the
			// sender's plain id.
			Assert.Contains(Send(kaede, 9, "", "0"), r => r[0] == "1" && r[1] == Me().ToString());
			Assert.Contains("STShowWord: 不能添加自己为好友", AddById(Encrypted(Me())));
			Assert.Contains("STShowWord: ID非法", AddById("123"));
		}
	
		[Fact]
		public void RankPoolCountdownsAndTheRewardOnceTheClockPassesThePoolsEnd()
		{
			GuestLogin();
			Other("Kaede", 3000);
			Play(Me(), 5000);
			Again();
			string s = Host.Run("tap CSNinja UpdateRankCompetition", "wait 1", "show");
			Assert.Contains("STPoolName: 新手组", s);
			Assert.True(s.IndexOf("CSFriend_Rank(Clone)/STScore: 5000") < s.IndexOf("CSFriend_Rank(Clone)/STScore: 3000"), s);
			Assert.Matches("STTimeLeft: [0-9]+小时", s); // the pools close at 23:55
			Assert.Equal("", Host.Run("tap CSRankNextBonusCD ClickShowRankRewardNum", "wait 0.2", "tap CSRankRewardNum ClickCloseSelf"));
			// The stand-in's clock to 14 s before midnight: the pools have closed; the next opens at midnight.
			DateTime now = Host.Servers.Logic.Now;
			// Moves the clock by the hours from now to 14 s before next midnight, formatted
			// invariantly so the decimal point parses; at 20:00 this is about 3.996 hours.
			Host.Run("clock " + (now.Date.AddDays(1).AddSeconds(-14) - now).TotalHours.ToString(System.Globalization.CultureInfo.InvariantCulture));
			Again();
			// Just after the restart the countdown to the next pool must be under ten seconds.
			Assert.Matches("STCDTimeLeft: 0[0-9]秒", Host.Run("tap CSNinja UpdateRankCompetition", "wait 0.7", "show"));
			// Waiting 8 s passes midnight, which brings up the reward for the closed pool.
			s = Host.Run("wait 8", "tap CSRankBonus ClickConfirmScore", "wait 1", "show");
			Assert.Contains("STCoinAdd: +3000", s);
			Assert.Equal("", Host.Run("tap CSRankBonus ClickShareBtn", "wait 0.8", "tap CSShareLogic ClickCloseShareBtn")); // a share from the reward
			s = Host.Run("tap CSRankBonus ClickAcceptRankBonus", "wait 0.5", "show");
			// The coins shown after accepting must match the server's stored coins.
			Assert.Contains("STCoin: " + Host.Servers.Logic.Players.Find(Me()).Coins, s);
			s = Host.Run("tap CSNinja UpdateRankCompetition", "wait 1.5", "show");
			Assert.Contains("STPoolName: 青铜组", s);
			Assert.Contains("STDescribe: 上周【新手】1-20名的玩家会晋级到此组", s);
			Assert.Equal("", Host.Run("tap CSNewRankStartBoard ClickSure"));
		}
	
		/// <summary>Runs the lines; answers what the game logged meanwhile.</summary>
		static string Logged(params string[] lines)
		{
			// Console.Error is swapped for a buffer while EchoLog is on; the finally restores both
			// even if a line throws, so later tests log as before.
			System.IO.TextWriter err = Console.Error;
			System.IO.StringWriter log = new System.IO.StringWriter();
			Console.SetError(log);
			UnityEngine.EngineHost.EchoLog = true;
			try { Host.Run(lines); }
			finally { UnityEngine.EngineHost.EchoLog = false; Console.SetError(err); }
			return log.ToString();
		}

		[Fact]
		public void ShareCapturesTheScreenForThePluginAndCountsForTheShareActivity()
		{
			ReturningGuest();
			Host.Run("tap CSNinja ClickShareBtn", "wait 0.8");
			string log = Logged("tap CSShareLogic ClickSentToFriend", "tap CSShareLogic ClickDownloadYixin", "tap CSShareLogic ClickSentToWXCircle", "wait 0.3");
			Assert.Contains("IsYxAppInstalledEx", log); // no Yixin app: the download box, its button opens the download page
			Assert.Contains("OpenURL: http://www.yixin.im/", log);
			Assert.Contains("EncodeToPNG CaptureScreen", log);
			Assert.Contains("[java] java.lang.Object.ShareImageToWx", log);
			Assert.Equal(3, Host.Servers.Logic.Players.Find(Me()).Activities.Find(a => a.Type == 2).Status); // the share activity's reward is ready
			// The first tap closes the share panel; the second finds none, and that message is all
			// the run returns.
			Assert.Equal("no active CSShareLogic\n", Host.Run("tap CSShareLogic ClickCloseShareBtn", "wait 0.2", "tap CSShareLogic ClickCloseShareBtn"));
		}

		[Fact]
		public void AGuestAskedToInviteContactsGetsTheBindPrompt()
		{
			ReturningGuest();
			string s = Host.Run("tap CSBtnManager ClickAddFriendWithID", "wait 1", "tap CSAddFriend ClickChangeToYixinInvite", "wait 0.5", "show");
			Assert.Contains("BtnWebLogin/Text: [ClickWebLogin]", s); // the messenger's login, to bind the guest
		}

		// A messenger account logs in on its own device through the app's code.
		static void AppLoginOnItsDevice(string account)
		{
			// A device id and a fresh prefs file per account keep one account's saved login from
			// being reused by the next.
			System.Environment.SetEnvironmentVariable("UNITY_DEVICE_ID", "device-" + account);
			UnityEngine.EngineHost.PlayerPrefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
			Host.Start("--yixin-app");
			// Waits for the boot, picks the first server in the list, then hands over to the
			// account's login.
			Host.Run("wait 1.5", "tap 0", "wait 0.5");
			AppLogin(account);
		}

		[Fact]
		public void AMessengerAccountsStartAddsItsContactsWhoPlay()
		{
			AppLoginOnItsDevice("alice");
			AppLoginOnItsDevice("bob");
			PlayerState alice = Host.Servers.Logic.Players.Find(1, "alice"), bob = Host.Servers.Logic.Players.Find(1, "bob");
			// Bob, starting second, must have added Alice from his contacts with method 1, and
			// Alice must have Bob in return.
			Assert.Contains(bob.Friends, f => f.Id == alice.Id && f.AddMethod == 1);
			Assert.Contains(alice.Friends, f => f.Id == bob.Id);
		}

		[Fact]
		public void InvitingAContactPays500CoinsOnceAndASecondInviteIsRefused()
		{
			AppLoginOnItsDevice("bob");
			UnityEngine.EngineHost.SendApplicationQuit();
			Host.Start("--yixin-app");	// a returning player: logged in from the saved tokens, into the menu
			string s = Host.Run("wait 1.5", "tap 0", "wait 3", "tap CSBtnManager ClickAddFriendWithID", "wait 1", "tap CSAddFriend ClickChangeToYixinInvite", "wait 1", "show");
			Assert.Contains("CSFriend_Invite(Clone)/STName: contact1", s);
			s = Host.Run("tap CSFriend_Invite ClickSendInviteBtn", "wait 1.5", "show");
			Assert.Contains("成功邀请 [contact1] ,获得500忍币 1个饭团", s);
			Assert.Contains("STCoin: 1500", s);
			// A second invite to the same contact is refused with an already-invited message.
			Assert.Contains("已经邀请过contact1", Host.Run("tap CSFriend_Invite ClickSendInviteBtn", "wait 1.5", "show"));
		}
	}
}
