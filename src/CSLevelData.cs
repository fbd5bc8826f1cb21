using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The level strings shipped in Settings/LevelData.txt, one "Normal|Speed|Tutorial level" a line.
/// Normal and speed levels are "game data@scene indexes"; tutorial levels are
/// "name,jade,fame,scene,ninja,sword@game data". The game data is read by CSEnemyInit.SetGame.
/// </summary>
public class CSLevelData
{
	private static CSLevelData mInstance;
	private List<string> mNormal = new List<string>();
	private List<string> mSpeed = new List<string>();
	private List<string> mTutorial = new List<string>();

	public static CSLevelData Instance
	{
		get
		{
			if (mInstance == null)
				mInstance = new CSLevelData();
			return mInstance;
		}
	}

	private CSLevelData()
	{
		foreach (string line in File.ReadAllLines(AppContext.BaseDirectory + "Settings/LevelData.txt"))
		{
			int i = line.IndexOf(' ');
			if (i < 0)
				continue;
			string level = line.Substring(i + 1).Trim();
			switch (line.Substring(0, i))
			{
			case "Normal": mNormal.Add(level); break;
			case "Speed": mSpeed.Add(level); break;
			case "Tutorial": mTutorial.Add(level); break;
			}
		}
	}

	public int NormalGameCount { get { return mNormal.Count; } }
	public int SpeedGameCount { get { return mSpeed.Count; } }
	public int TutorialGameCount { get { return mTutorial.Count; } }

	public string GetNormalGame(int i) { return mNormal[i]; }
	public string GetSpeedGame(int i) { return mSpeed[i]; }
	public string GetTutorialGame(int i) { return mTutorial[i]; }
}
