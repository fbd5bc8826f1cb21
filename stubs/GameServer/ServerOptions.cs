// Stand-in game server: what the host sets when it starts the stand-ins, and the ports they bound.
namespace GameServer
{
	public class ServerOptions
	{
		public string Host = "127.0.0.1";
		public int GamePort;          // TCP game server; 0 picks a free port, the bound port is written back
		public int HttpPort;          // HTTP server list, pay server and sign-in server; 0 picks a free port
		public string Maintenance;    // set: GetServerInfo answers type 1 with this text
		public string PublishedVersion; // set and newer than the client's: GetServerInfo answers type 3
		public string NewVersionUrl = "http://127.0.0.1/new-version";
		public string PlayersFile;    // the players' file; null: PlayerStore.DefaultPath()
		public bool Frozen;           // PlayerLogin answers that the account is frozen
		public string FrozenUntil = "20300101000000";
		public string FrozenReason = "frozen";
		public string ServerListUrl { get { return "http://" + Host + ":" + HttpPort + "/serverlist"; } }
	}
}
