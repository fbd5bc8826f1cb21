/*
 * Drives the shop screens of a player who has already passed the tutorial, end to end. Each test
 * calls Menu first: it starts the host, creates and seeds the server's only account, and logs the
 * client in. The test then taps the game's own handlers by script and method name through
 * Host.Run, and checks both the screen text and the account the server kept. Some tests change
 * Player directly after login, so the client still counts on money the server no longer has and
 * must roll back when refused. Others step the server's clock with "clock" (in hours), quit and
 * start again to see what a later login shows.
 */
extern alias server;
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using PlayerState = server::GameServer.PlayerState;

namespace Game.Tests
{
	/// <summary>
	/// The shop from the menu of a returning player: the example's boards, the real
	/// scripts and the stand-in servers keeping the bank, ninjas, swords, dragons and items.
	/// </summary>
	public class ShopJobTests : JobTest
	{
		/// <summary>
		/// Single throws unless the server holds exactly one account, so it only works after Menu
		/// and while no other player has logged in.
		/// </summary>
		static PlayerState Player { get { return Host.Servers.Logic.Players.Accounts.Values.Single(); } }

		// A player who passed the tutorial before (as the game leaves him), set up by seed, logs in
		// as the device's guest or, through the messenger app's code, as that channel account.
		static string Menu(Action<PlayerState> seed = null, string channelId = null)
		{
			// Only the channel account starts the host with this option; a guest run starts with
			// none.
			Host.Start(channelId == null ? new string[0] : new[] { "--yixin-app" });
			// The account is logged in on the server before the client starts, with channel 0 for
			// the device id and 1 for a channel account. Passed.Add(0) marks the tutorial done,
			// and seed runs last, so it can override any field before the game first asks.
			PlayerState p = Host.Servers.Logic.Players.Login(channelId == null ? (byte)0 : (byte)1, channelId ?? SystemInfo.deviceUniqueIdentifier);
			p.Passed.Add(0);
			seed?.Invoke(p);
			// A guest taps its login button at once; a channel account stops at the login screen
			// and AppLogin finishes through the messenger code.
			if (channelId == null)
				return Host.Run("wait 1.5", "tap 0", "wait 0.5", "tap CSLoading ClickGuestLogin", "wait 2.5", "show");
			Host.Run("wait 1.5", "tap 0", "wait 0.5");
			return AppLogin(channelId);
		}

		/// <summary>
		/// The offer's index is appended to the handler's name, so Buy(2) taps ClickBuyView2 before
		/// confirming.
		/// </summary>
		static string Buy(int offer) { return Host.Run("tap CSBtnManager ClickShowJade", "wait 0.3", "tap CSBuyDialog ClickBuyView" + offer, "tap CSBuyDialog ClickConfirmBuyJade", "wait 0.8", "show"); }

		[Fact]
		public void GuestSeesTheGoodsAndIsAskedToBindYixin()
		{
			Menu();
			string s = Host.Run("tap CSBtnManager ClickShowJade", "wait 0.3", "show");
			Assert.Contains("STBuyNum0: x60", s);
			Assert.Contains("STBuyCost5: 648", s);
			s = Host.Run("tap CSBuyDialog ClickBuyView2", "show");
			Assert.Contains("TrConfirmToBuy/STBuyJadeNum: 750", s);
			Assert.Contains("TrConfirmToBuy/STBuyJadeCost: ￥68", s);
			s = Host.Run("tap CSBuyDialog ClickConfirmBuyJade", "wait 0.5", "show");
			Assert.Contains("[ClickChangeToYixin]", s);
			Assert.DoesNotContain("TrConfirmToBuy", s);
		}

		[Fact]
		public void ChannelAccountPaysOnlyForAnOrderThePayServerMarksPaid()
		{
			Assert.Contains("STJade: 10", Menu(null, "yx7"));
			Buy(0);
			string s = Host.Run("send PublishChannelHandler NativePayCallBack 0", "wait 1", "show");
			Assert.Contains("STJade: 10", s);  // unpaid: no jade
			Assert.Equal(10UL, Player.Jade);
			Buy(0);
			Host.Servers.Pay.MarkPaid("order2");
			s = Host.Run("send PublishChannelHandler NativePayCallBack 0", "wait 1", "show");
			Assert.Contains("TrBuyReceived/STReceivedNum: 60", s);
			Assert.Contains("STJade: 70", s);
			Assert.False(PublicHolder.Instance.GlobalData.SwordList[(int)SwordName.GuangShoujian].IsLocked);
		}

