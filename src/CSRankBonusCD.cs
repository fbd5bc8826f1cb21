/*
 * Counts down to GlobalData.NextOpenCompetitionTime on a label, refreshing every 20th frame. Once
 * the time has passed, it asks CSNinja to read the competition reward and deactivates itself.
 */
using UnityEngine;

public class CSRankBonusCD : MonoBehaviour
{
	public SpriteText STCDTimeLeft;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Time.frameCount % 20 == 0)
		{
			System.TimeSpan mytime = PublicHolder.Instance.GlobalData.NextOpenCompetitionTime - System.DateTime.Now;
			
			string str = string.Empty;
			
			// With 1 h 5 m 30 s left the label reads 1小时05分钟; under a minute only zero-padded
			// seconds show. Past the deadline the label becomes empty.
			if(mytime.TotalHours >= 1)
			{
				str += mytime.Hours.ToString () + "小时";
				str += mytime.Minutes.ToString().PadLeft(2, '0') + "分钟";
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
				print(" rank bonus cd read competition reward");
				CSNinja.singleNinja.ReadCompetitionReward();
				gameObject.SetActive(false);
			}
			
			STCDTimeLeft.Text = str;
		}
	}
}
