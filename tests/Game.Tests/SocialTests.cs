/*
 * Checks the menu's friend, gift box, coupon, option, support and store-unlock flows against the
 * in-process game server and KakaoStandIn. SignIn seeds the server user's stage_lock and stage
 * scores before the menu loads. Popup and Box find objects by path under the menu, and Idle lets
 * requests finish by waiting out the loading overlay. Brown boxes are confirmed by invoking their
 * button listener, and blue boxes carry result messages. Most tests assert on the client, on
 * Play.ServerUser and on the Kakao messages recorded by KakaoStandIn. The unlock tests share
 * Route, which opens one unlock route, and Unlocked, which waits for the new stage_lock to reach
 * both sides.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>Friends, gift box, coupons, options, support pages, unlocking the next store.</summary>
public class SocialTests
{
	/// <summary>Signs in as a player who has cleared the first map segment (no tutorial; the next store can be unlocked).</summary>
	static MenuScene SignIn(int stageLock = Tables.StagesPerLock)
	{
		Play.Boot("StartScene");
		User user = GameServerHost.Users.GetOrCreate(KakaoStandIn.LocalUserId);
		// Gives the server user the requested stage_lock and a score of 1000 for every stage below
		// it, before the engine reaches the menu.
		user.stage_lock = stageLock;
		for (int i = 0; i < user.stage_lock; i++) user.stage_scores[i] = 1000;
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "MenuScene"));
		Idle();
		return GameObject.Find("Menu").GetComponent<MenuScene>();
	}
	/// <summary>
	/// Looks under the current Menu object each call, so it still works after the menu scene is
	/// reloaded.
	/// </summary>
	static Transform Popup(string name) => GameObject.Find("Menu").transform.FindChild("Popup/" + name);
	static T Open<T>(MenuScene menu, MenuScene.PopupIndex index) where T : BasePopup
	{
		menu.StartPopup(index);
		Idle();
		return menu.GetPopupGameObject(index).GetComponent<T>();
	}
	/// <summary>
	/// Two frames before and after the wait give requests time to start and their replies time to
	/// be applied.
	/// </summary>
	static void Idle() { Engine.Step(2); Assert.True(Engine.RunUntil(() => !MenuScene.loading.activeSelf)); Engine.Step(2); }
	static GameObject Box(string name) => Popup("NotificationPanel/" + name).gameObject;
	/// <summary>
	/// Reads the blue box's text even when the box is hidden, so callers check its visibility
	/// separately when it matters.
	/// </summary>
	static string Message() => Box("MessageBoxBlue").transform.FindChild("Message").GetComponent<UILabel>().text;
	static void Confirm(string button = "OK")
	{
		Assert.True(Box("MessageBoxBrown").activeSelf);
		// The popups' own camera is not here (the menu's is off while a popup shows), so the box's listener gets the tap.
		GameObject go = Box("MessageBoxBrown").transform.FindChild(button).gameObject;
		UIEventListener.Get(go).onClick(go);
		Assert.True(Engine.RunUntil(() => !Box("MessageBoxBrown").activeSelf));
	}
	static void CloseMessage(MenuScene menu)
	{
		menu.ButtonCloseMessageBox();
		Assert.True(Engine.RunUntil(() => !Box("MessageBoxBlue").activeSelf));
	}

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
		// The server records the friend and raises the sender's points before the brown box is
		// confirmed. Only after confirming is the Kakao link message sent to the same id, followed
		// by the send-point message.
		Assert.Equal("send_point_gray", mina.transform.FindChild("SendButton").GetComponent<UISprite>().spriteName);
		Assert.Contains("90000011", Play.ServerUser.send_point_friends);
		Assert.True(Play.ServerUser.point > points);
		Confirm();
		Idle();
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
		// Fills the client's list only, with a hundred entries. The refusal must therefore come
		// from the client, and the server's list stays empty.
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
		// After confirmation, the server records the invitation, one Kakao message goes to that
		// friend, and the popup's invite counter reads 1.
		Assert.True(Engine.RunUntil(() => Play.ServerUser.send_invitation_friends.Contains("80000022")));
		Idle();
		Assert.Equal("80000022", KakaoStandIn.SentLinkMessages.Single().receiverId);
		Assert.Equal(GameManager.GetString(StringData.ID.kStringSendInvitation), Message());
		Assert.Equal("1", popup.transform.FindChild("Panel/Invite/RewardBackground/Counter").GetComponent<UILabel>().text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheGiftBoxListsClaimsOneClaimsAllAndShowsTheCouponBarcode()
	{
		MenuScene menu = SignIn();
		GiftboxPopup box = Open<GiftboxPopup>(menu, MenuScene.PopupIndex.kPopupGiftbox);
		GiftSlot[] rows = box.GetComponentsInChildren<GiftSlot>();
		// One row per server gift, and the client's badge count matches the server's.
		Assert.Equal(Play.ServerUser.gifts.Count, rows.Length);
		Assert.Equal(Play.ServerUser.gift_count, UserManager.Instance.gift_count);
		int gold = Play.ServerUser.gold, count = UserManager.Instance.gift_count;
		GiftSlot gift = rows.First(r => !r.IsCoupon());
		gift.ButtonGet();
		Idle();
		// Claiming one ordinary gift greys its button and lowers the count by one on both sides.
		Assert.Equal("get_gift_gray", gift.transform.FindChild("GetGift").GetComponent<UISprite>().spriteName);
		Assert.Equal(count - 1, UserManager.Instance.gift_count);
		Assert.Equal(count - 1, Play.ServerUser.gift_count);
		box.ButtonGetAllGifts();
		Idle();
		// Claiming all leaves no ordinary gifts and adds gold. Only the coupon row remains, moved
		// to the top of the list at y 0.
		Assert.Equal(0, Play.ServerUser.gift_count);
		Assert.True(Play.ServerUser.gold > gold);
		Assert.True(box.GetComponentsInChildren<GiftSlot>().Single().IsCoupon());
		Assert.Equal(0f, box.GetComponentsInChildren<GiftSlot>().Single().transform.localPosition.y);
		box.GetComponentsInChildren<GiftSlot>().Single().ButtonGet();
		Idle();
		Transform coupon = Popup("TteokbokkiCouponPopup");
		Assert.True(coupon.gameObject.activeSelf);
		// Claiming the coupon opens its popup with the code and a barcode texture 380 pixels wide
		// that holds at least one dark pixel.
		Assert.Equal(Tables.BoxCouponCode, coupon.FindChild("Panel/Code").GetComponent<UILabel>().text);
		Texture2D barcode = (Texture2D)coupon.FindChild("Panel/ClippingPanel/Coupon").GetComponent<UITexture>().mainTexture;
		Assert.Equal(380, barcode.width);
		Assert.Contains(barcode.GetPixels(), c => c.r < 0.5f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ACouponCodeGivesItsGiftOnceAndABadOneFails()
	{
		MenuScene menu = SignIn();
		OptionPopup options = Open<OptionPopup>(menu, MenuScene.PopupIndex.kPopupOption);
		var shown = new System.Collections.Generic.List<string>();
		// The same code twice, then an unknown one. Only the first use succeeds, and the server
		// holds exactly one gift mentioning that code.
		foreach (string code in new[] { "WELCOME100", "WELCOME100", "NOSUCHCODE" }) {
			options.ButtonCoupon();
			Idle();
			CouponPopup popup = Popup("CouponPopup").GetComponent<CouponPopup>();
			popup.transform.FindChild("Panel/Input").GetComponent<UIInput>().value = code;
			popup.ButtonOK();
			Idle();
			Assert.False(popup.gameObject.activeSelf);
			shown.Add(Message());
			CloseMessage(menu);
		}
		string success = GameManager.GetString(StringData.ID.kStringCouponSuccess), fail = GameManager.GetString(StringData.ID.kStringCouponFail);
		Assert.Equal(new[] { success, fail, fail }, shown);
		Assert.Single(Play.ServerUser.gifts, g => g.message.Contains("WELCOME100"));
	}

	[Fact]
	public void OptionsToggleInPlayerPrefsAndLogoutAndLeavingWipeTheLocalData()
	{
		MenuScene menu = SignIn();
		OptionPopup options = Open<OptionPopup>(menu, MenuScene.PopupIndex.kPopupOption);
		options.ButtonMusic();
		options.ButtonSound();
		options.ButtonVibration();
		options.ButtonGraphic();
		foreach (string key in new[] { "music_enabled", "sound_enabled", "vibration_enabled", "high_quality" })
			Assert.Equal(0, PlayerPrefs.GetInt(key, 1));
		Assert.Equal("off", options.transform.FindChild("Panel/_Toggles/MusicButton").GetComponent<UISprite>().spriteName);
		options.ButtonLogout();
		Idle();
		Confirm();
		// Confirming logout requests a quit and deletes the saved preferences.
		Assert.True(Engine.QuitRequested);
		Assert.False(PlayerPrefs.HasKey("music_enabled"));
		Engine.QuitRequested = false;
		// The overlay is hidden and a preference written again, so leaving can be seen to wipe it
		// too.
		MenuScene.loading.SetActive(false);
		PlayerPrefs.SetInt("music_enabled", 0);
		options.ButtonLeave();
		Idle();
		Confirm();
		Assert.True(Engine.RunUntil(() => Engine.QuitRequested));
		// Leaving marks the server user as withdrawn before the quit.
		Assert.True(Play.ServerUser.withdrawn);
		Assert.False(PlayerPrefs.HasKey("music_enabled"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheSupportPagesOpenInTheWebView()
	{
		MenuScene menu = SignIn();
		SupportPopup support = Open<SupportPopup>(menu, MenuScene.PopupIndex.kPopupSupport);
		support.ButtonNotice();
		Idle();
		Assert.Equal("http://game-site.example/", UnityEngine.Object.FindObjectOfType<UniWebView>().url);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// Opens the unlock popup, sends the route's button message to it, and waits until the popup
	/// named after T is shown.
	/// </summary>
	static T Route<T>(MenuScene menu, string button) where T : BasePopup
	{
		menu.ButtonUnlockStage();
		Idle();
		Popup("UnlockStagePopup").SendMessage(button);
		Assert.True(Engine.RunUntil(() => Popup(typeof(T).Name).gameObject.activeSelf));
		Idle();
		return Popup(typeof(T).Name).GetComponent<T>();
	}

	static void Unlocked(int stageLock)
	{
		// Waits for the server's stage_lock to grow. It then waits again, since the Menu object
		// may be absent for a while, until the client's value matches the server's.
		Assert.True(Engine.RunUntil(() => Play.ServerUser.stage_lock > stageLock));
		Engine.Step();
		Assert.True(Engine.RunUntil(() => GameObject.Find("Menu") != null && UserManager.Instance.stage_lock == Play.ServerUser.stage_lock));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void UnlocksTheNextStoreByPaying()
	{
		MenuScene menu = SignIn();
		int stageLock = Play.ServerUser.stage_lock, diamonds = Play.ServerUser.pcash;
		Route<UnlockStageOpenPopup>(menu, "ButtonOpen").ButtonOpen();
		Confirm();
		Unlocked(stageLock);
		// Paying lowers the server's diamonds.
		Assert.True(Play.ServerUser.pcash < diamonds);
	}

	[Fact]
	public void UnlocksTheNextStoreByWaitingOutThreeSteps()
	{
		MenuScene menu = SignIn();
		int stageLock = Play.ServerUser.stage_lock;
		UnlockStageSelfPopup self = Route<UnlockStageSelfPopup>(menu, "ButtonSelf");
		System.DateTime now = System.DateTime.UtcNow;
		try {
			// Each tap is made four hours of server time after the last, at 1, 5, 9 and 13 hours
			// past now. The clock is restored in finally.
			for (int step = 0; step < 4; step++) {
				GameServerHost.UtcNow = () => now.AddHours(4 * step + 1);
				self.ButtonSlot();
				Idle();
			}
			Unlocked(stageLock);
		}
		finally { GameServerHost.UtcNow = () => System.DateTime.UtcNow; }
	}

	[Fact]
	public void UnlocksTheNextStoreByAskingThreeFriends()
	{
		MenuScene menu = SignIn();
		int stageLock = Play.ServerUser.stage_lock;
		UnlockStageSocialPopup social = Route<UnlockStageSocialPopup>(menu, "ButtonSocial");
		social.ButtonAsk();
		Idle();
		UnlockStageFriendSlot[] friends = Popup("UnlockStageFriendsPopup").GetComponentsInChildren<UnlockStageFriendSlot>();
		Assert.Equal(3, friends.Length);
		// Each friend asked adds one entry on the server and shows the send-help message. Three
		// such Kakao messages and three client confirmations are expected before asking again
		// unlocks.
		for (int i = 0; i < friends.Length; i++) {
			friends[i].ButtonSend();
			Confirm();
			Assert.True(Engine.RunUntil(() => Play.ServerUser.stage_unlock_social.Count == i + 1));
			Idle();
			Assert.Equal(GameManager.GetString(StringData.ID.kStringSendHelp), Message());
			CloseMessage(menu);
		}
		Assert.Equal(3, KakaoStandIn.SentLinkMessages.Count(m => m.templateId == "1833"));
		Assert.Equal(3, UserManager.Instance.stage_unlock_social_ok.Count);
		Popup("UnlockStageFriendsPopup").GetComponent<UnlockStageFriendsPopup>().ButtonClose();
		Assert.True(Engine.RunUntil(() => !Popup("UnlockStageFriendsPopup").gameObject.activeSelf));
		social.ButtonAsk();
		Unlocked(stageLock);
	}

	[Fact]
	public void AFailedKakaoMessageRecordsNoInvitation()
	{
		MenuScene menu = SignIn();
		FriendsPopup popup = Open<FriendsPopup>(menu, MenuScene.PopupIndex.kPopupFriends);
		// The next Kakao call fails with code -10, so the invitation is never recorded on the
		// server.
		KakaoStandIn.FailNext("-10", "blocked");
		popup.GetComponentsInChildren<FriendSlot>().First().ButtonInvite();
		Confirm();
		Assert.True(Engine.RunUntil(() => Box("MessageBoxBlue").activeSelf));
		Assert.Equal(GameManager.GetString(StringData.ID.kStringKakaoErrorMessage10), Message());
		Assert.Empty(Play.ServerUser.send_invitation_friends);
	}

	[Fact]
	public void TheStoreUnlockRoutesRefuseWhatTheyCannotDo()
	{
		MenuScene menu = SignIn();
		Play.ServerUser.pcash = 0;
		menu.ButtonUnlockStage();
		Idle();
		// Opening the unlock popup brings the server's 0 diamonds to the client.
		Assert.Equal(0, UserManager.Instance.diamond);
		// The look's reply is not sent again by a later retry.
		Popup("UnlockStagePopup").GetComponent<UnlockStagePopup>().ButtonClose();
		Assert.True(Engine.RunUntil(() => !Popup("UnlockStagePopup").gameObject.activeSelf));
		menu.RetryConfirmBox();
		Confirm();
		Idle();
		Assert.False(Popup("UnlockStagePopup").gameObject.activeSelf);
		// Paying without the diamonds sends to the diamond shop.
		Route<UnlockStageOpenPopup>(menu, "ButtonOpen").ButtonOpen();
		Assert.Equal(GameManager.GetString(StringData.ID.kStringNotEnoughDiamond), Message());
		CloseMessage(menu);
		// A self step before the wait is over opens nothing.
		int stageLock = Play.ServerUser.stage_lock;
		// One self step already taken at the current server time means the next tap comes before
		// the wait is over.
		Play.ServerUser.stage_unlock_self.Add(GameServerHost.UtcNow());
		UnlockStageSelfPopup self = Route<UnlockStageSelfPopup>(menu, "ButtonSelf");
		self.ButtonSlot();
		Idle();
		Assert.Single(Play.ServerUser.stage_unlock_self);
		Assert.Equal(stageLock, UserManager.Instance.stage_lock);
		Assert.True(self.gameObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PastTheLastStoreWithStagesTheUnlockIsRestricted()
	{
		// With all 30 stages cleared, the unlock button shows the restricted message and opens no
		// popup.
		MenuScene menu = SignIn(30);   // all 30 stages cleared
		menu.ButtonUnlockStage();
		Idle();
		Assert.Equal(GameManager.GetString(StringData.ID.kStringStageRestricted), Message());
		Assert.False(Popup("UnlockStagePopup").gameObject.activeSelf);
	}
}
