// Stand-in game server: the game logic, answering each request in the layout its handler in src reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DataFormat;

namespace GameServer
{
	/// <summary>Numbers the client's enums must agree on (values the src does not fix).</summary>
	public static class Codes
	{
		public const int Success = 0, BalanceNotEnough = 1;                 // PublicHolder.APIErrorCode / NetworkErrorCode01
		public const int PkgSuccess = 0, PkgJadeShort = 1, PkgItemShort = 2, PkgUnknown = 3;  // PackageHashCode.Value
		public const int MsgEnergy = 0, MsgFriendConfirm = 1, MsgFriendBonus = 2, MsgContinueBonus = 3, MsgTitleBonus = 4,
			MsgBroadcast = 5, MsgNotBroadcast = 6, MsgGiftPopUp = 7, MsgGift = 8, MsgActivityPopUp = 9, MsgActivity = 10,
			MsgActivityReward = 11, MsgPaid = 12;                           // MsgType
		public const int RewardJade = 1, RewardCoin = 2, RewardDragon = 11;  // DailyRewardType
	}

	/// <summary>One connection: the player it logged in as, and that login's number.</summary>
	public class Session
	{
		public PlayerState Player;
		public int Login;
	}

	/// <summary>
	/// Keeps the players (PlayerStore, a file across starts). Handle answers a request of a
	/// connection (FuncId, Value[0] = its arguments in call order) with the reply table its handler
	/// in src reads.
	/// </summary>
	public partial class GameLogic
	{
		const int MaxEnergy = 5, RecoverSeconds = 600;
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		readonly ServerOptions options;
		public readonly PlayerStore Players;
		PlayerState s;                         // the player of the request being answered
		Session session;
		readonly Random rnd = new Random();

		/// <summary>The stand-in's clock: the machine's, moved forward by Advance.</summary>
		public DateTime Now { get { return DateTime.Now + Players.ClockOffset; } }

		public void Advance(TimeSpan by) { lock (this) { Players.ClockOffset += by; Players.Save(); } }

		public GameLogic(ServerOptions options)
		{
			this.options = options;
			Players = PlayerStore.Load(options.PlayersFile);
		}

		public List<Table> Handle(Session session, Table request)
		{
			string[] a = request.Value != null && request.Value.Count > 0 ? request.Value[0] : new string[0];
			Table t = new Table { FuncId = request.FuncId };
			lock (this) {
				try {
					this.session = session;
					s = session.Player ?? new PlayerState(); // before the login: a blank player
					ClosePools();
					NewDay();
					Refill();
					t.Value = Answer(request.FuncId, a);
					if (session.Player != null) Players.Save();
				}
				catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException || e is ArgumentException) {
					t.Signal = DataSignal.BadRequest;
					t.Value = new List<string[]> { new[] { "bad request: " + e.Message } };
				}
			}
			t.FieldCount = t.Value.Count > 0 ? t.Value[0].Length : 0;
			return new List<Table> { t };
		}

