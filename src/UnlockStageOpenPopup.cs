/*
 * Offers to unlock the locked stage for diamonds. ButtonOpen compares the balance with
 * unlockStageCost and sends the player to the diamond popup when it is short; otherwise it asks
 * for confirmation. The confirmed request parses the user data from the reply, logs analytics and
 * reloads MenuScene.
 */
using UnityEngine;
using SimpleJSON;

public class UnlockStageOpenPopup : BasePopup {

	protected override void Init() {
		base.Init();
		GameManager.SetStageString(panel_.transform.FindChild("Stage").gameObject, UserManager.Instance.stage_lock, false, true);
		panel_.transform.FindChild("Unlock").transform.FindChild("Costs").GetComponent<UILabel>().text = "-" + GameConfigManager.Instance.unlockStageCost;
	}

	public void ButtonOpen() {
		if (!IsTouchable()) {
			return;
		}
		// A local balance check. For example, 40 diamonds against a cost of 50 closes this popup
		// and opens the diamond popup.
		if (UserManager.Instance.diamond < GameConfigManager.Instance.unlockStageCost) {
			menuScene_.MessageBox(StringData.ID.kStringNotEnoughDiamond);
			menuScene_.StartPopup(MenuScene.PopupIndex.kPopupDiamond);
			gameObject.SetActive(false);
			return;
		}
		menuScene_.ConfirmBox(StringData.ID.kStringUnlockStageConfirm, UnlockStage);
	}
	
	private void UnlockStage(GameObject go) {
		menuScene_.ButtonCloseConfirmBox();
		ServerManager.Instance.UnlockStageRequest(OnUnlockStageRequestComplete, OnUnlockStageRequestError);
	}
	
	private void OnUnlockStageRequestComplete(WWW www) {
		UserManager.Instance.ParsingUserData(JSONNode.Parse(www.text));
		AnalyticsManager.Instance.TrackEvent("Economy", "Cash", "Spend", "UnlockStage", -GameConfigManager.Instance.unlockStageCost);
		// Reads stage_lock after ParsingUserData, so it logs the value from the reply.
		AnalyticsManager.Instance.TrackEvent("Game", "Unlock Stage", "Cash", UserManager.Instance.stage_lock.ToString());
		SoundManager.Instance.PlaySound(SoundData.ID.kRouletteGift);
		MenuScene.loading.SetActive(true);
		// Reloads the whole menu scene after the unlock, with the loading indicator shown during
		// the load.
		CTF.LoadScene("MenuScene");
	}
	
	private void OnUnlockStageRequestError() {
		menuScene_.RetryConfirmBox();
	}
}
