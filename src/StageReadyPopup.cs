/*
 * Prepares a stage before play. It shows the best score and star thresholds and lets the player
 * toggle pre-game items. Marked items that are not owned are priced into UserManager's ui_gold and
 * ui_cash as negative tallies. Tapping the ad slot runs a slowing highlight animation in Update
 * that lands on one free item, stored as adFreeItem. Start checks the character and hearts, spends
 * a heart, and sends every item whose Mark child is active to the server; on success it configures
 * GameManager and starts the game. Position-based indexes throughout follow the enumeration order
 * of itemList_.
 */
using UnityEngine;
using System.Collections.Generic;
using CookingTaskForce;
using SimpleJSON;

public class StageReadyPopup : BasePopup
{
	int stage_id_;
	GameObject star1_;
	GameObject star2_;
	GameObject star3_;
	UILabel star_score1_;
	UILabel star_score2_;
	UILabel star_score3_;
	GameObject item_container_;
	UILabel item_description_;
	/// <summary>
	/// Keyed by item id. The count-based positions used by slotBoxOn, slot and finalSlot are
	/// positions in this dictionary's enumeration.
	/// </summary>
	Dictionary<int, GameObject> itemList_ = new Dictionary<int, GameObject>();
	
	void Awake()
	{
		base.Awake();
		star1_ = panel_.transform.FindChild("Star1").gameObject;
		star2_ = panel_.transform.FindChild("Star2").gameObject;
		star3_ = panel_.transform.FindChild("Star3").gameObject;
		star_score1_ = panel_.transform.FindChild("Score1").GetComponent<UILabel>();
		star_score2_ = panel_.transform.FindChild("Score2").GetComponent<UILabel>();
		star_score3_ = panel_.transform.FindChild("Score3").GetComponent<UILabel>();
		item_container_ = panel_.transform.FindChild("Item").gameObject;
		item_description_ = panel_.transform.FindChild("ItemDescription").GetComponent<UILabel>();
		// itemList 순서 정해진건 순서대로 넣기
		itemList_.Add(0, item_container_.transform.FindChild("Item0").gameObject);
		itemList_.Add(1, item_container_.transform.FindChild("Item1").gameObject);
		itemList_.Add(3, item_container_.transform.FindChild("Item2").gameObject);
		itemList_.Add(4, item_container_.transform.FindChild("Item3").gameObject);
		itemList_.Add(5, item_container_.transform.FindChild("Item4").gameObject);
		itemList_.Add(2, item_container_.transform.FindChild("Item5").gameObject);
		itemList_.Add(8, item_container_.transform.FindChild("Item6").gameObject);
		itemList_.Add(15, item_container_.transform.FindChild("Item7").gameObject);
        itemList_.Add(7, item_container_.transform.FindChild("Item8").gameObject);
        itemList_.Add(17, item_container_.transform.FindChild("Item9").gameObject);
	}

	/// <summary>
	/// Frames counted since the highlight last moved.
	/// </summary>
	int frame;
	/// <summary>
	/// Position currently highlighted by the slot animation.
	/// </summary>
	int slot;
	bool showRandomItem;
    /// <summary>
    /// Frames left in the animation; Init sets it to 0 and ButtonItem sets it randomly when the ad
    /// slot is tapped.
    /// </summary>
    int randomItemFrames = 300;
	/// <summary>
	/// Position the animation landed on, or -1 while none has.
	/// </summary>
	int finalSlot = -1;
	/// <summary>
	/// Frames to wait before the next highlight step; the wait grows as the animation slows.
	/// </summary>
	int nextSlotFrame = 5;
	/// <summary>
	/// Per-position flag for whether the highlight may stop there; sized for the ten items.
	/// </summary>
	bool[] slotBoxOn = new bool[10];

