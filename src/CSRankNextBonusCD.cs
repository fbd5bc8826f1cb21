/*
 * Counts down to GlobalData.NextCompetitionBonusTime every 20th frame. On expiry it marks
 * CSNinja's rank list for rebuild, refreshes the competition and deactivates itself. A click opens
 * the reward-number panel.
 */
using UnityEngine;

public class CSRankNextBonusCD : MonoBehaviour
{
	public SpriteText STTimeLeft;
	
	public GameObject ObjRankRewardNum;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Time.frameCount % 20 == 0)
		{
			System.TimeSpan mytime = PublicHolder.Instance.GlobalData.NextCompetitionBonusTime - System.DateTime.Now;
			
			string str = string.Empty;
			
			// The day branch always appends hours, because TotalHours is then at least 24; 1 day 0
			// h reads 1天0小时.
			if(mytime.TotalDays >= 1)
			{
				str += mytime.Days.ToString() + "天";
				
				if(mytime.TotalHours >= 1)
				{
					str += mytime.Hours.ToString () + "小时";
				}
			}
			else if(mytime.TotalHours >= 1)
			{
				str += mytime.Hours.ToString () + "小时";
				str += mytime.Minutes.ToString().PadLeft(2, '0') + "分";
			}
			else if(mytime.TotalMinutes >= 1)
			{
				str += mytime.Minutes.ToString() + "分钟";
				str += mytime.Seconds.ToString().PadLeft(2, '0') + "秒";
			}
			else if(mytime.TotalSeconds >= 0)
			{
				str += mytime.Seconds.ToString().PadLeft(2, '0') + "秒";
			}
			else 
			{
				CSNinja.singleNinja.hasInitRankList = false;
				
				CSNinja.singleNinja.UpdateRankCompetition();

				gameObject.SetActive(false);
			}
			
			STTimeLeft.Text = str;	
		}
	}
	
	/// <summary>
	/// Hides the hint background if it is visible and stores 1 under IsRankNextCD, then spawns a
	/// new panel on every click.
	/// </summary>
	void ClickShowRankRewardNum()
	{
		if(CSBtnManager.singleBtnManager != null
			&& CSBtnManager.singleBtnManager.TrRankNextCDBg.gameObject.activeInHierarchy)
		{
			CSBtnManager.singleBtnManager.TrRankNextCDBg.gameObject.SetActive(false);
			
			PlayerPrefs.SetInt("IsRankNextCD", 1);
		}
		
		Instantiate(ObjRankRewardNum);
	}
}
