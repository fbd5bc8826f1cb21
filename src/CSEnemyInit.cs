using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a level ahead of the ninja. The game data is a ';' list of entries
/// "kind,x,y[,args]": x is the distance from the level start, y the height. Kinds: "coin"
/// (args: count, a row 30 apart), "newScene" (args: countdown metres), or the tag of a prefab in
/// Prefabs (items, hazards, "tutorialHint" with args finger,pause,time,word,
/// "item_upgradeTool" with args UpgradeMaterial name).
/// </summary>
public class CSEnemyInit : MonoBehaviour
{
	public static Queue<GameObject> qCoins = new Queue<GameObject>();
	public static Queue<GameObject> qCoinTrail = new Queue<GameObject>();

	public GameObject p_coin;
	public GameObject[] Prefabs;		// found by tag
	public float SpawnAhead = 400f;		// spawn distance right of the camera
	public Transform TrFixTarget;
	public Transform TrDisMark;
	public SpriteText STDistance;

	public float totalPosAdd;			// camera travel of this run while building
	private float mLevelStart;
	private float mPrevCamX;
	private bool isIniting;
	private bool isUpgradeTool;
	private string[][] mEntries = new string[0][];
	private int mIdx;
	private List<GameObject> mSpawned = new List<GameObject>();

	public void SetGame(string game)
	{
		string[] items = game.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		mEntries = new string[items.Length][];
		for (int i = 0; i < items.Length; i++)
			mEntries[i] = items[i].Split(',');
		mIdx = 0;
	}

	/// <summary>
	/// Starts (or, after a scene change, restarts) the level from its first entry.
	/// </summary>
	public void StartInitEnemy()
	{
		mIdx = 0;
		mLevelStart = totalPosAdd;
		isIniting = true;
	}

	public void EndInitEnemy()
	{
		isIniting = false;
	}

	public void StartInitUpgradeTool()
	{
		isUpgradeTool = true;
	}

	public void EndInitAllStuff()
	{
		isIniting = false;
		isUpgradeTool = false;
		foreach (GameObject go in mSpawned)
		{
			if (go != null)
				Destroy(go);
		}
		mSpawned.Clear();
	}

	void Update()
	{
		float camX = Camera.mainCamera.transform.position.x;
		if (isIniting && PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
		{
			totalPosAdd += camX - mPrevCamX;
			while (mIdx < mEntries.Length && float.Parse(mEntries[mIdx][1]) <= totalPosAdd - mLevelStart)
			{
				string[] e = mEntries[mIdx++];
				Spawn(e, camX + SpawnAhead - (totalPosAdd - mLevelStart - float.Parse(e[1])), float.Parse(e[2]));
			}
		}
		mPrevCamX = camX;
		mSpawned.RemoveAll(go => go == null);
	}

	private void Spawn(string[] e, float x, float y)
	{
		Vector3 pos = new Vector3(x, y, 0);
		switch (e[0])
		{
		case "coin":
			int tag = PublicHolder.Instance.GlobalData.CoinBonus.BeginBonusBlock();
			for (int i = 0; i < int.Parse(e[3]); i++)
				SpawnCoin(pos + Vector3.right * 30 * i, tag);
			return;
		case "newScene":
			CSNinja.singleNinja.GoToNewScene(int.Parse(e[3]));
			return;
		case "item_upgradeTool":
			if (!isUpgradeTool)
				return;
			break;
		}
		GameObject prefab = Array.Find(Prefabs, p => p.CompareTag(e[0]));
		if (prefab == null)
			return;
		GameObject go = (GameObject)Instantiate(prefab, pos, Quaternion.identity);
		mSpawned.Add(go);
		if (e[0] == "tutorialHint")
			go.GetComponent<CSEndObject>().StrTutorialHint = new string[] { e[3], e[4], e[5], e[6] };
		else if (e[0] == "item_upgradeTool")
			go.GetComponent<CSItem_useful>().iToolTag = (int)Enum.Parse(typeof(UpgradeMaterial), e[3]);
		else if (e[0].Contains("enemy"))
		{
			// Small hazards are the ones the ninja only gets hurt by (CSNinja.OnTriggerEnter).
			bool isSmall = e[0].Contains("spider") || e[0].Contains("ball") || e[0].Contains("bat") || e[0].Contains("dart");
			(isSmall ? PublicHolder.Instance.GlobalData.AllSmallEnemys : PublicHolder.Instance.GlobalData.AllEnemys).Add(go);
		}
	}

	/// <summary>
	/// Takes a pooled coin first (CSCoin.DestroySelf parks up to 11), else makes a new one.
	/// </summary>
	private void SpawnCoin(Vector3 pos, int tag)
	{
		GameObject coin = null;
		while (coin == null && qCoins.Count > 0)
			coin = qCoins.Dequeue();
		CSCoin cs;
		if (coin == null)
		{
			coin = (GameObject)Instantiate(p_coin, pos, Quaternion.identity);
			cs = coin.GetComponent<CSCoin>();
		}
		else
		{
			coin.transform.position = pos;
			coin.SetActive(true);
			cs = coin.GetComponent<CSCoin>();
			cs.InitialData();
		}
		cs.iCoinTag = tag;
	}

	/// <summary>
	/// The nearest built object ahead of the ninja, for a tutorial focus.
	/// </summary>
	public Transform GetTutorialFocus()
	{
		Transform focus = null;
		float ninjaX = CSNinja.singleNinja.transform.position.x;
		foreach (GameObject go in mSpawned)
		{
			if (go != null && !go.CompareTag("tutorialHint") && go.transform.position.x > ninjaX
				&& (focus == null || go.transform.position.x < focus.position.x))
				focus = go.transform;
		}
		return focus;
	}

	/// <summary>
	/// Pause board: the distance run so far.
	/// </summary>
	public void ShowDistance()
	{
		TrDisMark.gameObject.SetActive(true);
		STDistance.Text = ((int)CSNinja.singleNinja.flDistance).ToString() + "m";
	}

	public void HideDisMark()
	{
		TrDisMark.gameObject.SetActive(false);
	}
}
