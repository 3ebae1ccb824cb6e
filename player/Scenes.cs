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
		// Friends, gift box, unlock by friends (#9): the list populators with their row prefabs, the rows' grids; the
		// tutorial panel is saved hidden (StartTutorial shows it), else no popup takes a tap.
		menu.transform.Find("Popup/TutorialPanel").gameObject.SetActive(false);
		Transform prefabs = new GameObject("Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		Transform friends = menu.transform.Find("Popup/FriendsPopup");
		Place<InfiniteListPopulator>(menu, "Popup/FriendsPopup/Panel/AppFriends/ScrollView").itemPrefab = Row<AppFriendSlot>(prefabs, "AppFriendSlot").transform;
		Place<UITable>(menu, "Popup/FriendsPopup/Panel/AppFriends/ScrollView/Grid");
		FriendSlot friendSlot = Row<FriendSlot>(prefabs, "FriendSlot");
		friendSlot.friend_popup = friends.GetComponent<FriendsPopup>();
		Place<InfiniteListPopulator>(menu, "Popup/FriendsPopup/Panel/Invite/ScrollView").itemPrefab = friendSlot.transform;
		Place<UITable>(menu, "Popup/FriendsPopup/Panel/Invite/ScrollView/Grid");
		menu.transform.Find("Popup/GiftboxPopup").GetComponent<GiftboxPopup>().GiftSlotPrefab = Row<GiftSlot>(prefabs, "GiftSlot").gameObject;
		menu.transform.Find("Popup/UnlockStageFriendsPopup").GetComponent<UnlockStageFriendsPopup>().UnlockStageFriendSlotPrefab = Row<UnlockStageFriendSlot>(prefabs, "UnlockStageFriendSlot").gameObject;
	}

	/// <summary>A row prefab: an object with the row's behaviour on its root, kept under the hidden root "Prefabs".</summary>
	static T Row<T>(Transform prefabs, string name) where T : Component
	{
		GameObject row = new GameObject(name);
		row.transform.parent = prefabs;
		return row.AddComponent<T>();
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
