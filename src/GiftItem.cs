/*
 * Describes one reward as a type string, a value and a quantity, filled from a JSON node or by
 * Init. Parse returns false and leaves the fields unchanged when any of the three keys is missing.
 * ToLabelString, GetSpriteIconName and GetValueText turn the reward into display text and an icon
 * name. For "item" rewards, value is the item index and quantity is the count; for other types,
 * value is the amount.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class GiftItem {
	public string type;
	public int value;
	public int quantity;

	static Dictionary<string, int> lk;

	public GiftItem() {
		Clear();
	}

	public GiftItem(JSONNode node) {
		Parse(node);
	}

	public void Clear() {
		// The literal string "null" marks an empty gift, and ToLabelString returns an empty string
		// for it.
		type = "null";
		value = 0;
		quantity = 0;
	}

	public bool Parse(JSONNode node) {
		if (node ["type"] == null || node ["value"] == null || node["quantity"] == null) {
			return false;
		} 
		type = node["type"].Value;
		value = node["value"].AsInt;
		quantity = node ["quantity"].AsInt;
		return true;
	}
	public void Init(string t, int v, int q) {
		type = t;
		value = v;
		quantity = q;
	}
	public string ToLabelString() {
		string str = string.Empty;
		if (type == "null") {

		} else if (type == "gold") {
			str = CTF.ToCommaString (value) + " Gold";
		} else if (type == "point") {
			str = CTF.ToCommaString(value) + " S-Pts";
		} else if (type == "magic_capsule") {
			str = "S-Recipe x" + CTF.ToCommaString(value);
		} else if (type == "cash") {
			str = "Diamond x"+CTF.ToCommaString(value);
		} else if (type == "chocolate") {
			str = "Choco x"+CTF.ToCommaString(value);
		} else if (type == "heart") {
			str = "Meat x" + CTF.ToCommaString(value);
		} else if (type == "exp") {
			str = CTF.ToCommaString(value) + " EXP";
		} else if (type == "cash_gamble_ticket") {
			str = string.Format("A-Board x{0}", CTF.ToCommaString(value));
		} else if (type == "point_gamble_ticket") {
			str = string.Format("N-Board x{0}", CTF.ToCommaString(value));
		} else if (type == "coupon") {
			str = "Coupon";
        } else if (type == "item") {
			// value indexes ItemData.data and quantity is the count appended after the name, for
			// example "namex3".
			str = ItemData.data[value].name + "x" + CTF.ToCommaString(quantity);
        } else if (type == "decoration") {
            str = DecorationData.data[value].name;
        } else {
			// An unrecognised type still produces text, showing the raw value and quantity.
			str = string.Format("unknown {0} {1}", value, quantity);
		}

		return str;
	}
	public string GetSpriteIconName() {
		if ("item" == type)
			return string.Format ("item{0:00}", value);
		return type;
	}

	public string GetValueText() {
		if ("item" == type) {
			if (quantity > 1) return "x"+CTF.ToCommaString(quantity);
		} else {
			// Amounts of 1 or less show no count text.
			if (value > 1) return "x"+CTF.ToCommaString(value);
		}
		return string.Empty;
	}
}
