/*
 * Handles the round-level rules of the cooking game inside the sprite manager: score changes, the
 * mission countdown, game-over detection, pause and popup flow, booster effects and the
 * stage-finish server report. The nested classes hold the state of the server, the tables, the
 * touchable cells and the foods. Shared flags such as missGuest, timeOverFlag, guestOver and
 * availGameContinue decide when isGameOver returns true. Popup starters check this.enabled and
 * then clear it, so only the first one reached opens its popup and the component stays stopped
 * until it is enabled again, for example by Resume. Success and ranking results go through
 * StageFinishRequest_, which posts the result, applies the reply to the managers and then chains
 * leaderboard callbacks into the success or ranking popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Linq;
using CookingTaskForce;

public partial class SpriteManager : MonoBehaviour
{
	/// <summary>
	/// State of the player's server: position and move target, what each hand holds, and the
	/// grandma helper's food buffer and timings. The food, magicSauce and gameObjectFood arrays are
	/// all sized MAX_HANDS, and isGameOver reads food starting at FIRST_HAND.
	/// </summary>
	private class Serve_Class
	{
		public Vector3			pos;
		public Vector3			newPos;
		public bool				onMove			= false;
		public _Dir				dir;
		public _Serve_State		state;
		public _Food_Type[]		food			= new _Food_Type[MAX_HANDS];
		public bool[]			magicSauce		= new bool[MAX_HANDS];
		public _Food_Type		trashFood;
		public float			movingSpeed		= 0.0f;
		public int[]			foodHelp		= new int[Constants.kMaxSkill];
		public int[]			friendsFoodHelp	= new int[Constants.kMaxSkill];
		public int				trashbinIndex	= 0;
		
		public int				boilSoundIndex;
		public int				frySoundIndex;
		public int				mixerIndex;
		
		public int				hurryTimeIndex	= 0;
		
		/// <summary>
		/// Sized MAX_GRANDMA_FOOD_BUFFER, the same length as gameObjectGrandmaFood below.
		/// </summary>
		public _Food_Type[]		grandmaFood						= new _Food_Type[MAX_GRANDMA_FOOD_BUFFER];
		public float			grandmaStartMakingTime			= 0;
		public float			grandmaMakingTime				= 0;
		public GameObject		gameObjectGrandma				= null;
		public GameObject		gameObjectGrandmaEffect			= null;
		public float			grandmaHelpMakingTime			= 0.0f;
		public bool				grandmaIdle;
		public int				grandmaTouchObjectIndex;
		public int				grandmaMaxPutTableIndex;
		public int				grandmaPutTableIndex			= 0;
		public GameObject[]		gameObjectGrandmaFood			= new GameObject[MAX_GRANDMA_FOOD_BUFFER];
		
		public GameObject[]		gameObjectFood					= new GameObject[MAX_HANDS];
		public GameObject		gameObject						= null;
	}
	
	/// <summary>
	/// One guest table. An existing table that is not empty has a seated guest, and IsGuestExists
	/// reads guestObjectIndex only in that case. trashEmpty must be true on every existing table
	/// before a normal stage can end within its grace period.
	/// </summary>
	private class Table_Class
	{
		public bool		exist				= false;
		public bool		empty;
		public bool		trashEmpty;
		
		public ColorType	color;
		public int		guestObjectIndex;
		public int		sameColorTimes		= 0;
		public float	sx					= 0.0f;
		public float	sy					= 0.0f;
		public float	width				= 0.0f;
		public float	height				= 0.0f;
		public float	center_x			= 0.0f;
		public float	center_y			= 0.0f;
		public float	serve_x				= 0.0f;
		public float	serve_y				= 0.0f;
		public GameObject	check			= null;
		public GameObject	tableColor		= null;
		public GameObject	chair			= null;
		
		public _Food_Type	orderFood;
		public GameObject	trashSprite		= null;
	}
	
	/// <summary>
	/// A touchable board cell with its rectangle and serving point, plus any cooking in progress:
	/// cooking type, the food being made, the making times and the cook timer.
	/// </summary>
	private class Touch_Class
	{
		public bool			exist				= false;
		
		public _Cell_Type	touchObject;
		public float		sx					= 0.0f;
		public float		sy					= 0.0f;
		public float		width				= 0.0f;
		public float		height				= 0.0f;
		public float		center_x			= 0.0f;
		public float		center_y			= 0.0f;
		public float		serve_x				= 0.0f;
		public float		serve_y				= 0.0f;
		public GameObject	check				= null;
		public GameObject	touchSprite			= null;
		public GameObject	food				= null;
		
		public _Cooking_Type	cookingType;
		public bool				foodReady		= false;
		public bool				making			= false;
		public float			startMakingTime	= 0;
		
		public bool				timerOn			= false;
		public _Timer_Type		timerType;
		public GameObject		cookTimer		= null;
		
		public _Food_Type		makeFood;
		public float			makingTime		= 0.0f;
		public float			helpMakingTime	= 0.0f;
	}
	
	/// <summary>
	/// Per-food data: cooking and eating times, whether it needs a dish, its price and its finished
	/// food type.
	/// </summary>
	private class Food_Class
	{
		public float		makingTime		= 0.0f;
		public float		eatingTime		= 0.0f;
		public bool			haveDish;
		public int			price			= 0;
		public _Food_Type	doneFood;
		public _Cooking_Type	cookingType;
		public _Combo_Type	comboType;
		public GameObject	food			= null;
	}

	/// <summary>
	/// Adds a signed delta to the shared score and floors the stored total at zero. For example, a
	/// score of 30 and a delta of -50 leaves 0. The UI still receives the raw delta, not the
	/// clamped change.
	/// </summary>
	private void AddScore(int score)
	{
		GameManager gameManagerInstance = Singleton<GameManager>.Instance;
		gameManagerInstance.score += score;
		if(gameManagerInstance.score < 0)
		{
			gameManagerInstance.score = 0;
		}
		gameUI.AddScore(score);
		
		// A negative delta pops its amount at the server position.
		if(score < 0)
		{
			GameObject scoreText = Instantiate(text_message) as GameObject;
			scoreText.GetComponent<HP_Text_control>().printf(combo_bonus, Serve_Sprite.pos.x, Serve_Sprite.pos.y, -1, score.ToString());
		}
	}

	private void UpdateMissionTimer()
	{
		// Only time missions have a countdown; for other missions the timer object is left as it
		// is.
		if(stageData.mission != (int)MissionType.MISSION_TIME)
		{
			return;
		}
		
		// Whole seconds left on the countdown, measured from the time MakeMissionTimer started it.
		// The same value times ten gives tenths; for example 83.47 s left gives 83 seconds and
		// 834 tenths, which becomes 4 after the modulo below.
		int secondsLeft = (int)((missionSecond + startMissionTime) - currentTime);
		int tenths = (int)(((missionSecond + startMissionTime) - currentTime) * 10.0f);
		tenths %= 10;
		// Once the countdown passes zero the display holds at 00:00. timeOverFlag makes the
		// failure reason, the end sound and the pulse happen only once, and isMissGuest and
		// isGameOver then treat the round as over.
		if(secondsLeft < 0)
		{
			secondsLeft = 0;
			if(!timeOverFlag)
			{
				Singleton<GameManager>.Instance.mission_failed_type = _Mission_Failed_Type.TIME_OVER;
				
				Singleton<SoundManager>.Instance.Play(SoundId.GAME_END);
				
				timeOverFlag = true;
				// The pingPong loop keeps the timer pulsing until SetExtraGuestBoost stops the
				// tween and resets its scale.
				iTween.ScaleTo(missionTimer, iTween.Hash("scale", new Vector3(1.3f, 1.3f, 1.3f), "time", 0.25f, "easetype", iTween.EaseType.linear, "loopType", "pingPong"));
			}
		}
		
		GameObject minuteTens = missionTimer.transform.FindChild("time_0").gameObject;
		GameObject minuteOnes = missionTimer.transform.FindChild("time_1").gameObject;
		GameObject secondTens = missionTimer.transform.FindChild("time_2").gameObject;
		GameObject secondOnes = missionTimer.transform.FindChild("time_3").gameObject;
		GameObject colon = missionTimer.transform.FindChild("time_:").gameObject;

		// missionHurryTime acts as a latch. Dropping below ten seconds switches to the hurry
		// colour and the f-prefixed clips and plays one TIME sound. Returning to ten or more,
		// after extra time is added, restores the normal colour.
		if(secondsLeft >= 10)
		{
			if(missionHurryTime == 1)
			{
				setHurryColor(missionTimer, false);
				missionHurryTime = 0;
			}
			
			// Four digits read as M M : S S. For example 754 seconds (12:34) gives 754/600 = 1,
			// 754/60%10 = 2, 754%60/10 = 3 and 754%10 = 4. Above 99:59 the leading digit goes past
			// 9.
			minuteTens.GetComponent<Anim_Item>().SetClip("" + secondsLeft / 600);
			minuteOnes.GetComponent<Anim_Item>().SetClip("" + secondsLeft / 60 % 10);
			secondTens.GetComponent<Anim_Item>().SetClip("" + secondsLeft % 60 / 10);
			secondOnes.GetComponent<Anim_Item>().SetClip("" + secondsLeft % 10);

			colon.GetComponent<Anim_Item>().SetClip(":");
		}
		else
		{
			if(missionHurryTime == 0)
			{
				setHurryColor(missionTimer, true);
				missionHurryTime = 1;
				Singleton<SoundManager>.Instance.Play(SoundId.TIME);
			}
			
			minuteTens.GetComponent<Anim_Item>().SetClip("f" + secondsLeft / 600);
			minuteOnes.GetComponent<Anim_Item>().SetClip("f" + secondsLeft / 60 % 10);
			secondTens.GetComponent<Anim_Item>().SetClip("f" + secondsLeft % 60 / 10);
			secondOnes.GetComponent<Anim_Item>().SetClip("f" + secondsLeft % 10);
			
			colon.GetComponent<Anim_Item>().SetClip("f:");
		}
		
		// The colon is hidden when tenths is 6 to 9, so it blinks once a second. For example, 83.7
		// s left gives 837 % 10 = 7 and hides it.
		if(tenths > 5)
		{
			colon.SetActive(false);
		}
		else
		{
			colon.SetActive(true);
		}
	}
	
	/// <summary>
	/// Replaces any existing timer object, starts the countdown from the current time and clears
	/// the time-over flag, then draws the starting value at once.
	/// </summary>
	private void MakeMissionTimer()
	{
		if(missionTimer)
		{
			DestroyObject(missionTimer);
		}
		
		missionTimer = Instantiate(mission_timer, mission_timer.transform.position, Quaternion.identity) as GameObject;
		
		missionSecond = stageData.mission_time;
		startMissionTime = currentTime;
		
		timeOverFlag = false;
		
		UpdateMissionTimer();
	}
	
	/// <summary>
	/// One miss is enough to end the round, because isMissGuest returns true as soon as missGuest
	/// is above zero.
	/// </summary>
	private void MissPlayer(int index)
	{		
		Singleton<SoundManager>.Instance.Play(SoundId.MISS);
		
		missGuestLastAction(index);
		
		missGuest ++;
	}

	/// <summary>
	/// True when any guest has been missed, or when a time mission's countdown has run out.
	/// </summary>
	private bool isMissGuest()
	{
		if(missGuest > 0)
		{
			return true;
		}
		
		if(stageData.mission == (int)MissionType.MISSION_TIME)
		{
			if(timeOverFlag == true)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Disabling the component stops its Update calls. The alarm button is hidden only while an
	/// alarm is still available (addAlarm &gt; 0), and Resume mirrors this.
	/// </summary>
	public void Pause(){
		this.enabled = false;
		
		if (addAlarm > 0){
			alarmButton.SetActive(false);
		}
		pauseButton.SetActive(false);
		
		m_oPopUpPause.SetActive(true);
	}
	
	/// <summary>
	/// Restores full volume and the buttons. The first call made while readyToStartMission is false
	/// sets it and creates the booster effects; later calls skip that step.
	/// </summary>
	public void Resume()
	{
		Singleton<SoundManager>.Instance.AllAudioVolumn(1.0f);
		
		if (addAlarm > 0){
			alarmButton.SetActive(true);
		}
		pauseButton.SetActive(true);
		
		if(!readyToStartMission)
		{
			readyToStartMission = true;
			MakeAllBoosterEffect();
		}
		
		this.enabled = true;
	}

	/// <summary>
	/// Ranking and time-limit stages pass -1 in place of the stage's guest count; those stages
	/// repeat guest waves through isGameOver.
	/// </summary>
	private void UpdateGuestNumber(bool plus1)
	{
		if (Singleton<GameManager>.Instance.stageType == StageType.kRanking 
		    || Singleton<GameManager>.Instance.stageType == StageType.kTimeLimit)
		{
			gameUI.SetGuestNumber(guestNumberIndex, -1, plus1);
		}
		else
		{
			gameUI.SetGuestNumber(guestNumberIndex, stageData.guestCount, plus1);
		}
	}
	
	/// <summary>
	/// Looks only at existing, occupied tables and skips guests flagged for deletion, so a guest
	/// who is leaving no longer counts.
	/// </summary>
	private bool IsGuestExists(CTFGuest.ID id)
	{
		for(int i = 0; i < MAX_TABLE; i ++)
		{
			if(Table[i].exist && !Table[i].empty)
			{
				GuestInfo guest = Guest_Sprite[Table[i].guestObjectIndex];
				if (!guest.deleteGuest && guest.guestId == (int)id) {
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Case-insensitive name lookup. An unknown or null name maps to NONE_FOOD instead of throwing,
	/// because ArgumentNullException derives from ArgumentException.
	/// </summary>
	private _Food_Type ParseFoodType(string str)
	{
		try
		{
			return (_Food_Type)Enum.Parse(typeof(_Food_Type), str, true);
		}
		catch(ArgumentException)
		{
			return _Food_Type.NONE_FOOD;
		}
	}

	/// <summary>
	/// The same lookup for detail types. It returns the enum's integer value, or -1 when the name
	/// is not found.
	/// </summary>
	private int ParseFoodDetailType(string str)
	{
		try
		{
			return (int)Enum.Parse(typeof(_Food_Detail_Type), str, true);
		}
		catch(ArgumentException)
		{
			return -1;
		}
	}

	/// <summary>
	/// Checks the end conditions in order: a null guest array entry, a miss or time-out, guests
	/// still present, then guests still queued. On normal stages the first call with no guests left
	/// starts a five-second grace. The round then ends once no table or hand holds trash, or when
	/// the grace runs out even if trash remains. Ranking and time-limit stages never set guestOver;
	/// once the board is clear they raise gameLevel and rebuild the guest wave instead of ending.
	/// </summary>
	private bool isGameOver()
	{
		// A null first guest entry counts as game over before any guest field is read.
		if(Guest_Sprite[0] == null)
		{
			return true;
		}
		if(isMissGuest())
		{
			return true;
		}
		else if(timeOverFlag)
		{
			return true;
		}
		
		// Any guest still on screen keeps the round going.
		for(int i = 0; i < MAX_GUEST; i ++)
		{
			if(Guest_Sprite[i].exist)
			{
				return false;
			}
		}
		
		// Guests not yet spawned from the stage list also keep the round going.
		if(guestArrayIndex < stageData.guests.Count)
		{
			return false;
		}
		
		if(guestOver && guestOverTime + 5.0f <= currentTime)
		{
			return true;
		}
		else if(!guestOver)
		{
			if(Singleton<GameManager>.Instance.stageType != StageType.kRanking
			   && Singleton<GameManager>.Instance.stageType != StageType.kTimeLimit)
			{
				guestOver = true;
				guestOverTime = currentTime;
			}
		}
		
		// Leftover trash on any existing table or in any hand holds back the end.
		for(int i = 0; i < MAX_TABLE; i ++)
		{
			if(Table[i].exist)
			{
				if(!Table[i].trashEmpty)
				{
					return false;
				}
			}
		}

		for(int i = 0; i < MAX_HANDS; i ++)
		{
			if(Serve_Sprite.food[FIRST_HAND + i] == _Food_Type.TRASH)
			{
				return false;
			}
		}
		
		// Endless modes: go to the next level, regenerate the guest schedule and give both guest
		// slots of every entry random food. The guest counter and spawn timing restart from now.
		if(Singleton<GameManager>.Instance.stageType == StageType.kRanking
		   || Singleton<GameManager>.Instance.stageType == StageType.kTimeLimit)
		{
			guestArrayIndex = 0;
			lastEscape = false;
			
			gameLevel ++;
			
			stageData.MakeRandomGuestTimeRanking(gameLevel);
			for(int i = 0; i < stageData.guests.Count; i++)
			{
				SetRandomFood(ref stageData.guests[i].guest1, gameLevel);
				SetRandomFood(ref stageData.guests[i].guest2, gameLevel);
			}
			
			guestNumberIndex = 0;
			UpdateGuestNumber(false);
			
			nextGuestTimeIndex = 0;
			oldGuestTime = currentTime;
			
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Acts only while the component is enabled and then disables it, so a second call before the
	/// popup closes does nothing.
	/// </summary>
	private void StartMissionNoti()
	{
		if(this.enabled)
		{
			if (addAlarm > 0){
				alarmButton.SetActive(false);
			}
			pauseButton.SetActive(false);
			
			m_oPopUpMissionNoti.SetActive(true);
			
			this.enabled = false;
		}
	}
	
	private void StartRankingChange()
	{
		if(this.enabled)
		{
			m_oPopUpRankingChange.SetActive(true);
			
			this.enabled = false;
		}
	}
	
	/// <summary>
	/// availGameContinue is cleared here, so later calls return early. The missed guest's pulse is
	/// stopped and its scale eased back to one.
	/// </summary>
	private void StartGameContinue()
	{
		Debug.Log("StartGameContinue In");
		if (!base.enabled) {
			return;
		}
		if (!availGameContinue) {
			return;
		}
		if (missGuestGo != null) {
			iTween.Stop(missGuestGo);
			iTween.ScaleTo(missGuestGo, iTween.Hash("scale", Vector3.one, "time", 0.25f, "easetype", iTween.EaseType.linear, "loopType", "once"));
		}
		availGameContinue = false;
		base.enabled = false;
		m_oPopUpContinue.SetActive(true);
	}
	
	public void StartRankingResult()
	{
		if(this.enabled)
		{
			GameFinish();

			this.enabled = false;
		}
	}
	
	/// <summary>
	/// Dims the screen to half alpha over 0.3 s behind the failure popup and reports the failure
	/// with a one-based stage number.
	/// </summary>
	public void StartMissionFailed()
	{
		if(this.enabled)
		{
			Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceMissionFail, false);
			screen.gameObject.SetActive(true);
			TweenAlpha.Begin(screen.gameObject, 0.3f, 0.5f);

			this.enabled = false;

			m_oPopUpMissionFailed.SetActive(true);

			Singleton<AnalyticsManager>.Instance.TrackEvent("Game", 
	                                                        "Stage", 
	                                                        "Fail", 
	                                                        (Singleton<GameManager>.Instance.game_stage + 1).ToString(), 
	                                                        0);
		}
	}
	
	/// <summary>
	/// The sounds play before GameFinish starts the server report. The success popup appears only
	/// after that request and the leaderboard callbacks finish.
	/// </summary>
	public void StartMissionSuccess()
	{
		if(this.enabled)
		{
			Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundGameClear, false);
			Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceClearMission, false);

			GameFinish();

			this.enabled = false;
		}
	}
	
	public void GameFinish()
	{
		StartCoroutine(StageFinishRequest_());
	}
	
	/// <summary>
	/// Reports an item use for the current stage. The one-byte body makes WWW send a POST. On
	/// success the reply refreshes the user data; on error nothing else happens.
	/// </summary>
	IEnumerator GameItemRequest_(int item_id)
	{
		var url = Singleton<GameManager>.Instance.kServerUrl 
		          + string.Format("/v2/stages/{0}/items/{1}", Singleton<GameManager>.Instance.game_stage, item_id);
		
		var post_data = new byte[1];
		var www = new WWW(url, post_data, Singleton<UserManager>.Instance.MakeHeaders());
		yield return www;
		
		if (string.IsNullOrEmpty(www.error))
		{
			var root = SimpleJSON.JSONNode.Parse(www.text);
			
			Singleton<UserManager>.Instance.ParsingUserData(root);
			
			Singleton<AnalyticsManager>.Instance.TrackEvent("Game", 
			                                                "Item", 
			                                                item_id.ToString(), 0);
		}
	}
	
	/// <summary>
	/// Shows the loader while the request runs. clear is sent as 1 whichever caller reached here.
	/// </summary>
	IEnumerator StageFinishRequest_ ()
	{
		loading.SetActive(true);
		var form = new WWWForm();
		form.AddField("score", (int)Singleton<GameManager>.Instance.score);
		form.AddField("playtime", (int)playtime);
		form.AddField("treasure", getTreasure);
		form.AddField("clear", 1);
		
		var url = Singleton<GameManager>.Instance.kServerUrl 
		          + string.Format("/v2/stages/{0}/finish", Singleton<GameManager>.Instance.game_stage);
		var www = new WWW(url, form.data, 
		                  Singleton<UserManager>.Instance.MakeHeaders());
		yield return www;
		
		loading.SetActive(false);

		// Each reply field is applied only when present, and the server's score replaces the local
		// one.
		if (string.IsNullOrEmpty(www.error))
		{
			var root = SimpleJSON.JSONNode.Parse(www.text);
			
			Singleton<UserManager>.Instance.ParsingUserData(root);
			
			if(root["reward"] != null) {
				Singleton<GameManager>.Instance.stage_gamble_result = root["reward"]["slot"].AsInt;
			}

			if (root["level_up_reward"] != null) {
				Singleton<UserManager>.Instance.gift_count++;
			}

			if(root["score"] != null)
			{
				Singleton<GameManager>.Instance.score = root["score"].AsInt;
			}
			
			if(root["is_best_score"] != null)
			{
				Singleton<GameManager>.Instance.isBestScore = root["is_best_score"].AsBool;
			}
			
			if(root["stage_gold"] != null)
			{
				Singleton<GameManager>.Instance.ranking_get_gold = root["stage_gold"].AsInt;
			}
			
			if(root["treasures"] != null)
			{
				var node = root["treasures"];
				Singleton<GameManager>.Instance.treasures.Clear();
				for(int i = 0; i < node.Count; i++)
				{
					Singleton<GameManager>.Instance.treasures.Add(new GiftItem(node[i]));
				}
			}
			
			// Only time-limit stages use their own leaderboard key. Ranking stages post the score
			// to the default key. Normal stages post a zero score and reset the stage's try count.
			int kakaoScore = 0;
			string leaderBoard = "DEFAULT";
			switch(Singleton<GameManager>.Instance.stageType)
			{
			case StageType.kTimeLimit:
				leaderBoard = Constants.kTimeLimitLeaderBoardKey;
				kakaoScore = (int)Singleton<GameManager>.Instance.score;
				break;
			case StageType.kRanking:
				Singleton<AnalyticsManager>.Instance.TrackEvent("Game", 
				                                                "Ranking", 
				                                                "Success", 0);  
				kakaoScore = (int)Singleton<GameManager>.Instance.score;
				break;
			case StageType.kNormal:
			default:
				Singleton<UserManager>.Instance.ClearTryCount(Singleton<GameManager>.Instance.game_stage);
				Singleton<AnalyticsManager>.Instance.TrackEvent("Game", 
				                                                "Stage",
				                                                "Success", 
				                                                (Singleton<GameManager>.Instance.game_stage + 1).ToString(), 0);  
				break;
			}
			
			// The loader stays up through the leaderboard update and the friends load;
			// OnLoadGameFriendsComplete or OnKakaoError hides it. Without the SDK both steps run
			// at once through direct callback calls.
			loading.SetActive(true);
			if (Singleton<GameManager>.Instance.useKakaoSDK) {			
				KakaoLeaderboardExtension.Instance.updateResult(leaderBoard, kakaoScore, 0, 
				                                                Singleton<UserManager>.Instance.MakeKakaoPublicData(), null, 
				                                                OnUpdateResultComplete, OnKakaoError);
			} else {
				OnUpdateResultComplete();
			}
		}
		else 
		{
			// On a transport error the retry popup opens, and no reply fields are applied.
			m_oPopupNetworkRetry.SetActive(true);
		}
	}

	private void OnUpdateResultComplete()
	{
		if (Singleton<GameManager>.Instance.useKakaoSDK) {
			KakaoLeaderboardExtension.Instance.loadGameFriends(OnLoadGameFriendsComplete, OnKakaoError);
		} else {
			OnLoadGameFriendsComplete();
		}
	}

	private void OnLoadGameFriendsComplete()
	{
		loading.SetActive(false);

		if(Singleton<GameManager>.Instance.stageType == StageType.kNormal)
		{
			m_oPopUpMissionSuccess.SetActive(true);
		}
		else 
		{
			m_oPopUpRankingResult.SetActive(true);
		}
	}
	
	private void OnLoadLeaderboardComplete()
	{
		m_oPopUpRankingResult.SetActive(true); 
	}
	
	/// <summary>
	/// Hides the loader and logs the message; no result popup is opened on this path.
	/// </summary>
	private void OnKakaoError(string status, string message)
	{
		loading.SetActive(false);
		Debug.LogError(message);
	}
	
	/// <summary>
	/// Refused with the miss sound when the round is over, when useTreeCount is already above zero,
	/// or while the pause button is hidden. Otherwise 15 is passed to GuestEnergyHelp.
	/// </summary>
	private void ClickTreeButton(tk2dButton source)
	{
		if(isGameOver() || useTreeCount > 0 || !pauseButton.activeSelf)
		{
			Singleton<SoundManager>.Instance.Play(SoundId.MISS);
			return;
		}
		
		useTreeCount++;
		
		GuestEnergyHelp(15.0f, true);
	}

	/// <summary>
	/// Only the button named pause reacts, and only while play is running.
	/// </summary>
	private void GamePauseButton(tk2dButton source)
	{
		if(this.enabled)
		{
			if(source.name == "pause")
			{
				Pause();
			}
		}
	}
	
	private void StartGameResult()
	{
		StartCoroutine(NextPopUp());
	}
	
	/// <summary>
	/// Waits one frame before choosing. It offers a continue if one is still available; otherwise
	/// it shows failure for normal stages or the ranking result for the others.
	/// </summary>
	IEnumerator NextPopUp()
	{
		yield return null;
		
		if(availGameContinue)
		{
			StartGameContinue();
		}
		else
		{
			if(Singleton<GameManager>.Instance.stageType == StageType.kNormal)
			{
				StartMissionFailed();
			}
			else
			{
				StartRankingResult();
			}
		}
	}
	
	/// <summary>
	/// Gives every guest present 1.0 health with the life-up mark shown. After time seconds it
	/// hides the mark and gives 1.0 more to the guests present at that point.
	/// </summary>
	IEnumerator PlayDjEffect(float time)
	{
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundEnergyItemUp, false);

		for(int i = 0; i < MAX_GUEST; i ++)
		{
			if(Guest_Sprite[i].exist)
			{
				Guest_Sprite[i].gameObjectLifeUp.SetActive(true);
				Guest_Sprite[i].AddHealth(1.0f, true);
			}
		}

		yield return new WaitForSeconds(time);

		for(int i = 0; i < MAX_GUEST; i ++)
		{
			if(Guest_Sprite[i].exist)
			{
				Guest_Sprite[i].gameObjectLifeUp.SetActive(false);
				Guest_Sprite[i].AddHealth(1.0f, true);
			}
		}
	}
	
	/// <summary>
	/// Clears makeQuestion on every present guest that has it, showing the alarm flag and the
	/// energy effect on that guest.
	/// </summary>
	private void PlayAlarmEffect(float time)
	{
		for(int i = 0; i < MAX_GUEST; i ++)
		{
			if(Guest_Sprite[i].exist && Guest_Sprite[i].makeQuestion)
			{
				Guest_Sprite[i].makeQuestion = false;
				Guest_Sprite[i].gameObjectHp.transform.FindChild("alarm_flag").gameObject.SetActive(true);
				MakeIncreaseEnergyEffect(Guest_Sprite[i]);
			}
		}
		
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundEnergyItemUp, false);
	}
	
	/// <summary>
	/// Starts the freeze countdown at FREEZE_TIME and marks every present guest frozen;
	/// EndFreezeEffect clears these flags.
	/// </summary>
	private void PlayFreezeEffect()
	{
		freezeTimer = FREEZE_TIME;
		
		for(int i = 0; i < MAX_GUEST; i ++)
		{
			if(Guest_Sprite[i].exist)
			{
				Guest_Sprite[i].isfreezeEnergy = true;
				Guest_Sprite[i].gameObjectHp.transform.FindChild("freeze").gameObject.SetActive(true);
				MakeIncreaseEnergyEffect(Guest_Sprite[i]);
			}
		}
	}
	
	/// <summary>
	/// The flags are reset on every slot, present or not, so a guest that left while frozen keeps
	/// nothing. Only present guests have their freeze icon faded and hidden.
	/// </summary>
	private void EndFreezeEffect()
	{
		for(int i = 0; i < MAX_GUEST; i ++)
		{
			Guest_Sprite[i].isfreezeEnergy = false;
			Guest_Sprite[i].notiFreeze = false;
			if(Guest_Sprite[i].exist)
			{
				setNotiAlpha(Guest_Sprite[i].gameObjectHp.transform.FindChild("freeze").gameObject, Guest_Sprite[i].notiFreeze);
				Guest_Sprite[i].gameObjectHp.transform.FindChild("freeze").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The alarm is single-use. addAlarm is set to -1 so Pause, Resume and SetExtraGuestBoost no
	/// longer show the button, and the use is reported to the server.
	/// </summary>
	private void GameAlarmButton(tk2dButton source)
	{
		if(isGameOver()) return;
		if(source.name == "alarm")
		{
			alarmButton.SetActive(false);
			PlayAlarmEffect(5.0f);
			addAlarm = -1;
			StartCoroutine (GameItemRequest_(7));
		}
	}
	
	/// <summary>
	/// Flashes the timer yellow and pops the extra-time label. The label is hidden after 2 s and
	/// the timer set back to white after 3 s.
	/// </summary>
	private void PlayEffectAdditionalTime()
	{
		GetComponent<Tween_Color>().SetTweenColor(missionTimer, Color.yellow, _Tween_Color_Type.COLOR_PINGPONG, 0.1f);
		GameObject additional = missionTimer.transform.FindChild("addtional").gameObject;
		additional.SetActive(true);
		iTween.ScaleFrom(additional, new Vector3(0.7f, 0.7f, 1.0f), 0.5f);
		StartCoroutine(SetDelayColor(missionTimer, Color.white, 3.0f));
		StartCoroutine(DelayActiveObject(additional, false, 2.0f));
	}

	IEnumerator SetDelayColor(GameObject go, Color c, float time)
	{
		yield return new WaitForSeconds(time);
		GetComponent<Tween_Color>().SetTweenColor(go, c, _Tween_Color_Type.COLOR_SET, 0.1f);
	}
	
	IEnumerator DelayActiveObject(GameObject go, bool active, float time)
	{
		yield return new WaitForSeconds(time);
		go.SetActive(active);
	}

	/// <summary>
	/// Revives a lost round. It clears the miss and time-out state, restores every present guest to
	/// full health, pushes noise and wave timers one interval ahead and undoes the missed guest's
	/// pulse before Play. A continue adds 12 seconds and switches serveIndex to GameManager's
	/// sub_serve. Otherwise 62 seconds are added, with the extra-time effect on time missions.
	/// </summary>
	public void SetExtraGuestBoost(bool bContinue)
	{
		Vector3 scale = new Vector3();
		scale.x = 1.0f;scale.y = 1.0f;scale.z = 1.0f;
		
		gameOverFlag = false;
		missGuest = 0;
		// Stops the pulse started at time-out and restores scale one, because stopping the tween
		// alone can leave the timer mid-pulse.
		if(timeOverFlag)
		{
			timeOverFlag = false;
			iTween.Stop(missionTimer);
			missionTimer.transform.localScale = scale; 
		}
		
		for(int i = 0; i < MAX_GUEST; i ++)
		{
			if(Guest_Sprite[i].exist)
			{
				Guest_Sprite[i].recoveryHealth();
				Guest_Sprite[i].gameObjectHp.GetComponent<Hp_control>().setHP(Guest_Sprite[i].max_health, Guest_Sprite[i].max_health);
				if(Guest_Sprite[i].make_noise > 0)
				{
					Guest_Sprite[i].noiseStartTime = currentTime + Game_Info.MAKE_NOISE_INTERVAL;
				}
				if(Guest_Sprite[i].make_wave > 0)
				{
					Guest_Sprite[i].waveStartTime = currentTime + Game_Info.MAKE_WAVE_INTERVAL;
				}
				
				if(i == missGuestIndex)
				{
					iTween.Stop(Guest_Sprite[i].gameObject);
					Guest_Sprite[i].gameObject.transform.localScale = scale;
				}
			}
		}
		
		Play();
		
		if (bContinue) {
			// Adding to missionSecond extends the countdown without moving startMissionTime. For
			// example, 2 s past zero plus 12 leaves 10 s.
			missionSecond += 12;
			
			serveIndex = Singleton<GameManager>.Instance.sub_serve;
			SetServeSprite(serveIndex, Serve_Sprite.pos);
			StartCoroutine(PlayDjEffect(3.0f));
		} else {
			missionSecond += 62;
			if(stageData.mission == (int)MissionType.MISSION_TIME)
			{
				PlayEffectAdditionalTime();
			}
			StartCoroutine(PlayDjEffect(0.5f));
		}
		
		if (addAlarm > 0){
			alarmButton.SetActive(true);
		}
		pauseButton.SetActive(true);
	}

}
