/*
 * Drives the menu's top bar: player name, level, experience, free-gift and update buttons, and a
 * countdown for a borrowed character. Start fills the labels once from the user and config
 * singletons. Update then refreshes only the character timer, about twice a second. The free-gift
 * button calls the server only when the gift flag is set. The reply reloads user data and, if it
 * carries an item, opens the result popup.
 */
using UnityEngine;
using SimpleJSON;


public class UserInterface : MonoBehaviour
{
	public UISprite charIcon;
	public UILabel charTimer;
	public UISprite timeProgress;
	public UILabel userName;
	public UILabel level;
	public UILabel exp;
	public UISprite expBar;
	public GameObject gift;
	public GameObject updateButton;	

	/// <summary>
	/// Seconds since the last timer refresh; Update resets it after each refresh.
	/// </summary>
	private float timer_ = 0;

	private MenuScene menuScene;

	void Awake()
	{
		menuScene = GameObject.FindGameObjectWithTag("GameController").GetComponent<MenuScene>();
	}
	
	void Start()
	{
		userName.text = Singleton<UserManager>.Instance.userName;
		level.text = "LV. " + Singleton<UserManager>.Instance.level.ToString();
		exp.text = Singleton<UserManager>.Instance.GetExpPercentage().ToString() + "%";
		// GetExpPercentage is on a 0–100 scale, so dividing by 100 maps it to the 0–1 fill range;
		// 40 gives 0.4.
		expBar.fillAmount = Singleton<UserManager>.Instance.GetExpPercentage() / 100f;
		
		gift.SetActive(Singleton<UserManager>.Instance.freeGift);
		// The update button shows only when the configured latest version code is greater than the
		// installed one.
		updateButton.SetActive(Singleton<GameConfigManager>.Instance.latestVersion > Singleton<CookingTaskForce.CTFVersion>.Instance.GetVersionCode());
		timer_ = 0;
		RefreshTimer();
	}
	
	void Update() {		
		timer_ += Time.deltaTime;

		// Throttles refreshes: at 60 frames per second, about 31 frames pass before the sum
		// exceeds 0.5 and RefreshTimer runs.
		if(timer_ > 0.5f) {
			RefreshTimer();
			timer_ = 0;
		}
	}
	
	public void ButtonFreeGift() {
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);

		// When the flag is off, no request is made and only a message is shown.
		if(Singleton<UserManager>.Instance.freeGift) {
			Singleton<ServerManager>.Instance.RequestFreeGift(OnRequestFreeGiftComplete, OnRequestFreeGiftError);
		} else {
			menuScene.MessageBox(StringData.ID.kStringVisitTomorrow);
		}
	}
	
	public void ButtonUpdate() {
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		Application.OpenURL("market://details?id=com.mivatec.chefcurry");
	}
	
	void RefreshTimer() {
		
		System.DateTime now = Singleton<GameManager>.Instance.Now();
		CharInfo char1 = Singleton<UserManager>.Instance.GetEquipCharacter(1);
		
		if (char1 != null) {
			charIcon.spriteName = char1.myIconName;
		}
		
		// The timer and progress bar appear only for an equipped slot-1 character with kBorrow
		// status; in any other case both are hidden.
		if ((char1 != null) && (char1.status == CharInfo.Status.kBorrow) ) {
			
			charTimer.gameObject.SetActive(true);
			
			System.TimeSpan left = char1.expire - now;
			// Only the Minutes and Seconds parts of the remaining span are shown, so 1 minute 5
			// seconds reads 01:05.
			charTimer.text = string.Format("{0:00}:{1:00}", left.Minutes, left.Seconds);
			
			timeProgress.gameObject.SetActive(true);

			// The bar fills as minutes run out: 45 minutes left gives (60 - 45) / 60 = 0.25.
			timeProgress.fillAmount = (60 - left.Minutes) / 60.0f;
			
		} else {
			charTimer.gameObject.SetActive(false);
			timeProgress.gameObject.SetActive(false);
		}
	}
	
	void OnRequestFreeGiftComplete( WWW www ) {
		JSONNode node = JSONNode.Parse( www.text );		
		Singleton<UserManager>.Instance.ParsingUserData(node );

		// The gift button is re-shown or hidden from the flag just refreshed by ParsingUserData.
		gift.SetActive( Singleton<UserManager>.Instance.freeGift );
		
		// Only a reply carrying freeGiftItem opens the result popup; otherwise updating the button
		// is all that happens.
		if (node["freeGiftItem"] != null) {
			GiftItem item = new GiftItem(node["freeGiftItem"] );			
			menuScene.Popup( MenuScene.PopupIndex.kPopupGambleResult, true );
			GameObject go = menuScene.GetPopupGameObject( MenuScene.PopupIndex.kPopupGambleResult );
			go.GetComponent<GambleResultPopup>().Init2(item, GambleResultPopup.ResultType.FreeGift);
		}
	}
	
	void OnRequestFreeGiftError() {			
		menuScene.RetryConfirmBox();
	}	
}
