using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Wires up IronSource rewarded video and the offerwall. Rewards are granted through ServerManager,
/// and the result is shown in the Menu scene popup.
/// </summary>
public class IronAdManager : Singleton<IronAdManager> {
    public static string uniqueUserId="demoUserUnity";
    public static string appKey = "YOUR_IRONSOURCE_APP_KEY";

    public int userCredits;
    bool offerWallReq;
    DateTime updateNow;
    /// <summary>
    /// This calls GameManager at construction. Starting at the current time makes
    /// ShowInsufficientCurrency wait a minute before its first automatic offerwall.
    /// </summary>
    DateTime lastOfferwallTime = GameManager.Instance.UtcNow(); 

    protected IronAdManager() { }

    void Awake () {
        IronSource.Agent.reportAppStarted();
        //Enable callbacks for the client side APIs
        IronSourceConfig.Instance.setClientSideCallbacks(true);        
        //The 'ShouldTrackNetworkState' enables the IronSource SDK to track network change state (TURN ON/OFF)
        IronSource.Agent.shouldTrackNetworkState(true);

        string adId = IronSource.Agent.getAdvertiserId();
        Debug.Log("IronSource.Agent.getAdvertiserId : " + adId);
        Debug.Log("IronSource.Agent.validateIntegration");
        IronSource.Agent.validateIntegration ();


        // setUserId comes before init so the session starts with the device identifier.
        // uniqueUserId is not used here.
        IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);
        IronSource.Agent.init (appKey);

        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;

