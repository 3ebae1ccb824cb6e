/*
 * Lets the player pick one of three ways to unlock the locked stage, then hands off to the
 * matching popup. Each button stores its choice in close_state_ and starts a 0.4-second hide with
 * OnClose named as its callback. OnClose deactivates this popup and opens the chosen follow-up, or
 * fades popups out when no choice was stored.
 */
using SimpleJSON;

public class UnlockStagePopup : BasePopup {
	
	private CloseStates close_state_;
	
	// Use this for initialization
	protected override void Init () {
		base.Init();
		
		// Reset on every open so a choice from an earlier visit cannot open a follow-up after a
		// plain close.
		close_state_ = CloseStates.STATE_CLOSE;
		
		GameManager.SetStageString(panel_.transform.FindChild("Stage").gameObject, Singleton<UserManager>.Instance.stage_lock, false, true);
	}
	
	public void ButtonSocial(){
		if(!IsTouchable())	return;
		
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		
		close_state_ = CloseStates.STATE_SOCIAL;
		
		Hide(0.4f, this.gameObject, "OnClose");
	}
	
	public void ButtonSelf(){
		if(!IsTouchable())	return;
		
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		
		close_state_ = CloseStates.STATE_SELF;
		
		Hide(0.4f, this.gameObject, "OnClose");
	}
	
	public void ButtonOpen(){
		if(!IsTouchable())	return;
		
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		
		close_state_ = CloseStates.STATE_OPEN;
		
		Hide(0.4f, this.gameObject, "OnClose");
	}
	
	protected override void OnClose(){
		gameObject.SetActive(false);
		
		switch(close_state_){
			case CloseStates.STATE_SOCIAL:	menuScene_.StartPopup(MenuScene.PopupIndex.kPopupUnlockStageSocial);	break;
			case CloseStates.STATE_SELF:	menuScene_.StartPopup(MenuScene.PopupIndex.kPopupUnlockStageSelf);	break;
			case CloseStates.STATE_OPEN:	menuScene_.StartPopup(MenuScene.PopupIndex.kPopupUnlockStageOpen);	break;
			default:	menuScene_.PopupFade(false);	break;
		}
	}
	
	enum CloseStates{
		STATE_CLOSE,
		STATE_SOCIAL,
		STATE_SELF,
		STATE_OPEN,
	}
}
