// The scenes as the code names them: which root objects each has and which of the game's behaviours sit on which named
// objects. Everything else is looked up, and the engine stand-in makes it blank.
using System;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("SplashScene", () => Place<SplashScene>(new GameObject("Splash")));
		Engine.RegisterScene("StartScene", () => Place<StartScene>(new GameObject("Start")));
		Engine.RegisterScene("LoadingScene", BuildLoading);
		Engine.RegisterScene("MenuScene", BuildMenu);
		Engine.RegisterScene("GameScene", BuildGame, 22);
	}

	static void BuildMenu()
	{
		GameObject menu = new GameObject("Menu");
		menu.tag = "GameController";
		new GameObject("_Loading");
		Place<MenuScene>(menu);
		Place<ScrollMap>(menu, "MapScrollView");
		Place<Tutorial>(menu, "Popup/TutorialPanel");
		foreach (MenuScene.PopupIndex index in Enum.GetValues(typeof(MenuScene.PopupIndex))) {
			string name = index.ToString().Substring("kPopup".Length) + "Popup";
			Type type = typeof(MenuScene).Assembly.GetType(name);
			if (type != null)
				Place(type, menu, "Popup/" + name);
		}
		Place<GamblePopup>(menu, "Popup/GambleCashPopup").gamble_type = GambleType.kGambleCash;
		Place<GamblePopup>(menu, "Popup/GamblePointPopup").gamble_type = GambleType.kGamblePoint;
		// The tutorial panel is saved hidden (StartTutorial shows it), else no popup takes a tap; prefabs sit under a
		// hidden root.
		menu.transform.Find("Popup/TutorialPanel").gameObject.SetActive(false);
		Transform prefabs = new GameObject("Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		// Shops, gamble, characters, free gift, attendance, special store, top bar: the status bar, the shop
		// grids' slots, the attendance grid's cells, the characters' art.
		Place<UserInterface>(menu, "UserInterface");
		for (int i = 0; i < 6; i++) {
			Place<CashShopSlot>(menu, "Popup/DiamondPopup/Panel/ScrollView/Grid/Slot" + i);
			Place<CashShopSlot>(menu, "Popup/GoldPopup/Panel/ScrollView/Grid/Slot" + i);
			Place<ShopSlot>(menu, "Popup/HeartPopup/Panel/ScrollView/Grid/Slot" + i);
		}
		CharactersPopup characters = menu.transform.Find("Popup/CharactersPopup").GetComponent<CharactersPopup>();
		for (int i = 0; i < CharacterData.Count; i++) {
			characters.CharacterPrefabs[i] = new GameObject("Character" + i);
			characters.CharacterPrefabs[i].transform.parent = prefabs;
		}
		for (int i = 0; i < 30; i++)
			menu.transform.Find("Popup/AttendancePopup/Panel/Grid/Day" + i);
		// Friends, gift box, unlock by friends: the list populators with their row prefabs, the rows' grids.
		Transform friends = menu.transform.Find("Popup/FriendsPopup");
		Place<InfiniteListPopulator>(menu, "Popup/FriendsPopup/Panel/AppFriends/ScrollView").itemPrefab = Prefab<AppFriendSlot>(prefabs).transform;
		Place<UITable>(menu, "Popup/FriendsPopup/Panel/AppFriends/ScrollView/Grid");
		FriendSlot friendSlot = Prefab<FriendSlot>(prefabs);
		friendSlot.friend_popup = friends.GetComponent<FriendsPopup>();
		Place<InfiniteListPopulator>(menu, "Popup/FriendsPopup/Panel/Invite/ScrollView").itemPrefab = friendSlot.transform;
		Place<UITable>(menu, "Popup/FriendsPopup/Panel/Invite/ScrollView/Grid");
		menu.transform.Find("Popup/GiftboxPopup").GetComponent<GiftboxPopup>().GiftSlotPrefab = Prefab<GiftSlot>(prefabs).gameObject;
		menu.transform.Find("Popup/UnlockStageFriendsPopup").GetComponent<UnlockStageFriendsPopup>().UnlockStageFriendSlotPrefab = Prefab<UnlockStageFriendSlot>(prefabs).gameObject;
		PlaceMapAndRankingLists(menu, prefabs);
	}

	static void BuildLoading()
	{
		LoadingScene loading = Place<LoadingScene>(new GameObject("Loading"));
		TweenAlpha fade = Place<TweenAlpha>(loading.gameObject, "FadePanel/Screen");
		fade.enabled = false;
		fade.AddOnFinished(loading.UpdateState);
	}

	static void BuildGame()
	{
		GameObject game = new GameObject("Game");
		new GameObject("_Loading");
		SpriteManager sm = Place<SpriteManager>(game);
		sm.GuestPrefabs = null;
		sm.CharacterPrefabs = null;
		Place<load_stage>(game);
		Place<Tween_Color>(game);
		Place<UIRoot>(game, "Ui");
		sm.gameUI = Place<GameUserInterface>(game, "Ui/gameUI");
		Place<PopUpPauseScript>(game, "Ui/Pause");
		PopUpContinueScript goOn = Place<PopUpContinueScript>(game, "Ui/GameContinue");
		Place<PopUpMissionNotiScript>(game, "Ui/MissionNoti");
		Place<PopUpMissionFailedScript>(game, "Ui/MissionFailed");
		PopUpMissionSuccessScript success = Place<PopUpMissionSuccessScript>(game, "Ui/MissionSuccess");
		Place<RankingChangeScript>(game, "Ui/RankingChange");
		RankingResultScript ranking = Place<RankingResultScript>(game, "Ui/RankingResult");
		Place<NetworkRetryPopup>(game, "Ui/NetworkRetryPopup");
		success.m_oGacha = Place<PopUpGachaScript>(game, "Ui/Gacha").gameObject;
		success.review_popup = Place<ReviewPopup>(game, "Ui/ReviewPopup").gameObject;
		PlaceResultPopups(game, success, ranking, goOn);
		foreach (string popup in new[] { "Pause", "GameContinue", "MissionNoti", "MissionFailed", "MissionSuccess", "RankingChange", "RankingResult", "NetworkRetryPopup", "Gacha", "ReviewPopup" })
			game.transform.Find("Ui/" + popup).gameObject.SetActive(false);
	}

	// The game scene as its scene file holds it: the result popups' animation events, their buttons, the
	// children the scene and the game's prefabs save hidden, the ranking-change, boast and message popups.
	static void PlaceResultPopups(GameObject game, PopUpMissionSuccessScript success, RankingResultScript ranking, PopUpContinueScript goOn)
	{
		AnimationEvent(success.gameObject, null, 0.5f, success.CompleteMove);
		AnimationEvent(success.gameObject, "Star1", 0.3f, success.MakeStarEffect_1);
		AnimationEvent(success.gameObject, "Star2", 0.3f, success.MakeStarEffect_2);
		AnimationEvent(success.gameObject, "Star3", 0.3f, success.MakeStarEffect_3);
		AnimationEvent(success.gameObject, "NewRecord", 0.5f, success.Inc_Exp);
		AnimationEvent(ranking.gameObject, null, 0.5f, ranking.CompleteMove);
		AnimationEvent(ranking.gameObject, "NewRecord", 0.5f, ranking.Inc_Exp);
		PopUpRankingChange change = Place<PopUpRankingChange>(game, "Ui/PopUpRankingChange");
		AnimationEvent(change.gameObject, null, 1.4f, change.CompleteMove);
		ranking.m_PopUpResultRankingChange = change.gameObject;
		change.boastPopup = Place<SendBoastPopup>(game, "Ui/SendBoastPopup");
		goOn.messagePopup = change.boastPopup.MessagePopup = Place<MessagePopup>(game, "Ui/MessagePopup").gameObject;
		foreach (string button in new[] { "Next", "Replay", "Close" })
			Place<BoxCollider>(success.gameObject, button);
		foreach (string button in new[] { "OK", "Exit" })
			Place<BoxCollider>(ranking.gameObject, button);
		Hide(success.transform, "Star1", "Star2", "Star3", "StarAni1", "StarAni2", "StarAni3", "NewRecord", "UserLevel/LevelUp");
		Hide(ranking.transform, "NewRecord", "Treasure", "TreasureItem", "UserLevel/LevelUp");
		Hide(game.transform, "Ui/Pause/StageClear1", "Ui/Pause/StageClear2", "Ui/Pause/StageClear3", "Ui/Pause/StageFailed", "Ui/MissionFailed/Girl/Sweat",
			"Ui/PopUpRankingChange", "Ui/SendBoastPopup", "Ui/MessagePopup");
		Hide(((GameObject)Resources.Load("Store_Data/System/trashbin")).transform, "nofood");
		Hide(((GameObject)Resources.Load("Game/hp_bg")).transform, "alarm_flag", "freeze");
		Hide(((GameObject)Resources.Load("Game/mission_timer")).transform, "addtional");
	}

	/// <summary>An animation event: a tween on the animated object, run once when it is first shown, whose finish calls the method.</summary>
	static void AnimationEvent(GameObject root, string path, float seconds, EventDelegate.Callback call)
	{
		TweenScale clip = Place<TweenScale>(root, path);
		clip.duration = seconds;
		clip.AddOnFinished(call);
	}

	static void Hide(Transform root, params string[] paths)
	{
		foreach (string path in paths)
			root.Find(path).gameObject.SetActive(false);
	}

	// Map and stage buttons, helper chef list, ranking and time-limit boards and results, menu tutorial: the map's
	// stage-button prefab, backgrounds and scroll hook, the lists' populators with their row prefabs; the map's flier prefab.
	static void PlaceMapAndRankingLists(GameObject menu, Transform prefabs)
	{
		ScrollMap map = menu.transform.Find("MapScrollView").GetComponent<ScrollMap>();
		map.StageButtonPrefab = Prefab<StageButton>(prefabs, "guest", "stars", "stage_clear_reward").gameObject;
		map.FlighterPrefab = Prefab<BirdScript>(prefabs).gameObject;
		map.FlighterPrefab.AddComponent<SkeletonAnimation>();
		for (int i = 0; i < map.ScrollMaps.Length; i++)
			map.ScrollMaps[i] = map.transform.Find("ScrollMap" + i).gameObject;
		map.GetComponent<UIPanel>().onClipMove = panel => map.OnScrollValueChange();
		PlaceList<ChefSlot>(menu, "ChefPopup", prefabs);
		foreach (string popup in new[] { "RankingBoardPopup", "RankingResultPopup", "TimeLimitBoardPopup", "TimeLimitResultPopup" })
			PlaceList<RankingFriendSlot>(menu, popup, prefabs);
	}

	static void PlaceList<T>(GameObject menu, string popup, Transform prefabs) where T : InfiniteItemBehavior
	{
		InfiniteListPopulator list = Place<InfiniteListPopulator>(menu, "Popup/" + popup + "/Panel/ScrollView");
		T row = Prefab<T>(prefabs);
		row.listPopulator = list;
		list.itemPrefab = row.transform;
	}

	/// <summary>A row prefab: an object with the row's behaviour on its root, kept under the hidden root "Prefabs".</summary>
	static T Prefab<T>(Transform prefabs, params string[] children) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = prefabs;
		foreach (string child in children)
			new GameObject(child).transform.parent = go.transform;
		return go.AddComponent<T>();
	}

	static T Place<T>(GameObject root, string path = null) where T : Component
	{
		return (T)Place(typeof(T), root, path);
	}

	static Component Place(Type type, GameObject root, string path)
	{
		GameObject go = path == null ? root : root.transform.Find(path).gameObject;
		return go.AddComponent(type);
	}
}