		List<string[]> Answer(int id, string[] a)
		{
			switch (id) {
			case 1: // PlayerLogin(snType, snId, device): the first login makes the account
				s = session.Player = Players.Login(byte.Parse(a[0], Inv), a[1]);
				session.Login = s.Logins;
				if (s.Logins == 1) { s.EnergyFrom = Now; s.Day = Now.Date; }
				return options.Frozen ? One(s.Id, 1, options.FrozenUntil, options.FrozenReason) : One(s.Id, 0, "", "");
			case 2: return One(InitRow());
			case 3: return FriendRows();
			case 4: return One(MakeFriends(Players.Find(1, a[2]), 1)); // AddFriendWithSocialNetwork: a contact who plays
			case 5: return One(AskFriend(U(a, 1)));
			case 6: return One(DelFriend(U(a, 1)));
			case 7: GiveEnergy(U(a, 1)); return One(0);
			case 8: s.EnergyRemind = I(a, 1) != 0; return One(0);
			case 9: // also read by the menu after each run (NinjaAtMenu): an exam not passed in its run is over
				s.Exam = 0;
				return MessageRows(I(a, 1));
			case 10: return ExecMessage(I(a, 1), a[2], a[3]);
			case 11: s.Energy += s.Messages.RemoveAll(m => m.Type == Codes.MsgEnergy); return One(s.Energy, EnergySeconds());
			case 13:
				if (!s.Passed.Contains(I(a, 1)) && !s.Unlocked.Contains(I(a, 1))) s.Unlocked.Add(I(a, 1));
				return One(0);
			case 14: { // PassTutorial: the first pass gives the lesson's reward, a taken exam the next title; each answer carries the totals
				if (!s.Passed.Contains(I(a, 1))) { s.Passed.Add(I(a, 1)); s.Jade += LessonJade; AddFame(LessonFame); }
				if (s.Exam > 0) { s.Title++; s.Exam = 0; AddFame(0); }
				s.Unlocked.Remove(I(a, 1));
				return One(0, s.Fame, s.Title, s.Jade, s.Coins);
			}
			case 15: return AddCoinByJade(I(a, 1));
			case 16: return One(0, s.Jade, s.Coins);
			case 17: {
				int n = I(a, 1);
				bool ok = n < s.NinjaLv.Length && s.NinjaLv[n] > 0;
				if (ok) s.Ninja = n;
				return One(ok ? 0 : -1, s.Ninja);
			}
			case 18: return ChangeSword(I(a, 1), I(a, 2));
			case 19: {
				int d = I(a, 1) + 1;
				bool ok = d >= 1 && d <= 4 && s.DragonLv[d] > 0;
				if (ok) s.Dragon = d - 1;
				return One(ok ? 0 : -2, s.Dragon, 0, s.DragonLv[1], s.DragonLv[2], s.DragonLv[3], s.DragonLv[4]);
			}
			case 20: return UnlockDragon(I(a, 1) + 1);
			case 21: return One(Dm());
			case 22: return SetNickname(a[1]);
			case 23: return Now >= PoolEnd() ? One(2, SecondsToMidnight()) : Competitors(); // closed until the next day's pools open
			case 24: { // GetCompetitionStatus: c2 seconds until the running pools close
				DateTime end = Now < PoolEnd() ? PoolEnd() : PoolEnd().AddDays(1);
				return One(1, SecondsToMidnight(), (int)(end - Now).TotalSeconds);
			}
			case 25: return One("http://" + options.Host + ":" + options.HttpPort + "/notice", "", "", 1);
			case 29: return s.PendingRank > 0 ? LastBoard() : new List<string[]>();
			case 30: return CompetitionReward();
			case 31: Progress(2, 1); return One(0); // ExecSystemActivity: a share was made
			case 32: return Invite(a[2]);
			case 33: return s.Invited.ConvertAll(x => new[] { x });
			case 38: // CheckAccount(kind, id): 0 = that account (kind 0 guest, else a channel account) holds a player
				return One(Players.Find(I(a, 0) == 0 ? (byte)0 : (byte)1, a[1]) != null ? 0 : 1);
			case 39: // SwitchAccount(device, snType, snId): the guest's progress goes to the channel account
				return One(Players.Switch(a[0], byte.Parse(a[1], Inv), a[2]) ? 0 : -1);
			case 41: return Activation(U(a, 1), U(a, 2));
			case 42: s.RejectEnergy = I(a, 1) != 0; return One(0);
			case 43: return LoginRecord();
			case 44: return TakeLoginReward();
			case 45: return Strangers();
			case 46: { // ConfirmToMakeFriend: the request's sender becomes a friend
				uint sender = U(a, 1);
				s.Messages.RemoveAll(m => m.Type == Codes.MsgFriendConfirm && m.Sender == sender);
				int code = MakeFriends(Players.Find(sender), 0);
				return One(code == -6 ? -1 : code == -1 ? -2 : 0);
			}
			case 47: s.Messages.RemoveAll(m => m.Type == Codes.MsgFriendConfirm && m.Sender == U(a, 1)); return One(0);
			case 48: return FriendBonus();
			case 50: return s.TitleMissions == null ? new List<string[]>() : One(s.TitleMissions);
			case 51: // InitTitleMission: each title-mission level's tag (0: not reached)
				s.TitleMissions = new[] { I(a, 1), I(a, 2), I(a, 3), I(a, 4) };
				return One(s.TitleMissions);
			case 54: return TakeTaskReward();
			case 55: return StartGame(I(a, 3), I(a, 4));
			case 57: return OpenMiracleEgg();
			case 58: return BuySkillBalls(I(a, 1), I(a, 2));
			case 60: return TakeTitleExam(I(a, 1));
			case 61: return FillHammer(I(a, 1));
			case 62: return FillEnergy();
			case 64: return OperateSword(a);
			case 65: return PayContinueFee(I(a, 2));
			case 66: // UnlockArchimedes: free for a channel account
				if (s.SnType == 0) return One(-2);
				if (s.NinjaLv[1] > 0) return One(-1);
				s.NinjaLv[1] = 1;
				return One(0);
			case 68: return OperateNinja(a);
			case 69: return One(s.CardDays, s.CardJade);
			case 70:
				if (s.CardJade >= 100) { s.CardJade -= 100; s.Jade += 100; }
				return One(s.Jade, s.Coins, s.CardDays, s.CardJade);
			case 72:
				if (s.Rated) return One(1, s.Jade, s.Coins);
				s.Rated = true;
				s.Coins += 1000;
				return One(0, s.Jade, s.Coins);
			case 74: return ActivityRows();
			case 75: return TakeActivityReward(U(a, 1));
			case 76: {
				List<object> r = new List<object>();
				for (int d = 1; d <= 4; d++) r.AddRange(new object[] { Feeding(d), FeedSeconds(d), s.FeedsLeft[d] });
				return One(r);
			}
			case 77: return FeedDragon(I(a, 1) + 1);
			case 78: return FeedReward(I(a, 1) + 1);
			case 80: // GetServerInfo: 1 maintenance, 3 published version (the client compares), 2 server list
				if (!string.IsNullOrEmpty(options.Maintenance)) return One(1, options.Maintenance);
				if (!string.IsNullOrEmpty(options.PublishedVersion)) {
					string[] v = (options.PublishedVersion + "..").Split('.');
					return One(3, v[0], v[1], v[2], options.NewVersionUrl, 1);
				}
				return One(2, options.ServerListUrl);
			case 81: return FinishGame(a);
			default:
				if (id < 1 || id > 81) throw new ArgumentException("unknown request " + id);
				return One(0); // requests no handler reads
			}
		}

