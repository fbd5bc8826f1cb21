/*
 * Runs the same one-second continue countdown on an assigned CSNinja, but with no start gate. It
 * ticks whenever that ninja is in continue pause and no payment, pause or network board blocks it.
 */
using UnityEngine;


public class CSCountDown : MonoBehaviour {
	
	public CSNinja csNinja;
	
	public CCNumericSprite STTime;
	
	public int	iFixTime;
	
	public float fCurTime;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(csNinja.isContinuePause && !csNinja.isContinueForCoin
			&&	!CSBtnManager.singleBtnManager.isGamePause
			&&	!CSCallBackEvent.singleCallBack.TrNetConnectedBoard.gameObject.activeInHierarchy)
		{
			if(Time.realtimeSinceStartup > fCurTime + 1)
			{
				CSAudioControl.singleAudio.PlayAu_ClockCick();
				iFixTime --;
				STTime.Text = (iFixTime-1).ToString();
				fCurTime = Time.realtimeSinceStartup;
				
				// At zero it clears both flags and calls CountDownGameOver; this object stays
				// alive.
				if(iFixTime <= 0)
				{
					csNinja.isContinuePause = false;
					csNinja.isContinueForCoin = false;
					csNinja.CountDownGameOver();
				}
			}
		}
	}
	
	public void StartCountDown(int time)
	{
		iFixTime = time;
		fCurTime = Time.realtimeSinceStartup;
		STTime.Text = (iFixTime-1).ToString();
	}
	
	public void PauseCountDown()
	{
		STTime.Text = string.Empty;
		csNinja.isContinuePause = false;
		csNinja.isContinueForCoin = false;
	}
	
}
