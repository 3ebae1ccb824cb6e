/*
 * Support menu popup. Its tabs open another popup and deactivate this one, and its buttons open a
 * page in a fresh web view created from uniWebViewPrefab. The loading indicator stays on until the
 * page finishes or the view asks to close. A page that loads is shown, and one that fails reports
 * its error and destroys its view.
 */
using UnityEngine;
using SimpleJSON;

public class SupportPopup : BasePopup {
    /// <summary>
    /// The prefab must carry a UniWebView component; every button press instantiates a new copy.
    /// </summary>
    public GameObject uniWebViewPrefab;

    public void TabOption()
    {
        if(!IsTouchable())
            return;
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
        menuScene_.Popup(MenuScene.PopupIndex.kPopupOption, false);
        gameObject.SetActive(false);
    }

    public void TabGiftbox()
    {
        if (!IsTouchable())
            return;
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
        gameObject.SetActive(false);
        menuScene_.Popup(MenuScene.PopupIndex.kPopupGiftbox, false);
    }

    public void TabFriends()
    {
        if (!IsTouchable())
            return;
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
        menuScene_.Popup(MenuScene.PopupIndex.kPopupFriends, false);
        gameObject.SetActive(false);
    }

    public void ButtonPolicy()
    {
        if (!IsTouchable())
            return;
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
        LoadWebView("http://doc.game-site.example/eula.htm");
    }

    public void ButtonFAQ()
    {
        if (!IsTouchable())
            return;
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
        LoadWebView("http://doc.game-site.example/privacy-policy.htm");
    }

    public void ButtonNotice()
    {
        if (!IsTouchable())
            return;
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
        LoadWebView("http://game-site.example/");
    }

    public void ButtonCommunity()
    {
        if (!IsTouchable())
            return;
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
        LoadWebView("http://game-site.example/");
    }

    public void ButtonAsk()
    {
        if (!IsTouchable())
            return;
        Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
        LoadWebView("http://doc.game-site.example/terms-of-service.htm");
    }

    private void LoadWebView(string url)
    {
        GameObject webViewObject = (GameObject)Instantiate(uniWebViewPrefab);
        UniWebView view = webViewObject.GetComponent<UniWebView>();
        view.url = url;
        // With both flags off, the page loads only through the explicit Load call below and is
        // shown only by OnLoadComplete on success.
        view.loadOnStart = false;
        view.autoShowWhenLoadComplete = false;
        view.toolBarShow = true;
        view.OnLoadComplete += OnLoadComplete;
        view.OnWebViewShouldClose += OnWebViewShouldClose;
        view.Load();
        view.ShowToolBar(true);

        // Turned off again by OnLoadComplete or OnWebViewShouldClose.
        MenuScene.loading.SetActive(true);
    }

    private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        MenuScene.loading.SetActive(false);
        if (success)
        {
            webView.Show();
        }
        else
        {
            // The web view's error text goes straight into the message box.
            menuScene_.MessageBox(errorMessage);
            // Only a failed view is destroyed here; a shown view stays until the web view closes
            // it.
            Destroy(webView.gameObject);
        }
    }

    private bool OnWebViewShouldClose(UniWebView webView)
    {
        MenuScene.loading.SetActive(false);
        // Returning true lets every close request proceed.
        return true;
    }
}
