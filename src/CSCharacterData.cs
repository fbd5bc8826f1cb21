/*
 * Slides a ninja stats panel in, holds it, slides it back out and then deactivates it, each time
 * the panel is enabled outside tutorial mode. OnEnable schedules ShowCharacterStatus 0.1 s later.
 * That method asks the ninja handler to handle the ninja in use, fills the name sprite, the level
 * and three percentage labels, and queues two iTween moves. The second move calls
 * HideCharacterStatue when it completes. OnDisable stops any running tween and puts the panel back
 * at x = 150, so the next show starts from the same place.
 */
using UnityEngine;
/// <summary>
/// 职责：负责忍者属性，战斗信息界面 左上角忍者属性 界面
/// </summary>
public class CSCharacterData : MonoBehaviour
{
    public PackedSprite PSNinjaName;
    public CCNumericSprite CCNinjaLv;
	public SpriteText STCoinAdd;	//- 金币增量 Lv加成 + 称号			(测试编号3)
	public SpriteText STScoreAdd;	//- 分数增益	Lv达成 + 称号有效			(测试编号3)
	public SpriteText STKillRate;	//- 击杀概率 +特殊武器 + 范围卷轴
	
    //显示忍者属性
    public void ShowCharacterStatus()
    {
        // In tutorial mode the method returns before any tween starts, so the panel is never slid
        // or auto-hidden.
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial) return;     //NotCN：不是 help 玩法时才进入

        // HandleNinja runs before the labels are filled, because GetLevelCoinAdd and
        // GetLevelScoreAdd below are read from the same ninjaHandler.
        PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);

        // Stopping first keeps a previous show's out-move, and its oncomplete that deactivates the
        // panel, from running during a new show.
        iTween.Stop(gameObject);        //NotCN：如果该状态动画在进行中时中断
        transform.localPosition = new Vector3(150, transform.localPosition.y, transform.localPosition.z); //NotCN： 设置该状态的坐标

        //NotCN: 从该坐标移动到屏幕坐标(0,0)
        iTween.MoveTo(gameObject, iTween.Hash("x", 0, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
        //NotCN：在屏幕上保留3秒
        iTween.MoveTo(gameObject, iTween.Hash("x", 150, "time", 1f, "delay", 3f, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "HideCharacterStatue", "oncompletetarget", gameObject));
       
        //NotCN：如果已设置忍者头像图像
        if (PSNinjaName != null)
        {
            // The sprite frame index is the NinjaName enum value cast to int.
            PSNinjaName.DoAnim((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);
        }

        if (CCNinjaLv != null)
        {
            CCNinjaLv.Text = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString();
        }

        //NotCN:金币增量 称号 +  lv成长, 按百分数相加 (测试编号 3)
        int iScaleScore_Scroll = 0, iScaleKill_Scroll = 0;
        // Index 1 adds 5 to the score bonus, 2 adds 10 to the score bonus, and 3 adds 20 to the
        // kill rate; any other value adds nothing.
        if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 1) {
            iScaleScore_Scroll += 5;
        } else if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 2) {
            iScaleScore_Scroll += 10;
        } else if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 3) {
            iScaleKill_Scroll += 20;
        }

		// For example, a level coin bonus of 10 and a title bonus of 5 display as "+15%".
		if (STCoinAdd != null) STCoinAdd.Text = "+" + (PublicHolder.Instance.GlobalData.ninjaHandler.GetLevelCoinAdd() + PublicHolder.Instance.GlobalData.Title.GetLevelAdd()).ToString() + "%";
		// Four terms are summed: level, title, sword and the battle bonus. For example, 8 + 5 + 3
		// with index 2 (+10) displays "+26%".
		if (STScoreAdd != null) STScoreAdd.Text = "+" 
			+ (PublicHolder.Instance.GlobalData.ninjaHandler.GetLevelScoreAdd() 
			+ PublicHolder.Instance.GlobalData.Title.GetLevelAdd()
			+ PublicHolder.Instance.GlobalData.swordHandler.GetScoreAdd() ////NotCN：武器分数加成
			+ iScaleScore_Scroll ////NotCN：战斗加成
			).ToString() + "%";

        //NotCN: 击杀概率 武器击杀概率 + 范围卷轴获得的击杀概率
        if (STKillRate != null) STKillRate.Text = "+" + ((int)PublicHolder.Instance.GlobalData.swordHandler.GetSpeicalKillRate()
            + iScaleKill_Scroll   ////NotCN：战斗加成 击杀概率
            ).ToString() + "%";
    }
    //NotCN：隐藏状态栏
    private void HideCharacterStatue()
    {
        // Reached by name through iTween's oncomplete after the delayed out-move, and it fires
        // OnDisable.
        gameObject.SetActive(false);
    }
    /// <summary>
    /// The 0.1 s Invoke defers the show until after enabling has finished.
    /// </summary>
    void OnEnable()
	{      
		//NotCN：开启状态栏
        Invoke("ShowCharacterStatus",0.1f);
	}

    void OnDisable()
    {
        // Resetting here means an interrupted show never leaves the panel partway along its path.
        iTween.Stop(gameObject);
        transform.localPosition = new Vector3(150, transform.localPosition.y, transform.localPosition.z); //NotCN： 设置该状态的坐标
    }
}