		[Fact]
		public void JadeToCoinsDoublesTheFirstExchangeThenTooLittleJadeOpensThePrompt()
		{
			Menu();
			// With no seed the guest holds 1000 coins and 10 jade. The first exchange shows 2000
			// instead of the usual amount, giving 1000 + 2000 = 3000 coins and 10 - 10 = 0 jade.
			string s = Host.Run("tap CSBtnManager ClickShowCoins", "wait 0.3", "tap CSBuyDialog ClickBuyView0", "show");
			Assert.Contains("STCoinNum: 2000", s);
			s = Host.Run("tap CSBuyDialog ClickConfirmChangeCoin", "wait 0.8", "tap CSBuyDialog ClickBuySuccess", "wait 0.3", "show");
			Assert.Contains("STCoin: 3000", s);
			Assert.Contains("STJade: 0", s);
			s = Host.Run("tap CSBtnManager ClickShowCoins", "wait 0.3", "tap CSBuyDialog ClickBuyView0", "tap CSBuyDialog ClickConfirmChangeCoin", "wait 0.8", "show");
			Assert.Contains("STBuyDes: 勾玉不够", s);
			Assert.Equal(3000UL, Player.Coins);
			// The clock moves a day ahead, then the quit and a new Menu start a fresh session for
			// which the doubled first exchange counts again.
			Host.Run("clock 24");
			EngineHost.SendApplicationQuit();
			Menu();                                                            // the next day the first exchange is doubled again
			Assert.Contains("STCoinNum: 2000", Host.Run("tap CSBtnManager ClickShowCoins", "wait 0.3", "tap CSBuyDialog ClickBuyView0", "show"));
		}

		[Fact]
		public void RiceBallsCost20JadeAndTheReminderReachesTheServer()
		{
			// Two taps 0.8 s apart: 30 - 20 leaves 10 jade, and energy goes from 2 to the maximum
			// of 5, both on the server and in the client's EnergySystem.
			Menu(p => { p.Energy = 2; p.Jade = 30; });
			string s = Host.Run("tap CSBtnManager ClickShowSoul", "wait 0.3", "show");
			Assert.Contains("p_buyEnergy(Clone)/Title", s);
			s = Host.Run("tap CSEnergyControl ClickFunTuanBtn", "wait 0.8", "tap CSEnergyControl ClickFunTuanBtn", "wait 0.8", "show");
			Assert.Contains("STJade: 10", s);
			Assert.Equal(5, Player.Energy);
			Assert.Equal(5, PublicHolder.Instance.GlobalData.Energy.Energy);
		}

		[Fact]
		public void TooLittleJadeOpensThePromptAndClosingSendsTheReminder()
		{
			Menu(p => p.Energy = 2);
			// With the default 10 jade, below the 20 needed, the second tap opens the shortage
			// prompt instead of buying.
			string s = Host.Run("tap CSBtnManager ClickShowSoul", "wait 0.3", "tap CSEnergyControl ClickFunTuanBtn", "wait 0.8",
				"tap CSEnergyControl ClickFunTuanBtn", "wait 0.3", "show");
			Assert.Contains("STBuyDes: 勾玉不够", s);
			// Closing the prompt, toggling the reminder and closing the energy view in that order
			// sets EnergyRemind on the server, while energy stays 2.
			Host.Run("tap CSBuyCoin ClickCloseBuyCoin", "tap CSEnergyControl ClickChangeNotify", "tap CSEnergyControl ClickCloseBuyEnergy", "wait 0.5");
			Assert.True(Player.EnergyRemind);
			Assert.Equal(2, Player.Energy);
			// Two rice balls come back in 20 minutes of the server's clock: the next login shows 4.
			Host.Run("clock 0.34");
			EngineHost.SendApplicationQuit();
			// The host starts again without Menu, so the server's account is neither logged in nor
			// seeded again before the game asks for it.
			Host.Start();
			Host.Run("wait 1.5", "tap 0", "wait 0.5", "tap CSLoading ClickGuestLogin", "wait 4");
			Assert.Equal(4, PublicHolder.Instance.GlobalData.Energy.Energy);
		}

		[Fact]
		public void UnlockAndUpgradeANinjaThenTheMenuShowsItsLevel()
		{
			// ClickCharacter3 unlocks the ninja the server stores at index 2, for 30000 coins, and
			// one upgrade raises it to level 2 for 160: 40000 - 30000 - 160 = 9840.
			Menu(p => p.Coins = 40000);
			Host.Run("tap CSBtnManager ClickCharacter", "wait 1.2", "tap CSCharacterControl ClickCharacter3", "wait 1.5",
				"tap CSCharacterControl ClickChooseNinja", "wait 0.3", "tap CSCharacterControl ClickUpgradeNinja", "wait 0.3");
			string s = Host.Run("tap CSCharacterControl ClickCloseCharacter", "wait 1.2", "show");
			Assert.Contains("NinjaUI/STNinjaLv: 2", s);
			Assert.Equal(2, Player.Ninja);
			Assert.Equal(2, Player.NinjaLv[2]);
			Assert.Equal(40000UL - 30000 - 160, Player.Coins);
			Assert.Contains("STCoin: " + Player.Coins, s);
		}

