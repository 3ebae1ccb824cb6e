/*
 * Sells gold for diamonds. SetupShop binds each shop_gold entry to a pooled grid slot. A slot
 * click calls Purchase, which checks the diamond balance and asks for confirmation.
 * ConfirmPurchase then sends the buy request for the entry kept in selected_, and the completion
 * callback applies the server's user data and reports the spend and the gain to analytics.
 */
using UnityEngine;

public class GoldPopup : BasePopup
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

		// Slot i always binds shop entry i. The grid needs at least as many children as entries,
		// and the second loop hides any extra children.
		int count = 0;
		for (int i = 0; i < Singleton<GameManager>.Instance.shop_gold.Count; ++i)
		{
			GameObject slot = parent.GetChild(count).gameObject;
			slot.SetActive(true);
			count++;

			slot.transform.GetComponent<CashShopSlot>().Init(i, CashShopSlot.ShoppingType.ShoppingGold, Singleton<GameManager>.Instance.shop_gold[i]);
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
	public void TabHeart()
	{
		if (!IsTouchable())
			return;

		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);

		menuScene_.Popup(MenuScene.PopupIndex.kPopupHeart, false);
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

	// [Slot] OnClick from CashShopSlot
	public void Purchase(int index)
	{
		if (!IsTouchable())
			return;

		// The price is truncated to int before it is compared with the diamond balance.
		int price = (int)Singleton<GameManager>.Instance.shop_gold[index].price;

		if (Singleton<UserManager>.Instance.diamond < price)
		{
			menuScene_.MessageBox(StringData.ID.kStringNotEnoughDiamond);

			// Too few diamonds opens the diamond shop and closes this one.
			menuScene_.Popup(MenuScene.PopupIndex.kPopupDiamond, false);
			gameObject.SetActive(false);
			return;
		}

		// Stored because the confirm callback receives only a GameObject, not the index.
		selected_ = index;

		menuScene_.ConfirmBox(StringData.ID.kStringBuyItemByDiamond, ConfirmPurchase);
	}

	// [ConfirmBox] OnClick
	public void ConfirmPurchase(GameObject go)
	{
		menuScene_.ButtonCloseConfirmBox();

		Singleton<ServerManager>.Instance.BuyRequest(
			Singleton<GameManager>.Instance.shop_gold[selected_].productId, "gold",
			OnBuyRequestComplete, OnBuyRequestError);
	}

	void OnBuyRequestComplete(WWW www)
	{
		SimpleJSON.JSONNode n = SimpleJSON.JSONNode.Parse(www.text);

		Singleton<UserManager>.Instance.ParsingUserData(n);

		int price = (int)Singleton<GameManager>.Instance.shop_gold[selected_].price;
		// Analytics reports base plus bonus plus event bonus; for example 1000 + 100 + 50 reports
		// 1150 gold earned.
		int quantity =
			Singleton<GameManager>.Instance.shop_gold[selected_].quantity +
			Singleton<GameManager>.Instance.shop_gold[selected_].bonus +
			Singleton<GameManager>.Instance.shop_gold[selected_].event_bonus;

		Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Cash", "Spend", "Gold" + price.ToString(), -price);
		Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Gold", "Earn", "Cash", quantity);
	}

	void OnBuyRequestError()
	{
		menuScene_.RetryConfirmBox();
	}

	#endregion
}
