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
		Engine.RegisterScene("LoadingScene", () => Place<LoadingScene>(new GameObject("Loading")));
		Engine.RegisterScene("MenuScene", BuildMenu);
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
		PlaceMapAndRankingLists(menu);
	}

	// Issue #10 (map and stage buttons, helper chef list, ranking and time-limit boards and results, menu tutorial): the
	// tutorial panel hidden until started, the map's stage-button prefab, backgrounds and scroll hook, the lists'
	// populators with their row prefabs.
	static void PlaceMapAndRankingLists(GameObject menu)
	{
		menu.transform.Find("Popup/TutorialPanel").gameObject.SetActive(false);   // shown by StartTutorial only
		GameObject prefabs = new GameObject("__Prefabs10");
		prefabs.SetActive(false);
		ScrollMap map = menu.transform.Find("MapScrollView").GetComponent<ScrollMap>();
		map.StageButtonPrefab = Prefab<StageButton>(prefabs, "guest", "stars", "stage_clear_reward").gameObject;
		for (int i = 0; i < map.ScrollMaps.Length; i++)
			map.ScrollMaps[i] = map.transform.Find("ScrollMap" + i).gameObject;
		map.GetComponent<UIPanel>().onClipMove = panel => map.OnScrollValueChange();
		PlaceList<ChefSlot>(menu, "ChefPopup", prefabs);
		foreach (string popup in new[] { "RankingBoardPopup", "RankingResultPopup", "TimeLimitBoardPopup", "TimeLimitResultPopup" })
			PlaceList<RankingFriendSlot>(menu, popup, prefabs);
	}

	static void PlaceList<T>(GameObject menu, string popup, GameObject prefabs) where T : InfiniteItemBehavior
	{
		InfiniteListPopulator list = Place<InfiniteListPopulator>(menu, "Popup/" + popup + "/Panel/ScrollView");
		T row = Prefab<T>(prefabs);
		row.listPopulator = list;
		list.itemPrefab = row.transform;
	}

	static T Prefab<T>(GameObject prefabs, params string[] children) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = prefabs.transform;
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
