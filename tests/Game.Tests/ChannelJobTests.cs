/*
 * Drives the example client through Host.Run scripts to test channel logins end to end. Each test
 * starts with an option that picks the app or a store channel, taps login buttons, and sends the
 * callbacks the app or a store SDK would send. It then checks three things: the show dump of the
 * screen, the server's player records in Host.Servers.Logic, and the tokens kept in PlayerPrefs. A
 * restart is a SendApplicationQuit followed by another start, so prefs and the players' file carry
 * over within one test.
 */
extern alias server;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Channel logins and the device's part: the messenger's web and
	/// app logins, saved tokens, the store SDKs' callbacks, the login dialogs and the bind in game.
	/// </summary>
	public class ChannelJobTests : JobTest
	{
		/// <summary>
		/// A node of the game screen; its presence in a show dump means the login got through, and
		/// its absence means the client is still at login.
		/// </summary>
		const string InGame = "NinjaUI/STCoin";

		public ChannelJobTests()
		{
			// Gives each test instance (xUnit builds one per test) its own UNITY_DATA_PATH, a new
			// random name under the temp directory, alongside the prefs and players' paths JobTest
			// sets.
			System.Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		}

		// Starts with the options and picks the server: the login screen.
		static void Ready(params string[] options)
		{
			Host.Start(options);
			// The same opening taps as GuestLogin and BindInGame, so a change to start-up timing
			// must be made in all three.
			Host.Run("wait 1.5", "tap 0", "wait 0.5");
		}

		/// <summary>
		/// Channel accounts are looked up with key 1 whatever SnType the asserts expect; guests use
		/// key 0 with the device id.
		/// </summary>
		static server::GameServer.PlayerState Account(string snId) { return Host.Servers.Logic.Players.Find(1, snId); }

		[Fact]
		public void WebLoginWithoutTheAppEntersTheGameWithTheFriendList()
		{
			Ready();
			string s = Host.Run("tap CSLoading ClickYixinLogin", "wait 0.3", "show");
			Assert.Contains("BtnWebLogin/Text: [ClickWebLogin]", s);
			s = Host.Run("tap CSQuickLoadingYixin ClickWebLogin", "wait 4", "show");
			Assert.Contains(InGame, s);
			Assert.Equal(1, Account("yixin01").SnType);
			Assert.Empty(PublishChannelHandler.Singleton.InGameFriends); // the first channel account: no other plays yet
			// All three friends count as not in game, since no other account has logged in through
			// this channel in this test's players' file.
			Assert.Equal(3, PublishChannelHandler.Singleton.NotInGameFriends.Count);
			// This saved refresh token is what lets the next start log in without the dialog.
			Assert.NotEqual("", PlayerPrefs.GetString("RefreshTokenYixin"));
		}

		[Fact]
		public void AppLoginTakesThePluginsCodeAndARefusalStaysOnTheLoginScreen()
		{
			Ready("--yixin-app");
			// -2 is sent as the plugin's failure code; the login button stays, and with the app
			// option there is no web login button.
			string s = Host.Run("tap CSLoading ClickYixinLogin", "wait 0.3", "send PublishChannelHandler HandleFailedOauthCode -2", "wait 0.3", "show");
			Assert.Contains("[ClickYixinLogin]", s);
			Assert.DoesNotContain("[ClickWebLogin]", s);
			Host.Run("wait 1.5");
			Assert.Contains(InGame, AppLogin("yixin02"));
			Assert.NotNull(Account("yixin02"));
		}

		[Fact]
		public void SecondStartLogsInFromSavedTokensAndReadsIconsFromTheCache()
		{
			Ready("--yixin-app");
			AppLogin("yixin03");
			string icon = Path.Combine(Application.persistentDataPath, "yixin03.png");
			System.DateTime cached = File.GetLastWriteTimeUtc(icon);
			Assert.True(File.Exists(icon));
			// Quit then Ready is a restart with the same files: the saved tokens log in with no
			// taps, which is the second login the server counts.
			EngineHost.SendApplicationQuit();
			Ready("--yixin-app");
			Assert.Contains(InGame, Host.Run("wait 3", "show"));
			Assert.Equal(2, Account("yixin03").Logins);
			Assert.Equal(cached, File.GetLastWriteTimeUtc(icon));	// not downloaded again
		}

		[Fact]
		public void ExpiredRefreshTokenFallsBackToTheLogin()
		{
			Ready("--yixin-app");
			AppLogin("yixin04", 1);
			// Moves the clock far enough that the saved refresh token is out of date, so the next
			// start's automatic login fails.
			Host.Run("clock 800");
			EngineHost.SendApplicationQuit();
			Ready("--yixin-app");
			string s = Host.Run("wait 1", "show");
			Assert.DoesNotContain(InGame, s);
			Assert.Contains("[ClickYixinLogin]", s);
			// The login screen still takes the app's auth-code callback with no tap.
			Assert.Contains(InGame, Host.Run("send PublishChannelHandler OnGetAuthCode code-yixin04", "wait 3", "show"));
		}

		[Theory]
		[InlineData("Oppo", 10)]
		[InlineData("360", 4)]
		public void StoreLoginGoesThroughTheSdksCallback(string channel, int snType)
		{
			// Store channels show their SDK login under TrBtnOtherChannel and no guest button;
			// each InlineData row gives the SnType its account gets.
			Ready("--channel", channel);
			string s = Host.Run("show");
			Assert.Contains("TrBtnOtherChannel/Text: [ClickYixinLogin]", s);
			Assert.DoesNotContain("[ClickGuestLogin]", s);
			s = Host.Run("tap CSLoading ClickYixinLogin", "wait 0.3",
				"send SdkU3dCallbackMessage OnSdkMsgCallback {\"callbackType\":\"OnLoginDone\",\"code\":0,\"data\":\"\"}", "wait 3", "show");
			Assert.Contains(InGame, s);
			Assert.Equal(snType, Account("store01").SnType);
			// One comparison covers both rows: the second row must have a non-empty token under
			// the channel's own key, and the first row must have none.
			Assert.Equal(channel == "360", PlayerPrefs.GetString("RefreshTokenChannel_" + channel) != "");	// only 360 has tokens, under its own keys
		}

		[Fact]
		public void EgameLogsInAsTheMessengerDoes()
		{
			// This channel uses the same dialog and web login as the no-app test, but it gives
			// SnType 3 and keeps its token under its own key.
			Ready("--channel", "Egame");
			Host.Run("tap CSLoading ClickYixinLogin", "wait 0.3", "tap CSQuickLoadingYixin ClickWebLogin");
			Assert.Contains(InGame, Host.Run("wait 4", "show"));
			Assert.Equal(3, Account("yixin01").SnType);
			Assert.NotEqual("", PlayerPrefs.GetString("RefreshTokenEgame"));
		}

		[Fact]
		public void GuestWithProgressIsAskedToTransferItToTheMessengerAccount()
		{
			GuestLogin("--yixin-app");
			uint guest = Host.Servers.Logic.Players.Find(0, SystemInfo.deviceUniqueIdentifier).Id;
			EngineHost.SendApplicationQuit();
			Ready("--yixin-app");
			// 1.5 s rather than the default 3 stops while the transfer prompt is open.
			string s = AppLogin("yixin05", 1.5f);
			Assert.Contains("[ClickTransferSure]", s);
			// Confirming moves the guest's record: the channel account keeps the guest's Id and
			// gains a login, and no guest record remains for the device.
			Assert.Contains(InGame, Host.Run("tap CSLoading ClickTransferSure", "wait 4", "show"));
			Assert.Equal(guest, Account("yixin05").Id);
			Assert.Equal(2, Account("yixin05").Logins);	// the guest's first, then one after the switch
			Assert.Null(Host.Servers.Logic.Players.Find(0, SystemInfo.deviceUniqueIdentifier));
		}

		[Fact]
		public void TransferCancelLogsInWithoutTheGuestsProgress()
		{
			GuestLogin("--yixin-app");
			EngineHost.SendApplicationQuit();
			Ready("--yixin-app");
			AppLogin("yixin06", 1.5f);
			// Cancelling still enters the game but leaves the guest's record in place.
			Assert.Contains(InGame, Host.Run("tap CSLoading ClickTransferCancel", "wait 6", "show"));
			Assert.NotNull(Host.Servers.Logic.Players.Find(0, SystemInfo.deviceUniqueIdentifier));
			Assert.Equal(1, Account("yixin06").Logins);
		}

		[Fact]
		public void CoverDialogAndCustomerServiceFromTheLoginScreen()
		{
			Ready("--yixin-app");
			string s = Host.Run("tap CSLoading ClickCustomerService", "wait 0.2", "show");
			Assert.Contains("ObjCustomerServicePart/Text: 客服", s);
			Assert.DoesNotContain("[ClickWebLogin]", s);
			Host.Run("tap CSQuickLoadingYixin ClickCloseQuickLoading");
			AppLogin("yixin07", 1);
			EngineHost.SendApplicationQuit();
			// Set between runs so the next start offers the guest-to-channel button instead of
			// logging in at once.
			PlayerPrefs.SetString("isNeedToCheckSnAccountExit", "1");
			Ready("--yixin-app");
			Assert.Contains("[ClickGuestToYixin]", Host.Run("wait 1.5", "show"));
			Assert.Contains(InGame, Host.Run("tap CSLoading ClickGuestToYixin", "wait 3", "show"));
		}

		// A returning guest in the menu binds the messenger account in the settings (the app answers).
		static string BindInGame(string account)
		{
			Host.Run("wait 1.5", "tap 0", "wait 0.5", "tap CSLoading ClickGuestLogin", "wait 4", "tap CSBtnManager ClickSetting", "wait 0.3");
			return Host.Run("tap CSSetting ClickYixinLogin", "wait 0.3", "send PublishChannelHandler OnGetAuthCode code-" + account, "wait 3", "show");
		}

		[Fact]
		public void GuestBindsInGameAndTheProgressMovesToTheNewAccount()
		{
			ReturningGuest("--yixin-app");
			uint guest = Host.Servers.Logic.Players.Find(0, SystemInfo.deviceUniqueIdentifier).Id;
			EngineHost.SendApplicationQuit();
			// Host.Start alone, since BindInGame does the server pick itself.
			Host.Start("--yixin-app");
			Assert.Contains("[ClickTransferSure]", BindInGame("yixin09"));
			// After confirming, the client goes back through server selection, hence the second
			// tap 0.
			Host.Run("tap CSGuestToYixin ClickTransferSure", "wait 1.5", "tap 0");
			Assert.Contains(InGame, Host.Run("wait 4", "show"));
			Assert.Equal(guest, Account("yixin09").Id);
		}

		[Fact]
		public void GuestBindsThroughTheWebLoginToAnExistingAccountWhichIsThenUsed()
		{
			Ready();
			Host.Run("tap CSLoading ClickYixinLogin", "wait 0.3", "tap CSQuickLoadingYixin ClickWebLogin", "wait 4");
			uint existing = Account("yixin01").Id;
			EngineHost.SendApplicationQuit();
			PlayerPrefs.DeleteAll();	// a guest on this device from now on
			GuestLogin();
			EngineHost.SendApplicationQuit();
			Host.Start();
			// The same steps as BindInGame, but without the app option the settings login opens
			// the web login dialog.
			Host.Run("wait 1.5", "tap 0", "wait 0.5", "tap CSLoading ClickGuestLogin", "wait 4", "tap CSBtnManager ClickSetting", "wait 0.3");
			Assert.Contains("[ClickWebLogin]", Host.Run("tap CSSetting ClickYixinLogin", "wait 0.3", "show"));	// no app: the web login
			string s = Host.Run("tap CSQuickLoadingYixin ClickWebLogin", "wait 3", "show");
			Assert.Contains("[ClickGuestToYixin]", s);
			Assert.DoesNotContain("[ClickWebLogin]", s);
			// Choosing the existing account makes the client play as it: myId becomes that
			// account's Id, not the guest's.
			Host.Run("tap CSGuestToYixin ClickGuestToYixin", "wait 1.5", "tap 0", "wait 5");
			Assert.Equal(existing, PublicHolder.Instance.GlobalData.myId);
		}

		[Fact]
		public void ChangeAccountInGameClearsTheLoginAndGoesBackToTheLoginScreen()
		{
			Ready("--yixin-app");
			AppLogin("yixin12");
			EngineHost.SendApplicationQuit();
			Ready("--yixin-app");
			string s = Host.Run("wait 5", "tap CSBtnManager ClickSetting", "wait 0.3", "show");
			Assert.Contains("[ClickChangeYixinID]", s);
			s = Host.Run("tap CSSetting ClickChangeYixinID", "wait 1.5", "tap 0", "wait 1", "show");
			Assert.Contains("[ClickYixinLogin]", s);
			Assert.DoesNotContain(InGame, s);
			// Changing account empties the saved refresh token, so the next start won't log back
			// in.
			Assert.Equal("", PlayerPrefs.GetString("RefreshTokenYixin"));
		}

		[Fact]
		public void GuestLoginClearsTheSavedChannelTokens()
		{
			Ready("--yixin-app");
			AppLogin("yixin11", 1);
			EngineHost.SendApplicationQuit();
			// Emptied so the restart stops at the login screen and the guest button can be tapped.
			PlayerPrefs.SetString("RefreshTokenYixin", "");	// no auto-login: the guest button
			Ready("--yixin-app");
			Host.Run("tap CSLoading ClickGuestLogin", "wait 0.5");
			Assert.Equal("", PlayerPrefs.GetString("AcessTokenYixin"));
			Assert.Equal("0", PlayerPrefs.GetString("GASUserNameYixin"));
		}
	}
}
