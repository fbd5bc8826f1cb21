/*
 * A camera-attached notice shown when one of three currencies runs short. ShowBuyCoin picks the
 * currency index. Closing restarts a paused continue countdown, while buying passes the same index
 * to the purchase view; either way the notice then destroys itself.
 */
using UnityEngine;

public class CSBuyCoin : MonoBehaviour {
	public Vector3 vPosOnCamera;
	private int iShowIndex;
	public PackedSprite PSBuyCoin;
	public SpriteText STBuyDes;
	private string[] StrChinese=new string[3]{"勾玉不够","忍币不够","饭团不够"};
	// Use this for initialization
	void  Start ()
	{
		transform.parent=Camera.mainCamera.transform;
		transform.localPosition=vPosOnCamera;
	}
	// Update is called once per frame
	void  Update ()
	{
	
	}
	
	/// <summary>
	/// ilogo must be 0–2, because it indexes the text array as well as selecting the sprite
	/// animation. It is kept so ClickBuyDialog can open the matching purchase tab.
	/// </summary>
	public void ShowBuyCoin(int ilogo)
	{
		iShowIndex=ilogo;
		PSBuyCoin.DoAnim(ilogo);
		STBuyDes.Text=StrChinese[ilogo];
	}
	
	void  ClickCloseBuyCoin()
	{
        if (CSNinja.singleNinja.isContinuePause)
        {
            if (CSNinja.singleNinja.theContinueBoard != null)
            {
                CSNinja.singleNinja.theContinueBoard.GetComponent<CSContinueNinjaLogic>().StartCountDown(10);
                CSNinja.singleNinja.theContinueBoard.transform.localPosition = new Vector3(CSNinja.singleNinja.theContinueBoard.transform.localPosition.x, CSNinja.singleNinja.theContinueBoard.transform.localPosition.y, 120);
            }
            CSNinja.singleNinja.isContinueForCoin = false;
        }
		Destroy(gameObject);
	}
	
	void  ClickBuyDialog()
	{
		CSBtnManager.singleBtnManager.ShowPurchaseView(iShowIndex);
		Destroy(gameObject);
	}
}
