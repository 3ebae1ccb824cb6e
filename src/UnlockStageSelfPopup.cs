/*
 * Shows the three-step free unlock for the locked stage next to a paid unlock. Refresh_ runs as a
 * coroutine that reads the step timestamps in stage_unlock_self once a second and sets each slot's
 * sprite and collider and the countdown from them. It leaves its loop only after the third step's
 * cool-down has passed, then swaps the Unlock button for Complete. ButtonSlot posts a self-unlock
 * request, and ButtonOpen pays diamonds through a confirm box and the server; either path reloads
 * MenuScene when the stage unlocks.
 */
using UnityEngine;
using System;
using System.Collections;
using SimpleJSON;

public class UnlockStageSelfPopup : BasePopup {

	/// <summary>
	/// Each step waits four hours after the previous step's stored time before the next slot opens.
	/// </summary>
	private TimeSpan CoolTime = new TimeSpan (4, 0, 0);
	
	private GameObject slot1_;
	private GameObject slot2_;
	private GameObject slot3_;
	private GameObject timer_;
	private GameObject button_complete_;
	private GameObject button_unlock_;
	
	void Awake () {
		
		base.Awake();
		
		slot1_ = panel_.transform.FindChild("Slot1").gameObject;
		slot2_ = panel_.transform.FindChild("Slot2").gameObject;
		slot3_ = panel_.transform.FindChild("Slot3").gameObject;
		timer_ = panel_.transform.FindChild("Timer").gameObject;
		button_complete_ = panel_.transform.FindChild("Complete").gameObject;
		button_unlock_ = panel_.transform.FindChild("Unlock").gameObject;
		
	}
	
	// Use this for initialization
	protected override void Init () {
		base.Init();
		
		GameManager.SetStageString(panel_.transform.FindChild("Stage").gameObject, Singleton<UserManager>.Instance.stage_lock, false, true);
		panel_.transform.FindChild("Unlock").transform.FindChild("Costs").GetComponent<UILabel>().text = "-" + Singleton<GameConfigManager>.Instance.unlockStageCost;
		
		StopCoroutine(Refresh_());
		StartCoroutine(Refresh_());
	}
	
