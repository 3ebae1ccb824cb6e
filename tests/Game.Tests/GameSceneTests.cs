using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

public class GameSceneTests
{
	/// <summary>Signs in, starts the stage through the server as StageReadyPopup does after its start reply, and loads LoadingScene.</summary>
	static void StartStage(int stage, System.Action<User> own = null, params int[] items)
	{
		Play.SignIn();
		// own runs after sign-in and before the start request, so anything it adds to the
		// server-side user is there when the stage starts.
		own?.Invoke(Play.ServerUser);
		bool started = false;
		// The reply callback repeats the client's start steps in order: parse the user data,
		// require status 0, equip the main character with no sub, apply each id in use_items,
		// count the try, then Init and BuildStageGamble.
		ServerManager.Instance.StartGameRequest(null, items, stage, www => {
			SimpleJSON.JSONNode root = SimpleJSON.JSONNode.Parse(www.text);
			UserManager.Instance.ParsingUserData(root);
			Assert.Equal(0, root["status"].AsInt);
			GameManager.Instance.main_serve = UserManager.Instance.GetEquipCharacter(1).charId;
			GameManager.Instance.sub_serve = -1;
			for (int i = 0; i < root["use_items"].Count; i++)
				GameManager.Instance.UseItem(root["use_items"][i].AsInt);
			UserManager.Instance.IncreaseTryCount(stage);
			GameManager.Instance.Init(stage);
			GameManager.Instance.BuildStageGamble();
			started = true;
		}, () => Assert.Fail("start refused"));
		// The reply only arrives as frames run, so frames are stepped until the callback sets
		// started; a start that never completes fails here.
		Assert.True(Engine.RunUntil(() => started));
		GameManager.Instance.game_random_index = 0;
		Engine.LoadScene("LoadingScene");
	}

	/// <summary>Gives a blank station prefab a 2x2 tap box at (x, y), as its art would, so a touch can land on it.</summary>
	static void Lay(string prefab, string pos, float x, float y)
	{
		Transform station = ((GameObject)Resources.Load(prefab)).transform;
		station.Find("sp").localPosition = new Vector3(-1, 1, 0);
		station.Find("ep").localPosition = new Vector3(1, -1, 0);
		((GameObject)Resources.Load("Store_Pos/store_pos")).transform.Find(pos).position = new Vector3(x, y, 0);
	}

