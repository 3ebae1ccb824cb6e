/*
 * Runs the stage-clear results. Update drives a small state machine: mode 0 waits until
 * CompleteMove starts the score count-up (mode 1), and the count-up ends in mode 2 with star
 * setup. SetStarData stamps the first star, and each MakeStarEffect_n, called from outside this
 * class, either stamps the next star or ends the chain. The chain ends by showing the new-record
 * marker or advancing the level bar. Button colliders are disabled in Start and re-enabled only by
 * ExitGacha. The gacha opens when GameManager.show_gacha is raised and pauses this script's Update
 * until ExitGacha.
 */
using UnityEngine;

public class PopUpMissionSuccessScript : MonoBehaviour {
  public GameObject m_oGacha;
  public GameObject review_popup;
  
  int mode;
  int scorePlus;
  int scorePlusInc;
  int scoreText;
  int starNum;
  
  void Awake() {
  }
	
	void Start () {
    SetButton(false);
    Singleton<GameManager>.Instance.show_gacha = false;
    
    mode = 0;
    scorePlus = 0;
    scorePlusInc = 0;
    scoreText = 0;
    starNum = 0;
    transform.FindChild("Score").GetComponent<UILabel>().text = CTF.ToCommaString(0);
    
    transform.FindChild("UserLevel").GetComponent<UserLevelScript>().Init(Singleton<GameManager>.Instance.old_level, Singleton<GameManager>.Instance.old_percentage);
	}
	
