/*
 * Shows the social unlock for the locked stage, built from up to three ids in
 * stage_unlock_social_ok, each drawn as a friend entry with a profile image and nickname. Init
 * lays out those entries and switches between the Unlock and Complete buttons. ButtonAsk either
 * opens the friend picker or, once three ids are stored, asks the server to unlock. The paid path
 * matches the self-unlock popup: a diamond check, a confirm box, a server request and a MenuScene
 * reload on success.
 */
using UnityEngine;
using SimpleJSON;

public class UnlockStageSocialPopup : BasePopup {

	private GameObject friends_popup_;
	private GameObject[] slots_ = new GameObject[3];
	private GameObject[] friends_ = new GameObject[3];
	
	void Awake () {
		base.Awake();
		
		for(int i=0;i<3;i++){
			slots_[i] = panel_.transform.FindChild("Slot" + (i+1).ToString()).gameObject;
			friends_[i] = panel_.transform.FindChild("Friend" + (i+1).ToString()).gameObject;
		}
	}
	
	// Use this for initialization
	protected override void Init () {
		base.Init();
		
		// Fetched in Init rather than Awake. IsTouchable reads it, so taps must not be checked
		// before Init has run.
		friends_popup_ = menuScene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupUnlockStageFriends);
		
		GameManager.SetStageString(panel_.transform.FindChild("Stage").gameObject, Singleton<UserManager>.Instance.stage_lock, false, true);
		
		// i is shared by both loops. The first fills entries from the list, capped at three, and
		// the second hides the rest: with two ids, entries 1 and 2 are filled and entry 3 is
		// hidden.
		int i = 0;
		for(; i < Singleton<UserManager>.Instance.stage_unlock_social_ok.Count && i < 3; i++){
			KakaoGameFriends.LeaderboardFriend friend = KakaoGameFriends.Instance.getLeaderboardFriend(Singleton<UserManager>.Instance.stage_unlock_social_ok[i]);
			// An id that KakaoGameFriends cannot resolve leaves its entry hidden, so a hidden
			// entry can sit between shown ones.
			if(friend == null){
				friends_[i].SetActive(false);
			}
			else{
				friends_[i].SetActive(true);
				friends_[i].transform.GetComponent<ProfileImageScript>().Init(Singleton<ProfileImageCache>.Instance.GetTexture(friend.userid));
				GameManager.SetLabel(friends_[i].transform.FindChild("Nickname").gameObject, friend.nickname);
			}
		}
		for(; i < 3; i++){
			friends_[i].SetActive(false);
		}
		
		if(Singleton<UserManager>.Instance.stage_unlock_social_ok.Count >= 3){
			panel_.transform.FindChild("Complete").gameObject.SetActive(true);
			panel_.transform.FindChild("Unlock").gameObject.SetActive(false);
		}
		else{
			panel_.transform.FindChild("Complete").gameObject.SetActive(false);
			panel_.transform.FindChild("Unlock").gameObject.SetActive(true);
		}
		
	}
	
	public override bool IsTouchable(){
		if(!base.IsTouchable())	return false;
		
		// Blocks taps while the friend picker popup is open over this one.
		if(friends_popup_.activeSelf)	return false;
		
		return true;
	}
	
	public void ButtonAsk(){
		
		if(!IsTouchable())	return;
		
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		
		if(Singleton<UserManager>.Instance.stage_unlock_social_ok.Count >= 3){	// if all friends is ok, send again
			// Sends the user's own userId. Success is judged only by a stage_lock key in the
			// reply.
			Singleton<ServerManager>.Instance.SendUnlockStageSocialRequest(Singleton<UserManager>.Instance.userId, 
				OnSendUnlockStageSocialRequestComplete, OnSendUnlockStageSocialRequestError);
		}
		else{
			menuScene_.Popup(MenuScene.PopupIndex.kPopupUnlockStageFriends, true);
		}
		
	}
	
	public void ButtonOpen(){
		
		if(!IsTouchable())	return;
		
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		
		// if diamond is not enough, pop shopping window
		if(Singleton<UserManager>.Instance.diamond < Singleton<GameConfigManager>.Instance.unlockStageCost){
			menuScene_.MessageBox(StringData.ID.kStringNotEnoughDiamond);
			menuScene_.StartPopup(MenuScene.PopupIndex.kPopupDiamond);
			gameObject.SetActive(false);
		}
		else{
			menuScene_.ConfirmBox(StringData.ID.kStringUnlockStageConfirm, UnlockStage);
		}
	}
	
	private void UnlockStage(GameObject go){
		menuScene_.ButtonCloseConfirmBox();
		
		Singleton<ServerManager>.Instance.UnlockStageRequest(OnUnlockStageRequestComplete, OnUnlockStageRequestError);
	}
	
	private void OnUnlockStageRequestComplete(WWW www){
		Singleton<UserManager>.Instance.ParsingUserData(JSONNode.Parse(www.text));
		
		Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Cash", "Spend", "UnlockStage", -Singleton<GameConfigManager>.Instance.unlockStageCost);
		Singleton<AnalyticsManager>.Instance.TrackEvent("Game", "Unlock Stage", "Cash", Singleton<UserManager>.Instance.stage_lock.ToString(), 0);
		
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kRouletteGift, false);
		
		MenuScene.loading.SetActive(true);
		
		CTF.LoadScene("MenuScene");
	}
	
	private void OnUnlockStageRequestError(){
		menuScene_.RetryConfirmBox();
	}
	
	private void OnSendUnlockStageSocialRequestComplete(WWW www){
		JSONNode root = JSONNode.Parse(www.text);
		
		Singleton<UserManager>.Instance.ParsingUserData(root);
		
		// Without stage_lock in the reply, the parsed user data is kept but the popup stays as it
		// is.
		if(root["stage_lock"] != null){
			Singleton<AnalyticsManager>.Instance.TrackEvent("Game", "Unlock Stage", "Social", Singleton<UserManager>.Instance.stage_lock.ToString(), 0);
			Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kRouletteGift, false);
			
			MenuScene.loading.SetActive(true);

			CTF.LoadScene("MenuScene");
		}
	}
	
	private void OnSendUnlockStageSocialRequestError(){
		menuScene_.RetryConfirmBox();
	}
}
