/*
 * Shows two splash images in turn, each faded in then out over 1.5 seconds, then loads StartScene.
 * Each tween's finish calls FadeCallback, which uses state to pick the next step, so the steps
 * chain without polling.
 */
using UnityEngine;

public class SplashScene : MonoBehaviour {
	GameObject					obnenix;
	GameObject					bridafen;
	UISprite					screen;
	int							state;

	void Awake() {
		obnenix = transform.FindChild("PM").gameObject;
		bridafen = transform.FindChild("NURI").gameObject;
		screen = transform.FindChild("Screen").GetComponent<UISprite>();

		obnenix.SetActive(false);
		bridafen.SetActive(false);
	}
	void Start() {
		state = 0;
		FadeCallback();
	}

	void FadeCallback() {

		switch (state) {
		case 0:
			obnenix.SetActive(true);
			FadeUp(true);
			break;

		case 1:
			FadeUp(false);
			break;

		case 2:
			obnenix.SetActive(false);
			bridafen.SetActive(true);
			FadeUp(true);
			break;

		case 3:
			FadeUp(false);
			break;

		case 4:
			CTF.LoadScene("StartScene");
			break;
		}
		state++;
	}
	void FadeUp(bool show) {
		// Alpha is set to the start value first so each tween runs from fully opaque or fully
		// clear; show fades the screen cover out, revealing the image.
		screen.alpha = show ? 1 : 0;
		TweenAlpha tween = TweenAlpha.Begin(screen.gameObject, 1.5f, show ? 0 : 1);
		tween.method = show ? UITweener.Method.EaseIn : UITweener.Method.EaseOut;
		tween.AddOnFinished(FadeCallback);
	}

	void Update() {
		Singleton<IronAdManager>.Instance.IronSourceUpdate(true);
	}
}
