/*
 * Sells item bundles priced in several currencies. SetupShop binds shopItems entries to pooled
 * grid slots. PurchaseItem asks UserManager which currency is short, then redirects, warns or asks
 * for confirmation. ConfirmPurchase sends the buy request for selected_, and after success the
 * user data is reloaded and a bundle containing a decoration has its slot rebuilt.
 */
using UnityEngine;

public class HeartPopup : BasePopup
{
	//////////////////////////////////////////////////////////////////////////

	int selected_;

	protected override void Init()
	{
		base.Init();

		selected_ = 0;

		SetupShop();
	}

	private void SetupShop()
	{
		Transform parent = panel_.transform.FindChild("ScrollView").FindChild("Grid");

		// Entry i is bound to grid child i, and OnBuyRequestComplete relies on this mapping when
		// it re-inits child selected_. The grid needs at least as many children as entries.
		int count = 0;
		for (int i = 0; i < Singleton<GameManager>.Instance.shopItems.Count; ++i)
		{
			GameObject slot = parent.GetChild(count).gameObject;
			slot.SetActive(true);
			count++;

			slot.transform.GetComponent<ShopSlot>().Init(i, Singleton<GameManager>.Instance.shopItems[i]);
		}

		for (; count < parent.childCount; ++count)
		{
			parent.GetChild(count).gameObject.SetActive(false);
		}
	}

	#region [ Callback Functions ]

	// [Button] OnClick
	public void TabDiamond()
	{
		if (!IsTouchable())
			return;

		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);

		menuScene_.Popup(MenuScene.PopupIndex.kPopupDiamond, false);
		gameObject.SetActive(false);
	}

	// [Button] OnClick
	public void TabGold()
	{
		if (!IsTouchable())
			return;

		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);

		menuScene_.Popup(MenuScene.PopupIndex.kPopupGold, false);
		gameObject.SetActive(false);
	}

	// [Button] OnClick
	public void TabCharacters()
	{
		if (!IsTouchable())
			return;

		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);

		menuScene_.Popup(MenuScene.PopupIndex.kPopupCharacters, false);
		gameObject.SetActive(false);
	}

	// [Slot] OnClick from ShopSlot
	public void PurchaseItem(int index)
	{
		if (!IsTouchable())
			return;

		ShopItem item = Singleton<GameManager>.Instance.shopItems[index];

		// The result names the currency that is short. Any value other than the four handled below
		// leads to the confirm box.
		int currency = Singleton<UserManager>.Instance.CheckCurrency(item.currency, item.price);
		// Too little cash or gold also opens that currency's shop and closes this one; too few
		// points or capsules only shows the message.
		if (currency == Currency.kCash)
		{
			menuScene_.PurchaseNotEnoughCurrency(currency);

			menuScene_.Popup(MenuScene.PopupIndex.kPopupDiamond, false);
			gameObject.SetActive(false);
		}
		else if (currency == Currency.kGold)
		{
			menuScene_.PurchaseNotEnoughCurrency(currency);

			menuScene_.Popup(MenuScene.PopupIndex.kPopupGold, false);
			gameObject.SetActive(false);
		}
		else if (currency == Currency.kPoint)
		{
			menuScene_.PurchaseNotEnoughCurrency(currency);
		}
		else if (currency == Currency.kMagicCapsule)
		{
			menuScene_.PurchaseNotEnoughCurrency(currency);
		}
		else
		{
			// Kept for ConfirmPurchase, whose callback receives only a GameObject.
			selected_ = index;

			menuScene_.PurchaseConfirm(item.currency, ConfirmPurchase);
		}
	}

	// [ConfirmBox] OnClick
	public void ConfirmPurchase(GameObject go)
	{
		menuScene_.ButtonCloseConfirmBox();

		Singleton<ServerManager>.Instance.BuyItemRequest(
			Singleton<GameManager>.Instance.shopItems[selected_].productId,
			OnBuyRequestComplete, OnBuyRequestError);
	}

	void OnBuyRequestComplete(WWW www)
	{
		SimpleJSON.JSONNode n = SimpleJSON.JSONNode.Parse(www.text);

		Singleton<UserManager>.Instance.ParsingUserData(n);

		ShopItem item = Singleton<GameManager>.Instance.shopItems[selected_];
		// The spend is logged under Cash with the negated price.
		Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Cash", "Spend", "Shopping Item " + item.productId.ToString(), -item.price);

		for (int i = 0; i < item.items.Count; ++i)
		{
			// Re-runs ShopSlot.Init on the bought slot after the user data update. One decoration
			// is enough, so the loop stops at the first match.
			if (item.items[i].type == "decoration")
			{
				Transform parent = panel_.transform.FindChild("ScrollView").FindChild("Grid");
				parent.GetChild(selected_).GetComponent<ShopSlot>().Init(selected_, item);

				break;
			}
		}
	}

	void OnBuyRequestError()
	{
		menuScene_.RetryConfirmBox();
	}

	#endregion
}
