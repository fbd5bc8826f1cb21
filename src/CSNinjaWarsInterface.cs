/*
 * Handles the ninja wars panel: Start creates the button list and parents the panel to the main
 * camera. Both entry clicks hide the panel, show the second menu's items and switch the game
 * background to 9, recording that an entry was made. Closing restores background 8 only after such
 * an entry, sets the game mode back to Normal and destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

using DataFormat;

	
public class CSNinjaWarsInterface : MonoBehaviour 
{
	public Vector3 vPosOnCamera;

	//当前忍者力,等级评定,下一次忍者力显示
	public SpriteText STCurFame;
	public Transform TrCurTitle;
	public Transform TrNextWindow;
	public SpriteText STNextFame;
	public Transform TrNextTitle;

	//称号奖励
	public GameObject[] ObjTitleReward;
	GameObject theReward;
	public Transform TrTitleReward;

	//每秒积分,每秒金钱
	public SpriteText STScore;
	public SpriteText STGold;
	//假设提升一级的最终值
	public SpriteText STScoreNew;
	public SpriteText STGoldNew;
	
	//忍者争霸赛开始
	//显示区的列表
	public CCScrollList SLArea;
	//四个默认按钮:本区第一名播放，上一轮，本轮，下一轮，本区结束的按钮
	public Transform[] TrBtnDis;
	public Transform[] TrBtnEn;
	//显示的赛区名字,1,2,3,4,本区，下一轮，上一轮
	public SpriteText[] STAreaNames;
	//需要隐藏的按钮存储
	private List<GameObject> ListBtns;
	//当前没有权限获取，为什么服务端给我推区域信息,还活着让我显示
	public SpriteText STEnterRankHint;
	
	//当处于启动状态时，暂时开启的按钮等合集
	public Transform TrAllBarBtns;
	public GameObject[] ObjBtns;
	
	public Transform TrBtnRelocate;
	public Transform TrClickLocate;
	public Transform TrCancelLocate;
	
	public Transform TrLocateLogo;
	public Transform TrLocateBtnInBar;
	
	//该区域正在重新定位的标志
	public Transform TrLocation;
	
	//获取头像的时候要用
	public Transform HeadBanner;
	
	//在单局结束后，显示每秒加成的y值，向下平移动画
	public float yValue;
	
	//忍者比赛，下面一排的倒计时文字
	public SpriteText STTimeLeft;
	private bool isClickEntry;
	

	void Start () 
	{
		ListBtns = new List<GameObject>();
		
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;
	}

	void ClickCoinEntry()
	{
		// Read by ClickCloseNinjaWars, so the background is reset only when an entry click changed
		// it.
		isClickEntry = true;
		gameObject.SetActive(false);
		CSBtnManager.singleBtnManager.ShowMenu2Items();
		CSNinja.singleNinja.InitGameBG(9); //查看雪草
	}
	void ClickJadeEntry()
	{
		isClickEntry = true;
		gameObject.SetActive(false);
		CSBtnManager.singleBtnManager.ShowMenu2Items();
		CSNinja.singleNinja.InitGameBG(9); //查看雪草
	}

	void ClickCloseNinjaWars()
	{
		if (isClickEntry) {
			CSNinja.singleNinja.InitGameBG(8);
		}

		// The mode is reset on every close, whether or not an entry was clicked.
		PublicHolder.Instance.GlobalData.theGameMode = GameMode.Normal;
		
		Destroy(this.gameObject);
	}


	//the end
}
