/*
 * Fills one row of the diamond or gold shop from a CashShopItem and, on click, passes the row
 * index to the enclosing DiamondPopup or GoldPopup, which makes the purchase. Init must run before
 * any click, because it stores the shopping type and index that OnClick uses.
 */
using UnityEngine;

public class CashShopSlot : MonoBehaviour
{
	public enum ShoppingType
	{
		ShoppingCash,
		ShoppingGold
	}

	private CashShopSlot.ShoppingType shoppingType_;
	private int index_;

	public UISprite icon;
	public UISprite limited;
	public GameObject eventBonus;
	public UILabel labelQuantity;
	public UILabel labelTotal;
	public UISprite currency;
	public UILabel labelPrice;

	public void Init(int index, CashShopSlot.ShoppingType shoppingType, CashShopItem shop_item)
	{
		this.shoppingType_ = shoppingType;
		this.index_ = index;
		// The total counts all three sources; for example, quantity 100, bonus 20 and event bonus
		// 10 give 130.
		int total = shop_item.quantity + shop_item.bonus + shop_item.event_bonus;
		this.icon.spriteName = "product" + shop_item.productId;
		this.icon.MakePixelPerfect ();
		// The limited badge and the event-bonus tag appear only when the item sets them.
		this.limited.gameObject.SetActive (shop_item.limited);
		if (shop_item.event_bonus > 0) {
			this.eventBonus.SetActive (true);
			this.eventBonus.transform.FindChild ("Label").GetComponent<UILabel> ().text = "+" + CTF.ToCommaString (shop_item.event_bonus);
		} else {
			this.eventBonus.SetActive (false);
		}
		if (this.shoppingType_ == CashShopSlot.ShoppingType.ShoppingCash) {
			if (shop_item.bonus > 0) {
				this.labelQuantity.text = string.Format ("{0} Diamonds\nand bonus {1}", CTF.ToCommaString (shop_item.quantity), CTF.ToCommaString (shop_item.bonus));
			} else {
				this.labelQuantity.text = string.Format ("{0} Diamonds", CTF.ToCommaString (shop_item.quantity));
			}
		} else if (this.shoppingType_ == CashShopSlot.ShoppingType.ShoppingGold) {
			if (shop_item.bonus > 0) {
				this.labelQuantity.text = string.Format ("{0} Gold\nand bonus {1}", CTF.ToCommaString (shop_item.quantity), CTF.ToCommaString (shop_item.bonus));
			} else {
				this.labelQuantity.text = string.Format ("{0} Gold", CTF.ToCommaString (shop_item.quantity));
			}
		}
		// Hidden when the total is zero or less.
		this.labelTotal.gameObject.SetActive (total > 0);
		if (this.shoppingType_ == CashShopSlot.ShoppingType.ShoppingCash) {
			this.labelTotal.text = CTF.ToCommaString (total) + string.Empty;
		} else if (this.shoppingType_ == CashShopSlot.ShoppingType.ShoppingGold) {
			this.labelTotal.text = CTF.ToCommaString (total) + "Gold";
		} else {
			this.labelTotal.gameObject.SetActive (false);
		}
		if (this.shoppingType_ == CashShopSlot.ShoppingType.ShoppingCash) {
			// The item's currency string is also used as the sprite name.
			this.currency.spriteName = shop_item.currency;
			if (shop_item.currency == "USD") {
				// The price is truncated and ".99" appended, so 4.99 prints "4.99". Other
				// currencies print the float unchanged.
				this.labelPrice.text = CTF.ToCommaStringDec ((int)shop_item.price) + ".99";
			} else {
				this.labelPrice.text = shop_item.price.ToString ();
			}
		} else {
			// Gold packs show the cash sprite, with the price as an "x" count instead of a money
			// amount.
			this.currency.spriteName = "currency_cash";
			this.labelPrice.text = "x" + CTF.ToCommaString ((int)shop_item.price);
		}
		this.currency.MakePixelPerfect ();
	}

	private void OnClick()
	{
		Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kSoundButton, false);
		if (this.shoppingType_ == CashShopSlot.ShoppingType.ShoppingCash) {
			// FindInParents searches up the hierarchy, so the slot must sit under the matching
			// popup.
			NGUITools.FindInParents<DiamondPopup> (base.gameObject).Purchase (this.index_);
		} else if (this.shoppingType_ == CashShopSlot.ShoppingType.ShoppingGold) {
			NGUITools.FindInParents<GoldPopup> (base.gameObject).Purchase (this.index_);
		}
	}
}
