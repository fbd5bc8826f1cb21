using System;
using Xunit;

namespace Game.Tests
{
	public class LevelDataTests
	{
		static readonly string[] Kinds = { "coin", "newScene", "tutorialHint", "item_fire", "item_boost", "item_thunder",
			"item_roll", "item_autoCoin", "item_bigCoin", "item_upgradeTool" };

		// Each entry as CSEnemyInit.SetGame/Spawn read it: kind,x,y[,args], x never going back.
		static void CheckGame(string game)
		{
			float lastX = 0;
			foreach (string entry in game.Split(';'))
			{
				string[] f = entry.Split(',');
				Assert.True(Array.IndexOf(Kinds, f[0]) >= 0 || f[0].StartsWith("enemy_"), entry);
				float x = float.Parse(f[1]);
				float.Parse(f[2]);
				Assert.True(x >= lastX, entry);
				lastX = x;
				if (f[0] == "coin" || f[0] == "newScene")
					int.Parse(f[3]);
				if (f[0] == "tutorialHint")
					Assert.Equal(7, f.Length);
				if (f[0] == "item_upgradeTool")
					Enum.Parse(typeof(UpgradeMaterial), f[3]);
			}
		}

		// As CSNinja.PlayTheGame: game data before the first '@', scene indexes after it.
		static void CheckRun(string level)
		{
			int at = level.IndexOf('@');
			Assert.True(at > 0, level);
			CheckGame(level.Substring(0, at));
			foreach (string scene in level.Substring(at + 1).Split(','))
				Assert.InRange(int.Parse(scene), 0, 6);
		}

		[Fact]
		public void NormalAndSpeedLevelsSplitIntoGameAndScenes()
		{
			CSLevelData data = CSLevelData.Instance;
			Assert.True(data.NormalGameCount > 0);
			Assert.True(data.SpeedGameCount > 0);
			for (int i = 0; i < data.NormalGameCount; i++)
				CheckRun(data.GetNormalGame(i));
			for (int i = 0; i < data.SpeedGameCount; i++)
				CheckRun(data.GetSpeedGame(i));
		}

		[Fact]
		public void TutorialLevelsParseAsTutorialProperty()
		{
			CSLevelData data = CSLevelData.Instance;
			// Tutorials and title exams take entries 0..9, title missions 10 onward.
			Assert.True(data.TutorialGameCount >= 11);
			for (int i = 0; i < data.TutorialGameCount; i++)
			{
				CSGlobalData.TutorialProperty tp = new CSGlobalData.TutorialProperty(i, data.GetTutorialGame(i));
				Assert.False(string.IsNullOrEmpty(tp.Name));
				CheckGame(tp.Game);
			}
			Assert.Contains("考试", new CSGlobalData.TutorialProperty(6, data.GetTutorialGame(6)).Name);
		}
	}
}
