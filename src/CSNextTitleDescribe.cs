/*
 * Shows a description of the next title, attached to the main camera. It instantiates the ability
 * prefab for the current title plus one, clamped to the last entry of nextTitleAbility; with five
 * entries and a title value of 4 the index 5 falls back to 4. The title, description and unlock
 * texts come from the global Title object. The ZhongRen and ShangRen titles also show their sword
 * prefab. Closing destroys the panel.
 */
using UnityEngine;

public class CSNextTitleDescribe : MonoBehaviour {

    #region ====组件====
    public Vector3 vPosOnCamera;
    public SpriteText STNextTitleDesAndLeve;
    public Transform TrNextTitle;
    public SpriteText STNextTitleAbility, STNextUnlockDes;
    public GameObject YiLeiJian, FanZunJian;

    public GameObject[] nextTitleAbility;

    public Transform TrNextTitleAbilityContainer;
    #endregion

    #region ====方法====

    // Use this for initialization
    void Start() 
	{
        int iTitle = (int)PublicHolder.Instance.GlobalData.Title.Title + 1;

        if (iTitle >= nextTitleAbility.Length)
        {
            iTitle = nextTitleAbility.Length - 1;
        }

        GameObject obj = (GameObject)Instantiate(nextTitleAbility[iTitle]);
        obj.transform.parent = TrNextTitleAbilityContainer;
        obj.transform.localPosition = Vector3.zero;
        transform.parent = Camera.mainCamera.transform;
        transform.localPosition = vPosOnCamera;
        ShowNextTitle();
    }

    private void ShowNextTitle()
    {
        STNextTitleDesAndLeve.Text = PublicHolder.Instance.GlobalData.Title.GetNextTitleDesAndLevel();

        TrNextTitle.GetComponent<CSTitleControl>().ShowTitle(PublicHolder.Instance.GlobalData.Title.NextTitle);

        STNextUnlockDes.Text = PublicHolder.Instance.GlobalData.Title.GetNextUnlockDes();

        if (PublicHolder.Instance.GlobalData.Title.Title == TitleName.ZhongRen)
        {
            GameObject obj = (GameObject)Instantiate(YiLeiJian);
            obj.transform.parent = transform;
            obj.transform.localPosition = new Vector3(35, 60, -2);
        }
        if (PublicHolder.Instance.GlobalData.Title.Title == TitleName.ShangRen)
        {
            GameObject obj = (GameObject)Instantiate(FanZunJian);
            obj.transform.parent = transform;
            obj.transform.localPosition = new Vector3(35, 60, -2);
        }
    }

    #endregion

    private void ClickCloseNextTitle()
    {
        Destroy(gameObject);
    }
}
