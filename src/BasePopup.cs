/*
 * Base behaviour for popups that slide in and out. Awake finds the child named "Panel", records
 * its resting local position and parks it 720 units above that position. Open either slides the
 * panel back with iTween or snaps it into place. Closing, by button or Escape, is allowed only
 * when IsTouchable is true; it slides the panel 1280 units left, and on completion OnClose
 * deactivates the popup and asks MenuScene to clear its fade.
 */
using System.Collections;
using UnityEngine;

public class BasePopup : MonoBehaviour
{
	protected MenuScene menuScene_;
	protected GameObject panel_;
	protected Vector3 pos_;

	protected virtual void Init()
	{
	}

	/// <summary>
	/// ani chooses the slide-in. Init runs first in both cases, so subclasses can fill the panel
	/// before it is shown.
	/// </summary>
	public virtual void Open(bool ani)
	{
		this.Init();
		if (ani)
		{
			this.Show(1f, 0f);
		}
		else
		{
			this.panel_.transform.localPosition = this.pos_;
		}
	}

	public virtual bool IsTouchable()
	{
		// Refuses input while the loading screen or any of the scene's message, confirm or
		// tutorial panels is active.
		return !MenuScene.loading.activeSelf && !this.menuScene_.message_box.activeSelf && !this.menuScene_.confirm_box.activeSelf && !this.menuScene_.tutorial_panel.activeSelf;
	}

	public virtual void ButtonClose()
	{
		if (!this.IsTouchable())
		{
			return;
		}
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundCancel, false);
		this.Hide(0.4f, base.gameObject, "OnClose");
		// Closing a popup whose panel parent has either of these names also asks the ad manager to
		// show its insufficient-currency prompt.
		if (this.panel_.transform.parent.name == "UnlockStageOpenPopup" || this.panel_.transform.parent.name == "UnlockStageSelfPopup")
		{
			Debug.Log("----------------UNLOCK------------------");
			Singleton<IronAdManager>.Instance.ShowInsufficientCurrency();
		}
	}

	protected void Show(float duration, float delay = 0f)
	{
		this.panel_.transform.localPosition = this.pos_ + new Vector3(0f, 720f, 0f);
		Hashtable hashtable = new Hashtable();
		hashtable["position"] = this.pos_;
		hashtable["islocal"] = true;
		hashtable["time"] = duration;
		hashtable["delay"] = delay;
		hashtable["easetype"] = iTween.EaseType.easeOutExpo;
		// iTween calls this callback by name on oncompletetarget, so renaming OnOpen silently
		// drops the callback.
		hashtable["oncomplete"] = "OnOpen";
		hashtable["oncompletetarget"] = base.gameObject;
		iTween.MoveTo(this.panel_, hashtable);
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundPopup, false);
	}

	protected virtual void OnOpen()
	{
	}

	protected void Hide(float duration, GameObject cb_target, string cb_func)
	{
		Hashtable hashtable = new Hashtable();
		hashtable["position"] = this.pos_ + new Vector3(-1280f, 0f, 0f);
		hashtable["time"] = duration;
		hashtable["islocal"] = true;
		hashtable["easetype"] = iTween.EaseType.easeOutExpo;
		hashtable["oncomplete"] = cb_func;
		hashtable["oncompletetarget"] = cb_target;
		iTween.MoveTo(this.panel_, hashtable);
	}

	protected virtual void OnClose()
	{
		base.gameObject.SetActive(false);
		this.menuScene_.PopupFade(false);
	}

	protected void Awake()
	{
		this.menuScene_ = GameObject.FindGameObjectWithTag("GameController").GetComponent<MenuScene>();
		this.panel_ = base.transform.FindChild("Panel").gameObject;
		// pos_ must be read before the offset below is applied, because Show and Hide both measure
		// from it.
		this.pos_ = this.panel_.transform.localPosition;
		this.panel_.transform.localPosition = this.pos_ + new Vector3(0f, 720f, 0f);
	}

	protected void Start()
	{
	}

	protected void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			this.ButtonClose();
		}
	}
}
