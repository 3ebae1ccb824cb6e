// Stand-in for the UniWebView plug-in calls the game makes. A plain stand-in: it opens no web view and fetches nothing;
// Load logs the address and reports the load complete on the next frame, Show logs the address it was asked to show.
using System.Collections;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public event LoadCompleteDelegate OnLoadComplete;
#pragma warning disable CS0067 // no user closes the view here
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;
#pragma warning restore CS0067

	public string url;
	public bool loadOnStart;
	public bool autoShowWhenLoadComplete;
	public bool toolBarShow;

	void Start()
	{
		if (loadOnStart) Load();
	}

	public void Load()
	{
		Debug.Log("UniWebView stand-in: load " + url + " (nothing fetched)");
		StartCoroutine(LoadComplete());
	}

	IEnumerator LoadComplete()
	{
		yield return null;
		if (OnLoadComplete != null) OnLoadComplete(this, true, null);
		if (autoShowWhenLoadComplete) Show();
	}

	public void Show()
	{
		Debug.Log("UniWebView stand-in: show " + url + " (nothing shown)");
	}

	public void ShowToolBar(bool animate)
	{
		toolBarShow = true;
	}
}
