/*
 * Shows a board for the current pool type, attached to the main camera. The logo and name
 * animations are picked by the pool-type enum value, and the text comes from GetPoolTypeDescribe.
 * Confirming destroys it, and first opens the title menu when isLevelUnlockExam is set.
 */
using UnityEngine;

public class CSNewRankStartBoard : MonoBehaviour {

    public Vector3 vPosOnCamera;
    public CSReuseablePicture PSPoolLogo;
    public PackedSprite PSPoolName;
    public SpriteText STDescribe;

	// Use this for initialization
	void Start () 
	{
        transform.parent = Camera.mainCamera.transform;
        transform.localPosition = vPosOnCamera;
        int iPoolType = (int)PublicHolder.Instance.GlobalData.thePoolType;
        
        PSPoolLogo.DoAnim(iPoolType);
        PSPoolName.DoAnim(iPoolType);
        STDescribe.Text = PublicHolder.Instance.GlobalData.GetPoolTypeDescribe();
	}
	
	void ClickSure()
	{
		if(PublicHolder.Instance.GlobalData.isLevelUnlockExam)
		{
			CSBtnManager.singleBtnManager.ClickOpenMenuTitle();
		}
        Destroy(gameObject);
	}
	
}
