// Stand-in for the game's servers on 127.0.0.1: the TCP game server, and over HTTP the server list, the pay server and the channel sign-in server (SignIn.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using DataFormat;

namespace GameServer
{
	public class StandInServers : IDisposable
	{
		public readonly ServerOptions Options;
		public readonly GameLogic Logic;
		public readonly PayServer Pay = new PayServer();
		public readonly SignIn SignIn;
		TcpListener mGame, mHttp;
		List<TcpClient> mOpen = new List<TcpClient>();

		public StandInServers(ServerOptions o)
		{
			Options = o;
			Logic = new GameLogic(o);
			SignIn = new SignIn(Logic);
			Pay.Paid = Logic.Credit;
		}

		/// <summary>Binds both ports (0 = a free one, written back into Options) and starts serving.</summary>
		public void Start()
		{
			mGame = new TcpListener(IPAddress.Loopback, Options.GamePort);
			mHttp = new TcpListener(IPAddress.Loopback, Options.HttpPort);
			mGame.Start();
			mHttp.Start();
			Options.GamePort = ((IPEndPoint)mGame.LocalEndpoint).Port;
			Options.HttpPort = ((IPEndPoint)mHttp.LocalEndpoint).Port;
			Accept(mGame, ServeGame);
			Accept(mHttp, ServeHttp);
		}

		/// <summary>Stops listening and closes every open connection.</summary>
		public void Dispose()
		{
			mGame?.Stop();
			mHttp?.Stop();
			// A connection its client closed ends by itself once what it sent is answered.
			for (int i = 0; i < 20 && mOpen.Count > 0; i++)
				Thread.Sleep(50);
			lock (mOpen)
				foreach (TcpClient c in mOpen)
					c.Close();
			lock (Logic) { } // a request still being answered saves its player before the next start reads the file
		}

		void Accept(TcpListener l, Action<Stream> serve)
		{
			Thread t = new Thread(() => {
				try {
					while (true) {
						TcpClient c = l.AcceptTcpClient();
						lock (mOpen)
							mOpen.Add(c);
						Thread s = new Thread(() => {
							try {
								serve(c.GetStream());
							} catch (Exception) {
							}
							c.Close();
							lock (mOpen)
								mOpen.Remove(c);
						});
						s.IsBackground = true;
						s.Start();
					}
				} catch (Exception) {
				}
			});
			t.IsBackground = true;
			t.Start();
		}

		/// <summary>Reads request frames; answers each reply-required one with the tables GameLogic returns.</summary>
		void ServeGame(Stream s)
		{
			Session session = new Session();
			byte[] head = new byte[Table.HeadSize];
			while (s.ReadAtLeast(head, head.Length, false) == head.Length) {
				byte[] body = new byte[Table.BodyLength(head)];
				s.ReadExactly(body);
				bool isReturnRequired;
				Table request = Table.FromBody(body, out isReturnRequired);
				List<Table> replies = Logic.Handle(session, request);
				if (isReturnRequired && replies != null)
					foreach (Table t in replies) {
						byte[] frame = t.ToFrame(false);
						s.Write(frame, 0, frame.Length);
					}
			}
		}

		/// <summary>One HTTP request per connection: GET or form POST, the answer, then close.</summary>
		void ServeHttp(Stream s)
		{
			StreamReader r = new StreamReader(s, Encoding.UTF8);
			string[] first = r.ReadLine().Split(' ');
			int length = 0;
			string line;
			while (!string.IsNullOrEmpty(line = r.ReadLine()))
				if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
					length = int.Parse(line.Substring(15).Trim());
			char[] body = new char[length];
			r.ReadBlock(body, 0, length);
			string target = first[1];
			int q = target.IndexOf('?');
			string path = q < 0 ? target : target.Substring(0, q);
			Dictionary<string, string> args = Fields((q < 0 ? "" : target.Substring(q + 1)) + "&" + new string(body));
			string answer, location = null;
			switch (path) {
				case "/serverlist":
					// CSLoading.GetServerList: "tag name gameHost gamePort payHost payPort", one server a line.
					answer = "1 Local " + Options.Host + " " + Options.GamePort + " " + Options.Host + " " + Options.HttpPort + "\n";
					break;
				case "/retrieveAllGoods":
					answer = PayServer.Goods;
					break;
				case "/tradeRequest":
					answer = Pay.Trade(Get(args, "playerID"), Get(args, "goodsname"));
					break;
				case "/checkOrderStatus":
					answer = Pay.Check(Get(args, "orderId"));
					break;
				case "/oauth":
					answer = SignIn.Oauth(Get(args, "channel"), Get(args, "refresh_token"));
					break;
				case "/sauth":
					answer = SignIn.Sauth(Get(args, "channel"), Get(args, "sessionid"), Get(args, "username"));
					break;
				case "/notice":
					// The login notice GetCurrentOnlineNoticeInfo names: a plain page with its text.
					answer = "欢迎来到忍者世界！每天登录都有奖励，连续登录7天可领取大礼包。";
					break;
				case "/oauth/authorize":
					location = SignIn.Authorize(Get(args, "client_id"));
					answer = location == null ? null : "";
					break;
				case "/api/friend/list":
					answer = SignIn.Friends(Get(args, "access_token"));
					break;
				case "/api/message/invite":
					answer = SignIn.Invite(Get(args, "access_token"), Get(args, "account"));
					break;
				default:
					answer = path.StartsWith("/icon/") ? "" : null;
					break;
			}
			bool icon = path.StartsWith("/icon/");
			byte[] data = icon ? SignIn.BlankIcon : Encoding.UTF8.GetBytes(answer ?? "not found");
			byte[] headers = Encoding.ASCII.GetBytes("HTTP/1.1 " + (answer == null ? "404 Not Found" : location != null ? "302 Found\r\nLocation: " + location : "200 OK") +
				"\r\nContent-Type: " + (icon ? "image/png" : "text/plain; charset=utf-8") + "\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n");
			s.Write(headers, 0, headers.Length);
			s.Write(data, 0, data.Length);
		}