		#region rows
		static List<string[]> One(params object[] v) { return new List<string[]> { Row(v) }; }

		/// <summary>One reply row; arrays and lists among the values are spread into columns.</summary>
		static string[] Row(params object[] v)
		{
			List<string> r = new List<string>();
			foreach (object o in v) Add(r, o);
			return r.ToArray();
		}

		static void Add(List<string> r, object o)
		{
			if (o is IEnumerable e && !(o is string)) { foreach (object x in e) Add(r, x); }
			else if (o is bool b) r.Add(b ? "1" : "0");
			else if (o is DateTime d) r.Add(d.ToString("yyyyMMddHHmmss", Inv));
			else r.Add(Convert.ToString(o, Inv));
		}

		static uint U(string[] a, int i) { return uint.Parse(a[i], Inv); }
		static int I(string[] a, int i) { return int.Parse(a[i], Inv); }
		#endregion

		#region time and energy
		void NewDay()
		{
			if (s.Day >= Now.Date) return;
			s.Day = Now.Date;
			s.DmIndex = 0;
			s.DmCurrent = 0;
			s.EggIndex = 0;
			s.ExchangeUsed = new bool[2];	// the doubled first coin exchanges come back
			for (int d = 0; d < s.FeedsLeft.Length; d++) s.FeedsLeft[d] = 3;
			if (s.CardDays > 0) { s.CardDays--; s.CardJade += 100; }
		}

		/// <summary>One energy point comes back every 10 minutes up to the maximum.</summary>
		void Refill()
		{
			if (s.Energy < MaxEnergy) {
				int n = (int)((Now - s.EnergyFrom).TotalSeconds / RecoverSeconds);
				s.Energy = Math.Min(MaxEnergy, s.Energy + n);
				s.EnergyFrom = s.EnergyFrom.AddSeconds(n * RecoverSeconds);
			}
			if (s.Energy >= MaxEnergy) s.EnergyFrom = Now;
		}

		int EnergySeconds() { return (int)(Now - s.EnergyFrom).TotalSeconds; }
		int SecondsToMidnight() { return (int)Math.Ceiling((Now.Date.AddDays(1) - Now).TotalSeconds); } // rounded up: asked again after midnight
		uint DayStamp() { return (uint)(Now.Date - new DateTime(1970, 1, 1)).TotalSeconds; }
		#endregion

