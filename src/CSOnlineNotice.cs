using UnityEngine;

/// <summary>
/// A notice page in a web view. Made bare by the login pop-up chain (isSystemLoading) it shows the
/// server's notices one after another, then lets the chain go on; ShowOnlineNotice sets UrlOnGame
/// instead (forum, customer centre with its title).
/// </summary>
public class CSOnlineNotice : MonoBehaviour
{
	public bool isCustomerService;
	public bool isSystemLoading = true;
	public string UrlOnGame;
	public string title;
	public Vector3 vPosOnCamera;
	public SpriteText STTitle;
	UniWebView webView;

	void Start()
	{
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;
		STTitle.Text = isCustomerService ? title : "公告";
		webView = gameObject.AddComponent<UniWebView>();
		webView.OnWebViewShouldClose += OnWebViewShouldClose;
		ShowPage(isSystemLoading ? PublicHolder.Instance.GlobalData.NoticeSystem.GetLoadingOnlineNoticeAddress() : UrlOnGame);
	}

	void ShowPage(string url)
	{
		webView.url = url;
		webView.Load();
		webView.Show();
	}

	bool OnWebViewShouldClose(UniWebView view)
	{
		ClickCloseNotice();
		return false;
	}

	// Next server notice, or close; closing the last one continues the login pop-ups.
	void ClickCloseNotice()
	{
		if (isSystemLoading && PublicHolder.Instance.GlobalData.NoticeSystem.HasOnlineNotice)
		{
			ShowPage(PublicHolder.Instance.GlobalData.NoticeSystem.GetLoadingOnlineNoticeAddress());
			return;
		}
		webView.Hide();
		if (isSystemLoading)
			CSNinja.singleNinja.ShowLoadingPopUp();
		Destroy(gameObject);
	}
}
