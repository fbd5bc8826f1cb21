extern alias server;
using System.Collections.Generic;
using System.IO;
using Example;
using server::DataFormat;
using server::GameServer;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// A job driven through the example host: its own PlayerPrefs and players' file, so each test is a
	/// device of its own; the stand-ins stop after the test.
	/// </summary>
	public abstract class JobTest : System.IDisposable
	{
		protected JobTest()
		{
			EngineHost.EchoLog = false;
			EngineHost.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			System.Environment.SetEnvironmentVariable("GAMESERVER_PLAYERS", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
			System.Environment.SetEnvironmentVariable("UNITY_DEVICE_ID", null);
		}

		public void Dispose() { Host.Stop(); }

		/// <summary>Starts the example (its options) and logs in as the device's guest; answers the screen.</summary>
		protected static string GuestLogin(params string[] options)
		{
			Host.Start(options);
			return Host.Run("wait 1.5", "tap 0", "wait 0.5", "tap CSLoading ClickGuestLogin", "wait 4", "show");
		}

		/// <summary>A guest who played before: a first start (the tutorial begins), then a second start with the same files.</summary>
		protected static string ReturningGuest(params string[] options)
		{
			GuestLogin(options);
			UnityEngine.EngineHost.SendApplicationQuit();
			return GuestLogin(options);
		}

		/// <summary>From the login screen: the messenger app answers the login with the code for the account; answers the screen.</summary>
		protected static string AppLogin(string account, float wait = 3)
		{
			return Host.Run("tap CSLoading ClickYixinLogin", "wait 0.3", "send PublishChannelHandler OnGetAuthCode code-" + account, "wait " + wait, "show");
		}

		/// <summary>A request of the player with that id (0: a connection not logged in), answered by the running stand-in as the game's would be.</summary>
		protected static List<string[]> Send(uint id, int func, params string[] args)
		{
			Table t = new Table { FuncId = func };
			t.Value.Add(args);
			PlayerState p = Host.Servers.Logic.Players.Find(id);
			return Host.Servers.Logic.Handle(new Session { Player = p, Login = p == null ? 0 : p.Logins }, t)[0].Value;
		}

		/// <summary>Another device's guest: logs in, takes a name and, for a score, plays one run.</summary>
		protected static uint Other(string name, uint score)
		{
			uint id = uint.Parse(Send(0, 1, "0", "device-" + name, "")[0][0]);
			Send(id, 22, "", name);
			return score > 0 ? Play(id, score) : id;
		}

		/// <summary>A run as the game reports it: started, then finished with the score.</summary>
		protected static uint Play(uint id, uint score)
		{
			string[] run = new string[64];
			for (int i = 0; i < run.Length; i++) run[i] = "0";
			run[2] = Send(id, 55, "", "", "1", "0", "0")[0][1];
			run[4] = score.ToString();
			Send(id, 81, run);
			return id;
		}

		protected static uint Me() { return Host.Servers.Logic.Players.Find(0, UnityEngine.SystemInfo.deviceUniqueIdentifier).Id; }

		/// <summary>The other player asks the device's player to be friends, who says yes.</summary>
		protected static void Befriend(uint other)
		{
			Send(other, 5, "", Me().ToString());
			Send(Me(), 46, "", other.ToString());
		}
	}
}
