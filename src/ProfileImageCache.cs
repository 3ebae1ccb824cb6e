/*
 * Caches profile textures in a dictionary keyed by user id, either stored directly or downloaded
 * from a URL by a coroutine. GetTexture returns null for an unknown id or before a download
 * finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ProfileImageCache : Singleton<ProfileImageCache> {
    Dictionary<string, Texture2D> texture_list_ = new Dictionary<string, Texture2D>();

    protected ProfileImageCache() {
		
	}

	public void AddTexture(string user_id, string url) {
		if (string.IsNullOrEmpty (url))
			return;
		StartCoroutine(AddTexture_(user_id, url));
	}
	public void AddTexture(string user_id, Texture2D texture) {
		// Replaces any texture already stored for this id.
		texture_list_ [user_id] = texture;
	}

	public Texture2D GetTexture(string user_id) {
		if (user_id != null && texture_list_.ContainsKey (user_id)) {
			return texture_list_ [user_id];
		}
		return null;
	}

	IEnumerator AddTexture_(string user_id, string url) {
		WWW www = new WWW (url);

		yield return www;
		// A failed download leaves any existing entry for the id unchanged.
		if (string.IsNullOrEmpty (www.error)) {
			texture_list_[user_id] = www.texture;
		}
	}
}
