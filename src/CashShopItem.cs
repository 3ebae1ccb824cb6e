/*
 * A shop product built from a SimpleJSON node or a JSON string. Parse fills the fields, supplying
 * defaults for some missing keys and leaving others at their earlier values.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public class CashShopItem
{
	public int productId;
	public List<GiftItem> items = new List<GiftItem>();
	public float price;
	public string currency = "USD";
	public int currency2;
	public int quantity;
	public int bonus;
	public int event_bonus;
	public bool limited;
	public string sku;

	public CashShopItem(JSONNode node)
	{
		this.Parse(node);
	}

	public CashShopItem(string str)
	{
		JSONNode node = JSON.Parse(str);
		this.Parse(node);
	}

	public bool Parse(JSONNode node)
	{
		this.productId = node["productId"].AsInt;
		this.price = node["price"].AsFloat;
		if (node["currency"] != null)
		{
			// The same "currency" key is read twice: as an int here and as a string into currency
			// further down. When the key is absent, currency2 falls back to Currency.kCash and
			// currency keeps "USD".
			this.currency2 = node["currency"].AsInt;
		}
		else
		{
			this.currency2 = Currency.kCash;
		}
		if (node["quantity"] != null)
		{
			this.quantity = node["quantity"].AsInt;
		}
		else
		{
			this.quantity = 1;
		}
		if (node["bonus"] != null)
		{
			this.bonus = node["bonus"].AsInt;
		}
		else
		{
			this.bonus = 0;
		}
		// When event_bonus or items are absent, they keep whatever they held before, so parsing
		// again does not reset them.
		if (node["event_bonus"] != null)
		{
			this.event_bonus = node["event_bonus"].AsInt;
		}
		if (node["items"] != null)
		{
			this.items.Clear();
			for (int i = 0; i < node["items"].Count; i++)
			{
				this.items.Add(new GiftItem(node["items"][i]));
			}
		}
		if (node["limited"] != null && node["limited"].AsBool)
		{
			this.limited = true;
		}
		else
		{
			this.limited = false;
		}
		if (node["sku"] != null)
		{
			this.sku = node["sku"].Value;
		}
		if (node["currency"] != null)
		{
			this.currency = node["currency"].Value;
		}
		// Always returns true; no key is checked for validity.
		return true;
	}
}
