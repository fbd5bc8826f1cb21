extern alias server;
using System.Collections.Generic;
using server::DataFormat;
using server::GameServer;
using Xunit;

namespace Game.Tests
{
	/// <summary>Rules of the stand-in game server the jobs rest on, asked through GameLogic.Handle.</summary>
	public class ServerLogicTests
	{
		static string[] Ask(GameLogic g, int funcId, params object[] args)
		{
			Table req = new Table { FuncId = funcId };
			req.Value.Add(System.Array.ConvertAll(args, a => System.Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)));
			List<Table> replies = g.Handle(req);
			Assert.Single(replies);
			Assert.Equal(funcId, replies[0].FuncId);
			Assert.Equal(DataSignal.Normal, replies[0].Signal);
			return replies[0].Value.Count > 0 ? replies[0].Value[0] : null;
		}

		static GameLogic LoggedIn(ServerOptions o = null)
		{
			GameLogic g = new GameLogic(o ?? new ServerOptions());
			Ask(g, 1, 0, "device-1", "device-1");
			return g;
		}

		[Fact]
		public void SpendIsRefusedWhenShortAndTakenOtherwise()
		{
			GameLogic g = LoggedIn();
			string[] r = Ask(g, 15, 10001, 6); // 600 jade wanted, 10 owned
			Assert.Equal(Codes.PkgJadeShort.ToString(), r[0]);
			Assert.Equal("10", r[1]);
			Assert.Equal("1000", r[2]);
			r = Ask(g, 15, 10001, 1); // 10 jade, first exchange of tier 1 doubles 1000 coins
			Assert.Equal(Codes.PkgSuccess.ToString(), r[0]);
			Assert.Equal("0", r[1]);
			Assert.Equal("3000", r[2]);
		}

		[Fact]
		public void LevelUpRaisesTheLevelAndItsCost()
		{
			GameLogic g = LoggedIn();
			string[] r = Ask(g, 68, 10001, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0); // two upgrades of ninja 0: 50 + 100 coins
			Assert.Equal("0", r[0]);
			Assert.Equal("850", r[2]);
			Assert.Equal("3", r[4]);
			Assert.Equal("3", Ask(g, 2, 10001)[9]);
			r = Ask(g, 68, 10001, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0); // unlocking ninja 1 costs 8000 coins
			Assert.Equal("-1", r[0]);
			Assert.Equal("850", r[2]);
			Assert.Equal("0", r[5]);
		}

		[Fact]
		public void FriendAddedByIdShowsInTheListAndLeavesWhenDeleted()
		{
			GameLogic g = LoggedIn();
			Assert.Equal("0", Ask(g, 5, 10001, 10007)[0]);
			Assert.Equal("-1", Ask(g, 5, 10001, 10007)[0]);
			Assert.Equal("-6", Ask(g, 5, 10001, 99)[0]);
			Table req = new Table { FuncId = 3 };
			req.Value.Add(new[] { "10001" });
			Table list = g.Handle(req)[0];
			Assert.True(list.FieldCount >= 18);
			Assert.Contains(list.Value, row => row[0] == "10007");
			Assert.Equal("0", Ask(g, 6, 10001, 10007)[0]);
			Assert.DoesNotContain(g.Handle(req)[0].Value, row => row[0] == "10007");
		}

		static string[] Run(GameLogic g, uint score, uint coins)
		{
			string[] start = Ask(g, 55, 10001, "device-1", 1, 0, 0);
			Assert.Equal("0", start[0]);
			object[] args = new object[91];
			for (int i = 0; i < args.Length; i++) args[i] = 0;
			args[0] = 10001; args[1] = "device-1"; args[2] = start[1]; args[4] = score; args[5] = coins;
			return Ask(g, 81, args);
		}

		[Fact]
		public void FinishedRunKeepsTheBestScoreAndAddsItsCoins()
		{
			GameLogic g = LoggedIn();
			string[] r = Run(g, 5000, 120);
			Assert.Equal(19, r.Length);
			Assert.Equal("5000", r[1]);
			Assert.Equal("1120", r[3]);
			r = Run(g, 3000, 80);
			Assert.Equal("5000", r[1]);
			Assert.Equal("1200", r[3]);
			Assert.Equal("3", Ask(g, 2, 10001)[47]); // two runs took two energy
		}

		[Fact]
		public void ServerInfoTypeFollowsTheOptions()
		{
			ServerOptions o = new ServerOptions { HttpPort = 8123 };
			GameLogic g = new GameLogic(o);
			string[] r = Ask(g, 80, "Channel_Yixin", 1, "device-1");
			Assert.Equal(new[] { "2", "http://127.0.0.1:8123/serverlist" }, r);
			o.PublishedVersion = "1.2.5";
			r = Ask(g, 80, "Channel_Yixin", 1, "device-1");
			Assert.Equal(new[] { "3", "1", "2", "5", o.NewVersionUrl, "1" }, r);
			o.Maintenance = "down for a while";
			r = Ask(g, 80, "Channel_Yixin", 1, "device-1");
			Assert.Equal(new[] { "1", "down for a while" }, r);
		}
	}
}