		#region account and system
		object[] InitRow()
		{
			List<object> r = new List<object> { Now, s.Nickname, s.FriendTier, s.Fame, s.BestScore, s.LastWeek,
				s.WeekBest, s.Ninja, s.Dragon };
			for (int i = 0; i < 5; i++) r.Add(s.NinjaLv[i]);          // 9-13
			for (int i = 0; i < 5; i++) r.Add(s.NinjaSword[i]);       // 14-18
			r.Add(s.SwordLv);                                         // 19-29
			for (int d = 1; d <= 4; d++) r.Add(s.DragonLv[d]);       // 30-33
			r.AddRange(new object[] { s.Hammers, 0, 0, 0, 0 });      // 34-38: the treasures, TreasureName.Hammer first
			r.Add(s.OpenItems);                                       // 39-43
			r.AddRange(new object[] { s.Pieces, s.Coins, s.Jade, s.Energy, EnergySeconds(), string.Join(",", s.Passed),
				string.Join(",", s.Unlocked), 0, 0, s.EnergyRemind, s.RejectEnergy, 0, s.Title,
				s.TitleMissions ?? new[] { -1, 0, 0, 0 }, s.EggIndex, s.WeaponIndex, s.FanTuanIndex, Missions[Math.Min(s.DmIndex, 2)][0],
				0, s.ExchangeUsed, s.CardDays, s.CardJade, s.NinjaLv[5], s.NinjaSword[5], s.Feathers, s.NicknameChanges,
				0, s.Rated, s.NinjaLv[6], s.NinjaSword[6] });            // 44-77
			for (int d = 1; d <= 4; d++) r.AddRange(new object[] { Feeding(d), FeedSeconds(d) }); // 78-85
			r.Add(1);                                                 // 86 MoYanDao open
			return r.ToArray();
		}

		List<string[]> SetNickname(string name)
		{
			name = name.Trim();
			// -1: empty, too long, or a name another player holds
			if (name.Length == 0 || name.Length > 12 || Players.Accounts.Values.Any(p => p != s && p.Nickname == name)) return One(-1, s.Jade, s.Coins);
			if (name == s.Nickname) return One(0, s.Jade, s.Coins);
			if (s.NicknameChanges >= 2) { // the third name and later cost 300 jade (CSSetting)
				if (s.Jade < 300) return One(-2, s.Jade, s.Coins);
				s.Jade -= 300;
			}
			s.Nickname = name;
			s.NicknameChanges++;
			return One(0, s.Jade, s.Coins);
		}

		List<string[]> Activation(uint userId, uint code)
		{
			Reward r;
			if (userId != s.Id || !GiftCodes.TryGetValue(code, out r)) return One(-1);
			if (s.UsedCodes.Contains(code)) return One(-2);
			s.UsedCodes.Add(code);
			Give(r);
			return One(Reward22(r, true));
		}

		static readonly int[,] LoginDays = { { Codes.RewardCoin, 588 }, { Codes.RewardJade, 100 }, { Codes.RewardCoin, 1288 },
			{ Codes.RewardJade, 40 }, { Codes.RewardCoin, 2888 }, { Codes.RewardCoin, 5888 }, { Codes.RewardDragon, 1 } };

		List<string[]> LoginRecord()
		{
			List<object> r = new List<object> { s.LoginDay, s.LoginSlot, 0, DayStamp() };
			for (int i = 0; i < 7; i++) r.AddRange(new object[] { LoginDays[i, 0], LoginDays[i, 1] });
			return One(r);
		}

		/// <summary>Claims today's slot: the streak goes on only from yesterday's claim.</summary>
		List<string[]> TakeLoginReward()
		{
			uint today = DayStamp();
			if (s.LoginDay == today) return One(-1);
			int slot = today - s.LoginDay == 86400 ? s.LoginSlot : 0;
			int kind = LoginDays[slot, 0], amount = LoginDays[slot, 1];
			if (kind == Codes.RewardCoin) s.Coins += (ulong)amount;
			else if (kind == Codes.RewardJade) s.Jade += (ulong)amount;
			else s.DragonLv[2] = Math.Max(1, s.DragonLv[2]);
			s.LoginSlot = (slot + 1) % 7;
			s.LoginDay = today;
			return One(0);
		}
		#endregion

