/*
 * Shows the mission-failed screen: the stage name for normal stages, a sprite for the failure
 * reason, a tip sprite that pulses in, and a delayed sweat animation. Every button sets
 * GameManager.nextStage and then loads the menu scene. Retry picks the same stage; Tip picks -2
 * for tip 1 and -3 for any other.
 */
using UnityEngine;
using System.Collections;

public class PopUpMissionFailedScript : MonoBehaviour {
  private SpriteManager spriteManager_;
  private int tipIndex;
  void Awake() {
    spriteManager_ = NGUITools.FindInParents<SpriteManager>(gameObject);
  }
  
  void Start () {
    //stage name
    CookingTaskForce.StageType stageType = Singleton<GameManager>.Instance.stageType;
    if (stageType == CookingTaskForce.StageType.kNormal) {
      transform.FindChild("Stage").GetComponent<UILabel>().text = Singleton<GameManager>.Instance.stageName;
    }
    
    //mission failed type
    UISprite missionFailedText = transform.FindChild("FailedText").GetComponent<UISprite>();
    missionFailedText.spriteName = GameManager.GetMissionFailed(Singleton<GameManager>.Instance.mission_failed_type);
    missionFailedText.MakePixelPerfect();
    
    //tip
    tipIndex = 0;
    // While the last character is not usable yet, tip 1 is always shown.
    if (Singleton<UserManager>.Instance.characters[CharacterData.Count - 1].status == CharInfo.Status.kNotUsable) {
      tipIndex = 1;
    }
    else {
      // Entry i marks whether tip type i may be offered (1) or not (0). The rejection loop below
      // is reached only when some entry is 1, because it would never exit otherwise.
      int[] tip_available = new int[]{0,0,0};

      bool tip_show = true;
      tip_show = false;
      for (int i = 0; i < tip_available.Length; ++i) {
        if (tip_available[i] == 1) {
          tip_show = true;
          break;
        }
      }
      if (tip_show) {
        int typeIndex = -1;
        while ( typeIndex == -1 ) {
          typeIndex = Random.Range(0, tip_available.Length);
          if ( tip_available[typeIndex] == 0 ) typeIndex = -1;
        }
        // Maps tip type 0, 1 or 2 to tip sprites 2, 3 or 4.
        switch( typeIndex ) {
        case 0: tipIndex = 2; break;
        case 1: tipIndex = 3; break;
        case 2: tipIndex = 4; break;
        }
      }
    }

    UISprite tipText = transform.FindChild("Tip").GetComponent<UISprite>();
    // A tipIndex of 0 matches no case, so the Tip sprite keeps whatever it already shows.
    switch(tipIndex) {
    case 1: tipText.spriteName = "tip_60"; break;
    case 2: tipText.spriteName = "tip_62"; break;
    case 3: tipText.spriteName = "tip_63"; break;
    case 4: tipText.spriteName = "tip_64"; break;
    }
    // After a 0.8-second delay the tip bounces from normal size to 110% once.
    TweenScale tipScale = TweenScale.Begin(tipText.gameObject, 0.5f, new Vector3(1.1f, 1.1f, 1f));
    tipScale.delay = 0.8f;
    tipScale.from = Vector3.one;
    tipScale.method = UITweener.Method.BounceIn;
    tipScale.style = UITweener.Style.Once;
    StartCoroutine(Sweat(1.2f));
  }

  public void ButtonRetry() {
    Singleton<GameManager>.Instance.nextStage = Singleton<GameManager>.Instance.game_stage;
    ButtonClose();
  }
  public void ButtonClose() {
    Singleton<SoundManager>.Instance.AllAudioStop();
    Singleton<SoundManager>.Instance.PlaySound (SoundData.ID.kSoundButton, false);
    SpriteManager.loading.SetActive (true);
    CTF.LoadScene("MenuScene");
  }
  public void ButtonTip() {
    if (tipIndex == 1) {
      Singleton<GameManager>.Instance.nextStage = -2;
    } else {
      Singleton<GameManager>.Instance.nextStage = -3;
    }
    ButtonClose();
  }
  private IEnumerator Sweat(float time) {
    yield return new WaitForSeconds(time);
    // After the given delay the sweat drop appears and slides to its resting position over 0.4
    // seconds.
    GameObject sweat = transform.FindChild("Girl/Sweat").gameObject;
    sweat.SetActive(true);
    TweenPosition.Begin(sweat, 0.4f, new Vector3(-45f, 15f, 0f));
  }
}
