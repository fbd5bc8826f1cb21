using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start: the example's scenes, the real scripts and the stand-in
	/// servers, driven by typed lines as a player would.
	/// </summary>
	public class StartJobTests : JobTest
	{
		// What the game itself sends once the device's guest has played before: tutorial 0 passed (its reward: 5 jade) and a name.
		static void ReturningPlayer(string name)
		{
			uint id = uint.Parse(Send(0, 1, "0", SystemInfo.deviceUniqueIdentifier)[0][0]);
			Send(id, 14, "", "0");
			Send(id, 22, "", name);
		}

		[Fact]
		public void BootShowsTheServerListAndAPickShowsTheLoginButtons()
		{
			Host.Start();
			Assert.Contains("0/STServerBtnName: Local", Host.Run("wait 1.5", "show"));
			string s = Host.Run("tap 0", "wait 0.5", "show");
			Assert.DoesNotContain("STServerBtnName", s);
			Assert.Contains("[ClickGuestLogin]", s);
			Assert.Contains("[ClickYixinLogin]", s);
		}

		[Fact]
		public void MaintenanceShowsItsDialogWithTheServerText()
		{
			Host.Start("--maintenance", "维护中，请稍后");
			string s = Host.Run("wait 1.5", "show");
			Assert.Contains("SystemMaintenance/Title: SystemMaintenance", s);
			Assert.Contains("STSystemMaintenance: 维护中，请稍后", s);
			Assert.DoesNotContain("[ClickGuestLogin]", s);
		}

		[Fact]
		public void NewerPublishedVersionShowsTheUpdateDialog()
		{
			Host.Start("--version", "1.0.3");
			string s = Host.Run("wait 1.5", "show");
			Assert.Contains("NewVersion/Title: NewVersion", s);
			Assert.Contains("[ClickLaterUpdateGame]", s); // only the patch differs: the update may wait
			s = Host.Run("tap CSLoading ClickLaterUpdateGame", "wait 0.5", "show");
			Assert.DoesNotContain("NewVersion", s);
			Assert.Contains("[ClickGuestLogin]", s);
		}

		[Fact]
		public void GuestLoginEntersTheGameAndTheMenuShowsNameCoinsAndJade()
		{
			Host.Start("--version", "1.0.0");
			ReturningPlayer("Hanzo");
			string s = Host.Run("wait 1.5", "tap CSLoading ClickGuestLogin", "wait 4", "show");
			Assert.Equal("Game", Application.loadedLevelName);
			Assert.Contains("STCoin: 1000", s);
			Assert.Contains("STJade: 15", s);
			Assert.Contains("STDaysOfReward: (1/7)", s); // the first pop-up of the login chain
			// Claim it and close the notice: the rank board names the player.
			s = Host.Run("tap CS7DaysReward ClickGet7DaysReward", "wait 1", "tap CS7DaysReward ClickConfirmGetReward",
				"wait 1", "tap CSOnlineNotice ClickCloseNotice", "wait 1", "show");
			Assert.Contains("STName: Hanzo", s);
		}

		[Fact]
		public void FrozenAccountShowsItsDialog()
		{
			Host.Start("--frozen");
			string s = Host.Run("wait 1.5", "tap 0", "wait 0.5", "tap CSLoading ClickGuestLogin", "wait 2", "show");
			Assert.Equal("Loading", Application.loadedLevelName);
			Assert.Contains("FrozenAccount/Title: FrozenAccount", s);
			Assert.Contains("STFreezeReason: 你的账号已被冻结", s);
			Assert.Contains("STUnFreezeTime: 于 20300101000000 将被解禁", s);
		}

		[Fact]
		public void UnreachableServerShowsTheNoNetworkDialog()
		{
			Host.Start("--no-server");
			Assert.Contains("NotNetBeforeMaintenance/Title: NotNetBeforeMaintenance", Host.Run("wait 1.5", "show"));
		}
	}
}
