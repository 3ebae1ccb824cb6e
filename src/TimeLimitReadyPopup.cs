/*
 * Lets the player pick items before a time-limit game and then starts it. Init restores each slot
 * from the saved favorite flags and unmarks favorites the player can no longer afford. It also
 * keeps ui_gold and ui_cash as the negative pending cost of marked items that are not owned. Each
 * slot's Mark object records whether it is selected: ButtonItem toggles it, and CalculateUIGold
 * and OnUseHeartComplete both read it. ButtonStart checks the character and hearts, spends a heart
 * and sends the marked item ids with the stage; a successful reply sets up GameManager and starts
 * the game.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class TimeLimitReadyPopup : BasePopup {
	
	private GameObject item_container_;
	private UILabel item_description_;
	
	/// <summary>
	/// Maps item ids to their slot objects. The ids are fixed in Awake, and the slot names Item0 to
	/// Item7 do not match the ids.
	/// </summary>
	private Dictionary<int, GameObject> itemList_ = new Dictionary<int, GameObject>();
	
	void Awake() {
		base.Awake();
		item_container_ = panel_.transform.FindChild("Item").gameObject;
		item_description_ = panel_.transform.FindChild("ItemDescription").GetComponent<UILabel>();
		itemList_.Add(0, item_container_.transform.FindChild("Item0").gameObject);
		itemList_.Add(6, item_container_.transform.FindChild("Item1").gameObject);
		itemList_.Add(1, item_container_.transform.FindChild("Item2").gameObject);
		itemList_.Add(4, item_container_.transform.FindChild("Item3").gameObject);
		itemList_.Add(5, item_container_.transform.FindChild("Item4").gameObject);
		itemList_.Add(8, item_container_.transform.FindChild("Item5").gameObject);
		itemList_.Add(15, item_container_.transform.FindChild("Item6").gameObject);
		itemList_.Add(7, item_container_.transform.FindChild("Item7").gameObject);
	}
	
	protected override void Init() {
		base.Init();
		item_description_.text = string.Empty;
		panel_.transform.FindChild("Start").transform.FindChild("Costs").GetComponent<UILabel>().text = "-1";
		
		// Pending costs restart from zero and go lower below for each favorite that still has to
		// be bought.
		UserManager.Instance.ui_gold = 0;
		UserManager.Instance.ui_cash = 0;
		
		foreach (KeyValuePair<int, GameObject> kv in itemList_) {
			int item_id = kv.Key;
			stItemData data = ItemData.data[item_id];
			bool favorite = UserManager.Instance.IsFavoriteItem(item_id);
			// The kItem10 slot is greyed out and its collider disabled when no sub character is
			// equipped or its status is 0, so it cannot be clicked.
			if (item_id == (int)ItemData.ID.kItem10) {
				CharInfo sub = UserManager.Instance.GetEquipCharacter(2);
				if (sub == null || sub.status == 0) {
					favorite = false;
					kv.Value.transform.GetComponent<UISprite>().spriteName = "item10_disabled";
					kv.Value.transform.GetComponent<BoxCollider>().enabled = false;
				}
				else {
					kv.Value.transform.GetComponent<UISprite>().spriteName = "item10";
					kv.Value.transform.GetComponent<BoxCollider>().enabled = true;
				}
			}
			if (favorite) {
				// Owned items cost nothing. An unowned favorite stays marked only if CheckCurrency
				// returns 0 for its price; otherwise its saved favorite is cleared. For example, a
				// gold favorite priced 300 with none owned leaves ui_gold at -300.
				if (UserManager.Instance.items[item_id] <= 0) {
					if (UserManager.Instance.CheckCurrency(data.currency, data.price) != 0) {
						favorite = false;
						UserManager.Instance.SetFavoriteItem(item_id, false);
					}
					else {
						if (data.currency == Currency.kCash) {
							UserManager.Instance.ui_cash -= data.price;
						}
						else if (data.currency == Currency.kGold) {
							UserManager.Instance.ui_gold -= data.price;
						}
					}
				}
			}
			
			// Only the Mystery slot always shows its count, even when none are owned.
			if( item_id == (int)ItemData.ID.Mystery)
			{
				SetItem(kv.Value, item_id, favorite , true);
			}
			else
			{
				SetItem(kv.Value, item_id, favorite , false);
			}
		}
		// Resets the friend helper fields so a time-limit game starts without a borrowed friend
		// character.
		GameManager.Instance.is_friend_human = true;
		GameManager.Instance.friend_id = null;
		GameManager.Instance.friend_char_info = null;
	}
	
	private void SetItem(GameObject go, int item_id, bool mark , bool countActive) {
		stItemData data = ItemData.data[item_id];
		UISprite price = go.transform.FindChild("Price").GetComponent<UISprite>();
		GameObject mark_object = go.transform.FindChild("Mark").gameObject;
		GameObject count_object = go.transform.FindChild("Count").gameObject;
		if (data.currency == Currency.kCash) {
			// Price sprites are named by currency and amount; for example, a gold price of 500
			// selects "gold_500".
			price.spriteName = "cash_" + data.price;
		}
		else if (data.currency == Currency.kGold) {
			price.spriteName = "gold_" + data.price;
		}
		mark_object.SetActive(mark);
		if (UserManager.Instance.items[item_id] > 0 || countActive == true) {
			count_object.SetActive(true);
			int count = UserManager.Instance.items[item_id];
			// A marked item that is not auto-equipped shows the count left after this game uses
			// one. Owning 3 and marked shows 2.
			if (data.auto_equip == false && mark) {
				count--;
			}
			GameManager.SetLabel(count_object.transform.FindChild("Label"), count);
		}
		else {
			count_object.SetActive(false);
		}
	}
	
	public void ButtonItem(GameObject go) {
		if (!IsTouchable()) {
			return;
		}
		SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		// Stays -1 when the clicked object is not one of the slots, and such clicks are ignored.
		int item_id = -1;
		foreach (KeyValuePair<int, GameObject> kv in itemList_) {
			if (kv.Value.Equals(go)) {
				item_id = kv.Key;
				break;
			}
		}
		if (item_id == -1) {
			return;
		}
		
		stItemData data = ItemData.data[item_id];
		item_description_.text = string.Format("[{0}] {1}", data.name, data.description);
		
		// The SecurityAlarm slot is never toggled. Clicking it offers a purchase, or a
		// not-enough-currency message when CheckCurrency is nonzero.
		if (item_id == (int)ItemData.ID.SecurityAlarm) {
			if (UserManager.Instance.CheckCurrency(data.currency, data.price) == 0) {
				menuScene_.PurchaseConfirm(data.currency, ConfirmBuyItem7);
			}
			else {
				menuScene_.PurchaseNotEnoughCurrency(data.currency);
			}
			return;
		}

		bool favorite = go.transform.FindChild("Mark").gameObject.activeSelf;
		// Unmarking is always allowed. Marking needs an owned copy or enough currency, and a price
		// of 0 with none owned leaves the slot unmarked.
		if (favorite == true) {
			favorite = false;
		}
		else {
			if (UserManager.Instance.items[item_id] > 0) {
				favorite = true;
			}
			else if (data.price == 0) {
			}
			else {
				if (UserManager.Instance.CheckCurrency(data.currency, data.price) != 0) {
					menuScene_.PurchaseNotEnoughCurrency(data.currency);
				}
				else {
					favorite = true;
				}
			}
		}
		// Saves the new choice before the slot and the pending costs are redrawn.
		UserManager.Instance.SetFavoriteItem(item_id, favorite);
		if (item_id == (int)ItemData.ID.Mystery) {
			SetItem(go, item_id, favorite, true);
		}
		else {
			SetItem(go, item_id, favorite, false);
		}
		
		CalculateUIGold();
	}
	
	private void ConfirmBuyItem7(GameObject go) {
		ServerManager.Instance.BuyItem(ItemData.ID.SecurityAlarm,  OnBuyItemComplete, OnBuyItemError);
		// Closes the confirm box right after sending the request; the result comes back through
		// the two callbacks.
		menuScene_.ButtonCloseConfirmBox();
	}
	
	private void OnBuyItemComplete(int itemId, WWW www) {
		UserManager.Instance.ParsingUserData(JSONNode.Parse(www.text));
		// Parses the user data first so SetItem reads the new item count. The slot is drawn
		// unmarked.
		SetItem(itemList_[itemId], itemId, false, false);
		menuScene_.MessageBox(StringData.ID.kStringPurchaseDiamond);
	}
	
	private void OnBuyItemError() {
		menuScene_.RetryConfirmBox();
	}
	
	public void ButtonStart() {
		if (!IsTouchable()) {
			return;
		}
		SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		
		// Slot 1 holds the main character, and without one the start is refused with a generic
		// error.
		CharInfo equip = UserManager.Instance.GetEquipCharacter(1);
		if (equip == null) {
			Debug.Log("RankingReady ButtonStart : ErrorUnknown");
			menuScene_.MessageBox(StringData.ID.kStringErrorUnknown);
			return;
		}
		// Hearts are checked before character expiry, so a player with neither is sent to the
		// heart popup first.
		if (UserManager.Instance.heart <= 0) {
			OnClose();
			menuScene_.StartPopup(MenuScene.PopupIndex.kPopupHeart);
		}
		else if (equip.status == 0) {
			OnClose();
			menuScene_.MessageBox(StringData.ID.kStringCharacterExpired);
			menuScene_.StartPopup(MenuScene.PopupIndex.kPopupCharacters);
		}
		else {
			MenuScene.loading.SetActive(true);
			if (GameManager.Instance.useKakaoSDK) {
				KakaoManager.Instance.useHeart(1, OnUseHeartComplete, menuScene_.OnKakaoError);
			}
			else {
				OnUseHeartComplete();
			}
		}
	}
	
	private void OnUseHeartComplete() {
		List<int> use_items = new List<int>();
		foreach (KeyValuePair<int, GameObject> kv in itemList_) {
			// The marked slots, not the saved favorites, decide which item ids are sent.
			if (kv.Value.transform.FindChild("Mark").gameObject.activeSelf) {
				use_items.Add(kv.Key);
			}
		}
		
		ServerManager.Instance.StartGameRequest(use_items.ToArray(), GameManager.Instance.game_stage, OnStartGameRequestComplete, OnStartGameRequestError);
	}
	
	private void OnStartGameRequestComplete(WWW www) {
		// Balances are read before ParsingUserData so the difference gives what the start cost.
		// For example, 1000 gold before and 700 after gives 300, which is tracked as -300.
		int before_gold = UserManager.Instance.gold;
		int before_diamond = UserManager.Instance.diamond;
		JSONNode root = JSONNode.Parse(www.text);
		UserManager.Instance.ParsingUserData(root);
		// A reply without a status field is treated as status 500 and reported as a network error.
		int status = 500;
		if (root["status"] != null) {
			status = root["status"].AsInt;
		}
		if (status == 0) {
			CharInfo info = UserManager.Instance.GetEquipCharacter(1);
			GameManager.Instance.main_serve = info.charId;
			CharInfo info_sub = UserManager.Instance.GetEquipCharacter(2);
			// -1 means no sub character is equipped.
			GameManager.Instance.sub_serve = info_sub != null ? info_sub.charId : -1;
			if (root["use_items"] != null) {
				for (int i = 0; i < root["use_items"].Count; ++i) {
					GameManager.Instance.UseItem(root["use_items"][i].AsInt);
					AnalyticsManager.Instance.TrackEvent("Game", "Item", root["use_items"][i].Value);
				}
			}
			if (root["treasureType"] != null) {
				GameManager.Instance.treasureType = root["treasureType"].AsInt;
			}
			else {
				GameManager.Instance.treasureType = 0;
			}
			
			if (root["treasure"] != null) {
				GameManager.Instance.treasure = root["treasure"].AsInt;
			}
			else {
				GameManager.Instance.treasure = 0;
			}

			
			GameManager.Instance.Init(CookingTaskForce.CTFStage.kTimeLimitStageId);
			menuScene_.StartGame();
			
			before_gold -= UserManager.Instance.gold;
			before_diamond -= UserManager.Instance.diamond;
			if (before_gold > 0) {
				AnalyticsManager.Instance.TrackEvent("Economy", "Gold", "Spend", "Item", -before_gold);
			}
			if (before_diamond > 0) {
				AnalyticsManager.Instance.TrackEvent("Economy", "Cash", "Spend", "Item", -before_diamond);
			}
		}
		else {
			menuScene_.MessageBoxNetworkError(status);
		}
	}
	
	private void OnStartGameRequestError() {
		menuScene_.RetryConfirmBox();
	}
	
	protected override void OnClose() {
		// Clears the pending costs so no preview stays after the popup closes.
		UserManager.Instance.ui_gold = 0;
		UserManager.Instance.ui_cash = 0;
		base.OnClose();
	}
	
	/// <summary>
	/// Rebuilds ui_gold and ui_cash from zero using the Mark states, charging only for marked items
	/// the player does not own.
	/// </summary>
	private void CalculateUIGold() {
		UserManager.Instance.ui_gold = 0;
		UserManager.Instance.ui_cash = 0;
		
		foreach (KeyValuePair<int, GameObject> kv in itemList_) {
			int item_id = kv.Key;
			stItemData data = ItemData.data[item_id];
			GameObject mark_object = kv.Value.transform.FindChild("Mark").gameObject;
			if (mark_object.activeSelf) {
				if (UserManager.Instance.items[item_id] <= 0) {
					if (data.currency == Currency.kCash) {
						UserManager.Instance.ui_cash -= data.price;
					}
					else if (data.currency == Currency.kGold) {
						UserManager.Instance.ui_gold -= data.price;
					}
				}
			}
		}
	}
}
