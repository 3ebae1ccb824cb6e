/*
 * Shows the pre-stage briefing: the stage name for normal stages, the one-star score target and
 * the mission text. PressOK resumes the SpriteManager found in Start and hides the popup.
 */
using UnityEngine;

public class PopUpMissionNotiScript : MonoBehaviour {
  private SpriteManager spriteManager_;
  
  void Start () {
    spriteManager_ = NGUITools.FindInParents<SpriteManager>(gameObject);
    CookingTaskForce.CTFStage stage = Singleton<GameManager>.Instance.stageData;
    CookingTaskForce.StageType stageType = Singleton<GameManager>.Instance.stageType;
    //stage name
    if (stageType == CookingTaskForce.StageType.kNormal) {
      transform.FindChild("Stage").GetComponent<UILabel>().text = Singleton<GameManager>.Instance.stageName;
    }
    
    //star & star score
    UILabel stage_score_label = transform.FindChild("txtScore").GetComponent<UILabel>();
    int gameStage = Singleton<GameManager>.Instance.game_stage;
    // kStageIndex is indexed directly by game_stage; only the first-star threshold is shown.
    CookingTaskForce.CTFStage.StageIndex stage_score = CookingTaskForce.CTFStage.kStageIndex[gameStage];
    stage_score_label.text = CTF.ToCommaString(stage_score.star1);
    
    //mission
    UILabel mission_label = transform.FindChild("LabelMission").GetComponent<UILabel>();
    mission_label.text = GameManager.GetMissionSubject((CookingTaskForce.MissionType)stage.mission);
  }

  public void PressOK() {
    spriteManager_.Resume();
    
    gameObject.SetActive(false);
  }
}
