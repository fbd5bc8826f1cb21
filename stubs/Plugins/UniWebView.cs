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
	public bool visible, toolBarShow, showSpinnerWhenLoading;

	WWW loading;

	public void CleanCookie() { }

	public void ShowToolBar(bool animate) { toolBarShow = true; }

	public void HideToolBar(bool animate) { toolBarShow = false; }

	public void SetShowSpinnerWhenLoading(bool show) { showSpinnerWhenLoading = show; }

	public void Show() { visible = true; }

	public void Hide() { visible = false; }

	// Loads through the device's network (the engine's WWW), which reaches only this machine.
	public void Load() { loading = new WWW(url); }

	// The finished load is reported here, on the main thread.
	void Update()
	{
		if (loading == null || !loading.isDone) return;
		WWW w = loading;
		loading = null;
		if (w.error == null && autoShowWhenLoadComplete) Show();
		if (OnLoadComplete != null) OnLoadComplete(this, w.error == null, w.error);
	}
}

public class UniWebViewEdgeInsets
{
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
	{
		this.top = top;
		this.left = left;
		this.bottom = bottom;
		this.right = right;
	}
}

public static class UniWebViewHelper
{
	// Retina screens exist only on iOS; elsewhere this is false.
	public static bool RunningOnRetinaIOS() { return Application.platform == RuntimePlatform.IPhonePlayer; }
}

public struct UniWebViewMessage
{
	public string rawMessage { get; private set; }

	public UniWebViewMessage(string rawMessage) : this() { this.rawMessage = rawMessage; }
}
