// The scripts name these two enums both as CSGlobalData.X and as plain X; one enum serves both.
global using GameState = CSGlobalData.GameState;
global using eumGameState = CSGlobalData.GameState;
global using UnlockType = CSGlobalData.UnlockType;

using System;
using System.Collections.Generic;
using UnityEngine;

public partial class CSGlobalData : MonoBehaviour
{
	// The menu is one state, whichever panel of it shows; a scene starts there.
	public enum GameState
	{
		GameMenu,
		GameWillStart,
		Gaming,
		GameOver,
		Waiting,
		MainMenu = GameMenu,
		READY_TO_PLAY = GameMenu,
		TowerView = GameMenu,
		CHARACTER = GameMenu,
		STATE_NONE = GameMenu,	// no game in progress
		Result = GameOver,	// the result board after a run
	}

	public enum UnlockType
	{
		ByNothing,
		ByCoin,
		ByJade,
		ByPiece,
		ByTitle,	// the cost is a title index
		ByOther,
	}

	#region characters shown in the friend and rank lists
	public class CharacterProperty
	{
		public uint id;
		public string nickname;
		public uint lastWeekHighScore;
		public uint thisWeekHighScore;
		public NinjaName ninja;
		public byte NinjaLevel;
		public SwordName sword;
		public byte SwordLevel;
		public uint fame;
		public TitleName title;
		public DragonName dragon;
		public byte dragonLevel;
		public int Idx = -1;	// position in its list
		public byte SnType;
		public string SnID;
	}

	public class CompetitionProperty : CharacterProperty
	{
		public CompetitionProperty(uint _id, string _nickname, uint _lastWeekHighScore, uint _thisWeekHighScore, NinjaName _ninja, byte _ninjaLevel, SwordName _sword, byte _swordLevel, uint _fame, TitleName _title, DragonName _dragon, byte _dragonLevel)
		{
			id = _id;
			nickname = _nickname;
			lastWeekHighScore = _lastWeekHighScore;
			thisWeekHighScore = _thisWeekHighScore;
			ninja = _ninja;
			NinjaLevel = _ninjaLevel;
			sword = _sword;
			SwordLevel = _swordLevel;
			fame = _fame;
			title = _title;
			dragon = _dragon;
			dragonLevel = _dragonLevel;
		}
	}

	/// <summary>
	/// The competitors of the daily competition (or of its last round, for the rewards).
	/// </summary>
	public class Competition
	{
		private List<CompetitionProperty> listCompetition = new List<CompetitionProperty>();

		public int Count { get { return listCompetition.Count; } }

		public List<CompetitionProperty> ListAllCompetition { get { return listCompetition; } }

		public void AddCompetitionProperty(uint _id, string _nickname, uint _lastWeekHighScore, uint _thisWeekHighScore, NinjaName _ninja, byte _ninjaLevel, SwordName _sword, byte _swordLevel, uint _fame, TitleName _title, DragonName _dragon, byte _dragonLevel)
		{
			listCompetition.Add(new CompetitionProperty(_id, _nickname, _lastWeekHighScore, _thisWeekHighScore, _ninja, _ninjaLevel, _sword, _swordLevel, _fame, _title, _dragon, _dragonLevel));
		}

		public void Clear()
		{
			listCompetition.Clear();
		}

		/// <summary>
		/// Sorts by this week's score (highest first when isHighFirst; on a tie the player comes
		/// after the others), then renumbers Idx.
		/// </summary>
		public void Sort(bool isHighFirst)
		{
			uint me = PublicHolder.Instance.GlobalData.myId;
			listCompetition.Sort((a, b) =>
			{
				int c = a.thisWeekHighScore.CompareTo(b.thisWeekHighScore);
				if (c == 0) return (a.id == me ? 1 : 0) - (b.id == me ? 1 : 0);
				return isHighFirst ? -c : c;
			});
			ResetAllRank(true);
		}

