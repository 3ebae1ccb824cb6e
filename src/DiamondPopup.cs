/*
 * Sells diamond packs through Google Play billing. The billing handlers are attached in OnEnable
 * and detached in OnDisable, so they only run while the popup is active. Init resets state,
 * initialises billing, shows the loading indicator and fills the shop slots. The billing-supported
 * event triggers an inventory query, and a successful query enables purchasing and forwards one
 * pending purchase to the server. A store purchase is verified through ServerManager.BuyRequest,
 * and OnBuyRequestComplete applies user data, consumes the product and reports the result.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;

public class DiamondPopup : BasePopup
{	
	/// <summary>
	/// Index into shop_cash of the last pack passed to Purchase, read again when analytics are
	/// reported.
	/// </summary>
	int selected_;
	/// <summary>
	/// Becomes true only in queryInventorySucceededEvent; billing-not-supported and query failure
	/// set it back to false.
	/// </summary>
	bool purchasable = false;

	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	
	protected override void Init ()
	{
		base.Init ();

		selected_ = 0;
		
		purchasable = false;
		
		GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");
		
		// The loading indicator stays up until a billing or inventory callback hides it.
		MenuScene.loading.SetActive(true);
        
        SetupShop();
	}
	
	
	void SetupShop()
	{
		Transform container = panel_.transform.FindChild("ScrollView").FindChild("Grid");
		// Needs at least shop_cash.Count children in the grid, one slot per pack; the loop below
		// hides any extra children.
		for(int i = 0;i < Singleton<GameManager>.Instance.shop_cash.Count; ++i)
		{
			GameObject slot = container.GetChild(i).gameObject;
			slot.SetActive(true);
			slot.transform.GetComponent<CashShopSlot>().Init(i, CashShopSlot.ShoppingType.ShoppingCash, 
				Singleton<GameManager>.Instance.shop_cash[i]);
		}
		
		for(int i = Singleton<GameManager>.Instance.shop_cash.Count; i < container.childCount; ++i)
		{
			container.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	public void TabGold()
	{
		if(!IsTouchable()) return;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
		
		menuScene_.Popup(MenuScene.PopupIndex.kPopupGold);
		
		gameObject.SetActive(false);
	}
	
	public void TabHeart()
	{
		if(!IsTouchable()) return;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		menuScene_.Popup(MenuScene.PopupIndex.kPopupHeart);
		
		gameObject.SetActive(false);
	}
	
	public void TabCharacters()
	{
		if(!IsTouchable()) return;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		menuScene_.Popup(MenuScene.PopupIndex.kPopupCharacters);
		
		gameObject.SetActive(false);
	}
	
	public void Purchase(int index)
	{
		// Until the inventory query has succeeded, a press shows the billing-not-supported message
		// instead of opening the store.
		if(purchasable)
		{
			MenuScene.loading.SetActive(true);	
			
			selected_ = index;

			GoogleIAB.purchaseProduct(Singleton<GameManager>.Instance.shop_cash[index].sku, "www.gamestudio.example");
		}
		else
		{
			MenuScene.loading.SetActive(false);
			
			menuScene_.MessageBox(StringData.ID.kStringBillingNotSupported);
		}
	}
	
	void billingSupportedEvent()
	{
		GoogleIAB.queryInventory(Constants.skus);
	}

	void billingNotSupportedEvent( string error )
	{
		MenuScene.loading.SetActive(false);
        
		purchasable = false;
	}

	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		MenuScene.loading.SetActive(false);
		
		Singleton<GameManager>.Instance.purchases = purchases;
		
		// Only the first pending purchase is forwarded per query, and it is removed from the list
		// so the next query does not send it again; the rest stay in GameManager.purchases.
		if(Singleton<GameManager>.Instance.purchases != null && Singleton<GameManager>.Instance.purchases.Count > 0)
		{
			Singleton<ServerManager>.Instance.BuyRequest(Singleton<GameManager>.Instance.purchases[0], OnBuyRequestComplete, OnBuyRequestError);
			Singleton<GameManager>.Instance.purchases.RemoveAt(0);
		}
		
		purchasable = true;
	}

	void queryInventoryFailedEvent( string error )
	{
		MenuScene.loading.SetActive(false);
		
		purchasable = false;
		menuScene_.MessageBox(StringData.ID.kStringErrorUnknown);
	}
	
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Singleton<ServerManager>.Instance.BuyRequest(purchase, OnBuyRequestComplete, OnBuyRequestError);
	}

	void purchaseFailedEvent( string error )
	{
		MenuScene.loading.SetActive(false);
		
		// Failures whose text contains "-1005" only hide the loading indicator and show no message
		// box.
		if(!error.Contains("-1005"))
			menuScene_.MessageBox(error);
	}

	void consumePurchaseFailedEvent( string error )
	{	
		menuScene_.MessageBox(error);
	}

	void OnBuyRequestComplete(GooglePurchase purchase, WWW www)
	{
		var root = JSONNode.Parse(www.text);
		
		Singleton<UserManager>.Instance.ParsingUserData(root);
		
		// The product is consumed after parsing, whatever status the server returns.
		GoogleIAB.consumeProduct(purchase.productId);
        
		if(root["status"] != null && root["status"].AsInt == 0)
		{
			menuScene_.MessageBox(StringData.ID.kStringPurchaseDiamond);
			// Analytics run only outside debug builds and describe the pack at selected_, which is
			// 0 after Init until Purchase sets it.
			if(!Debug.isDebugBuild)
			{
				Singleton<AnalyticsManager>.Instance.TrackPurchase(
					Singleton<GameManager>.Instance.shop_cash[selected_].sku,
					Singleton<GameManager>.Instance.shop_cash[selected_].currency,
					Singleton<GameManager>.Instance.shop_cash[selected_].price);
			}
		}

		// A waiting popup callback runs once and is then cleared.
		if(menuScene_.popupWaiter != null)
		{
			menuScene_.popupWaiter();
			menuScene_.popupWaiter = null;
		}
	}
	
	/// <summary>
	/// Clears the server callbacks and shows an error whose confirmation quits the application; a
	/// pending popupWaiter is dropped without being called.
	/// </summary>
	void OnBuyRequestError()
	{
		Singleton<ServerManager>.Instance.ResetCallback();
		menuScene_.MessageBox(GameManager.GetString(StringData.ID.kStringErrorBuyCash), OnBuyRequestErrorCallback);
		
		if(menuScene_.popupWaiter != null)
		{
			menuScene_.popupWaiter = null;
		}
	}
	
	void OnBuyRequestErrorCallback(GameObject go)
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Performs the same verification directly: it posts the store name, signed data and signature
	/// to the user's cash shop path, then parses, consumes and reports as OnBuyRequestComplete
	/// does. A network error shows the buy-cash error instead.
	/// </summary>
	IEnumerator BuyRequest_(GooglePurchase purchase)
	{
		MenuScene.loading.SetActive(true);
		
		WWWForm form = new WWWForm();
		form.AddField("store", "google");
		form.AddField("signedData", purchase.originalJson);		
		form.AddField("signature", purchase.signature);		
		
		string url = Singleton<GameManager>.Instance.kServerUrl + string.Format("/users/{0}/shops/cash", Singleton<UserManager>.Instance.uid);
		
		WWW www = new WWW(url, form.data, Singleton<UserManager>.Instance.MakeHeaders());
		yield return www;
		
		MenuScene.loading.SetActive(false);

		if(string.IsNullOrEmpty(www.error))
		{
			var root = JSONNode.Parse(www.text);
			
			Singleton<UserManager>.Instance.ParsingUserData(root);
	        
			GoogleIAB.consumeProduct(purchase.productId);

			if(root["status"] != null && root["status"].AsInt == 0)
			{
				menuScene_.MessageBox(StringData.ID.kStringPurchaseDiamond);
				if(!Debug.isDebugBuild)
				{
					Singleton<AnalyticsManager>.Instance.TrackPurchase(
						Singleton<GameManager>.Instance.shop_cash[selected_].sku,
						Singleton<GameManager>.Instance.shop_cash[selected_].currency,
						Singleton<GameManager>.Instance.shop_cash[selected_].price);
				}
			}
		}
		else
		{
			menuScene_.MessageBox(StringData.ID.kStringErrorBuyCash);
		}
	}
}
