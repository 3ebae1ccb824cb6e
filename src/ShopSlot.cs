/*
 * Shows one item row of a shop under a HeartPopup. Init lists the labels of the gift items, picks
 * the currency sprite and marks the row as owned if any decoration in it is already owned.
 * Clicking an owned row shows a message; otherwise the click passes the index to
 * HeartPopup.PurchaseItem.
 */
using UnityEngine;

public class ShopSlot : MonoBehaviour
{
	private int index_;
	private bool ownItem;

	public UISprite icon;
	public UISprite limited;
	public UILabel labelText;
	public UISprite currency;
	public UILabel labelPrice;
	public GameObject ownButton;

	private MenuScene menuScene;

	private void Start()
	{
		this.menuScene = GameObject.FindGameObjectWithTag("GameController").GetComponent<MenuScene>();
	}

	public void Init(int index, ShopItem shop_item)
	{
		this.index_ = index;
		this.ownItem = false;
		this.ownButton.SetActive(false);
		this.icon.spriteName = shop_item.spriteName;
		this.icon.MakePixelPerfect();
		this.limited.gameObject.SetActive(shop_item.limited);
		this.labelText.text = string.Empty;
		for (int i = 0; i < shop_item.items.Count; i++)
		{
			GiftItem giftItem = shop_item.items[i];
			// Every entry is prefixed with a newline, so the text starts with an empty line.
			this.labelText.text = this.labelText.text + "\n" + giftItem.ToLabelString();
			// decorations is indexed by the gift's value, and one owned decoration marks the whole
			// row as owned.
			if (giftItem.type == "decoration" && Singleton<UserManager>.Instance.decorations[giftItem.value])
			{
				this.ownItem = true;
				this.ownButton.SetActive(true);
			}
		}
		if (shop_item.currency == Currency.kCash)
		{
			this.currency.spriteName = "currency_cash";
		}
		else if (shop_item.currency == Currency.kGold)
		{
			this.currency.spriteName = "currency_gold";
		}
		else if (shop_item.currency == Currency.kPoint)
		{
			this.currency.spriteName = "currency_point";
		}
		else if (shop_item.currency == Currency.kMagicCapsule)
		{
			this.currency.spriteName = "currency_magic_capsule";
		}
		// A currency id other than these four keeps the previous sprite name.
		this.currency.MakePixelPerfect();
		this.labelPrice.text = "x" + CTF.ToCommaString(shop_item.price);
	}

	private void OnClick()
	{
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		if (this.ownItem)
		{
			this.menuScene.MessageBox(StringData.ID.kStringOwnItem);
			return;
		}
		NGUITools.FindInParents<HeartPopup>(base.gameObject).PurchaseItem(this.index_);
	}
}
