using UnityEngine;

/// <summary>
/// Network wait UI (singleCallBack). Callers raise isShowWaitCircle / isHideWaitCircle and the
/// next Update shows or hides TrNetConnectedBoard, the board with the wait circle; a hide and a
/// later show in one frame leave it shown. ShowWaitBuy/HideWaitBuy do the same for a purchase.
/// </summary>
public class CSCallBackEvent : MonoBehaviour
{
	public static CSCallBackEvent singleCallBack;

	public Transform TrNetConnectedBoard;
	public GameObject ObjWaitBuy;
	public bool isShowWaitCircle;
	public bool isHideWaitCircle;

	void Awake()
	{
		singleCallBack = this;
	}

	void Update()
	{
		if (isHideWaitCircle)
		{
			isHideWaitCircle = false;
			TrNetConnectedBoard.gameObject.SetActive(false);
		}
		if (isShowWaitCircle)
		{
			isShowWaitCircle = false;
			TrNetConnectedBoard.gameObject.SetActive(true);
		}
	}

	public void ShowWaitBuy()
	{
		ObjWaitBuy.SetActive(true);
	}

	public void HideWaitBuy()
	{
		ObjWaitBuy.SetActive(false);
	}
}
