using UnityEngine;

/// <summary>
/// Ninja-school list row for one tutorial lesson or title mission: name, reward and state; a tap
/// plays that level in tutorial mode.
/// </summary>
public class CSTutorialUnit : CCListItem
{
	public SpriteText STName;
	public SpriteText STReward;
	public SpriteText STState;
	public UIButton BtnPlay;

	CSGlobalData.TutorialProperty Tutorial
	{
		get { return this.mDataHold as CSGlobalData.TutorialProperty; }
	}

	public override void RefeshItemContent()
	{
		if (Tutorial == null)
			return;
		STName.Text = Tutorial.Name;
		STReward.Text = "勾玉+" + Tutorial.BonusOfJade + " 声望+" + Tutorial.BonusOfFame;
		STState.Text = Tutorial.State == TutorialState.Passed ? "已通过" : (Tutorial.State == TutorialState.Locked ? "未解锁" : "未通过");
		BtnPlay.SetInputDelegate(ClickPlayTutorial);
	}

	void ClickPlayTutorial(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP || Tutorial == null || Tutorial.State == TutorialState.Locked)
			return;
		CSNinja.singleNinja.SelectedTP = Tutorial;
		PublicHolder.Instance.GlobalData.isTitleExam = false;
		CSNinja.isTutorialNotControl = true;
		CSNinja.isFreeMove = false;
		CSNinja.iTryTutorialNum = 0;
		CSBtnManager.singleBtnManager.ClickPlayBtn();
	}
}
