using System.IO;
using Example;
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
	}
}
