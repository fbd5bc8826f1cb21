/*
 * Presents the reward screen for reaching the next title, attached to the main camera.
 * ShowNewTitle runs after a short delay and builds the screen from the current title plus one,
 * because the title itself is raised only when the screen is closed. Closing calls TitleUpgrade
 * and then either continues a loading flow, starts the next step when TargetTitle is still higher,
 * or opens the title menu. Sharing moves the layout aside for a share overlay, and OnCloseShareBtn
 * puts it back.
 */
using UnityEngine;
using Puppet_Pet_Service;

public class CSNewTitle : MonoBehaviour {

    #region ====组件====

    public Vector3 vPosOnCamera;
    /// <summary>
    /// Reward prefabs indexed by title enum value; ShowNewTitle reads index current title plus one.
    /// </summary>
    public GameObject[] ObjTitleReward;
    private GameObject theNewTitleReward;
    public Transform TrTitleAbilityContainer;
    public Transform TrNewTitle, TrBtnAccept;
	public Transform TrPart;
	public SpriteText STUnlockHint;
    public Transform TrBtnShare;
	public Transform TrAllItems;
    public GameObject ObjYiLeiJian, ObjFanZunJian;

    /// <summary>
    /// Hint texts for the two sword unlocks: index 0 for the ZhongRen step, index 1 for the
    /// ShangRen step.
    /// </summary>
    public string[] StrSwordHint;
    #endregion

    #region ====方法====

    // Use this for initialization
    void Start() 
	{
        transform.parent = Camera.mainCamera.transform;
        transform.localPosition = vPosOnCamera;
        Invoke("ShowNewTitle", 0.01f);
        // The share button appears only when isShowGiftBox is set; its later scale-in tween does
        // not change that.
        TrBtnShare.gameObject.SetActive(PublicHolder.Instance.GlobalData.isShowGiftBox);
    }