	void Update()
	{
		base.Update();
		// Runs only after the ad slot starts the animation; once the frames reach 0 nothing more
		// happens here.
		if(showRandomItem && randomItemFrames > 0)
		{
			frame++;
			// While more than 150 frames remain, the wait is pinned at 5 frames. After that it
			// grows by one each step, for example 5, 6, 7, so the highlight slows down.
			if(randomItemFrames > 150)
				nextSlotFrame = 5;
			if(frame >= nextSlotFrame)
            {
				frame = 0;
				nextSlotFrame++;
				slot++;
				// Wraps over the first eight of the ten positions, so ids 7 and 17 are never
				// reached by the modulo.
				slot = slot % (itemList_.Count-2);
				if(!slotBoxOn[slot])
				{
					// A disabled position is skipped by advancing one more. With position 5 (id 2)
					// disabled, the highlight goes from 4 to 6.
					slot ++;
				}
				Debug.Log("SLOT " + slot);
                Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
			}
			int count = 0;
			// Only the item at the current position shows its Slot child.
			foreach (KeyValuePair<int,GameObject> item in itemList_)
			{
				int itemId = item.Key;
				
				if(count == slot)
				{
					item.Value.transform.FindChild("Slot").gameObject.SetActive(true);
				}
				else
				{
					item.Value.transform.FindChild("Slot").gameObject.SetActive(false);
				}
				
				count ++;
			}

			randomItemFrames --;

			if(randomItemFrames <= 0)
			{
				Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundTreasure2);
				// Landing on position 5 or higher plays the wow voice; lower positions play the
				// nice voice.
				if(slot >= 5)
				{
					Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceWow);
				}
				else
				{
					Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceNice);
				}