	// Update is called once per frame
	void Update () {
    if ( mode == 1 ) {
      if ( scorePlus != 0 || scorePlusInc == 0 ) {
        // Steps scoreText by scorePlusInc each frame until the remainder is smaller, then lands
        // exactly on the score; a zero score lands at once.
        if ( Mathf.Abs(scorePlus) > Mathf.Abs(scorePlusInc) ) {
          scoreText += scorePlusInc;
          scorePlus -= scorePlusInc;
        } else {
          scoreText += scorePlus;
          scorePlus = 0;
          mode = 2;
          SetStarData();
          Singleton<SoundManager>.Instance.StopSound (SoundData.ID.kSoundScoreCount);
        }
        transform.FindChild("Score").GetComponent<UILabel>().text = CTF.ToCommaString(scoreText);
      }
    } else if ( mode == 2 ) {
    } else if ( mode == 3 ) {
      // Mode 3 re-initialises the level bar every frame; nothing in this class sets mode to 3.
      transform.FindChild("UserLevel").GetComponent<UserLevelScript>().Init(Singleton<GameManager>.Instance.old_level, Singleton<GameManager>.Instance.old_percentage, Singleton<UserManager>.Instance.level, Singleton<UserManager>.Instance.GetExpPercentage());
    }
    // The flag is cleared before the gacha opens, so one request opens it once.
    if( Singleton<GameManager>.Instance.show_gacha ) {
      Singleton<GameManager>.Instance.show_gacha = false;
      StartGacha();
    }
	}
  void SetButton( bool bOn ) {
    BoxCollider[] cols = GetComponentsInChildren<BoxCollider>();
    foreach( BoxCollider col in cols ) {
      col.enabled = bOn;
    }
  }
  public void CompleteMove() {
    SetScoreData();
    mode = 1;
    Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kSoundScoreCount, true);
  }
	void SetScoreData() {
	  int score = (int)Singleton<GameManager>.Instance.score;
    // scorePlus is reset in Start, so a single CompleteMove leaves it equal to the score.
    scorePlus += score;
    // The count-up takes about 100 frames: a score of 12345 steps by 123 and lands after the
    // remainder of 45. Scores under 100 give 0, which becomes the whole score, so 50 lands in one
    // frame.
    scorePlusInc = score/100;
    if (scorePlusInc == 0) scorePlusInc = score;
    scoreText = 0;
	}
  void SetStarData() {
    int score = (int)Singleton<GameManager>.Instance.score;
    CookingTaskForce.CTFStage stage = Singleton<GameManager>.Instance.stageData;
    
    int gameStage = Singleton<GameManager>.Instance.game_stage;
    CookingTaskForce.CTFStage.StageIndex stage_index = CookingTaskForce.CTFStage.kStageIndex[gameStage];
    transform.FindChild("Score1").GetComponent<UILabel>().text = CTF.ToCommaString(stage_index.star1);
    transform.FindChild("Score2").GetComponent<UILabel>().text = CTF.ToCommaString(stage_index.star2);
    transform.FindChild("Score3").GetComponent<UILabel>().text = CTF.ToCommaString(stage_index.star3);
    
    GameObject star1 = transform.FindChild("Star1").gameObject;
    // Example: thresholds of 1000, 2000 and 3000 with a score of 2500 give two stars.
    if (score >= stage_index.star3) {
      starNum = 3;
    } else if (score >= stage_index.star2) {
      starNum = 2;
    } else if (score >= stage_index.star1) {
      starNum = 1;
    } else {
      // With no stars no star animation follows, so the record marker or level bar is shown at
      // once.
      starNum = 0;
      if (Singleton<GameManager>.Instance.isBestScore) {
        Make_NewRecord();
      } else {
        Inc_Exp();
      }
    }
    if (starNum > 0) {
      star1.SetActive(true);
      Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kSoundClearStamp, false);
    }
  }
  void Make_NewRecord() {
    transform.FindChild("NewRecord").gameObject.SetActive(true);
  }
  public void Inc_Exp() {
    transform.FindChild("UserLevel").GetComponent<UserLevelScript>().Init(Singleton<GameManager>.Instance.old_level, Singleton<GameManager>.Instance.old_percentage, Singleton<UserManager>.Instance.level, Singleton<UserManager>.Instance.GetExpPercentage());
  }
  public void StartGacha() {
    // Disabling the script stops Update while the gacha is open; ExitGacha turns it back on.
    enabled = false;
    m_oGacha.SetActive(true);
    m_oGacha.SendMessage("SetControl", gameObject);
  }
  void ExitGacha() {
    enabled = true;
    // This is the only place the buttons disabled in Start are switched back on.
    SetButton(true);
    m_oGacha.SetActive(false);
  }
  public void ButtonReplay() {
    Singleton<GameManager>.Instance.nextStage = Singleton<GameManager>.Instance.game_stage;
    ButtonClose();
  }
  public void ButtonNextStage() {
    Singleton<GameManager>.Instance.nextStage = Singleton<GameManager>.Instance.game_stage + 1;

    // Clamps to the last stage, for example 30 stages with stage 29 cleared gives 30, which
    // becomes 29.
    if(CookingTaskForce.CTFStage.kStageIndex.Count <= Singleton<GameManager>.Instance.nextStage )
    {
      Singleton<GameManager>.Instance.nextStage = CookingTaskForce.CTFStage.kStageIndex.Count - 1;
    }

    ButtonClose();
  }
  public void ButtonClose() {
    Singleton<SoundManager>.Instance.AllAudioStop();
    // The review popup replaces the scene change when progress is at least 20, the review reward
    // is unclaimed and the count is at least 10.
    if (Singleton<UserManager>.Instance.stage_progress >= 20 &&
        !Singleton<UserManager>.Instance.review_reward &&
        Singleton<UserManager>.Instance.reviewRewardCount >= 10) {
      Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kSoundPopup, false);
      review_popup.SetActive(true);
    } else {
      Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kSoundButton, false);
      SpriteManager.loading.SetActive (true);
      CTF.LoadScene("MenuScene");
    }
  }
  private void ShakePosition() {
    // MoveFrom starts the popup 0.01 units higher and bounces it back, giving a short shake on
    // each star.
    iTween.MoveFrom( gameObject, iTween.Hash( "y", gameObject.transform.position.y + 0.01f, "time", 0.1f, "easetype", iTween.EaseType.easeOutBounce ));
  }
  public void MakeStarEffect_1() {
    transform.FindChild("StarAni1").gameObject.SetActive(true);
    ShakePosition();
    // Two or more stars stamp Star2; otherwise the chain ends here with the record marker or level
    // bar.
    if (starNum > 1) {
      GameObject star2 = transform.FindChild("Star2").gameObject;
      star2.SetActive(true);
      Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kSoundClearStamp, false);
      Singleton<SoundManager>.Instance.Play (SoundId.AWESOME);
    } else {
      if (Singleton<GameManager>.Instance.isBestScore) {
        Make_NewRecord();
      } else {
        Inc_Exp();
      }
    }
  }
  public void MakeStarEffect_2() {
    transform.FindChild("StarAni2").gameObject.SetActive(true);
    ShakePosition();
    // A third star stamps Star3, and MakeStarEffect_3 finishes the chain.
    if (starNum > 2) {
      GameObject star3 = transform.FindChild("Star3").gameObject;
      star3.SetActive(true);
    } else {
      if (Singleton<GameManager>.Instance.isBestScore) {
        Make_NewRecord();
      } else {
        Inc_Exp();
      }
    }
  }
  public void MakeStarEffect_3() {
    transform.FindChild("StarAni3").gameObject.SetActive(true);
    ShakePosition();
    Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kSoundClearStamp, false);
    Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kVoiceNice, false);
    Debug.Log("NICE 1");
    
    if (Singleton<GameManager>.Instance.isBestScore) {
      // Same effect as Make_NewRecord: the marker appears instead of the level-bar update.
      transform.FindChild("NewRecord").gameObject.SetActive(true);
    } else {
      Inc_Exp();
    }
  }
}
