/*
 * Reward pop-up under the main camera that lists up to four rewards, each with an icon prefab and
 * a description, in layouts for one to four rows. ShowReward fills the slots and stores fame and
 * title strings. CloseDialog applies them through GlobalData.Title when a fame reward was listed,
 * refreshes the bank and destroys the dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSRewardDialog : MonoBehaviour
{
	public Vector3 vPosOnCamera;
	
	public GameObject[] ObjRewards;
	
	public Transform[] TrRewards;
	
	public SpriteText[] STRewardDes;
	
	public SpriteText STTitle;

	public SpriteText STContent;
	
	bool isFameAdd;
	
	string sFame, sTitle;

	// Use this for initialization
	void Start ()
	{
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;
	}
	
	public void ShowReward(Dictionary<DailyRewardType, int> _dic, string _sfame, string _stitle)
	{
		int count = _dic.Count;
		
		// Count is clamped to 1 to 4, so an empty dictionary still activates one slot and uses the
		// single-row layout.
		count = Mathf.Clamp(count, 1, 4);
		
		ShowCount(count);
		
		int iCnt = 0;
		
		foreach(KeyValuePair<DailyRewardType, int> kv in _dic)
		{
			if(kv.Key == DailyRewardType.Fame)
			{
				isFameAdd = true;
			}
			
			// Prefab index is the reward type value minus 1, clamped into ObjRewards, so value 3
			// uses index 2 and value 0 uses index 0.
			GameObject rewardObj = (GameObject)Instantiate(ObjRewards[Mathf.Clamp((int)kv.Key - 1, 0, ObjRewards.Length - 1)]);
			
			rewardObj.transform.parent = TrRewards[iCnt];
			
			rewardObj.transform.localPosition = new Vector3(-20.0f, 0.0f, -1.0f);
			rewardObj.transform.localScale = Vector3.one * 0.6f;
			
			STRewardDes[iCnt].Text = PublicHolder.Instance.GlobalData.GetDesByRewardName(kv.Key) + " x" + kv.Value.ToString();
			
			iCnt++;
			
			// Stops after four entries, matching the largest layout.
			if(iCnt > 3) break;
		}
		
		switch(count)
		{
			case 1:
				TrRewards[0].localPosition = new Vector3(-5.0f, -5.0f, 0.0f);
				break;
			case 2:
				TrRewards[0].localPosition = new Vector3(-5.0f, 7.0f, 0.0f);
				
				TrRewards[1].localPosition = new Vector3(-5.0f, -15.0f, 0.0f);
				break;
			case 3:
				TrRewards[0].localPosition = new Vector3(-5.0f, 18.0f, 0.0f);
				
				TrRewards[1].localPosition = new Vector3(-5.0f, -2.0f, 0.0f);
				
				TrRewards[2].localPosition = new Vector3(-5.0f, -22.0f, 0.0f);
				break;
			case 4:
				TrRewards[0].localPosition = new Vector3(-50.0f, 10.0f, 0.0f);
				
				TrRewards[1].localPosition = new Vector3(-50.0f, -15.0f, 0.0f);
				
				TrRewards[2].localPosition = new Vector3(38.0f, 10.0f, 0.0f);
				
				TrRewards[3].localPosition = new Vector3(38.0f, -15.0f, 0.0f);
				break;
		}
		
		sFame = _sfame;
		
		sTitle = _stitle;
	}
	
	public void ShowTitleAndContent(string _title, string _content)
	{
		if(STTitle != null)
		{
			STTitle.Text = _title;
		}
		
		if(STContent != null)
		{
			STContent.Text = _content;
		}
	}
	
	/// <summary>
	/// Only activates slots; slots at or beyond _count keep their current state.
	/// </summary>
	void ShowCount(int _count)
	{
		for(int i = 0 ; i < TrRewards.Length ; i++)
		{
			if(i < _count)
			{
				TrRewards[i].gameObject.SetActive(true);
			}
		}
	}
	
	void CloseDialog()
	{
		// Title and fame are reset only when a fame reward was listed and both strings are
		// non-empty; a level change starts CSNinja's level-up.
		if(isFameAdd && !string.IsNullOrEmpty(sFame) && !string.IsNullOrEmpty(sTitle))
		{
			if(PublicHolder.Instance.GlobalData.Title.ResetTitleAndFame(sFame, sTitle))
			{
				CSNinja.singleNinja.InitLevelUp();
			}
		}
		
		PublicHolder.Instance.GlobalData.Bank.OnChange();
		
		Destroy(this.gameObject);
	}
}
