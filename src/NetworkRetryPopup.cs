/*
 * Error popup. Awake sets its Message label to the kStringErrorNetwork text. The retry button
 * plays a click sound, calls GameFinish on the root's SpriteManager, then hides the popup.
 */
using UnityEngine;

public class NetworkRetryPopup : MonoBehaviour {
		
	void Awake() {
		GameManager.SetLabel( transform.FindChild("Message").gameObject, GameManager.GetString( StringData.ID.kStringErrorNetwork));
	}
	
	public void ButtonRetry()
	{
        Singleton<SoundManager>.Instance.PlaySound( SoundData.ID.kSoundButton,false );
		GameObject root = NGUITools.GetRoot( gameObject );
		root.transform.GetComponent<SpriteManager>().GameFinish();
		
		gameObject.SetActive(false);
	}
}
