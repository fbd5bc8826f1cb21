using UnityEngine;

/// <summary>
/// PlayerPrefs with an optional per-player key: with isPlayer the key is suffixed with the
/// player's id, so each account keeps its own flags on a shared device.
/// </summary>
public class CSDataTool
{
	private static CSDataTool mInstance;

	public static CSDataTool Instance
	{
		get
		{
			if (mInstance == null)
				mInstance = new CSDataTool();
			return mInstance;
		}
	}

	private string Key(string key, bool isPlayer)
	{
		return isPlayer ? key + "_" + PublicHolder.Instance.GlobalData.myId : key;
	}

	public string GetString(string key, string def, bool isPlayer = true)
	{
		return PlayerPrefs.GetString(Key(key, isPlayer), def);
	}

	public void SetString(string key, string val, bool isPlayer = true)
	{
		PlayerPrefs.SetString(Key(key, isPlayer), val);
	}

	public void SetInt(string key, int val, bool isPlayer = true)
	{
		PlayerPrefs.SetInt(Key(key, isPlayer), val);
	}
}