		[Fact]
		public void TheServerRefusesAShortageAndTheClientRollsBack()
		{
			Menu();
			// The client still believes it holds 1000 coins, so it upgrades locally; the server's
			// refusal brings level and coins back to 1 and 0.
			Player.Coins = 0;  // spent elsewhere since the login
			Host.Run("tap CSBtnManager ClickCharacter", "wait 1.2", "tap CSCharacterControl ClickUpgradeNinja", "wait 0.3");
			string s = Host.Run("tap CSCharacterControl ClickCloseCharacter", "wait 1.2", "show");
			Assert.Contains("数据异常：勾玉/忍币不足，状态已回退", s);
			Assert.Contains("NinjaUI/STNinjaLv: 1", s);
			Assert.Contains("STCoin: 0", s);
			Assert.Equal(1, Player.NinjaLv[0]);
		}

		[Fact]
		public void HammersBoughtWithJadeUpgradeTheSwordAndATitleSwordNamesItsTitle()
		{
			// Buying the missing hammer costs 20 of the 30 jade. The upgrade then uses the hammer
			// and 200 of the default 1000 coins, which is the (10, 800, 0) checked below.
			Menu(p => p.Jade = 30);
			string s = Host.Run("tap CSBtnManager ClickWeapon", "wait 1.2", "tap CSWeaponControl ClickUpgradWepon", "wait 0.3", "show");
			Assert.Contains("ObjBuyMaterial(Clone)/STJadeRequire: x20", s);
			Host.Run("tap CSBuyMaterial ClickJadeToMaterial", "wait 0.8", "tap CSWeaponControl ClickWeapon3", "wait 1.5", "tap CSWeaponControl ClickChooseWeapon", "wait 0.3");
			// Show reads the screen at once, with no further wait.
			Assert.Contains("STDes: 需要达到【真·中忍】称号才能使用", Host.Show());
			s = Host.Run("tap CSWeaponControl ClickWeaBackToShop", "wait 1.2", "show");
			Assert.Contains("NinjaUI/STWepLv: 2", s);
			Assert.Equal(new[] { 2, 0, 0 }, Player.SwordLv.Take(3));
			Assert.Equal((10UL, 800UL, 0U), (Player.Jade, Player.Coins, Player.Hammers));
		}

		[Fact]
		public void TheServerAppliesTheSwordPricesAndRollsBackWhatIsShort()
		{
			// Unlocking sword 2 costs 20000 coins and sword 5 costs 300 jade, leaving 200 coins
			// and 0 jade. That is why the seed carries exactly these amounts.
			Menu(p => { p.Coins = 20200; p.Jade = 300; p.Hammers = 1; });
			Host.Run("tap CSBtnManager ClickWeapon", "wait 1.2", "tap CSWeaponControl ClickWeapon2", "wait 1.5", "tap CSWeaponControl ClickChooseWeapon", "wait 0.3",
				"tap CSWeaponControl ClickWeapon5", "wait 1.5", "tap CSWeaponControl ClickChooseWeapon", "wait 0.3", "tap CSWeaponControl ClickWeaBackToShop", "wait 1.2");
			Assert.Equal((1, 1, 200UL, 0UL), (Player.SwordLv[2], Player.SwordLv[5], Player.Coins, Player.Jade));
			// The client still believes it holds 200 coins and a hammer, so the sword 0 upgrade
			// goes ahead locally until the server refuses it and the level falls back to 1.
			Player.Coins = 0;  // spent elsewhere since the login
			Host.Run("tap CSBtnManager ClickWeapon", "wait 1.2", "tap CSWeaponControl ClickWeapon0", "wait 1.5");
			string s = Host.Run("tap CSWeaponControl ClickUpgradWepon", "wait 0.3", "tap CSWeaponControl ClickWeaBackToShop", "wait 1.2", "show");
			Assert.Contains("数据异常：忍币/铁锤不足，状态已回退，请重试！", s);
			Assert.Equal(1, Player.SwordLv[0]);
		}

