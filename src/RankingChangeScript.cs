/*
 * The close button of a ranking-change notice. It re-enables the SpriteManager two levels up and
 * uses SendMessage to ask that object to apply an extra guest boost.
 */
using UnityEngine;

public class RankingChangeScript : MonoBehaviour
{
	GameObject m_oControl;

	void Start ()
	{
		m_oControl = transform.parent.gameObject.transform.parent.gameObject;
	}

	void Update ()
	{

	}

	public void PressOK()
	{
		Singleton<SoundManager>.Instance.Play(SoundId.TOUCH);
		m_oControl.GetComponent<SpriteManager>().enabled = true;
		m_oControl.SendMessage("SetExtraGuestBoost", true);
		this.gameObject.SetActive( false );
	}
}
