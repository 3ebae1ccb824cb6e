using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>Issue #9: friends, gift box, coupons, options, support pages, unlocking the next store.</summary>
public class SocialTests
{
	/// <summary>Signs in as a player who has cleared the first map segment (no tutorial; the next store can be unlocked).</summary>
	static MenuScene SignIn()
	{
		Play.Boot("StartScene");
		User user = GameServerHost.Users.GetOrCreate(KakaoStandIn.LocalUserId);
		for (int i = 0; i < user.stage_lock; i++) user.stage_scores[i] = 1000;
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "MenuScene"));
		Idle();
		return GameObject.Find("Menu").GetComponent<MenuScene>();
	}
	static Transform Popup(string name) => GameObject.Find("Menu").transform.FindChild("Popup/" + name);
	static T Open<T>(MenuScene menu, MenuScene.PopupIndex index) where T : BasePopup
	{
		menu.StartPopup(index);
		Idle();
		return menu.GetPopupGameObject(index).GetComponent<T>();
	}
	static void Idle() { Engine.Step(2); Assert.True(Engine.RunUntil(() => !MenuScene.loading.activeSelf)); Engine.Step(2); }
	static GameObject Box(string name) => Popup("NotificationPanel/" + name).gameObject;
	static string Message() => Box("MessageBoxBlue").transform.FindChild("Message").GetComponent<UILabel>().text;
	static void Confirm(string button = "OK")
	{
		Assert.True(Box("MessageBoxBrown").activeSelf);
		// The popups' own camera is not here (the menu's is off while a popup shows), so the box's listener gets the tap.
		GameObject go = Box("MessageBoxBrown").transform.FindChild(button).gameObject;
		UIEventListener.Get(go).onClick(go);
		Idle();
	}
	static void Reloaded() => Assert.True(Engine.RunUntil(() => Engine.SceneName == "MenuScene" && GameObject.Find("Menu") != null && !MenuScene.loading.activeSelf));

	[Fact]
	public void SendsPointsToAGameFriendAndTheButtonGreys()
	{
		MenuScene menu = SignIn();
		FriendsPopup popup = Open<FriendsPopup>(menu, MenuScene.PopupIndex.kPopupFriends);
		popup.TabAppFriends();
		Idle();
		AppFriendSlot mina = popup.GetComponentsInChildren<AppFriendSlot>().Single(s => s.transform.FindChild("LabelNickname").GetComponent<UILabel>().text == "Mina");
		int points = Play.ServerUser.point;
		mina.ButtonSend();
		Idle();
		Assert.Equal("send_point_gray", mina.transform.FindChild("SendButton").GetComponent<UISprite>().spriteName);
		Assert.Contains("90000011", Play.ServerUser.send_point_friends);
		Assert.True(Play.ServerUser.point > points);
		Confirm();
		Assert.True(Engine.RunUntil(() => KakaoStandIn.SentLinkMessages.Count == 1));
		Assert.Equal("90000011", KakaoStandIn.SentLinkMessages[0].receiverId);
		Assert.True(Engine.RunUntil(() => Message() == GameManager.GetString(StringData.ID.kStringSendPoint)));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheDailySendLimitRefusesWithoutARequest()
	{
		MenuScene menu = SignIn();
		FriendsPopup popup = Open<FriendsPopup>(menu, MenuScene.PopupIndex.kPopupFriends);
		popup.TabAppFriends();
		Idle();
		for (int i = 0; i < 100; i++) UserManager.Instance.send_point_friends.Add("friend" + i);
		popup.GetComponentsInChildren<AppFriendSlot>().First().ButtonSend();
		Idle();
		Assert.Equal(GameManager.GetString(StringData.ID.kStringGiftLimit), Message());
		Assert.Empty(Play.ServerUser.send_point_friends);
	}

	[Fact]
	public void InvitesATalkFriendThroughKakaoThenTheServer()
	{
		MenuScene menu = SignIn();
		FriendsPopup popup = Open<FriendsPopup>(menu, MenuScene.PopupIndex.kPopupFriends);
		FriendSlot yuna = popup.GetComponentsInChildren<FriendSlot>().Single(s => s.transform.FindChild("LabelNickname").GetComponent<UILabel>().text == "Yuna");
		yuna.ButtonInvite();
		Confirm();
		Assert.True(Engine.RunUntil(() => Play.ServerUser.send_invitation_friends.Contains("80000022")));
		Idle();
		Assert.Equal("80000022", KakaoStandIn.SentLinkMessages.Single().receiverId);
		Assert.Equal(GameManager.GetString(StringData.ID.kStringSendInvitation), Message());
		Assert.Equal("1", popup.transform.FindChild("Panel/Invite/RewardBackground/Counter").GetComponent<UILabel>().text);
		Assert.Empty(Engine.Exceptions);
	}
}
