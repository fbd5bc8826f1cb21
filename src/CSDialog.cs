using UnityEngine;

/// <summary>
/// "Not yet" dialog for a locked ninja, sword or dragon: says what is missing and, for pieces,
/// offers the shop tab that sells them.
/// </summary>
public class CSDialog : MonoBehaviour
{
	public Vector3 vPosOnCamera;
	public SpriteText STDes;
	public GameObject ObjGoShopBtn;
	int iShopIndex;

	void Start()
	{
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;
	}

	// discription is a title name (isSword), pieces owned/needed (isPiece) or the level needed.
	public void ShowNotEnoughLv(string discription, bool isPiece, int pieceIndex, bool isSword)
	{
		if (isSword)
			STDes.Text = "需要达到【" + discription + "】称号才能使用";
		else if (isPiece)
			STDes.Text = "碎片不足 " + discription;
		else
			STDes.Text = "忍者等级达到" + discription + "级才能使用";
		iShopIndex = pieceIndex;
		ObjGoShopBtn.SetActive(isPiece);
		gameObject.SetActive(true);
	}

	void ClickGoToShop()
	{
		CSBtnManager.singleBtnManager.ShowPurchaseView(iShopIndex);
		Destroy(gameObject);
	}

	void ClickCloseDialog()
	{
		Destroy(gameObject);
	}
}
