/*
 * Builds a shop product from JSON, given either as a parsed node or as a raw string. It reads the
 * price, currency code, optional sprite name, a GiftItem reward list and a limited flag.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class ShopItem {
	public int productId;           // 상품 코드
	public string spriteName;       // 스프라이트 이름
	public int price;               // 가격
	public int currency;            // 통화
	public List<GiftItem> items = new List<GiftItem>(); // 구입한 상품 목록
	public bool limited; //판매 기간을 명시하지 않는 한정 상품 여부
    

	public ShopItem(JSONNode node) {
		Parse(node);
	}

	public ShopItem(string str) {
		var node = JSON.Parse(str);
		Parse(node);
	}

	public bool Parse(JSONNode node) {
		productId = node["productId"].AsInt;
		price = node["price"].AsInt;
		currency = node["currency"].AsInt;
		if (node ["spriteId"] != null) {
			// A spriteId of 7 gives the sprite name "product7".
			spriteName = "product" + node ["spriteId"].Value;
		}
		
		if (node ["items"] != null) {
			// The list is cleared only when the node has an items key; a node without it keeps any
			// earlier list.
			items.Clear();
			for(int i = 0; i < node["items"].Count; ++i) {
				items.Add(new GiftItem(node["items"][i]));
			}
		}

		// limited is true only when the key is present and its value reads as true.
		if (node["limited"] != null && node["limited"].AsBool) {
			limited = true;
		} else {
			limited = false;
		}

		return true;
	}
}
