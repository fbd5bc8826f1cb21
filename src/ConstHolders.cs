// Classes that only hold constants or a small value, and the title thresholds the scripts
// compare with Title.Title (constants of TitleName, so the comparisons stay on one scale).

/// <summary>
/// One reward of a mission: what and how much.
/// </summary>
public class MissionBonus
{
	public MissionBonusName Name;
	public int Amount;

	public MissionBonus(MissionBonusName name, int amount)
	{
		Name = name;
		Amount = amount;
	}
}

/// <summary>
/// Result codes of the shop replies.
/// </summary>
public static class PackageHashCode
{
	public enum Value
	{
		SUCCESS,
		ERROR_JADE_NOT_ENOUGH,
		ERROR_ITEM_NUM_NOT_ENOUGH,
		ERROR_UNKOWN,
	}
}

public static class DailyMissionHandler
{
	// Slots of SingleDailyAmout after the twelve DMType counters.
	public enum SingleType
	{
		Count_PracticeTimes = 12,
		Count_HandlingTime,
	}
}

// Frame of the buy-coin dialog (0 jade short, 1 coins short, 2 energy short).
public static class COINPURCHASE
{
	public const int UnlockDragon = 1;
}

public static class JADEPURCHASE
{
	public const int UnlockDragon = 0;
}

// Title missions of a level open once the title has passed it (下忍修行 ... 狂忍修行).
public static class TitleFinished
{
	public const TitleName ZHONGREN = TitleName.ZhongRen;
	public const TitleName SHANGREN = TitleName.ShangRen;
	public const TitleName KUANGREN = (TitleName)7;
	public const TitleName SHENGREN = (TitleName)8;
}

// Special kills score 500 from SectLeader (宗家) and 300 from Executive (上忍).
public static class RankTitle
{
	public const TitleName SectLeader = TitleName.Soke;
	public const TitleName Executive = TitleName.ShangRen;
}

// 赤忍 triples the coin bonus.
public static class TitleType
{
	public const TitleName 赤忍 = TitleFinished.KUANGREN;
}

// Titles needed for the 1st, 2nd and 3rd revive with an own ninja.
public static class Title
{
	public const TitleName Title3 = TitleName.ZhongRen;
	public const TitleName Title5 = TitleName.ShangRen;
	public const TitleName Title6 = TitleName.ShangeRenZhen;
}
