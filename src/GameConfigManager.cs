/*
 * Polls the server's config endpoint and keeps the parsed values as read-only properties. Update
 * checks every 30 seconds and fetches when more than ten minutes have passed since the last
 * successful fetch. Failed fetches leave lastFetchDate unchanged, so they are retried at the next
 * 30-second check. Parse applies only the keys that are present, and every other property keeps
 * its previous value. serverTimeDiff is read by GameManager.Now and UtcNow to shift the device
 * clock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class GameConfigManager : Singleton<GameConfigManager> {
	/// <summary>
	/// The three ranking lists are filled up front because Parse writes into indexes 0 to 2 by
	/// position rather than adding to them.
	/// </summary>
	protected GameConfigManager(){
		// Create default rewards 
		rankingRewards = new List<GiftItem>(){new GiftItem(), new GiftItem(), new GiftItem()};
		timeRankingRewards = new List<GiftItem>(){new GiftItem(), new GiftItem(), new GiftItem()};
		// The capacity is 30 but the count starts at zero; items appear only after Parse has seen
		// "attendanceRewards".
		attendanceRewards = new List<GiftItem>(30);
	}

	private static TimeSpan configRefreshInterval = TimeSpan.FromMinutes(10);	// 10 mins

	public TimeSpan serverTimeDiff { get; private set; }

	public int cashGambleCost { get; private set; }

	public int pointGambleCost { get; private set; }

	public int gameContinueCost { get; private set; }

	public int stageLimit { get; private set; }

	public int unlockStageCost { get; private set; }

	public int heartRegenInterval { get; private set; }

	public string gameMessage { get; private set; }

	public int latestVersion { get; private set; }

	public List<GiftItem> rankingRewards { get; private set; }

	public List<GiftItem> timeRankingRewards { get; private set; }

	public List<GiftItem> attendanceRewards { get; private set; }

	/// <summary>
	/// This field initializer reads GameManager.Instance while this object is being built, so that
	/// singleton must be reachable first.
	/// </summary>
	private string url = GameManager.Instance.kServerUrl + "/v2/config";

	private float timer;
	private DateTime lastFetchDate = DateTime.MinValue;

	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (timer > 30.0f) {
			timer = 0;

			// lastFetchDate starts at DateTime.MinValue, so the first check (after about 30
			// seconds) always fetches. After a successful fetch at 12:00, the checks at 12:00:30
			// through 12:10 skip, and the first check after 12:10 fetches again.
			if (DateTime.Now - lastFetchDate > configRefreshInterval) {
				FetchConfig(OnFetchConfigComplete);
			}
		}
	}

	public void FetchConfig(CookingTaskForce.CTFNetwork.Callback callback){
		CookingTaskForce.CTFNetwork.Instance.HttpGetRequest(url, callback);
	}

	public void OnFetchConfigComplete(bool success, string result){
		if (success) {
			Parse(result);
			// The timestamp is set only after a successful parse call, which is what delays the
			// next fetch.
			lastFetchDate = DateTime.Now;
		}
	}

	private void Parse(string text){
		JSONNode root = JSONNode.Parse(text);

		if (root == null) {
			return;
		}

		if (root["datestr"] != null) {
			DateTime serverNowDateTime;
			// If the date fails to parse, the previous serverTimeDiff is kept.
			if (!DateTime.TryParse(root["datestr"].Value, out serverNowDateTime)) {
				Debug.LogError("Server datetime parsing error");
			}
			else {
				// For example, a server time of 12:05 against a local time of 12:00 gives +5
				// minutes. That offset is added to every GameManager.Now() result.
				serverTimeDiff = serverNowDateTime - DateTime.Now;
			}
		}

		if (root["cash_gamble_costs"] != null) {
			cashGambleCost = root["cash_gamble_costs"].AsInt;
		}

		if (root["point_gamble_costs"] != null) {
			pointGambleCost = root["point_gamble_costs"].AsInt;
		}

		if (root["game_continue_costs"] != null) {
			gameContinueCost = root["game_continue_costs"].AsInt;
		}

		if (root["androidStageLimit"] != null) {
			stageLimit = root["androidStageLimit"].AsInt;
		}

		if (root["unlock_stage_costs"] != null) {
			unlockStageCost = root["unlock_stage_costs"].AsInt;
		}

		if (root["heart_regen_interval"] != null) {
			heartRegenInterval = root["heart_regen_interval"].AsInt;
		}

		if (root["androidGameMessage"] != null) {
			gameMessage = root["androidGameMessage"].Value;
		}

		if (root["androidLatestVersion"] != null) {
			latestVersion = root["androidLatestVersion"].AsInt;
		}

		if (root["rankingReward1"] != null) {
			// Each existing GiftItem is updated in place, so any code holding a reference to it
			// sees the new values.
			rankingRewards[0].Parse(root["rankingReward1"]);
		}

		if (root["rankingReward2"] != null) {
			rankingRewards[1].Parse(root["rankingReward2"]);
		}

		if (root["rankingReward3"] != null) {
			rankingRewards[2].Parse(root["rankingReward3"]);
		}

		if (root["timeRankingReward1"] != null) {
			timeRankingRewards[0].Parse(root["timeRankingReward1"]);
		}
		
		if (root["timeRankingReward2"] != null) {
			timeRankingRewards[1].Parse(root["timeRankingReward2"]);
		}
		
		if (root["timeRankingReward3"] != null) {
			timeRankingRewards[2].Parse(root["timeRankingReward3"]);
		}

		if (root["attendanceRewards"] != null) {
			// The list is cleared and rebuilt, so its count follows the server array. References
			// to the old items keep the old values.
			attendanceRewards.Clear();
			JSONNode rewards = root["attendanceRewards"];
			for(int i = 0; i < rewards.Count; ++i){
				attendanceRewards.Add(new GiftItem(rewards[i]));
			}
		}
	}
}
