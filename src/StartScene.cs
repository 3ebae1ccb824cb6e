using UnityEngine;
using SimpleJSON;

/// <summary>
/// Start screen: fetches the config, loads the stage index, signs in through Kakao and the server, then loads
/// MenuScene. A failed step shows its error; Retry starts it again.
/// </summary>
public class StartScene : MonoBehaviour {
	const int kStatusWithdrawn = -20;

	UILabel message_;
	GameObject retry_;
	bool welcome_back_;
	// The completion that started the step in flight; null while the Kakao sign-in is.
	System.Action step_;

	void Awake() {
		message_ = transform.FindChild("Message").GetComponent<UILabel>();
		retry_ = transform.FindChild("Retry").gameObject;
		retry_.SetActive(false);
	}

	void Start() {
		Singleton<GameConfigManager>.Instance.FetchConfig(OnFetchConfig);
	}

	void OnFetchConfig(bool success, string result) {
		// Without a reply the manager fetches again by itself, so the start goes on.
		Singleton<GameConfigManager>.Instance.OnFetchConfigComplete(success, result);
		CookingTaskForce.CTFStage.LoadStageIndex();
		Singleton<KakaoManager>.Instance.Login(OnLogin, OnKakaoError);
	}

	void OnLogin() {
		step_ = OnLogin;
		Singleton<KakaoManager>.Instance.LocalUser(OnLocalUser, OnKakaoError);
	}

	void OnLocalUser() {
		step_ = OnLocalUser;
		UserManager.Instance.userId = KakaoLocalUser.Instance.userid;
		UserManager.Instance.userName = KakaoLocalUser.Instance.nickname;
		UserManager.Instance.access_token = KakaoLocalUser.Instance.accessToken;
		Singleton<KakaoManager>.Instance.Friends(OnFriends, OnKakaoError);
	}

	void OnFriends() {
		step_ = OnFriends;
		Singleton<KakaoManager>.Instance.loadGameFriends(OnGameFriends, OnKakaoError);
	}

	void OnGameFriends() {
		step_ = OnGameFriends;
		Singleton<KakaoManager>.Instance.loadGameInfo(OnGameInfo, OnKakaoError);
	}

	void OnGameInfo() {
		step_ = OnGameInfo;
		Singleton<ServerManager>.Instance.Login(welcome_back_, OnServerLogin, OnServerError);
	}

	void OnServerLogin(WWW www) {
		JSONNode root = JSON.Parse(www.text);
		if (root["status"].AsInt == kStatusWithdrawn) {
			// The user had left: Retry signs in again with join=1.
			welcome_back_ = true;
			ShowError(GameManager.GetString(StringData.ID.kStringWelcomeBack));
			return;
		}
		UserManager.Instance.ParsingUserData(root);
		// SetId copies the uid and the access token into CTFNetwork, so it comes after both are known.
		UserManager.Instance.SetId(root["uid"].Value);

		GameManager.Instance.attendace_event_item = GiftOrNull(root["attendance_event_item"]);
		GameManager.Instance.login_event_item = GiftOrNull(root["login_event_item"]);
		for (int i = 0; i < root["stage_rewards"].Count; ++i) {
			GameManager.Instance.stageRewards[root["stage_rewards"][i]["stage_id"].AsInt] = new GiftItem(root["stage_rewards"][i]["item"]);
		}
		// The special store pops up on sign-in once a day: the menu keeps when it last showed it.
		System.DateTime shown;
		bool shown_today = System.DateTime.TryParse(UserManager.Instance.lastCheckSpeicalPopup, out shown) && shown.Date == System.DateTime.Now.Date;
		GameManager.Instance.isShowTimeSpecialPopup = root["special_store"].AsBool && !shown_today;

		CTF.LoadScene("MenuScene");
	}

	static GiftItem GiftOrNull(JSONNode node) {
		return node == null ? null : new GiftItem(node);
	}

	void OnKakaoError(string status, string message) {
		ShowError(message);
	}

	void OnServerError() {
		ShowError(GameManager.GetString(StringData.ID.kStringErrorNetwork));
	}

	void ShowError(string message) {
		message_.text = message;
		retry_.SetActive(true);
	}

	/// <summary>
	/// Repeats the step that failed by running again the completion that started it. KakaoManager clears its retry
	/// after the completion, so only a failed sign-in is left to it.
	/// </summary>
	public void ButtonRetry() {
		retry_.SetActive(false);
		message_.text = string.Empty;
		if (step_ != null) {
			step_();
			return;
		}
		Singleton<KakaoManager>.Instance.Retry();
	}
}
