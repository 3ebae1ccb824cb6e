/*
 * Loading screen that shows a tip chosen for the player's stage, then steps through fade-in, a
 * three-second wait, fade-out and loading GameScene. UpdateState runs the current step and
 * advances state_; only Loading_ calls it again here, so the fade steps advance when UpdateState
 * is called from outside.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingScene : MonoBehaviour {
	UISprite sprite_;
	UILabel text_;
	GameObject screen_;

	void Awake()
	{
		sprite_ = transform.FindChild("Sprite").transform.GetComponent<UISprite>();
		text_ = transform.FindChild("Text").transform.GetComponent<UILabel>();
		screen_ = transform.FindChild("FadePanel").transform.FindChild("Screen").gameObject;
	}

	// Use this for initialization
	void Start () {
		state_ = States.STATE_FADE_IN;
		// Screen is set fully opaque before the fade-in tween plays.
		screen_.transform.GetComponent<UISprite>().alpha = 1.0f;


		stLoadingTipData data = RandomTip ();

		if (string.IsNullOrEmpty (data.sprite_name)) {
			sprite_.enabled = false;		
		} else {
			sprite_.enabled = true;
			sprite_.spriteName = data.sprite_name;
		}
		text_.text = data.text;

		UpdateState();
	}

	public void UpdateState()
	{
		switch (state_) {
		case States.STATE_FADE_IN:
			screen_.transform.GetComponent<TweenAlpha>().PlayForward();		
			break;
		case States.STATE_LOADING:
			StartCoroutine(Loading_());
			break;
		case States.STATE_FADE_OUT:
			screen_.transform.GetComponent<TweenAlpha>().PlayReverse();		
			break;
		case States.STATE_NEXT_SCENE:
			CTF.LoadScene("GameScene");
			break;
		}

		// Advances after acting; past STATE_NEXT_SCENE the value matches no case, so extra calls
		// do nothing.
		++state_;
	}

	stLoadingTipData RandomTip()
	{
		int stage;

		if (Singleton<GameManager>.Instance.stageType == CookingTaskForce.StageType.kNormal) {
			stage = Singleton<GameManager>.Instance.game_stage + 1; 
		} else {
			stage = Singleton<UserManager>.Instance.stage_progress + 1; 
		}


		List<int> candidates = new List<int> (LoadingTipData.Count);

		// A tip pinned to this exact stage returns at once; otherwise one is drawn at random among
		// those whose range holds the stage, falling back to entry 0 if none does.
		for (int i = 0; i < LoadingTipData.Count; ++i) {
			if (stage == LoadingTipData.data[i].pin_stage) {
				return LoadingTipData.data[i];
			}
			if (stage >= LoadingTipData.data[i].min_stage && 
			    stage <= LoadingTipData.data[i].max_stage) {
				candidates.Add(i);
			}
		}

		int tip_index = 0;
		if (candidates.Count > 0) {
			tip_index = candidates[CTF.Random(candidates.Count)];
		}

		return LoadingTipData.data [tip_index];
	}

	public IEnumerator Loading_()
	{
		yield return new WaitForSeconds(3.0f);
		UpdateState ();
	}

enum States{
		STATE_FADE_IN,
		STATE_LOADING,
		STATE_FADE_OUT,
		STATE_NEXT_SCENE,
	}

	States state_;
}
