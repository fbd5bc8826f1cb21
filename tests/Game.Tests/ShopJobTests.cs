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
	/// The shop (jobs C1-C9) from the menu of a returning player: the example's boards, the real
	/// scripts and the stand-in servers keeping the bank, ninjas, swords, dragons and items.
	/// </summary>
	public class ShopJobTests : JobTest
	{
		static PlayerState Player { get { return Host.Servers.Logic.Players.Accounts.Values.Single(); } }

		// A player who passed the tutorial before (as the game leaves him), set up by seed, logs in
		// as the device's guest or, with saved channel tokens, as that channel account.
		static string Menu(Action<PlayerState> seed = null, string channelId = null)
		{
			Host.Start();
			PlayerState p = Host.Servers.Logic.Players.Login(channelId == null ? (byte)0 : (byte)1, channelId ?? SystemInfo.deviceUniqueIdentifier);
			p.Passed.Add(0);
			seed?.Invoke(p);
			if (channelId == null)
				return Host.Run("wait 1.5", "tap 0", "wait 0.5", "tap CSLoading ClickGuestLogin", "wait 4", "show");
			PlayerPrefs.SetString("AcessTokenYixin", "at-" + channelId);   // what a Yixin login saves
			PlayerPrefs.SetString("RefreshTokenYixin", "rt-" + channelId);
			return Host.Run("wait 1.5", "tap 0", "wait 4", "show");
		}

		static string Buy(int offer) { return Host.Run("tap CSBtnManager ClickShowJade", "wait 0.3", "tap CSBuyDialog ClickBuyView" + offer, "tap CSBuyDialog ClickConfirmBuyJade", "wait 0.8", "show"); }

		[Fact]
		public void C1_GuestSeesTheGoodsAndIsAskedToBindYixin()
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
		public void C1_ChannelAccountPaysOnlyForAnOrderThePayServerMarksPaid()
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
		public void C2_JadeToCoinsDoublesTheFirstExchangeThenTooLittleJadeOpensThePrompt()
		{
			Menu();
			string s = Host.Run("tap CSBtnManager ClickShowCoins", "wait 0.3", "tap CSBuyDialog ClickBuyView0", "show");
			Assert.Contains("STCoinNum: 2000", s);
			s = Host.Run("tap CSBuyDialog ClickConfirmChangeCoin", "wait 0.8", "tap CSBuyDialog ClickBuySuccess", "wait 0.3", "show");
			Assert.Contains("STCoin: 3000", s);
			Assert.Contains("STJade: 0", s);
			s = Host.Run("tap CSBtnManager ClickShowCoins", "wait 0.3", "tap CSBuyDialog ClickBuyView0", "tap CSBuyDialog ClickConfirmChangeCoin", "wait 0.8", "show");
			Assert.Contains("STBuyDes: 勾玉不够", s);
			Assert.Equal(3000UL, Player.Coins);
		}
	}
}
