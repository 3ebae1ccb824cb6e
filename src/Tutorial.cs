/*
 * Runs a guided tutorial overlay: a character slides in with a caption sprite and voice line, and
 * taps step through the captions. At certain steps the character slides out and an arrow and
 * target rectangle mark a control. Steps follow the declaration order of States, because advancing
 * is state_ + 1. OnClick, also fired by Escape, advances captions or opens a target step, and
 * OnTargetClick performs that step's action on a menu popup. The last caption of the skill and
 * gamble runs sets a flag in UserManager.
 */
using System.Collections;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	/// <summary>
	/// Order matters: OnClick moves to the next member, so reordering or inserting members changes
	/// what follows each step. The SELECT_ members are the target steps between caption runs.
	/// </summary>
	public enum States
	{
		TUTOR_1_1, TUTOR_1_2_1, TUTOR_1_3, TUTOR_1_4,
		SELECT_STAGE,
		TUTOR_2_1, TUTOR_2_2, TUTOR_2_3, TUTOR_2_4,
		SELECT_CHEF,
		TUTOR_3_1, TUTOR_3_2,
		SELECT_START_STAGE,
		TUTOR_14_1, TUTOR_14_2, TUTOR_14_3,
		TUTOR_15_1, TUTOR_15_2, TUTOR_15_3, TUTOR_15_4,
		SELECT_SKILL_BUTTON,
		TUTOR_15_5,
		SELECT_SKILL_UPGRADE,
		TUTOR_16_1, TUTOR_16_2, TUTOR_16_3,
		TUTOR_18_1, TUTOR_18_2, TUTOR_18_4,
		SELECT_CASH_GAMBLE,
		TUTOR_19_5, TUTOR_19_6, TUTOR_19_7
	}

	/// <summary>
	/// Current step; both OnClick and OnTargetClick branch on it.
	/// </summary>
	Tutorial.States state_;

	MenuScene menu_scene_;
	GameObject screen_;
	GameObject girl_;
	UISprite text_;
	UISprite arrow_;
	/// <summary>
	/// Its rectangle is set per target step with SetRect.
	/// </summary>
	UIWidget target_;

	void Awake()
	{
		menu_scene_ = GameObject.FindGameObjectWithTag("GameController").GetComponent<MenuScene>();
		screen_ = transform.FindChild("Screen").gameObject;
		girl_ = transform.FindChild("Girl").gameObject;
		text_ = girl_.transform.FindChild("Text").GetComponent<UISprite>();
		arrow_ = transform.FindChild("Arrow").GetComponent<UISprite>();
		target_ = transform.FindChild("Target").GetComponent<UIWidget>();

		// Hidden until a target step.
		arrow_.gameObject.SetActive(false);
	}

	void Start()
	{

	}

	void Update()
	{
		// The back key acts like a tap on the caption.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			OnClick();
		}
	}

	void Show()
	{
		// The character starts below the screen and slides to the local origin over one second
		// while the screen's alpha tween plays forward.
		girl_.transform.localPosition = new Vector3(0, -720, 0);

		Hashtable hash = new Hashtable();
		hash.Add("position", Vector3.zero);
		hash.Add("islocal", true);
		hash.Add("time", 1.0f);
		hash.Add("easetype", iTween.EaseType.easeOutExpo);

		iTween.MoveTo(girl_, hash);

		screen_.transform.GetComponent<TweenAlpha>().PlayForward();
	}

	void Hide()
	{
		Hashtable hash = new Hashtable();
		hash.Add("position", new Vector3(0, -720, 0));
		hash.Add("islocal", true);
		hash.Add("time", 1.0f);
		hash.Add("easetype", iTween.EaseType.easeOutExpo);
		// iTween calls OnClose on this object when the slide-out finishes; OnClose does nothing.
		hash.Add("oncomplete", "OnClose");
		hash.Add("oncompletetarget", gameObject);

		iTween.MoveTo(girl_, hash);

		screen_.transform.GetComponent<TweenAlpha>().PlayReverse();
	}

	void OnClose()
	{

	}

	void SetText()
	{
		// States with no case, the SELECT_ ones, leave the previous sprite in place.
		switch(state_)
		{
		case States.TUTOR_1_1:
			text_.spriteName = "tuto_1_1";
			break;
		case States.TUTOR_1_2_1:
			text_.spriteName = "tuto_1_2_1";
			break;
		case States.TUTOR_1_3:
			text_.spriteName = "tuto_1_3";
			break;
		case States.TUTOR_1_4:
			text_.spriteName = "tuto_1_4";
			break;
		case States.TUTOR_2_1:
			text_.spriteName = "tuto_2_1";
			break;
		case States.TUTOR_2_2:
			text_.spriteName = "tuto_2_2";
			break;
		case States.TUTOR_2_3:
			text_.spriteName = "tuto_2_3";
			break;
		case States.TUTOR_2_4:
			text_.spriteName = "tuto_2_4";
			break;
		case States.TUTOR_3_1:
			text_.spriteName = "tuto_3_1";
			break;
		case States.TUTOR_3_2:
			text_.spriteName = "tuto_3_2";
			break;
		case States.TUTOR_14_1:
			text_.spriteName = "tuto_14_1";
			break;
		case States.TUTOR_14_2:
			text_.spriteName = "tuto_14_2";
			break;
		case States.TUTOR_14_3:
			text_.spriteName = "tuto_14_3";
			break;
		case States.TUTOR_15_1:
			text_.spriteName = "tuto_15_1";
			break;
		case States.TUTOR_15_2:
			text_.spriteName = "tuto_15_2";
			break;
		case States.TUTOR_15_3:
			text_.spriteName = "tuto_15_3";
			break;
		case States.TUTOR_15_4:
			text_.spriteName = "tuto_15_4";
			break;
		case States.TUTOR_15_5:
			text_.spriteName = "tuto_15_5";
			break;
		case States.TUTOR_16_1:
			text_.spriteName = "tuto_16_1";
			break;
		case States.TUTOR_16_2:
			text_.spriteName = "tuto_16_2";
			break;
		case States.TUTOR_16_3:
			text_.spriteName = "tuto_16_3";
			break;
		case States.TUTOR_18_1:
			text_.spriteName = "tuto_18_1";
			break;
		case States.TUTOR_18_2:
			text_.spriteName = "tuto_18_2";
			break;
		case States.TUTOR_18_4:
			text_.spriteName = "tuto_18_4";
			break;
		case States.TUTOR_19_5:
			text_.spriteName = "tuto_19_5";
			break;
		case States.TUTOR_19_6:
			text_.spriteName = "tuto_19_6";
			break;
		case States.TUTOR_19_7:
			text_.spriteName = "tuto_19_7";
			break;
		}

		// Resizes the widget to the new sprite, then plays the voice clip named after that sprite.
		text_.MakePixelPerfect();

		Singleton<SoundManager>.Instance.PlayTutorAudio("VOICE_GAME_T/" + text_.spriteName);
	}

	/// <summary>
	/// state_ must be set before SetText, which reads it to pick the caption.
	/// </summary>
	public void StartTutorial(Tutorial.States state)
	{
		gameObject.SetActive(true);
		arrow_.gameObject.SetActive(false);
		target_.gameObject.SetActive(false);

		Show();

		state_ = state;
		SetText();
	}

	public void OnClick()
	{
		switch (state_)
		{
		// Last caption of a run: move to the following SELECT_ state, slide the character out, and
		// place the arrow and target over the control to press.
		case Tutorial.States.TUTOR_1_4:
			{
				state_ = state_ + 1;

				Hide();

				arrow_.transform.localPosition = new Vector3(-520, 224, 0);
				arrow_.gameObject.SetActive(true);

				target_.gameObject.SetActive(true);
				target_.SetRect(-620, 5, 200, 200);
			}
			break;
		case Tutorial.States.TUTOR_2_4:
			{
				state_ = state_ + 1;

				Hide();

				arrow_.transform.localPosition = new Vector3(-28, 212, 0);
				arrow_.gameObject.SetActive(true);

				target_.gameObject.SetActive(true);
				target_.SetRect(-567, 57, 1000, 110);
			}
			break;
		case Tutorial.States.TUTOR_3_2:
			{
				state_ = state_ + 1;

				Hide();

				arrow_.transform.localPosition = new Vector3(303, -163, 0);
				arrow_.gameObject.SetActive(true);

				target_.gameObject.SetActive(true);
				target_.SetRect(64, -325, 480, 130);
			}
			break;
		case Tutorial.States.TUTOR_15_4:
			{
				state_ = state_ + 1;

				Hide();

				arrow_.transform.localPosition = new Vector3(70, 94, 0);
				arrow_.gameObject.SetActive(true);

				target_.gameObject.SetActive(true);
				target_.SetRect(30, -44, 80, 80);
			}
			break;
		case Tutorial.States.TUTOR_15_5:
			{
				state_ = state_ + 1;

				Hide();

				arrow_.transform.localPosition = new Vector3(0, -434 + 254, 0);
				arrow_.gameObject.SetActive(true);

				target_.gameObject.SetActive(true);
				target_.SetRect(-150, -314, 300, 100);
			}
			break;
		case Tutorial.States.TUTOR_18_4:
			{
				state_ = state_ + 1;

				Hide();

				arrow_.transform.localPosition = new Vector3(0, 100, 0);
				arrow_.gameObject.SetActive(true);

				target_.gameObject.SetActive(true);
				target_.SetRect(-200, -63, 400, 126);
			}
			break;
		// Target steps ignore caption taps and Escape, so only OnTargetClick acts on them.
		case Tutorial.States.SELECT_SKILL_BUTTON:
		case Tutorial.States.SELECT_SKILL_UPGRADE:
		case Tutorial.States.SELECT_CASH_GAMBLE:
		case Tutorial.States.SELECT_STAGE:
		case Tutorial.States.SELECT_CHEF:
		case Tutorial.States.SELECT_START_STAGE:
			break;
		// End of a run: record it as seen and hide the overlay at once, without the slide-out.
		case Tutorial.States.TUTOR_16_3:
			Singleton<UserManager>.Instance.tutorial_skill = true;
			gameObject.SetActive(false);
			break;
		case Tutorial.States.TUTOR_19_7:
			Singleton<UserManager>.Instance.tutorial_gamble = true;
			gameObject.SetActive(false);
			break;
		// Any other caption moves to the next member and shows its text. For example, TUTOR_14_3
		// continues into TUTOR_15_1, and TUTOR_18_2 into TUTOR_18_4.
		default:
			state_ = state_ + 1;
			SetText();
			break;
		}
	}

	public void OnTargetClick()
	{
		// state_ is not changed here; it stays on the target step until StartTutorial sets a new
		// one.
		switch (state_)
		{
		// Each target step hides the overlay first, then triggers the matching popup action;
		// SELECT_STAGE sets the stage to 0 before opening the chef popup.
		case States.SELECT_STAGE:
			gameObject.SetActive(false);
			Singleton<GameManager>.Instance.game_stage = 0;
			menu_scene_.StartPopup(MenuScene.PopupIndex.kPopupChef);
			break;
		case States.SELECT_CHEF:
			gameObject.SetActive(false);
			GameObject selectchef_popup = menu_scene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupChef);
			selectchef_popup.transform.GetComponent<ChefPopup>().ButtonSelect();
			break;
		case States.SELECT_START_STAGE:
			gameObject.SetActive(false);
			GameObject stageready_popup = menu_scene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupStageReady);
			stageready_popup.transform.GetComponent<StageReadyPopup>().ButtonStart();
			break;
		case States.SELECT_SKILL_BUTTON:
			gameObject.SetActive(false);
			GameObject characters_popup = menu_scene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupCharacters);
			characters_popup.transform.GetComponent<CharactersPopup>().ButtonSkill0();
			break;
		case States.SELECT_SKILL_UPGRADE:
			gameObject.SetActive(false);
			GameObject upgradeskill_popup = menu_scene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupUpgradeSkill);
			upgradeskill_popup.transform.GetComponent<UpgradeSkillPopup>().ButtonUpgrade();
			break;
		case States.SELECT_CASH_GAMBLE:
			gameObject.SetActive(false);
			GameObject gambleselect_popup = menu_scene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupGambleSelect);
			gambleselect_popup.transform.GetComponent<GambleSelectPopup>().ButtonCashGamble();
			break;
		}
	}
}
