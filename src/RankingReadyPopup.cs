/*
 * Sets up a ranking game. The player picks items to bring, sees their gold and cash cost, and
 * starts. itemList_ maps item ids to slot objects. Init marks favourite items the player can
 * afford, sums their prices into UserManager's ui_gold and ui_cash, and sets up the ad item.
 * ButtonItem toggles marks and recomputes the cost. The ad item starts a roulette that Update
 * animates across the slots and that ends by storing the landed item id in adFreeItem. ButtonStart
 * spends hearts, OnUseHeartComplete sends the marked ids to the server, and
 * OnStartGameRequestComplete applies the reply and starts the game.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

using CookingTaskForce;

public class RankingReadyPopup : BasePopup {

	private GameObject item_container_;
	private UILabel item_description_;
	/// <summary>
	/// Every loop here numbers slots by enumeration order. So an index i in slotBoxOn, slot and
	/// finalSlot always means the same enumeration position.
	/// </summary>
	private Dictionary<int, GameObject> itemList_ = new Dictionary<int, GameObject>();

	/// <summary>
	/// Roulette state. frame counts frames since the last step, nextSlotFrame is the frame count
	/// that triggers the next step, randomItemFrames is the frames left, and finalSlot is the
	/// landing index (-1 means none).
	/// </summary>
	private int frame;
	private int randomItemFrames = 300;
	private int finalSlot = -1;
	private int nextSlotFrame = 5;

	private UISprite char_equip2_;

	private int slot;
	private bool showRandomItem;
	/// <summary>
	/// slotBoxOn[i] is false when the roulette should skip index i. Ten entries cover the nine
	/// slots.
	/// </summary>
	private bool[] slotBoxOn = new bool[10];

	void Awake() {
		base.Awake();
		
		item_container_ = panel_.transform.FindChild("Item").gameObject;
		item_description_ = panel_.transform.FindChild("ItemDescription").GetComponent<UILabel>();
		char_equip2_ = panel_.transform.FindChild("Character2").GetComponent<UISprite>();

		// Child names do not follow item ids: Item1 holds item 6, Item2 holds item 1, and so on.
		itemList_.Add(0, item_container_.transform.FindChild("Item0").gameObject);
		itemList_.Add(6, item_container_.transform.FindChild("Item1").gameObject);
		itemList_.Add(1, item_container_.transform.FindChild("Item2").gameObject);
		// 집게발
		itemList_.Add(16, item_container_.transform.FindChild("Item3").gameObject);
		// 아귀화신의저주
		itemList_.Add(10, item_container_.transform.FindChild("Item4").gameObject);
		itemList_.Add(8, item_container_.transform.FindChild("Item5").gameObject);
		itemList_.Add(15, item_container_.transform.FindChild("Item6").gameObject);
		itemList_.Add(7, item_container_.transform.FindChild("Item7").gameObject);
		// 광고제거
		itemList_.Add(17, item_container_.transform.FindChild("Item8").gameObject);
	}

	protected override void Init() {
		base.Init();
		item_description_.text = string.Empty;
		panel_.transform.FindChild("Start").transform.FindChild("Costs").GetComponent<UILabel>().text = "-1";
		var char_equip1 = Singleton<UserManager>.Instance.GetEquipCharacter(1);
		var char_equip2 = Singleton<UserManager>.Instance.GetEquipCharacter(2);
		panel_.transform.FindChild("Character1").GetComponent<UISprite>().spriteName = char_equip1.myIconName;
		if(char_equip2 != null) {
			char_equip2_.gameObject.SetActive(true);
			char_equip2_.spriteName = char_equip2.myIconName;
		} else {
			char_equip2_.gameObject.SetActive(false);
		}

		// The totals start at zero and each price is subtracted, so they hold negative sums.
		Singleton<UserManager>.Instance.ui_gold = 0;
		Singleton<UserManager>.Instance.ui_cash = 0;

		int i = 0;
		foreach(KeyValuePair<int, GameObject> item in itemList_) {
			int itemId = item.Key;
			var itemData = ItemData.data[itemId];
			bool mark = Singleton<UserManager>.Instance.IsFavoriteItem(itemId);

			slotBoxOn[i] = true;

			// Item 10 needs a second equipped character that has not expired. Otherwise it is
			// greyed out, its collider is turned off so it cannot be tapped, its mark is dropped
			// and the roulette skips it.
			if(itemId == 10) {
				// 아귀화신의저주, 2번 슬롯 유저가 있어야 활성화
				var char2 = Singleton<UserManager>.Instance.GetEquipCharacter(2);
				if(char2 == null || char2.status == CharInfo.Status.kExpired) {
					mark = false;
					item.Value.transform.GetComponent<UISprite>().spriteName = "item10_disabled";
					item.Value.transform.GetComponent<BoxCollider>().enabled = false;
					slotBoxOn[i] = false;
				} else {
					item.Value.transform.GetComponent<UISprite>().spriteName = "item10";
					item.Value.transform.GetComponent<BoxCollider>().enabled = true;
				}
			}

			// currency calculate.
			if(mark == true) {
				// Only unowned items cost money. If CheckCurrency reports the price unaffordable,
				// the favourite flag is cleared so later Inits do not mark it. For example, two
				// unowned favourites at 100 gold each, both affordable, leave ui_gold at -200.
				if(Singleton<UserManager>.Instance.items[itemId] <= 0) {
					if(Singleton<UserManager>.Instance.CheckCurrency(itemData.currency, itemData.price) == 0) {
						if(itemData.currency == Currency.kCash) {
							Singleton<UserManager>.Instance.ui_cash -= itemData.price;
						} else if(itemData.currency == Currency.kGold) {
							Singleton<UserManager>.Instance.ui_gold -= itemData.price;
						}
					} else {
						mark = false;
						Singleton<UserManager>.Instance.SetFavoriteItem(itemId, false);
					}
				}
			}

			// Hides the roulette highlight on every slot.
			item.Value.transform.FindChild("Slot").gameObject.SetActive(false);

			// 광고제거
			if(itemId == 17) {
				// 광고가 준비되지 않았으면 버튼 숨김
				if(IronSource.Agent.isRewardedVideoAvailable() == false) {
					item.Value.SetActive(false);
				} else {
					item.Value.SetActive(true);
				}
				// Item 17 is never marked, so it adds no cost and is not sent with the start
				// request.
				mark = false;
			}
			SetItem(item.Value, itemId, mark, false);

			i += 1;
		}

		// Clears any friend selection in GameManager before the new game.
		Singleton<GameManager>.Instance.is_friend_human = true;
		Singleton<GameManager>.Instance.friend_id = null;
		Singleton<GameManager>.Instance.friend_char_info = null;

		frame = 0;
		nextSlotFrame = 5;
		finalSlot = -1;
		// randomItemFrames 0 keeps Update idle until item 17 is tapped. adFreeItem -1 means no
		// roulette item has been won.
		randomItemFrames = 0;
		showRandomItem = false;

		UserManager.Instance.adFreeItem = -1;
	}

	public void ButtonItem(GameObject go) {
		if(IsTouchable() == false) {
			return;
		}
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		// Finds the tapped slot's id and its enumeration index i. A GameObject that is not in
		// itemList_ leaves -1 and is ignored.
		int item_id = -1;
		int i = 0;
		foreach(KeyValuePair<int, GameObject> item in itemList_) {
			if(item.Value.Equals(go) == true) {
				item_id = item.Key;
				break;
			}
			i += 1;
		}

		if(item_id == -1) {
			return;
		}

		// 광고 제거
		if(item_id == 17) {
			// The ad item hides itself, and the roulette starts right after the ad call. It spins
			// for 120 to 349 frames, because the integer Random.Range excludes its maximum.
			go.SetActive(false);

			// 무료로만 나타나게
			IronAdManager.Instance.userCredits = -1;
			IronAdManager.Instance.OnShowDirectPlayTapped();
			randomItemFrames = UnityEngine.Random.Range(120, 350);
			showRandomItem = true;
			return;
		}

		// 슬롯돌리는동안 클릭 무시
		if(i == finalSlot && showRandomItem == true) {
			return;
		}
		
		stItemData data = ItemData.data[item_id];
		item_description_.text = string.Format("[{0}] {1}", data.name, data.description);

		// Item 7 is never marked. It is bought outright through a purchase confirm.
		if(item_id == 7) {
			if(UserManager.Instance.CheckCurrency(data.currency, data.price) == 0) {
				menuScene_.PurchaseConfirm(data.currency, ConfirmBuyItem7);
			} else {
				menuScene_.PurchaseNotEnoughCurrency(data.currency);
			}
			return;
		}

		// Tapping a marked item unmarks it. Tapping an unmarked item marks it if at least one is
		// owned, or if it has a nonzero price the player can afford. A free item the player
		// doesn't own stays unmarked.
		bool mark = go.transform.FindChild("Mark").gameObject.activeSelf;
		if(mark == true) {
			mark = false;
		} else {
			if(Singleton<UserManager>.Instance.items[item_id] > 0) {
				mark = true;
			} else {
				if(data.price != 0) {
					if(Singleton<UserManager>.Instance.CheckCurrency(data.currency, data.price) != 0) {
						menuScene_.PurchaseNotEnoughCurrency(data.currency);
					} else {
						mark = true;
					}
				}
			}
		}

			// Saving the mark as a favourite makes Init mark it again next time. The totals are
			// then rebuilt from scratch.
			UserManager.Instance.SetFavoriteItem(item_id, mark);
			SetItem(go, item_id, mark, false);
			CalculateUIGold();
	}

	private void ConfirmBuyItem7(GameObject go) {
		ServerManager.Instance.BuyItem(ItemData.ID.SecurityAlarm, OnBuyItemComplete, OnBuyItemError);
		menuScene_.ButtonCloseConfirmBox();
	}

	private void OnBuyItemComplete(int itemId, WWW www) {
		// Reparsing the reply refreshes owned counts, so SetItem shows the new count. The item
		// stays unmarked.
		Singleton<UserManager>.Instance.ParsingUserData(JSON.Parse(www.text));
		SetItem(itemList_[itemId], itemId, false, false);

		menuScene_.MessageBox(StringData.ID.kStringPurchaseDiamond);
	}

	private void OnBuyItemError() {
		menuScene_.RetryConfirmBox();
	}

	public void ButtonStart() {
		if(IsTouchable() == false) {
			return;
		}
		
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
		
		var char_main = Singleton<UserManager>.Instance.GetEquipCharacter(1);
		if(char_main == null) {
			Debug.Log("RankingReady ButtonStart : ErrorUnknown");
			menuScene_.MessageBox(StringData.ID.kStringErrorUnknown);
			return;
		}

		// 하트가 없을시
		if(Singleton<UserManager>.Instance.heart <= 0) {
			OnClose();
			
			menuScene_.StartPopup(MenuScene.PopupIndex.kPopupHeart);
		} else {
			// 만료된 캐릭터인지 확인
			if(char_main.status == CharInfo.Status.kExpired) {
				OnClose();
				menuScene_.MessageBox(StringData.ID.kStringCharacterExpired);
				menuScene_.StartPopup(MenuScene.PopupIndex.kPopupCharacters);
			} else {
				{
					// heartUse goes up by 2 for each start, while KakaoManager is asked to use 1.
					int heart = Singleton<UserManager>.Instance.heartUse;
					heart += 2;
					Singleton<UserManager>.Instance.heartUse = heart;
				}
				MenuScene.loading.SetActive(true);

				if(GameManager.Instance.useKakaoSDK) {
					// 카카오 포인트 계산은 1하트만
					Singleton<KakaoManager>.Instance.useHeart(1, OnUseHeartComplete, menuScene_.OnKakaoError);	
				} else {
					OnUseHeartComplete();
				}
			}
		}
	}

	/// <summary>
	/// The ids sent are read back from each slot's Mark object, so the mark on screen is exactly
	/// what gets used.
	/// </summary>
	private void OnUseHeartComplete() {
		List<int> useItem = new List<int>();
		
		foreach(KeyValuePair<int, GameObject> item in itemList_) {
			if(item.Value.transform.FindChild("Mark").gameObject.activeSelf == true) {
				useItem.Add(item.Key);
			}
		}
		
		ServerManager.Instance.StartGameRequest(useItem.ToArray(), GameManager.Instance.game_stage, 						
		                                        OnStartGameRequestComplete, OnStartGameRequestError);
	}

	private void OnStartGameRequestComplete(WWW www) {
		// Balances are saved before ParsingUserData so the amount spent can be worked out
		// afterwards. For example, 1000 gold before and 800 after makes gold 200, tracked as -200.
		int gold = UserManager.Instance.gold;
		int diamond = UserManager.Instance.diamond;

		JSONNode ret = JSON.Parse(www.text);
		
		UserManager.Instance.ParsingUserData(ret);
		// status defaults to 500, so a reply with no status counts as an error.
		int status = 500;
		
		if(ret["status"] != null) {
			status = ret["status"].AsInt;
		}
		
		if(status == 0) {
			CharInfo char_main = UserManager.Instance.GetEquipCharacter(1);
			GameManager.Instance.main_serve = char_main.charId;
			
			var char_sub = UserManager.Instance.GetEquipCharacter(2);
			GameManager.Instance.sub_serve = char_sub != null ? char_sub.charId : -1;

			if(ret["use_items"] != null) {
				for(int i=0; i<ret["use_items"].Count; i++) {
					GameManager.Instance.UseItem(ret["use_items"][i].AsInt);
					Singleton<AnalyticsManager>.Instance.TrackEvent("Game", "Item", ret["use_items"][i].Value, 0);
				}
			}

			if(ret["treasureType"] != null) {
				GameManager.Instance.treasureType = ret["treasureType"].AsInt;
			} else {
				GameManager.Instance.treasureType = 0;
			}

			if(ret["treasure"] != null) {
				GameManager.Instance.treasure = ret["treasure"].AsInt;
			} else {
				GameManager.Instance.treasure = 0;
			}

			// The roulette item is added on top of the server's use_items, even though it was not
			// part of the request.
			if(UserManager.Instance.adFreeItem != -1) {
				GameManager.Instance.UseItem(UserManager.Instance.adFreeItem);
			}

			GameManager.Instance.Init(CTFStage.kRankingStageId);
            menuScene_.StartGame();

			gold -= UserManager.Instance.gold;
			diamond -= UserManager.Instance.diamond;
			if(gold > 0) {
				Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Gold", "Spend", "Item", -gold);
			}
			if(diamond > 0) {
				Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Cash", "Spend", "Item", -diamond);
			}
		} else {
			menuScene_.MessageBoxNetworkError(status);
		}
	}

	private void OnStartGameRequestError() {
		menuScene_.RetryConfirmBox();
	}

	protected override void OnClose() {
		// Zeroes the cost totals so they don't carry over after the popup closes.
		Singleton<UserManager>.Instance.ui_gold = 0;
		Singleton<UserManager>.Instance.ui_cash = 0;

		base.OnClose();
	}

	// currency calculate.
	private void CalculateUIGold() {
		Singleton<UserManager>.Instance.ui_gold = 0;
		Singleton<UserManager>.Instance.ui_cash = 0;
		foreach(KeyValuePair<int, GameObject> item in itemList_) {
			int id = item.Key;
			stItemData data = ItemData.data[id];
			GameObject mark = item.Value.transform.FindChild("Mark").gameObject;
			if(mark.activeSelf == true &&
			   Singleton<UserManager>.Instance.items[id] <= 0) {
				if(data.currency == Currency.kCash) {
					Singleton<UserManager>.Instance.ui_cash -= data.price;
				} else if(data.currency == Currency.kGold) {
					Singleton<UserManager>.Instance.ui_gold -= data.price;
				}
			}
		}
	}

	// mark : edit button mark
	private void SetItem(GameObject go, int item_id, bool mark, bool countActive) {
		stItemData data = ItemData.data[item_id];
		
		UISprite price = go.transform.FindChild("Price").GetComponent<UISprite>();
		GameObject itemMark = go.transform.FindChild("Mark").gameObject;
		GameObject count = go.transform.FindChild("Count").gameObject;
		
		// currency.
		if(data.currency == Currency.kCash) {
			price.spriteName = "cash_" + data.price;
		} else if(data.currency == Currency.kGold) {
			price.spriteName = "gold_" + data.price;
		}
		
		itemMark.SetActive(mark);
		if(Singleton<UserManager>.Instance.items[item_id] > 0 || countActive == true) {
			count.SetActive(true);
			int itemCount = Singleton<UserManager>.Instance.items[item_id];
			if(data.auto_equip == false && mark == true) {
				itemCount -= 1;
			}
			GameManager.SetLabel(count.transform.FindChild("Label"), itemCount);
		} else {
			count.SetActive(false);
		}
	}

	void Update() {
		base.Update();
		// Runs only during a roulette. While more than 150 frames remain, each step takes 5
		// frames. After that, each step adds one frame to the gap, so the highlight slows down.
		if(showRandomItem == true && randomItemFrames > 0) {
			frame += 1;
			if(randomItemFrames > 150) {
				nextSlotFrame = 5;
			}
			if(frame >= nextSlotFrame) {
				frame = 0;
				nextSlotFrame += 1;
				slot += 1;
				// The highlight cycles over indices 0 to itemList_.Count-3, which is 0 to 6 for
				// nine items. A disabled index is skipped by moving one further.
				slot = slot % (itemList_.Count-2);
				if(slotBoxOn[slot] == false) {
					slot += 1;
				}
				Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
			}
			int i=0;
			foreach(KeyValuePair<int, GameObject> item in itemList_) {
				int id = item.Key;
				if(i == slot) {
					item.Value.transform.FindChild("Slot").gameObject.SetActive(true);
				} else {
					item.Value.transform.FindChild("Slot").gameObject.SetActive(false);
				}
				i += 1;
			}
		
			randomItemFrames -= 1;
			if(randomItemFrames <= 0 )
			{
				Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundTreasure2);
				// Landing on index 5 or higher plays a different voice line.
				if(slot >= 5) {
					Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceWow);
				} else {
					Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceNice);

				}
				// The landed item's id becomes adFreeItem, which is applied when the game starts.
				// Its slot is redrawn unmarked and the totals are recomputed.
				finalSlot = slot;
				i = 0;
				foreach(KeyValuePair<int, GameObject> item in itemList_) {
					if(i == finalSlot) {
						Singleton<UserManager>.Instance.adFreeItem = item.Key;
						SetItem(item.Value, item.Key, false, false);
						CalculateUIGold();
						break;
					}
					i += 1;
				}
			}
		}
	}
}
