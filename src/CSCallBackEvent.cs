using UnityEngine;

/// <summary>
/// Network wait UI (singleCallBack). Callers raise isShowWaitCircle / isHideWaitCircle and the
/// next Update shows or hides TrNetConnectedBoard, the board with the wait circle, as the last
/// raise in the frame asks. ShowWaitBuy/HideWaitBuy do the same for a purchase.
/// </summary>
public class CSCallBackEvent : MonoBehaviour
{
	public static CSCallBackEvent singleCallBack;

	public Transform TrNetConnectedBoard;
	public GameObject ObjWaitBuy;
	private bool? waitCircle;
	public bool isShowWaitCircle { get { return waitCircle == true; } set { if (value) waitCircle = true; } }
	public bool isHideWaitCircle { get { return waitCircle == false; } set { if (value) waitCircle = false; } }

	void Awake()
	{
		singleCallBack = this;
	}

	void Update()
	{
		if (waitCircle != null)
		{
			TrNetConnectedBoard.gameObject.SetActive(waitCircle.Value);
			waitCircle = null;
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
