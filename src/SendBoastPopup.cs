/*
 * A popup that sends a Kakao link message carrying the current score to one leaderboard friend and
 * reports the outcome through MessagePopup. Init must store the friend before BoastOk is called,
 * and with no friend set BoastOk goes straight to the success path. Every outcome, including
 * cancel, hides this popup.
 */
using UnityEngine;
using System.Collections.Generic;


public class SendBoastPopup : MonoBehaviour {
	KakaoGameFriends.LeaderboardFriend appFriend;
	public GameObject MessagePopup;

	public void Init(KakaoGameFriends.LeaderboardFriend app_friend) { 
		appFriend = app_friend;
	}

	public void BoastOk() {
		if (appFriend == null ) {
			onSendMessageComplete();
			return;
		}
		Dictionary<string, string> params_ = new Dictionary<string, string>();
		params_["score"] = Singleton<GameManager>.Instance.score.ToString();
		Singleton<KakaoManager>.Instance.SendLinkMessage ("2558", appFriend.userid , null, null, params_,
			 onSendMessageComplete, onKakaoError);
	}
	
	void onSendMessageComplete() {
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		MessagePopup.GetComponent<MessagePopup>().OnMessage(
			GameManager.GetString(StringData.ID.kStringSendBoastMessageSuccess));
		this.gameObject.SetActive(false);
	}
	
	void onKakaoError(string status, string message) {
		string error_message = string.Empty;
		// Kakao status codes arrive as strings. Codes -14, -16 and -17 share one message, and any
		// other code shows the generic error.
		if (status == "-10") {
			error_message = GameManager.GetString(StringData.ID.kStringKakaoErrorMessage10);
		} else if (status == "-11") {
			error_message = GameManager.GetString(StringData.ID.kStringKakaoErrorMessage11);
		} else if (status == "-16" || status == "-17" || status == "-14") {
			error_message = GameManager.GetString(StringData.ID.kStringKakaoErrorMessage14);
		} else {
			error_message = GameManager.GetString(StringData.ID.kStringErrorUnknown);
		}
		MessagePopup.GetComponent<MessagePopup>().OnMessage(error_message);
		this.gameObject.SetActive(false);
	}

	public void BoastCancel() {
		this.gameObject.SetActive(false);
	}
}
