/*
 * Runs the school panel, which switches between a title-mission list and an unlocked-tutorial
 * list. Start parents it to the main camera, initializes the tutorial system and picks the mission
 * tab only when a title mission exists; each enable then slides both halves in and shows the
 * chosen tab. ShowTitleMission and ShowTutorial keep isShowTitleMission matched to the visible
 * list, so re-enabling after HideSchoolForAMoment reopens the last tab. HideSchoolAndDestroy
 * instead ends in DestroySelf, which refreshes the unfinished counts in CSBtnManager before the
 * panel is destroyed.
 */
using UnityEngine;
using DataFormat;


public class CSNinjaSchool : MonoBehaviour {
	
	public Vector3 vPosOnCamera;

	public Transform TrSchoolLeft;
	public Transform TrSchoolRight;

	public CCScrollList SLTitleMission;

	public CCScrollList SLTutorial;

	public Transform[] BtnEnables;
	public Transform[] BtnDisables;

	public SpriteText[] STBtnStates;

	//显示还未完成的称号任务
	public CCTipsHint STNoFinishTitleMission;
	//显示还未完成的剑道课程，一直显示知道全部通过
	public CCTipsHint STNoFinishTutorial;
	bool isShowTitleMission;

	// Use this for initialization
	void Start () {
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;

		PublicHolder.Instance.GlobalData.Tutorial.InitTutorialSystem();
		
		if (PublicHolder.Instance.GlobalData.Tutorial.CheckAnyTitleMission()) {
			isShowTitleMission = true;
		}
		
	}

	void OnEnable()
	{
		// On the first enable Unity calls OnEnable before Start, so the short delay lets Start set
		// up the tutorial system and isShowTitleMission before ShowSchool reads them.
		Invoke("ShowSchool" , 0.1f);
	}
	
	public void ShowSchool()
	{
		iTween.MoveTo(TrSchoolLeft.gameObject , iTween.Hash("x" , 0 , "time" , 0.5f , "delay" , 0.2f , "islocal" , true ));
		iTween.MoveTo(TrSchoolRight.gameObject , iTween.Hash("x" , 0 , "time" , 0.5f , "delay" , 0.2f , "islocal" , true ));

		//判断是否有未完成的称号任务
		if (isShowTitleMission) 
		{
			ShowTitleMission();
		}
		else {
			ShowTutorial();
		}
	}

	void ShowBtns(int idx)
	{
		// Only two tabs exist, 0 for missions and 1 for tutorials; any larger index falls back to
		// the mission tab.
		if (idx > 1) {
			idx = 0;
		}
		//显示还未完成的称号任务数量
		STNoFinishTitleMission.HintBadgeNum = PublicHolder.Instance.GlobalData.Tutorial.NotFinishTitleMissionCount();
		//显示还未完成的剑道课程数量，直到全部通过
		STNoFinishTutorial.HintBadgeNum = PublicHolder.Instance.GlobalData.Tutorial.NotFinishTutorialCount();

		// Only the button at idx gets full scale in BtnEnables and black text, while its
		// BtnDisables twin is scaled to zero; BtnDisables and STBtnStates must be at least as long
		// as BtnEnables.
		for (int i = 0; i < BtnEnables.Length; i++) {
			
			BtnEnables[i].localScale = Vector3.one * (i == idx ? 1 : 0);
			BtnDisables[i].localScale = Vector3.one * (i != idx ? 1 : 0);

			if (i == idx) {
				STBtnStates[i].FontColor = Color.black;
			}
			else {
				STBtnStates[i].FontColor = new Color(0.72f , 0.72f , 0.72f , 1);
			}
		}
	}

	void ClickShowTitleMission()
	{
		ShowTitleMission();
	}

	void ShowTitleMission()
	{
		isShowTitleMission = true;
		ShowBtns(0);
		SLTitleMission.gameObject.SetActive(true);
		SLTutorial.gameObject.SetActive(false);

		SLTitleMission.SetDataSource(PublicHolder.Instance.GlobalData.Tutorial.ListOfTitleMission);
	}

	void ShowTutorial()
	{
		isShowTitleMission = false;
		ShowBtns(1);
		SLTitleMission.gameObject.SetActive(false);
		SLTutorial.gameObject.SetActive(true);

		SLTutorial.SetDataSource(PublicHolder.Instance.GlobalData.Tutorial.ListOfUnlockedTutorials);
	}

	void ClickSchoolBackToMenu()
	{
		//回到忍者菜单界面
		CSBtnManager.singleBtnManager.ClickSchoolBackToMenu();
	}

	public void HideSchoolForAMoment()
	{
		iTween.MoveTo(TrSchoolLeft.gameObject , iTween.Hash("x" , -300 , "time" , 0.5f , "islocal" , true ));
		iTween.MoveTo(TrSchoolRight.gameObject , iTween.Hash("x" , 300 , "time" , 0.5f , "islocal" , true , "oncomplete" , "DeactiveNinjaSchool" , "oncompletetarget" , gameObject ));
	}
	
	
	//工具控制类
	void DeactiveNinjaSchool()
	{
		gameObject.SetActive(false);
	}
	
	public void HideSchoolAndDestroy()
	{
		iTween.MoveTo(TrSchoolLeft.gameObject , iTween.Hash("x" , -300 , "time" , 0.5f , "islocal" , true ));
		iTween.MoveTo(TrSchoolRight.gameObject , iTween.Hash("x" , 300 , "time" , 0.5f , "islocal" , true , "oncomplete" , "DestroySelf" , "oncompletetarget" , gameObject ));
	}

	void DestroySelf()
	{
		CSBtnManager.singleBtnManager.RefreshNoFinishTitleMissionAndTutorial();
		//主要的一个逻辑刷新时机
		Destroy(this.gameObject);
	}

	

}
