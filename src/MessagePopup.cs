using UnityEngine;

/// <summary>
/// Popup showing one message and running an optional callback once when closed.
/// </summary>
public class MessagePopup : MonoBehaviour {
	
	public delegate void OkCallBack();
	
	public OkCallBack okCallback;
	
	public void OnMessage(string msg)
	{
		gameObject.SetActive(true);
		
		transform.FindChild("Message").GetComponent<UILabel>().text = msg;
	}
	
	public void CloseMessage()
	{
		// The callback is cleared and the popup hidden before it runs, so each assignment fires at
		// most once, and a follow-up message the callback opens keeps its own callback.
		OkCallBack callback = okCallback;
		okCallback = null;
		gameObject.SetActive(false);
		if( callback != null )
		{
			callback.Invoke();
		}
	}
}
