/*
 * Holds the player's account state, such as currencies, stage scores, characters, items,
 * decorations and social lists, and fills it from server JSON in ParsingUserData. It also wraps
 * local settings and per-stage counters kept in PlayerPrefs. cash and pcash change only through
 * the parser or the add methods, and diamond is their sum. SetId and MakeHeaders build request
 * headers for CTFNetwork from uid and access_token. MakeKakaoPublicData packs a short profile
 * summary. SetScores returns early until CallBackGetScore has stored the player's Facebook score,
 * so GetScores must complete before it.
 */
using Facebook;
using Facebook.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UserManager : Singleton<UserManager> {
    public string userId;
    public string userName;
    public string access_token;
	public string uid;
	public int exp;
    public int gold;
    /// <summary>
    /// Paid and free diamond balances are kept apart but spent as one total through diamond.
    /// </summary>
    public int cash { get; private set; }
    public int pcash { get; private set; }
    public int diamond { get { return cash + pcash; } }
    
    public int level = 1;
    
    public int reward_cash_prev = -1;
	public int reward_cash;
    /// <summary>
    /// Set to 0 whenever the server sends a new gold or cash balance.
    /// </summary>
    public int ui_gold = 0;
    public int ui_cash = 0;

    public int point;
    public int magic_capsule;
	public int heart = 5;
	public int heart_regen_starts_at;
	public int cash_gamble_ticket;
	public int point_gamble_ticket;
	public int gift_count;
    public bool freeGift;

    /// <summary>
    /// Fixed at 1000 slots; the parser drops stage IDs of 1000 or more.
    /// </summary>
    public int[] stage_scores = new int[1000];
    /// <summary>
    /// One past the highest stage ID that has a score, for example 5 when scores exist for stages
    /// 0, 1 and 4.
    /// </summary>
    public int stage_progress = 0;
    public int stage_lock;
	/// <summary>
	/// Indexed by char_id; Awake creates every entry because the parser calls Clear and Parse on
	/// existing objects.
	/// </summary>
	public CharInfo[] characters = new CharInfo[CharacterData.Count];
	/// <summary>
	/// Count of each item ID owned, built from the server's list of IDs.
	/// </summary>
	public int[] items = new int[ItemData.Count];
	public bool[] decorations = new bool[DecorationData.Count];
	
	/// <summary>
	/// A string that fails to parse is still added as DateTime.MinValue, so the positions stay
	/// aligned with the server list.
	/// </summary>
	public List<DateTime> stage_unlock_self = new List<DateTime>();
	/// <summary>
	/// Holds user IDs whose entry has status 0; entries with any other status go to
	/// stage_unlock_social_ok.
	/// </summary>
	public List<string> stage_unlock_social = new List<string>();
	public List<string> stage_unlock_social_ok = new List<string>();

	public List<string> help_game_friends = new List<string>();
	public List<string> help_game_npcs = new List<string>();
	public List<string> send_point_friends = new List<string>();
	public List<string> send_invitation_friends = new List<string>();

	public bool review_reward;
	public bool ranking_reward = true;
    public bool time_ranking_reward = true;

	public bool tutorial_skill;
	public bool tutorial_gamble;

    public List<string> attendances = new List<string>();

    protected UserManager()
    {
    }

    public void add_cash(int c)
    {
        cash += c;
    }

    public void add_pcash(int c)
    {
        pcash += c;
    }

    #region PlayerPrefs

    /// <summary>
    /// Each property here reads or writes PlayerPrefs on every access with no cached copy; booleans
    /// are stored as 1 or 0 and read as true when greater than 0.
    /// </summary>
    public bool accpetPolicy
    {
        get
        {
            return PlayerPrefs.GetInt("accept_policy", 0) > 0;
        }

        set
        {
            PlayerPrefs.SetInt("accept_policy", value ? 1 : 0);
        }
    }

	/// <summary>
	/// Music, sound, vibration and high quality all default to enabled when no value is stored.
	/// </summary>
	public bool optionMusic
	{
		get
		{
			return PlayerPrefs.GetInt("music_enabled", 1) > 0;
		}
	
		set
		{
			PlayerPrefs.SetInt("music_enabled", value ? 1 : 0);	
		}
	}
	public bool optionSound
	{
		get
		{
			return PlayerPrefs.GetInt("sound_enabled", 1) > 0;
		}
	
		set
		{
			PlayerPrefs.SetInt("sound_enabled", value ? 1 : 0);	
		}
	}
	public bool optionVibration
	{
		get
		{
			return PlayerPrefs.GetInt("vibration_enabled", 1) > 0;
		}
	
		set
		{
			PlayerPrefs.SetInt("vibration_enabled", value ? 1 : 0);	
		}
	}
	public bool optionGraphicQuality
	{
		get
		{
			return PlayerPrefs.GetInt("high_quality", 1) > 0;
		}
	
		set
		{
			PlayerPrefs.SetInt("high_quality", value ? 1 : 0);	
		}
	}
    /// <summary>
    /// Returns -1 when no stage has been stored yet.
    /// </summary>
    public int lastPlayStage
    {
        get
        {
            return PlayerPrefs.GetInt("last_play_stage", -1);
        }

        set
        {
            PlayerPrefs.SetInt("last_play_stage", value);
        }
    }

    /// <summary>
    /// Stored as the int value of a MusicIds member and defaults to kStageMode1, so callers cast it
    /// back before passing it to PlayMusic.
    /// </summary>
    public int lastPlayMusic
    {
        get
        {
            return PlayerPrefs.GetInt("last_play_music", (int)SoundManager.MusicIds.kStageMode1);
        }

        set
        {
            PlayerPrefs.SetInt("last_play_music", value);
        }
    }

	public int reviewRewardCount
	{
		get
		{
			return PlayerPrefs.GetInt("review_reward_count", 0);
		}
		
		set
		{
			PlayerPrefs.SetInt("review_reward_count", value);	
		}
	}

	public int heartUse
	{
		get
		{
			return PlayerPrefs.GetInt("heart_use", 0);
		}
		
		set
		{
			PlayerPrefs.SetInt("heart_use", value);	
		}
	}

	/// <summary>
	/// Returns -1 when nothing has been stored.
	/// </summary>
	public int adFreeItem
	{
		get
		{
			return PlayerPrefs.GetInt("ad_free_item", -1);
		}
		
		set
		{
			PlayerPrefs.SetInt("ad_free_item", value);
		}
	}

    public string lastCheckSpeicalPopup
    {
        get
        {
            return PlayerPrefs.GetString("last_check_special_popup", string.Empty);
        }

        set
        {
            PlayerPrefs.SetString("last_check_special_popup", value);
        }
    }
	#endregion

	public bool IsFavoriteItem(int item_id)
	{
		// PlayerPrefs에는 스트링값을 이용해서 체크, 해당 스트링값을 이용하여 아이템의 종류를 선별한다.
		
		// favorite_item_00 : 0번 아이템
		string key = string.Format("favorite_item_{0:00}", item_id);

		// PlayerPrefs통해서 데이터를 가져옴
		if (PlayerPrefs.GetInt(key, 0) > 0)		
		{
			return true;
		}
		
		return false;
	}
	
	public void SetFavoriteItem(int item_id, bool value)
	{
		// Must build the same key as IsFavoriteItem, for example 7 gives favorite_item_07 and 123
		// gives favorite_item_123.
		string key = string.Format("favorite_item_{0:00}", item_id);
		
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

    public void SetStageScore(int stage, int value)
    {
        // Local copy of a stage score, separate from the stage_scores array filled from the
        // server.
        string key = string.Format("stage_scores_{0:00}", stage);
        PlayerPrefs.SetInt(key, value);
    }

    public int GetStageScore(int stage)
    {
        string key = string.Format("stage_scores_{0:00}", stage);        
        return PlayerPrefs.GetInt(key, 0);
    }

    public int GetTryCount(int stage)
    {
        // The stage number is not zero-padded here, unlike the score keys; a missing key reads as
        // 0.
        string key = "try_stage_" + stage.ToString();
        return PlayerPrefs.GetInt(key, 0);
    }

    public void IncreaseTryCount(int stage)
    {
        string key = "try_stage_" + stage.ToString();
        int count = PlayerPrefs.GetInt(key, 0);
        PlayerPrefs.SetInt(key, count + 1);
    }

    public void ClearTryCount(int stage)
    {
        string key = "try_stage_" + stage.ToString();
        // Deleting the key makes GetTryCount return 0 again.
        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Runs before any parse, so that ParsingUserData can work on existing CharInfo objects.
    /// </summary>
    void Awake()
    {
		for (int i = 0; i < characters.Length; ++i)
		{
			characters[i] = new CharInfo(i);
		}
		
		for (int i = 0; i < stage_scores.Length; ++i)
		{
			stage_scores[i] = 0;
		}
		
		for (int i = 0; i < ItemData.Count; ++i)
		{
			items[i] = 0;
		}
    }
	
    /// <summary>
    /// Replaces CTFNetwork's custom headers with a single access-token header, reading access_token
    /// at call time, so the token must be set before this call.
    /// </summary>
    public void SetId(string id)
    {
        uid = id;
		
		Singleton<CookingTaskForce.CTFNetwork>.Instance.uid = id;
        var hdrs = new Dictionary<string, string>();
        hdrs["X-ctf-access-token"] = access_token;
		Singleton<CookingTaskForce.CTFNetwork>.Instance.customHeaders = hdrs;
	}
	
	/// <summary>
	/// Every key is optional and an absent key leaves its field unchanged; when a list key is
	/// present, its collection is cleared and rebuilt from the server data alone.
	/// </summary>
	public void ParsingUserData(SimpleJSON.JSONNode root)
	{
        if (root["level"] != null)
        {
            level = root["level"].AsInt;
        }

		if (root["exp"] != null)
		{
			exp = root["exp"].AsInt;
		}

		if (root["gold"] != null)
		{
			gold = root["gold"].AsInt;
            ui_gold = 0;
		}

        if (root["point"] != null)
		{
			point = root["point"].AsInt;
		}
		
        if (root["magic_capsule"] != null)
        {
            magic_capsule = root["magic_capsule"].AsInt;
        }

        if (root["cash"] != null)
		{  
			cash = root["cash"].AsInt;
			ui_cash = 0;
		}

		if (root["pcash"] != null)
		{
			pcash = root["pcash"].AsInt;
		}
		
        if (root["heart"] != null)
		{
			heart = root["heart"].AsInt;
		}

        if (root["heart_regen_starts_at"] != null)
        {
            heart_regen_starts_at = root["heart_regen_starts_at"].AsInt;
        }

		if (root["cash_gamble_ticket"] != null)
		{
			cash_gamble_ticket = root["cash_gamble_ticket"].AsInt;
		}

		if (root["point_gamble_ticket"] != null)
		{
			point_gamble_ticket = root["point_gamble_ticket"].AsInt;
		}

		if (root["gift_count"] != null)
		{
			gift_count = root["gift_count"].AsInt;
		}

		if (root["stage_scores"] != null)
		{
            // Starts at -1 so an empty score list ends with progress 0 after the increment below.
            stage_progress = -1;
            
            for (int i = 0; i < stage_scores.Length; ++i)
            {
                stage_scores[i] = 0;
            }

			SimpleJSON.JSONNode node = root["stage_scores"];
			for (int i = 0; i < node.Count; ++i)
			{
				int stage_id = node[i]["stage_id"].AsInt;
				if (stage_id < stage_scores.Length)
				{
					stage_scores[stage_id] = node[i]["score"].AsInt;
                    if (stage_id > stage_progress)
                    {
                        stage_progress = stage_id;
                    }
				}
			}

            ++stage_progress;
		}
		
		if (root["characters"] != null)
		{
            for (int i = 0; i < CharacterData.Count; ++i)
            {
                // Characters that are missing from the server list stay cleared.
                characters[i].Clear();
            }

			for (int i = 0; i < root["characters"].Count; ++i)
            {
                int char_id = root["characters"][i]["char_id"].AsInt;
                if (char_id >= 0 && char_id < CharacterData.Count)
                {
                    characters[char_id].Parse(root["characters"][i]);
                }
			}

            // If no character is equipped in the main slot (1), every character except the first has its
            // equip cleared and the first takes that slot.
            if (GetEquipCharacter(1) == null)
            {
                characters[0].equip = 1;
                for (int i = 1; i < CharacterData.Count; ++i)
                {
                    characters[i].equip = 0;
                }
            }

		}
		
		if (root["items"] != null)
		{
            for (int i = 0; i < ItemData.Count; ++i)
            {
                items[i] = 0;
            }

			// Duplicate IDs are counted, so [3, 3, 5] gives items[3] = 2 and items[5] = 1; IDs
			// outside the table are ignored.
			for (int i = 0; i < root["items"].Count; ++i)
			{
				int item_id = root["items"][i].AsInt;
	
				if (item_id >= 0 &&
					item_id < ItemData.Count)
				{
					items[item_id]++;
				}
			}
		}

        if (root["decorations"] != null)
        {
            for (int i = 0; i < DecorationData.Count; ++i)
            {
                decorations[i] = false;
            }

            for (int i = 0; i < root["decorations"].Count; ++i)
            {
                int decoration_id = root["decorations"][i].AsInt;
                if (decoration_id >= 0 &&
                    decoration_id < DecorationData.Count)
                {
                    decorations[decoration_id] = true;
                }
            }
        }
		
		if (root["stage_lock"] != null)
		{
			stage_lock = root["stage_lock"].AsInt;
		}
		
		
		if (root["stage_unlock_self"] != null)
		{
			stage_unlock_self.Clear();
			for (int i = 0; i < root["stage_unlock_self"].Count; ++i)
			{
				string temp = root["stage_unlock_self"][i].Value;
				
				DateTime t;
				DateTime.TryParse(temp, out t);
				
				stage_unlock_self.Add(t);
			}
		}
		
		if (root["stage_unlock_social"] != null)
		{
			stage_unlock_social.Clear();
            stage_unlock_social_ok.Clear();
			for (int i = 0; i < root["stage_unlock_social"].Count; ++i)
			{
                // Status 0 puts the user in the pending list, any other status in the accepted
                // list.
                if (root["stage_unlock_social"][i]["status"].AsInt == 0)
                {
				    stage_unlock_social.Add(root["stage_unlock_social"][i]["user_id"].Value);
                }
                else
                {
                    stage_unlock_social_ok.Add(root["stage_unlock_social"][i]["user_id"].Value);
                }
			}
		}

		if (root["help_game_friends"] != null)
		{
			help_game_friends.Clear();
			for (int i = 0; i < root["help_game_friends"].Count; ++i)
			{
				help_game_friends.Add(root["help_game_friends"][i].Value);
			}
		}

		if (root["help_game_npcs"] != null)
		{
			help_game_npcs.Clear();
			for (int i = 0; i < root["help_game_npcs"].Count; ++i)
			{
				help_game_npcs.Add(root["help_game_npcs"][i].Value);
			}
		}

		if (root["send_point_friends"] != null)
		{
			send_point_friends.Clear();
			for (int i = 0; i < root["send_point_friends"].Count; ++i)
			{
				send_point_friends.Add(root["send_point_friends"][i].Value);
			}
		}

		if (root["send_invitation_friends"] != null)
		{
			send_invitation_friends.Clear();
			for (int i = 0; i < root["send_invitation_friends"].Count; ++i)
			{
				send_invitation_friends.Add(root["send_invitation_friends"][i].Value);
			}
		}

		if (root["review_reward"] != null)
		{
			review_reward = root["review_reward"].AsBool;
		}

		if (root["tutorial_skill"] != null)
		{
			tutorial_skill = root["tutorial_skill"].AsBool;
		}
		
		if (root["tutorial_gamble"] != null)
		{
			tutorial_gamble = root["tutorial_gamble"].AsBool;
		}

		if (root["ranking_reward"] != null)
		{
			ranking_reward = root["ranking_reward"].AsBool;
		}
        if (root["time_ranking_reward"] != null)
        {
            time_ranking_reward = root["time_ranking_reward"].AsBool;
        }

		if(root["attendances"] != null) {
			var jAttendes = root["attendances"];
			attendances.Clear();	
			for(var j = 0; j < jAttendes.Count; ++j) {
				attendances.Add(jAttendes[j].Value);
			}
		}

        if (root["freeGift"] != null)
        {
            freeGift = root["freeGift"].AsBool;
        }
	}

	public void ParsingUserData(string str)
	{
		SimpleJSON.JSONNode root = SimpleJSON.JSONNode.Parse(str);
		
		ParsingUserData(root);
	}
	
	/// <summary>
	/// The uid header is the Base64 form of the UTF-8 bytes, so "abc" becomes "YWJj", and it is
	/// left out when uid is null; the token, version code and platform name are always included.
	/// </summary>
	public Dictionary<string, string> MakeHeaders()
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		
		if(uid != null) {
			var bytesToEncode = System.Text.Encoding.UTF8.GetBytes(uid);
			headers["X-ctf-uid"] = Convert.ToBase64String(bytesToEncode);
		}

		headers["X-ctf-access-token"] = access_token;
		headers["X-ctf-version"] = Singleton<CookingTaskForce.CTFVersion>.Instance.GetVersionCode().ToString();
		headers["X-ctf-platform"] = Application.platform.ToString();
		
		return headers;
	}

    #region Kakao Public Data
    /// <summary>
    /// Uses short keys: UL for level and P for progress. C (character index), L (its level) and S
    /// (skill levels as strings) come from the first character equipped in slot 1 and are left out
    /// when no character is in that slot.
    /// </summary>
    public byte[] MakeKakaoPublicData()
    {
        var root = new SimpleJSON.JSONClass();
        root["UL"].AsInt = level;
        root["P"].AsInt = stage_progress;
        for(var i = 0; i < characters.Length; ++i) {
            if(characters[i].equip == 1) 
            {
                root ["C"].AsInt = i;
                root ["L"].AsInt = (int)characters[i].level;
                for(var s = 0; s < Constants.kMaxSkill; ++s) {
                    root ["S"].Add(characters[i].skill_levels[s].ToString());
                }
                break;
            }
        }
        return System.Text.Encoding.UTF8.GetBytes(root.ToString());
    }

    public void CommitKakaoPublicData()
    {
        // Guest logins do not send public data to Kakao.
        if (Singleton<GameManager>.Instance.isGuestLogin == false)
        {
            Singleton<KakaoManager>.Instance.updateUser(0, MakeKakaoPublicData(), null, null, null);
        }
    }
    #endregion

    /// <summary>
    /// Returns the currency whose balance falls short, or 0 otherwise; cash is compared against
    /// diamond, so cash 3 plus pcash 4 covers an amount of 6. Currency codes not tested here also
    /// return 0.
    /// </summary>
    public int CheckCurrency(int currency, int amount)
	{
		if (currency == Currency.kCash &&
            diamond < amount)
		{
			return Currency.kCash;
		}

		if (currency == Currency.kGold &&
			gold < amount)
		{
			return Currency.kGold;
		}
		
		if (currency == Currency.kPoint &&
			point < amount)
		{
			return Currency.kPoint;
		}

        if (currency == Currency.kMagicCapsule &&
            magic_capsule < amount)
        {
            return Currency.kMagicCapsule;
        }

		return 0;
	}
	
	/// <summary>
	/// level is 1-based, so data[level - 1] holds the current level's exp threshold and the next
	/// entry holds the following one. For example, thresholds of 100 and 300 with exp 250 give 150
	/// / 200, which is 75. The result is truncated, and it is 0 at or past the last level.
	/// </summary>
	public int GetExpPercentage()
	{
		if (level >= UserLevelData.Count)
		{
			return 0;
		}
	
		int index = level - 1;

		if (exp <= UserLevelData.data[index].exp)
		{
			return 0;
		}
		
		int nextLevelExp = UserLevelData.data[index+1].exp - UserLevelData.data[index].exp;
		int nowExp = exp - UserLevelData.data[index].exp;
		
		if (nowExp >= nextLevelExp)
		{
			return 100;
		}		
		
		float percent = ((float)nowExp / (float)nextLevelExp) * 100.0f;
		
		return (int)percent;		
	}
	
	/// <summary>
	/// Returns the first character in that slot, or null when the slot is empty.
	/// </summary>
	public CharInfo GetEquipCharacter(int equip)
	{
		for (int i = 0; i < characters.Length; ++i)
		{
			if (characters[i].equip == equip)
			{
				return characters[i];
			}
		}
		return null;
	}

    public void Logout()
    {
        // Erases every PlayerPrefs value, including options, favorites, local scores and try
        // counts; the in-memory fields keep their values.
        PlayerPrefs.DeleteAll();
    }

    #region Facebook Game Score API

    /// <summary>
    /// -1 means no score has been fetched from Facebook yet, and SetScores does nothing else until
    /// it is set.
    /// </summary>
    private int faceBookScore = -1;

    /// <summary>
    /// Packs several results into one integer: the ones digit carries main_serve, and each score
    /// type writes its own digit range. The ranking score is saved locally before the fetch check,
    /// so it is stored even without Facebook data.
    /// </summary>
    public void SetScores(int value, ScoreIds scoreType)
    {
        if (scoreType == ScoreIds.kRanking)
        {
            Singleton<UserManager>.Instance.SetStageScore(CookingTaskForce.CTFStage.kRankingStageId, value);
        }

        if (faceBookScore == -1)
        {
            return;
        }
        // Stage case: with a stored score of 52347, a value of 123 becomes 1230, which is added to
        // 50000 (the digits kept above four places) to give 51230. main_serve is added again only
        // when the stored ones digit is lower than main_serve.
        int newScore = 0;
        value *= 10;
        if (scoreType == ScoreIds.kStage)
        {
            if (value == 0)
            {
                newScore = faceBookScore;
            }
            else
            {
                newScore = faceBookScore - faceBookScore % 10000;
            }
            newScore += value;
            if (faceBookScore % 10 < Singleton<GameManager>.Instance.main_serve)
            {
                newScore += Singleton<GameManager>.Instance.main_serve;
            }
        }
        else
        {
            // Ranking case: the stored low three digits are kept and the scaled value is rounded
            // down to thousands. With 52347 and a value of 4567, that gives 347 + 45000 = 45347.
            newScore = faceBookScore % 1000;
            value -= value % 1000;
            newScore += value;
        }

        // Replaces the ones digit with main_serve; with main_serve 2, 45347 becomes 45342.
        newScore -= newScore % 10;
        newScore += Singleton<GameManager>.Instance.main_serve;

		faceBookScore = newScore;	
		// Moves the player up the friend list, which is ordered from highest score down. It scans
		// from the bottom until it finds the player, then shifts lower-scoring friends down one
		// place. The player is written into the first slot whose score is not lower, and new_rank
		// is the player's 1-based position. A player already at the top only has the score
		// updated.
		if(scoreType == ScoreIds.kTimeRanking || scoreType == ScoreIds.kRanking)
        {
			bool bFound = false;
			string userIdReserve = string.Empty;
            string UserNameReserve = string.Empty;
			string urlReserve = string.Empty;
			
			for(int i=Singleton<GameManager>.Instance.FBFriends.Count-1;i>=0;--i)
			{    
			    if(bFound == false){
					if(Singleton<GameManager>.Instance.FBFriends[i].userId == Singleton<UserManager>.Instance.userId){
						if(i == 0) {
							Singleton<GameManager>.Instance.FBFriends[i].score = faceBookScore;
						}
						else {
							bFound = true;
							userIdReserve = Singleton<GameManager>.Instance.FBFriends[i].userId;
					        UserNameReserve = Singleton<GameManager>.Instance.FBFriends[i].nickName;
							urlReserve = Singleton<GameManager>.Instance.FBFriends[i].url;
						}
						Singleton<GameManager>.Instance.new_rank = i + 1;
					}
			    }
				else
				{
					if(Singleton<GameManager>.Instance.FBFriends[i].score < faceBookScore){
						Singleton<GameManager>.Instance.FBFriends[i+1].score = Singleton<GameManager>.Instance.FBFriends[i].score;
						Singleton<GameManager>.Instance.FBFriends[i+1].userId = Singleton<GameManager>.Instance.FBFriends[i].userId;
						Singleton<GameManager>.Instance.FBFriends[i+1].nickName = Singleton<GameManager>.Instance.FBFriends[i].nickName;
						Singleton<GameManager>.Instance.FBFriends[i+1].url = Singleton<GameManager>.Instance.FBFriends[i].url;
						if(i == 0) {
							Singleton<GameManager>.Instance.FBFriends[i].score = faceBookScore;
							Singleton<GameManager>.Instance.FBFriends[i].userId = userIdReserve;
					        Singleton<GameManager>.Instance.FBFriends[i].nickName = UserNameReserve;
							Singleton<GameManager>.Instance.FBFriends[i].url = urlReserve;
						}
						Singleton<GameManager>.Instance.new_rank = i + 1;
					}
					else {
						Singleton<GameManager>.Instance.FBFriends[i+1].score = faceBookScore;
						Singleton<GameManager>.Instance.FBFriends[i+1].userId = userIdReserve;
					    Singleton<GameManager>.Instance.FBFriends[i+1].nickName = UserNameReserve;
						Singleton<GameManager>.Instance.FBFriends[i+1].url = urlReserve;				
						break;
					}
				}
			}
		}
        Dictionary<string, string> hashScore = new Dictionary<string, string>();
	    hashScore["score"] = faceBookScore.ToString();
	    // Posts the packed score as a string and only logs the reply.
	    FB.API("/me/scores", HttpMethod.POST, delegate(FBResult result)
                {
                    Debug.Log("Score submit result :" + result.Text);
                }, hashScore);
    }

    public void GetScores()
    {
        FB.API("/YOUR_FACEBOOK_APP_ID/scores?fields=score,user.limit(30)", HttpMethod.GET, CallBackGetScore, null);
    }

    /// <summary>
    /// On an error, faceBookScore keeps its earlier value.
    /// </summary>
    private void CallBackGetScore(FBResult r)
    {
        Debug.Log("displayStoredScore: " + r.Text);
        if (r.Error != null)
        {
            Debug.Log("Error");
            return;
        }

        var dict = Json.Deserialize(r.Text) as IDictionary;
        var personalScores = (List<object>)dict["data"];
        // Only the first entry is read, taken as the player's own score; if there is none or it has
        // no score, a zero stage score is posted.
        var ownScore = personalScores.Count > 0 ? (Dictionary<string, object>)personalScores[0] : new Dictionary<string, object>();
        if (ownScore.ContainsKey("score"))
        {
            faceBookScore = int.Parse(string.Empty + ownScore["score"].ToString());
        }
        else
        {
            // With no stored score, a stage score of 0 is posted, which leaves only main_serve in
            // the ones digit.
            faceBookScore = 0;
            SetScores(0, ScoreIds.kStage);
        }
    }

    #endregion
}
