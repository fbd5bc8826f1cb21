/*
 * Builds the fixed catalog entry for one playable ninja from its NinjaName: how it is unlocked and
 * at what price, its level cap, its star rating, its per-level coin and jade upgrade cost tables,
 * and a six-row table of skill time bounds. Integer fields are stored XORed with
 * PublicHolder.Instance.GlobalData.myintSecretor, uint fields with myuintSecretor, and floats as
 * the literal minus myfloatSecretor. Any code reading them must undo the same operation with the
 * same key. Cost arrays are passed through GlobalData.EncrptyInts before storing. Field
 * initializers and the constructor all read PublicHolder.Instance.GlobalData, so it and its keys
 * must exist before any NinjaProperty is built, and the keys must stay fixed while these objects
 * live.
 */
using UnityEngine;

public partial class CSGlobalData : MonoBehaviour
{
	public partial class NinjaProperty
	{
		/// <summary>
		/// Both arguments are the encoded form of zero, since 0 ^ key equals the key itself. XORing
		/// them with myintSecretor again gives 0. Like the other initializers, this runs before the
		/// constructor body, so PublicHolder.Instance.GlobalData must already be available when the
		/// object is created.
		/// </summary>
		private CSGlobalData.NinjaUpgradeCost ninjaUpgradeCost = new CSGlobalData.NinjaUpgradeCost(0 ^ PublicHolder.Instance.GlobalData.myintSecretor, 0 ^ PublicHolder.Instance.GlobalData.myintSecretor);

		/// <summary>
		/// Six upper bounds, one per skill row, kept as literal minus myfloatSecretor. For example,
		/// reading index 1 and adding myfloatSecretor back gives 25 (up to float rounding). The row
		/// count matches the six rows every named case assigns to skillTimeBound.
		/// </summary>
		private readonly float[] maxSkillBound = new float[]
		{
			7f - PublicHolder.Instance.GlobalData.myfloatSecretor,
			25f - PublicHolder.Instance.GlobalData.myfloatSecretor,
			18f - PublicHolder.Instance.GlobalData.myfloatSecretor,
			32f - PublicHolder.Instance.GlobalData.myfloatSecretor,
			25f - PublicHolder.Instance.GlobalData.myfloatSecretor,
			6f - PublicHolder.Instance.GlobalData.myfloatSecretor
		};

