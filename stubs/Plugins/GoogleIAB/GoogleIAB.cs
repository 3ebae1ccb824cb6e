// Stand-in for the Prime31 Google In-App Billing plugin calls the game makes. A plain stand-in: it never reaches Google Play
// and takes no payment. init reports billing supported, queryInventory finds the purchases held (paid and not yet consumed),
// and every purchaseProduct is answered unpaid (purchaseFailedEvent); all answers come on the next frame. Only the test
// entry GoogleIAB.AnswerPaidForTest raises purchaseSucceededEvent and holds its purchase until consumeProduct.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId { get; set; }
	public string originalJson { get; set; }
	public string signature { get; set; }
}

public class GoogleSkuInfo { }

public class GoogleIABManager
{
	public static event Action billingSupportedEvent;
#pragma warning disable CS0067 // the stand-in never reports these failures
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
#pragma warning restore CS0067
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void InventoryQueried(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
	}
	internal static void PurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
	internal static void PurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
	internal static void ConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
}

public class GoogleIAB
{
	// Purchases handed out by AnswerPaidForTest and not yet consumed.
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	static void Log(string what) { Debug.Log("GoogleIAB stand-in: " + what); }

	public static void init(string publicKey)
	{
		Log("init");
		GoogleIABStandInRunner.NextFrame(GoogleIABManager.BillingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		Log("queryInventory (" + (skus == null ? 0 : skus.Length) + " skus): " + owned.Count + " purchases");
		GoogleIABStandInRunner.NextFrame(() => GoogleIABManager.InventoryQueried(new List<GooglePurchase>(owned), new List<GoogleSkuInfo>()));
	}

	// Licence/purchase check stays in force: no payment is ever taken, so every purchase is answered unpaid.
	public static void purchaseProduct(string sku, string developerPayload)
	{
		Log("purchaseProduct " + sku + ": not paid");
		GoogleIABStandInRunner.NextFrame(() =>
			GoogleIABManager.PurchaseFailed("Purchase of " + sku + " not completed: no payment was made (response: 3:Billing Unavailable)"));
	}

	// Consuming succeeds silently only for a product that AnswerPaidForTest handed out; anything else fails.
	public static void consumeProduct(string sku)
	{
		if (owned.Remove(owned.Find(p => p.productId == sku))) { Log("consumeProduct " + sku); return; }
		Log("consumeProduct " + sku + ": not owned");
		GoogleIABStandInRunner.NextFrame(() =>
			GoogleIABManager.ConsumeFailed("Consume of " + sku + " failed: item not owned (response: 8:Item not owned)"));
	}

	/// <summary>
	/// Stand-in entry for tests, the only way a purchase is answered paid: raises purchaseSucceededEvent with
	/// <paramref name="purchase"/> synchronously, and holds it (queryInventory finds it) until a consumeProduct of its productId.
	/// </summary>
	public static void AnswerPaidForTest(GooglePurchase purchase)
	{
		if (purchase == null) throw new ArgumentNullException("purchase");
		owned.Add(purchase);
		GoogleIABManager.PurchaseSucceeded(purchase);
	}
}

// Hidden object that runs the stand-in's answers on the next frame, as the plugin's callbacks would come.
internal sealed class GoogleIABStandInRunner : MonoBehaviour
{
	static GoogleIABStandInRunner runner;

	internal static void NextFrame(Action action)
	{
		if (runner == null)
		{
			var go = new GameObject("GoogleIAB stand-in");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<GoogleIABStandInRunner>();
		}
		runner.StartCoroutine(Later(action));
	}

	static IEnumerator Later(Action action)
	{
		yield return null;
		action();
	}
}
