/*
 * Offers the player a paid continue after a stage: with enough diamonds it spends them through a
 * server revive call, and with too few it starts an in-app purchase instead. Start shows the
 * balance and the cost, then fetches the shop list. Billing is initialised only after that list is
 * parsed. The billing plugin then reports support, the inventory query runs, and its success sets
 * purchasable. A completed purchase is verified by the server and then consumed. It only refreshes
 * the diamond label, so the player must press Continue again to spend. Billing handlers are
 * attached in OnEnable and detached in OnDisable, so they run only while the popup is active.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;

public class PopUpContinueScript : MonoBehaviour {
  /// <summary>
  /// Looked up among the parents in Start, then re-enabled on exit and on a successful revive so
  /// the game behind the popup runs again.
  /// </summary>
  private SpriteManager spriteManager_;
  public GameObject messagePopup;
  /// <summary>
  /// Indexes shop_cash for both the purchased SKU and the analytics record. Nothing in this class
  /// assigns it, so it stays 0 and the first shop entry is used.
  /// </summary>
  int selected_;
  /// <summary>
  /// False until an inventory query succeeds. It is read only when the diamond balance is below the
  /// continue cost.
  /// </summary>
  private bool purchasable;
  GameObject label_diamond_;

  void OnEnable () {
    GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
    GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
    GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
    GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
    GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
    GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
    GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
  }
	
	void OnDisable () {
    GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
    GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
    GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
    GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
    GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
    GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
    GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
  }
	
	void Start () {
    spriteManager_ = NGUITools.FindInParents<SpriteManager>(gameObject);
    
    label_diamond_ = transform.FindChild("LabelDiamond").gameObject;
    GameManager.SetLabel(label_diamond_, CTF.ToCommaString(Singleton<UserManager>.Instance.diamond));
    // The cost is shown negated, for example a cost of 5 displays "-5".
    GameManager.SetLabel(transform.FindChild("Continue").transform.FindChild("Label").gameObject, "-"+Singleton<GameConfigManager>.Instance.gameContinueCost.ToString() );
    StartCoroutine(FetchShops_());
	}
  public void PressContinue() {
    Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kSoundButton, false);
    Singleton<SoundManager>.Instance.PlayMusic();
    
    // Example: 3 diamonds against a cost of 5 takes the purchase branch, while 5 against 5 goes
    // straight to the revive request.
    if (Singleton<UserManager>.Instance.diamond < Singleton<GameConfigManager>.Instance.gameContinueCost) {
        if (purchasable) {
            GoogleIAB.purchaseProduct(Singleton<GameManager>.Instance.shop_cash[selected_].sku, "www.obnolor.example");
        } else {
            messagePopup.transform.GetComponent<MessagePopup>().OnMessage(GameManager.GetString(StringData.ID.kStringBillingNotSupported));
            // Dismissing the message runs PressExit, so the popup closes and the result screen
            // follows.
            messagePopup.transform.GetComponent<MessagePopup>().okCallback = PressExit;
        }
    } else {
        StartCoroutine(GameReviveRequest_());
    }
  }
	
	void Update () {
		
	}
  public void PressExit() {
    Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kSoundButton, false);
    
    Debug.Log("PressExit");
    spriteManager_.enabled = true;
    // Hands control back to the SpriteManager for the result screen, which the revive path never
    // asks for.
    spriteManager_.SendMessage("StartGameResult");
    gameObject.SetActive(false);
  }
  IEnumerator GameReviveRequest_() {
    SpriteManager.loading.SetActive (true);

    string url = Singleton<GameManager>.Instance.kServerUrl + string.Format("/v2/stages/{0}/revive", Singleton<GameManager>.Instance.game_stage);
    // A non-empty one-byte body makes WWW send a POST rather than a GET.
    byte[] post_data = new byte[1];
    WWW www = new WWW(url, post_data
                      ,Singleton<UserManager>.Instance.MakeHeaders()
                      );
    yield return www;
    
    SpriteManager.loading.SetActive (false);
    
    if (string.IsNullOrEmpty(www.error)) {
      JSONNode root = JSONNode.Parse (www.text);
      
      // UserManager takes its updated user state from the revive response.
      Singleton<UserManager>.Instance.ParsingUserData (root);
      
      spriteManager_.enabled = true;
      spriteManager_.SendMessage("SetExtraGuestBoost", false);
      
      CookingTaskForce.StageType stageType = Singleton<GameManager>.Instance.stageType;
      
      // Only ranking and normal stages are tracked; spend is logged as a negative amount.
      if (stageType == CookingTaskForce.StageType.kRanking) {
        Singleton<AnalyticsManager>.Instance.TrackEvent("Economy","Cash", "Spend", "Ranking Continue", -Singleton<GameConfigManager>.Instance.gameContinueCost);
      } else if (stageType == CookingTaskForce.StageType.kNormal) {
        Singleton<AnalyticsManager>.Instance.TrackEvent("Economy","Cash", "Spend", "Stage Continue", -Singleton<GameConfigManager>.Instance.gameContinueCost);
      }
        
      // The popup closes without sending StartGameResult, unlike PressExit.
      gameObject.SetActive(false);
      
      
    } else {
      // On failure the loading overlay is already hidden and the popup stays open, so the player
      // can retry or exit.
      KakaoNativeExtension.Instance.ShowAlertMessage(www.error);
    }
  }
  IEnumerator FetchShops_() {
    string url = Singleton<GameManager>.Instance.kServerUrl + string.Format("/users/{0}/shops", Singleton<UserManager>.Instance.uid);
    // No body is passed, so WWW issues a GET.
    WWW www = new WWW(url, null
      ,Singleton<UserManager>.Instance.MakeHeaders()
      );
    yield return www;  
    if (string.IsNullOrEmpty(www.error)) {
      JSONNode root = JSONNode.Parse (www.text);
      Singleton<GameManager>.Instance.ParseShopAndEvents(root);
      
      // Billing starts only after the shop list parses. If the fetch fails, no billing events
      // arrive and purchasable stays false.
      GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
    }
  }
  #region Process GoogleIAB events
  void billingSupportedEvent() {
    // The inventory query runs only once billing is confirmed; its outcome decides purchasable.
    GoogleIAB.queryInventory(Constants.skus);
  }
  void billingNotSupportedEvent(string error) {
    purchasable = false;
  }
  void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus ) {
    // Any successful query enables purchasing; the returned purchases and SKUs are not inspected.
    purchasable = true;
  }
  void queryInventoryFailedEvent( string error ) {
    purchasable = false;
  }
  void purchaseSucceededEvent( GooglePurchase purchase ) {
    StartCoroutine(BuyRequest_(purchase));
  }
  /// <summary>
  /// Failures are ignored here, which leaves purchasable and the diamond balance unchanged.
  /// </summary>
  void purchaseFailedEvent( string error ) {
  }
  void consumePurchaseFailedEvent( string error ) {
  }
  IEnumerator BuyRequest_(GooglePurchase purchase) {
    SpriteManager.loading.SetActive (true);
    
    WWWForm form = new WWWForm();
    form.AddField("store", "google");
    // The store's signed JSON and its signature are forwarded so the server can verify the
    // purchase before crediting it.
    form.AddField("signedData", purchase.originalJson);
    form.AddField("signature", purchase.signature);
    
    string url = Singleton<GameManager>.Instance.kServerUrl + string.Format("/users/{0}/shops/cash", Singleton<UserManager>.Instance.uid);
    WWW www = new WWW(url, form.data
      ,Singleton<UserManager>.Instance.MakeHeaders()
      );
    
    yield return www;
    
    SpriteManager.loading.SetActive (false);
    
    if (string.IsNullOrEmpty(www.error)) {
      JSONNode root = JSONNode.Parse (www.text);
      
      Singleton<UserManager>.Instance.ParsingUserData (root);
      // The product is consumed only after the server answers without error, so a failed request
      // leaves the purchase unconsumed.
      GoogleIAB.consumeProduct(purchase.productId);
      
	    // The purchase is tracked only when the response carries status 0 and the build is not a
	    // debug build.
	    if (root["status"] != null && root["status"].AsInt == 0 && !Debug.isDebugBuild) {
	      Singleton<AnalyticsManager>.Instance.TrackPurchase(
	          Singleton<GameManager>.Instance.shop_cash[selected_].sku,
	          Singleton<GameManager>.Instance.shop_cash[selected_].currency,
	          Singleton<GameManager>.Instance.shop_cash[selected_].price
	          );
	    }
      
      // Only the label is refreshed here; a continue still needs another press of Continue.
      GameManager.SetLabel(label_diamond_, CTF.ToCommaString(Singleton<UserManager>.Instance.diamond));
    } else {
      KakaoNativeExtension.Instance.ShowAlertMessage(www.error);
    }
  }
	#endregion
}
