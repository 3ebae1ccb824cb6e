/*
 * Lists the player's gifts and claims them. Init fetches the list, and OnFetchGiftsComplete
 * rebuilds one slot per entry, counting non-coupon gifts into the user's gift_count.
 * ButtonGetAllGifts claims everything, then removes every slot except coupons. Input is blocked
 * while the coupon popup is open, and leaving through a tab copies gift_count into GameManager's
 * last_gift_count.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GiftboxPopup : BasePopup
{
	//////////////////////////////////////////////////////////////////////////

	public GameObject GiftSlotPrefab;

	GameObject ttbk_coupon_popup_;

	GameObject gifts_container_;

	void Awake()
	{
		base.Awake();

		// Gift slots are created under this grid.
		gifts_container_ = panel_.transform.FindChild("ScrollView").transform.FindChild("Grid").gameObject;
	}

	protected override void Init()
	{
		base.Init();

		ttbk_coupon_popup_ = menuScene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupTteokbokkiCoupon);

		// Gifts
		Singleton<ServerManager>.Instance.FetchGifts(OnFetchGiftsComplete, OnFetchGiftsError);
	}

	#region [ Custom Functions ]

	public override bool IsTouchable()
	{
		if (!base.IsTouchable())
			return false;

		if (ttbk_coupon_popup_.activeSelf)
			return false;

		return true;
	}

	// [Button] OnClick
	public void TabOption()
	{
		if (!IsTouchable())
			return;

		ButtonTab(MenuScene.PopupIndex.kPopupOption);
	}

	// [Button] OnClick
	public void TabSupport()
	{
		if (!IsTouchable())
			return;

		ButtonTab(MenuScene.PopupIndex.kPopupSupport);
	}

	// [Button] OnClick
	public void TabFriends()
	{
		if (!IsTouchable())
			return;

		ButtonTab(MenuScene.PopupIndex.kPopupFriends);
	}

	void ButtonTab(MenuScene.PopupIndex popup_id)
	{
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);

		menuScene_.Popup(popup_id, false);

		gameObject.SetActive(false);
		// Records how many gifts existed when the box was last left.
		Singleton<GameManager>.Instance.last_gift_count = Singleton<UserManager>.Instance.gift_count;
	}

	// [Button] OnClick
	public void ButtonGetAllGifts()
	{
		if (!IsTouchable())
			return;

		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);

		// No request is sent when gift_count is zero, even if coupon slots remain, because coupons
		// are not counted.
		if (Singleton<UserManager>.Instance.gift_count > 0)
		{
			Singleton<ServerManager>.Instance.GetAllGifts(OnGetAllGiftsComplete, OnGetAllGiftsError);
		}
	}

	void ClearGifts()
	{
		// Destroy only takes effect at the end of the frame, so the old slots remain children
		// while the new ones are added in the same callback.
		for (int i = gifts_container_.transform.childCount - 1; i >= 0; --i)
		{
			GameObject child = gifts_container_.transform.GetChild(i).gameObject;
			UnityEngine.Object.Destroy(child);
		}

		// Reset here so OnFetchGiftsComplete can count again from zero.
		Singleton<UserManager>.Instance.gift_count = 0;
	}

	#endregion

	#region [ Callback Functions ]

	// cb
	void OnFetchGiftsComplete(WWW www)
	{
		ClearGifts();

		SimpleJSON.JSONNode root = SimpleJSON.JSONNode.Parse(www.text);

		for (int i = 0; i < root.Count; ++i)
		{
			Gift giftData = new Gift();
			// Entries without an _id are skipped.
			if (!giftData.Parse(root[i]))
				continue;

			// Coupons are listed but are not counted.
			if (!giftData.is_coupon)
				Singleton<UserManager>.Instance.gift_count++;

			GameObject gift = NGUITools.AddChild(gifts_container_, GiftSlotPrefab);
			// Rows step 80 units down by response index i: the first gift sits at 0, the third at
			// −160.
			gift.transform.localPosition = Vector3.down * i * 80.0f;
			gift.GetComponent<GiftSlot>().Init(giftData);
		}

		// Returns the scroll view to its start after the rebuild.
		panel_.transform.FindChild("ScrollView").GetComponent<UIScrollView>().ResetPosition();
	}

	void OnFetchGiftsError()
	{
		menuScene_.RetryConfirmBox();
	}

	void OnGetAllGiftsComplete(WWW www)
	{
		SimpleJSON.JSONNode root = SimpleJSON.JSONNode.Parse(www.text);

		Singleton<UserManager>.Instance.ParsingUserData(root);

		// DestroyImmediate removes a child at once, which is why the loop walks from the end:
		// indices not yet visited stay valid. It also means the Reposition below lays out only the
		// surviving coupon slots.
		for (int i = gifts_container_.transform.childCount - 1; i >= 0; --i)
		{
			GameObject child = gifts_container_.transform.GetChild(i).gameObject;
			if (!child.transform.GetComponent<GiftSlot>().IsCoupon())
				UnityEngine.Object.DestroyImmediate(child);
		}

		// All non-coupon gifts are now claimed, so the count drops to zero.
		Singleton<UserManager>.Instance.gift_count = 0;

		gifts_container_.GetComponent<UIGrid>().Reposition();
	}

	void OnGetAllGiftsError()
	{
		menuScene_.RetryConfirmBox();
	}

	/// <summary>
	/// Performs the same claim from a coroutine by posting straight to the gifts URL, with the
	/// loading overlay shown. The one-byte body makes WWW send a POST, and removed slots use the
	/// deferred Destroy.
	/// </summary>
	IEnumerator GetAllGifts_()
	{
		MenuScene.loading.SetActive(true);
		string url = Singleton<GameManager>.Instance.kServerUrl + string.Format("/users/{0}/gifts", Singleton<UserManager>.Instance.uid);
		byte[] post_data = new byte[1];
		WWW www = new WWW(url, post_data, Singleton<UserManager>.Instance.MakeHeaders());
		yield return www;
		MenuScene.loading.SetActive(false);

		if (string.IsNullOrEmpty(www.error))
		{
			SimpleJSON.JSONNode root = SimpleJSON.JSONNode.Parse(www.text);

			Singleton<UserManager>.Instance.ParsingUserData(root);

			for (int i = gifts_container_.transform.childCount - 1; i >= 0; --i)
			{
				GameObject child = gifts_container_.transform.GetChild(i).gameObject;
				if (!child.transform.GetComponent<GiftSlot>().IsCoupon())
					UnityEngine.Object.Destroy(child);
			}

			Singleton<UserManager>.Instance.gift_count = 0;

			gifts_container_.GetComponent<UIGrid>().Reposition();
		}
		else
		{
			menuScene_.MessageBox(StringData.ID.kStringErrorNetwork);
		}
	}

	#endregion
}