	/// <summary>
	/// The buttons are reset first, so Unlock shows until the loop reaches the finished state.
	/// </summary>
	private IEnumerator Refresh_(){
		
		button_complete_.SetActive(false);
		button_unlock_.SetActive(true);
		
		while(true){
			
			// The number of stored timestamps picks the branch: 0 means no step taken, 1 or 2
			// means that many steps taken, and 3 or more means the last step is cooling down or
			// done.
			int unlock_count = Singleton<UserManager>.Instance.stage_unlock_self.Count;
			
			if(unlock_count == 0){
				slot1_.transform.GetComponent<UISprite>().spriteName = "step1_avail";
				slot1_.transform.GetComponent<BoxCollider>().enabled = true;
				
				slot2_.transform.GetComponent<UISprite>().spriteName = "step2";
				slot2_.transform.GetComponent<BoxCollider>().enabled = false;
				
				slot3_.transform.GetComponent<UISprite>().spriteName = "step3";
				slot3_.transform.GetComponent<BoxCollider>().enabled = false;
				
				timer_.SetActive(false);
			}
			else if(unlock_count == 1){
				
				// Example: step one stored at 10:00 and Now() at 11:30 give a diff of 1:30, under
				// four hours, so slot one shows progress and the timer reads 02:30:00. From 14:00
				// on, slot two opens instead.
				TimeSpan diff = Singleton<GameManager>.Instance.Now() - Singleton<UserManager>.Instance.stage_unlock_self[0];
				if(diff < CoolTime){
					
					slot1_.transform.GetComponent<UISprite>().spriteName = "step1_progress";
					slot1_.transform.GetComponent<BoxCollider>().enabled = false;
					
					slot2_.transform.GetComponent<UISprite>().spriteName = "step2";
					slot2_.transform.GetComponent<BoxCollider>().enabled = false;
					
					timer_.SetActive(true);
					// The timer sits 50 units above whichever slot is cooling down.
					timer_.transform.localPosition = slot1_.transform.localPosition + Vector3.up * 50.0f;
					TimeSpan time_left = CoolTime - diff;
					// Each part is padded to two digits, so 2 h 5 min 9 s reads 02:05:09.
					GameManager.SetLabel(timer_, time_left.Hours.ToString("00") + ":" + time_left.Minutes.ToString("00") + ":" + time_left.Seconds.ToString("00"));
				}
				else{
					slot1_.transform.GetComponent<UISprite>().spriteName = "step1_done";
					slot1_.transform.GetComponent<BoxCollider>().enabled = false;
					
					slot2_.transform.GetComponent<UISprite>().spriteName = "step2_avail";
					slot2_.transform.GetComponent<BoxCollider>().enabled = true;
					
					timer_.SetActive(false);
				}
				
				slot3_.transform.GetComponent<UISprite>().spriteName = "step3";
				slot3_.transform.GetComponent<BoxCollider>().enabled = false;
				
			}
			else if(unlock_count == 2){
				slot1_.transform.GetComponent<UISprite>().spriteName = "step1_done";
				slot1_.transform.GetComponent<BoxCollider>().enabled = false;
				
				TimeSpan diff = Singleton<GameManager>.Instance.Now() - Singleton<UserManager>.Instance.stage_unlock_self[1];
				if(diff < CoolTime){
					
					slot2_.transform.GetComponent<UISprite>().spriteName = "step2_progress";
					slot2_.transform.GetComponent<BoxCollider>().enabled = false;
					
					slot3_.transform.GetComponent<UISprite>().spriteName = "step3";
					slot3_.transform.GetComponent<BoxCollider>().enabled = false;
					
					timer_.SetActive(true);
					timer_.transform.localPosition = slot2_.transform.localPosition + Vector3.up * 50.0f;
					TimeSpan time_left = CoolTime - diff;
					GameManager.SetLabel(timer_, time_left.Hours.ToString("00") + ":" + time_left.Minutes.ToString("00") + ":" + time_left.Seconds.ToString("00"));
				}
				else{
					slot2_.transform.GetComponent<UISprite>().spriteName = "step2_done";
					slot2_.transform.GetComponent<BoxCollider>().enabled = false;
					
					slot3_.transform.GetComponent<UISprite>().spriteName = "step3_avail";
					slot3_.transform.GetComponent<BoxCollider>().enabled = true;
					
					timer_.SetActive(false);
				}
				
				
			}
			else{
				
				// Indexing [2] needs at least three stored timestamps, which this branch's count
				// guarantees.
				TimeSpan diff = Singleton<GameManager>.Instance.Now() - Singleton<UserManager>.Instance.stage_unlock_self[2];
				if(diff < CoolTime){
					slot1_.transform.GetComponent<UISprite>().spriteName = "step1_done";
					slot1_.transform.GetComponent<BoxCollider>().enabled = false;
					
					slot2_.transform.GetComponent<UISprite>().spriteName = "step2_done";
					slot2_.transform.GetComponent<BoxCollider>().enabled = false;
					
					slot3_.transform.GetComponent<UISprite>().spriteName = "step3_progress";
					slot3_.transform.GetComponent<BoxCollider>().enabled = false;
					
					timer_.SetActive(true);
					timer_.transform.localPosition = slot3_.transform.localPosition + Vector3.up * 50.0f;
					TimeSpan time_left = CoolTime - diff;
					GameManager.SetLabel(timer_, time_left.Hours.ToString("00") + ":" + time_left.Minutes.ToString("00") + ":" + time_left.Seconds.ToString("00"));
				}
				else{
					slot1_.transform.GetComponent<UISprite>().spriteName = "step1_done";
					slot1_.transform.GetComponent<BoxCollider>().enabled = true;
					
					slot2_.transform.GetComponent<UISprite>().spriteName = "step2_done";
					slot2_.transform.GetComponent<BoxCollider>().enabled = true;
					
					slot3_.transform.GetComponent<UISprite>().spriteName = "step3_done";
					slot3_.transform.GetComponent<BoxCollider>().enabled = true;
					
					timer_.SetActive(false);
					
					// Leaving the loop is the only way to reach the Complete button below.
					break;
				}
				
			}
			
			// The one-second wait sets the countdown's refresh rate. Without it the loop would
			// never yield and would freeze the frame.
			yield return new WaitForSeconds(1.0f);
		}
		
		button_complete_.SetActive(true);
		button_unlock_.SetActive(false);
	}
	