				finalSlot = slot;
				count = 0;
				foreach (KeyValuePair<int,GameObject> item in itemList_)
				{
					int itemId = item.Key;
					
					if(count == finalSlot)
					{
						// The landed id becomes adFreeItem, which OnStartGameRequestComplete
						// applies with UseItem. The item is shown unmarked, so it is neither
						// priced nor sent with the marked items.
						Singleton<UserManager>.Instance.adFreeItem = itemId;
						SetItem(item.Value, itemId, false, false);
						CalculateUIGold();	
						break;
					}
					
					count ++;
				}
			}
		}
	}

	protected override void Init()
	{
		base.Init();

		stage_id_ = Singleton<GameManager>.Instance.game_stage;
		// Scores are indexed by stage id, and a score of 0 counts as not yet played.
		int score = Singleton<UserManager>.Instance.stage_scores[stage_id_];
		CTFStage.StageIndex stageInfo = CTFStage.kStageIndex[stage_id_];
		item_description_.text = string.Empty;
		
		GameManager.SetStageString(panel_.transform.FindChild("Stage").gameObject, stage_id_, true, true);
		
		panel_.transform.FindChild("Start").transform.FindChild("Costs").GetComponent<UILabel>().text = "-1";

		if(score > 0)
		{
			panel_.transform.FindChild("NoScore").gameObject.SetActive(false);
			panel_.transform.FindChild("Score").gameObject.SetActive(true);
			panel_.transform.FindChild("Score").GetComponent<UILabel>().text = score.ToString();
		}
		else
		{
			panel_.transform.FindChild("NoScore").gameObject.SetActive(true);
			panel_.transform.FindChild("Score").gameObject.SetActive(false);
		}
		
		// Each star lights when the best score reaches its threshold. For example, 12000 against
		// thresholds of 10000, 20000 and 30000 lights only the first star.
		star1_.SetActive(score >= stageInfo.star1);
		star2_.SetActive(score >= stageInfo.star2);
		star3_.SetActive(score >= stageInfo.star3);
		star_score1_.text = CTF.ToCommaString(stageInfo.star1);
		star_score2_.text = CTF.ToCommaString(stageInfo.star2);
		star_score3_.text = CTF.ToCommaString(stageInfo.star3);
        
		panel_.transform.FindChild("Girl").gameObject.SetActive(stageInfo.tutorial);
		
		// The tallies are cleared before the loop subtracts prices again for favorites that stay
		// marked.
		Singleton<UserManager>.Instance.ui_gold = 0;
		Singleton<UserManager>.Instance.ui_cash = 0;

		int count = 0;
		foreach (KeyValuePair<int,GameObject> item in itemList_)
		{
			int itemId = item.Key;
			
			stItemData itemData = ItemData.data[itemId];
			bool mark = Singleton<UserManager>.Instance.IsFavoriteItem(itemId);
			// Every position starts enabled; only id 2 outside a no-drop mission is disabled.
			slotBoxOn[count] = true;

			// Tutorial stages never pre-mark favorites.
			if(stageInfo.tutorial)
			{
				mark = false;
			}
			else if(itemId == 2)
			{
				if(stageInfo.mission != MissionType.MISSION_DONOT_DROP)
				{
					item.Value.transform.GetComponent<UISprite>().spriteName = "item02_disabled";
					slotBoxOn[count] = false;
					mark = false;
				}
				else
				{
					item.Value.transform.GetComponent<UISprite>().spriteName = "item02";
				}
			}
			if(mark)
			{
				// A remembered favorite that is not owned stays marked only if CheckCurrency
				// returns 0; otherwise it is removed from favorites. A kept one lowers the tally,
				// so a 300-gold item makes ui_gold -300.
				if(Singleton<UserManager>.Instance.items[itemId] <= 0)
				{
					if(Singleton<UserManager>.Instance.CheckCurrency(itemData.currency, itemData.price) != 0)
					{
						mark = false;
						Singleton<UserManager>.Instance.SetFavoriteItem(itemId, false);
					}
					else
					{
						if(itemData.currency == Currency.kCash)
						{
							Singleton<UserManager>.Instance.ui_cash -= itemData.price;
						}
						else if(itemData.currency == Currency.kGold)
						{
							Singleton<UserManager>.Instance.ui_gold -= itemData.price;
						}
					}
				}
			}
			
			item.Value.transform.FindChild("Slot").gameObject.SetActive(false);
			
			// Id 17 is the ad slot. It is visible only when a rewarded video is available and is
			// never marked.
			if(itemId == 17)
			{
				if(!IronSource.Agent.isRewardedVideoAvailable())
				{
					item.Value.SetActive(false);
				}
				else{
					item.Value.SetActive(true);
				}
				mark = false;
			}

			SetItem(item.Value, itemId, mark, false);
			count ++;

			// Help appears on id 2 in no-drop missions and on any item that matches one of the
			// five stage help item ids.
			if((itemId == 2 && stageInfo.mission == MissionType.MISSION_DONOT_DROP) ||
				(stageInfo.help_items[0] == itemId || stageInfo.help_items[1] == itemId || stageInfo.help_items[2] == itemId || stageInfo.help_items[3] == itemId || stageInfo.help_items[4] == itemId))
			{
				item.Value.transform.FindChild ("Help").gameObject.SetActive (true);
			}
			else
			{
				item.Value.transform.FindChild ("Help").gameObject.SetActive (false);
			}
		}

		// With stage_progress at 0 the tutorial step starts and the guide character is hidden.
		if(Singleton<UserManager>.Instance.stage_progress == 0)
		{
			menuScene_.tutorial_panel.transform.GetComponent<Tutorial>().StartTutorial(Tutorial.States.TUTOR_3_1);
			panel_.transform.FindChild("Girl").gameObject.SetActive(false);
		}
		// Resets the animation state each time the popup opens; adFreeItem -1 means no ad item was
		// won.
		frame = 0;
		nextSlotFrame = 5;
		finalSlot = -1;
		randomItemFrames = 0;
		showRandomItem = false;
		Singleton<UserManager>.Instance.adFreeItem = -1;
	}

	public void ButtonItem(GameObject go)
	{
		CTFStage.StageIndex stageInfo = CTFStage.kStageIndex[stage_id_];
        // On tutorial stages every item tap is ignored, before the touch check is even made.
        if (stageInfo.tutorial)
            return;
		if(!IsTouchable())
			return;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
		
		int itemId = -1;
		int count = 0;
		// Finds the tapped object's id and its position; a tap on an object not in the map
		// returns.
		foreach (KeyValuePair<int,GameObject> item in itemList_)
		{
			if(item.Value.Equals(go))
			{
				itemId = item.Key;
				break;
			}
			count++;
		}
		
		if(itemId == -1)
			return;


		if(itemId == 17) //광고 
        {
			go.SetActive(false);
            Singleton<IronAdManager>.Instance.userCredits = -1;
            Singleton<IronAdManager>.Instance.OnShowDirectPlayTapped();
			// Random.Range with integers excludes the upper bound, so the animation runs for 120
			// to 349 frames.
			randomItemFrames = UnityEngine.Random.Range(120, 350);
        	showRandomItem = true;
            return;
        }

		// finalSlot is -1 while the animation runs, so this blocks toggling the landed item only
		// after it has landed.
		if(count == finalSlot && showRandomItem)
			return;
			
		stItemData itemData = ItemData.data[itemId];
		item_description_.text =  "[" + itemData.name + "] " + itemData.description;
		
		// Id 7 is never toggled; after a confirmed purchase it is bought outright through the
		// server.
		if(itemId == 7)
		{
			if(Singleton<UserManager>.Instance.CheckCurrency(itemData.currency, itemData.price) == 0)
			   	menuScene_.PurchaseConfirm(itemData.currency, ConfirmBuyItem7);
			else
				menuScene_.PurchaseNotEnoughCurrency(itemData.currency);
			return;
		}
		else if(itemId == 2)
		{
			// Outside no-drop missions id 2 only shows its description.
			if(stageInfo.mission != MissionType.MISSION_DONOT_DROP)
			   	return;	
		}
		
		bool mark = go.transform.FindChild("Mark").gameObject.activeSelf;
		if(mark) // 사용안하는 상태로 바꾸기
		{
			mark = false;
		}
		else // 사용으로 전환시 구매여부 체크
		{
			if(Singleton<UserManager>.Instance.items[itemId] > 0) //소지시 그냥 넘어감
			{
				mark = true;
			}
			else if(itemData.price == 0) //가격 정보 없으면 0임 그냥 넘어감
			{
				
			}
			else //구매 체크
			{
				if(Singleton<UserManager>.Instance.CheckCurrency(itemData.currency, itemData.price) != 0)
				{
					menuScene_.PurchaseNotEnoughCurrency(itemData.currency);
				}
				else
				{
					mark = true;
				}
			}
		}
		
		// After the favorite is saved and the slot redrawn, the tallies are rebuilt from every
		// Mark object.
		Singleton<UserManager>.Instance.SetFavoriteItem(itemId, mark);
		SetItem(go, itemId, mark, false);
		
		CalculateUIGold();
	}
	
	void ConfirmBuyItem7(GameObject go)
	{
		// The reply reaches OnBuyItemComplete, which looks the id up in itemList_.
		Singleton<ServerManager>.Instance.BuyItem(ItemData.ID.SecurityAlarm, OnBuyItemComplete, OnBuyItemError);
		menuScene_.ButtonCloseConfirmBox();
	}
	
	void OnBuyItemComplete(int itemId, WWW www) // 7 번에만 요청한다
	{
		JSONNode root = JSONNode.Parse(www.text);
		Singleton<UserManager>.Instance.ParsingUserData(root);
		
		// Redraws the slot unmarked so that the newly owned count shows.
		SetItem(itemList_[itemId], itemId, false, false);
		menuScene_.MessageBox(StringData.ID.kStringPurchaseDiamond);
	}
	
	void OnBuyItemError()
	{
		menuScene_.RetryConfirmBox();
	}
	
	public void ButtonStart()
	{
		if(!IsTouchable())
			return;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
		
		// The checks run in order: a main character in slot 1, at least one heart, then an expiry
		// check. The heart and expiry failures also clear the tallies and deactivate this popup.
		CharInfo main_character = Singleton<UserManager>.Instance.GetEquipCharacter(1);
		if(main_character == null)
		{
			Debug.Log("StageReady ButtonStart : ErrorUnknown");
			menuScene_.MessageBox(StringData.ID.kStringErrorUnknown);
			return;
		}
		
		if(Singleton<UserManager>.Instance.heart <= 0)
		{
			menuScene_.StartPopup(MenuScene.PopupIndex.kPopupHeart);
			Singleton<UserManager>.Instance.ui_gold = 0;
			Singleton<UserManager>.Instance.ui_cash = 0;
			gameObject.SetActive(false);
			return;
		}
		
		if(main_character.status == CharInfo.Status.kOutOfDate)
		{
			menuScene_.MessageBox(StringData.ID.kStringCharacterExpired);
			menuScene_.StartPopup(MenuScene.PopupIndex.kPopupCharacters);
			Singleton<UserManager>.Instance.ui_gold = 0;
			Singleton<UserManager>.Instance.ui_cash = 0;
			gameObject.SetActive(false);
			return;
		}
		
		// heartUse is incremented before the heart request is sent.
		int count = Singleton<UserManager>.Instance.heartUse;
		count ++;
		Singleton<UserManager>.Instance.heartUse = count;
		
		Debug.Log ("### Stage progress = " + Singleton<UserManager>.Instance.stage_progress);
		Singleton<UserManager>.Instance.SetScores(Singleton<UserManager>.Instance.stage_progress, ScoreIds.kStage);

		MenuScene.loading.SetActive(true);
		
		if(Singleton<GameManager>.Instance.useKakaoSDK)
        {
			Singleton<KakaoManager>.Instance.useHeart(1, new KakaoResponseHandler.CompleteDelegate(OnUseHeartComplete),
                                                  new KakaoResponseHandler.ErrorDelegate(menuScene_.OnKakaoError));
        }
        else
        {
			OnUseHeartComplete();
		}
	}
	
	void OnUseHeartComplete()
	{
		// The friend id is sent only when one is set and is_friend_human is true; otherwise it is
		// an empty string.
		string friend_id = string.Empty;
		
		if(Singleton<GameManager>.Instance.friend_id != null && Singleton<GameManager>.Instance.is_friend_human)
        {
			friend_id = Singleton<GameManager>.Instance.friend_id;
		}
		
		List<int> dropItems = new List<int>();
		
		// The items to use are those whose Mark child is active; the ad slot is never marked, so
		// it is not included.
		foreach (KeyValuePair<int,GameObject> item in itemList_)
		{
			bool mark = item.Value.transform.FindChild("Mark").gameObject.activeSelf;
			if(mark)
			{
				dropItems.Add(item.Key);
			}
		}
		
		Singleton<ServerManager>.Instance.StartGameRequest(friend_id, dropItems.ToArray(), stage_id_, OnStartGameRequestComplete, OnStartGameRequestError);
	}
	
	void OnStartGameRequestComplete(WWW www)
	{
		// Balances are read before ParsingUserData so the amount spent can be worked out
		// afterwards.
		int prev_gold = Singleton<UserManager>.Instance.gold;
		int prev_cash = Singleton<UserManager>.Instance.diamond;
		JSONNode root = JSONNode.Parse(www.text);
		Singleton<UserManager>.Instance.ParsingUserData(root);

		// A reply without a status stays at 500 and goes to MessageBoxNetworkError as a failure.
		int status = 500;
		if(root["status"] != null)
        {
            status = root["status"].AsInt;
        }
		if(status == 0)
		{
			CharInfo main_serve = Singleton<UserManager>.Instance.GetEquipCharacter(1);
            CharInfo sub_serve = Singleton<UserManager>.Instance.GetEquipCharacter(2);
			Singleton<GameManager>.Instance.main_serve = main_serve.charId;
            // The sub character id is -1 when slot 2 is empty.
            Singleton<GameManager>.Instance.sub_serve = sub_serve != null ? sub_serve.charId : -1;
			
			if(root["use_items"] != null)
			{
				for(int i = 0; i < root["use_items"].Count; i++)
				{
					// Each item id the server returns is applied and tracked as an analytics
					// event.
					Singleton<GameManager>.Instance.UseItem(root["use_items"][i].AsInt);
					Singleton<AnalyticsManager>.Instance.TrackEvent("Game", "Item", root["use_items"][i].Value, 0);
				}
			}
			
			if(root["treasureType"] != null)
			{
				// The treasure type and treasure each default to 0 when absent from the reply.
				Singleton<GameManager>.Instance.treasureType = root["treasureType"].AsInt;
			}
			else
			{
				Singleton<GameManager>.Instance.treasureType = 0;
			}
			
			if(root["treasure"] != null)
			{
				Singleton<GameManager>.Instance.treasure = root["treasure"].AsInt;
			}
			else
			{
				Singleton<GameManager>.Instance.treasure = 0;
            }

			Singleton<GameManager>.Instance.BuildStageGamble();
			
			// The ad-won item is applied on top of the items the server returned.
			if(Singleton<UserManager>.Instance.adFreeItem != -1)
			{
				Singleton<GameManager>.Instance.UseItem(Singleton<UserManager>.Instance.adFreeItem);
			}
			Singleton<UserManager>.Instance.IncreaseTryCount(stage_id_);
			Singleton<GameManager>.Instance.Init(stage_id_);
			menuScene_.StartGame();
			
			// Spend is the old balance minus the new one. For example, 1000 gold before and 700
			// after gives 300, tracked as -300; no event is sent when a balance is unchanged or
			// higher.
			prev_gold -= Singleton<UserManager>.Instance.gold;
			prev_cash -= Singleton<UserManager>.Instance.diamond;
			
			if(prev_gold > 0)
			{
				Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Gold", "Spend", "Item", -prev_gold);
			}
			
			if(prev_cash > 0)
			{
				Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Cash", "Spend", "Item", -prev_cash);
			}
		}
		else
		{
			menuScene_.MessageBoxNetworkError(status);
		}
	}

	void OnStartGameRequestError()
	{
		menuScene_.RetryConfirmBox();
	}
	
	protected override void OnClose()
	{
		// Clears the pending cost tallies before the base close.
		Singleton<UserManager>.Instance.ui_gold = 0;
		Singleton<UserManager>.Instance.ui_cash = 0;
		base.OnClose();
	}
	
	/// <summary>
	/// Rebuilds the tallies from scratch: every marked item owned 0 or fewer times subtracts its
	/// price from the cash or gold tally. Owned items cost nothing, and other currencies are
	/// ignored.
	/// </summary>
	void CalculateUIGold()
	{
		Singleton<UserManager>.Instance.ui_gold = 0;
		Singleton<UserManager>.Instance.ui_cash = 0;
		
		foreach (KeyValuePair<int,GameObject> item in itemList_)
		{
			int itemId = item.Key;
			
			stItemData itemData = ItemData.data[itemId];
			GameObject mark = item.Value.transform.FindChild("Mark").gameObject;
			
			if(mark.activeSelf && Singleton<UserManager>.Instance.items[itemId] <= 0)
			{
				if(itemData.currency == Currency.kCash)
				{
					Singleton<UserManager>.Instance.ui_cash -= itemData.price;
				}
				else if(itemData.currency == Currency.kGold)
				{
					Singleton<UserManager>.Instance.ui_gold -= itemData.price;
				}
			}
		}
	}
	
	void SetItem(GameObject go, int item_id, bool mark, bool countActive)
	{
		stItemData itemData = ItemData.data[item_id];
		UISprite price = go.transform.FindChild("Price").GetComponent<UISprite>();
		GameObject markObj = go.transform.FindChild("Mark").gameObject;
		GameObject count = go.transform.FindChild("Count").gameObject;
		
		if(itemData.currency == Currency.kCash)
		{
			// The price sprite name joins a currency prefix with the price, so a 300-gold item
			// uses gold_300.
			price.spriteName = "cash_" + itemData.price;
		}
		else if(itemData.currency == Currency.kGold)
		{
			price.spriteName = "gold_" + itemData.price;
		}
		
		markObj.SetActive(mark);
		
		if(Singleton<UserManager>.Instance.items[item_id] > 0 || countActive)
		{
			count.SetActive(true);

			int size = Singleton<UserManager>.Instance.items[item_id];
			
			// A marked item that is not auto-equipped shows one less than the owned count, so 3
			// owned and marked shows 2.
			if(itemData.auto_equip == false && mark == true)
			{
				size --;
			}
			
			GameManager.SetLabel(count.transform.FindChild("Label"), size);
		}
		else
		{
			count.SetActive(false);
		}
	}
}
