/*
 * Lists friends who can be asked about the locked stage. Init shows the locked stage every time,
 * but builds the friend list only on the first Init. The list adds one slot per frame and skips
 * null entries, the player and friends with messageBlocked.
 */
using UnityEngine;
using System.Collections;

public class UnlockStageFriendsPopup : BasePopup {
	
	public GameObject UnlockStageFriendSlotPrefab;
	
	private bool loading_app_friends_done_;
	private GameObject grid_;
	
	void Awake() {
		base.Awake();
		grid_ = panel_.transform.FindChild("ScrollView").transform.FindChild("Grid").gameObject;
	}
	
	protected override void Init() {
		base.Init();
		GameManager.SetStageString(panel_.transform.FindChild("Stage").gameObject, UserManager.Instance.stage_lock, false, true);
		// The flag is set before the coroutine starts, so reopening the popup never adds duplicate
		// slots.
		if (!loading_app_friends_done_) {
			loading_app_friends_done_ = true;
			StartCoroutine(BuildAppFriends_());
		}
	}
	
	protected override void OnClose() {
		gameObject.SetActive(false);
	}
	
	private IEnumerator BuildAppFriends_() {
		MenuScene.loading.SetActive(true);
		int walker = 0;
		foreach (var kv in KakaoGameFriends.Instance.leaderboardFriends) {
			KakaoGameFriends.LeaderboardFriend friend = kv.Value;
			if (friend == null) {
				continue;
			}
			if (UserManager.Instance.userId == friend.userid) {
				continue;
			}
			if (friend.messageBlocked) {
				continue;
			}
			GameObject go = NGUITools.AddChild(grid_, UnlockStageFriendSlotPrefab);
			// Slots are spaced 90 units apart going down. Walker counts only the slots actually
			// added, so skipped friends leave no gaps.
			go.transform.localPosition = new Vector3(0, walker * -90);
			go.transform.GetComponent<UnlockStageFriendSlot>().Init(friend);
			walker++;
			yield return null;
		}
		// Runs after all slots are added, to lay out the grid and scroll the view back to the
		// start.
		grid_.GetComponent<UIGrid>().Reposition();
		panel_.transform.FindChild("ScrollView").GetComponent<UIScrollView>().ResetPosition();
		yield return null;
		MenuScene.loading.SetActive(false);
	}
}