		[Fact]
		public void UnlockSelectAndFeedADragonThenCollectTheRewardWhenTheTimeIsOver()
		{
			// Unlocking dragon 3 takes 680 of the 700 jade, leaving the 20 checked below.
			Menu(p => p.Jade = 700);
			Host.Run("tap CSBtnManager ClickDragon", "wait 1.2", "tap CSDragonControl ClickDragon3", "wait 1.5", "tap CSDragonControl ClickChooseDragon", "wait 0.5");
			Assert.Equal((1, 20UL), (Player.DragonLv[3], Player.Jade));
			Host.Run("tap CSDragonControl ClickDragonBackToShop", "wait 0.8");
			Assert.Equal(2, Player.Dragon);
			string s = Host.Run("tap CSBtnManager ClickDragon", "wait 1.2", "tap CSDragonControl ClickFeedDragon", "wait 0.5", "show");
			Assert.Contains("已成功喂食！", s);
			Assert.Equal(2, Player.Energy);
			// 4.1 hours of the server's clock pass before the restart, so the second feed finds
			// the treasure hunt over and shows its reward.
			Host.Run("clock 4.1");
			EngineHost.SendApplicationQuit();
			Host.Stop();
			Host.Start();
			s = Host.Run("wait 1.5", "tap 0", "wait 0.5", "tap CSLoading ClickGuestLogin", "wait 4", "tap CSBtnManager ClickDragon", "wait 1.2",
				"tap CSDragonControl ClickDragon3", "wait 1.5", "tap CSDragonControl ClickFeedDragon", "wait 0.5", "show");
			Assert.Contains("STTitle: 寻宝完成！", s);
			Assert.Contains("STContent: 你的", s);
		}

		[Fact]
		public void SkillBallsCostCoinsAndTheServerRefusesWhatIsShort()
		{
			// From the default 1000 coins the rush horn costs 500. The 800-coin thunder ball is
			// then refused by the client's own check, which opens the coin prompt.
			Menu();
			string s = Host.Run("tap CSNinja ClickOpenItem0", "wait 0.5", "show");
			Assert.Contains("花费 500 忍币购买开场冲刺号角成功", s);
			Assert.Contains("STCoin: 500", s);
			Assert.Equal(1, Player.OpenItems[0]);
			Assert.Contains("STBuyDes: 忍币不够", Host.Run("tap CSNinja ClickOpenItem2", "wait 0.3", "show"));
			// The client still shows 500 coins, so item 1 is bought locally; the server refuses it
			// and the display falls back to 100.
			Player.Coins = 100;  // spent elsewhere since the login
			s = Host.Run("tap CSBuyCoin ClickCloseBuyCoin", "tap CSNinja ClickOpenItem1", "wait 0.5", "show");
			Assert.Contains("忍币不足！", s);
			Assert.Contains("STCoin: 100", s);
		}

		[Fact]
		public void TheFirstEggOfTheDayIsFreeTheNextCostsCoinsAndClosingAppliesThePrize()
		{
			Menu();
			// The first egg of the day is free. Closing its box applies the prize, which here sets
			// BuyOpenItemIndex to 1, and the next egg costs 500 of the 1000 coins.
			string s = Host.Run("tap CSBtnManager ClickTreasureOnMenu2", "wait 0.5", "show");
			Assert.Contains("每天首次免费，来试试运气吧！", s);
			s = Host.Run("tap CSBtnManager ClickOpenBox2", "wait 0.5", "show");
			Assert.Matches("STTreasureTitle: .+", s);
			Assert.DoesNotContain("ClickCloseTreasureBox2", Host.Run("tap CSBtnManager ClickCloseTreasureBox2", "wait 1", "show"));
			Assert.Equal(1, PublicHolder.Instance.GlobalData.BuyOpenItemIndex);
			s = Host.Run("tap CSBtnManager ClickTreasureOnMenu2", "wait 0.5", "show");
			Assert.Contains("花费 500 忍币购买彩蛋成功!", s);
			Assert.Contains("STCoin: 500", s);
		}

		[Fact]
		public void ThePromptOpensThePurchaseViewOfWhatIsShortOrCloses()
		{
			// With 100 coins, item 1 opens the shortage prompt. Its buy button replaces the prompt
			// with the coins-for-jade view, and its close button closes both.
			Menu(p => p.Coins = 100);
			string s = Host.Run("tap CSNinja ClickOpenItem1", "wait 0.3", "tap CSBuyCoin ClickBuyDialog", "wait 0.3", "show");
			Assert.Contains("STBuyNum0: x1000", s);  // coins for jade
			Assert.DoesNotContain("ObjBuyCoin", s);
			s = Host.Run("tap CSBuyDialog ClickCloseBuyDialog", "tap CSNinja ClickOpenItem1", "wait 0.3", "tap CSBuyCoin ClickCloseBuyCoin", "wait 0.3", "show");
			Assert.DoesNotContain("ObjBuyCoin", s);
			Assert.DoesNotContain("ObjBuyDialog", s);
		}
	}
}
