/*
 * Runs the menu against GameServerHost's user store and checks the stage flow end to end. It
 * covers which map buttons open, the chef and ready popups that start a game and spend a heart,
 * and the shops that open instead when hearts are gone or the main chef has expired. It also
 * covers the ranking and time-limit boards, the reward claims on their results, the back key,
 * unlocking the ranking by clearing stages, and the tutorial. Helpers sign in with a prepared
 * server user, find popups under the menu's Popup node, and confirm that a game start requested
 * LoadingScene with the expected stage.
 */
using System.Globalization;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>The map, the helper chef and stage-ready popups, the ranking and time-limit boards and results, the tutorial.</summary>
public class StageTests
{
	/// <summary>Signs in as a user the server already holds, set up by `setup` (today's attendance taken, no gifts waiting).</summary>
	static MenuScene SignInAs(System.Action<User> setup)
	{
		// The server user is edited after Boot but before RunUntil drives the sign-in, so the menu
		// is built from the edited values.
		Play.Boot("StartScene");
		User user = GameServerHost.Users.GetOrCreate(KakaoStandIn.LocalUserId);
		// The date comes from GameServerHost's clock, not the machine's, and uses the invariant
		// culture so the format never depends on the locale.
		user.last_day = GameServerHost.UtcNow().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		user.gifts.Clear();
		setup(user);
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "MenuScene"), "the menu was not reached");
		// A few extra frames let the menu finish starting up, so an exception thrown then fails
		// here rather than later in a test.
		Engine.Step(5);
		Assert.Empty(Engine.Exceptions);
		return GameObject.Find("Menu").GetComponent<MenuScene>();
	}

	/// <summary>
	/// Names may be nested paths such as NotificationPanel/MessageBoxBrown/OK.
	/// </summary>
	static GameObject Popup(string name) => GameObject.Find("Menu").transform.FindChild("Popup/" + name).gameObject;

	/// <summary>
	/// Opening counts as done only once the scroll view holds at least one RankingFriendSlot row
	/// and the popup takes touches. That makes Open fit only the board popups, whose rows are of
	/// that type. The index is named in the failure message.
	/// </summary>
	static T Open<T>(MenuScene menu, MenuScene.PopupIndex index) where T : BasePopup
	{
		menu.StartPopup(index);
		T popup = menu.GetPopupGameObject(index).GetComponent<T>();
		Assert.True(Engine.RunUntil(() => Rows<RankingFriendSlot>(popup.name).Length > 0 && popup.IsTouchable()), index + " did not open");
		return popup;
	}

	/// <summary>
	/// GetComponentsInChildren skips inactive children by default, so hidden rows are not counted.
	/// </summary>
	static T[] Rows<T>(string popup) where T : Component =>
		Popup(popup).transform.FindChild("Panel/ScrollView").GetComponentsInChildren<T>();

	/// <summary>
	/// A started game shows up as a request for LoadingScene; the stage is read from GameManager
	/// after that request, and any exception logged on the way fails the test.
	/// </summary>
	static void Started(int stage)
	{
		Assert.True(Engine.RunUntil(() => Engine.LastRequestedScene == "LoadingScene"), "the game did not start");
		Assert.Equal(stage, GameManager.Instance.game_stage);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheMapShowsAButtonForEachStageOpenUpToProgressAndBelowTheLock()
	{
		// With stages 0 and 1 scored, stage 2 is the one in progress and every stage from 3 on is
		// locked.
		SignInAs(u => { u.stage_scores[0] = 5000; u.stage_scores[1] = 7000; });
		Transform map = GameObject.Find("Menu").transform.FindChild("MapScrollView");
		Assert.Equal("map", map.FindChild("ScrollMap0").GetComponent<UISprite>().spriteName);   // stage_lock 15: the next segment is shut
		Assert.Equal("map_gray", map.FindChild("ScrollMap1").GetComponent<UISprite>().spriteName);
		StageButton[] buttons = map.GetComponentsInChildren<StageButton>();
		Assert.Equal(15, buttons.Length);
		for (int i = 0; i < 15; i++) {
			// Buttons are matched by their object name, which is the stage index as text, not by
			// their order in the array; for i = 2 the label reads "3", for i = 3 it is empty.
			StageButton b = System.Array.Find(buttons, x => x.name == i.ToString());
			Assert.Equal(i <= 2 ? (i + 1).ToString() : "", b.stage_number.text);   // a release build hides the locked stages' numbers
			Assert.Equal(i <= 2, b.GetComponent<BoxCollider>().enabled);   // and their buttons refuse the tap
			Assert.Equal(i < 2 ? "stage_point_clear" : i == 2 ? "stage_point_progress" : "stage_point_lock", b.point.spriteName);
			Assert.Equal(i == 4 || i == 9 || i == 14, b.stage_clear_reward.activeSelf);   // the server's first-clear rewards
		}
		Assert.Equal("magic_capsule", System.Array.Find(buttons, x => x.name == "4").stage_clear_reward.GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void EveryStageHintsOnlyBoostersTheReadyPopupOffers()
	{
		// The stage index is loaded directly, with no scene, and every help_items entry of every
		// stage is checked; negative entries are let through.
		CookingTaskForce.CTFStage.LoadStageIndex();
		int[] offered = { 0, 1, 2, 3, 4, 5, 7, 8, 15, 17 };   // StageReadyPopup's item slots
		Assert.All(CookingTaskForce.CTFStage.kStageIndex.SelectMany(index => index.help_items), item => Assert.True(item < 0 || offered.Contains(item)));
	}

	[Fact]
	public void AStageStartsWithAHelperChefAndBoostersAndSpendsAHeart()
	{
		// Only stage 0 is scored, so stage 1 is the open stage tapped below, and the tap opens the
		// chef popup before the ready popup.
		MenuScene menu = SignInAs(u => u.stage_scores[0] = 5000);
		User user = Play.ServerUser;
		GameObject.Find("Menu").transform.FindChild("MapScrollView/1").GetComponent<StageButton>().Button();
		Assert.True(Engine.RunUntil(() => Rows<ChefSlot>("ChefPopup").Length > 0));
		ChefSlot chef = Rows<ChefSlot>("ChefPopup")[0];   // friends first, the highest chef first
		Assert.Equal("Joon", chef.transform.FindChild("LabelNickname").GetComponent<UILabel>().text);
		chef.OnClick();
		StageReadyPopup ready = Popup("StageReadyPopup").GetComponent<StageReadyPopup>();
		// The failure message lists the exceptions logged while waiting.
		Assert.True(Engine.RunUntil(() => ready.gameObject.activeSelf && ready.IsTouchable()), string.Join("\n", Engine.Exceptions));
		Assert.Equal(1, GameManager.Instance.game_stage);
		Transform items = Popup("StageReadyPopup").transform.FindChild("Panel/Item");
		ready.ButtonItem(items.FindChild("Item8").gameObject);   // the security alarm: bought outright
		GameObject ok = Popup("NotificationPanel/MessageBoxBrown/OK");
		// The purchase waits on a confirmation box; its OK handler is invoked through the
		// UIEventListener delegate, as a tap would.
		UIEventListener.Get(ok).onClick(ok);
		// Slot Item8 maps to items index 7, so that count reaching 1 shows the purchase reached
		// UserManager.
		Assert.True(Engine.RunUntil(() => UserManager.Instance.items[7] == 1));
		// The message box must be closed and the ready popup touchable again before the next item
		// tap.
		menu.ButtonCloseMessageBox();
		Engine.RunUntil(() => ready.IsTouchable());
		ready.ButtonItem(items.FindChild("Item0").gameObject);   // the extra tray, bought at the start
		// Gold is read after the alarm purchase, so the 1000 drop checked below is the extra
		// tray's price alone, charged at the start.
		int gold = user.gold;
		ready.ButtonStart();
		Started(1);
		Assert.Equal(4, user.heart);
		Assert.Equal(gold - 1000, user.gold);
		// The extra tray reaches the game as booster_grandma_space 1.
		Assert.Equal(1, GameManager.Instance.booster_grandma_space);
		Assert.Contains(7, user.items);
		// The chosen chef's id is recorded on the server user as a helper for this game.
		Assert.Contains("90000012", user.help_game_friends);
	}

	[Theory]
	[InlineData(MenuScene.PopupIndex.kPopupChef)]
	[InlineData(MenuScene.PopupIndex.kPopupRankingReady)]
	[InlineData(MenuScene.PopupIndex.kPopupTimeLimitReady)]
	public void WithNoHeartsEachStartOpensTheHeartShop(MenuScene.PopupIndex from)
	{
		// Zero hearts, with regeneration starting at long.MaxValue, keeps the count from refilling
		// during the test.
		MenuScene menu = SignInAs(u => { u.stage_scores[0] = 5000; u.heart = 0; u.heart_regen_starts_at = long.MaxValue; });
		StartAndExpect(menu, from, "HeartPopup");
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>Starts from the map's stage 1 (kPopupChef) or a ready popup; expects `shop` to open in the game's place.</summary>
	static void StartAndExpect(MenuScene menu, MenuScene.PopupIndex from, string shop)
	{
		if (from == MenuScene.PopupIndex.kPopupChef) {
			GameObject.Find("Menu").transform.FindChild("MapScrollView/1").GetComponent<StageButton>().Button();
		} else {
			menu.StartPopup(from);
			BasePopup ready = menu.GetPopupGameObject(from).GetComponent<BasePopup>();
			Assert.True(Engine.RunUntil(() => ready.IsTouchable()));
			ready.SendMessage("ButtonStart");
		}
		Assert.True(Engine.RunUntil(() => Popup(shop).activeSelf));
		// Sixty more frames check that the shop stays up and does not give way to the game.
		Engine.Step(60);
		Assert.True(Popup(shop).activeSelf);
		// With the shop open the menu camera must be off, and the popup the start came from must
		// have closed.
		Assert.False(GameObject.Find("Menu").transform.FindChild("Camera").GetComponent<UICamera>().enabled, "the menu takes taps under " + shop);
		Assert.False(menu.GetPopupGameObject(from).activeSelf);
		Assert.NotEqual("LoadingScene", Engine.LastRequestedScene);
	}

	[Theory]
	[InlineData(MenuScene.PopupIndex.kPopupChef)]
	[InlineData(MenuScene.PopupIndex.kPopupRankingReady)]
	[InlineData(MenuScene.PopupIndex.kPopupTimeLimitReady)]
	public void AnExpiredMainChefSendsEachStartToTheCharactersPopup(MenuScene.PopupIndex from)
	{
		MenuScene menu = SignInAs(u => {
			u.stage_scores[0] = 5000;
			// Character 0 is unequipped, and character 1 becomes the one GetEquipCharacter(1)
			// returns, at level 3, with its expiry an hour before the server's clock.
			u.characters[0].equip = 0;
			u.characters[1].level = 3;
			u.characters[1].equip = 1;
			u.characters[1].expire = GameServerHost.UtcNow().AddHours(-1);
		});
		Assert.Equal(CharInfo.Status.kExpired, UserManager.Instance.GetEquipCharacter(1).status);
		StartAndExpect(menu, from, "CharactersPopup");
		Assert.Equal(GameManager.GetString(StringData.ID.kStringCharacterExpired), Popup("NotificationPanel/MessageBoxBlue/Message").GetComponent<UILabel>().text);
	}

	[Fact]
	public void TheRankingBoardListsTheLeaderboardAndItsReadyPopupStartsStage1000()
	{
		MenuScene menu = SignInAs(u => u.stage_scores[0] = 5000);
		// The row is expected to read 123,000 for a score of 123456, with the last three digits
		// dropped.
		UserManager.Instance.SetScores(123456, ScoreIds.kRanking);
		RankingBoardPopup board = Open<RankingBoardPopup>(menu, MenuScene.PopupIndex.kPopupRankingBoard);
		RankingFriendSlot row = Rows<RankingFriendSlot>("RankingBoardPopup")[0];
		Assert.Equal(KakaoStandIn.LocalNickname, row.transform.FindChild("LabelNickname").GetComponent<UILabel>().text);
		Assert.Equal("123,000", row.transform.FindChild("LabelScore").GetComponent<UILabel>().text);
		Assert.DoesNotContain("-", board.transform.FindChild("Panel/ResetTimer").GetComponent<UILabel>().text);   // Kakao's next reset, loaded at sign-in
		board.ButtonReady();
		RankingReadyPopup ready = Popup("RankingReadyPopup").GetComponent<RankingReadyPopup>();
		Assert.True(Engine.RunUntil(() => ready.gameObject.activeSelf && ready.IsTouchable()));
		ready.ButtonStart();
		// The ranking ready popup starts stage 1000 and spends one heart.
		Started(1000);
		Assert.Equal(4, Play.ServerUser.heart);
	}

	[Fact]
	public void TheTimeLimitBoardListsItsLeaderboardAndItsReadyPopupStartsStage2000()
	{
		MenuScene menu = SignInAs(u => u.stage_scores[0] = 5000);
		TimeLimitBoardPopup board = Open<TimeLimitBoardPopup>(menu, MenuScene.PopupIndex.kPopupTimeLimitBoard);
		RankingFriendSlot row = Rows<RankingFriendSlot>("TimeLimitBoardPopup")[0];
		Assert.Equal(KakaoStandIn.LocalNickname, row.transform.FindChild("LabelNickname").GetComponent<UILabel>().text);
		board.ButtonReady();
		TimeLimitReadyPopup ready = Popup("TimeLimitReadyPopup").GetComponent<TimeLimitReadyPopup>();
		Assert.True(Engine.RunUntil(() => ready.gameObject.activeSelf && ready.IsTouchable()));
		ready.ButtonStart();
		// The time-limit ready popup starts stage 2000.
		Started(2000);
		Assert.Equal(4, Play.ServerUser.heart);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheRankingResultShownOnEnteringTheMenuClaimsItsReward(bool timed)
	{
		// Untimed results read the leaderboard key DEFAULT, timed ones ranking_1.
		string key = timed ? "ranking_1" : "DEFAULT";
		MenuScene menu = SignInAs(u => {
			u.stage_scores[0] = 5000;
			// A false reward flag leaves the result unclaimed, so the menu shows it on entry. The
			// 999999 score on that key is expected to put the local user first.
			if (timed) u.time_ranking_reward = false; else u.ranking_reward = false;
			KakaoStandIn.SetScore(key, KakaoStandIn.LocalUserId, 0, 999999);
		});
		string name = timed ? "TimeLimitResultPopup" : "RankingResultPopup";
		BasePopup result = Popup(name).GetComponent<BasePopup>();
		Assert.True(Engine.RunUntil(() => result.gameObject.activeSelf && result.IsTouchable()), string.Join("\n", Engine.Exceptions));
		// Balances are read before the close so that the reward is measured as a difference.
		int diamonds = Play.ServerUser.diamond, tickets = Play.ServerUser.cash_gamble_ticket;
		result.ButtonClose();
		// Closing sends the claim; the server's flag turning true shows that the claim landed.
		Assert.True(Engine.RunUntil(() => timed ? Play.ServerUser.time_ranking_reward : Play.ServerUser.ranking_reward));
		Assert.True(Engine.RunUntil(() => Popup("GambleResultPopup").activeSelf && !result.gameObject.activeSelf));
		// First place pays three gamble tickets in timed mode and 100 diamonds in untimed mode,
		// leaving the other currency unchanged.
		Assert.Equal(timed ? tickets + 3 : tickets, Play.ServerUser.cash_gamble_ticket);   // the first place's reward
		Assert.Equal(timed ? diamonds : diamonds + 100, Play.ServerUser.diamond);
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AResultClaimTheServerNeverAnswersClosesThePopupAndGivesTheMenuBack(bool timed)
	{
		SignInAs(u => { u.stage_scores[0] = 5000; if (timed) u.time_ranking_reward = false; else u.ranking_reward = false; });
		BasePopup result = Popup(timed ? "TimeLimitResultPopup" : "RankingResultPopup").GetComponent<BasePopup>();
		Assert.True(Engine.RunUntil(() => result.gameObject.activeSelf && result.IsTouchable()));
		// UNITY_HOSTS is swapped only around the close, so only the claim request is sent where no
		// answer comes; finally puts it back even if the wait fails.
		string hosts = System.Environment.GetEnvironmentVariable("UNITY_HOSTS");
		System.Environment.SetEnvironmentVariable("UNITY_HOSTS", "config-server.example=127.0.0.1:1");
		try {
			result.ButtonClose();
			Assert.True(Engine.RunUntil(() => !result.gameObject.activeSelf));
		} finally {
			System.Environment.SetEnvironmentVariable("UNITY_HOSTS", hosts);
		}
		// After the popup closes, the blue message box holds the network error string and the menu
		// camera is on again.
		Assert.Equal(GameManager.GetString(StringData.ID.kStringErrorNetwork), Popup("NotificationPanel/MessageBoxBlue/Message").GetComponent<UILabel>().text);
		Assert.True(GameObject.Find("Menu").transform.FindChild("Camera").GetComponent<UICamera>().enabled, "the menu camera stays off");
	}

	[Theory]
	[InlineData(MenuScene.PopupIndex.kPopupStageReady)]
	[InlineData(MenuScene.PopupIndex.kPopupRankingReady)]
	[InlineData(MenuScene.PopupIndex.kPopupTimeLimitReady)]
	public void TheBackKeyClosesEachReadyPopup(MenuScene.PopupIndex index)
	{
		MenuScene menu = SignInAs(u => u.stage_scores[0] = 5000);
		// The stage ready popup is opened directly, with no map tap, so game_stage is set
		// beforehand.
		GameManager.Instance.game_stage = 1;
		menu.StartPopup(index);
		BasePopup ready = menu.GetPopupGameObject(index).GetComponent<BasePopup>();
		Assert.True(Engine.RunUntil(() => ready.IsTouchable()));
		// Escape is held for one frame and then released, which gives a single back-key press.
		Input.SetKey(KeyCode.Escape, true);
		Engine.Step();
		Input.SetKey(KeyCode.Escape, false);
		Assert.True(Engine.RunUntil(() => !ready.gameObject.activeSelf, 60));
		Assert.True(GameObject.Find("Menu").transform.FindChild("Camera").GetComponent<UICamera>().enabled);
	}

	[Fact]
	public void ClearingStages0To19OfTheUnlockedStoresOpensTheRanking()
	{
		SignInAs(u => u.stage_lock = 30);
		for (int stage = 0; stage < 20; stage++) {   // each clear's finish request, as the game scene sends it
			WWWForm form = new WWWForm();
			// Each clear sends the stage's star1 score, a playtime of 120, no treasure and clear =
			// 1, with UserManager's headers.
			form.AddField("score", CookingTaskForce.CTFStage.kStageIndex[stage].star1);
			form.AddField("playtime", 120);
			form.AddField("treasure", 0);
			form.AddField("clear", 1);
			WWW www = new WWW(GameManager.Instance.kServerUrl + "/v2/stages/" + stage + "/finish", form.data, UserManager.Instance.MakeHeaders());
			Assert.True(Engine.RunUntil(() => www.isDone));
			// Feeding the reply to ParsingUserData keeps the client's user state in step with each
			// clear.
			UserManager.Instance.ParsingUserData(SimpleJSON.JSONNode.Parse(www.text));
		}
		// Reloading the menu rebuilds it from the updated user data.
		Engine.LoadScene("MenuScene");
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "MenuScene"));
		Engine.Step(5);
		Transform menu = GameObject.Find("Menu").transform;
		// The Ranking button shows and its locked twin hides.
		Assert.True(menu.FindChild("UserInterface/BottomRight/Ranking").gameObject.activeSelf);
		Assert.False(menu.FindChild("UserInterface/BottomRight/RankingLocked").gameObject.activeSelf);
		Assert.True(Engine.RunUntil(() => menu.FindChild("MapScrollView").GetComponentsInChildren<StageButton>().Any(b => b.name == "27")));   // the map went on to stage 20, in the second store
		// Stage 20, the first one not yet cleared, is now the one in progress.
		Assert.Equal("stage_point_progress", menu.FindChild("MapScrollView/20").GetComponent<StageButton>().point.spriteName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheMenuTutorialLeadsANewUserIntoStage0()
	{
		// A plain sign-in, with no user setup, leaves the tutorial panel active.
		Play.SignIn();
		Tutorial tutorial = GameObject.Find("Menu").transform.FindChild("Popup/TutorialPanel").GetComponent<Tutorial>();
		Assert.True(tutorial.gameObject.activeSelf);
		// OnClick steps through the tutorial's text, and OnTargetClick acts as the tap on the
		// highlighted target, moving on to the next popup.
		for (int i = 0; i < 3; i++) tutorial.OnClick();
		tutorial.OnClick();   // TUTOR_1_4: points at the first stage
		tutorial.OnTargetClick();
		// The tutorial panel must stay active across each popup change.
		Assert.True(Engine.RunUntil(() => Popup("ChefPopup").activeSelf && tutorial.gameObject.activeSelf));
		for (int i = 0; i < 4; i++) tutorial.OnClick();
		tutorial.OnTargetClick();
		Assert.True(Engine.RunUntil(() => Popup("StageReadyPopup").activeSelf && tutorial.gameObject.activeSelf));
		for (int i = 0; i < 2; i++) tutorial.OnClick();
		tutorial.OnTargetClick();
		// Stage 0 starts, and one heart is spent.
		Started(0);
		Assert.Equal(4, Play.ServerUser.heart);
	}
}
