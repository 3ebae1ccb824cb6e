/*
 * Shows the ranking board. Init writes the top-three reward labels and starts a countdown to the
 * score reset, updated once a second. Open does not open the popup right away. It saves the
 * animation flag, loads the leaderboard and then the game user info through KakaoManager, or skips
 * both without the Kakao SDK. Then BuildAppFriends_ fills the scroll list and finally calls
 * base.Open. The Ready and Invite buttons hide the popup over 0.4 seconds, and their named
 * callbacks open the next popup.
 */
using UnityEngine;
using System;
using System.Collections;
using SimpleJSON;

public class RankingBoardPopup : BasePopup {

	private UILabel reward1;
	private UILabel reward2;
	private UILabel reward3;
	private GameObject resetTimer;
	/// <summary>
	/// Saved by Open so that base.Open can use it later, once the loads have finished.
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
		// Expects rankingRewards to have at least three entries, with index 0 as first place.
		reward1.text = "1등 "+GameConfigManager.Instance.rankingRewards[0].ToLabelString();
		reward2.text = "2등 "+GameConfigManager.Instance.rankingRewards[1].ToLabelString();
		reward3.text = "3등 "+GameConfigManager.Instance.rankingRewards[2].ToLabelString();
		// The timer loops forever and stops only when the coroutine does, for example when the
		// GameObject is deactivated or destroyed.
		StartCoroutine(UpdateTimer_());
	}

	public override void Open(bool ani) {
		openAni = ani;
		if(GameManager.Instance.useKakaoSDK) {
			Singleton<KakaoManager>.Instance.loadLeaderboard(Constants.kDefaultLeaderBoardKey, OnLoadLeaderboardComplete, OnKakaoError);	
		} else {
			OnLoadLeaderboardComplete();
		}
	}

	public void ButtonReady() {
		if(IsTouchable() == false) {
			return;
		}
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		// The callback is passed as a string, so it must match the method name below.
		Hide(0.4f, gameObject, "OnCloseReady");
	}

	public void ButtonInvite() {
		if(IsTouchable() == false) {
			return;
		}
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		Hide(0.4f, gameObject, "OnCloseInvite");
	}

	private void OnCloseReady() {
		// Sets the ranking stage before opening the ready popup, whose start request sends
		// game_stage.
		GameManager.Instance.game_stage = CookingTaskForce.CTFStage.kRankingStageId;
		menuScene_.StartPopup(MenuScene.PopupIndex.kPopupRankingReady);    
		gameObject.SetActive(false);
	}

	private void OnCloseInvite() {
		menuScene_.StartPopup(MenuScene.PopupIndex.kPopupFriends);    
		gameObject.SetActive(false);
	}

	IEnumerator UpdateTimer_() {
		while(true) {
			// diff is a TimeSpan. With 1 day 3:04:05 left the label reads "1 일 03:04:05"; with 0
			// days it reads only "03:04:05".
			var diff = KakaoGameInfo.Instance.next_score_reset_time - GameManager.Instance.Now();
			if(diff.Days > 0) {
				GameManager.SetLabel(resetTimer, string.Format("{0} 일 {1:00}:{2:00}:{3:00}",diff.Days,diff.Hours,diff.Minutes,diff.Seconds));
			} else {
				GameManager.SetLabel(resetTimer, string.Format("{0:00}:{1:00}:{2:00}",diff.Hours,diff.Minutes,diff.Seconds));
			}
			yield return new WaitForSeconds(1f);
		}
	}

	IEnumerator BuildAppFriends_() {
		MenuScene.loading.SetActive(true);
		
		if(FB.IsLoggedIn == true){
			// With no friends, the popup opens right away and the list is left as it was.
			if(GameManager.Instance.FBFriends.Count <= 0){
				MenuScene.loading.SetActive(false);
				base.Open(openAni);
				yield break;				
			}
			var datas = new ArrayList(GameManager.Instance.FBFriends.Count);
			for(int i=0;i<GameManager.Instance.FBFriends.Count;i++){
				// A friend's score keeps the served character in its last decimal digit. For
				// example, 123456 gives serve 6 and score 12345, which is then rounded down to the
				// thousand: 12000.
				int serve = GameManager.Instance.FBFriends[i].score % 10;
				int score = GameManager.Instance.FBFriends[i].score / 10;
				int flooredScore = score - (score%1000);
				var data = new RankingFriendSlot.RankingData(i+1, flooredScore, GameManager.Instance.FBFriends[i].userId, 
				                                             GameManager.Instance.FBFriends[i].nickName, serve);
				datas.Add(data);
				// The player's position in FBFriends order becomes both the old and the new rank.
				if(GameManager.Instance.FBFriends[i].userId == UserManager.Instance.userId) {
					GameManager.Instance.old_rank = i+1;
					GameManager.Instance.new_rank = i+1;
				}
			}
			
			panel_.transform.FindChild("ScrollView").GetComponent<InfiniteListPopulator>().InitTableView(datas, 0);
		} else {
			// When not logged in, the list has one row for the local player. Serve is the first
			// equipped character's charId plus one, and the score comes from GetStageScore(1000),
			// rounded down the same way.
			var datas = new ArrayList(1);
			
			int serve = UserManager.Instance.GetEquipCharacter(1).charId + 1;

			int score = Singleton<UserManager>.Instance.GetStageScore(1000);
			int flooredScore = score - (score%1000);

			Debug.Log("SERVE " + serve);

			var data = new RankingFriendSlot.RankingData(1, 
			                                             flooredScore, 
			                                             UserManager.Instance.userId, 
			                                             UserManager.Instance.userName, 
			                                             serve);
			datas.Add(data);
			panel_.transform.FindChild("ScrollView").GetComponent<InfiniteListPopulator>().InitTableView(datas, 0);
		}
		// Waits one frame before hiding the loading overlay and opening with the saved flag.
		yield return null;
		MenuScene.loading.SetActive(false);
		base.Open(openAni);
	}


	private void OnLoadLeaderboardComplete() {
		if(GameManager.Instance.useKakaoSDK) {
			Singleton<KakaoManager>.Instance.loadGameUserInfo(OnLoadGameUserInfoComplete, OnKakaoError);
		} else {
			OnLoadGameUserInfoComplete();
		}
	}

	private void OnLoadGameUserInfoComplete() {  
		StartCoroutine(BuildAppFriends_());
	}

	/// <summary>
	/// If either Kakao load fails, a retry box appears and the popup stays closed.
	/// </summary>
	private void OnKakaoError(string status, string message) {
		menuScene_.RetryConfirmBox();
	}
}
