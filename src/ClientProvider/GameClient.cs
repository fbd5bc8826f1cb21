/*
 * Keeps one TCP connection to the game server and turns typed request calls into queued frames.
 * Enable starts a connect thread that, once connected, starts a send thread and then becomes the
 * receive loop itself. Callers and both threads share mSocket, mSendQueue, mSending and
 * mGeneration under mLock. The generation captured when a connection starts lets each thread tell
 * whether it still owns the current connection, so a late connect or a dying loop of an old
 * connection neither installs its socket nor raises events. Status events and replies run on these
 * background threads, not on the caller's.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Sockets;
using System.Threading;
using DataFormat;

namespace ClientProvider.ClientAssistant
{
	/// <summary>Raised on the network thread when the connection comes up (true), fails or is lost (false).</summary>
	public delegate void OnConnectStatusChanged(bool isConnected);
}

namespace ClientProvider
{
	/// <summary>
	/// The game-server client: one TCP connection, a send queue drained by a send thread, and a
	/// receive thread that reads length-headed frames through a UserToken and hands each reply to
	/// ReplySink. Each request is one Table (FuncId = its number in CSNetWorkCallBack, one row of the
	/// arguments as invariant strings); the trailing bool asks the server for a reply.
	/// </summary>
	public class GameClient
	{
		public event ClientAssistant.OnConnectStatusChanged ConnectStatusChangedEvent;
		/// <summary>Gets every reply, on the receive thread.</summary>
		public Action<Table> ReplySink;

		/// <summary>
		/// Guards every field below and is also the monitor whose Wait and PulseAll wake the send
		/// thread and Disable.
		/// </summary>
		object mLock = new object();
		Socket mSocket;
		// Bumped by every Enable, Disable and loss, so threads of an older connection stay quiet.
		int mGeneration;
		/// <summary>
		/// Frames are queued already encoded; Send only enqueues, so a caller never blocks on the
		/// network.
		/// </summary>
		Queue<byte[]> mSendQueue = new Queue<byte[]>();
		/// <summary>
		/// Without this flag Disable would see an empty queue while the last frame is still being
		/// written, and shut down too early.
		/// </summary>
		bool mSending;	// the send thread is writing a frame it took from the queue

		/// <summary>Drops any old connection and its unsent requests, then connects in the background.</summary>
		public void Enable(string ip, int port)
		{
			// Close returns the new generation. If Enable runs again before this connect finishes
			// (gen 3, then 4), the first thread finds 3 != 4 and discards its socket.
			int gen;
			lock (mLock)
				gen = Close();
			Thread t = new Thread(() => Run(gen, ip, port));
			t.IsBackground = true;
			t.Start();
		}

		/// <summary>Sends what is queued (a second at most), then closes the connection; no status event.</summary>
		public void Disable()
		{
			lock (mLock) {
				// Each Wait releases mLock so the send thread can dequeue. The loop ends when the
				// queue is empty and nothing is in flight, when the socket is gone, or when a
				// whole second passes without a pulse.
				while (mSocket != null && (mSendQueue.Count > 0 || mSending) && Monitor.Wait(mLock, 1000)) {
				}
				// A SocketException from the half-close is swallowed so Close still runs.
				try {
					if (mSocket != null)
						mSocket.Shutdown(SocketShutdown.Send);	// the server reads what was sent before the end
				} catch (SocketException) {
				}
				// Close bumps the generation, so Run, once its Receive returns, sees a mismatch
				// and raises no status event.
				Close();
			}
		}

		/// <summary>True while the connection is up.</summary>
		public bool HeartBeat()
		{
			// Read under the lock because other threads set mSocket.
			lock (mLock)
				return mSocket != null;
		}

		public bool IsNetworkValid {
			get { return HeartBeat(); }
		}

		public void ClearAllSendPackages()
		{
			lock (mLock)
				mSendQueue.Clear();
		}

		/// <summary>
		/// Must be called with mLock held, since PulseAll needs the monitor. The pulse wakes an old
		/// send thread so it sees the new generation and exits, and it also wakes a waiting
		/// Disable.
		/// </summary>
		int Close()
		{
			if (mSocket != null)
				mSocket.Close();
			mSocket = null;
			mSendQueue.Clear();
			Monitor.PulseAll(mLock);
			return ++mGeneration;
		}

		void Run(int gen, string ip, int port)
		{
			// IPv4 only.
			Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			try {
				s.NoDelay = true;
				s.Connect(ip, port);
			} catch (Exception) {
				s.Close();
				// After a failed connect, only an attempt that is still current reports false; a
				// superseded one stays quiet.
				lock (mLock)
					if (gen != mGeneration)
						return;
				Raise(false);
				return;
			}
			// Re-checked under the lock because Enable or Disable may have run during the blocking
			// Connect.
			lock (mLock) {
				if (gen != mGeneration) {
					s.Close();
					return;
				}
				mSocket = s;
			}
			// The send thread gets this socket s rather than mSocket, so it only ever writes to
			// its own connection.
			Thread w = new Thread(() => SendLoop(gen, s));
			w.IsBackground = true;
			w.Start();
			// Raised before receiving starts, so the handler runs before any reply reaches
			// ReplySink.
			Raise(true);
			// Blocks until the server closes, a read fails, or the socket is closed by Close or
			// the send thread.
			Receive(s);
			// A matching generation means nobody asked for this loss, so the state is cleared and
			// false is reported.
			lock (mLock) {
				if (gen != mGeneration)
					return;
				Close();
			}
			Raise(false);
		}

		void SendLoop(int gen, Socket s)
		{
			while (true) {
				byte[] frame;
				lock (mLock) {
					// Sleeps while the queue is empty; PulseAll from Send or Close wakes it.
					while (gen == mGeneration && mSendQueue.Count == 0)
						Monitor.Wait(mLock);
					if (gen != mGeneration)
						return;
					frame = mSendQueue.Dequeue();
					// Set under the same lock as Dequeue, so Disable never sees a moment with the
					// frame neither queued nor marked in flight.
					mSending = true;
				}
				try {
					s.Send(frame);
				} catch (Exception) {
					// The failed frame is not requeued. Closing s ends the blocking Receive so
					// that Run does the cleanup.
					s.Close(); // the receive thread reports the loss
					return;
				} finally {
					lock (mLock) {
						mSending = false;
						Monitor.PulseAll(mLock);
					}
				}
			}
		}

		void Receive(Socket s)
		{
			UserToken token = new UserToken();
			// The header buffer is reused; a body buffer is allocated per frame once its length is
			// known.
			byte[] buf = new byte[4096], head = new byte[Table.HeadSize], body = null;
			try {
				int n;
				while ((n = s.Receive(buf)) > 0) {
					// A read may end inside a header or body, or hold several frames.
					for (int i = 0; i < n; ) {
						// Counts the bytes still missing from the current part. Say the header
						// were 4 bytes with 1 already held and n = 10: want is 3, so 3 bytes are
						// copied and the header is complete. A body of 5 is then copied and
						// dispatched, and the last 2 bytes start the next header.
						int want = (token.IsHead ? head.Length : token.Length) - token.Offset;
						int c = Math.Min(want, n - i);
						Buffer.BlockCopy(buf, i, token.IsHead ? head : body, token.Offset, c);
						token.OffsetBytes(c);
						i += c;
						if (token.IsHead && token.Offset == head.Length) {
							// A zero body length gives an empty body, which the next check
							// dispatches at once; that is why it is not an else.
							token.Length = Table.BodyLength(head);
							token.IsHead = false;
							token.ResetOffset();
							body = new byte[token.Length];
						}
						if (!token.IsHead && token.Offset == token.Length) {
							bool isReturnRequired;
							Table tab = Table.FromBody(body, out isReturnRequired);
							token.IsReturnRequired = isReturnRequired;
							token.Reset();
							// The sink is read for each frame; while it is null, replies are
							// dropped.
							if (ReplySink != null)
								ReplySink(tab);
						}
					}
				}
			} catch (Exception) {
			}
		}

		void Raise(bool isConnected)
		{
			// Copied to a local so that a concurrent unsubscribe between the null check and the
			// call cannot leave a null handler.
			ClientAssistant.OnConnectStatusChanged h = ConnectStatusChangedEvent;
			try {
				if (h != null)
					h(isConnected);
			} catch (Exception ex) {
				// Handler exceptions are logged so they do not end the network thread.
				UnityEngine.Debug.LogError("ConnectStatusChanged: " + ex);
			}
		}

		void Send(int funcId, bool isReturnRequired, params object[] args)
		{
			string[] row = new string[args.Length];
			for (int i = 0; i < args.Length; i++)
				row[i] = Convert.ToString(args[i], CultureInfo.InvariantCulture);
			Table tab = new Table();
			tab.FuncId = funcId;
			tab.Value.Add(row);
			tab.FieldCount = row.Length;
			// Encoding happens on the caller's thread, before the lock is taken.
			byte[] frame = tab.ToFrame(isReturnRequired);
			lock (mLock) {
				// Requests queued while disconnected wait here until the next Enable or Disable,
				// whose Close clears them.
				mSendQueue.Enqueue(frame);
				Monitor.PulseAll(mLock);
			}
		}

		#region Requests
		/// <summary>
		/// The first number is the FuncId, and r is the trailing reply-required flag, true by
		/// default.
		/// </summary>
		public void PlayerLogin(byte snType, string snId, string deviceInfo, bool r = true) { Send(1, r, snType, snId, deviceInfo); }
		public void InitSystem(uint id, bool r = true) { Send(2, r, id); }
		public void GetFriendInfo(uint id, bool r = true) { Send(3, r, id); }
		public void AddFriendWithSocialNetwork(uint id, uint snType, string snId, bool r = true) { Send(4, r, id, snType, snId); }
		public void AddFriendWithID(uint id, uint friendId, bool r = true) { Send(5, r, id, friendId); }
		public void DelFriend(uint id, uint friendId, bool r = true) { Send(6, r, id, friendId); }
		public void GiveEnergy(uint id, uint friendId, bool r = true) { Send(7, r, id, friendId); }
		public void HintWhenEnergyFull(uint id, byte on, bool r = true) { Send(8, r, id, on); }
		public void ReadMessage(uint id, uint mode, bool r = true) { Send(9, r, id, mode); }
		public void ExecMessage(uint id, byte type, string beginValid, string endValid, uint giftCode, bool r = true) { Send(10, r, id, type, beginValid, endValid, giftCode); }
		public void ExecAllMessages(uint id, bool r = true) { Send(11, r, id); }
		/// <summary>
		/// Ids are not consecutive (12 and 26 to 28 have no method), so an id cannot be derived
		/// from a method's position.
		/// </summary>
		public void UnlockTutorial(uint id, byte index, bool r = true) { Send(13, r, id, index); }
		public void PassTutorial(uint id, int index, bool r = true) { Send(14, r, id, index); }
		public void AddCoinByJade(uint id, byte tier, bool r = true) { Send(15, r, id, tier); }
		public void GetBankInfo(uint id, bool r = true) { Send(16, r, id); }
		public void SelectNinja(uint id, byte ninja, bool r = true) { Send(17, r, id, ninja); }
		public void ChangeSword(uint id, byte ninja, byte sword, bool r = true) { Send(18, r, id, ninja, sword); }
		public void SelectDragon(uint id, byte dragon, bool r = true) { Send(19, r, id, dragon); }
		public void UnlockDragon(uint id, byte dragon, bool r = true) { Send(20, r, id, dragon); }
		public void GetEverydayTaskInfo(uint id, bool r = true) { Send(21, r, id); }
		public void SetNickname(uint id, string name, bool r = true) { Send(22, r, id, name); }
		public void GetCompetitorInfo(uint id, bool r = true) { Send(23, r, id); }
		public void GetCompetitionStatus(bool r = true) { Send(24, r); }
		public void GetCurrentOnlineNoticeInfo(bool r = true) { Send(25, r); }
		public void ReadCompetitionReward(uint id, bool r = true) { Send(29, r, id); }
		public void GetCompetitionReward(uint id, bool r = true) { Send(30, r, id); }
		public void ExecSystemActivity(uint id, int a, int b, bool r = true) { Send(31, r, id, a, b); }
		public void IniviteFriendToOurGame(uint id, int snType, string snId, bool r = true) { Send(32, r, id, snType, snId); }
		public void GetInvitedFriendId(uint id, bool r = true) { Send(33, r, id); }
		/// <summary>screenHeight, screenWidth and channel go as strings whatever their type.</summary>
		public void UpdateLogInfo(uint id, string ip, string model, object screenHeight, object screenWidth, int a, string os, string time,
			string deviceInfo, int country, object channel, string version, string extra, int b, bool r = true)
		{
			// Arguments go in exactly this order, so the server reads them by position.
			Send(34, r, id, ip, model, screenHeight, screenWidth, a, os, time, deviceInfo, country, channel, version, extra, b);
		}
		public void SetLogActivation(uint id, bool r = true) { Send(35, r, id); }
		public void SetLogLogin(uint id, bool r = true) { Send(36, r, id); }
		public void SetLogLogout(uint id, int a, int b, int c, bool r = true) { Send(37, r, id, a, b, c); }
		public void CheckAccount(int kind, string account, bool r = true) { Send(38, r, kind, account); }
		public void SwitchAccount(string deviceInfo, byte snType, string snId, bool r = true) { Send(39, r, deviceInfo, snType, snId); }
		public void GetActivationReward(uint id, uint userId, uint code, bool r = true) { Send(41, r, id, userId, code); }
		public void SetRejectEnergyStatus(uint id, int reject, bool r = true) { Send(42, r, id, reject); }
		public void GetLoginRecord(uint id, bool r = true) { Send(43, r, id); }
		public void TakeLoginReward(uint id, bool r = true) { Send(44, r, id); }
		public void GetStrangerToContinue(uint id, bool r = true) { Send(45, r, id); }
		public void ConfirmToMakeFriend(uint id, uint senderId, bool r = true) { Send(46, r, id, senderId); }
		public void CancelToMakeFriend(uint id, uint senderId, bool r = true) { Send(47, r, id, senderId); }
		public void RefreshAddFriendBonus(uint id, bool r = true) { Send(48, r, id); }
		public void GetVersionInfo(object channel, bool r = true) { Send(49, r, channel); }
		public void GetTitleMissionInfo(uint id, bool r = true) { Send(50, r, id); }
		public void InitTitleMission(uint id, byte xia, byte zhong, byte shang, byte kuang, bool r = true) { Send(51, r, id, xia, zhong, shang, kuang); }
		public void UnlockTitleMission(uint id, byte xia, byte zhong, byte shang, byte kuang, bool r = true) { Send(52, r, id, xia, zhong, shang, kuang); }
		public void TakeEverydayTaskReward(uint id, bool r = true) { Send(54, r, id); }
		public void StartGame(uint id, string deviceInfo, int mode, byte weapon, byte fanTuan, bool r = true) { Send(55, r, id, deviceInfo, mode, weapon, fanTuan); }
		public void OpenMiracleEgg(uint id, bool r = true) { Send(57, r, id); }
		public void BuySkillBalls(uint id, byte slot, int count, bool r = true) { Send(58, r, id, slot, count); }
		public void TakeTitleExam(uint id, byte title, bool r = true) { Send(60, r, id, title); }
		public void FillHammer4SwordLevelUp(uint id, byte sword, bool r = true) { Send(61, r, id, sword); }
		public void FillEnergy4Running(uint id, bool r = true) { Send(62, r, id); }
		public void OperateSword(uint id, byte s0, byte s1, byte s2, byte s3, byte s4, byte s5, byte s6, byte s7, byte s8, int s9, int s10, bool r = true)
		{
			Send(64, r, id, s0, s1, s2, s3, s4, s5, s6, s7, s8, s9, s10);
		}
		public void PayContinueFee(uint id, byte type, byte time, int fee, bool r = true) { Send(65, r, id, type, time, fee); }
		public void UnlockArchimedes(uint id, byte snType, string code, bool r = true) { Send(66, r, id, snType, code); }
		public void OperateNinja2(uint id, byte n0, byte n1, byte n2, byte n3, byte n4, byte n5, byte n6, byte n7, byte n8, byte n9, bool r = true)
		{
			Send(68, r, id, n0, n1, n2, n3, n4, n5, n6, n7, n8, n9);
		}
		public void GetAssetCardInfo(uint id, bool r = true) { Send(69, r, id); }
		public void TakeAssetCardBonus(uint id, bool r = true) { Send(70, r, id); }
		public void Share2AppStoreAndReward(uint id, bool r = true) { Send(72, r, id); }
		public void ReadSystemActivity(uint id, int kind, bool r = true) { Send(74, r, id, kind); }
		public void TakeSystemActivityReward(uint id, uint activityId, bool r = true) { Send(75, r, id, activityId); }
		public void GetDragonFeedInfo(uint id, bool r = true) { Send(76, r, id); }
		public void FeedDragon(uint id, byte dragon, bool r = true) { Send(77, r, id, dragon); }
		public void GetDragonFeedReward(uint id, byte dragon, bool r = true) { Send(78, r, id, dragon); }
		public void GetServerInfo(object channel, int kind, string deviceInfo, bool r = true) { Send(80, r, channel, kind, deviceInfo); }
		/// <summary>The run report: its 91 values in call order, then the reply-required flag.</summary>
		public void FinishGame3(params object[] values)
		{
			// The last value must be a bool or the cast throws. The range drops it, so 92 values
			// send 91 fields; an empty array throws.
			Send(81, (bool)values[values.Length - 1], values[..^1]);
		}
		#endregion
	}
}
