/*
 * Shows the helpers a player can pick before a stage. The list holds leaderboard friends followed
 * by up to three NPC indices, and both go in one mixed list to the InfiniteListPopulator on the
 * scroll view. Awake caches the scroll view and the grid's children. Init labels the stage, starts
 * a tutorial step when stage_progress is 0, and then starts MakeAppFriends. Selecting hides the
 * popup over 0.4 seconds, and the OnCloseNormal callback then opens the stage-ready popup and
 * deactivates this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChefPopup : BasePopup
{
	public GameObject ChefSlotPrefab;

	/// <summary>
	/// Filled once in Awake with the grid's children in sibling order and not rebuilt afterwards.
	/// </summary>
	List<GameObject> chef_list_;
	
	UIScrollView scroll_view_;
	GameObject grid_;


	void Awake()
	{
		base.Awake();
		
		scroll_view_ = panel_.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		grid_ = scroll_view_.transform.FindChild("Grid").gameObject;
		
		int child_count = grid_.transform.childCount;
		chef_list_ = new List<GameObject>(child_count);
		for(int child_index = 0; child_index < child_count; ++child_index)
			chef_list_.Add(grid_.transform.GetChild(child_index).gameObject);
	}
	
	protected override void Init ()
	{
		base.Init ();
		
		GameManager.SetStageString(panel_.transform.FindChild("Stage").gameObject, Singleton<GameManager>.Instance.game_stage);
		
		if(Singleton<UserManager>.Instance.stage_progress == 0)
			menuScene_.tutorial_panel.transform.GetComponent<Tutorial>().StartTutorial(Tutorial.States.TUTOR_2_1);
		
		StartCoroutine(MakeAppFriends());
	}
	
	public void ButtonSelect()
	{
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton);
		
		Hide(0.4f, gameObject, "OnCloseNormal");
	}

	void OnCloseNormal()
	{
		menuScene_.StartPopup(MenuScene.PopupIndex.kPopupStageReady);
		
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Builds the populator data as LeaderboardFriend objects first and then int NPC indices, so
	/// the list receives both types in one ArrayList.
	/// </summary>
	IEnumerator MakeAppFriends()
	{
		List<KakaoGameFriends.LeaderboardFriend> app_friends = new List<KakaoGameFriends.LeaderboardFriend>(KakaoGameFriends.Instance.leaderboardFriends.Count);
		foreach(var kv in KakaoGameFriends.Instance.leaderboardFriends)
		{
		    KakaoGameFriends.LeaderboardFriend friend = kv.Value;
			if (friend == null)
				continue;
			
			// Skips the player's own entry and any friend whose key is already in
			// help_game_friends.
			if (Singleton<UserManager>.Instance.userId.Equals(kv.Key))
				continue;
			
			if (Singleton<UserManager>.Instance.help_game_friends.Contains(kv.Key))
				continue;
			
			app_friends.Add(friend);
		}
		
		// Orders by charId descending, then level descending: charIds 3 and 5 put the 5 first, and
		// equal charIds with levels 2 and 7 put level 7 first.
		app_friends.Sort(delegate(KakaoGameFriends.LeaderboardFriend friend1, KakaoGameFriends.LeaderboardFriend friend2) {
			if( friend1.char_info.charId > friend2.char_info.charId) return -1;
			if( friend1.char_info.charId < friend2.char_info.charId) return 1;
			if( friend1.char_info.level > friend2.char_info.level) return -1;
			if( friend1.char_info.level < friend2.char_info.level) return 1;
			return 0;
		});
		
		
		var datas= new System.Collections.ArrayList();
		
		for(int i=0; i<app_friends.Count;++i)
		{
			datas.Add(app_friends[i]);
		}
		
		// NPC stage ranges are checked against game_stage + 1, inclusive at both ends.
		int stage_no = Singleton<GameManager>.Instance.game_stage + 1;
		// -1 marks an unused slot, and such slots are skipped when appending to datas.
		int[] random_npcs = new int[3];
		for(int i=0; i<3;++i)
			random_npcs[i] = -1;
		List<int> candidates = new List<int>();
		for(int i=0; i<NPCData.Count;++i)
		{
			// 이미 헬프 요청을 보냈으면 출현하지 않으므로 제외
			if(Singleton<UserManager>.Instance.help_game_npcs.Contains(i.ToString()))
				continue;

			if(stage_no >= NPCData.data[i].min_stage && stage_no <= NPCData.data[i].max_stage)
				candidates.Add(i);
		}
			
		// With no candidate at all, NPC index 0 is used, so at least one NPC is always listed.
		if (candidates.Count <= 0)
		{
			random_npcs[0] = 0;
		}
		else if (candidates.Count <= 3)
		{
			// With one to three candidates, all of them are taken in index order.
			for(int i = 0; i < candidates.Count; ++i)
				random_npcs[i] = candidates[i];
		}
		else
		{
			// Draws three distinct candidates without replacement: with 5 candidates, the picks
			// come from 5, then 4, then 3 remaining.
			for (int i = 0; i < 3; ++i)
			{
				// The int overload of Random.Range excludes the upper bound, so r is always a
				// valid index.
				int r = Random.Range(0, candidates.Count);
				random_npcs[i] = candidates[r];
				candidates.RemoveAt(r);
			}
		}

		for(int i = 0; i < 3; ++i)
		{
			if(random_npcs[i] == -1)
				continue;
			datas.Add(random_npcs[i]);
		}

		panel_.transform.FindChild("ScrollView").GetComponent<InfiniteListPopulator>().InitTableView(datas);
		// All the work happens before this single yield, so the list is ready in the first frame.
		yield return null;
	}
	
	/// <summary>
	/// Applies the same candidate filter and returns one random match, or 0 when none qualifies.
	/// </summary>
	int GetRandomNPC()
	{
		int stage_no = Singleton<GameManager>.Instance.game_stage + 1;
		List<int> candidates = new List<int>();
		for(int i=0; i<NPCData.Count;++i)
		{
			// 이미 헬프 요청을 보냈으면 출현하지 않으므로 제외
			if(Singleton<UserManager>.Instance.help_game_npcs.Contains(i.ToString()))
				continue;
			
			if(stage_no >= NPCData.data[i].min_stage && stage_no <= NPCData.data[i].max_stage)
				candidates.Add(i);
		}
		
		if(candidates.Count > 0)
		{
			int r = Random.Range (0,candidates.Count);
			return candidates[r];
		}
		
		return 0;
	}
}
