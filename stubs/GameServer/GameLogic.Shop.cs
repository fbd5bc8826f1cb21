// Stand-in game server: the shop's side of the pay server, crediting a paid order.
using System;

namespace GameServer
{
	public partial class GameLogic
	{
		/// <summary>A paid order of jade ("gouyuN") gives N jade, the month card ("yue30") 30 days of it; the player's first purchase also unlocks GuangShoujian (sword 4).</summary>
		public void Credit(string playerId, string goods)
		{
			lock (this) {
				PlayerState p = Players.Find(uint.Parse(playerId, Inv));
				if (p == null) return;
				if (goods == "yue30") { p.CardDays += 30; p.CardJade += 100; } // the month card: 100 jade a day, today's at once
				else if (goods.StartsWith("gouyu")) p.Jade += ulong.Parse(goods.Substring(5), Inv);
				else return;
				p.SwordLv[4] = Math.Max(1, p.SwordLv[4]);
				Players.Save();
			}
		}
	}
}