		static Dictionary<string, string> Fields(string text)
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (string pair in text.Split('&')) {
				int e = pair.IndexOf('=');
				if (e > 0)
					d[pair.Substring(0, e)] = Uri.UnescapeDataString(pair.Substring(e + 1));
			}
			return d;
		}

		static string Get(Dictionary<string, string> d, string key)
		{
			string v;
			return d.TryGetValue(key, out v) ? v : "";
		}
	}

	/// <summary>
	/// The pay server (IChannel.syncAllGoodsInfoImp, Channel*.doTrade, PublishChannelHandler.validateOrderID).
	/// A trade request opens an unpaid order; only MarkPaid, called by a test, makes it paid
	/// (and hands it to the game server through Paid).
	/// </summary>
	public class PayServer
	{
		public const string Goods = "{\"list\":[" +
			"{\"Name\":\"gouyu60\",\"Descrp\":\"60 gouyu\",\"Price\":\"6\",\"Ratio\":\"1\"}," +
			"{\"Name\":\"gouyu320\",\"Descrp\":\"320 gouyu\",\"Price\":\"30\",\"Ratio\":\"1\"}," +
			"{\"Name\":\"gouyu750\",\"Descrp\":\"750 gouyu\",\"Price\":\"68\",\"Ratio\":\"1\"}," +
			"{\"Name\":\"gouyu1890\",\"Descrp\":\"1890 gouyu\",\"Price\":\"168\",\"Ratio\":\"1\"}," +
			"{\"Name\":\"gouyu3800\",\"Descrp\":\"3800 gouyu\",\"Price\":\"328\",\"Ratio\":\"1\"}," +
			"{\"Name\":\"gouyu7800\",\"Descrp\":\"7800 gouyu\",\"Price\":\"648\",\"Ratio\":\"1\"}," +
			"{\"Name\":\"yue30\",\"Descrp\":\"month card\",\"Price\":\"30\",\"Ratio\":\"1\"}]}";

		Dictionary<string, bool> mPaid = new Dictionary<string, bool>();
		Dictionary<string, string[]> mOrders = new Dictionary<string, string[]>();   // order: player id, goods
		int mNext;

		/// <summary>The game server's side of a paid order: (player id, goods) credited.</summary>
		public Action<string, string> Paid;

		/// <summary>Opens an unpaid order: result 0 with its ids, or 401 when player or goods are missing.</summary>
		public string Trade(string playerId, string goods)
		{
			if (playerId == "" || goods == "")
				return "{\"result\":\"401\"}";
			lock (mPaid) {
				string id = "order" + (++mNext);
				mPaid[id] = false;
				mOrders[id] = new[] { playerId, goods };
				return JsonSerializer.Serialize(new { result = "0", trade_serialid = "serial-" + id, trade_id = id, pay_url = "" });
			}
		}

		/// <summary>Code 200 for a paid order; otherwise not paid, no retry.</summary>
		public string Check(string orderId)
		{
			bool paid;
			lock (mPaid)
				mPaid.TryGetValue(orderId, out paid);
			if (paid)
				return "{\"code\":\"200\",\"descp\":\"paid\"}";
			return "{\"code\":\"402\",\"descp\":\"not paid\",\"retry_later\":\"false\",\"retry_time\":\"0\"}";
		}

		public void MarkPaid(string orderId)
		{
			string[] order;
			lock (mPaid) {
				mPaid[orderId] = true;
				mOrders.TryGetValue(orderId, out order);
			}
			if (order != null)
				Paid?.Invoke(order[0], order[1]);
		}
	}
}
