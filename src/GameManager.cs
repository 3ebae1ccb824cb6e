/*
 * Holds game state that is shared across scenes: the current stage, score, boosters, shop and
 * gamble lists, ranking and friend data. It also provides static helpers for UI labels and mission
 * text. Now and UtcNow shift the device clock by GameConfigManager's server offset. The parse
 * methods fill the shop, event and gamble data from server JSON. Init loads one stage,
 * BuildStageGamble builds the stage gamble rewards from the stage number, and UseItem turns item
 * ids into booster fields.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;

/// <summary>
/// One friend's leaderboard entry. The constructor leaves url unset.
/// </summary>
public class FBLeaderboardScoreData
{
	public int score;
	public string userId;
	public string nickName;
	public string url;

	public FBLeaderboardScoreData (int _score, string _userId, string _nickName)
	{
		this.score = _score;
		this.userId = _userId;
		this.nickName = _nickName;
	}
}

/// <summary>
/// Game manager. 
/// Save temporary game data, constants, etc.
/// Provides singleton instance.
/// </summary>
public class GameManager : Singleton<GameManager> {
	public delegate void OnRequestComplete(int status);

	protected GameManager() { }

	#region Properties

	/// <summary>
	/// GameConfigManager reads this to build its config endpoint.
	/// </summary>
	public string kServerUrl
	{
		get
		{
			if (Debug.isDebugBuild) {
				return "http://config-server.example";
			}
			else {
				return "http://config-server.example";
			}
		}
	}

	public DateTime Now() {
		// Until the first config parse sets serverTimeDiff, the offset is zero and this returns
		// plain device time.
		return DateTime.Now + GameConfigManager.Instance.serverTimeDiff;
	}

	public DateTime UtcNow() {
		return DateTime.UtcNow + GameConfigManager.Instance.serverTimeDiff;
	}
	#endregion // Properties

	#region Fields
	public CookingTaskForce.CTFStage stageData = new CookingTaskForce.CTFStage();

	public int last_gift_count;

	public int game_random_index;

	public int game_stage;
	public CookingTaskForce.StageType stageType;

	public int nextStage;

	public _Mission_Failed_Type mission_failed_type;

	public bool isGuestLogin;

	public bool isShowTimeSpecialPopup;

	public GiftItem attendace_event_item;

	public GiftItem login_event_item;

	public string friend_id;

	public CharInfo friend_char_info;

	public Dictionary<int, GiftItem> stageRewards = new Dictionary<int, GiftItem>(); 

	public DateTime event_bonus_cash_end = DateTime.MinValue;

	public DateTime event_bonus_gold_end = DateTime.MinValue;

	public List<CashShopItem> shop_cash = new List<CashShopItem>();

	public List<CashShopItem> shop_gold = new List<CashShopItem>();

	public List<ShopItem> shopItems = new List<ShopItem>();

	/// <summary>
	/// The gamble arrays start with null slots. ParseGambleList and BuildStageGamble create the
	/// items on first use and reuse them afterward.
	/// </summary>
	public GiftItem[] cash_gamble_items = new GiftItem[Constants.kGambleItemCount];

	public GiftItem[] point_gamble_items = new GiftItem[Constants.kGambleItemCount];

	public GiftItem[] stage_gamble_items = new GiftItem[Constants.kGambleItemCount];

	public int stage_gamble_result;

	public bool is_friend_human = true;

	public List<GooglePurchase> purchases;
	public int main_serve;
	public int sub_serve = 1;
	public int old_level;
	public int old_percentage;
	public bool isBestScore;
	public int old_rank;
	public int new_rank;
	public int change_rank_id;

	public ObscuredInt score;

	public int[] score2 = new int[Game_Info.MAX_GAME_STAGE];

	public List<GiftItem> treasures = new List<GiftItem>();
	public int treasureType;
	public int treasure;

	public List<FBLeaderboardScoreData> FBFriends = new List<FBLeaderboardScoreData>();

	public int booster_moving_speed_flag;
	public int booster_grandma_space;
	public int booster_alarm;
	public int booster_continue;
	public int booster_skip_level;
	public int booster_fast_magic_sauce;
	public int booster_fast_service_food;
	public int booster_equip_upgrade;
	public int booster_equip_upgrade_2;
	public int booster_blender_upgrade;
	public int booster_one_time_trashbin;
	public int booster_one_time_magic_sauce;
	public bool show_gacha;
	public int ranking_get_gold;

#endregion // Fields

#region Method

	public static string GetString(StringData.ID id)
	{
		// The enum's integer value is used as an array index, so the enum order must match the
		// order of StringData.data.
		return StringData.data[(int)id].text;
	}

	#region Mission

	public static string GetMissionSubject(CookingTaskForce.MissionType mission)
	{
		switch(mission)
		{
		case CookingTaskForce.MissionType.MISSION_DONOT_DROP:
			return "DO NOT THROW AWAY FOOD";
		case CookingTaskForce.MissionType.MISSION_TIME:
			return "CLEAR WITHIN TIME";
		default:
			return "REACH THE SCORE GOAL";
		}
	}

	/// <summary>
	/// Returns text keys rather than display text. Any failure type not listed maps to
	/// "failed_text03".
	/// </summary>
	public static string GetMissionFailed(_Mission_Failed_Type failed)
	{
		switch (failed)
		{
		case _Mission_Failed_Type.SHORTFALL_SCORE:
			return "failed_text04";
		case _Mission_Failed_Type.TIME_OVER:
			return "failed_text02";
		case _Mission_Failed_Type.DONOT_DROP:
			return "failed_text01";
		default:
			return "failed_text03";
		}
	}

	#endregion // Mission

	#region Label

	public static void SetLabel(GameObject go, int number)
	{
		SetLabel(go.transform, number.ToString());
	}

	public static void SetLabel(Transform t, int number)
	{
		SetLabel(t, number.ToString());
	}

	public static void SetLabel(GameObject go, string text)
	{
		SetLabel(go.transform, text);
	}

	/// <summary>
	/// All SetLabel overloads end here. If the transform has no UILabel, nothing happens.
	/// </summary>
	public static void SetLabel(Transform t, string text)
	{
		UILabel label = t.GetComponent<UILabel>();
		if (label != null) {
			label.text = text;
		}
	}

	public static void SetStageString(GameObject go, int stage, bool show_stage = true, bool show_sector = true)
	{
		if (show_stage && show_sector) {
			// stage is zero-based and each store holds 15 stages. For example, stage 16 shows
			// "Stage 17 (Store #2)" because 16/15+1 = 2. If both flags are false, the label is
			// left untouched.
			SetLabel(go, string.Format("Stage {0} (Store #{1})", stage + 1, stage / 15 + 1));
		}
		else if (show_stage) {
			SetLabel(go, string.Format("Stage {0}", stage + 1));
		}
		else if (show_sector) {
			SetLabel(go, string.Format("Store #{0}", stage / 15 + 1));
		}
	}

	#endregion // Label

	/// <summary>
	/// A Comparison for List.Sort that puts lower rank numbers first.
	/// </summary>
	public static int SortByRank(KakaoGameFriends.LeaderboardFriend first, KakaoGameFriends.LeaderboardFriend second)
	{
		if (first.rank < second.rank) {
			return -1;
		}
		if (first.rank > second.rank) {
			return 1;
		}
		return 0;
	}

	public string stageName
	{
		get
		{
			if (stageType == CookingTaskForce.StageType.kNormal) {
				return "Stage " + (game_stage + 1).ToString();
			}
			// Stage types other than kNormal have no name.
			return string.Empty;
		}
	}

	public bool useKakaoSDK
	{
		get { return !isGuestLogin;}
	}

	public void Init(int stage)
	{
		// game_stage must be set before the stage type is derived and the stage data is loaded.
		game_stage = stage;		
		stageType = CookingTaskForce.CTFStage.GetStageType(game_stage);
		stageData.LoadStageDataV1(stage);
	}

	/// <summary>
	/// Parse menu scene specific JSON data
	/// </summary>
	/// <param name="root">Root.</param>
	public void ParseShopAndEvents(JSONNode root)
	{
		// Shop data
		if (root["shop"] != null)
		{
			var node = root["shop"];
			// All three lists are cleared before refilling, so each response replaces the shop
			// contents instead of adding to them.
			shop_cash.Clear();
			shop_gold.Clear();
			shopItems.Clear(); 

			var googlePurchaseList = node["store"]["google"];

			for (int i = 0; i < googlePurchaseList.Count; i++) { shop_cash.Add(new CashShopItem(googlePurchaseList[i])); }
			for (int i = 0; i < node["gold"].Count; i++) { shop_gold.Add(new CashShopItem(node["gold"][i])); }
			for (int i = 0; i < node["items"].Count; i++) { shopItems.Add(new ShopItem(node["items"][i])); }
		}

		if (root["events"] != null) {
			// Both end times are reset before the scan, so a group missing from the response
			// counts as already over. If one group appears twice, the later entry wins.
			event_bonus_cash_end = DateTime.MinValue;
			event_bonus_gold_end = DateTime.MinValue;
			var events = root["events"];
			for (int i = 0; i < events.Count; i++) {
				if (events[i]["group"].Value.Equals("shop_cash")) {
					// This uses the device clock, not the server-adjusted Now(). A time_left of
					// 3600 ends the bonus 3595 seconds from now, five seconds early.
					event_bonus_cash_end = DateTime.Now.AddSeconds(events[i]["time_left"].AsInt-5);
				}
				else if (events[i]["group"].Value.Equals("shop_gold")) {
					event_bonus_gold_end = DateTime.Now.AddSeconds(events[i]["time_left"].AsInt-5);
				}
			}
		}
	}

	public void ParseGambleList(JSONNode root, GambleType gamble_type)
	{
		// gamble_type selects the target array, and any type other than cash or point goes to the
		// stage array.
		GiftItem[] gamble_items;
		if (gamble_type == GambleType.kGambleCash) {
			gamble_items = cash_gamble_items;
		}
		else if (gamble_type == GambleType.kGamblePoint) {
			gamble_items = point_gamble_items;
		}
		else {
			gamble_items = stage_gamble_items;
		}

		for (int i = 0; i < root.Count; ++i) {
			// slot indexes the array directly, so it must be between 0 and kGambleItemCount-1 or
			// an IndexOutOfRangeException is thrown.
			int slot = root[i]["slot"].AsInt;
			if (gamble_items[slot] == null) {
				gamble_items[slot] = new GiftItem(root[i]["item"]);
			}
			else {
				gamble_items[slot].Parse(root[i]["item"]);
			}
		}
	}

	public void BuildStageGamble()
	{
		// Converts the zero-based stage to a one-based number. For example, game_stage 99 gives
		// stage 100: slot 1 gets 1500 gold, slots 3 and 5 get 1000, and slot 7 is already at its
		// 1000 cap. Slots 1, 3 and 5 reach their caps at stage 200.
		int stage = game_stage + 1;

		for (int i = 0; i < Constants.kGambleItemCount; ++i) {
			if (stage_gamble_items[i] == null) {
				stage_gamble_items[i] = new GiftItem();
			}
		}

		// Slots 0 to 7 are written directly, so kGambleItemCount must be at least 8.
		stage_gamble_items[0].Init("heart", 1, 1);
		stage_gamble_items[1].Init("gold", stage*15 > 3000 ? 3000 : stage*15, 1);
		stage_gamble_items[2].Init("heart", 2, 1);
		stage_gamble_items[3].Init("gold", stage*10 > 2000 ? 2000 : stage*10, 1);
		stage_gamble_items[4].Init("heart", 1, 1);
		stage_gamble_items[5].Init("gold", stage*10 > 2000 ? 2000 : stage*10, 1);
		stage_gamble_items[6].Init("heart", 1, 1);
		stage_gamble_items[7].Init("gold", stage*10 > 1000 ? 1000 : stage*10, 1);		
	}

	public void UseItem(int item_id)
	{
		// Most ids set a booster to 1, so using one again does not stack. Id 7 turns on three
		// upgrades at once. Ids 16 and 17 add 1 and 2 to the skip level. Any id not listed, such
		// as 9, changes nothing.
		switch(item_id){
		case 0:
			booster_grandma_space = 1;
			break;
		case 1:
			booster_blender_upgrade = 1;
			break;
		case 2:
			booster_one_time_trashbin = 1;
			break;
		case 3:
			booster_one_time_magic_sauce = 1;
			break;
		case 4:
			booster_equip_upgrade = 1;
			break;
		case 5:
			booster_equip_upgrade_2 = 1;
			break;
		case 6:
			booster_fast_magic_sauce = 1;
			break;
		case 7:
			booster_blender_upgrade = 1;
			booster_equip_upgrade = 1;
			booster_equip_upgrade_2 = 1;
			break;
		case 8:
			booster_moving_speed_flag = 1;
			break;
		case 10:
			booster_continue = 1;
			break;
		case 15:
			booster_fast_service_food = 1;
			break;
		case 16:
			booster_skip_level = booster_skip_level + 1;
			break;
		case 17:
			booster_skip_level = booster_skip_level + 2;
			break;
		}

	}

	#endregion
}
