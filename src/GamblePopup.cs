/*
 * Runs a prize wheel for either the cash or the point gamble, chosen by gamble_type. Init fills
 * the board slots from GameManager's item list, and CheckTicket decides whether a spin is paid
 * with a ticket or with currency. ButtonGamble posts the spin to the server. OnPostGambleComplete
 * reduces the local balance and turns the board to the slot the server chose. OnSpinComplete then
 * applies the server's user data and opens the result popup. touch_enabled_ stays false from the
 * post until the spin ends or the request fails, so a second spin cannot start mid-animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamblePopup : BasePopup
{
	//////////////////////////////////////////////////////////////////////////

	public GambleType gamble_type;

	/// <summary>
	/// Cleared when a spin request is sent and set again on error or when the spin completes;
	/// IsTouchable reads it.
	/// </summary>
	bool touch_enabled_;

	GameObject result_popup_;

	GameObject pin_;
	GameObject board_;

	/// <summary>
	/// Server reply kept from OnPostGambleComplete until OnSpinComplete, which reads both the prize
	/// and the user data from it.
	/// </summary>
	SimpleJSON.JSONNode result_;

	/// <summary>
	/// True while the player holds a ticket of this gamble type; decides whether a spin costs a
	/// ticket or currency.
	/// </summary>
	bool ticket_;

	void Awake()
	{
		base.Awake();

		pin_ = panel_.transform.FindChild("Pin").gameObject;
		board_ = panel_.transform.FindChild("GambleBoard").gameObject;

		// The board sprite is chosen only here, so gamble_type must already be set when Awake
		// runs.
		if (gamble_type == GambleType.kGambleCash)
			board_.transform.GetComponent<UISprite>().spriteName = "board_cash";
		else
			board_.transform.GetComponent<UISprite>().spriteName = "board_point";
	}

	protected override void Init()
	{
		base.Init();

		touch_enabled_ = true;

		result_popup_ = menuScene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupGambleResult);

		CheckTicket();

		GiftItem[] items = (gamble_type == GambleType.kGambleCash) ?
			Singleton<GameManager>.Instance.cash_gamble_items : Singleton<GameManager>.Instance.point_gamble_items;

		// The board needs a child named Slot0, Slot1 and so on for every item index; FindChild
		// returns null for a missing name and reading .gameObject then throws.
		for (int i = 0; i < items.Length; ++i)
		{
			GameObject slot = board_.transform.FindChild(string.Format("Slot{0}", i)).gameObject;

			slot.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = items[i].GetSpriteIconName();

			// Gold, point and exp rewards show their amount in Value. Countable rewards show "X n"
			// in Quantity only when n is above 1, so a single capsule shows just its icon.
			switch (items[i].type)
			{
			case "gold":
			case "point":
			case "exp":
				{
					slot.transform.FindChild("Value").GetComponent<UILabel>().text = CTF.ToCommaString(items[i].value);
					slot.transform.FindChild("Quantity").GetComponent<UILabel>().text = string.Empty;
				}
				break;

			case "magic_capsule":
			case "cash":
			case "chocolate":
			case "heart":
			case "cash_gamble_ticket":
			case "point_gamble_ticket":
				{
					slot.transform.FindChild("Value").GetComponent<UILabel>().text = string.Empty;

					if (items[i].value > 1)
						slot.transform.FindChild("Quantity").GetComponent<UILabel>().text = "X " + CTF.ToCommaString(items[i].value);
					else
						slot.transform.FindChild("Quantity").GetComponent<UILabel>().text = string.Empty;
				}
				break;

			// Items are counted by their quantity field rather than by value.
			case "item":
				{
					slot.transform.FindChild("Value").GetComponent<UILabel>().text = string.Empty;

					if (items[i].quantity > 1)
						slot.transform.FindChild("Quantity").GetComponent<UILabel>().text = "X " + CTF.ToCommaString(items[i].quantity);
					else
						slot.transform.FindChild("Quantity").GetComponent<UILabel>().text = string.Empty;
				}
				break;

			default:
				{
					slot.transform.FindChild("Value").GetComponent<UILabel>().text = string.Empty;
					slot.transform.FindChild("Quantity").GetComponent<UILabel>().text = string.Empty;
				}
				break;
			}
		}
	}

	#region [ Virtual Functions ]

	public override bool IsTouchable()
	{
		if (!base.IsTouchable())
			return false;

		if (!touch_enabled_)
			return false;

		// Also blocks input while the result popup sits over this one.
		if (result_popup_.activeSelf)
			return false;

		return true;
	}

	#endregion

	#region [ Custom Functions ]

	/// <summary>
	/// A ticket always takes priority: while its count is above zero, the button and currency icon
	/// show the ticket. Called again after every spin, because a spin may use the last ticket or
	/// win a new one.
	/// </summary>
	public void CheckTicket()
	{
		if (gamble_type == GambleType.kGambleCash)
		{
			if (Singleton<UserManager>.Instance.cash_gamble_ticket > 0)
			{
				ticket_ = true;

				panel_.transform.FindChild("GambleButton").GetComponent<UISprite>().spriteName = "gamble_ticket";
				panel_.transform.FindChild("Currency").GetComponent<UISprite>().spriteName = "cash_gamble_ticket";
			}
			else
			{
				ticket_ = false;

				panel_.transform.FindChild("GambleButton").GetComponent<UISprite>().spriteName = "gamble_cash";
				panel_.transform.FindChild("Currency").GetComponent<UISprite>().spriteName = "cash";
			}
		}
		else
		{
			if (Singleton<UserManager>.Instance.point_gamble_ticket > 0)
			{
				ticket_ = true;

				panel_.transform.FindChild("GambleButton").GetComponent<UISprite>().spriteName = "gamble_ticket";
				panel_.transform.FindChild("Currency").GetComponent<UISprite>().spriteName = "point_gamble_ticket";
			}
			else
			{
				ticket_ = false;

				panel_.transform.FindChild("GambleButton").GetComponent<UISprite>().spriteName = "gamble_point";
				panel_.transform.FindChild("Currency").GetComponent<UISprite>().spriteName = "point";
			}
		}
	}

	#endregion

	#region [ Callback Functions ]

	// [Button] OnClick
	public void ButtonGamble()
	{
		if (!IsTouchable())
			return;

		// check enough cash or point (not during the gamble tutorial)
		if (Singleton<UserManager>.Instance.tutorial_gamble)
		{
			// Reached only when tutorial_gamble is true. With a ticket no balance is checked,
			// because the ticket pays.
			if (gamble_type == GambleType.kGambleCash)
			{
				if (!ticket_)
				{
					if (Singleton<UserManager>.Instance.diamond < Singleton<GameConfigManager>.Instance.cashGambleCost)
					{
						menuScene_.MessageBox(StringData.ID.kStringNotEnoughDiamond);
						menuScene_.StartPopup(MenuScene.PopupIndex.kPopupDiamond);
						// Not enough diamonds opens the diamond shop and closes this popup; the
						// point branch only shows a message and stays open.
						gameObject.SetActive(false);
						return;
					}
				}
			}
			else if (gamble_type == GambleType.kGamblePoint)
			{
				if (!ticket_)
				{
					if (Singleton<UserManager>.Instance.point < Singleton<GameConfigManager>.Instance.pointGambleCost)
					{
						menuScene_.MessageBox(StringData.ID.kStringNotEnoughPoint);
						return;
					}
				}
			}
		}

		// Locks input until OnSpinComplete or OnPostGambleError runs.
		touch_enabled_ = false;

		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		Singleton<ServerManager>.Instance.PostGamble(gamble_type, OnPostGambleComplete, OnPostGambleError);
	}

	void OnPostGambleComplete(WWW www)
	{
		result_ = SimpleJSON.JSONNode.Parse(www.text);

		// subtract cash or point
		if (Singleton<UserManager>.Instance.tutorial_gamble)
		{
			// The local balance is reduced using the ticket_ value from when the spin started,
			// because CheckTicket does not run again until OnSpinComplete.
			if (gamble_type == GambleType.kGambleCash)
			{
				if (ticket_)
					Singleton<UserManager>.Instance.cash_gamble_ticket--;
				else
				{
					Singleton<UserManager>.Instance.add_cash(-Singleton<GameConfigManager>.Instance.cashGambleCost);
					Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Cash", "Spend", "Gamble", -Singleton<GameConfigManager>.Instance.cashGambleCost);
				}
			}
			else
			{
				if (ticket_)
					Singleton<UserManager>.Instance.point_gamble_ticket--;
				else
					Singleton<UserManager>.Instance.point -= Singleton<GameConfigManager>.Instance.pointGambleCost;
			}
		}

		// gamble_item.slot is the board index the wheel must stop on.
		SimpleJSON.JSONNode gamble_item = result_["gamble_item"];

		Spin(gamble_item["slot"].AsInt);
	}

	void OnPostGambleError()
	{
		// Unlocks input so the player can try again.
		touch_enabled_ = true;
		menuScene_.RetryConfirmBox();
	}

	void Spin(int slot)
	{
		// The pin returns to a fixed rest position, then wobbles 0.01 on y in a 0.2 s ping-pong
		// loop until OnSpinComplete stops it.
		pin_.transform.localPosition = new Vector3(-198.0f, 178.0f, 0.0f);
		Hashtable args = new Hashtable();
		args["position"] = pin_.transform.position;
		args["y"] = 0.01f;
		args["time"] = 0.2f;
		args["loopType"] = "pingPong";
		args["easetype"] = iTween.EaseType.linear;
		iTween.MoveBy(pin_, args);

		// Each slot spans one eighth of a turn. RotateBy is relative, so the current angle, as a
		// fraction of a turn, is subtracted to make the stop angle absolute. Example: rotate 7,
		// slot 3, random 0.05, board at 90° (0.25) gives 7 + 0.375 + 0.05 − 0.25 = 7.175 turns.
		// The board ends at 0.425 of a turn, inside slot 3's range of 0.375 to 0.5.
		float slot_turn = 0.125f;
		// The integer Range excludes its maximum, so the wheel makes 5 to 9 full turns.
		int rotate = Random.Range(5, 10);
		// A random offset inside the slot makes the stop point vary while staying on the chosen
		// slot.
		float random = Random.Range(0.001f, slot_turn);
		float rotation = board_.transform.localEulerAngles.z / 360.0f;
		float turns = (float)rotate + slot_turn * slot + random - rotation;

		Hashtable board_args = new Hashtable();
		board_args["position"] = Vector3.zero;
		board_args["z"] = turns;
		board_args["time"] = 3.0f;
		board_args["islocal"] = true;
		board_args["easetype"] = iTween.EaseType.easeInOutQuad;
		// iTween sends OnSpinComplete to this popup's GameObject when the 3 s rotation ends.
		board_args["oncomplete"] = "OnSpinComplete";
		board_args["oncompletetarget"] = base.gameObject;
		iTween.RotateBy(board_, board_args);

		StartCoroutine(PlaySound_());
	}

	/// <summary>
	/// Loops the fast roulette sound for the first 1.5 s of the 3 s spin, then plays the slow sound
	/// once for the easing-out half.
	/// </summary>
	IEnumerator PlaySound_()
	{
		SoundData.ID sound_id = (gamble_type == GambleType.kGambleCash) ? SoundData.ID.kRouletteCash : SoundData.ID.kRoulettePoint;
		Singleton<SoundManager>.Instance.PlaySound(sound_id, true);
		yield return new WaitForSeconds(1.5f);
		Singleton<SoundManager>.Instance.StopSound(sound_id);
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kRouletteSlow, false);
	}

	void OnSpinComplete()
	{
		iTween.Stop(pin_);
		// User data from the server is applied only after the wheel stops, so balances change when
		// the prize is revealed.
		Singleton<UserManager>.Instance.ParsingUserData(result_);
		menuScene_.Popup(MenuScene.PopupIndex.kPopupGambleResult);

		GiftItem item = new GiftItem(result_["gamble_item"]["item"]);
		result_popup_.transform.GetComponent<GambleResultPopup>().Init2(item, GambleResultPopup.ResultType.ResultGamble);

		touch_enabled_ = true;

		CheckTicket();

		// Only cash, chocolate, gold, magic capsule and heart prizes are reported to analytics.
		if (item.type == "cash" || item.type == "chocolate")
		{
			Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Cash", "Earn", "Gamble", item.value);
		}
		else if (item.type == "gold")
		{
			Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Gold", "Earn", "Gamble", item.value);
		}
		else if (item.type == "magic_capsule")
		{
			Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Magic Capsule", "Earn", "Gamble", item.value);
		}
		else if (item.type == "heart")
		{
			Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Heart", "Earn", "Gamble", item.value);
		}
	}

	#endregion
}
