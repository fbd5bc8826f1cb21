using System;
using System.IO;

namespace Example
{
	/// <summary>
	/// dotnet run --project example -- [--maintenance TEXT] [--version X.Y.Z] [--frozen] [--no-server] [--players FILE] [--device ID] [--channel NAME] [--yixin-app] [FILE]
	/// Reads typed lines from FILE or standard input until "quit" or the end.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			string file = Host.Start(args);
			TextReader input = file != null ? new StreamReader(file) : Console.In;
			string line;
			while ((line = input.ReadLine()) != null && line.Trim() != "quit")
				Console.Write(Host.Do(line));
			// The app quits: the scripts get OnApplicationQuit, as on a device.
			UnityEngine.EngineHost.SendApplicationQuit();
			Host.Stop();
		}
	}
}
