// Stand-in game server: the shop's side of the pay server, crediting a paid order.
using System;

namespace GameServer
{
	public partial class GameLogic
	{
		/// <summary>A paid order of jade ("gouyuN") gives N jade; the player's first purchase also unlocks GuangShoujian (sword 4).</summary>
		public void Credit(string playerId, string goods)
		{
			lock (this) {
				PlayerState p = Players.Find(uint.Parse(playerId, Inv));
				if (p == null || !goods.StartsWith("gouyu")) return;
				p.Jade += ulong.Parse(goods.Substring(5), Inv);
				p.SwordLv[4] = Math.Max(1, p.SwordLv[4]);
				Players.Save();
			}
		}
	}
}
