/*
 * Holds the per-character progression data for the game and the handler that pairs a character
 * with its sword and dragon. NinjaProperty is built from a character index and saved level and
 * sword strings. It fills in the per-character cost tables, unlock rule, level cap and skill-time
 * tables, and keeps level, lock state, caps and costs XORed with the GlobalData secretor values
 * (floats are offset by subtraction instead), decoding them on every read. NinjaHandler picks a
 * shared NinjaProperty out of GlobalData.NinjaList, points its SwordHandler and DragonHandler at
 * the matching items and forwards queries to them. NinjaInUse adds start-up and switching logic
 * that falls back to XiaoHei, the default sword or no dragon when the stored choices cannot be
 * used, and sword or dragon changes walk all of NinjaList so a given item ends up on one
 * character.
 */
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine;

public partial class CSGlobalData : MonoBehaviour
{
	#region PropertyHandler

	/// <summary>
	/// 角色的種類
	/// 角色--武器--龍
	/// 角色--技能--修練
	/// </summary>
	public partial class NinjaProperty
	{
		/// <summary>
		/// Parses the saved level and sword index; a string that fails to parse counts as 0, and a
		/// sword index outside 0..SwordKind-1 becomes SwordName.Default. The switch then loads the
		/// per-character tables. The level step runs only after the switch because it reads
		/// MaxLevel, which the switch has just set.
		/// </summary>
		public NinjaProperty(int index, string _lv, string _sd)
		{
			name = (NinjaName)index;
			int level = 0;
			if (!int.TryParse(_lv, out level)) level = 0;
			int sd = 0;
			if (!int.TryParse(_sd, out sd)) sd = 0;
			if (sd < 0 || sd >= PublicHolder.Instance.GlobalData.SwordKind) sword = SwordName.Default;
			else sword = (SwordName)sd;
			switch (name)
			{
				// XiaoHei needs nothing to unlock. Its mIsLocked assignment here is overwritten by
				// the level check after the switch, so a saved level of 0 still leaves it locked.
				case NinjaName.XiaoHei:
					mIsLocked = 0 ^ PublicHolder.Instance.GlobalData.myintSecretor;
					unlockType = UnlockType.ByNothing;
					iUnlockCost = 0 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
					mMaxLevel = 60 ^ PublicHolder.Instance.GlobalData.myintSecretor;
					mNinjaStar = 1;
					// The coin table has one entry per level from 1 to MaxLevel-1, here 59 entries
					// for a cap of 60. CheckUpgradeCost reads entry Level-1, so level 1 costs 50
					// and level 59 costs 10200. No jade table is set, because with a cap of 60 the
					// cap is reached before any level that charges jade.
					NextLevelCoinCost =PublicHolder.Instance.GlobalData.EncrptyInts( new int[] {50 , 100 , 150 , 200 , 250 , 300 , 350 , 400 , 450 , 500 ,
						600 , 700 , 800 , 900 , 1000 , 1100 , 1200 , 1300 , 1400 , 1500 ,
						1650 , 1800 , 1950 , 2100 , 2250 , 2400 , 2550 , 2700 , 2850 , 3000 ,
						3200 , 3400 , 3600 , 3800 , 4000 , 4200 , 4400 , 4600 , 4800 , 5000 ,
						5250 , 5500 , 5750 , 6000 , 6250 , 6500 , 6750 , 7000 , 7250 , 7500 ,
						7800 , 8100 , 8400 , 8700 , 9000 , 9300 , 9600 , 9900 , 10200 });
					// Each row holds a base time and a per-step increase for one skill, and
					// GetSkillTime picks the row by the skill's numeric value. Every number is
					// stored minus myfloatSecretor and every reader adds it back. A negative step,
					// as in the last row, makes that time shrink as the level rises.
					skillTimeBound = new float[][]{
			new float[]{2.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.2f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{9.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.8f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{6.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.4f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{8.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,1.0f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{0.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,1.0f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{15.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,-0.3f-PublicHolder.Instance.GlobalData.myfloatSecretor}
			};
					break;

				// Same layout and cap as XiaoHei but bought with coins; again there is no jade
				// table, since the cap of 60 is reached before jade would be charged.
				case NinjaName.AJMD:
					NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[] {50 , 100 , 150 , 200 , 250 , 300 , 350 , 400 , 450 , 500 ,
						600 , 700 , 800 , 900 , 1000 , 1100 , 1200 , 1300 , 1400 , 1500 ,
						1650 , 1800 , 1950 , 2100 , 2250 , 2400 , 2550 , 2700 , 2850 , 3000 ,
						3200 , 3400 , 3600 , 3800 , 4000 , 4200 , 4400 , 4600 , 4800 , 5000 ,
						5250 , 5500 , 5750 , 6000 , 6250 , 6500 , 6750 , 7000 , 7250 , 7500 ,
						7800 , 8100 , 8400 , 8700 , 9000 , 9300 , 9600 , 9900 , 10200 });
					unlockType = UnlockType.ByCoin;
					iUnlockCost = 8000 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
					mMaxLevel = 60 ^ PublicHolder.Instance.GlobalData.myintSecretor;
					mNinjaStar = 1;
					skillTimeBound = new float[][]{
			new float[]{2.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.2f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{7.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.5f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{5.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.4f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{10.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,1.0f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{0.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,1.0f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{15.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,-0.5f-PublicHolder.Instance.GlobalData.myfloatSecretor}
			};
					break;

				case NinjaName.TieJia:
					// 79 coin entries cover levels 1 to 79 under the cap of 80.
					NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[] {160 , 240 , 320 , 400 , 480 , 560 , 640 , 720 , 800 , 880 , 
1040 , 1200 , 1360 , 1520 , 1680 , 1840 , 2000 , 2160 , 2320 , 2480 ,
2720 , 2960 , 3200 , 3440 , 3680 , 3920 , 4160 , 4400 , 4640 , 4880 ,
5200 , 5520 , 5840 , 6160 , 6480 , 6800 , 7120 , 7440 , 7760 , 8080 ,
8480 , 8880 , 9280 , 9680 , 10080 , 10480 , 10880 , 11280 , 11680 , 12080 ,
12560 , 13040 , 13520 , 14000 , 14480 , 14960 , 15440 , 15920 , 16400 , 16880 ,
17440 , 18000 , 18560 , 19120 , 19680 , 20240 , 20800 , 21360 , 21920 , 22480 ,
23120 , 23760 , 24400 , 25040 , 25680 , 26320 , 26960 , 27600 , 28240 });
					// Jade is charged from level 60 on, at index Level-60, so these 20 entries
					// cover levels 60 to 79.
					NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{
10 , 15 , 20 , 25 , 30 , 35 , 40 , 45 , 50 , 55 ,
60 , 70 , 80 , 90 , 100 , 110 , 120 , 130 , 140 , 150
});
					unlockType = UnlockType.ByCoin;
					iUnlockCost = 30000 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
					mMaxLevel = 80 ^ PublicHolder.Instance.GlobalData.myintSecretor;
					mNinjaStar = 2;
					skillTimeBound = new float[][]{
			new float[]{2.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.2f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{7.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.6f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{8.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.5f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{8.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,1.0f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{5.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,1.0f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{15.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,-0.3f-PublicHolder.Instance.GlobalData.myfloatSecretor}
			};
					break;

				// 99 coin entries and 40 jade entries cover every level below the cap of 100; this
				// character is unlocked with jade.
				case NinjaName.XiaoShimei:
					NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[] {240 , 360 , 480 , 600 , 720 , 840 , 960 , 1080 , 1200 , 1320 , 
1560 , 1800 , 2040 , 2280 , 2520 , 2760 , 3000 , 3240 , 3480 , 3720 ,
4080 , 4440 , 4800 , 5160 , 5520 , 5880 , 6240 , 6600 , 6960 , 7320 ,
7800 , 8280 , 8760 , 9240 , 9720 , 10200 , 10680 , 11160 , 11640 , 12120 ,
12720 , 13320 , 13920 , 14520 , 15120 , 15720 , 16320 , 16920 , 17520 , 18120 ,
18840 , 19560 , 20280 , 21000 , 21720 , 22440 , 23160 , 23880 , 24600 , 25320 ,
26160 , 27000 , 27840 , 28680 , 29520 , 30360 , 31200 , 32040 , 32880 , 33720 ,
34680 , 35640 , 36600 , 37560 , 38520 , 39480 , 40440 , 41400 , 42360 , 43320 ,
50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 ,
50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000});
					NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[] {
10 , 20 , 30 , 40 , 50 , 60 , 70 , 80 , 90 , 100 ,
120 , 140 , 160 , 180 , 200 , 220 , 240 , 260 , 280 , 300,
330 , 360 , 390 , 420 , 450 , 480 , 510 , 540 , 570 , 600 ,
640 , 680 , 720 , 760 , 800 , 840 , 880 , 920 , 960 , 1000});
					unlockType = UnlockType.ByJade;
					iUnlockCost = 980 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
					mMaxLevel = 100 ^ PublicHolder.Instance.GlobalData.myintSecretor;
					mNinjaStar = 3;
					skillTimeBound = new float[][]{
			new float[]{3.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.2f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{7.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.6f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{8.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.5f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{8.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,1.0f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{5.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,1.0f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{12.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,-0.3f-PublicHolder.Instance.GlobalData.myfloatSecretor}
			};
					break;

				// Same cost tables and cap as XiaoShimei, but unlocked with coins.
				case NinjaName.monkey:
					NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[] {240 , 360 , 480 , 600 , 720 , 840 , 960 , 1080 , 1200 , 1320 , 
1560 , 1800 , 2040 , 2280 , 2520 , 2760 , 3000 , 3240 , 3480 , 3720 ,
4080 , 4440 , 4800 , 5160 , 5520 , 5880 , 6240 , 6600 , 6960 , 7320 ,
7800 , 8280 , 8760 , 9240 , 9720 , 10200 , 10680 , 11160 , 11640 , 12120 ,
12720 , 13320 , 13920 , 14520 , 15120 , 15720 , 16320 , 16920 , 17520 , 18120 ,
18840 , 19560 , 20280 , 21000 , 21720 , 22440 , 23160 , 23880 , 24600 , 25320 ,
26160 , 27000 , 27840 , 28680 , 29520 , 30360 , 31200 , 32040 , 32880 , 33720 ,
34680 , 35640 , 36600 , 37560 , 38520 , 39480 , 40440 , 41400 , 42360 , 43320 ,
50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 ,
50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000});
					NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[] {
10 , 20 , 30 , 40 , 50 , 60 , 70 , 80 , 90 , 100 ,
120 , 140 , 160 , 180 , 200 , 220 , 240 , 260 , 280 , 300,
330 , 360 , 390 , 420 , 450 , 480 , 510 , 540 , 570 , 600 ,
640 , 680 , 720 , 760 , 800 , 840 , 880 , 920 , 960 , 1000});
					unlockType = UnlockType.ByCoin;
					iUnlockCost = 128888 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
					mMaxLevel = 100 ^ PublicHolder.Instance.GlobalData.myintSecretor;
					mNinjaStar = 3;
					skillTimeBound = new float[][]{
			new float[]{3.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.2f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{9.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.8f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{8.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.5f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{12.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,1.0f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{0.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,1.0f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{15.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,-0.3f-PublicHolder.Instance.GlobalData.myfloatSecretor}
			};
					break;

				// 109 coin entries and 50 jade entries cover every level below the cap of 110.
				case NinjaName.Sigui:
					NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[] {240 , 360 , 480 , 600 , 720 , 840 , 960 , 1080 , 1200 , 1320 , 
1560 , 1800 , 2040 , 2280 , 2520 , 2760 , 3000 , 3240 , 3480 , 3720 ,
4080 , 4440 , 4800 , 5160 , 5520 , 5880 , 6240 , 6600 , 6960 , 7320 ,
7800 , 8280 , 8760 , 9240 , 9720 , 10200 , 10680 , 11160 , 11640 , 12120 ,
12720 , 13320 , 13920 , 14520 , 15120 , 15720 , 16320 , 16920 , 17520 , 18120 ,
18840 , 19560 , 20280 , 21000 , 21720 , 22440 , 23160 , 23880 , 24600 , 25320 ,
26160 , 27000 , 27840 , 28680 , 29520 , 30360 , 31200 , 32040 , 32880 , 33720 ,
34680 , 35640 , 36600 , 37560 , 38520 , 39480 , 40440 , 41400 , 42360 , 43320 ,
50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 ,
50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 ,
50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000});
					NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[] {
10 , 20 , 30 , 40 , 50 , 60 , 70 , 80 , 90 , 100 ,
120 , 140 , 160 , 180 , 200 , 220 , 240 , 260 , 280 , 300,
330 , 360 , 390 , 420 , 450 , 480 , 510 , 540 , 570 , 600 ,
640 , 680 , 720 , 760 , 800 , 840 , 880 , 920 , 960 , 1000,
1040,1080 , 1120 , 1160 , 1200 , 1240, 1280 , 1320 , 1360 , 1400});
					unlockType = UnlockType.ByJade;
					iUnlockCost = 1580 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
					mMaxLevel = 110 ^ PublicHolder.Instance.GlobalData.myintSecretor;
					mNinjaStar = 4;
					skillTimeBound = new float[][]{
			new float[]{3.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.2f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{9.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.8f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{8.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.5f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{12.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,1.0f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{0.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,1.0f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{15.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,-0.3f-PublicHolder.Instance.GlobalData.myfloatSecretor}
			};
					break;

				// 119 coin entries and 60 jade entries cover every level below the cap of 120.
				case NinjaName.Baifa:
					NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[] {240 , 360 , 480 , 600 , 720 , 840 , 960 , 1080 , 1200 , 1320 , 
1560 , 1800 , 2040 , 2280 , 2520 , 2760 , 3000 , 3240 , 3480 , 3720 ,
4080 , 4440 , 4800 , 5160 , 5520 , 5880 , 6240 , 6600 , 6960 , 7320 ,
7800 , 8280 , 8760 , 9240 , 9720 , 10200 , 10680 , 11160 , 11640 , 12120 ,
12720 , 13320 , 13920 , 14520 , 15120 , 15720 , 16320 , 16920 , 17520 , 18120 ,
18840 , 19560 , 20280 , 21000 , 21720 , 22440 , 23160 , 23880 , 24600 , 25320 ,
26160 , 27000 , 27840 , 28680 , 29520 , 30360 , 31200 , 32040 , 32880 , 33720 ,
34680 , 35640 , 36600 , 37560 , 38520 , 39480 , 40440 , 41400 , 42360 , 43320 ,
50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 ,
50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 ,
50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 ,
50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000 , 50000});
					NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[] {
10 , 20 , 30 , 40 , 50 , 60 , 70 , 80 , 90 , 100 ,
120 , 140 , 160 , 180 , 200 , 220 , 240 , 260 , 280 , 300,
330 , 360 , 390 , 420 , 450 , 480 , 510 , 540 , 570 , 600 ,
640 , 680 , 720 , 760 , 800 , 840 , 880 , 920 , 960 , 1000,
1040,1080 , 1120 , 1160 , 1200 , 1240, 1280 , 1320 , 1360 , 1400,
1440,1480 , 1520 , 1560 , 1600 , 1640, 1680 , 1720 , 1760 , 1800
});
					unlockType = UnlockType.ByCoin;
					iUnlockCost = 880000 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
					mMaxLevel = 120 ^ PublicHolder.Instance.GlobalData.myintSecretor;
					mNinjaStar = 5;
					skillTimeBound = new float[][]{
			new float[]{3.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.2f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{9.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.8f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{8.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,0.5f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{12.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,1.0f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{5.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,1.0f-PublicHolder.Instance.GlobalData.myfloatSecretor},
			new float[]{12.0f-PublicHolder.Instance.GlobalData.myfloatSecretor,-0.3f-PublicHolder.Instance.GlobalData.myfloatSecretor}
			};
					break;

				// Any other name gets only an unlock type and cost here; no level cap, cost table
				// or skill table is assigned in this branch.
				default:
					unlockType = UnlockType.ByCoin;
					iUnlockCost = 10000 ^ PublicHolder.Instance.GlobalData.myuintSecretor;//預設購買所需碎片數
					break;
			}

			// A level of 0 or below marks the character locked and stores 0. A positive level
			// unlocks it and is capped, so a saved 75 for a character with a cap of 60 becomes 60.
			if (level <= 0)
			{
				mIsLocked = 1 ^ PublicHolder.Instance.GlobalData.myintSecretor;
			}
			else
			{
				mIsLocked = 0 ^ PublicHolder.Instance.GlobalData.myintSecretor;
				if (level > MaxLevel) level = MaxLevel;
			}
			// The level is stored XORed with myintSecretor, and every read XORs it again with the
			// same value to get the plain number back.
			mLevel = level ^ PublicHolder.Instance.GlobalData.myintSecretor;
            
        }

		public NinjaName Name { get { return name; } }
		/// <summary>
		/// The getter decodes the level and clamps it to 1..MaxLevel, so a locked character with a
		/// stored 0 still reports level 1. The setter stores its argument untouched, so callers
		/// must pass a value already XORed with myintSecretor, as Unlock and Upgrade do.
		/// </summary>
		public int Level
		{
			get { return Mathf.Clamp(mLevel ^ PublicHolder.Instance.GlobalData.myintSecretor, 1, mMaxLevel ^ PublicHolder.Instance.GlobalData.myintSecretor); }
			set { mLevel = value; }
		}
		public SwordName Sword { get { return sword; } }
		public DragonName Dragon { get { return dragon; } }
		/// <summary>
		/// Locked only when the decoded value is exactly 1.
		/// </summary>
		public bool IsLocked { get { return (mIsLocked ^ PublicHolder.Instance.GlobalData.myintSecretor) == 1; } }
		public UnlockType TypeOfUnlock { get { return unlockType; } }
		/// <summary>
		/// Decoded with the uint secretor, the counterpart of the XOR done in the constructor.
		/// </summary>
		public uint UnlockCost { get { return iUnlockCost ^ PublicHolder.Instance.GlobalData.myuintSecretor; } }
		public uint HavePiece { get { return iHavePiece; } }
		/// <summary>
		/// At the cap the cost is two zeros encoded with myintSecretor. This matches the encoded
		/// form of the table entries CheckUpgradeCost passes, so readers decode both cases the same
		/// way.
		/// </summary>
		public NinjaUpgradeCost NextLevelCost { get { return IsMaxLevel ? new NinjaUpgradeCost(0 ^PublicHolder.Instance.GlobalData.myintSecretor,0 ^ PublicHolder.Instance.GlobalData.myintSecretor) : CheckUpgradeCost(); } }
		/// <summary>
		/// The decoded cap is cast to byte; every cap the constructor assigns is at most 120.
		/// </summary>
		public byte MaxLevel { get { return (byte)(mMaxLevel ^ PublicHolder.Instance.GlobalData.myintSecretor); } }
		public byte NinjaStar { get { return mNinjaStar; } }
		/// <summary>
		/// Level is clamped to MaxLevel, so this is true exactly at the cap.
		/// </summary>
		public bool IsMaxLevel { get { return Level >= MaxLevel; } }

        /// <summary>
        /// 檢查是否需要花費寶玉
        /// </summary>
        /// <returns>回傳角色的升級費用</returns>
		private NinjaUpgradeCost CheckUpgradeCost()
		{
			// Below level 60 only coin entry Level-1 is charged, with an encoded zero for jade.
			// From 60 on, jade entry Level-60 is added. Both indices are clamped into their
			// tables, so Sigui at level 65 is charged coin entry 64 and jade entry 5. Characters
			// capped at 60 never reach the jade branch, because NextLevelCost returns zero at the
			// cap.
			if (Level < 60) ninjaUpgradeCost.SetCost(NextLevelCoinCost[Mathf.Clamp(Level - 1, 0, NextLevelCoinCost.Length - 1)],0 ^PublicHolder.Instance.GlobalData.myintSecretor);
			else ninjaUpgradeCost.SetCost(NextLevelCoinCost[Mathf.Clamp(Level - 1, 0, NextLevelCoinCost.Length - 1)], NextLevelJadeCost[Mathf.Clamp(Level - 60, 0, NextLevelJadeCost.Length - 1)]);

			return ninjaUpgradeCost;
		}

		/// <summary>
		/// Resets the ninja.,and set it's level.
		/// </summary>
		/// <param name="_level">The level you want to set.</param>
		public void Reset(byte _level)
		{
			// Follows the same level rule as the constructor; since _level is a byte, only 0 locks
			// the character, and values above the cap are lowered to MaxLevel.
			if (_level <= 0)
			{
				mIsLocked = 1 ^ PublicHolder.Instance.GlobalData.myintSecretor;
			}
			else
			{
				mIsLocked = 0 ^ PublicHolder.Instance.GlobalData.myintSecretor;
				if (_level > MaxLevel) _level = MaxLevel;
			}
			mLevel = _level ^ PublicHolder.Instance.GlobalData.myintSecretor;
		}

		/// <summary>
		/// maxSkillBound uses the same offset as skillTimeBound and is indexed by the skill's
		/// numeric value.
		/// </summary>
		public float GetMaxSkillTime(SkillName sn) { return maxSkillBound[(int)sn] + PublicHolder.Instance.GlobalData.myfloatSecretor; }
		/// <summary>
		/// 取得現在等級對角色的分數加成
		/// </summary>
		public int GetLevelScoreAdd() { return Level - 1; }
		/// <summary>
		/// 取得現在等級對角色的寶石加成
		/// </summary>
		public int GetLevelCoinAdd() { return Level - 1; }
		/// <summary>
		/// 取得下一等級對角色的分數加成
		/// </summary>
		public int GetNextLevelScoreAdd() { return Level; }
		/// <summary>
		/// 取得下一等級對角色的寶石加成
		/// </summary>
		public int GetNextLevelCoinAdd() { return Level; }

        /// <summary>
        /// 取得技能的持續時間
        /// </summary>
        public float GetNextSkillTime()
        {
            // Uses row Level%6 with Level/6+1 steps. For XiaoHei at level 7 that is row 1: 9 + 0.8
            // × 2 = 10.6.
            int i = Level / 6;
            int j = Level % 6;
            return skillTimeBound[j][0] + PublicHolder.Instance.GlobalData.myfloatSecretor + (skillTimeBound[j][1] + PublicHolder.Instance.GlobalData.myfloatSecretor) * (i + 1);
        }
        /// <summary>
        /// 取得技能目前等級的百分比
        /// </summary>
        /// <param name="sn">目前技能名稱</param>
        public float GetSkillTimePercent(SkillName sn)
        {
            // Compares the current time with the bound used by GetMaxSkillTime. For EscapeSpeed
            // the ratio is inverted to bound over current, so a smaller current time gives a
            // larger result.
            if (sn == SkillName.EscapeSpeed) return (maxSkillBound[(int)sn] + PublicHolder.Instance.GlobalData.myfloatSecretor) / GetSkillTime(sn);
            else return GetSkillTime(sn) / (maxSkillBound[(int)sn] + PublicHolder.Instance.GlobalData.myfloatSecretor);
        }
        /// <summary>
        /// 取得技能的持續時間
        /// </summary>
        public float GetSkillTime(SkillName sn)
        {
            // i counts the finished six-level cycles. Each skill except EscapeSpeed gets one more
            // step once Level%6 passes its threshold, 0 to 4 in case order. At level 8, 8%6 is 2,
            // so Boost and Fire use 2 steps, Thunder, AutoCoin and AbsorbEnergy use 1, and
            // EscapeSpeed always uses Level/6.
            int i = Level / 6;
            switch (sn)
            {
                case SkillName.Boost:
                    if (Level % 6 > 0) i++;
                    break;
                case SkillName.Fire:
                    if (Level % 6 > 1) i++;
                    break;
                case SkillName.Thunder:
                    if (Level % 6 > 2) i++;
                    break;
                case SkillName.AutoCoin:
                    if (Level % 6 > 3) i++;
                    break;
                case SkillName.AbsorbEnergy:
                    if (Level % 6 > 4) i++;
                    break;
                case SkillName.EscapeSpeed:
                    break;
            }
            // The row is chosen by the skill's numeric value, so it must stay within the six rows
            // each character's skillTimeBound defines.
            int j = (int)sn;
            return skillTimeBound[j][0] + PublicHolder.Instance.GlobalData.myfloatSecretor + (skillTimeBound[j][1] + PublicHolder.Instance.GlobalData.myfloatSecretor) * i;
        }

        /// <summary>
        /// 解鎖角色
        /// </summary>
        public void Unlock()
        {
            // Clears the lock flag in its encoded form.
            mIsLocked = 0 ^ PublicHolder.Instance.GlobalData.myintSecretor;
            if (Level <= 0) Level = 1 ^ PublicHolder.Instance.GlobalData.myintSecretor;
            // Unlocking the monkey character also triggers the MoneyCloud tutorial check.
            if (name == NinjaName.monkey)//小猴子教學
                PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.MoneyCloud);
        }

        /// <summary>
        /// 升級角色(花費錢幣)
        /// </summary>
        /// <param name="iUpgrade">每次升級多少等級,預設1</param>
        /// <returns>是否升級成功</returns>
        public bool Upgrade(byte iUpgrade = 1)
        {
            // Returns false at the cap without changing anything.
            if (IsMaxLevel) return false;

            // The target is clamped to the cap, so from level 58 with iUpgrade 5 and a cap of 60
            // the level becomes 60. An iUpgrade of 0 leaves the level unchanged and returns false.
            int tempLevel = Mathf.Clamp(Level + iUpgrade, 0, (int)MaxLevel);
            if (tempLevel > Level)
            {
                // Encoded before the assignment because the Level setter stores its argument as
                // is.
                Level = tempLevel ^ PublicHolder.Instance.GlobalData.myintSecretor;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 改變武器
        /// </summary>
        /// <param name="otherSword">欲改變成的武器</param>
        /// <param name="isForceChange">True不檢查等級限制</param>
        /// <returns>是否更換成功</returns>
        public bool ChangeSword(SwordName otherSword, bool isForceChange = false)
        {
            // The forced path skips the lock and level checks and does not take the sword away
            // from other characters; the loop below relies on it to strip swords without recursing
            // further.
            if (isForceChange)
            {
                sword = otherSword;
                return true;
            }

            // A locked sword, or one whose MinLevelToUse is above this character's current level,
            // is refused and nothing changes.
            if (PublicHolder.Instance.GlobalData.SwordList[(int)otherSword].IsLocked
                || PublicHolder.Instance.GlobalData.SwordList[(int)otherSword].MinLevelToUse > Level) return false;

            // Every character holding the requested sword, this one included, is first reset to
            // Default, so after the assignment the sword is held by this character only.
            for (int i = 0; i < PublicHolder.Instance.GlobalData.NinjaList.Length; i++)
            {
                if (PublicHolder.Instance.GlobalData.NinjaList[i].Sword == otherSword)
                {
                    PublicHolder.Instance.GlobalData.NinjaList[i].ChangeSword(SwordName.Default, true);
                }
            }

            sword = otherSword;

            return true;
        }

        /// <summary>
        /// 改變龍
        /// </summary>
        /// <param name="otherDragon">欲改變成的龍</param>
        /// <param name="isForceChange">True不檢查鎖</param>
        /// <returns>是否更換成功</returns>
        public bool ChangeDragon(DragonName otherDragon, bool isForceChange = false)
        {
            // The forced path skips the lock check and leaves other characters' dragons alone; the
            // loop below uses it to clear them.
            if (isForceChange)
            {
                dragon = otherDragon;
                return true;
            }

            // Dragons have only a lock check, with no level requirement.
            if (PublicHolder.Instance.GlobalData.DragonList[(int)otherDragon].IsLocked) return false;

            // Every character holding the requested dragon is set to Nothing first, so the dragon
            // ends up on this character alone.
            for (int i = 0; i < PublicHolder.Instance.GlobalData.NinjaList.Length; i++)
            {
                if (PublicHolder.Instance.GlobalData.NinjaList[i].Dragon == otherDragon)
                {
                    PublicHolder.Instance.GlobalData.NinjaList[i].ChangeDragon(DragonName.Nothing, true);
                }
            }

            dragon = otherDragon;

            return true;
        }

        /// <summary>
        /// 增加解鎖角色的碎片
        /// </summary>
        /// <param name="iPiece">碎片數量</param>
        /// <returns>是否增加成功(已完全解鎖時為失敗)</returns>
        public bool AddPiece(uint iPiece = 1)
        {
            // Pieces only count while the character is still locked.
            if (!IsLocked) return false;

            // Reaching the cost caps the stored count at the cost and unlocks. With a cost of
            // 30000, holding 29990 and adding 20 stores 30000, unlocks and returns true. Below the
            // cost the pieces are added and false is returned.
            if ((iHavePiece + iPiece) >= UnlockCost)
            {
                iHavePiece = UnlockCost;
                Unlock();//解鎖角色
                return true;
            }

            iHavePiece += iPiece;
            return false;
        }
    }

    /// <summary>
    /// 操作遊戲中的角色(繼承Handler)
    /// </summary>
    public class NinjaInUse : NinjaHandler
    {
        /// <summary>
        /// 建構Class
        /// </summary>
        public NinjaInUse(string str)
        {
            // A string that fails to parse becomes -1, and any value outside 0..NinjaKind-1 then
            // falls back to 0.
            int iNinjaName;
            if (!int.TryParse(str, out iNinjaName)) iNinjaName = -1;
            if (iNinjaName < 0 || iNinjaName >= PublicHolder.Instance.GlobalData.NinjaKind) iNinjaName = 0;
            HandleNinja((NinjaName)iNinjaName);
            // If the chosen character is locked, XiaoHei is loaded instead.
            if (IsLocked) HandleNinja(NinjaName.XiaoHei);
            // HandleNinja pointed sh at np's own sword. If that sword is locked or needs a higher
            // level than np has, np is forced back to Default and sh is re-pointed, so both agree.
            if (sh.IsLocked || sh.MinLevelToUse > np.Level)
            {
                np.ChangeSword(SwordName.Default, true);
                sh.HandleSword(np.Sword);
            }
            // dh was pointed at GlobalData.DragonInuse, not at np's dragon. If that dragon is
            // locked, np's dragon is forced to Nothing and dh is re-pointed to follow np.
            if (dh.IsLocked)
            {
                np.ChangeDragon(DragonName.Nothing, true);
                dh.HandleDragon(np.Dragon);
            }
        }

        /// <summary>
        /// 將角色的種類按照號碼表現出來
        /// </summary>
        /// <returns>角色種類的號碼</returns>
        public override string ToString() { return ((int)NinjaName).ToString(); }

        /// <summary>
        /// Runs the same sword and dragon checks as the constructor but without the fallback for a
        /// locked character. If name is out of range, HandleNinja keeps the previous character and
        /// the checks below run on it.
        /// </summary>
        public void ChangeNinja(NinjaName name)
        {
            HandleNinja(name);
            if (sh.IsLocked || sh.MinLevelToUse > np.Level)
            {
                np.ChangeSword(SwordName.Default, true);
                sh.HandleSword(np.Sword);
            }
            if (dh.IsLocked)
            {
                np.ChangeDragon(DragonName.Nothing, true);
                dh.HandleDragon(np.Dragon);
            }
        }

        /// <summary>
        /// Both calls forward to the sword handler for the sword currently attached.
        /// </summary>
        public float GetWeaponSkillTime() { return sh.GetWeaponSkillTime(); }
        public int GetWeponBaseSkill() { return sh.GetBaseSkill(); }
    }

    /// <summary>
    /// 角色操作工具
    /// </summary>
    public partial class NinjaHandler
    {
        /// <summary>
        /// np is null until one of the HandleNinja overloads runs, and every getter below
        /// dereferences it. When set by name it refers to the same instance held in
        /// GlobalData.NinjaList, so level or lock changes made through this handler show in the
        /// list.
        /// </summary>
        protected NinjaProperty np;
        /// <summary>
        /// The sword and dragon handlers are created with this object and only re-pointed
        /// afterwards, never replaced.
        /// </summary>
        protected SwordHandler sh = new SwordHandler();
        protected DragonHandler dh = new DragonHandler();

        /// <summary>
        /// 設定角色
        /// </summary>
        /// <param name="name">欲設定成的角色種類</param>
        /// <returns>是否設定成功</returns>
        public bool HandleNinja(NinjaName name)
        {
            // Returns false and changes nothing for an index outside NinjaList.
            int i = (int)name;
            if (i < 0 || i >= PublicHolder.Instance.GlobalData.NinjaList.Length) return false;
            np = PublicHolder.Instance.GlobalData.NinjaList[i];
            sh.HandleSword(np.Sword);
            // The dragon comes from GlobalData.DragonInuse rather than from np.Dragon.
            dh.HandleDragon(PublicHolder.Instance.GlobalData.DragonInuse);
            return true;
        }

        /// <summary>
        /// 設定角色
        /// </summary>
        public void HandleNinja(NinjaProperty _np, SwordProperty _sp, DragonProperty _dp)
        {
            // No range or null checks; the caller supplies the character, sword and dragon
            // together.
            np = _np;
            sh.HandleSword(_sp);
            dh.HandleDragon(_dp);
        }

        //以下為屬性的Getter
        public bool IsLocked { get { return np.IsLocked; } }
        /// <summary>
        /// The unlock rule, cost and piece count all come straight from np.
        /// </summary>
        public UnlockType TypeOfUnlock { get { return np.TypeOfUnlock; } }
        public uint UnlockCost { get { return np.UnlockCost; } }
        public uint HavePiece { get { return np.HavePiece; } }
        public bool IsMaxLevel { get { return np.IsMaxLevel; } }
        /// <summary>
        /// The property and the method return the same value; at the cap both give the encoded zero
        /// cost.
        /// </summary>
        public NinjaUpgradeCost NextLevelCost { get { return np.NextLevelCost; } }
        public NinjaUpgradeCost GetNextLevelCost() { return np.NextLevelCost; }
        public byte NinjaMaxLevel { get { return np.MaxLevel; } }
        public byte NinjaStar { get { return np.NinjaStar; } }

        /// <summary>
        /// The sword and dragon names come from the handlers, which can differ from np.Sword and
        /// np.Dragon after the overload taking explicit properties.
        /// </summary>
        public NinjaName NinjaName { get { return np.Name; } }
        public SwordName SwordName { get { return sh.Name; } }
        public DragonName DragonName { get { return dh.Name; } }

        /// <summary>
        /// Byte casts are safe for the ninja level because Level never exceeds MaxLevel, which is
        /// itself a byte.
        /// </summary>
        public byte NinjaLevel { get { return (byte)np.Level; } }
        public byte SwordLevel { get { return (byte)sh.Level; } }
        public byte DragonLevel { get { return (byte)dh.Level; } }

        /// <summary>
        /// Resets the ninja.
        /// </summary>
        /// <param name="_level">The level.</param>
        public void Reset(byte _level) { np.Reset(_level); }

        /// <summary>
        /// 增加解鎖角色(np)的碎片
        /// </summary>
        /// <param name="iPieceAmount">碎片數</param>
        /// <returns>碎片數是否已滿足解鎖該角色(np)的條件</returns>
        public bool AddPieceToNinja(uint iPieceAmount = 1) { return np.AddPiece(iPieceAmount); }

        /// <summary>
        /// 取得目前技能(np)的持續時間
        /// </summary>
        public float GetSkillTime(SkillName sn) { return np.GetSkillTime(sn); }
        /// <summary>
        /// 取得下一等級技能(np)的持續時間
        /// </summary>
        public float GetNextSkillTime() { return np.GetNextSkillTime(); }
        /// <summary>
        /// 取得目前技能(np)的百分比
        /// </summary>
        public float GetSkillTimePercent(SkillName sn) { return np.GetSkillTimePercent(sn); }
        /// <summary>
        /// 取得技能對角色目前的分數加成
        /// </summary>
        public int GetLevelScoreAdd() { return np.GetLevelScoreAdd(); }
        /// <summary>
        /// 取得技能對角色目前的寶石加成
        /// </summary>
        public int GetLevelCoinAdd() { return np.GetLevelCoinAdd(); }
        /// <summary>
        /// 取得技能對角色下一等級的分數加成
        /// </summary>
        public int GetNextLevelScoreAdd() { return np.GetNextLevelScoreAdd(); }
        /// <summary>
        /// 取得技能對角色下一等級的寶石加成
        /// </summary>
        public int GetNextLevelCoinAdd() { return np.GetNextLevelCoinAdd(); }
        /// <summary>
        /// 取得武器(sp)的特殊機率(一/?)
        /// </summary>
        public float GetSpecialKillRate() { return sh.GetSpeicalKillRate(); }

        /// <summary>
        /// 取得武器的分數加成
        /// </summary>
        public int GetWeaponScoreAdd() { return sh.GetScoreAdd(); }
        /// <summary>
        /// 取得角色的分數加成
        /// </summary>
        public int GetNinjaScoreAdd() { return np.GetLevelScoreAdd(); }
        /// <summary>
        /// 取得寶石加成
        /// </summary>
        public int GetTotalCoinAdd() { return np.GetLevelCoinAdd(); }
    }
	#endregion PropertyHandler
}