	public void ButtonOpen(){
		
		if(!IsTouchable())	return;
		
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		
		// if diamond is not enough, pop shopping window
		if(Singleton<UserManager>.Instance.diamond < Singleton<GameConfigManager>.Instance.unlockStageCost){
			// When the player is short, they get a message, the diamond shop popup opens and this
			// popup is deactivated.
			menuScene_.MessageBox(StringData.ID.kStringNotEnoughDiamond);
			menuScene_.StartPopup(MenuScene.PopupIndex.kPopupDiamond);
			gameObject.SetActive(false);
		}
		else{
			menuScene_.ConfirmBox(StringData.ID.kStringUnlockStageConfirm, UnlockStage);
		}
		
	}
	
	/// <summary>
	/// Closes the confirm box before sending the paid unlock request. Success goes to
	/// OnUnlockStageRequestComplete and failure to a retry box.
	/// </summary>
	private void UnlockStage(GameObject go){
		menuScene_.ButtonCloseConfirmBox();
		
		Singleton<ServerManager>.Instance.UnlockStageRequest(OnUnlockStageRequestComplete, OnUnlockStageRequestError);
	}
	
	private void OnUnlockStageRequestComplete(WWW www){
		JSONNode root = JSONNode.Parse(www.text);
		
		// User data is parsed first, so the stage_lock reported below comes from this response.
		Singleton<UserManager>.Instance.ParsingUserData(root);
		
		// The spend is tracked as the negative cost, for example -30 for a cost of 30.
		Singleton<AnalyticsManager>.Instance.TrackEvent("Economy", "Cash", "Spend", "UnlockStage", -Singleton<GameConfigManager>.Instance.unlockStageCost);
		Singleton<AnalyticsManager>.Instance.TrackEvent("Game", "Unlock Stage", "Cash", Singleton<UserManager>.Instance.stage_lock.ToString(), 0);
		
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kRouletteGift, false);
		
		// The loading overlay stays on while MenuScene reloads with the updated user data.
		MenuScene.loading.SetActive(true);

		CTF.LoadScene("MenuScene");
	}
	
	private void OnUnlockStageRequestError(){
		menuScene_.RetryConfirmBox();
	}
	
	public void ButtonSlot(){
		
		if(!IsTouchable())	return;
		
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		
		StartCoroutine(UnlockStageSelfRequest_());
	}
	
	private IEnumerator UnlockStageSelfRequest_(){
		
		MenuScene.loading.SetActive(true);
		
		string url = (Singleton<GameManager>.Instance.kServerUrl + 
			string.Format("/users/{0}/stages/{1}/unlock/self", Singleton<UserManager>.Instance.uid, Singleton<UserManager>.Instance.stage_lock));

		// A non-null body makes Unity's WWW send a POST. The single zero byte carries no data.
		byte[] post_data = new byte[1];
		
		WWW www = new WWW(url, post_data, Singleton<UserManager>.Instance.MakeHeaders());

		yield return www;
		
		// The overlay goes off before the result is checked, so it is off on both the success and
		// the error path. It comes back on only if the scene reloads.
		MenuScene.loading.SetActive(false);
		
		if(string.IsNullOrEmpty(www.error)){
			JSONNode root = JSONNode.Parse(www.text);
			
			Singleton<UserManager>.Instance.ParsingUserData(root);
			
			// unlock success
			if(root["stage_lock"] != null){
				
				// A stage_lock key in the response is the only sign of an unlock. Without it the
				// parsed data stands, and because Refresh_ rereads stage_unlock_self every second,
				// any change to that list shows on its next tick.
				Singleton<AnalyticsManager>.Instance.TrackEvent("Game", "Unlock Stage", "Self", Singleton<UserManager>.Instance.stage_lock.ToString(), 0);
				Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kRouletteGift, false);
				
				MenuScene.loading.SetActive(true);

				CTF.LoadScene("MenuScene");
			}
			
		}
		else{
			// A network failure only shows a message, with no retry box as on the paid path.
			menuScene_.MessageBox(StringData.ID.kStringErrorNetwork);
		}
		
	}
}
