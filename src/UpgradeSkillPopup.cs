/*
 * Shows the cost of raising one character skill by a level and sends the upgrade to the server.
 * Init(char_id, skill_index) stores which skill to show and must run before the popup's own Init.
 * That Init reads the character from UserManager, sets the icon, and calls SetLables to price the
 * next level and choose the visible button. After a successful upgrade the labels are recomputed
 * from the new data and the characters popup redraws the same character.
 */
using UnityEngine;
using SimpleJSON;

public class UpgradeSkillPopup : BasePopup {

	private int charId;
	private int skillIndex;
	
	private UISprite skill_icon_;
	private UILabel skill_level_;
	private UILabel skill_description_;
	private UILabel labelMagicCapsule_;
	private UILabel labelGold_;
	private UILabel labelText_;
	private GameObject skillUpgradeButton_;
	private GameObject backButton_;

	void Awake () {
		
		base.Awake();
		
		skill_icon_ = panel_.transform.FindChild("SkillIcon").GetComponent<UISprite>();
		skill_level_ = panel_.transform.FindChild("SkillLevel").GetComponent<UILabel>();
		skill_description_ = panel_.transform.FindChild("SkillDescription").GetComponent<UILabel>();
		labelMagicCapsule_ = panel_.transform.FindChild("MagicCapsule").transform.FindChild("Costs").GetComponent<UILabel>();
		labelGold_ = panel_.transform.FindChild("Gold").transform.FindChild("Costs").GetComponent<UILabel>();
		labelText_ = panel_.transform.FindChild("Text").GetComponent<UILabel>();
		skillUpgradeButton_ = panel_.transform.FindChild("SkillUpgradeButton").gameObject;
		backButton_ = panel_.transform.FindChild("BackButton").gameObject;
		
	}
	
	public void Init(int char_id, int skill_index){
		charId = char_id;
		skillIndex = skill_index;
	}
	
	protected override void Init () {
		
		base.Init();
		
		CharInfo char_info = Singleton<UserManager>.Instance.characters[charId];
		
		// The icon name is "food" plus the value from GetSkillInfo padded to two digits, so a
		// value of 7 gives "food07".
		skill_icon_.spriteName = string.Format("food{0:00}", char_info.GetSkillInfo(skillIndex));
		
		skill_description_.text = GameManager.GetString(StringData.ID.kStringSkillUpgradeDescription);
		
		SetLables();
		
		// While the skill tutorial is unfinished, the cost labels are blanked and the upgrade
		// button is shown even if SetLables hid it, then the tutorial step starts.
		if(!Singleton<UserManager>.Instance.tutorial_skill){
			labelMagicCapsule_.text = string.Empty;
			labelGold_.text = string.Empty;
			skillUpgradeButton_.SetActive(true);
			backButton_.SetActive(false);
			menuScene_.tutorial_panel.transform.GetComponent<Tutorial>().StartTutorial(Tutorial.States.TUTOR_15_5);
		}
		
	}
	
	/// <summary>
	/// Level is the skill's current level. At or above max_skill_level, both buttons are hidden.
	/// </summary>
	private void SetLables(){
		CharInfo char_info = Singleton<UserManager>.Instance.characters[charId];
		byte level = (byte)char_info.skill_levels[skillIndex];
		
		if(level >= char_info.max_skill_level){
			skill_level_.text = level.ToString() + "/" + char_info.max_skill_level.ToString();
			labelMagicCapsule_.text = string.Empty;
			labelGold_.text = string.Empty;
			labelText_.text = GameManager.GetString(StringData.ID.kStringSkillMaxLevel);
			skillUpgradeButton_.SetActive(false);
			backButton_.SetActive(false);
			return;
		}
		
		// Gold comes from kSkillUpgradeCosts indexed by the current level, and magic capsules cost
		// level + 1. At level 2, the next upgrade costs kSkillUpgradeCosts[2] gold and 3 capsules.
		int cost_gold = Constants.kSkillUpgradeCosts[level];
		int cost_magic_capsule = level + 1;
		
		skill_level_.text = level.ToString() + "/" + char_info.max_skill_level.ToString();
		
		// Each currency is checked on its own, so every shortfall turns its label red and clears
		// available.
		bool available = true;
		
		labelMagicCapsule_.text = CTF.ToCommaString(cost_magic_capsule);
		if(Singleton<UserManager>.Instance.magic_capsule < cost_magic_capsule){
			labelMagicCapsule_.color = Color.red;
			available = false;
		}
		else{
			labelMagicCapsule_.color = Color.white;
		}
		
		labelGold_.text = CTF.ToCommaString(cost_gold);
		if(Singleton<UserManager>.Instance.gold < cost_gold){
			labelGold_.color = Color.red;
			available = false;
		}
		else{
			labelGold_.color = Color.white;
		}
		
		if(available){
			labelText_.text = GameManager.GetString(StringData.ID.kStringSkillUpgradeConfirm);
			skillUpgradeButton_.SetActive(true);
			backButton_.SetActive(false);
		}
		else{
			labelText_.text = GameManager.GetString(StringData.ID.kStringSkillUpgradeNotAvailable);
			skillUpgradeButton_.SetActive(false);
			backButton_.SetActive(true);
		}
	}
	
	public void ButtonUpgrade () {
		
		if(!IsTouchable())	return;
		
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		
		Singleton<ServerManager>.Instance.UpgradeSkillRequest(charId, skillIndex, OnUpgradeSkillRequestComplete, OnUpgradeSkillRequestError);
	}
	
	protected override void OnClose(){
		gameObject.SetActive(false);
	}
	
	private void OnUpgradeSkillRequestComplete(WWW www){
		// Costs are read from the level before ParsingUserData, so they match the upgrade just
		// bought. Computed afterwards, they would price the next level instead.
		CharInfo char_info = Singleton<UserManager>.Instance.characters[charId];
		byte level = (byte)char_info.skill_levels[skillIndex];
		int cost_gold = Constants.kSkillUpgradeCosts[level];
		int cost_magic_capsule = level + 1;
		
		Singleton<UserManager>.Instance.ParsingUserData(JSONNode.Parse(www.text));
		
		menuScene_.MessageBox(StringData.ID.kStringUpgradeSkill);
		// SetLables recomputes from the new level, which may now be the maximum and hide both
		// buttons.
		SetLables();
		
		menuScene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupCharacters).transform.GetComponent<CharactersPopup>().ViewCharInfo(charId);
		
		Singleton<UserManager>.Instance.CommitKakaoPublicData();
		
		// During the skill tutorial the next tutorial step starts and no spend is tracked.
		// Otherwise both costs are tracked as negative amounts.
		if(!Singleton<UserManager>.Instance.tutorial_skill){
			menuScene_.tutorial_panel.transform.GetComponent<Tutorial>().StartTutorial(Tutorial.States.TUTOR_16_1);
		}
		else{
			Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Magic Capsule", "Spend", "Skill Upgrade", -cost_magic_capsule);
			Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Gold", "Spend", "Skill Upgrade", -cost_gold);
		}
	}
	
	private void OnUpgradeSkillRequestError(){
		menuScene_.RetryConfirmBox();
	}
}
