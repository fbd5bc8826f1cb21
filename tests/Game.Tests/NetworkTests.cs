// The GameServer reference carries Aliases="server": it links DataFormat too, so Table here is the game's.
extern alias server;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ClientProvider;
using DataFormat;
using server::GameServer;
using Xunit;

namespace Game.Tests
{
	public class NetworkTests
	{
		/// <summary>
		/// Replies and status changes come from the client's thread, so this waits up to five
		/// seconds and fails the test instead of hanging when none arrives.
		/// </summary>
		static T Take<T>(BlockingCollection<T> c)
		{
			T item;
			Assert.True(c.TryTake(out item, 5000), "timed out");
			return item;
		}

		[Fact]
		public void RequestAndReplyRoundTripOverLoopback()
		{
			using StandInServers servers = new StandInServers(new ServerOptions());
			servers.Start();
			GameClient client = new GameClient();
			BlockingCollection<Table> replies = new BlockingCollection<Table>();
			client.ReplySink = replies.Add;
			// As CSLoading does: the request is sent from inside the status event.
			client.ConnectStatusChangedEvent += ok => { if (ok) client.GetServerInfo("0", 1, "device-1", true); };
			client.Enable("127.0.0.1", servers.Options.GamePort);
			Table reply = Take(replies);
			Assert.Equal(80, reply.FuncId);
			Assert.Equal(DataSignal.Normal, reply.Signal);
			// HeartBeat gives true while the connection is up and false once Disable has closed
			// it.
			Assert.True(client.HeartBeat());
			client.Disable();
			Assert.False(client.HeartBeat());
		}

		[Fact]
		public void FrameSplitAcrossReadsIsReassembled()
		{
			TcpListener raw = new TcpListener(IPAddress.Loopback, 0);
			raw.Start();
			Table sent = new Table { FuncId = 9, Signal = DataSignal.BadRequest };
			// A negative number, non-ASCII text and an empty field check that each field survives
			// encoding and decoding.
			sent.Value.Add(new[] { "-1", "\u5fcd\u8005", "" });
			sent.Value.Add(new[] { "2", "b", "c" });
			byte[] frame = sent.ToFrame(false);
			GameClient client = new GameClient();
			BlockingCollection<Table> replies = new BlockingCollection<Table>();
			client.ReplySink = replies.Add;
			client.Enable("127.0.0.1", ((IPEndPoint)raw.LocalEndpoint).Port);
			using (Socket s = raw.AcceptSocket()) {
				s.NoDelay = true;
				// The frame goes out in three pieces with pauses between: bytes 0–1, bytes 2–10,
				// then byte 11 to the end. NoDelay and the sleeps make the client see separate
				// reads, which it must join before it can decode a table.
				s.Send(frame, 0, 2, SocketFlags.None);
				Thread.Sleep(100);
				s.Send(frame, 2, 9, SocketFlags.None);
				Thread.Sleep(100);
				s.Send(frame, 11, frame.Length - 11, SocketFlags.None);
				Table got = Take(replies);
				Assert.Equal(9, got.FuncId);
				Assert.Equal(DataSignal.BadRequest, got.Signal);
				// Each row carries three fields.
				Assert.Equal(3, got.FieldCount);
				Assert.Equal(sent.Value, got.Value);
			}
			client.Disable();
			raw.Stop();
		}

		[Fact]
		public void LostConnectionRaisesStatusFalse()
		{
			TcpListener raw = new TcpListener(IPAddress.Loopback, 0);
			raw.Start();
			GameClient client = new GameClient();
			BlockingCollection<bool> status = new BlockingCollection<bool>();
			// Status events are queued in the order the client raises them.
			client.ConnectStatusChangedEvent += status.Add;
			client.Enable("127.0.0.1", ((IPEndPoint)raw.LocalEndpoint).Port);
			// The server accepts and then closes at once, so the client reports true for the
			// connect and then false for the loss.
			raw.AcceptSocket().Close();
			Assert.True(Take(status));
			Assert.False(Take(status));
			Assert.False(client.HeartBeat());
			raw.Stop();
			// Nothing listens any more: the next attempt fails with false as well.
			client.Enable("127.0.0.1", ((IPEndPoint)raw.LocalEndpoint).Port);
			Assert.False(Take(status));
		}
	}
}