	/// <summary>Starts the stage and runs until the game scene is up, the PPOKI, fish cake and rice makers at (20, 10), (20, 0) and (20, 20), the bin at (20, -10).</summary>
	static SpriteManager EnterGame(int stage, System.Action<User> own = null, params int[] items)
	{
		StartStage(stage, own, items);
		Lay("Food_Data/Ppoki/ppoki_panel", "ppoki_maker_pos", 20, 10);
		Lay("Food_Data/Fish_Cake/fish_cake_panel", "fish_cake_maker_pos", 20, 0);
		Lay("Food_Data/Rice/rice_panel_0", "rice_maker_pos", 20, 20);
		Lay("Store_Data/System/trashbin", "trashbin_pos", 20, -10);
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "GameScene"));
		Engine.Step(2);
		return GameObject.Find("Game").GetComponent<SpriteManager>();
	}

	static GameObject Popup(string name) => GameObject.Find("Game").transform.Find("Ui/" + name).gameObject;

	/// <summary>A touch through Input at world point (x, y), as the game's camera sees it.</summary>
	static void Tap(SpriteManager sm, float x, float y)
	{
		// The press is held for one frame and released in the next, so the game sees the press and
		// the release in separate frames.
		Vector3 p = Field<Camera>(sm, "m_cCamera").WorldToScreenPoint(new Vector3(x, y, 0));
		Input.SetMouse(p, true);
		Engine.Step(1);
		Input.SetMouse(p, false);
		Engine.Step(1);
	}

	static void TapTable(SpriteManager sm, int i)
	{
		object table = Field<System.Array>(sm, "Table").GetValue(i);
		Tap(sm, Field<float>(table, "center_x"), Field<float>(table, "center_y"));
	}

	static GuestInfo Guest(SpriteManager sm, int i) => Field<GuestInfo[]>(sm, "Guest_Sprite")[i];

	static GuestInfo Seated(SpriteManager sm)
	{
		object table = Field<System.Array>(sm, "Table").GetValue(0);
		// Only table 0 is read: its guestObjectIndex picks the record in Guest_Sprite, so the
		// result follows whichever guest sits there.
		return Guest(sm, Field<int>(table, "guestObjectIndex"));
	}

	/// <summary>
	/// A wrong name makes GetField return null, so this fails with a NullReferenceException, and
	/// private fields declared on a base class are not found.
	/// </summary>
	static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

	[Fact]
	public void LoadingScreenShowsATipForTheStageAndGoesToTheGame()
	{
		StartStage(0);
		Engine.Step(2);
		string tip = GameObject.Find("Loading").transform.Find("Text").GetComponent<UILabel>().text;
		var tips = (stLoadingTipData[])typeof(SpriteManager).Assembly.GetType("LoadingTipData").GetField("data").GetValue(null);
		// Stage index 0 is shown as "Stage 1", so the tip must be one whose min_stage to max_stage
		// range holds 1; a tip with range 1 to 3 keeps its text, while one with range 2 to 3 maps
		// to null.
		Assert.Contains(tip, System.Array.ConvertAll(tips, d => d.min_stage <= 1 && 1 <= d.max_stage ? d.text : null));
		Assert.Equal(4, Play.ServerUser.heart);
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "GameScene"));
		Engine.Step(5);
		Assert.Empty(Engine.Exceptions);
		Assert.True(Popup("MissionNoti").activeSelf);
		Assert.Equal("Stage 1", Popup("MissionNoti").transform.Find("Stage").GetComponent<UILabel>().text);
	}

	/// <summary>Waits for the order of PPOKI at table 0, serves it and waits until the guest asks to pay.</summary>
	static void ServeFirstGuest(SpriteManager sm)
	{
		Assert.True(Engine.RunUntil(() => Seated(sm).exist && Seated(sm).state == CookingTaskForce.CTFGuest.States.READY_TO_ORDER, 600));
		Assert.Equal(_Food_Type.PPOKI, Seated(sm).orderFood);
		Tap(sm, 20, 10);
		// The maker's tap fills the hand only after some frames, so that is waited for before the
		// table is tapped.
		Assert.True(Engine.RunUntil(() => Hand(sm) == _Food_Type.PPOKI, 300));
		TapTable(sm, 0);
		// The guest passes from EATING_MEAL to CHECK_PLEASE by itself; the caller's next tap on
		// the table takes the payment.
		Assert.True(Engine.RunUntil(() => Seated(sm).state == CookingTaskForce.CTFGuest.States.EATING_MEAL, 300));
		Assert.True(Engine.RunUntil(() => Seated(sm).state == CookingTaskForce.CTFGuest.States.CHECK_PLEASE, 600));
	}

	/// <summary>
	/// The first slot of the private food array inside Serve_Sprite is what is held; it becomes
	/// TRASH when a plate is picked up.
	/// </summary>
	static _Food_Type Hand(SpriteManager sm) => Field<_Food_Type[]>(Field<object>(sm, "Serve_Sprite"), "food")[0];

	[Fact]
	public void NormalStageGuestIsSeatedOrdersIsServedEatsAndPays()
	{
		SpriteManager sm = EnterGame(1);
		Assert.Equal(new[] { "B", "Y" }, GameManager.Instance.stageData.chairs);   // the file's CHAIR line ends in its last colour
		Assert.True(Popup("MissionNoti").activeSelf);
		// SpriteManager stays disabled while the mission popup is shown, and PressOK enables it.
		Assert.False(sm.enabled);
		Popup("MissionNoti").GetComponent<PopUpMissionNotiScript>().PressOK();
		Assert.True(sm.enabled);
		ServeFirstGuest(sm);
		TapTable(sm, 0);
		Assert.True(Engine.RunUntil(() => GameManager.Instance.score > 0, 300));
		// The label can lag behind the score, so its comma-formatted text is waited for
		// separately.
		Assert.True(Engine.RunUntil(() => sm.gameUI.labelScore.text == CTF.ToCommaString(GameManager.Instance.score)));
		Assert.True(Engine.RunUntil(() => !Guest(sm, 0).exist && Field<bool>(Field<System.Array>(sm, "Table").GetValue(0), "empty")));
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// The success popup runs by itself: it counts the score up, stamps the stars earned, shows the new record and the
	/// experience, opens the stage wheel, which stops on the server's prize; its buttons then work.
	/// </summary>
	[Fact]
	public void StageWhoseGuestsAreAllServedEndsInSuccessWhosePopupRunsToTheNextStage()
	{
		SpriteManager sm = EnterGame(0);
		ClearTheStage(sm);
		Assert.True(Engine.RunUntil(() => Popup("MissionSuccess").activeSelf, 600));
		int score = GameManager.Instance.score;
		// kStageIndex[0] holds the star thresholds for stage 0, and clearing the stage must reach
		// at least star1.
		CookingTaskForce.CTFStage.StageIndex stars = CookingTaskForce.CTFStage.kStageIndex[0];
		Assert.True(score >= stars.star1);
		Assert.Equal(score, Play.ServerUser.stage_scores[0]);
		Assert.True(GameManager.Instance.isBestScore);
		Assert.Equal(Play.ServerUser.exp, (int)UserManager.Instance.exp);

		Transform success = Popup("MissionSuccess").transform;
		GameObject wheel = Popup("Gacha");
		Assert.True(Engine.RunUntil(() => wheel.activeSelf));
		Engine.Step(1);
		Assert.Equal(CTF.ToCommaString(score), success.Find("Score").GetComponent<UILabel>().text);
		int[] needs = { stars.star1, stars.star2, stars.star3 };
		// Each star animation is on exactly when its threshold is met; for example, a score
		// between star1 and star2 leaves StarAni1 on and StarAni2 and StarAni3 off.
		for (int i = 0; i < 3; i++)
			Assert.Equal(score >= needs[i], success.Find("StarAni" + (i + 1)).gameObject.activeSelf);
		Assert.True(success.Find("NewRecord").gameObject.activeSelf);
		UserLevelScript level = success.Find("UserLevel").GetComponent<UserLevelScript>();
		Assert.Equal(UserManager.Instance.GetExpPercentage() + "%", level.LabelExp.text);
		Assert.Equal("LV. " + UserManager.Instance.level, level.LabelLevel.text);
		// While the wheel is open, every collider in the success popup is off, so its buttons
		// cannot be pressed under the wheel.
		Assert.All(success.GetComponentsInChildren<BoxCollider>(), c => Assert.False(c.enabled));

		wheel.GetComponent<PopUpGachaScript>().ButtonGamble();
		Assert.True(Engine.RunUntil(() => wheel.transform.Find("Get").gameObject.activeSelf));
		// The expected prize is taken from the stage gamble table using stage_gamble_result, then
		// passed through JSON into a GiftItem so that its label text can be compared.
		Goods prize = Tables.StageGamble(0, GameManager.Instance.stage_gamble_result);
		Assert.Equal(new GiftItem(SimpleJSON.JSONNode.Parse(prize.ToJson().ToJsonString())).ToLabelString() + "\nCongratulations!", wheel.transform.Find("Label").GetComponent<UILabel>().text);
		wheel.GetComponent<PopUpGachaScript>().ButtonGet();
		Assert.True(Engine.RunUntil(() => !wheel.activeSelf));
		// Assert.All passes on an empty collection, so colliders must first be shown to exist for
		// the next check to mean anything.
		Assert.NotEmpty(success.GetComponentsInChildren<BoxCollider>());
		Assert.All(success.GetComponentsInChildren<BoxCollider>(), c => Assert.True(c.enabled));
		success.GetComponent<PopUpMissionSuccessScript>().ButtonNextStage();
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "MenuScene"));
		Engine.Step(5);
		Assert.True(GameObject.Find("Menu").transform.Find("Popup/ChefPopup").gameObject.activeSelf);
		// The next-stage button moves game_stage from 0 to 1.
		Assert.Equal(1, GameManager.Instance.game_stage);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>Closes the mission popup and taps through the tutorial guide's three pages, which hold the clock.</summary>
	static void StartTutorial(SpriteManager sm)
	{
		Popup("MissionNoti").GetComponent<PopUpMissionNotiScript>().PressOK();
		Engine.Step(30);
		// The clock is still 0 thirty frames after OK, so the guide holds it; each tap at (0, 30),
		// away from the stations laid at x = 20, turns one page.
		Assert.Equal(0f, Field<float>(sm, "currentTime"));
		for (int page = 0; page < 3; page++) Tap(sm, 0, 30);
	}

	[Fact]
	public void TutorialArrowShowsTheNextStepAndTapsElsewhereAreIgnored()
	{
		SpriteManager sm = EnterGame(0);
		StartTutorial(sm);
		Assert.True(sm.gameUI.transform.Find("TutorialKukde").gameObject.activeSelf);
		GameObject arrow = Field<GameObject>(sm, "arrowSprite");
		Assert.True(Engine.RunUntil(() => arrow.activeSelf, 600));
		// The arrow first points at the PPOKI maker laid at (20, 10), drawn at z = -5.
		Assert.Equal(new Vector3(20, 10, -5), arrow.transform.position);
		// A tap on the table before PPOKI is taken is ignored: tutorialIndex stays 0 and the arrow
		// stays put.
		TapTable(sm, 0);
		Engine.Step(30);
		Assert.Equal(0, Field<int>(sm, "tutorialIndex"));
		Assert.Equal(new Vector3(20, 10, -5), arrow.transform.position);
		Tap(sm, 20, 10);
		Assert.True(Engine.RunUntil(() => Hand(sm) == _Food_Type.PPOKI && arrow.activeSelf, 300));
		// Once PPOKI is held, the arrow moves to table 0.
		Assert.Equal(Field<float>(Field<System.Array>(sm, "Table").GetValue(0), "center_x"), arrow.transform.position.x);
		TapTable(sm, 0);
		Assert.True(Engine.RunUntil(() => Seated(sm).state == CookingTaskForce.CTFGuest.States.EATING_MEAL, 300));
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>Plays the tutorial stage through: taps wherever the arrow points until the TUTOR_END guest comes, serves that guest, takes its plate and bins it.</summary>
	static void ClearTheStage(SpriteManager sm)
	{
		StartTutorial(sm);
		GameObject arrow = Field<GameObject>(sm, "arrowSprite");
		// The loop ends once the stage's tutorial flag clears, or after 6000 turns; each turn is
		// either a tap on the arrow, which takes two frames, or one idle frame, so the loop runs
		// at most 12000 frames.
		for (int frame = 0; frame < 6000 && GameManager.Instance.stageData.tutorial; frame++) {
			if (arrow.activeSelf) Tap(sm, arrow.transform.position.x, arrow.transform.position.y);
			else Engine.Step(1);
		}
		ServeFirstGuest(sm);
		// This tap after CHECK_PLEASE takes the payment; the next tap, once the guest has gone,
		// picks up the plate as TRASH.
		TapTable(sm, 0);
		Assert.True(Engine.RunUntil(() => !Seated(sm).exist));
		TapTable(sm, 0);
		Assert.True(Engine.RunUntil(() => Hand(sm) == _Food_Type.TRASH, 300));
		Tap(sm, 20, -10);
	}

	[Fact]
	public void FinishThatFailsOnTheNetworkIsRetriedFromTheRetryPopup()
	{
		SpriteManager sm = EnterGame(0);
		string hosts = System.Environment.GetEnvironmentVariable("UNITY_HOSTS");
		System.Environment.SetEnvironmentVariable("UNITY_HOSTS", "config-server.example=127.0.0.1:1");
		try {
			ClearTheStage(sm);
			Assert.True(Engine.RunUntil(() => Popup("NetworkRetryPopup").activeSelf, 600));
		} finally {
			// The earlier value is put back; a null value removes the variable.
			System.Environment.SetEnvironmentVariable("UNITY_HOSTS", hosts);
		}
		Assert.False(Popup("MissionSuccess").activeSelf);
		// The failed finish stored nothing on the server for stage 0.
		Assert.False(Play.ServerUser.stage_scores.ContainsKey(0));
		Engine.Step(1);
		// After Retry succeeds, the success popup opens and the server holds the client's score
		// for stage 0.
		Popup("NetworkRetryPopup").GetComponent<NetworkRetryPopup>().ButtonRetry();
		Assert.True(Engine.RunUntil(() => Popup("MissionSuccess").activeSelf));
		Assert.Equal((int)GameManager.Instance.score, Play.ServerUser.stage_scores[0]);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>Lets the seated guest's patience run out; the continue popup comes up.</summary>
	static void MissTheGuest(SpriteManager sm)
	{
		Popup("MissionNoti").GetComponent<PopUpMissionNotiScript>().PressOK();
		Assert.True(Engine.RunUntil(() => Popup("GameContinue").activeSelf, 6000));
		Assert.Equal(1, Field<int>(sm, "missGuest"));
		Engine.Step(1);
	}

	[Fact]
	public void GuestWhoWaitsTooLongIsMissedAndTheStageFails()
	{
		SpriteManager sm = EnterGame(1);
		MissTheGuest(sm);
		// Exit declines the continue, so the stage fails and no score for stage 1 reaches the
		// server.
		Popup("GameContinue").GetComponent<PopUpContinueScript>().PressExit();
		Assert.True(Engine.RunUntil(() => Popup("MissionFailed").activeSelf));
		Assert.False(Play.ServerUser.stage_scores.ContainsKey(1));
		Engine.Step(1);
		// The last character is not bought yet: the tip offers it, for the menu's characters popup (-2).
		Assert.Equal("tip_60", Popup("MissionFailed").transform.Find("Tip").GetComponent<UISprite>().spriteName);
		Popup("MissionFailed").GetComponent<PopUpMissionFailedScript>().ButtonTip();
		Assert.Equal(-2, GameManager.Instance.nextStage);
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "MenuScene"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ContinueAfterAMissRevivesThroughTheServerAndRestoresPatience()
	{
		SpriteManager sm = EnterGame(1);
		MissTheGuest(sm);
		// Diamonds are read before the continue, so the configured cost can be checked against
		// both the client and the server.
		int diamonds = UserManager.Instance.diamond;
		Popup("GameContinue").GetComponent<PopUpContinueScript>().PressContinue();
		Assert.True(Engine.RunUntil(() => !Popup("GameContinue").activeSelf));
		Assert.True(sm.enabled);
		Assert.Equal(diamonds - GameConfigManager.Instance.gameContinueCost, UserManager.Instance.diamond);
		Assert.Equal(Play.ServerUser.diamond, UserManager.Instance.diamond);
		// The revive clears the miss count and refills the seated guest to max_health.
		Assert.Equal(0, Field<int>(sm, "missGuest"));
		Assert.Equal(Seated(sm).max_health, Seated(sm).health);
		// Thirty more frames pass to show that the popup does not come back.
		Engine.Step(30);
		Assert.False(Popup("GameContinue").activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	static void Press(SpriteManager sm, string button)
	{
		// The button is taken from a private GameObject field of SpriteManager and pressed through
		// tk2dButton.Press rather than by a tap.
		Field<GameObject>(sm, button).GetComponent<tk2dButton>().Press();
	}

	/// <summary>
	/// Only non-public instance methods are found; a wrong name gives null and throws, and
	/// exceptions from inside the method arrive wrapped in TargetInvocationException.
	/// </summary>
	static object Call(SpriteManager sm, string method, params object[] args) => typeof(SpriteManager).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sm, args);

	/// <summary>
	/// Each troublesome guest at the seat before the last reaches the last seat: noise and waves hurt its guest, a question
	/// hides its order, smell soils it and keeps it soiled; a smelly guest at the last seat keeps guests from the seat before.
	/// </summary>
	[Fact]
	public void TroublesomeGuestsAtTheSeatBeforeTheLastReachTheLastSeat()
	{
		SpriteManager sm = EnterGame(12);   // six chairs; the mission popup holds the clock at 0
		System.Array table = Field<System.Array>(sm, "Table");
		GuestInfo near = Guest(sm, 0), last = Guest(sm, 1);
		// Seat marks a table as taken by the given guest record by reflection, without going
		// through the game's own seating.
		void Seat(int seat, int guest) { object t = table.GetValue(seat); t.GetType().GetField("empty").SetValue(t, false); t.GetType().GetField("guestObjectIndex").SetValue(t, guest); }
		// Each pass pairs a guest attribute id with the process that should spread its trouble
		// from seat 4 to seat 5, reusing the same two guest records.
		foreach (var (id, process) in new[] { (4, "makeNoiseProcess"), (15, "makeWaveProcess"), (10, "setQuestionOrderProcess"), (8, "makeCleanTableProcess") }) {
			Call(sm, "setSpriteAttr", id, near);
			Call(sm, "setSpriteAttr", 1, last);
			// Both start times go back to -1 on every pass, since near is reused across all four
			// cases.
			near.noiseStartTime = near.waveStartTime = -1;
			last.state = CookingTaskForce.CTFGuest.States.READY_TO_ORDER;
			// A fresh inactive question object lets the question case show its effect by becoming
			// active.
			last.gameObjectQuestion = new GameObject("question");
			last.gameObjectQuestion.SetActive(false);
			// With six chairs at indices 0 to 5, seat 4 is the one before the last and seat 5 is
			// the last.
			Seat(4, 0);
			Seat(5, 1);
			if (id == 8) Call(sm, "MakeDirtyTable", 4);
			// Noise (id 4) or waves (id 15) must take near's make_noise or make_wave off last's
			// full health; a question (id 10) must activate last's question object.
			Call(sm, process);
			if (id == 8) {
				Assert.True(Field<GameObject>(table.GetValue(5), "chair").transform.Find("dirty").gameObject.activeSelf);
				// With the smelly guest 0 at the last seat, EscapeDirtyTable for seat 4 and guest
				// 1 must return false.
				Seat(5, 0);
				Assert.False((bool)Call(sm, "EscapeDirtyTable", 4, 1));
			}
			else if (id == 10) Assert.True(last.gameObjectQuestion.activeSelf);
			else Assert.Equal(last.max_health - (id == 4 ? near.make_noise : near.make_wave), last.health);
		}
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PauseFreezesTheClockResumeGoesOnAndExitGoesToTheMenu()
	{
		SpriteManager sm = EnterGame(1);
		Popup("MissionNoti").GetComponent<PopUpMissionNotiScript>().PressOK();
		Engine.Step(10);
		Press(sm, "pauseButton");
		Assert.True(Popup("Pause").activeSelf);
		Assert.False(sm.enabled);
		float clock = Field<float>(sm, "currentTime");
		// Sixty frames while paused leave currentTime exactly as it was.
		Engine.Step(60);
		Assert.Equal(clock, Field<float>(sm, "currentTime"));
		Popup("Pause").GetComponent<PopUpPauseScript>().PressContinue();
		Engine.Step(10);
		Assert.True(sm.enabled && !Popup("Pause").activeSelf);
		Assert.True(Field<float>(sm, "currentTime") > clock);
		Press(sm, "pauseButton");
		Engine.Step(1);
		Popup("Pause").GetComponent<PopUpPauseScript>().PressExit();
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "MenuScene"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AlarmItemIsUsedThroughTheServerAndTheTreeRestoresPatienceOnce()
	{
		SpriteManager sm = EnterGame(1, u => { u.items.Add(7); u.decorations.Add(0); });
		Popup("MissionNoti").GetComponent<PopUpMissionNotiScript>().PressOK();
		Engine.Step(1);
		Assert.True(Field<GameObject>(sm, "alarmButton").activeSelf);
		Press(sm, "alarmButton");
		// The button hides on the press itself, but the item count reaches 0 only after frames
		// run, when the server no longer lists item 7.
		Assert.False(Field<GameObject>(sm, "alarmButton").activeSelf);
		Assert.True(Engine.RunUntil(() => UserManager.Instance.items[7] == 0));
		Assert.DoesNotContain(7, Play.ServerUser.items);

		Assert.True(Engine.RunUntil(() => Guest(sm, 0).exist));
		Engine.Step(30);
		// Thirty frames in line lower the guest's health below max, so the tree's refill can be
		// seen.
		Assert.Equal(CookingTaskForce.CTFGuest.States.IN_LINE, Guest(sm, 0).state);
		Assert.True(Guest(sm, 0).health < Guest(sm, 0).max_health);
		Press(sm, "treeButton");
		Assert.Equal(Guest(sm, 0).max_health, Guest(sm, 0).health);
		Engine.Step(15);
		float health = Guest(sm, 0).health;
		// A second press leaves health as it was just before the press, so the tree works only
		// once.
		Press(sm, "treeButton");
		Assert.Equal(health, Guest(sm, 0).health);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>Declines the continue and waits for the ranking result, which comes after the finish reply.</summary>
	static void ToRankingResult()
	{
		Assert.True(Engine.RunUntil(() => Popup("GameContinue").activeSelf, 6000));
		Engine.Step(1);
		Popup("GameContinue").GetComponent<PopUpContinueScript>().PressExit();
		Assert.True(Engine.RunUntil(() => Popup("RankingResult").activeSelf));
		Engine.Step(5);
		// Client exp and gold match the server once the result is up.
		Assert.Equal(Play.ServerUser.exp, UserManager.Instance.exp);
		Assert.Equal(Play.ServerUser.gold, UserManager.Instance.gold);
	}

	/// <summary>The skip-level booster's head start makes a new best, which the result counts up and stores by itself.</summary>
	[Fact]
	public void RankingStageHasRandomGuestsAndEndsOnAMissInTheRankingResultThatStoresTheNewBest()
	{
		// Stage 1000 starts with item 16 in use; it shows no mission popup, and SpriteManager is
		// enabled from the start.
		SpriteManager sm = EnterGame(1000, null, 16);
		Assert.False(Popup("MissionNoti").activeSelf);
		Assert.True(sm.enabled);
		Assert.NotEmpty(GameManager.Instance.stageData.guests);
		Assert.True(Engine.RunUntil(() => Guest(sm, 0).exist));
		// InRange includes both ends, so guest ids 1 and 18 both pass.
		Assert.InRange(Guest(sm, 0).guestId, 1, 18);
		ToRankingResult();
		Assert.Equal(1, Field<int>(sm, "missGuest"));
		Transform result = Popup("RankingResult").transform;
		string score = CTF.ToCommaString(100000);
		// The label first shows something other than 100000 while it counts; the server-side best
		// for the ranking stage then becomes 100000, and the label ends on that value.
		Assert.True(Engine.RunUntil(() => result.Find("Score").GetComponent<UILabel>().text != score));
		Assert.True(Engine.RunUntil(() => UserManager.Instance.GetStageScore(CookingTaskForce.CTFStage.kRankingStageId) == 100000));
		Assert.Equal(score, result.Find("Score").GetComponent<UILabel>().text);
		Assert.True(result.Find("NewRecord").gameObject.activeSelf);
		Assert.True(Engine.RunUntil(() => System.Array.TrueForAll(result.GetComponentsInChildren<BoxCollider>(), c => c.enabled)));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TimeLimitStageEndsWhenTimeRunsOut()
	{
		StartStage(2000);
		// mission_time is cut to 20 after the start reply and before the game scene opens;
		// StartStage is used alone here, so no stations are laid.
		GameManager.Instance.stageData.mission_time = 20;
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "GameScene"));
		SpriteManager sm = GameObject.Find("Game").GetComponent<SpriteManager>();
		ToRankingResult();
		// The stage ended on time, not on a miss: timeOverFlag is set and missGuest is still 0.
		Assert.True(Field<bool>(sm, "timeOverFlag"));
		Assert.Equal(0, Field<int>(sm, "missGuest"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DroppingFoodInTheBinFailsTheDoNotDropMission()
	{
		SpriteManager sm = EnterGame(4);
		// Stage 4 carries the do-not-drop mission, so binning the PPOKI at (20, -10) fails it.
		Assert.Equal((int)CookingTaskForce.MissionType.MISSION_DONOT_DROP, GameManager.Instance.stageData.mission);
		Popup("MissionNoti").GetComponent<PopUpMissionNotiScript>().PressOK();
		Tap(sm, 20, 10);
		Assert.True(Engine.RunUntil(() => Hand(sm) == _Food_Type.PPOKI, 300));
		Tap(sm, 20, -10);
		Assert.True(Engine.RunUntil(() => Popup("MissionFailed").activeSelf, 300));
		Assert.Equal(_Mission_Failed_Type.DONOT_DROP, GameManager.Instance.mission_failed_type);
		Assert.False(sm.enabled);
		Assert.Empty(Engine.Exceptions);
	}
}
