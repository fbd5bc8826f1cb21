// Stand-in game server: the menu's daily content (activation codes).
using System.Collections.Generic;

namespace GameServer
{
	public partial class GameLogic
	{
		/// <summary>The activation codes handed to players (the part after the player's id), each usable once, and what they give.</summary>
		static readonly Dictionary<uint, Reward> GiftCodes = new Dictionary<uint, Reward> {
			[666666] = new Reward { Coin = 1000, Jade = 10 },
			[202612] = new Reward { Hammer = 3, Boost = 2, Fame = 20 },
		};
	}
}
