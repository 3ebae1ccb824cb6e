/*
 * Runs the options popup. Awake caches the toggle sprites and fills in the user id and version
 * labels. Init finds the coupon popup and draws every toggle from the stored settings. Each Button
 * and Tab handler first checks IsTouchable, which also blocks input while the coupon popup is
 * showing. Local toggles flip a UserManager flag and redraw the toggles, but the message-block
 * toggle redraws only from KakaoManager's completion callback. Logout and leave both go through a
 * confirm box and a chain of callbacks that ends with UserManager.Logout and Application.Quit.
 */
using UnityEngine;
using CookingTaskForce;

public class OptionPopup : BasePopup {

	/// <summary>
	/// ReloadToggleButtons sets each of these sprites to "on" or "off". They are looked up once,
	/// under the panel's _Toggles child.
	/// </summary>
	private UISprite spriteMusic_;
	private UISprite spriteSound_;
	private UISprite spriteVibration_;
	private UISprite spriteKakaoMessage_;
	private UISprite spriteGraphic_;
	private GameObject couponButton_;
	/// <summary>
	/// Set in Init and read by IsTouchable without a null check, so Init must run before any touch
	/// handler.
	/// </summary>
	private GameObject couponPopup_;

	void Awake() {
		// base.Awake comes first because panel_ is used right after it. A missing child makes
		// FindChild return null, and the chained GetComponent then throws.
		base.Awake();

		var toggles = panel_.transform.FindChild("_Toggles");

		spriteMusic_ = toggles.FindChild("MusicButton").GetComponent<UISprite>();
		spriteSound_ = toggles.FindChild("SoundButton").GetComponent<UISprite>();
		spriteVibration_ = toggles.FindChild("VibrationButton").GetComponent<UISprite>();
		spriteKakaoMessage_ = toggles.FindChild("KakaoMessageButton").GetComponent<UISprite>();
		spriteGraphic_ = toggles.FindChild("GraphicQualityButton").GetComponent<UISprite>();
		couponButton_ = panel_.transform.FindChild("CouponButton").gameObject;
		couponButton_.SetActive(true);

		// The logout button is hidden when FB is not logged in. Nothing in this class shows it
		// again.
		if(FB.IsLoggedIn == false) {
			panel_.transform.FindChild("LogoutButton").gameObject.SetActive(false);
		}
		// The message-block toggle is hidden on every Awake, but ReloadToggleButtons still keeps
		// its sprite up to date.
		spriteKakaoMessage_.gameObject.SetActive(false);
		GameManager.SetLabel(panel_.transform.FindChild("KakaoUserId").gameObject, Singleton<UserManager>.Instance.userId);
		GameManager.SetLabel(panel_.transform.FindChild("BundleVersion").gameObject, 
		                     string.Format("{0} ({1})", Singleton<CTFVersion>.Instance.GetVersionName(), Singleton<CTFVersion>.Instance.GetVersionCode()));
	}

	protected override void Init() {
		base.Init();

		couponPopup_ = menuScene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupCoupon);