		/// <summary>
		/// Numbers Idx by list position; the list keeps the server's order when isServerOrder, and
		/// is sorted by score, highest first, otherwise.
		/// </summary>
		public void ResetAllRank(bool isServerOrder)
		{
			if (!isServerOrder)
			{
				Sort(true);
				return;
			}
			for (int i = 0; i < listCompetition.Count; i++)
			{
				listCompetition[i].Idx = i;
			}
		}
	}

	public partial class Friend
	{
		/// <summary>
		/// Adds the player's own row when the server left it out, then sorts and renumbers.
		/// </summary>
		public void AddMyRecordAndRerange()
		{
			CSGlobalData gd = PublicHolder.Instance.GlobalData;
			if (!listFriend.Exists(f => f != null && f.id == gd.myId))
			{
				AddFriend(gd.myId, gd.myNickName, gd.myLastWeekScore, gd.myBestScore, gd.ninjaInUse.NinjaName, gd.ninjaInUse.NinjaLevel, gd.ninjaInUse.SwordName, gd.ninjaInUse.SwordLevel, gd.Title.Fame, gd.Title.Title, string.Empty, gd.ninjaInUse.DragonName, gd.ninjaInUse.DragonLevel, string.Empty, gd.mySnType, gd.mySnId, false, 0);
			}
			Sort();
			Rerange();
		}

		public void DelFriend(int idx)
		{
			if (idx < 0 || idx >= listFriend.Count) return;
			listFriend.RemoveAt(idx);
			Rerange();
		}
	}
	#endregion

	#region ninja, sword
	public partial class NinjaProperty
	{
		private NinjaName name;
		private int mIsLocked;
		private int mLevel;
		private int mMaxLevel;
		private byte mNinjaStar;
		private UnlockType unlockType;
		private uint iUnlockCost;
		private uint iHavePiece;
		private int[] NextLevelCoinCost;
		private int[] NextLevelJadeCost;
		private float[][] skillTimeBound;
		private SwordName sword;
		private DragonName dragon;
	}

	/// <summary>
	/// Price of the next ninja level; both ints are given masked with myintSecretor.
	/// </summary>
	public class NinjaUpgradeCost
	{
		private int mCoin;
		private int mJade;

		public NinjaUpgradeCost(int coin, int jade) { SetCost(coin, jade); }

		public void SetCost(int coin, int jade)
		{
			mCoin = coin;
			mJade = jade;
		}

		public uint Coin { get { return (uint)(mCoin ^ PublicHolder.Instance.GlobalData.myintSecretor); } }
		public uint Jade { get { return (uint)(mJade ^ PublicHolder.Instance.GlobalData.myintSecretor); } }
	}

	public partial class SwordProperty
	{
		// Per sword, in SwordName order: how it unlocks and at what cost (coins, jade, pieces or
		// the title index), the ninja level it needs, its stars and the coin value that fills its
		// skill. Title swords: YiLeiJian needs 真·中忍, FanZunJian 真·上忍, then 狂忍 and 宗家. The
		// last two have no OperateSword slot, so they stay at level 1.
		private static readonly UnlockType[] UnlockTypes = { UnlockType.ByNothing, UnlockType.ByCoin, UnlockType.ByCoin, UnlockType.ByTitle, UnlockType.ByPiece, UnlockType.ByJade, UnlockType.ByTitle, UnlockType.ByJade, UnlockType.ByPiece, UnlockType.ByTitle, UnlockType.ByTitle };
		private static readonly uint[] UnlockCosts = { 0, 5000, 20000, 4, 30, 300, 6, 500, 50, 7, 9 };
		private static readonly byte[] MaxLevels = { 10, 10, 10, 10, 10, 10, 10, 10, 10, 1, 1 };
		private static readonly byte[] MinLevels = { 1, 1, 5, 10, 10, 15, 20, 20, 25, 30, 35 };
		private static readonly byte[] Stars = { 1, 1, 2, 3, 3, 3, 4, 4, 5, 5, 5 };
		private static readonly uint[] SkillBases = { 100, 100, 120, 150, 150, 160, 180, 200, 200, 220, 250 };
		// Skill seconds at level 1, then added per level (LieYanDao and FanZunJian reach 5 fireballs
		// and 6 wheels at the top, GuangJian 7 strikes).
		private static readonly float[] SkillTimes = { 3f, 0.2f, 5f, 0.5f, 6f, 1.2f, 4f, 0.3f, 4.5f, 0.45f, 6f, 0.4f, 10f, 0.8f, 6f, 0.4f, 6f, 0.5f, 5f, 0.4f, 6f, 0.5f };
		private const int MaxSwordLevel = 10;

