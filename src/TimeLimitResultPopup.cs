/*
 * Shows the final time-limit ranking and claims the ranking reward on close. Open moves the panel
 * 720 units above its stored position. It then chains the same leaderboard and user-info loads as
 * the board popup, and BuildAppFriends_ fills the list and calls base.Open. While building the
 * list, it records the player's rank and score. ButtonClose posts these to the server, and a reply
 * that contains an item opens the gamble result popup with it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using CookingTaskForce;

public class TimeLimitResultPopup : BasePopup {

	private UILabel reward1;
	private UILabel reward2;
	private UILabel reward3;
	private GameObject resetTimer;
	
	private GameObject result_popup;
	
	/// <summary>
	/// Both stay 0 when the player is not in the sorted list, and 0 is then what gets posted.
	/// </summary>
	private int myRank;
	private int myScore;

	private bool openAni;
	
	void Awake() {
		base.Awake();
		reward1 = panel_.transform.FindChild("Reward/1").GetComponent<UILabel>();
		reward2 = panel_.transform.FindChild("Reward/2").GetComponent<UILabel>();
		reward3 = panel_.transform.FindChild("Reward/3").GetComponent<UILabel>();
		resetTimer = panel_.transform.FindChild("ResetTimer").gameObject;
	}
	
	protected override void Init() {
		base.Init();
		reward1.text = "1등 " + GameConfigManager.Instance.timeRankingRewards[0].ToLabelString();
		reward2.text = "2등 " + GameConfigManager.Instance.timeRankingRewards[1].ToLabelString();
		reward3.text = "3등 " + GameConfigManager.Instance.timeRankingRewards[2].ToLabelString();
		// Fetched here because the reward request later needs its GambleResultPopup component.
		result_popup = menuScene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupGambleResult);
		GameManager.SetLabel(resetTimer, string.Empty);
	}

	public override void Open(bool ani) {
		openAni = ani;
		panel_.transform.localPosition = pos_ + new Vector3(0, 720, 0);
		if (GameManager.Instance.useKakaoSDK) {
			KakaoManager.Instance.loadLeaderboard(Constants.kTimeLimitLeaderBoardKey, OnLoadLeaderboardComplete, OnKakaoError);
		}
		else {
			OnLoadLeaderboardComplete();
		}
	}
	
	///////////////////////////////////////////////////////////////////

	public override void ButtonClose() {
		if (!IsTouchable()) {
			return;
		}
		SoundManager.Instance.PlaySound(SoundData.ID.kSoundCancel);
		StartCoroutine(RankingRewardRequest_());
	}
	
	private IEnumerator BuildAppFriends_() {
		MenuScene.loading.SetActive(true);
		myRank = 0;
		myScore = 0;
		
		// With no data, the panel opens with no list, and rank and score stay 0.
		List<KakaoManager.LeaderboardScoreData> rankingDatas = KakaoManager.Instance.UglySeasonScoreSort(Constants.kTimeLimitLeaderBoardKey, true);
		if (rankingDatas == null) {
			MenuScene.loading.SetActive(false);
			base.Open(openAni);
			yield break;
		}
		ArrayList datas = new ArrayList(rankingDatas.Count);
		for (int i = 0; i < rankingDatas.Count; i++) {
			// Rank is list position plus one, so the third entry gets rank 3. The serve value
			// passed to each slot is fixed at 1.
			RankingFriendSlot.RankingData data = new RankingFriendSlot.RankingData(i + 1, rankingDatas[i].score, rankingDatas[i].userId, rankingDatas[i].userId, 1);
			datas.Add(data);
			if (rankingDatas[i].userId == UserManager.Instance.userId) {
				myRank = i + 1;
				myScore = rankingDatas[i].score;
			}
		}
		panel_.transform.FindChild("ScrollView").GetComponent<InfiniteListPopulator>().InitTableView(datas);
		yield return null;
		MenuScene.loading.SetActive(false);
		base.Open(openAni);
	}
	
	private IEnumerator RankingRewardRequest_() {
		MenuScene.loading.SetActive(true);
		
		WWWForm form = new WWWForm();
		form.AddField("rank", myRank.ToString());
		form.AddField("score", myScore.ToString());
		string url = GameManager.Instance.kServerUrl + string.Format("/users/{0}/timeranking", UserManager.Instance.uid);
		WWW www = new WWW(url, form.data, UserManager.Instance.MakeHeaders());
		
		// Waits for the request to finish, and the loading indicator stays up until it does.
		yield return www;
		
		MenuScene.loading.SetActive(false);
		
		if (string.IsNullOrEmpty(www.error)) {
			JSONNode root = JSONNode.Parse(www.text);
			UserManager.Instance.ParsingUserData(root);
			// Hide calls OnClose by name after 0.4 seconds. Meanwhile the reward popup opens at
			// once, in this same step.
			Hide(0.4f, gameObject, "OnClose");
			
			if (root["item"] != null) {
				menuScene_.Popup(MenuScene.PopupIndex.kPopupGambleResult, true);
				GiftItem item = new GiftItem(root["item"]);
				result_popup.transform.GetComponent<GambleResultPopup>().Init2(item, GambleResultPopup.ResultType.ResultRanking);
			}
		}
		else {
			// On a network error the reward is not requested again and the popup just closes.
			menuScene_.MessageBox(StringData.ID.kStringErrorNetwork);
			OnClose();
		}
	}
	
	private void OnLoadLeaderboardComplete() {
		if (GameManager.Instance.useKakaoSDK) {
			KakaoManager.Instance.loadGameUserInfo(OnLoadGameUserInfoComplete, OnKakaoError);
		}
		else {
			OnLoadGameUserInfoComplete();
		}
	}
	
	private void OnLoadGameUserInfoComplete() {
		StartCoroutine(BuildAppFriends_());
	}
	
	private void OnKakaoError(string status, string message) {
		menuScene_.RetryConfirmBox();
	}
}