    private void ShowNewTitle()
    {
        // Title still holds the title before this upgrade, so adding one selects the reward and
        // the name of the title being reached.
        int iTitle = (int)PublicHolder.Instance.GlobalData.Title.Title + 1;
        theNewTitleReward = (GameObject)Instantiate(ObjTitleReward[iTitle], transform.position, Quaternion.identity);
        theNewTitleReward.transform.parent = TrTitleAbilityContainer;
        theNewTitleReward.transform.localPosition = Vector3.zero;
        TrNewTitle.GetComponent<CSTitleControl>().ShowTitle((TitleName)iTitle, true, TrNewTitle.transform.parent);
        byte dropItemLevel = PublicHolder.Instance.GlobalData.Title.GetLevelAdd();

        // The steps up from ZhongRen and ShangRen also unlock a sword: the reward container moves
        // down to make room, and the matching sword prefab and hint are added to TrPart.
        if (PublicHolder.Instance.GlobalData.Title.Title == TitleName.ZhongRen)
        {
			TrTitleAbilityContainer.localPosition = new Vector3(0, -40, -10);
            GameObject obj = (GameObject)Instantiate(ObjYiLeiJian);
            obj.transform.parent = TrPart;
            obj.transform.localPosition = new Vector3(25f, 5, -10);
            STUnlockHint.Text = StrSwordHint[0];
        }

        if (PublicHolder.Instance.GlobalData.Title.Title == TitleName.ShangRen)
        {
			TrTitleAbilityContainer.localPosition = new Vector3(0, -40, -10);
            GameObject obj = (GameObject)Instantiate(ObjFanZunJian);
            obj.transform.parent = TrPart;
            obj.transform.localPosition = new Vector3(25f, 5, -10);
            STUnlockHint.Text = StrSwordHint[1];
        }

        // Staggered reveal: applause plays at 1 s, TrPart slides to y 0 at 1.5 s, the share button
        // scales in at 2 s and the accept button at 2.5 s.
        iTween.ScaleTo(TrBtnShare.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "delay", 2f, "easetype", iTween.EaseType.spring, "islocal", true));
        iTween.ScaleTo(TrBtnAccept.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "delay", 2.5f, "easetype", iTween.EaseType.spring, "islocal", true));
		iTween.MoveTo(TrPart.gameObject, iTween.Hash("y", 0, "time", 0.3f, "delay", 1.5f, "islocal", true));
        Invoke("PlayApplauseSound", 1f);
    }

    private void PlayApplauseSound()
    {
        CSAudioControl.singleAudio.PlayAu_Applause();
    }

    #endregion

    #region ====按钮====
    private void ClickCloseNewTitle()
    {
        try
        {
            // The title is raised here rather than when the screen opens, so the comparison with
            // TargetTitle below sees the new value.
            PublicHolder.Instance.GlobalData.Title.TitleUpgrade();
            CSBtnManager.singleBtnManager.STNewTitleHint.HintBadgeNum = 1;

       
            PublicHolder.Instance.GlobalData.isShowNewTitleHint = true;
        
            PlayerPrefs.SetString("isShowNewTitleHint", "0");
     
            // When the upgrade was shown during loading, the loading popup resumes, using the new
            // or the old loading style depending on IsNewSystemLoading.
            if (PublicHolder.Instance.GlobalData.isLoadingTitleUp)
            {
                PublicHolder.Instance.GlobalData.isLoadingTitleUp = false;
                if (PublicHolder.Instance.GlobalData.IsNewSystemLoading)
                    CSNinja.singleNinja.NewLoadingPopUp();
                else
                    CSNinja.singleNinja.ShowLoadingPopUp();


                Destroy(gameObject);
            }
            else
            {
                // ~~~~~~~升级尚未完毕，检测  
                if ((int)PublicHolder.Instance.GlobalData.Title.Title < PublicHolder.Instance.GlobalData.TargetTitle)
                {
                    CSNinja.singleNinja.InitTitleUp();
                    Destroy(gameObject);
                }
                else
                {
                    // The title menu opens only while the final board exists and is not active in
                    // the hierarchy.
                    if (CSNinja.singleNinja.TrFinalBoard != null && !CSNinja.singleNinja.TrFinalBoard.gameObject.activeInHierarchy)
                    {
                          CSBtnManager.singleBtnManager.isBtnNotWork = false;
                          CSBtnManager.singleBtnManager.ClickOpenMenuTitle();
                    }
                    Destroy(gameObject);
                }
            }
        }
        catch (System.Exception exc)
        {
            print(" click close new title fail ... " + exc.Message);
        }
          
    }

    /// <summary>
    /// Hides both buttons, shifts TrAllItems left by 45 and raises TrPart by 25 while the share
    /// overlay is open. The overlay gets this transform as TrParent.
    /// </summary>
    private void ClickShareBtn()
    {

        PublicHolder.Instance.GlobalData.theYixinShareType = YixinShareWordType.GetNewTitle;
        CSAudioControl.singleAudio.PlayAu_Shutter();
        TrBtnShare.localScale = Vector3.zero;
        TrBtnAccept.localScale = Vector3.zero;
        TrAllItems.localPosition = new Vector3(-45, 0, 0);
        GameObject obj = (GameObject)Instantiate(CSNinja.singleNinja.ObjShareForFriend);
        obj.GetComponent<CSShareLogic>().TrParent = transform;
		TrPart.localPosition = new Vector3(0, 25, 0);
    }

    /// <summary>
    /// Reverses the layout changes made in ClickShareBtn and springs both buttons back in.
    /// </summary>
    private void OnCloseShareBtn()
    {
        TrAllItems.localPosition = Vector3.zero;
        TrPart.localPosition = Vector3.zero;
        iTween.ScaleTo(TrBtnShare.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.spring));
        iTween.ScaleTo(TrBtnAccept.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.spring));
    }
    #endregion



}