		/// <summary>
		/// A sword of a level sent by the server: 0 or text that does not parse means locked,
		/// except the Default sword, which is always unlocked.
		/// </summary>
		public SwordProperty(int index, string str) : this((SwordName)index, 0)
		{
			byte level;
			if (!byte.TryParse(str, out level)) level = 0;
			Reset(level);
		}

		/// <summary>
		/// An unlocked sword of the given level (a friend's sword, a tutorial's sword).
		/// </summary>
		public SwordProperty(SwordName _name, byte _level)
		{
			name = _name;
			int i = Mathf.Clamp((int)_name, 0, UnlockTypes.Length - 1);
			unlockType = UnlockTypes[i];
			iUnlockCost = UnlockCosts[i] ^ gd.myuintSecretor;
			iHavePiece = 0 ^ gd.myuintSecretor;
			iMinLevelToUse = MinLevels[i] ^ gd.myuintSecretor;
			minSkillUsed = SkillBases[i] ^ gd.myuintSecretor;
			mWeaponStar = Stars[i];
			mMaxLevel = MaxLevels[i] ^ gd.myintSecretor;
			mSkillTime = SkillTimes[2 * i] - gd.myfloatSecretor;
			// Level L to L+1 costs 200 * L coins and L hammers.
			int[] coin = new int[MaxSwordLevel];
			int[] hammer = new int[MaxSwordLevel];
			for (int n = 0; n < MaxSwordLevel; n++)
			{
				coin[n] = 200 * (n + 1);
				hammer[n] = n + 1;
			}
			mSwordUpCoin = gd.EncrptyInts(coin);
			mSwordUpHammer = gd.EncrptyInts(hammer);
			mIsLocked = 0 ^ gd.myintSecretor;
			mLevel = Mathf.Clamp(_level, 1, MaxLevels[i]) ^ gd.myintSecretor;
		}

		private static CSGlobalData gd { get { return PublicHolder.Instance.GlobalData; } }

		public SwordName Name { get { return name; } }
		public bool IsLocked { get { return (mIsLocked ^ gd.myintSecretor) == 1; } }
		public byte Level { get { return (byte)Mathf.Clamp(mLevel ^ gd.myintSecretor, 1, MaxLevel); } }
		public byte MaxLevel { get { return (byte)(mMaxLevel ^ gd.myintSecretor); } }
		public bool IsMaxLevel { get { return Level >= MaxLevel; } }
		public UnlockType TypeOfUnlock { get { return unlockType; } }
		public uint UnlockCost { get { return iUnlockCost ^ gd.myuintSecretor; } }
		public uint HavePiece { get { return iHavePiece ^ gd.myuintSecretor; } }
		public uint MinLevelToUse { get { return iMinLevelToUse ^ gd.myuintSecretor; } }
		public uint MinSkillUsed { get { return minSkillUsed ^ gd.myuintSecretor; } }
		public byte WeaponStar { get { return mWeaponStar; } }

		/// <summary>
		/// Level 0 locks the sword (never the Default one); other levels unlock it, capped at MaxLevel.
		/// </summary>
		public void Reset(byte level)
		{
			bool locked = level <= 0 && name != SwordName.Default;
			mIsLocked = (locked ? 1 : 0) ^ gd.myintSecretor;
			mLevel = Mathf.Clamp(level, 1, MaxLevel) ^ gd.myintSecretor;
		}

		public void Unlock()
		{
			mIsLocked = 0 ^ gd.myintSecretor;
		}

