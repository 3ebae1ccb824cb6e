/*
 * Drives the menu's shops and rewards through the running engine against the in-process game
 * server, checking both the client's UserManager values and the server's User record. A private
 * SignIn boots the start scene, seeds the server user before the engine runs, waits for the menu
 * and stores it in a static field that the popup, slot and message helpers all read. Each test
 * taps buttons or calls handlers directly, then waits with Until for a popup, message box or value
 * to change. Tests that change shared static state (UNITY_HOSTS, Tables.Events,
 * Tables.LatestVersion, GameServerHost.Random or UtcNow) either restore it in finally or reset it
 * in the next SignIn.
 */
using System;
using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

/// The shops, the gamble, the characters, the free gift, the attendance, the special store and the top bar.
public class ShopTests
{
	/// <summary>
	/// Set by SignIn and read by every helper, so helpers always act on the menu of the latest
	/// sign-in; being static, it also outlives the test that set it.
	/// </summary>
	static MenuScene menu;

	/// Signs in a user who has played stage 0 and done the tutorials (no attendance today unless asked).
	static MenuScene SignIn(Action<User> setup = null, bool attendance = false, bool special = false)
	{
		if (menu)	// the last menu's diamond shop leaves the billing events
			menu.GetPopupGameObject(MenuScene.PopupIndex.kPopupDiamond).SetActive(false);
		Play.Boot("StartScene");
		// Replaces any FixedSlot left by a gamble test, so the server's random picks are not
		// pinned to one slot here.
		GameServerHost.Random = new System.Random();
		User u = GameServerHost.Users.GetOrCreate(KakaoStandIn.LocalUserId);
		u.stage_scores[0] = 100;
		u.gifts.Clear();
		// The special store is already marked bought unless the test asks for it, which keeps it
		// from popping up over the menu.
		u.special_bought = !special;
		u.tutorial_gamble = u.tutorial_skill = true;
		// Stamping today's server date as the last attendance day means no attendance reward is
		// due at sign-in.
		if (!attendance)
			u.last_day = GameServerHost.UtcNow().ToString("yyyy-MM-dd");
		// Runs after the defaults and before the engine reaches the menu, so the setup can
		// override any of them and the client loads its values.
		setup?.Invoke(u);
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "MenuScene"), "the menu was not reached");
		Engine.Step(5);
		menu = GameObject.Find("Menu").GetComponent<MenuScene>();
		return menu;
	}

	/// <summary>
	/// Fails if the condition is never met, then gives three more frames for follow-up work and
	/// fails on any exception the engine recorded.
	/// </summary>
	static void Until(Func<bool> done)
	{
		Assert.True(Engine.RunUntil(done));
		Engine.Step(3);
		Assert.Empty(Engine.Exceptions);
	}

	static GameObject Popup(MenuScene.PopupIndex index) => menu.GetPopupGameObject(index);
	static T Opened<T>(MenuScene.PopupIndex index) where T : Component
	{
		// Also waits for the loading overlay to hide, so the popup's request has been answered
		// before its component is read.
		Until(() => Popup(index).activeSelf && !MenuScene.loading.activeSelf);
		return Popup(index).GetComponent<T>();
	}
	/// <summary>
	/// Null while the message box is hidden, so waiting for a non-null Message waits for any
	/// message at all.
	/// </summary>
	static string Message => menu.message_box.activeSelf ? menu.message_box.transform.FindChild("Message").GetComponent<UILabel>().text : null;
	static void CloseMessage()
	{
		menu.ButtonCloseMessageBox();
		Until(() => !menu.message_box.activeSelf);
	}
	static void Confirm()
	{
		GameObject ok = menu.confirm_box.transform.FindChild("OK").gameObject;
		// Invokes the OK button's click listener directly rather than simulating a tap.
		UIEventListener.Get(ok).onClick(ok);
		Until(() => !menu.confirm_box.activeSelf);
	}
	static GameObject Slot(MenuScene.PopupIndex index, int i) => Popup(index).transform.FindChild("Panel/ScrollView/Grid/Slot" + i).gameObject;
	static string Str(StringData.ID id) => GameManager.GetString(id);

	[Fact]
	public void DiamondPurchaseIsAnsweredUnpaidAndARefusedPaidOneGivesNothing()
	{
		SignIn();
		// Default sign-in gives 500 diamonds and 5000 gold, the base for the numbers asserted
		// below.
		menu.ButtonCash();
		Opened<DiamondPopup>(MenuScene.PopupIndex.kPopupDiamond);
		Slot(MenuScene.PopupIndex.kPopupDiamond, 1).SendMessage("OnClick");
		Until(() => Message != null);
		Assert.Contains("not completed", Message);
		CloseMessage();

		// paid by the store, refused by the server (-30): no diamonds, no "purchase complete"
		int diamonds = Play.ServerUser.diamond;
		GoogleIAB.AnswerPaidForTest(new GooglePurchase { productId = "dia_3300", originalJson = "{}", signature = "x" });
		Until(() => !MenuScene.loading.activeSelf);
		Assert.Equal(diamonds, Play.ServerUser.diamond);
		// Checks the client as well as the server, so a refused purchase must not be credited
		// locally either.
		Assert.Equal(diamonds, UserManager.Instance.diamond);
		Assert.NotEqual(Str(StringData.ID.kStringPurchaseDiamond), Message);
	}

	[Fact]
	public void AServerErrorOnAPaidDiamondPurchaseShowsABoxWhoseOkQuitsAndTheShopResendsItOnce()
	{
		SignIn();
		menu.ButtonCash();
		Opened<DiamondPopup>(MenuScene.PopupIndex.kPopupDiamond);
		string hosts = Environment.GetEnvironmentVariable("UNITY_HOSTS");
		// Points the game at port 1 on loopback, where this test expects no server, so the
		// purchase request fails.
		Environment.SetEnvironmentVariable("UNITY_HOSTS", "config-server.example=127.0.0.1:1");
		try {
			GoogleIAB.AnswerPaidForTest(new GooglePurchase { productId = "dia_1100", originalJson = "{}", signature = "x" });
			Until(() => Message != null);
		} finally {
			// Restored in finally so later tests still reach the server even if the wait above
			// fails.
			Environment.SetEnvironmentVariable("UNITY_HOSTS", hosts);
		}
		Assert.Equal(Str(StringData.ID.kStringErrorBuyCash), Message);
		// Cleared before the tap so the assertion below can only pass because of the OK button.
		Engine.QuitRequested = false;
		GameObject ok = menu.message_box.transform.FindChild("OK").gameObject;
		UIEventListener.Get(ok).onClick(ok);
		Assert.True(Engine.QuitRequested);
		Engine.QuitRequested = false;

		// not consumed: after the restart the shop sends it again, once; the (refused) reply brings the server's values
		foreach (int diamonds in new[] { 700, 500 }) {
			SignIn();
			Play.ServerUser.pcash = 700;
			menu.ButtonCash();
			Opened<DiamondPopup>(MenuScene.PopupIndex.kPopupDiamond);
			Engine.Step(30);
			Assert.Equal(diamonds, UserManager.Instance.diamond);
		}
	}

	[Fact]
	public void GoldIsBoughtWithDiamondsAndShortDiamondsSwitchToTheDiamondShop()
	{
		SignIn();
		menu.ButtonGold();
		Opened<GoldPopup>(MenuScene.PopupIndex.kPopupGold);
		Slot(MenuScene.PopupIndex.kPopupGold, 1).SendMessage("OnClick");
		Confirm();
		// Slot 1 adds 11000 to the starting 5000 gold and takes 100 of the starting 500 diamonds,
		// leaving 16000 and 400.
		Until(() => UserManager.Instance.gold == 5000 + 11000);
		Assert.Equal(16000, Play.ServerUser.gold);
		Assert.Equal(400, UserManager.Instance.diamond);

		// Slot 4 costs more than the 400 diamonds left, so no confirm box appears. Instead a
		// message shows, and the gold shop is swapped for the diamond shop.
		Slot(MenuScene.PopupIndex.kPopupGold, 4).SendMessage("OnClick");
		Until(() => Message != null);
		Assert.Equal(Str(StringData.ID.kStringNotEnoughDiamond), Message);
		Assert.True(Popup(MenuScene.PopupIndex.kPopupDiamond).activeSelf);
		Assert.False(Popup(MenuScene.PopupIndex.kPopupGold).activeSelf);
	}

	[Fact]
	public void ARunningGoldEventShowsItsBannerAndCountdownAndGivesItsBonus()
	{
		// The gold event ends two hours after the server's current time, so once running, its
		// countdown reads 1:59 and some seconds.
		Tables.Events.Add(("shop_gold", GameServerHost.UtcNow().AddHours(2)));
		try {
			SignIn();
			Until(() => Play.Label("UserInterface/BottomRight/EventBonusGold/Timer").StartsWith("1:59:"));
			Transform banners = menu.transform.FindChild("UserInterface/BottomRight");
			// Waits until the banner has moved to its x position. Only the gold event exists, so
			// the cash banner must stay hidden.
			Until(() => banners.FindChild("EventBonusGold").localPosition.x == -183f);
			Assert.False(banners.FindChild("EventBonusCash").gameObject.activeSelf);
			menu.ButtonGold();
			Opened<GoldPopup>(MenuScene.PopupIndex.kPopupGold);
			// The slot's event bonus label shows the extra 1000 gold, formatted with a thousands
			// separator.
			Assert.Equal("+1,000", Slot(MenuScene.PopupIndex.kPopupGold, 1).GetComponent<CashShopSlot>().eventBonus.transform.FindChild("Label").GetComponent<UILabel>().text);
			Slot(MenuScene.PopupIndex.kPopupGold, 1).SendMessage("OnClick");
			Confirm();
			// 5000 starting gold plus the slot's 11000 and the event's 1000.
			Until(() => UserManager.Instance.gold == 5000 + 12000);
		} finally {
			// Tables.Events is static, so it is emptied even when an assertion fails.
			Tables.Events.Clear();
		}
	}

	[Fact]
	public void HeartsAreBoughtInTheHeartShopAndShortPointsRefuse()
	{
		SignIn(u => { u.heart = 1; u.point = 50; });
		menu.ButtonHeart();
		Opened<HeartPopup>(MenuScene.PopupIndex.kPopupHeart);
		Slot(MenuScene.PopupIndex.kPopupHeart, 0).SendMessage("OnClick");
		Confirm();
		// Slot 0 takes the hearts from 1 to 6 and costs 10 diamonds, so 500 becomes 490 on the
		// server.
		Until(() => UserManager.Instance.heart == 6);
		Assert.Equal(490, Play.ServerUser.diamond);

		Slot(MenuScene.PopupIndex.kPopupHeart, 2).SendMessage("OnClick");
		Until(() => Message != null);
		Assert.Equal(Str(StringData.ID.kStringNotEnoughPoint), Message);
		// With only 50 points, slot 2 is refused before any confirm box, and the server's points
		// stay untouched.
		Assert.False(menu.confirm_box.activeSelf);
		Assert.Equal(50, Play.ServerUser.point);

		// a bundle with a decoration is refused in its slot once owned
		CloseMessage();
		Slot(MenuScene.PopupIndex.kPopupHeart, 5).SendMessage("OnClick");
		Confirm();
		// Buying the bundle in slot 5 sets the first decoration flag on the client.
		Until(() => UserManager.Instance.decorations[0]);
		Slot(MenuScene.PopupIndex.kPopupHeart, 5).SendMessage("OnClick");
		// The second tap on slot 5 is refused at once, with no wait, because the decoration is
		// already owned.
		Assert.Equal(Str(StringData.ID.kStringOwnItem), Message);
	}

	static void Gamble(GambleType type, int slot)
	{
		// The server's random source is pinned so the wheel lands on the chosen slot.
		GameServerHost.Random = new FixedSlot(slot);
		menu.ButtonGamble();
		GambleSelectPopup select = Opened<GambleSelectPopup>(MenuScene.PopupIndex.kPopupGambleSelect);
		if (type == GambleType.kGambleCash) select.ButtonCashGamble(); else select.ButtonPointGamble();
		MenuScene.PopupIndex index = type == GambleType.kGambleCash ? MenuScene.PopupIndex.kPopupGambleCash : MenuScene.PopupIndex.kPopupGamblePoint;
		Opened<GamblePopup>(index).ButtonGamble();
	}

	/// <summary>
	/// Always returns the fixed slot, shifted by the lower bound when one is given. The upper bound
	/// is ignored, so the slot must be valid for whatever range the server asks for.
	/// </summary>
	class FixedSlot : System.Random
	{
		readonly int slot;
		public FixedSlot(int slot) { this.slot = slot; }
		public override int Next(int maxValue) => slot;
		public override int Next(int minValue, int maxValue) => minValue + slot;
	}

	[Fact]
	public void TheWheelStopsOnTheServersSlotAndShowsTheWonItem()
	{
		SignIn();
		Gamble(GambleType.kGambleCash, 3);
		GameObject result = Popup(MenuScene.PopupIndex.kPopupGambleResult);
		Until(() => result.activeSelf);
		Goods won = Tables.CashGamble[3];
		// The result label must match the label built from the same goods entry after a round trip
		// through JSON.
		Assert.Equal(new GiftItem(SimpleJSON.JSONNode.Parse(won.ToJson().ToJsonString())).ToLabelString(), result.transform.FindChild("Panel/Label").GetComponent<UILabel>().text);
		// The cash gamble cost 50 of the 500 diamonds.
		Assert.Equal(450, UserManager.Instance.diamond);
		float z = Popup(MenuScene.PopupIndex.kPopupGambleCash).transform.FindChild("Panel/GambleBoard").localEulerAngles.z;
		// Folds the wheel's z angle into 0 to 359 degrees and splits it into 45-degree sectors.
		// For example, z = -200 gives 160, and 160 / 45 truncates to 3, the chosen slot.
		Assert.Equal(3, (int)(((z % 360) + 360) % 360 / 45));
	}

	[Fact]
	public void PointGambleSpendsPointsAndShortPointsRefuse()
	{
		SignIn(u => u.point = 150);
		Gamble(GambleType.kGamblePoint, 0);
		Until(() => Popup(MenuScene.PopupIndex.kPopupGambleResult).activeSelf);
		// The point gamble costs 100, so 150 points become 50. The second spin is then refused,
		// and the server still holds 50.
		Assert.Equal(50, UserManager.Instance.point);
		Popup(MenuScene.PopupIndex.kPopupGambleResult).GetComponent<GambleResultPopup>().ButtonClose();
		Until(() => !Popup(MenuScene.PopupIndex.kPopupGambleResult).activeSelf);
		Popup(MenuScene.PopupIndex.kPopupGamblePoint).GetComponent<GamblePopup>().ButtonGamble();
		Assert.Equal(Str(StringData.ID.kStringNotEnoughPoint), Message);
		Assert.Equal(50, Play.ServerUser.point);
	}

	[Fact]
	public void CharactersAreRentedBoughtUpgradedEquippedAndASkillUpgraded()
	{
		SignIn(u => { u.gold = 50000; u.pcash = 3000; u.magic_capsule = 10; });
		menu.ButtonCharacters();
		CharactersPopup chars = Opened<CharactersPopup>(MenuScene.PopupIndex.kPopupCharacters);
		// Each selection hands ButtonCharacter a new empty GameObject named Character followed by
		// the index; no object from the popup is used.
		Func<int, GameObject> icon = i => new GameObject("Character" + i);

		chars.ButtonCharacter(icon(1));
		chars.ButtonCharge();
		Until(() => Message != null);
		// Renting (ButtonCharge) leaves character 1 borrowed on the client and gives it an expiry
		// on the server.
		Assert.Equal(CharInfo.Status.kBorrow, UserManager.Instance.characters[1].status);
		Assert.NotNull(Play.ServerUser.characters[1].expire);
		CloseMessage();

		chars.ButtonCharacter(icon(2));
		chars.ButtonBuy();
		Until(() => Message != null);
		Assert.True(Play.ServerUser.characters[2].Owned);
		CloseMessage();

		// Character 2, still selected after the purchase, goes to equip slot 1. Character 0 is
		// then selected and goes to slot 2.
		chars.ButtonEquip1();
		Until(() => UserManager.Instance.characters[2].equip == 1);
		chars.ButtonCharacter(icon(0));
		chars.ButtonEquip2();
		Until(() => UserManager.Instance.characters[0].equip == 2);
		Assert.Equal(1, Play.ServerUser.characters[2].equip);
		Assert.Equal(2, Play.ServerUser.characters[0].equip);

		// Upgrades the selected character, character 0, from level 1 to 2 on both the server and
		// the client.
		chars.ButtonUpgrade();
		Until(() => Message != null);
		Assert.Equal(2, Play.ServerUser.characters[0].level);
		Assert.Equal(2, (int)UserManager.Instance.characters[0].level);
		CloseMessage();

		// Opens the skill popup for skill 0 of the selected character 0; the upgrade raises that
		// skill to level 1.
		chars.ButtonSkill0();
		UpgradeSkillPopup skill = Opened<UpgradeSkillPopup>(MenuScene.PopupIndex.kPopupUpgradeSkill);
		skill.ButtonUpgrade();
		Until(() => Message != null);
		Assert.Equal(1, Play.ServerUser.characters[0].skill_levels[0]);
		Assert.Equal(1, (int)UserManager.Instance.characters[0].skill_levels[0]);
	}

	[Fact]
	public void TheDailyFreeGiftIsShownOnceAndThenSaysVisitTomorrow()
	{
		SignIn();
		UserInterface ui = menu.transform.FindChild("UserInterface").GetComponent<UserInterface>();
		Assert.True(ui.gift.activeSelf);
		ui.ButtonFreeGift();
		GameObject result = Popup(MenuScene.PopupIndex.kPopupGambleResult);
		Until(() => result.activeSelf && !MenuScene.loading.activeSelf);
		// Claiming clears the server's free-gift flag and hides the menu's gift icon, and the
		// result popup shows a non-empty label.
		Assert.False(Play.ServerUser.freeGift);
		Assert.False(ui.gift.activeSelf);
		Assert.NotEqual("", result.transform.FindChild("Panel/Label").GetComponent<UILabel>().text);
		ui.ButtonFreeGift();
		Assert.Equal(Str(StringData.ID.kStringVisitTomorrow), Message);
	}

	[Fact]
	public void WithNoAdTheMenuShowsNoneAndTheAdNetworksRewardsAreCreditedAndShown()
	{
		SignIn(u => PlayerPrefs.SetInt("heart_use", 4));
		Assert.Equal(1, UserManager.Instance.heartUse);	// three hearts' turn taken, no video to show
		GameObject result = Popup(MenuScene.PopupIndex.kPopupGambleResult);
		Assert.False(result.activeSelf);
		Assert.Equal(500, Play.ServerUser.pcash);

		// A rewarded video of 20 diamonds raises the server's 500 to 520 and shows the reward in
		// the gamble result popup.
		IronSourceEvents.RaiseForTest(nameof(IronSourceEvents.onRewardedVideoAdRewardedEvent), new IronSourcePlacement("DefaultRewardedVideo", "Diamond", 20));
		Until(() => result.activeSelf && !MenuScene.loading.activeSelf);
		Assert.Equal(520, Play.ServerUser.pcash);
		Assert.Equal(new GiftItem { type = "cash", value = 20 }.ToLabelString(), result.transform.FindChild("Panel/Label").GetComponent<UILabel>().text);

		// An offerwall credit of 5 adds to the 520, giving 525, and the result popup is reused for
		// its label.
		IronSourceEvents.RaiseForTest(nameof(IronSourceEvents.onOfferwallAdCreditedEvent), new Dictionary<string, object> { ["credits"] = 5, ["totalCredits"] = 5 });
		Until(() => UserManager.Instance.diamond == 525);
		Assert.Equal(new GiftItem { type = "cash", value = 5 }.ToLabelString(), result.transform.FindChild("Panel/Label").GetComponent<UILabel>().text);
	}

	[Fact]
	public void TheAttendanceRewardIsShownOnEnteringTheMenu()
	{
		SignIn(attendance: true);
		GameObject popup = Popup(MenuScene.PopupIndex.kPopupAttendance);
		Until(() => popup.activeSelf);
		Assert.Equal(GameConfigManager.Instance.attendanceRewards[0].ToLabelString(), popup.transform.FindChild("Panel/ItemName").GetComponent<UILabel>().text);
		// The first attendance reward is shown by name; the server's gold goes from 5000 to 6000.
		Assert.Equal(6000, Play.ServerUser.gold);
	}

	[Fact]
	public void TheSpecialStoreSellsItsPackageOrSendsToTheDiamondShop()
	{
		// With 4000 diamonds, the package leaves 500, so it costs 3500 here.
		SignIn(u => u.pcash = 4000, special: true);
		GameObject store = Popup(MenuScene.PopupIndex.kPopupSpecialStore);
		Until(() => store.activeSelf);
		store.GetComponent<SpecialStorePopup>().ButtonPurchase();
		Confirm();
		Until(() => !store.activeSelf);
		Assert.True(Play.ServerUser.special_bought);
		Assert.Equal(500, UserManager.Instance.diamond);

		// Reopened with 500 diamonds, the store refuses at once and sends the player to the
		// diamond shop.
		menu.StartPopup(MenuScene.PopupIndex.kPopupSpecialStore);
		store.GetComponent<SpecialStorePopup>().ButtonPurchase();
		Assert.Equal(Str(StringData.ID.kStringNotEnoughDiamond), Message);
		Opened<DiamondPopup>(MenuScene.PopupIndex.kPopupDiamond);
	}

	[Fact]
	public void TheSpecialStorePopsUpOnlyOnceADay()
	{
		SignIn(special: true);
		Until(() => Popup(MenuScene.PopupIndex.kPopupSpecialStore).activeSelf);
		// Reloading the start scene signs the same user in again without booting anew, so the same
		// server record and day apply.
		Engine.LoadScene("StartScene");   // signing in again the same day
		Until(() => Engine.SceneName == "MenuScene");
		Engine.Step(30);
		Assert.False(GameObject.Find("Menu").GetComponent<MenuScene>().GetPopupGameObject(MenuScene.PopupIndex.kPopupSpecialStore).activeSelf);
	}

	[Theory]
	[InlineData(2, true)]
	[InlineData(1, false)]
	public void TheUpdateButtonShowsWhenTheConfigNamesANewerVersion(int latest, bool shown)
	{
		// The menu compares this configured version with its own; 2 shows the update button and 1
		// does not.
		Tables.LatestVersion = latest;
		try {
			SignIn();
			Assert.Equal(shown, GameObject.Find("Menu").transform.FindChild("UserInterface").GetComponent<UserInterface>().updateButton.activeSelf);
		} finally {
			// Set back to 1 in finally because Tables is shared by every test.
			Tables.LatestVersion = 1;
		}
	}

	[Fact]
	public void TheTopBarFollowsTheUsersValuesAndAHeartComesBack()
	{
		SignIn(u => u.heart = 3);
		// Values written straight into UserManager must reach the top bar labels, with gold
		// formatted with a thousands separator.
		UserManager.Instance.gold = 7777;
		UserManager.Instance.point = 321;
		Until(() => Play.Label("UserInterface/TopRight/Gold/Label") == "7,777");
		Assert.Equal("321", Play.Label("UserInterface/TopRight/Point/Label"));
		Assert.Equal("3", Play.Label("UserInterface/TopRight/Heart/Label"));
		// A regeneration start one second in the past is already due. One heart comes back, and
		// the start moves forward by exactly one interval, to due plus heartRegenInterval.
		int due = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1;
		UserManager.Instance.heart_regen_starts_at = due;
		Until(() => Play.Label("UserInterface/TopRight/Heart/Label") == "4");
		Assert.Equal(due + GameConfigManager.Instance.heartRegenInterval, UserManager.Instance.heart_regen_starts_at);
	}
}
