/*
 * Shows a user's profile picture on the child Face texture. Init(user_id, url) tries the shared
 * ProfileImageCache first; on a miss it hides the face and downloads from the url, showing and
 * caching the picture on success.
 */
using UnityEngine;
using System.Collections;

public class ProfileImageScript : MonoBehaviour {
	UITexture					face_;

	public ProfileImageScript() {
	}
	void Awake() {
		face_ = transform.FindChild("Face").GetComponent<UITexture>();
	}
	public void Init(Texture2D texture) {
		if (null == texture) {
			face_.gameObject.SetActive(false);
		} else {
			face_.gameObject.SetActive(true);
			face_.mainTexture = texture;
		}
	}
	public void Init(string user_id, string url) {
		// A download still running for an earlier user is dropped, so its picture never lands here.
		StopAllCoroutines();
		Texture2D	texture = Singleton<ProfileImageCache>.Instance.GetTexture(user_id);
		if (null != texture) {
			Init(texture);
		} else {
			Init((Texture2D)null);
			if (false == string.IsNullOrEmpty(url))
				StartCoroutine(GetProfileImage_(user_id, url));
		}
	}
	IEnumerator GetProfileImage_(string user_id, string url) {
		WWW	www = new WWW(url);
		yield return www;

		// On error the face stays hidden and nothing is cached, so a later Init for this user
		// retries.
		if (string.IsNullOrEmpty(www.error)) {
			Init(www.texture);
			Singleton<ProfileImageCache>.Instance.AddTexture(user_id, www.texture);
		}
	}
}