		public void Upgrade(int n)
		{
			mLevel = Mathf.Clamp(Level + n, 1, MaxLevel) ^ gd.myintSecretor;
		}

		/// <summary>
		/// Price of the next level, still masked as SwordUpgradeCost expects.
		/// </summary>
		public SwordUpgradeCost GetSwordUpgradeCost()
		{
			SwordUpgradeCost suc = new SwordUpgradeCost();
			suc.CoinCost = mSwordUpCoin[Level - 1];
			suc.HammerCost = mSwordUpHammer[Level - 1];
			return suc;
		}

		private float SkillTimeAt(int level)
		{
			return mSkillTime + gd.myfloatSecretor + SkillTimes[2 * (int)name + 1] * (level - 1);
		}

		public float GetWeaponSkillTime() { return SkillTimeAt(Level); }
		public float GetWeaponNextSkillTime() { return SkillTimeAt(Mathf.Min(Level + 1, MaxLevel)); }

		// Special kill chance in percent: one per star, plus half a point per level.
		public float GetSpeicalKillRate() { return mWeaponStar + 0.5f * (Level - 1); }
		public float GetSpeicalNextKillRate() { return mWeaponStar + 0.5f * Mathf.Min(Level, MaxLevel - 1); }

		// Score bonus in percent: two per star, plus one per level.
		public int GetScoreAdd() { return 2 * mWeaponStar + Level - 1; }
		public float GetNextScoreAdd() { return 2 * mWeaponStar + Mathf.Min(Level, MaxLevel - 1); }
	}
	#endregion

	#region missions (巫女)
	public class MissionUnit
	{
		public uint MissionID;
		public MissionLevels Level;
		public uint TargetForce;
		public uint TotalFinish;	// seconds the mission takes
		private int rewardCount;
		private MissionBonus[] bonus;

		public MissionUnit(uint uiIndex, MissionLevels level, uint unTargetForce, uint totalFinish, int rewardCount, MissionBonus b1, MissionBonus b2, MissionBonus b3)
		{
			MissionID = uiIndex;
			Level = level;
			TargetForce = unTargetForce;
			TotalFinish = totalFinish;
			this.rewardCount = rewardCount;
			bonus = new MissionBonus[] { b1, b2, b3 };
		}

		public MissionBonusName GetBonusName(int idx) { return bonus[idx].Name; }

		// The bonus is paid rewardCount times.
		public int GetBonusAmount(int idx) { return bonus[idx].Amount * rewardCount; }
	}

	public partial class MissionInProgress
	{
		private MissionStatus status = MissionStatus.NotBegin;
		// Ninja and sword of each of the three slots; -1 is empty.
		private int[] listNinja = { -1, -1, -1 };
		private int[] listSword = { -1, -1, -1 };
		private DragonName dragon = DragonName.BlackBat;
		private MissionUnit unit;
		private System.Random rand = new System.Random();
		private uint iTotalTime;
		private DateTime dtFinishTime;
		private int iSuccessRate;

		public MissionInProgress(uint idx)
		{
			unit = PublicHolder.Instance.GlobalData.MissionList[idx];
			iTotalTime = unit.TotalFinish;
		}

		public MissionUnit Mission { get { return unit; } }

		// Seconds the dragon takes off the mission: its flight distance.
		private uint GetDragonForce()
		{
			return (uint)PublicHolder.Instance.GlobalData.DragonList[(int)dragon].FlyDistance;
		}
	}
	#endregion

	#region title
	/// <summary>
	/// The player's title (忍阶) and fame. Each title starts at a fame; the exams of RenSheng,
	/// XiaRen, ZhongRenZhen and ShangeRenZhen lead on to the next title.
	/// </summary>
	public class TitleSystem
	{
		public static readonly string[] Names = { "小小小", "忍生", "下忍", "中忍", "真·中忍", "上忍", "真·上忍", "狂忍", "圣忍", "宗家" };
		private static readonly uint[] StartFame = { 0, 100, 500, 1500, 3000, 6000, 10000, 16000, 25000, 40000 };
		// The sword each title unlocks.
		private static readonly string[] TitleSwords = { "", "", "", "", "义雷剑", "", "梵尊剑", "黑风剑", "", "龙王剑" };

