/*
 * Shows a won reward. Init2 sets the icon and label from a GiftItem. Open drops the panel in after
 * a delay and plays a voice line sized to the prize. Closing after a gamble can start a tutorial
 * step, and the icon backdrop keeps spinning from Awake onward.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class GambleResultPopup : BasePopup
{
	public enum ResultType
	{
		ResultGamble,
		ResultRanking,
		LoginEventItem,
		FreeGift,
	};

	/// <summary>
	/// Kept so OnClose knows whether the result came from a gamble.
	/// </summary>
	ResultType type_;
	//////////////////////////////////////////////////////////////////////////

	GameObject icon_back_;
	UISprite sprite_icon_;
	UILabel label_;

	GiftItem item_;

	/// <summary>
	/// Must run before Open's coroutine resumes after its 0.5 s wait, because that coroutine reads
	/// item_.type.
	/// </summary>
	public void Init2(GiftItem item, ResultType type = ResultType.ResultGamble)
	{
		type_ = type;

		item_ = item;
		sprite_icon_.spriteName = item.GetSpriteIconName();

		if (type == ResultType.LoginEventItem)
		{
			label_.text = item.ToLabelString();
		}
		else
		{
			label_.text = item.ToLabelString();
		}
	}

	void Awake()
	{
		base.Awake();

		icon_back_ = panel_.transform.FindChild("IconBack").gameObject;
		sprite_icon_ = panel_.transform.FindChild("Icon").GetComponent<UISprite>();
		label_ = panel_.transform.FindChild("Label").GetComponent<UILabel>();

		Hashtable args = new Hashtable();
		args["position"] = Vector3.zero;
		// Endless linear local z rotation of the backdrop behind the icon.
		args["z"] = -10;
		args["time"] = 30.0f;
		args["islocal"] = true;
		args["loopType"] = "loop";
		args["easetype"] = iTween.EaseType.linear;
		iTween.RotateBy(icon_back_, args);
	}

	public override void Open(bool ani)
	{
		// The ani argument is ignored; this popup always uses its own delayed entrance.
		StartCoroutine(DealyOpen_());
	}

	IEnumerator DealyOpen_()
	{
		// The panel starts 720 units above its rest position pos_, and Show slides it in after the
		// 0.5 s wait.
		panel_.transform.localPosition = pos_ + new Vector3(0.0f, 720.0f, 0.0f);
		yield return new WaitForSeconds(0.5f);

		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kRouletteGift, false);

		Show(0.5f);

		switch (item_.type)
		{
		case "coupon":
			{
				Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceSuperLucky, false);
				Singleton<SoundManager>.Instance.Vibrate();
			}
			break;

		case "magic_capsule":
			{
				// Ten or more capsules, or any coupon, get the super-lucky voice with vibration.
				// Cash or chocolate needs at least 3 for the lucky voice, and smaller wins play
				// only the gift sound.
				if (item_.value >= 10)
				{
					Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceSuperLucky, false);
					Singleton<SoundManager>.Instance.Vibrate();
				}
				else
				{
					Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceLucky, false);
				}
			}
			break;

		case "cash":
		case "chocolate":
			{
				if (item_.value >= 3)
				{
					Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceLucky, false);
				}
			}
			break;
		}
	}

	public override void ButtonClose()
	{
		if (!IsTouchable())
			return;

		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);

		Hide(0.4f, gameObject, "OnClose");
	}

	protected override void OnClose()
	{
		// Starts the follow-up tutorial step only for gamble results, and only while
		// tutorial_gamble is still false.
		if (type_ == ResultType.ResultGamble && !Singleton<UserManager>.Instance.tutorial_gamble)
		{
			menuScene_.tutorial_panel.transform.GetComponent<Tutorial>().StartTutorial(Tutorial.States.TUTOR_19_5);
		}

		gameObject.SetActive(false);
	}
}
