/*
 * Shows the time-limit ranking board: reward labels for places one to three, a countdown to the
 * next score reset and a friend ranking list. Open does not show the panel right away. It stores
 * the animation flag and chains the leaderboard load, the user-info load and the BuildAppFriends_
 * coroutine, which fills the list and only then calls base.Open. When the SDK flag is off, the
 * whole chain runs synchronously. The Ready and Invite buttons hide the panel and open the next
 * popup from a callback named by string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TimeLimitBoardPopup : BasePopup {

	private UILabel reward1;
	private UILabel reward2;
	private UILabel reward3;
	private GameObject resetTimer;
	/// <summary>
	/// Keeps the flag passed to Open so that base.Open can use it once the asynchronous list build
	/// finishes.
	/// </summary>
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
		// Expects timeRankingRewards to hold at least three entries, with indexes 0 to 2 mapping
		// to places one to three.
		reward1.text = "1등 " + GameConfigManager.Instance.timeRankingRewards[0].ToLabelString();
		reward2.text = "2등 " + GameConfigManager.Instance.timeRankingRewards[1].ToLabelString();
		reward3.text = "3등 " + GameConfigManager.Instance.timeRankingRewards[2].ToLabelString();
		// A new timer coroutine starts on each Init and runs until Unity stops it, for example
		// when the GameObject is deactivated.
		StartCoroutine(UpdateTimer_());
	}
	
	public override void Open(bool ani) {
		openAni = ani;
		if (GameManager.Instance.useKakaoSDK) {
			KakaoManager.Instance.loadLeaderboard(Constants.kTimeLimitLeaderBoardKey, OnLoadLeaderboardComplete, OnKakaoError);
		}
		else {
			OnLoadLeaderboardComplete();
		}
	}
	
	public void ButtonReady() {
		if (!IsTouchable()) {
			return;
		}
		SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		// The string names the method called after the 0.4 second hide, so renaming OnCloseReady
		// breaks this call.
		Hide(0.4f, gameObject, "OnCloseReady");
	}

	public void ButtonInvite() {
		if (!IsTouchable()) {
			return;
		}
		SoundManager.Instance.PlaySound(SoundData.ID.kSoundButton);
		Hide(0.4f, gameObject, "OnCloseInvite");
	}

	private void OnCloseReady() {
		// Sets the stage id before the ready popup opens, because TimeLimitReadyPopup sends
		// game_stage with its start request.
		GameManager.Instance.game_stage = CookingTaskForce.CTFStage.kTimeLimitStageId;
		menuScene_.StartPopup(MenuScene.PopupIndex.kPopupTimeLimitReady);
		gameObject.SetActive(false);
	}

	private void OnCloseInvite() {
		menuScene_.StartPopup(MenuScene.PopupIndex.kPopupFriends);
		gameObject.SetActive(false);
	}
	
	///////////////////////////////////////////////////////////////////
	
	private IEnumerator UpdateTimer_() {
		while (true) {
			System.TimeSpan diff = KakaoGameInfo.Instance.next_score_reset_time - GameManager.Instance.Now();
			// The day count appears only when at least one full day remains, and the other fields
			// are padded to two digits. For example, 1 day 3 h 5 m 9 s gives "1 일 03:05:09".
			if(diff.Days > 0)
			{
				GameManager.SetLabel(resetTimer, string.Format("{0} 일 {1:00}:{2:00}:{3:00}", diff.Days, diff.Hours, diff.Minutes, diff.Seconds));
			}
			else
			{
				GameManager.SetLabel(resetTimer, string.Format("{0:00}:{1:00}:{2:00}", diff.Hours, diff.Minutes, diff.Seconds));
			}
			yield return new WaitForSeconds(1f);
		}
	}
	
	private IEnumerator BuildAppFriends_() {
		MenuScene.loading.SetActive(true);
		if(FB.IsLoggedIn) {
			// With no friends loaded, no list is built, but the loading indicator is still cleared
			// and the panel still opens.
			if (GameManager.Instance.FBFriends.Count <= 0) {
				MenuScene.loading.SetActive(false);
				base.Open(openAni);
				yield break;
			}
			ArrayList datas = new ArrayList(GameManager.Instance.FBFriends.Count);
			for (int i = 0; i < GameManager.Instance.FBFriends.Count; i++) {
				// Stored friend scores keep the serve value in the last digit. For example,
				// 1234567 gives serve 7 and score 123456, which rounds down to 123000 after the
				// remainder below 1000 is dropped.
				int serve = GameManager.Instance.FBFriends[i].score % 10;
				int score = GameManager.Instance.FBFriends[i].score / 10;
				int roundedScore = score - (score % 1000);
				RankingFriendSlot.RankingData data = new RankingFriendSlot.RankingData(i + 1, roundedScore, GameManager.Instance.FBFriends[i].userId, GameManager.Instance.FBFriends[i].nickName, serve);
				datas.Add(data);
				// Ranks follow list order, so the friend list must already be sorted. The player's
				// own position is saved as old_rank.
				if (GameManager.Instance.FBFriends[i].userId == UserManager.Instance.userId) {
					GameManager.Instance.old_rank = i + 1;
				}
			}
			panel_.transform.FindChild("ScrollView").GetComponent<InfiniteListPopulator>().InitTableView(datas);
		}
		else {
			ArrayList datas = new ArrayList(1);
			// Without a login, the list holds only the player, built from the equipped main
			// character and the score of stage 1000.
			int serve = UserManager.Instance.GetEquipCharacter(1).charId + 1;
		int score = UserManager.Instance.GetStageScore(1000);
		int roundedScore = score - (score % 1000);

			Debug.Log("SERVE " + serve);
			RankingFriendSlot.RankingData data = new RankingFriendSlot.RankingData(1, roundedScore, UserManager.Instance.userId, UserManager.Instance.userName, serve);
			datas.Add(data);
			panel_.transform.FindChild("ScrollView").GetComponent<InfiniteListPopulator>().InitTableView(datas);
		}
		// Waits one frame after InitTableView before hiding the loading indicator and opening the
		// panel.
		yield return null;
		MenuScene.loading.SetActive(false);
		base.Open(openAni);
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

	/// <summary>
	/// Reached when either SDK load fails; the panel is not opened and a retry box is shown
	/// instead.
	/// </summary>
	private void OnKakaoError(string status, string message) {
		menuScene_.RetryConfirmBox();
	}
}