		#region friends and messages
		List<string[]> FriendBonus()
		{
			int count = s.Friends.Count, tier = 0;
			foreach (int t in new[] { 3, 5, 10, 15, 20, 25, 30 })
				if (count >= t) tier = t;
			if (tier > s.FriendTier) {
				s.FriendTier = tier;
				s.AddMessage(Codes.MsgFriendBonus, 0, tier.ToString(Inv), null);
			}
			return One(0);
		}

		/// <summary>Mode 0 reads all messages, mode 4 only the activity and broadcast ones the client refreshes.</summary>
		List<string[]> MessageRows(int mode)
		{
			List<string[]> rows = new List<string[]>();
			foreach (Message m in s.Messages) {
				if (mode == 4 && (m.Type < Codes.MsgBroadcast || m.Type > Codes.MsgActivity || m.Type == Codes.MsgGiftPopUp || m.Type == Codes.MsgGift))
					continue;
				bool gift = m.Gift != null;
				rows.Add(Row(m.Type, m.Sender, m.Begin, m.End, m.Content, gift ? (object)m.GiftCode : "", gift ? (object)0 : "", m.Id, 0, 0, 0));
			}
			return rows;
		}

		List<string[]> ExecMessage(int type, string begin, string end)
		{
			Message m = s.Messages.Find(x => x.Type == type && x.Begin == begin && x.End == end);
			if (m == null) return One(-2);
			s.Messages.Remove(m);
			switch (type) {
			case Codes.MsgEnergy:
				s.Energy++;
				return One(0);
			case Codes.MsgContinueBonus: {
				uint coin = m.Gift != null ? m.Gift.Coin : 0;
				s.Coins += coin;
				return One(0, coin, s.Coins);
			}
			case Codes.MsgGiftPopUp: case Codes.MsgGift: case Codes.MsgActivityReward:
				if (m.Gift == null) return One(-1);
				Give(m.Gift);
				return One(Reward22(m.Gift, false));
			case Codes.MsgFriendBonus: { // 100 coins per friend of the tier reached
				uint coin = 100 * uint.Parse(m.Content, Inv);
				s.Coins += coin;
				return One(1, coin, s.Coins);
			}
			default:
				return One(0);
			}
		}
		#endregion

		#region rewards
		void Give(Reward r)
		{
			s.Jade += r.Jade;
			s.Coins += r.Coin;
			s.Hammers += r.Hammer;
			s.Feathers += r.Feather;
			s.Pieces += r.Pieces;
			AddFame(r.Fame);
			s.OpenItems[0] += r.OpenRush;
			s.OpenItems[1] += r.Scroll;
			s.OpenItems[2] += r.Thunder;
			s.OpenItems[3] += r.Fire;
			s.OpenItems[4] += r.Boost;
		}

		/// <summary>The 22-column gift reply: gains and totals; variant A ends fame total, title, fame gain, B fame gain, total, title.</summary>
		string[] Reward22(Reward r, bool variantB)
		{
			return Row(0, r.Jade, s.Jade, r.Coin, s.Coins, r.Boost, s.OpenItems[4], r.Fire, s.OpenItems[3], r.Thunder, s.OpenItems[2],
				r.Scroll, s.OpenItems[1], r.OpenRush, s.OpenItems[0], r.Hammer, s.Hammers, r.Feather, s.Pieces,
				variantB ? new object[] { r.Fame, s.Fame, s.Title } : new object[] { s.Fame, s.Title, r.Fame });
		}

		/// <summary>Hands out a reward kind of the feed / egg tables: 0 OpenRush, 1 Scroll, 2 Boost, 3 Fire, 4 Thunder, 5 coin, 6 hammer, 7 jade; returns the new total.</summary>
		object GiveKind(int kind, int amount)
		{
			switch (kind) {
			case 5: s.Coins += (ulong)amount; return s.Coins;
			case 6: s.Hammers += (uint)amount; return s.Hammers;
			case 7: s.Jade += (ulong)amount; return s.Jade;
			default: {
				int slot = new[] { 0, 1, 4, 3, 2 }[kind];
				s.OpenItems[slot] += amount;
				return s.OpenItems[slot];
			}
			}
		}
		#endregion
	}
}
