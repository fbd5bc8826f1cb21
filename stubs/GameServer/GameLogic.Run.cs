// Stand-in game server: the run (tutorial pass, start, continue, finish, title exam).
using System;

namespace GameServer
{
	public partial class GameLogic
	{
		// The first lesson's reward (the school lists it as 勾玉+5 声望+10).
		const int LessonJade = 5, LessonFame = 10;
		// Titles (TitleSystem, CSGlobalData.Types.cs): the fame each starts at; the titles whose next one takes exam 1-4 (CSNinjaTitle.ClickTitleExam).
		static readonly uint[] TitleFame = { 0, 100, 500, 1500, 3000, 6000, 10000, 16000, 25000, 40000 };
		static readonly int[] ExamTitle = { 1, 2, 4, 6 };
		// Title-mission levels (CSGlobalData.Messages.cs): the title each opens at (TitleFinished), its missions' first index and count.
		static readonly int[] LevelTitle = { 3, 5, 7, 8 }, LevelStart = { 10, 18, 25, 30 }, LevelCount = { 8, 7, 5, 4 };

		/// <summary>
		/// Adds fame; the title rises with it, up to a title whose next one takes an exam. A title-mission
		/// level the title has reached takes a mission, tagged as InitTitleMission tags it (the client never unlocks one).
		/// </summary>
		void AddFame(uint fame)
		{
			s.Fame += fame;
			while (s.Title < TitleFame.Length - 1 && Array.IndexOf(ExamTitle, s.Title) < 0 && s.Fame >= TitleFame[s.Title + 1])
				s.Title++;
			for (int i = 0; s.TitleMissions != null && i < LevelTitle.Length; i++)
				if (s.TitleMissions[i] == 0 && s.Title >= LevelTitle[i]) s.TitleMissions[i] = (LevelStart[i] + rnd.Next(LevelCount[i])) * 2 + 1;
		}

		/// <summary>
		/// The continues of a finished run, from its partner field (CSNinja.GameOver.cs: 0 none, n continues
		/// with a friend first, 4 + n with a stranger first): a stranger costs 100 coins, each own
		/// ninja after the first continue its jade (CSNinja.ninjaPrice).
		/// </summary>
		void PayContinues(int round)
		{
			if (round > 4)
				s.Coins -= Math.Min(s.Coins, 100UL);
			for (int k = 0; k < (round > 4 ? round - 4 : round) - 1; k++)
				s.Jade -= Math.Min(s.Jade, ContinueJade[Math.Min(k, ContinueJade.Length - 1)]);
		}
	}
}
