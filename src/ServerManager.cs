/*
 * Sends the game's server requests with Unity's WWW, each built from GameManager's base URL, a
 * path that in most cases holds the user's uid, and headers from UserManager.MakeHeaders. Every
 * request method starts a coroutine for its request and then stores, in the shared retry field, a
 * closure that calls the same method with the same arguments. When the response arrives with no
 * error, the coroutine passes the WWW to the caller's completion delegate and clears retry. On
 * error it calls the error delegate and leaves retry set, so Retry can send the last request
 * again. Most coroutines show MenuScene.loading while they wait.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
public class ServerManager : Singleton<ServerManager>
{
	/// <summary>
	/// Only the most recently started request can be repeated, because each request method
	/// overwrites this closure and any request's success sets it to null. The closure captures only
	/// the method's arguments, so uid, stage_lock and other UserManager values are read again when
	/// the repeated request is built.
	/// </summary>
	Action retry;

	/// <summary>
	/// Protected so other classes cannot create one with new; the code here reaches the shared
	/// object through Instance.
	/// </summary>
	protected ServerManager ()
	{
	}


	/// <summary>
	/// Sends the stored request again. After a failure the closure is still set; after a success it
	/// has been cleared, and only a log line is written.
	/// </summary>
	public void Retry ()
	{
		if (retry != null) {
			retry ();
		} else {
			Debug.Log ("ServerManager -> retry callback is null");
		}
	}

	/// <summary>
	/// After this, Retry only logs until another request method stores a new closure.
	/// </summary>
	public void ResetCallback ()
	{
		retry = null;
	}	


	/// <summary>
	/// Receives the finished WWW, from which callers read the response. Error handlers take no
	/// arguments, so the WWW error text never reaches them.
	/// </summary>
	public delegate void CommonComplete (WWW www);

	public delegate void CommonError ();

	/// <summary>
	/// Unlike the other request methods, this one never touches the loading indicator.
	/// </summary>
	public void Login (bool welcomeBackMode, ServerManager.CommonComplete complete, CommonError error)
	{
		// StartCoroutine runs the coroutine up to its first yield before returning, so the retry
		// assignment below happens before any response can clear it. The same order holds in every
		// request method here.
		StartCoroutine (RequestLogin_ (welcomeBackMode, complete, error));
		retry = () => {
			Instance.Login (welcomeBackMode, complete, error);
		};
	}

	IEnumerator RequestLogin_ (bool welcomeBackMode, CommonComplete complete, CommonError error)
	{
		string os = "android";
		string user_id = UserManager.Instance.userId;
		string device = WWW.EscapeURL (SystemInfo.deviceModel);
		// appfriends is the leaderboard friend count minus one, and friends is the KakaoTalk
		// friend count. With 5 and 3 friends the query ends in &appfriends=4&friends=3, and an
		// empty leaderboard list sends -1.
		string query = string.Format ("?os={0}&device={1}&appfriends={2}&friends={3}", os, device, KakaoGameFriends.Instance.leaderboardFriends.Count - 1, KakaoGameFriends.Instance.kakaotalkFriends.Count);
		if (welcomeBackMode) {
			// welcomeBackMode appends join=1 after the friend counts.
			query += "&join=1";
		}

		// The path uses UserManager.userId here, whereas every other per-user path uses uid.
		string url = GameManager.Instance.kServerUrl + "/users/" + user_id + query;
		Debug.Log (url);
		// With a null body WWW sends a GET; the methods below that pass a byte array or form data
		// send a POST.
		WWW www = new WWW (url, null, UserManager.Instance.MakeHeaders ());

		yield return www;
		// The response is handed on only when WWW reports no error. The error text is logged but
		// not passed to error().
		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			Debug.Log (www.error);
			error ();
		}
	}

	/// <summary>
	/// Like CommonComplete, but it also receives the popup index given to FetchShops, passed back
	/// unchanged.
	/// </summary>
	public delegate void FechShopsCompelete (MenuScene.PopupIndex index, WWW www);

	public void FetchShops (MenuScene.PopupIndex index, FechShopsCompelete complete, CommonError error)
	{
		StartCoroutine (FetchShops_ (index, complete, error));
		retry = () => {
			FetchShops (index, complete, error);
		};
	}

	IEnumerator FetchShops_ (MenuScene.PopupIndex index, FechShopsCompelete complete, CommonError error)
	{
		// The indicator stays on from here until the response arrives, whether the request
		// succeeds or fails.
		MenuScene.loading.SetActive (true);
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/shops", UserManager.Instance.uid);
		WWW www = new WWW (url, null, UserManager.Instance.MakeHeaders ());

		yield return www;
		MenuScene.loading.SetActive (false);

		if (!string.IsNullOrEmpty (www.error)) {
			error ();
		} else {
			complete (index, www);
			retry = null;
		}
	}


	public void LockStageRequest (CommonComplete complete, CommonError error)
	{
		StartCoroutine (LockStageRequest_ (complete, error));
		retry = () => {
			LockStageRequest (complete, error);
		};
	}

	/// <summary>
	/// Sends a GET to the unlock path of stage UserManager.stage_lock. UnlockStageRequest_ posts to
	/// that path plus /open, and SendUnlockStageSocialRequest_ posts to it plus /social.
	/// </summary>
	IEnumerator LockStageRequest_ (CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/stages/{1}/unlock", 
			                        UserManager.Instance.uid, UserManager.Instance.stage_lock);
		WWW www = new WWW (url, null, UserManager.Instance.MakeHeaders ());
		yield return www;

		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}

	}

	public delegate void BuyGoogleStoreComplete (GooglePurchase purchase, WWW www);

	/// <summary>
	/// Starts a stage with no items: StartGameRequest_ is told not to use a form, so it posts a
	/// one-byte body instead.
	/// </summary>
	public void StartGameRequest (int stageId, CommonComplete complete, CommonError error)
	{
		StartCoroutine (StartGameRequest_ (null, stageId, complete, error, false));
		retry = () => {
			Instance.StartGameRequest (stageId, complete, error);
		};
	}

    /// <summary>
    /// items must not be null, since items.Length is read, and an empty array sends only ok=1. For
    /// items {3, 7} the form holds ok=1, items[]=3 and items[]=7.
    /// </summary>
    public void StartGameRequest(int[] items, int stageId, CommonComplete complete, CommonError error)
	{
		// This handler is put before the caller's delegate, so retry is null once the start succeeds
		// and a request the caller's code starts keeps its own retry. Changing the parameter affects
		// only this call's copy of the delegate.
		complete = (CommonComplete)((_) => {
			retry = null;
		}) + complete;
		WWWForm form = new WWWForm();
		form.AddField("ok",1);
		for (int i = 0; i < items.Length; i++)
			form.AddField("items[]", items[i]);
		StartCoroutine(StartGameRequest_(form, stageId, complete, error,true));
		// The closure captures the already combined complete, so each retried call prepends one
		// more retry-clearing handler.
		retry = () => {
			Instance.StartGameRequest(items, stageId, complete, error);
        };	
	}

	/// <summary>
	/// Works like the previous overload, but help_game_friend is added only when friendId is
	/// neither null nor empty. For friendId u42 and items {5}, the fields are ok=1,
	/// help_game_friend=u42 and items[]=5.
	/// </summary>
	public void StartGameRequest(string friendId, int[] items, int stageId, CommonComplete complete, CommonError error)
	{
		complete = (CommonComplete)((_) => {
            retry = null;
		}) + complete;
		WWWForm form = new WWWForm();
		form.AddField("ok", 1);
		if (!string.IsNullOrEmpty(friendId))
			form.AddField("help_game_friend", friendId);
		for (int i = 0; i < items.Length; i++)
			form.AddField("items[]", items[i]);
		StartCoroutine(StartGameRequest_(form, stageId, complete, error, true));
		retry = () => {
			Instance.StartGameRequest(friendId, items, stageId, complete, error);
		};
	}

	IEnumerator StartGameRequest_ (WWWForm form, int stageId, CommonComplete complete, CommonError error, bool useForm)
	{
	
		MenuScene.loading.SetActive (true);
		// The URL carries only the stage id under /v2, with no user id in the path.
		string url = GameManager.Instance.kServerUrl + string.Format ("/v2/stages/{0}/start", stageId);
		WWW www = null;
		// useForm chooses between the caller's form and a one-byte body. When it is false, form is
		// never read and may be null.
		if (useForm) {
			www = new WWW (url, form.data, UserManager.Instance.MakeHeaders ());

		} else {
			byte[] post_data = new byte[1];
			www = new WWW (url, post_data, UserManager.Instance.MakeHeaders ());
		}
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
			// retry is cleared before complete runs. A request that complete starts therefore
			// keeps the retry closure it stores.
			retry = null;
			complete (www);
		} else {
			error ();
		}
	}


	/// <summary>
	/// itemId arrives as the int value of the ItemData.ID that was bought.
	/// </summary>
	public delegate void BuyItemComplete (int itemId, WWW www);

	public void BuyItem (ItemData.ID itemId, BuyItemComplete complete, CommonError error)
	{
		StartCoroutine (BuyItem_ (itemId, complete, error));
		retry = () => {
			BuyItem (itemId,complete, error);
		}; 
	}

	public delegate void FetchConfigComplete (WWW www, int status);

	IEnumerator BuyItem_ (ItemData.ID itemId, BuyItemComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);

		// The enum is cast to its int value for the path, and the same number is passed to
		// complete.
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/items/{1}", UserManager.Instance.uid, (int)itemId);
		// A non-null body makes WWW send a POST; this one carries a single zero byte and no
		// fields.
		byte[] postData = new byte[]{ 0 };
		WWW www = new WWW (url, postData, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete ((int)itemId, www);
			retry = null;
		} else {
			error ();

		}
	}

	public void BuySpecialItem (CommonComplete complete, CommonError error)
	{
		StartCoroutine (BuySpecialItemRequest_ (complete, error));
		retry = () => {
			BuySpecialItem (complete, error);
		};
	}

	IEnumerator BuySpecialItemRequest_ (CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		// Sends a POST with no fields to shops/special. Only the uid identifies what is bought.
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/shops/special", UserManager.Instance.uid);
		byte[] postData = new byte[]{ 0 };
		WWW www = new WWW (url, postData, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}

		// Waits one more frame after the callbacks have already run, so it only delays the end of
		// the coroutine.
		yield return null;
	}


	public delegate void FetchGiftBoxComplete (GambleType gambleType, WWW www);

	public void FetchGiftBox (GambleType gambleType, FetchGiftBoxComplete complete, CommonError error)
	{
		StartCoroutine (FetchGiftBox_ (gambleType, complete, error));
		retry = () => {
			FetchGiftBox (gambleType, complete, error);
		}; 
	}

	IEnumerator FetchGiftBox_ (GambleType gambleType, FetchGiftBoxComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		// GambleType.kGambleCash maps to the cash path segment and every other value maps to
		// point. FetchGiftBox_ reads this URL with a GET, and PostGambel_ posts to it.
		string url = GameManager.Instance.kServerUrl + 
			string.Format ("/users/{0}/gambles/{1}", UserManager.Instance.uid, 
				gambleType == GambleType.kGambleCash ? "cash" : "point");
		WWW www = new WWW (url, null, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete (gambleType, www);
			retry = null;
		} else {
			error ();
		}
	}


	public void PostGamble (GambleType gambleType, CommonComplete complete, CommonError error)
	{
		StartCoroutine (PostGambel_ (gambleType, complete, error));
		retry = () => {
			PostGamble (gambleType, complete, error);
		}; 
	}

	IEnumerator PostGambel_ (GambleType gambleType, CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		string url = GameManager.Instance.kServerUrl + 
			string.Format ("/users/{0}/gambles/{1}", UserManager.Instance.uid, gambleType == GambleType.kGambleCash ? "cash" : "point");

		byte[] post_data = new byte[1];

		WWW www = new WWW (url, post_data, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}
	}

	public void LeaveRequest (CommonComplete complete, CommonError error)
	{
		StartCoroutine (LeaveRequest_ (complete, error));
		retry = () => {
			LeaveRequest (complete, error);
		}; 
	}

	IEnumerator LeaveRequest_ (CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		// Posts a one-byte body to the user's /leave path.
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/leave", UserManager.Instance.uid);
		byte[] post_data = new byte[]{ 0 };
		WWW www = new WWW (url, post_data, UserManager.Instance.MakeHeaders ());
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}
	}

	/// <summary>
	/// error defaults to null. RequestCoupon_ is the only coroutine here that checks both delegates
	/// for null before calling them.
	/// </summary>
	public void RequestCoupon (string value, CommonComplete complete, CommonError error = null)
	{
		StartCoroutine (RequestCoupon_ (value, complete, error));
		retry = () => {
			RequestCoupon (value, complete, error);
		};
	}

	/// <summary>
	/// Uri.EscapeDataString throws on a null value, so value must be set. For example, AB 12/3
	/// becomes AB%2012%2F3 in the path.
	/// </summary>
	IEnumerator RequestCoupon_ (string value, CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		// The coupon value is escaped as one path segment.
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/coupons/{1}", UserManager.Instance.uid, Uri.EscapeDataString (value));
		byte[] post_data = new byte[1];
		WWW www = new WWW (url, post_data, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);
		if (string.IsNullOrEmpty (www.error)) {
			if (complete != null) {
				complete (www);
			}
			retry = null;
		} else {
			if (error != null) {
				error ();
			}
		}
	}

	public void FetchGifts (CommonComplete complete, CommonError error)
	{
		StartCoroutine (FetchGifts_ (complete, error));
		retry = () => {
			FetchGifts (complete, error);
		};
	}

	/// <summary>
	/// FetchGifts_ reads the gift list with a GET. GetAllGifts_ posts a one-byte body to the same
	/// URL.
	/// </summary>
	IEnumerator FetchGifts_ (CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/gifts", UserManager.Instance.uid);
		WWW www = new WWW (url, null, UserManager.Instance.MakeHeaders ());

		yield return www;
		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}
	}

	public void GetAllGifts (CommonComplete complete, CommonError error)
	{
		StartCoroutine (GetAllGifts_ (complete, error));
		retry = () => {
			GetAllGifts (complete, error);
		};
	}

	IEnumerator GetAllGifts_ (CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/gifts", UserManager.Instance.uid);
		byte[] post_data = new byte[1];
		WWW www = new WWW (url, post_data, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}
	}

	/// <summary>
	/// The product id goes in the form body and type becomes the last path segment. For example,
	/// type cash posts productId to /users/{uid}/shops/cash.
	/// </summary>
	public void BuyRequest (int productId, string type, CommonComplete complete, CommonError error)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("productId", productId);
		StartCoroutine (BuyRequest (form, type, complete, error));
		retry = () => {
			BuyRequest (productId, type, complete, error);
		};
	}

	/// <summary>
	/// This coroutine shares the name BuyRequest and is told apart from the public overloads by its
	/// WWWForm parameter.
	/// </summary>
	IEnumerator BuyRequest (WWWForm form, string type, CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);

		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/shops/{1}", UserManager.Instance.uid, type);	
		WWW www = new WWW (url, form.data, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);
		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}
	}
	public void BuyItemRequest(int productId, CommonComplete complete, CommonError error)
    {
            StartCoroutine(BuyItemRequest_(productId, complete, error));
            retry = () => {
                BuyItemRequest(productId, complete, error);
            };
    }

    IEnumerator BuyItemRequest_(int productId, CommonComplete complete, CommonError error)
    {
        MenuScene.loading.SetActive(true);

        // The /v2 path carries only the product id, with no user id, and the body is a single zero
        // byte.
        string url = GameManager.Instance.kServerUrl + string.Format("/v2/shops/items/{0}", productId);
        byte[] post_data = new byte[]{ 0 };
        WWW www = new WWW(url, post_data, UserManager.Instance.MakeHeaders());
        yield return www;
        MenuScene.loading.SetActive(false);
        if (string.IsNullOrEmpty(www.error))
        {
          complete(www);
          retry = null;
        }
        else
        {
            error();
        }
    }

	public void BuyRequest (GooglePurchase purchase, BuyGoogleStoreComplete complete, CommonError error)
	{
		StartCoroutine (BuyRequest_ (purchase, complete, error));
		retry = () => {
			BuyRequest (purchase, complete, error);
		};
	}

	IEnumerator BuyRequest_ (GooglePurchase purchase, BuyGoogleStoreComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);

		// The purchase's originalJson and signature are posted unchanged along with store=google.
		// They go to the same shops/cash path that BuyRequest builds for type cash.
		WWWForm form = new WWWForm ();

		form.AddField ("store", "google");
		form.AddField ("signedData", purchase.originalJson);
		form.AddField ("signature", purchase.signature);
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/shops/cash", UserManager.Instance.uid);	
		WWW www = new WWW (url, form.data, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);
		if (string.IsNullOrEmpty (www.error)) {
			// The purchase object is passed back with the response.
			complete (purchase, www);
			retry = null;
		} else {
			error ();
		}

	}

	public void UpgradeSkillRequest (int charId, int skillid, CommonComplete complete, CommonError error)
	{
		StartCoroutine (UpgradeSkillRequest_ (charId, skillid, complete, error));
		retry = () => {
			UpgradeSkillRequest (charId, skillid, complete, error);
		};
	}

	IEnumerator UpgradeSkillRequest_ (int charId, int skillid, CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		// Both ids go into the path, and the body is only one zero byte.
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/characters/{1}/skills/{2}", UserManager.Instance.uid, charId, skillid);

		byte[] post_data = new byte[1];

		WWW www = new WWW (url, post_data, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);
		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}
	}

	public void ChargeRequest (int charId, CommonComplete complete, CommonError error)
	{
		StartCoroutine (ChargeRequest_ (charId, complete, error));
		retry = () => {
			ChargeRequest (charId, complete, error);
		};
	}

	IEnumerator ChargeRequest_ (int charId, CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		// The character id is the only variable in the path, and the body is one zero byte.
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/characters/{1}/charge", UserManager.Instance.uid, charId);
		byte[] postData = new byte[]{ 0 };
		WWW www = new WWW (url, postData, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}
	}

	public void BuyCharacterRequest (int charId, CommonComplete complete, CommonError error)
	{
		StartCoroutine (BuyCharacterRequest_ (charId, complete, error));
		retry = () => {
			BuyCharacterRequest (charId, complete, error);
		};
	}

	IEnumerator BuyCharacterRequest_ (int charId, CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		// Same shape as ChargeRequest_, with buy as the last path segment.
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/characters/{1}/buy", UserManager.Instance.uid, charId);
		byte[] postData = new byte[]{ 0 };
		WWW www = new WWW (url, postData, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);
		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}
	}

	public void FreeRewardRequest (int reward, CommonComplete complete, CommonError error)
	{
		StartCoroutine (FreeRewardRequest_ (reward, complete, error));
		retry = () => {
			FreeRewardRequest (reward, complete, error);
		};
	}

	IEnumerator FreeRewardRequest_ (int reward, CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);

		WWWForm form = new WWWForm ();
		// reward is sent as a form field, not in the path.
		form.AddField ("reward", reward);
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/adreward", UserManager.Instance.uid);
		WWW www = new WWW (url, form.data, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else
			error ();
	}

	public void UpgradeRequest (int charId, CommonComplete complete, CommonError error)
	{
		StartCoroutine (UpgradeRequest_ (charId, complete, error));
		retry = () => {
			UpgradeRequest (charId, complete, error);
		};
	}

	IEnumerator UpgradeRequest_ (int charId, CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		// Same shape as ChargeRequest_, with upgrade as the last path segment.
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/characters/{1}/upgrade", UserManager.Instance.uid, charId);
		byte[] postData = new byte[]{ 0 };
		WWW www = new WWW (url, postData, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}

	}

	public void EquipRequest (int equip1, int equip2, CommonComplete complete, CommonError error)
	{
		StartCoroutine (EquipRequest_ (equip1, equip2, complete, error));
		retry = () => {
			EquipRequest (equip1, equip2, complete, error);
		};
	}

	IEnumerator EquipRequest_ (int equip1, int equip2, CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		WWWForm form = new WWWForm ();
		// Both values go in the form as equip1 and equip2, in the order the caller passed them.
		form.AddField ("equip1", equip1);
		form.AddField ("equip2", equip2);
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/equip", UserManager.Instance.uid);
		WWW www = new WWW (url, form.data, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);
		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}
	}

	public void UnlockStageRequest (CommonComplete complete, CommonError error)
	{
		StartCoroutine (UnlockStageRequest_ (complete, error));
		retry = () => {
			UnlockStageRequest (complete, error);
		};
	}

	IEnumerator UnlockStageRequest_ (CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);

		// The stage comes from UserManager.stage_lock when this runs, so a retry uses whatever
		// value it holds at that time.
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/stages/{1}/unlock/open", UserManager.Instance.uid, UserManager.Instance.stage_lock);
		byte[] post_data = new byte[]{ 0 };
		WWW www = new WWW (url, post_data, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}

	}

	public void SendUnlockStageSocialRequest (string Id, CommonComplete complete, CommonError error)
	{
		StartCoroutine (SendUnlockStageSocialRequest_ (Id, complete, error));
		retry = () => {
			SendUnlockStageSocialRequest (Id, complete, error);
		};
	}

	IEnumerator SendUnlockStageSocialRequest_ (string Id, CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		WWWForm form = new WWWForm ();
		// Id is sent as the user_id form field, while the stage in the path comes from
		// UserManager.stage_lock.
		form.AddField ("user_id", Id);

		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/stages/{1}/unlock/social", 
			                        UserManager.Instance.uid, UserManager.Instance.stage_lock);
		WWW www = new WWW (url, form.data, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}


	}


	public void SendPointRequest (string friendId, CommonComplete complete, CommonError error)
	{
		StartCoroutine (SendPointRequest_ (friendId, complete, error));
		retry = () => {
			SendPointRequest (friendId, complete, error);
		};
	}

	IEnumerator SendPointRequest_ (string friendId, CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		// friendId is the last path segment under /gift/, singular, whereas GetGift_ uses /gifts/.
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/gift/{1}", UserManager.Instance.uid, friendId);
		byte[] post_data = new byte[]{ 0 };
		WWW www = new WWW (url, post_data, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}
	}

	public void SendInvitationRequest (string friendId, CommonComplete complete, CommonError error)
	{
		StartCoroutine (SendInvitationRequest_ (friendId, complete, error));
		retry = () => {
			SendInvitationRequest (friendId, complete, error);
		};
	}

	IEnumerator SendInvitationRequest_ (string friendId, CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		// Same shape as SendPointRequest_, with /invite/ in the path.
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/invite/{1}", UserManager.Instance.uid, friendId);
		byte[] post_data = new byte[]{ 0 };
		WWW www = new WWW (url, post_data, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);
		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}
	}

	public void GetGift (string giftId, CommonComplete complete, CommonError error)
	{
		StartCoroutine (GetGift_ (giftId, complete, error));
		retry = () => {
			GetGift (giftId, complete, error);
		};
	}

	IEnumerator GetGift_ (string giftId, CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		// Posts to one gift's URL, where the gift id is the last path segment under /gifts/.
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/gifts/{1}", UserManager.Instance.uid, giftId);
		byte[] post_data = new byte[]{ 0 };
		WWW www = new WWW (url, post_data, UserManager.Instance.MakeHeaders ());
		yield return www;

		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}
	}

	public void RequestFreeGift (CommonComplete complete, CommonError error)
	{
		StartCoroutine (RequestFreeGift_ (complete, error));
		retry = () => {
			RequestFreeGift (complete, error);
		};
	}

	IEnumerator RequestFreeGift_ (CommonComplete complete, CommonError error)
	{
		MenuScene.loading.SetActive (true);
		// Posts a one-byte body to /freegift, and the reply reaches the caller only through
		// complete.
		string url = GameManager.Instance.kServerUrl + string.Format ("/users/{0}/freegift", UserManager.Instance.uid);
		byte[] post_data = new byte[]{ 0 };
		WWW www = new WWW (url, post_data, UserManager.Instance.MakeHeaders ());
		yield return www;
		MenuScene.loading.SetActive (false);

		if (string.IsNullOrEmpty (www.error)) {
			complete (www);
			retry = null;
		} else {
			error ();
		}
	}
}
