/*
 * A review prompt shown before returning to the menu. Cancel clears reviewRewardCount. OK asks the
 * server to grant the review reward and, on success, opens the store page. Both paths end by
 * loading MenuScene.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class ReviewPopup : MonoBehaviour {

	void Awake() {
		GameManager.SetLabel(transform.FindChild("Message").gameObject,
			GameManager.GetString(StringData.ID.kStringReviewPlease));
	}
	
	public void ButtonCancel () {
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		Singleton<UserManager>.Instance.reviewRewardCount = 0;
		SpriteManager.loading.SetActive(true);
		CTF.LoadScene("MenuScene");
	}
	
	public void ButtonOK () {
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		StartCoroutine(ReviewRewardRequest_());
	}
	
	IEnumerator ReviewRewardRequest_() {
		SpriteManager.loading.SetActive(true);
		string url = Singleton<GameManager>.Instance.kServerUrl +
				string.Format("/users/{0}/review", Singleton<UserManager>.Instance.uid);
		// A one-byte body makes WWW send the request as a POST.
		byte[] post_data = new byte[1] { 0x00 };
		WWW www = new WWW(url, post_data, Singleton<UserManager>.Instance.MakeHeaders());
		yield return www;
		SpriteManager.loading.SetActive(false);
		if (string.IsNullOrEmpty(www.error)) {
			JSONNode root = JSON.Parse(www.text);
			Singleton<UserManager>.Instance.ParsingUserData(root);
			Singleton<UserManager>.Instance.reviewRewardCount = 0;
			Singleton<UserManager>.Instance.review_reward = true;
			Application.OpenURL("market://details?id=com.mivatec.chefcurry");
		}
		// This runs on success and failure alike, so a failed request still returns to the menu,
		// just without the reward.
		SpriteManager.loading.SetActive(true);
		CTF.LoadScene("MenuScene");
	}
}
