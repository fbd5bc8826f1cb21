// Stand-in game servers run on their own: dotnet run -- [--port N] [--http-port N] [--maintenance TEXT] [--version V] [--frozen]
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			ServerOptions o = new ServerOptions();
			for (int i = 0; i < args.Length; i++) {
				switch (args[i]) {
					case "--port": o.GamePort = int.Parse(args[++i]); break;
					case "--http-port": o.HttpPort = int.Parse(args[++i]); break;
					case "--maintenance": o.Maintenance = args[++i]; break;
					case "--version": o.PublishedVersion = args[++i]; break;
					case "--frozen": o.Frozen = true; break;
					default: Console.Error.WriteLine("unknown option " + args[i]); return;
				}
			}
			StandInServers servers = new StandInServers(o);
			servers.Start();
			Console.WriteLine("game server 127.0.0.1:" + o.GamePort + ", http 127.0.0.1:" + o.HttpPort + " (server list " + o.ServerListUrl + ")");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