        //Add Offerwall Events
        IronSourceEvents.onOfferwallClosedEvent += OfferwallClosedEvent;
        IronSourceEvents.onOfferwallOpenedEvent += OfferwallOpenedEvent;
        IronSourceEvents.onOfferwallShowFailedEvent += OfferwallShowFailedEvent;
        IronSourceEvents.onOfferwallAdCreditedEvent += OfferwallAdCreditedEvent;
        IronSourceEvents.onGetOfferwallCreditsFailedEvent += GetOfferwallCreditsFailedEvent;
        IronSourceEvents.onOfferwallAvailableEvent += OfferwallAvailableEvent;
        // The balance query is made once, after the handlers above are attached, so its answer
        // reaches them.
        IronSource.Agent.getOfferwallCredits();
    }

    void OnApplicationPause(bool isPaused)
    {
        Debug.Log("OnApplicationPause = " + isPaused);
        IronSource.Agent.onApplicationPause(isPaused);
    }

    public void ShowRewardedVideoButtonClicked(){

        Debug.Log("ShowRewardedVideoButtonClicked");
        if (IronSource.Agent.isRewardedVideoAvailable()) {
            IronSource.Agent.showRewardedVideo();
        } else {
            Debug.Log("IronSource.Agent.isRewardedVideoAvailable - False");
        }
    }

    //Called after a check whether the video is available
    void RewardedVideoAvailabilityChangedEvent(bool canShowAd){

        Debug.Log("I got RewardedVideoAvailabilityChangedEvent, value = " + canShowAd);
    }

    //The Rewarded Video ad view has opened. Your activity will loose focus.
    void RewardedVideoAdOpenedEvent(){

        Debug.Log("I got RewardedVideoAdOpenedEvent");
    }

    //Invoked when the video ad was rewarded
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement){

        // A userCredits of -1 consumes this reward without a server request and resets it to 0, so
        // only that one reward is skipped.
        if (userCredits != -1) {
            Debug.Log("I got RewardedVideoAdRewardedEvent, amount = " + placement.getRewardAmount() + " name = " + placement.getRewardName());
            Singleton<ServerManager>.Instance.FreeRewardRequest(placement.getRewardAmount(), OnFreeRewardRequestComeplete, OnFreeRewardRequestError);
        } else {
            userCredits = 0;
        }

    }

    //The rewarded video ad was failed to show
    void RewardedVideoAdShowFailedEvent(IronSourceError error){

        Debug.Log("I got RewardedVideoAdShowFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
    }

    //The Rewarded Video ad view is about to be closed. Your activity will regain its focus.
    void RewardedVideoAdClosedEvent(){

        Debug.Log("I got RewardedVideoAdClosedEvent");
    }

    //Invoked when the rewarded video starts playing
    void RewardedVideoAdStartedEvent(){

        Debug.Log("I got RewardedVideoAdStartedEvent");
    }

    void RewardedVideoAdEndedEvent(){

        Debug.Log("I got RewardedVideoAdEndedEvent");
    }

    //Call this function to show the Offerwall
    public void ShowOfferwallButtonClicked(){

        if (IronSource.Agent.isOfferwallAvailable ()) {
            IronSource.Agent.showOfferwall ();
            // The time is recorded only when the offerwall actually shows.
            lastOfferwallTime = GameManager.Instance.UtcNow();
        } else {
            Debug.Log ("IronSource.Agent.isOfferwallAvailable - False");
        }
    }

    #region Offerwall Events

    //Invoked when the Offerwall successfully loads for the user
    void OfferwallOpenedEvent(){
        Debug.Log("I got OfferwallOpenedEvent");
    }

    //Invoked when the user closed the Offerwall and return to the game
    void OfferwallClosedEvent(){
        Debug.Log("I got OfferwallClosedEvent");
    }

    //Invoked when the method 'showOfferwall' is called and the Offerwall fails to load
    void OfferwallShowFailedEvent(IronSourceError error){
        Debug.Log("I got OfferwallShowFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
    }

    //Invoked when the user completed the task in the Offerwall and credits will be added to the user's balance
    void OfferwallAdCreditedEvent(Dictionary<string, object> dict){
        // Indexing a missing "credits" or "totalCredits" key throws KeyNotFoundException.
        Debug.Log("I got OfferwallAdCreditedEvent, current credits = " + dict["credits"] + " totalCredits = " + dict["totalCredits"]);
        Singleton<ServerManager>.Instance.FreeRewardRequest(Convert.ToInt32 (dict["credits"]), OnFreeRewardRequestComeplete, OnFreeRewardRequestError);
    }

    //Invoked when requesting the Offerwall credits balance fails
    void GetOfferwallCreditsFailedEvent(IronSourceError error){
        Debug.Log("I got GetOfferwallCreditsFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
    }
    //Invoked when the Offerwall changes its availability status. 
    //canShowOfferwal will notify you if the there is an offer to show in your offerwall , meaning that there is at least one task the user can perform and reward for it.
    void OfferwallAvailableEvent(bool canShowOfferwal){
        Debug.Log ("I got OfferwallAvailableEvent, value = " + canShowOfferwal);
    }
    #endregion // Offerwall Events

    public void OnShowOfferwallTapped() {
        ShowOfferwallButtonClicked();
    }

    public void ShowInsufficientCurrency() {
        updateNow = GameManager.Instance.UtcNow();
        // Uses server-adjusted UTC and allows at most one automatic offerwall per minute. If the
        // last one showed at 10:00:30, a call at 10:01:10 is skipped and one at 10:01:30 shows it.
        if ((updateNow - lastOfferwallTime).TotalMinutes >= 1) {
            ShowOfferwallButtonClicked();
        }
    }

    public void OnShowDirectPlayTapped() {
        ShowRewardedVideoButtonClicked();
    }

    public void IronSourceUpdate(bool splash_start = true) {
    }

    private void OnFreeRewardRequestComeplete(WWW www) {
        // The granted cash is the pcash change across parsing the reply: 100 before and 130 after
        // show 30. A drop shows 0.
        int cash_prev = UserManager.Instance.pcash;
        
        JSONNode root = SimpleJSON.JSONNode.Parse(www.text);
        UserManager.Instance.ParsingUserData(root);

        int cash_given = UserManager.Instance.pcash - cash_prev;
        if (cash_given < 0) {
            cash_given = 0;
        }

        GiftItem item = new GiftItem();
        item.type = "cash";
        item.value = cash_given;

        // Popup result message
        GameObject.Find("Menu").GetComponent<MenuScene>().Popup(MenuScene.PopupIndex.kPopupGambleResult, true);
        

        // Both result handlers need an active GameObject named Menu with a MenuScene.
        GameObject go = GameObject.Find("Menu").GetComponent<MenuScene>().GetPopupGameObject(MenuScene.PopupIndex.kPopupGambleResult);
        go.transform.GetComponent<GambleResultPopup>().Init2(item, GambleResultPopup.ResultType.ResultGamble);
    }

    private void OnFreeRewardRequestError() {
        // Only asks the user. No request is repeated here.
        GameObject.Find("Menu").GetComponent<MenuScene>().RetryConfirmBox();
    }
}
