/*
 * Social popup with two tabs: leaderboard friends, and talk friends who can be invited, plus a
 * tracker of invite rewards. Each tab's list is built by a coroutine the first time that tab is
 * shown, guarded by a done flag, and then handed to an InfiniteListPopulator. Init resets paging,
 * always opens the invite tab and refreshes the reward marks. The invite list pages RowLimit rows
 * at a time through JumpIndex. The option, support and giftbox buttons open other popups and
 * deactivate this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendsPopup : BasePopup
{
	public GameObject AppFriendSlotPrefab;
	public GameObject FriendSlotPrefab;

	/// <summary>
	/// Rows per invite page, used for the page count, jump indices and slot filling.
	/// </summary>
	const int RowLimit = 40;
	bool enabled_;

	GameObject tab_app_firends_;
	GameObject tab_invite_;
	GameObject app_friends_container_;
	GameObject friends_container_;
	int friends_page;
	int max_friends_page;
	GameObject invite_counter;
	/// <summary>
	/// One mark per invite threshold, from 5 up to 40 in steps of 5.
	/// </summary>
	GameObject[] reward_marks_ = new GameObject[8];

	List<KakaoGameFriends.KakaotalkFriend> kakao_talk_friends_ = new List<KakaoGameFriends.KakaotalkFriend>();

	/// <summary>
	/// Each flag is set before its coroutine starts, so that list is built at most once; only Awake
	/// clears them.
	/// </summary>
	bool loading_app_friends_done_;
	bool loading_friends_done_;

	void Awake()
	{
		base.Awake();
		
		tab_app_firends_ = panel_.transform.FindChild("AppFriends").gameObject;
		tab_invite_ = panel_.transform.FindChild("Invite").gameObject;
		app_friends_container_ = tab_app_firends_.transform.FindChild("ScrollView").transform.FindChild("Grid").gameObject;
		friends_container_ = tab_invite_.transform.FindChild("ScrollView").transform.FindChild("Grid").gameObject;
		
		GameObject invite_background = tab_invite_.transform.FindChild("RewardBackground").gameObject;
		invite_counter = invite_background.transform.FindChild("Counter").gameObject;
		reward_marks_[0] = invite_background.transform.FindChild("Reward5").gameObject;
		reward_marks_[1] = invite_background.transform.FindChild("Reward10").gameObject;
		reward_marks_[2] = invite_background.transform.FindChild("Reward15").gameObject;
		reward_marks_[3] = invite_background.transform.FindChild("Reward20").gameObject;
		reward_marks_[4] = invite_background.transform.FindChild("Reward25").gameObject;
		reward_marks_[5] = invite_background.transform.FindChild("Reward30").gameObject;
		reward_marks_[6] = invite_background.transform.FindChild("Reward35").gameObject;
		reward_marks_[7] = invite_background.transform.FindChild("Reward40").gameObject;
		for(int i = 0; i < reward_marks_.Length; ++i)
			reward_marks_[i].SetActive(false);
		
		loading_app_friends_done_ = false;
		loading_friends_done_ = false;
	}
	
	protected override void Init ()
	{
		base.Init ();

		friends_page = 0;
		// Zero-based last page: 85 friends gives 84 / 40 = 2, shown as "1/3", and 0 friends gives
		// -1 / 40 = 0 through integer truncation, shown as "1/1".
		max_friends_page = (KakaoGameFriends.Instance.kakaotalkFriends.Count - 1) / RowLimit;
		GameManager.SetLabel(tab_invite_.transform.FindChild("Page").gameObject, string.Format("{0}/{1}", friends_page + 1, max_friends_page + 1));

		SetTabFriends();
		
		RefreshInviteCount();
	}

	public void RefreshInviteCount()
	{
		int invite_count = Singleton<UserManager>.Instance.send_invitation_friends.Count;
		GameManager.SetLabel(invite_counter, CTF.ToCommaString(invite_count));
		for(int i = 0; i < reward_marks_.Length; ++i)
		{
			// Thresholds are 5, 10, …, 40; for example, 12 invites light the first two marks and
			// hide the rest.
			int require_count = (i + 1) * 5;
			
			if(invite_count >= require_count)
				reward_marks_[i].SetActive(true);
			else
				reward_marks_[i].SetActive(false);
		}
	}
	
	void SetTabAppFriends()
	{
		tab_app_firends_.SetActive(true);
		tab_invite_.SetActive(false);
		
		if(!loading_app_friends_done_)
		{
			loading_app_friends_done_ = true;
			StartCoroutine(BuildAppFriends_());
		}
	}
	
	void SetTabFriends()
	{
		tab_app_firends_.SetActive(false);
		tab_invite_.SetActive(true);
		
		if(!loading_friends_done_)
		{
			loading_friends_done_ = true;
			StartCoroutine(BuildFriends_());
		}
	}
	
	public void TabOption()
	{
		if(!IsTouchable()) return;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
		
		menuScene_.Popup(MenuScene.PopupIndex.kPopupOption);

		gameObject.SetActive(false);
	}

	public void TabSupport()
	{
		if(!IsTouchable()) return;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
		
		menuScene_.Popup(MenuScene.PopupIndex.kPopupSupport);

		gameObject.SetActive(false);
	}

	public void TabGiftbox()
	{
		if(!IsTouchable()) return;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		gameObject.SetActive(false);
		
		menuScene_.Popup(MenuScene.PopupIndex.kPopupGiftbox);
	}

	public void TabAppFriends()
	{
		if(!IsTouchable()) return;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		SetTabAppFriends();
	}

	public void TabInvite()
	{
		if(!IsTouchable()) return;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		SetTabFriends();
	}
	
	public void ButtonPrev()
	{
		if(!IsTouchable()) return;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		if(friends_page > 0)
		{
			--friends_page;
			
			// Jumps to the first row of the new page, so page 1 jumps to index 40.
			friends_container_.transform.parent.GetComponent<InfiniteListPopulator>().JumpIndex(friends_page * RowLimit);

			GameManager.SetLabel(tab_invite_.transform.FindChild("Page").gameObject, string.Format("{0}/{1}", friends_page + 1, max_friends_page + 1));
		}
	}
	
	public void ButtonNext()
	{
		if(!IsTouchable()) return;
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);

		if(friends_page < max_friends_page)
		{
			++friends_page;
			
			friends_container_.transform.parent.GetComponent<InfiniteListPopulator>().JumpIndex(friends_page * RowLimit);

			GameManager.SetLabel(tab_invite_.transform.FindChild("Page").gameObject, string.Format("{0}/{1}", friends_page + 1, max_friends_page + 1));
		}
	}

	/// <summary>
	/// Fills the first RowLimit grid children with the current page's friends and hides the slots
	/// past the end, so the grid must have at least 40 children. For example, page 2 of 85 friends
	/// shows indices 80 to 84 and hides the other 35 slots. It also resets the scroll bar and the
	/// page label.
	/// </summary>
	void ActivePage()
	{	
		int index;
		for(int i = 0; i < RowLimit; ++i)
		{
			GameObject slot = friends_container_.transform.GetChild(i).gameObject;

			index = friends_page * RowLimit + i;
			if(index >= kakao_talk_friends_.Count)
				slot.SetActive(false);
			else
			{
				slot.SetActive(true);

				slot.transform.GetComponent<FriendSlot>().Init(kakao_talk_friends_[index]);
			}
		}

		tab_invite_.transform.FindChild("ScrollBar").GetComponent<UIScrollBar>().value = 0.0f;
		GameManager.SetLabel(tab_invite_.transform.FindChild("Page").gameObject, string.Format("{0}/{1}", friends_page + 1, max_friends_page + 1));
	}
	
	/// <summary>
	/// Yields after each added friend, spreading the work over frames, and keeps the loading
	/// indicator up until one frame after the list is populated.
	/// </summary>
	IEnumerator BuildAppFriends_()
	{
		MenuScene.loading.SetActive(true);

		var datas= new System.Collections.ArrayList();
		foreach(var kv in KakaoGameFriends.Instance.leaderboardFriends)
		{
		    KakaoGameFriends.LeaderboardFriend friend = kv.Value;
			if (friend == null)
				continue;
			
			///< 플레이어 자신은 제외.
			if(Singleton<UserManager>.Instance.userId == friend.userid)
			    continue;

			datas.Add(friend);
			yield return null;
		}

		app_friends_container_.transform.parent.GetComponent<InfiniteListPopulator>().InitTableView(datas);
		yield return null;
		
		MenuScene.loading.SetActive(false);
	}
	
	IEnumerator BuildFriends_()
	{
		MenuScene.loading.SetActive(true);
		
		kakao_talk_friends_.Clear();
		foreach(var kv in KakaoGameFriends.Instance.kakaotalkFriends)
		{
			if (kv.Value != null)
				kakao_talk_friends_.Add(kv.Value);
		}

		// Orders friends who accept messages first, then those on supported devices, then by
		// nickname; a blocked friend sorts after an unblocked one whatever their devices or names.
		kakao_talk_friends_.Sort(delegate(KakaoGameFriends.KakaotalkFriend friend1, KakaoGameFriends.KakaotalkFriend friend2) { 
			if(friend1.messageBlocked && !friend2.messageBlocked)	return 1;
			if(!friend1.messageBlocked && friend2.messageBlocked)	return -1;
			if(friend1.supportedDevice && !friend2.supportedDevice)	return -1;
			if(!friend1.supportedDevice && friend2.supportedDevice)	return 1;
			return friend1.nickname.CompareTo(friend2.nickname);
		});
		
		var datas = new System.Collections.ArrayList();
		
		for(int i=0; i<kakao_talk_friends_.Count;++i)
		{
			datas.Add(kakao_talk_friends_[i]);
		}
		
		friends_container_.transform.parent.GetComponent<InfiniteListPopulator>().InitTableView(datas);
		// No yields occur while collecting, so the whole list is built in one frame before this
		// yield.
		yield return null;
		
		MenuScene.loading.SetActive(false);
	}
}
