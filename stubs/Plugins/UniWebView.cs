// Stand-in for UniWebView 1.x: a web view component that loads its url through the device's network and reports back on the main thread.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	public string url;
	public UniWebViewEdgeInsets insets;
	public bool backButtonEnable, bouncesEnable, zoomEnable, autoShowWhenLoadComplete;

	WWW loading;
	SpriteText page;	// the loaded page's text, on screen while shown
	bool shown;

	public void CleanCookie() { }

	public void ShowToolBar(bool animate) { }

	public void HideToolBar(bool animate) { }

	public void SetShowSpinnerWhenLoading(bool show) { }

	public void Show() { shown = true; if (page != null) page.gameObject.SetActive(true); }

	public void Hide() { shown = false; if (page != null) page.gameObject.SetActive(false); }

	// Loads through the device's network (the engine's WWW), which reaches only this machine.
	public void Load() { loading = new WWW(url); }

	// The finished load is reported here, on the main thread; a page that goes on to a uniwebview:// address
	// is reported as a message, as the native view does.
	void Update()
	{
		if (loading == null || !loading.isDone) return;
		WWW w = loading;
		loading = null;
		string next;
		if (w.responseHeaders.TryGetValue("LOCATION", out next) && next.StartsWith("uniwebview://")) {
			if (OnReceivedMessage != null) OnReceivedMessage(this, new UniWebViewMessage(next));
			return;
		}
		if (w.error == null) {
			if (page == null) (page = new GameObject("WebPage").AddComponent<SpriteText>()).transform.parent = transform;
			page.Text = w.text;
			page.gameObject.SetActive(shown);
			if (autoShowWhenLoadComplete) Show();
		}
		if (OnLoadComplete != null) OnLoadComplete(this, w.error == null, w.error);
	}
}

public class UniWebViewEdgeInsets
{
	public UniWebViewEdgeInsets(int top, int left, int bottom, int right) { }
}

public static class UniWebViewHelper
{
	// Retina screens exist only on iOS; elsewhere this is false.
	public static bool RunningOnRetinaIOS() { return Application.platform == RuntimePlatform.IPhonePlayer; }
}

public struct UniWebViewMessage
{
	public UniWebViewMessage(string raw) { rawMessage = raw; }
	public string rawMessage { get; }
}
