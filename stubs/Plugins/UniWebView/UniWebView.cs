// Stand-in for the UniWebView plug-in calls the game makes. A plain stand-in: it opens no web view and fetches nothing;
// Load logs the address and reports the load complete on the next frame, Show logs the address it was asked to show.
// Tests can play the user closing the view with CloseForTest.
using System.Collections;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public event LoadCompleteDelegate OnLoadComplete;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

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

	/// <summary>
	/// Stand-in entry for tests: plays the user closing the view. Asks OnWebViewShouldClose (no handler counts as yes)
	/// and, if yes, destroys the view's object. Returns whether it closed.
	/// </summary>
	public bool CloseForTest()
	{
		bool close = OnWebViewShouldClose == null || OnWebViewShouldClose(this);
		if (close) Destroy(gameObject);
		return close;
	}
}
