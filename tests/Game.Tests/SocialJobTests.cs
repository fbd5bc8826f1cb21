extern alias server;
using System.Collections.Generic;
using Example;
using server::DataFormat;
using server::GameServer;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The social jobs (E1-E8): the device's returning guest among other players, each made as the
	/// game makes them (another device's guest logging in, naming itself, playing a run).
	/// </summary>
	public class SocialJobTests : JobTest
	{
		public SocialJobTests() { System.Environment.SetEnvironmentVariable("UNITY_DEVICE_ID", null); }

		static List<string[]> Send(Session session, int func, params string[] args)
		{
			Table t = new Table { FuncId = func };
			t.Value.Add(args);
			return Host.Servers.Logic.Handle(session, t)[0].Value;
		}

		/// <summary>Another device's guest: logs in, takes a name and, for a score, plays one run.</summary>
		static Session Other(string name, uint score)
		{
			Session p = new Session();
			Send(p, 1, "0", "device-" + name, "");
			Send(p, 22, "", name);
			if (score > 0) {
				string token = Send(p, 55, "", "", "1", "0", "0")[0][1];
				string[] run = new string[64];
				for (int i = 0; i < run.Length; i++) run[i] = "0";
				run[2] = token;
				run[4] = score.ToString();
				Send(p, 81, run);
			}
			return p;
		}

		static Session Me() { return new Session { Player = Host.Servers.Logic.Players.Find(0, UnityEngine.SystemInfo.deviceUniqueIdentifier) }; }

		/// <summary>The other player asks the device's player to be friends, who says yes.</summary>
		static void Befriend(Session other)
		{
			Send(other, 5, "", Me().Player.Id.ToString());
			Send(Me(), 46, "", other.Player.Id.ToString());
		}

		/// <summary>The device's guest starts again (the game reads friends and ranks at its start).</summary>
		static string Again()
		{
			UnityEngine.EngineHost.SendApplicationQuit();
			return GuestLogin();
		}

		static string Friends() { return Host.Run("tap CSNinja UpdateRankCompetition", "wait 1", "tap CSNinja UpdateFriendList", "wait 1", "show"); }

		[Fact]
		public void E1FriendListInScoreOrderCardAndDelete()
		{
			GuestLogin();
			Befriend(Other("Kaede", 3000));
			Befriend(Other("Jiro", 5000));
			Again();
			string s = Friends();
			Assert.True(s.IndexOf("STName: Jiro") >= 0 && s.IndexOf("STName: Jiro") < s.IndexOf("STName: Kaede"), s);
			Assert.Contains("STScore: 5000", s);
			s = Host.Run("tap CSFriend ClickFriendBtn", "wait 0.5", "tap CSFriendWindow ClickShowDelFriend", "show");
			Assert.Contains("STFriName: Jiro", s);
			Assert.Contains("STDelFriendDes: 确定删除好友Jiro  吗？", s);
			s = Host.Run("tap CSFriendWindow ClickCancelDelFriend", "show");
			Assert.DoesNotContain("STDelFriendDes", s);
			s = Host.Run("tap CSFriendWindow ClickShowDelFriend", "tap CSFriendWindow ClickDelFriend", "wait 1", "show");
			Assert.Contains("删除好友成功！", s);
			Assert.DoesNotContain("STName: Jiro", s);
			Assert.Contains("STName: Kaede", s);
		}
	}
}
