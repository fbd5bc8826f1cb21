// Stand-in game server: the social part, played between the stored accounts: friends, energy gifts,
// friend requests, invitations, strangers for a continue and the daily rank pools.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class GameLogic
	{
		/// <summary>The player's looks as the friend, stranger and board rows give them: ninja, level, sword, level, dragon, level.</summary>
		static object[] Looks(PlayerState p)
		{
			int sw = p.NinjaSword[p.Ninja];
			return new object[] { p.Ninja, p.NinjaLv[p.Ninja], sw, p.SwordLv[sw], p.Dragon, p.DragonLv[p.Dragon + 1] };
		}

		/// <summary>GetFriendInfo: one row per friend (the client adds the player's own).</summary>
		List<string[]> FriendRows()
		{
			List<string[]> rows = new List<string[]>();
			foreach (Friend f in s.Friends) {
				PlayerState p = Players.Find(f.Id);
				if (p == null) continue;
				rows.Add(Row(p.Id, f.NextGive == DateTime.MinValue ? Now : f.NextGive, p.Nickname, p.Fame, p.LastWeek, p.WeekBest,
					Looks(p), f.Recovery, p.SnType, p.SnId, p.RejectEnergy, 0, p.Title, f.AddMethod));
			}
			return rows;
		}

		/// <summary>Both become friends: 0 added, -1 already friends, -6 no such player.</summary>
		int MakeFriends(PlayerState p, int method)
		{
			if (p == null || p == s) return -6;
			if (s.Find(p.Id) != null) return -1;
			s.Friends.Add(new Friend { Id = p.Id, AddMethod = method });
			p.Friends.Add(new Friend { Id = s.Id, AddMethod = method });
			return 0;
		}

		/// <summary>AddFriendWithID: a request into the other player's mailbox, which he confirms there.</summary>
		int AskFriend(uint id)
		{
			PlayerState p = Players.Find(id);
			if (id == s.Id) return -5;
			if (p == null) return -6;
			if (s.Find(id) != null) return -1;
			if (s.Messages.Exists(m => m.Type == Codes.MsgFriendConfirm && m.Sender == id)) return -3;
			if (p.Messages.Exists(m => m.Type == Codes.MsgFriendConfirm && m.Sender == s.Id)) return -2;
			p.AddMessage(Codes.MsgFriendConfirm, s.Id, s.Nickname, null);
			return 0;
		}

		int DelFriend(uint id)
		{
			if (s.Friends.RemoveAll(f => f.Id == id) == 0) return -1;
			PlayerState p = Players.Find(id);
			if (p != null) p.Friends.RemoveAll(f => f.Id == s.Id);
			return 0;
		}

		/// <summary>A rice ball into the friend's mailbox, unless he refuses gifts; again after 90 minutes.</summary>
		void GiveEnergy(uint id)
		{
			Friend f = s.Find(id);
			PlayerState p = Players.Find(id);
			if (f == null || p == null || p.RejectEnergy || f.NextGive > Now) return;
			p.AddMessage(Codes.MsgEnergy, s.Id, s.Nickname, null);
			f.NextGive = Now.AddMinutes(90);
		}

		/// <summary>GetStrangerToContinue: the other players who are not friends: id, name, looks without the dragon's level.</summary>
		List<string[]> Strangers()
		{
			List<string[]> rows = new List<string[]>();
			foreach (PlayerState p in Players.Accounts.Values)
				if (p != s && s.Find(p.Id) == null) rows.Add(Row(p.Id, p.Nickname, new ArraySegment<object>(Looks(p), 0, 5)));
			return rows;
		}

		List<string[]> Invite(string snId)
		{
			int code = s.Invited.Contains(snId) ? 1 : Players.Find(1, snId) != null ? 2 : s.Invited.Count >= 60 ? 4 : 0;
			if (code == 0) {
				s.Invited.Add(snId);
				s.Coins += 500;
				s.Energy++;
			}
			return One(code, s.Jade, s.Coins, s.Energy, EnergySeconds());
		}

		#region rank pools
		/// <summary>The day's pools close five minutes before midnight; at midnight their ranks are given and new pools open.</summary>
		DateTime PoolEnd() { return Now.Date.AddDays(1).AddMinutes(-5); }

		/// <summary>
		/// At the day's end every pool closes: each player who scored gets his rank in his pool as a
		/// pending reward; the first 20 of the first pool and the first 10 of the others go up a pool,
		/// from rank 21 on down one; scores start again.
		/// </summary>
		void ClosePools()
		{
			if (Players.PoolDay >= Now.Date) return;
			bool first = Players.PoolDay == DateTime.MinValue;
			Players.PoolDay = Now.Date;
			if (first) return;
			foreach (PlayerState p in Players.Accounts.Values) {
				p.LastPool = p.Pool;
				p.PendingRank = p.WeekBest > 0 ? PoolRank(p) : 0;
			}
			foreach (PlayerState p in Players.Accounts.Values) {
				if (p.PendingRank > 0 && p.PendingRank <= (p.Pool == 1 ? 20 : 10)) p.Pool = Math.Min(8, p.Pool + 1);
				else if (p.PendingRank > 20) p.Pool--;
				p.LastWeek = p.WeekBest;
				p.WeekBest = 0;
			}
		}

		/// <summary>1-based rank of p's score of the day among the players of his pool.</summary>
		int PoolRank(PlayerState p)
		{
			int rank = 1;
			foreach (PlayerState x in Players.Accounts.Values)
				if (x.Pool == p.Pool && x.WeekBest > p.WeekBest) rank++;
			return rank;
		}

		/// <summary>The players of a pool, best first.</summary>
		List<PlayerState> Board(int pool, Func<PlayerState, uint> of, Func<PlayerState, int> poolOf)
		{
			List<PlayerState> all = new List<PlayerState>();
			foreach (PlayerState p in Players.Accounts.Values)
				if (poolOf(p) == pool) all.Add(p);
			all.Sort((x, y) => of(y).CompareTo(of(x)));
			return all;
		}

		/// <summary>GetCompetitorInfo: today's pool: id, name, fame, the closed day's score, today's (the one shown), looks, title, pool.</summary>
		List<string[]> Competitors()
		{
			return Board(s.Pool, p => p.WeekBest, p => p.Pool).ConvertAll(p => Row(p.Id, p.Nickname, p.Fame, p.LastWeek, p.WeekBest, Looks(p), p.Title, s.Pool));
		}

		/// <summary>ReadCompetitionReward: the closed day's pool, the player's row first: id, name, fame, score, looks, title, pool.</summary>
		List<string[]> LastBoard()
		{
			List<string[]> rows = new List<string[]>();
			foreach (PlayerState p in Board(s.LastPool, x => x.LastWeek, x => x.LastPool))
				rows.Insert(p == s ? 0 : rows.Count, Row(p.Id, p.Nickname, p.Fame, p.LastWeek, Looks(p), p.Title, s.LastPool));
			return rows;
		}
		#endregion
	}
}