		/// <summary>
		/// The switch fills every table for the named ninjas. The default branch sets only the
		/// unlock type and cost, so fields such as mMaxLevel, mNinjaStar and the cost tables keep
		/// whatever value they held before the body ran. _level is a byte, so the stored level
		/// always decodes to 0..255.
		/// </summary>
		public NinjaProperty(NinjaName _nn, byte _level)
		{
			this.name = _nn;
			// Start from the encoded "0" lock state. No case below stores a different value.
			this.mIsLocked = (0 ^ PublicHolder.Instance.GlobalData.myintSecretor);
			switch (this.name)
			{
			// This is the only case with UnlockType.ByNothing and an encoded unlock cost of 0. It
			// is also one of two cases (with AJMD) that never assign NextLevelJadeCost.
			case NinjaName.XiaoHei:
				this.mIsLocked = (0 ^ PublicHolder.Instance.GlobalData.myintSecretor);
				this.unlockType = CSGlobalData.UnlockType.ByNothing;
				this.iUnlockCost = (0u ^ PublicHolder.Instance.GlobalData.myuintSecretor);
				this.mMaxLevel = (100 ^ PublicHolder.Instance.GlobalData.myintSecretor);
				this.mNinjaStar = 1;
				// There are 59 coin steps in bands of ten, with the increment rising by 50 each
				// band. 50..500 go up by 50, then 600..1500 by 100, then 1650..3000 by 150, and so
				// on. The last nine, 7800..10200, go up by 300.
				this.NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]
				{
					50,
					100,
					150,
					200,
					250,
					300,
					350,
					400,
					450,
					500,
					600,
					700,
					800,
					900,
					1000,
					1100,
					1200,
					1300,
					1400,
					1500,
					1650,
					1800,
					1950,
					2100,
					2250,
					2400,
					2550,
					2700,
					2850,
					3000,
					3200,
					3400,
					3600,
					3800,
					4000,
					4200,
					4400,
					4600,
					4800,
					5000,
					5250,
					5500,
					5750,
					6000,
					6250,
					6500,
					6750,
					7000,
					7250,
					7500,
					7800,
					8100,
					8400,
					8700,
					9000,
					9300,
					9600,
					9900,
					10200
				});
				// There are six rows, each a pair of floats stored as literal minus
				// myfloatSecretor. Row 0 decodes to {2, 0.2} and row 5 to {15, -0.3}. A reader
				// must add myfloatSecretor back to both elements.
				this.skillTimeBound = new float[][]
				{
					new float[]
					{
						2f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						9f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.8f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						6f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.4f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						8f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						1f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						0f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						1f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						15f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						-0.3f - PublicHolder.Instance.GlobalData.myfloatSecretor
					}
				};
				break;
			// This case uses the same 59-step coin table as XiaoHei. It differs only in needing
			// coins to unlock and in skill rows 1, 2, 3 and 5. It assigns no jade table.
			case NinjaName.AJMD:
				this.NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]
				{
					50,
					100,
					150,
					200,
					250,
					300,
					350,
					400,
					450,
					500,
					600,
					700,
					800,
					900,
					1000,
					1100,
					1200,
					1300,
					1400,
					1500,
					1650,
					1800,
					1950,
					2100,
					2250,
					2400,
					2550,
					2700,
					2850,
					3000,
					3200,
					3400,
					3600,
					3800,
					4000,
					4200,
					4400,
					4600,
					4800,
					5000,
					5250,
					5500,
					5750,
					6000,
					6250,
					6500,
					6750,
					7000,
					7250,
					7500,
					7800,
					8100,
					8400,
					8700,
					9000,
					9300,
					9600,
					9900,
					10200
				});
				this.unlockType = CSGlobalData.UnlockType.ByCoin;
				// The price is 8000 in the currency chosen by unlockType, here coins. It is stored
				// as a uint XORed with myuintSecretor, not the int key used for levels.
				this.iUnlockCost = (8000u ^ PublicHolder.Instance.GlobalData.myuintSecretor);
				this.mMaxLevel = (100 ^ PublicHolder.Instance.GlobalData.myintSecretor);
				this.mNinjaStar = 1;
				this.skillTimeBound = new float[][]
				{
					new float[]
					{
						2f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						7f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						5f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.4f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						10f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						1f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						0f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						1f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						15f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						-0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor
					}
				};
				break;
			// This is the first case that also fills a jade upgrade table, and it is a two-star
			// ninja.
			case NinjaName.TieJia:
				// There are 79 coin steps in bands of ten, with the increment growing by 80 each
				// band. 160..880 go up by 80, then 1040..2480 by 160, then 2720..4880 by 240. The
				// final nine, 23120..28240, go up by 640.
				this.NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]
				{
					160,
					240,
					320,
					400,
					480,
					560,
					640,
					720,
					800,
					880,
					1040,
					1200,
					1360,
					1520,
					1680,
					1840,
					2000,
					2160,
					2320,
					2480,
					2720,
					2960,
					3200,
					3440,
					3680,
					3920,
					4160,
					4400,
					4640,
					4880,
					5200,
					5520,
					5840,
					6160,
					6480,
					6800,
					7120,
					7440,
					7760,
					8080,
					8480,
					8880,
					9280,
					9680,
					10080,
					10480,
					10880,
					11280,
					11680,
					12080,
					12560,
					13040,
					13520,
					14000,
					14480,
					14960,
					15440,
					15920,
					16400,
					16880,
					17440,
					18000,
					18560,
					19120,
					19680,
					20240,
					20800,
					21360,
					21920,
					22480,
					23120,
					23760,
					24400,
					25040,
					25680,
					26320,
					26960,
					27600,
					28240
				});
				// There are 20 jade steps: 10..55 going up by 5, then 60..150 going up by 10.
				this.NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]
				{
					10,
					15,
					20,
					25,
					30,
					35,
					40,
					45,
					50,
					55,
					60,
					70,
					80,
					90,
					100,
					110,
					120,
					130,
					140,
					150
				});
				this.unlockType = CSGlobalData.UnlockType.ByCoin;
				// The price is 30000 coins, encoded with myuintSecretor.
				this.iUnlockCost = (30000u ^ PublicHolder.Instance.GlobalData.myuintSecretor);
				this.mMaxLevel = (100 ^ PublicHolder.Instance.GlobalData.myintSecretor);
				// The star rating is stored as a plain value, unlike the XOR-encoded level fields
				// around it.
				this.mNinjaStar = 2;
				this.skillTimeBound = new float[][]
				{
					new float[]
					{
						2f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						7f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.6f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						8f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						8f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						1f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						5f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						1f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						15f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						-0.3f - PublicHolder.Instance.GlobalData.myfloatSecretor
					}
				};
				break;
			// This ninja is bought with jade rather than coins. It shares its coin and jade
			// upgrade tables with monkey.
			case NinjaName.XiaoShimei:
				// The first 79 entries are 1.5 times TieJia's table, for example 160 × 1.5 = 240
				// and 28240 × 1.5 = 42360. One more band step gives 43320. The table then ends
				// with nineteen flat entries of 50000, for 99 entries in all.
				this.NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]
				{
					240,
					360,
					480,
					600,
					720,
					840,
					960,
					1080,
					1200,
					1320,
					1560,
					1800,
					2040,
					2280,
					2520,
					2760,
					3000,
					3240,
					3480,
					3720,
					4080,
					4440,
					4800,
					5160,
					5520,
					5880,
					6240,
					6600,
					6960,
					7320,
					7800,
					8280,
					8760,
					9240,
					9720,
					10200,
					10680,
					11160,
					11640,
					12120,
					12720,
					13320,
					13920,
					14520,
					15120,
					15720,
					16320,
					16920,
					17520,
					18120,
					18840,
					19560,
					20280,
					21000,
					21720,
					22440,
					23160,
					23880,
					24600,
					25320,
					26160,
					27000,
					27840,
					28680,
					29520,
					30360,
					31200,
					32040,
					32880,
					33720,
					34680,
					35640,
					36600,
					37560,
					38520,
					39480,
					40440,
					41400,
					42360,
					43320,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000
				});
				// There are 40 jade steps in bands of ten. 10..100 go up by 10, 120..300 by 20,
				// 330..600 by 30, and 640..1000 by 40.
				this.NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]
				{
					10,
					20,
					30,
					40,
					50,
					60,
					70,
					80,
					90,
					100,
					120,
					140,
					160,
					180,
					200,
					220,
					240,
					260,
					280,
					300,
					330,
					360,
					390,
					420,
					450,
					480,
					510,
					540,
					570,
					600,
					640,
					680,
					720,
					760,
					800,
					840,
					880,
					920,
					960,
					1000
				});
				this.unlockType = CSGlobalData.UnlockType.ByJade;
				// 980 is a jade price because unlockType is ByJade on the line above. The number's
				// meaning depends on that pairing.
				this.iUnlockCost = (980u ^ PublicHolder.Instance.GlobalData.myuintSecretor);
				this.mMaxLevel = (100 ^ PublicHolder.Instance.GlobalData.myintSecretor);
				this.mNinjaStar = 3;
				// This matches TieJia's skill rows except rows 0 and 5, which decode to {3, 0.2}
				// and {12, -0.3}.
				this.skillTimeBound = new float[][]
				{
					new float[]
					{
						3f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						7f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.6f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						8f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						8f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						1f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						5f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						1f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						12f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						-0.3f - PublicHolder.Instance.GlobalData.myfloatSecretor
					}
				};
				break;
			// The cost tables are identical to XiaoShimei's, but this ninja is unlocked with
			// coins, for a much larger 128888.
			case NinjaName.monkey:
				this.NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]
				{
					240,
					360,
					480,
					600,
					720,
					840,
					960,
					1080,
					1200,
					1320,
					1560,
					1800,
					2040,
					2280,
					2520,
					2760,
					3000,
					3240,
					3480,
					3720,
					4080,
					4440,
					4800,
					5160,
					5520,
					5880,
					6240,
					6600,
					6960,
					7320,
					7800,
					8280,
					8760,
					9240,
					9720,
					10200,
					10680,
					11160,
					11640,
					12120,
					12720,
					13320,
					13920,
					14520,
					15120,
					15720,
					16320,
					16920,
					17520,
					18120,
					18840,
					19560,
					20280,
					21000,
					21720,
					22440,
					23160,
					23880,
					24600,
					25320,
					26160,
					27000,
					27840,
					28680,
					29520,
					30360,
					31200,
					32040,
					32880,
					33720,
					34680,
					35640,
					36600,
					37560,
					38520,
					39480,
					40440,
					41400,
					42360,
					43320,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000
				});
				this.NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]
				{
					10,
					20,
					30,
					40,
					50,
					60,
					70,
					80,
					90,
					100,
					120,
					140,
					160,
					180,
					200,
					220,
					240,
					260,
					280,
					300,
					330,
					360,
					390,
					420,
					450,
					480,
					510,
					540,
					570,
					600,
					640,
					680,
					720,
					760,
					800,
					840,
					880,
					920,
					960,
					1000
				});
				this.unlockType = CSGlobalData.UnlockType.ByCoin;
				this.iUnlockCost = (128888u ^ PublicHolder.Instance.GlobalData.myuintSecretor);
				this.mMaxLevel = (100 ^ PublicHolder.Instance.GlobalData.myintSecretor);
				this.mNinjaStar = 3;
				// These rows decode to the same values as XiaoHei's except row 0 {3, 0.2} and row
				// 3 {12, 1}.
				this.skillTimeBound = new float[][]
				{
					new float[]
					{
						3f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						9f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.8f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						8f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						12f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						1f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						0f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						1f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						15f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						-0.3f - PublicHolder.Instance.GlobalData.myfloatSecretor
					}
				};
				break;
			// This is a four-star jade-unlocked ninja with a raised level cap. Its coin and jade
			// tables extend the shared three-star ones rather than replacing them.
			case NinjaName.Sigui:
				// This is the three-star coin table with ten more 50000 entries at the end. That
				// makes 109 entries, one fewer than the encoded cap of 110 set below.
				this.NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]
				{
					240,
					360,
					480,
					600,
					720,
					840,
					960,
					1080,
					1200,
					1320,
					1560,
					1800,
					2040,
					2280,
					2520,
					2760,
					3000,
					3240,
					3480,
					3720,
					4080,
					4440,
					4800,
					5160,
					5520,
					5880,
					6240,
					6600,
					6960,
					7320,
					7800,
					8280,
					8760,
					9240,
					9720,
					10200,
					10680,
					11160,
					11640,
					12120,
					12720,
					13320,
					13920,
					14520,
					15120,
					15720,
					16320,
					16920,
					17520,
					18120,
					18840,
					19560,
					20280,
					21000,
					21720,
					22440,
					23160,
					23880,
					24600,
					25320,
					26160,
					27000,
					27840,
					28680,
					29520,
					30360,
					31200,
					32040,
					32880,
					33720,
					34680,
					35640,
					36600,
					37560,
					38520,
					39480,
					40440,
					41400,
					42360,
					43320,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000
				});
				// This extends the three-star jade table with a fifth band, 1040..1400 going up by
				// 40, for 50 entries.
				this.NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]
				{
					10,
					20,
					30,
					40,
					50,
					60,
					70,
					80,
					90,
					100,
					120,
					140,
					160,
					180,
					200,
					220,
					240,
					260,
					280,
					300,
					330,
					360,
					390,
					420,
					450,
					480,
					510,
					540,
					570,
					600,
					640,
					680,
					720,
					760,
					800,
					840,
					880,
					920,
					960,
					1000,
					1040,
					1080,
					1120,
					1160,
					1200,
					1240,
					1280,
					1320,
					1360,
					1400
				});
				this.unlockType = CSGlobalData.UnlockType.ByJade;
				// The unlock cost is 1580 jade, encoded with myuintSecretor.
				this.iUnlockCost = (1580u ^ PublicHolder.Instance.GlobalData.myuintSecretor);
				// 110 ^ key decodes to 110. The three-star ninjas above use 100.
				this.mMaxLevel = (110 ^ PublicHolder.Instance.GlobalData.myintSecretor);
				this.mNinjaStar = 4;
				this.skillTimeBound = new float[][]
				{
					new float[]
					{
						3f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						10f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.6f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						8f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						8f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						1f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						5f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						1f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						12f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						-0.3f - PublicHolder.Instance.GlobalData.myfloatSecretor
					}
				};
				break;
			// This is the only five-star ninja, with the highest coin unlock price and a level cap
			// of 120.
			case NinjaName.Baifa:
				// This is the same coin pattern again, padded with 50000 entries to 119 in all,
				// one fewer than the encoded cap of 120.
				this.NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]
				{
					240,
					360,
					480,
					600,
					720,
					840,
					960,
					1080,
					1200,
					1320,
					1560,
					1800,
					2040,
					2280,
					2520,
					2760,
					3000,
					3240,
					3480,
					3720,
					4080,
					4440,
					4800,
					5160,
					5520,
					5880,
					6240,
					6600,
					6960,
					7320,
					7800,
					8280,
					8760,
					9240,
					9720,
					10200,
					10680,
					11160,
					11640,
					12120,
					12720,
					13320,
					13920,
					14520,
					15120,
					15720,
					16320,
					16920,
					17520,
					18120,
					18840,
					19560,
					20280,
					21000,
					21720,
					22440,
					23160,
					23880,
					24600,
					25320,
					26160,
					27000,
					27840,
					28680,
					29520,
					30360,
					31200,
					32040,
					32880,
					33720,
					34680,
					35640,
					36600,
					37560,
					38520,
					39480,
					40440,
					41400,
					42360,
					43320,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000,
					50000
				});
				// The jade band that rises by 40 continues past 1400 up to 1800, for 60 entries.
				this.NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]
				{
					10,
					20,
					30,
					40,
					50,
					60,
					70,
					80,
					90,
					100,
					120,
					140,
					160,
					180,
					200,
					220,
					240,
					260,
					280,
					300,
					330,
					360,
					390,
					420,
					450,
					480,
					510,
					540,
					570,
					600,
					640,
					680,
					720,
					760,
					800,
					840,
					880,
					920,
					960,
					1000,
					1040,
					1080,
					1120,
					1160,
					1200,
					1240,
					1280,
					1320,
					1360,
					1400,
					1440,
					1480,
					1520,
					1560,
					1600,
					1640,
					1680,
					1720,
					1760,
					1800
				});
				this.unlockType = CSGlobalData.UnlockType.ByCoin;
				// 880000 fits easily in a uint. It is XORed with myuintSecretor like every other
				// unlock cost.
				this.iUnlockCost = (880000u ^ PublicHolder.Instance.GlobalData.myuintSecretor);
				this.mMaxLevel = (120 ^ PublicHolder.Instance.GlobalData.myintSecretor);
				this.mNinjaStar = 5;
				// Only rows 0, 3 and 5 differ from the three-star defaults, decoding to {3, 0.2},
				// {12, 1} and {12, -0.3}.
				this.skillTimeBound = new float[][]
				{
					new float[]
					{
						3f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						9f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.8f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						8f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						12f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						1f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						5f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						1f - PublicHolder.Instance.GlobalData.myfloatSecretor
					},
					new float[]
					{
						12f - PublicHolder.Instance.GlobalData.myfloatSecretor,
						-0.3f - PublicHolder.Instance.GlobalData.myfloatSecretor
					}
				};
				break;
			// Any name without a case gets a 10000-coin unlock and nothing else from this
			// constructor. Level cap, star rating, cost tables and skill rows stay at their prior
			// values.
			default:
				this.unlockType = CSGlobalData.UnlockType.ByCoin;
				this.iUnlockCost = (10000u ^ PublicHolder.Instance.GlobalData.myuintSecretor);
				break;
			}
			// The level is written after the switch for every name, including the default. _level
			// is widened from byte to int before the XOR, so decoding with myintSecretor returns
			// the original 0..255 value.
			this.mLevel = (_level ^ PublicHolder.Instance.GlobalData.myintSecretor);
		}
	}
}