		public TitleName Title;
		private uint mFame;

		public TitleSystem(uint fame, byte title) { CoverTitleSystem(fame, title); }

		public uint Fame { get { return mFame; } }
		public bool IsMaxTitle { get { return (int)Title >= Names.Length - 1; } }
		public TitleName NextTitle { get { return IsMaxTitle ? Title : Title + 1; } }
		public int CurrentLevelIndex { get { return (int)Title + 1; } }
		// Fame gained inside the current title, and the fame between it and the next (0 at the top).
		public float LevelFameLeft { get { return mFame - Mathf.Min(mFame, StartFame[(int)Title]); } }
		public float FameGapBetween2Level { get { return StartFame[(int)NextTitle] - StartFame[(int)Title]; } }

		/// <summary>
		/// The server's fame and title replace the local ones.
		/// </summary>
		public void CoverTitleSystem(uint fame, byte title)
		{
			mFame = fame;
			Title = (TitleName)Mathf.Clamp(title, 0, Names.Length - 1);
			PublicHolder.Instance.GlobalData.TargetTitle = (int)Title;
		}

		/// <summary>
		/// Takes the fame and title of a reply. A higher title is only set as TargetTitle and true
		/// is returned: the new-title board then raises Title one step at a time (TitleUpgrade).
		/// </summary>
		public bool ResetTitleAndFame(string fame, string title)
		{
			uint f;
			if (uint.TryParse(fame, out f)) mFame = f;
			int t;
			if (!int.TryParse(title, out t)) return false;
			t = Mathf.Clamp(t, 0, Names.Length - 1);
			PublicHolder.Instance.GlobalData.TargetTitle = t;
			if (t > (int)Title) return true;
			Title = (TitleName)t;
			return false;
		}

		public void TitleUpgrade()
		{
			if ((int)Title < PublicHolder.Instance.GlobalData.TargetTitle) Title++;
		}

		// Score and coin bonus of the title, in percent.
		public byte GetLevelAdd() { return (byte)(2 * (int)Title); }

		private int ExamIndex()
		{
			switch (Title)
			{
				case TitleName.RenSheng: return 0;
				case TitleName.XiaRen: return 1;
				case TitleName.ZhongRenZhen: return 2;
				case TitleName.ShangeRenZhen: return 3;
				default: return -1;
			}
		}

		// An exam is open once the title has the fame of the next one.
		public bool HasTitleExam() { return ExamIndex() >= 0 && mFame >= StartFame[(int)NextTitle]; }

		public string GetTitleExamName()
		{
			return ExamIndex() < 0 ? string.Empty : Names[(int)NextTitle] + "考试";
		}

		public string GetTitleNameByTitle(TitleName t) { return Names[Mathf.Clamp((int)t, 0, Names.Length - 1)]; }

		public string GetNextTitleDesAndLevel()
		{
			if (IsMaxTitle) return "已是最高忍阶";
			return "下一忍阶：" + Names[(int)NextTitle] + "（声望 " + StartFame[(int)NextTitle] + "）";
		}

		public string GetNextUnlockDes()
		{
			if (IsMaxTitle) return "已达到最高忍阶";
			string des = "晋升" + Names[(int)NextTitle] + "：分数、忍币加成 +" + 2 * (int)NextTitle + "%";
			string sword = TitleSwords[(int)NextTitle];
			return sword.Length > 0 ? des + "，解锁" + sword : des;
		}

		/// <summary>
		/// Opens the exam picked in the title screen (CurrentTitleExamIndex); exams are unlocked on
		/// this device only.
		/// </summary>
		public void UnlockTitleExam()
		{
			PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching((TutorialKind)PublicHolder.Instance.GlobalData.CurrentTitleExamIndex);
		}
	}
	#endregion
}