		ReloadToggleButtons();
	}

	/// <summary>
	/// Adds one condition to the base check: no input while the coupon popup, which ButtonCoupon
	/// opens over this one, is active.
	/// </summary>
	public override bool IsTouchable() {
		if(base.IsTouchable() == false) {
			return false;
		}

		if(couponPopup_.activeSelf == true) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Draws all toggles from the stored state. The message toggle is inverted: message_blocked
	/// true shows "off".
	/// </summary>
	private void ReloadToggleButtons() {
		spriteMusic_.spriteName = Singleton<UserManager>.Instance.optionMusic ? "on" : "off";
		spriteSound_.spriteName = Singleton<UserManager>.Instance.optionSound ? "on" : "off";
		spriteVibration_.spriteName = Singleton<UserManager>.Instance.optionVibration ? "on" : "off";
		spriteKakaoMessage_.spriteName = KakaoGameUserInfo.Instance.message_blocked?"off":"on";
		spriteGraphic_.spriteName = Singleton<UserManager>.Instance.optionGraphicQuality ? "on" : "off";
	}

	/// <summary>
	/// Opens the support popup, then hides this one. TabGiftbox does the same two steps in the
	/// opposite order.
	/// </summary>
	public void TabSupport() {
		if(IsTouchable() == false) {
			return;
		}
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		menuScene_.Popup(MenuScene.PopupIndex.kPopupSupport);
		gameObject.SetActive(false);
	}
	
	public void TabGiftbox() {
		if(IsTouchable() == false) {
			return;
		}
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		gameObject.SetActive(false);
		menuScene_.Popup(MenuScene.PopupIndex.kPopupGiftbox);
	}

	public void TabFriends() {
		if(IsTouchable() == false) {
			return;
		}
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		menuScene_.Popup(MenuScene.PopupIndex.kPopupFriends);
		gameObject.SetActive(false);
	}

	public void ButtonMusic() {
		if(IsTouchable() == false) {
			return;
		}
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		Singleton<UserManager>.Instance.optionMusic = !Singleton<UserManager>.Instance.optionMusic;

		// Music starts or stops at once to match the new flag.
		if(Singleton<UserManager>.Instance.optionMusic) {
			Singleton<SoundManager>.Instance.PlayMusic();
		} else {
			Singleton<SoundManager>.Instance.StopMusic();
		}

		ReloadToggleButtons();
	}

	public void ButtonSound() {
		if(IsTouchable() == false) {
			return;
		}
		// The flag is flipped before the click sound plays. ButtonMusic plays the sound first.
		Singleton<UserManager>.Instance.optionSound = !Singleton<UserManager>.Instance.optionSound;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		ReloadToggleButtons();
	}

	public void ButtonVibration() {
		if(IsTouchable() == false) {
			return;
		}
		Singleton<UserManager>.Instance.optionVibration = !Singleton<UserManager>.Instance.optionVibration;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
		// Vibrate runs after the flip, whether vibration was just turned on or off.
		Singleton<SoundManager>.Instance.Vibrate();

		ReloadToggleButtons();
	}

	public void ButtonMessageBlock() {
		if(IsTouchable() == false) {
			return;
		}
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		// Asks for the opposite of the current blocked state. The sprite changes only in
		// OnToggleComplete, after KakaoManager reports back, and null is passed as the failure
		// callback.
		Singleton<KakaoManager>.Instance.blockMessage(!KakaoGameUserInfo.Instance.message_blocked, this.OnToggleComplete, null);
	}

	public void ButtonGraphic() {
		if(IsTouchable() == false) {
			return;
		}
		Singleton<UserManager>.Instance.optionGraphicQuality = !Singleton<UserManager>.Instance.optionGraphicQuality;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		ReloadToggleButtons();
	}

	private void OnToggleComplete() {
		ReloadToggleButtons();
	}

	public void ButtonCoupon() {
		if(IsTouchable() == false) {
			return;
		}

		menuScene_.Popup(MenuScene.PopupIndex.kPopupCoupon, true);
	}

	public void ButtonLogout() {
		if(IsTouchable() == false) {
			return;
		}
		// Logout runs only if the confirm box calls it back. The GameObject it passes is ignored.
		menuScene_.ConfirmBox(StringData.ID.kStringKakaoLogout, Logout);
	}

	private void Logout(GameObject go) {
		// The loading overlay goes up first. The FB logout is followed by the local logout and
		// quit in onLogoutComplete, and the confirm box is closed last.
		MenuScene.loading.SetActive(true);
		FB.Logout();
		onLogoutComplete();
		menuScene_.ButtonCloseConfirmBox();
	}

	public void ButtonLeave() {
		if(IsTouchable() == false) {
			return;
		}
		menuScene_.ConfirmBox(StringData.ID.kStringLeave, Leave);
	}

	/// <summary>
	/// Starts the chain deleteUser, then Unregister, then LeaveRequest. Without the Kakao SDK, both
	/// Kakao steps are skipped by calling their completion handlers directly, so the chain goes
	/// straight to the server request.
	/// </summary>
	private void Leave(GameObject go) {
		MenuScene.loading.SetActive(true);
		if(GameManager.Instance.useKakaoSDK) {
			Singleton<KakaoManager>.Instance.deleteUser(onDeleteUserComplete, onError);	
		} else {
			onDeleteUserComplete();
		}
		menuScene_.ButtonCloseConfirmBox();
	}
	private void onLogoutComplete() {
		Singleton<UserManager>.Instance.Logout();
		Application.Quit();
	}

	private void onDeleteUserComplete() {
		if(GameManager.Instance.useKakaoSDK) {
			Singleton<KakaoManager>.Instance.Unregister(onUnregisterComplete, onError);
		} else {
			onUnregisterComplete();
		}
	}

	private void onUnregisterComplete() {
		Singleton<ServerManager>.Instance.LeaveRequest(OnLeaveRequestComplete, OnLeaveRequestError);
	}

	/// <summary>
	/// Shared failure handler for both Kakao steps. It hides the loading overlay and shows a
	/// generic error, which ends the chain.
	/// </summary>
	private void onError(string status, string message) {
		MenuScene.loading.SetActive(false);
		menuScene_.MessageBox(StringData.ID.kStringErrorUnknown);
	}

	/// <summary>
	/// Once the server accepts the leave, this ends the same way as logout: local logout, then
	/// quit.
	/// </summary>
	private void OnLeaveRequestComplete(WWW www) {
		Singleton<UserManager>.Instance.Logout();
		Application.Quit();
	}

	private void OnLeaveRequestError() {
		menuScene_.RetryConfirmBox();
	}

}
