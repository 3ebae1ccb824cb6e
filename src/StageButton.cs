/*
 * Shows one stage on the map. ScrollMap calls Init whenever this pooled button is assigned a
 * stage, and Init sets the number, guest, progress/cleared/locked look, stars, reward badge and
 * clickability from UserManager and the stage table. Button checks the equipped character and
 * hearts, then stores the stage from the last Init in GameManager and opens the chef popup.
 */
using System.Collections;
using UnityEngine;

public class StageButton : MonoBehaviour
{
	MenuScene menuScene_;

	int stage_id_;

	public UISprite point;
	public GameObject guest;
	public UISprite balloon;
	public UILabel stage_number;
	public GameObject stars;

	private GameObject star1;
	private GameObject star2;
	private GameObject star3;
	public GameObject stage_clear_reward;

	// Use this for initialization
	void Awake ()
	{
		// Needs an object tagged GameController that carries MenuScene, and a stars child with
		// Star1 to Star3.
		menuScene_ = GameObject.FindGameObjectWithTag("GameController").GetComponent<MenuScene>();

		star1 = stars.transform.FindChild("Star1").gameObject;
		star2 = stars.transform.FindChild("Star2").gameObject;
		star3 = stars.transform.FindChild("Star3").gameObject;
	}

	// Use this for initialization
	void Start ()
	{
		// Pointing the drag handler at the enclosing scroll view lets drags that start on a button
		// scroll the map.
		transform.GetComponent<UIDragScrollView>().scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);

		Hashtable hash = new Hashtable();
		hash["z"] = -10;
		hash["time"] = 30.0f;
		hash["islocal"] = true;
		hash["loopType"] = "loop";
		hash["easetype"] = iTween.EaseType.linear;

		// The reward badge background spins in a linear, looping rotation about z, taking 30
		// seconds per cycle.
		iTween.RotateBy(stage_clear_reward.transform.FindChild("Background").gameObject, hash);
	}

	public void Init(int stage)
	{
		stage_id_ = stage;

		CookingTaskForce.CTFStage.StageIndex stage_index = CookingTaskForce.CTFStage.kStageIndex[stage];
		int stage_score = Singleton<UserManager>.Instance.stage_scores[stage];

		name = stage.ToString();

		if (stage_index.guest == -1)
		{
			guest.SetActive(false);
		}
		else
		{
			guest.SetActive(true);
			guest.transform.GetComponent<UISpriteAnimation>().namePrefix = string.Format("guest{0:00}_", stage_index.guest);
		}

		// Stages are 0-based internally but shown 1-based.
		stage_number.text = (stage + 1).ToString();

		// The progress stage takes this look even if it already has a score, and only this state
		// plays the balloon tween.
		if (stage == Singleton<UserManager>.Instance.stage_progress)
		{
			point.spriteName = "stage_point_progress";
			balloon.spriteName = "stage_button_progress";

			balloon.transform.GetComponent<TweenPosition>().PlayForward();

			stars.SetActive(true);
		}
		else if (stage_score > 0)
		{
			point.spriteName = "stage_point_clear";
			balloon.spriteName = "stage_button_clear";

			balloon.transform.GetComponent<TweenPosition>().enabled = false;

			stars.SetActive(true);
		}
		else
		{
			// In release builds locked stages show no number.
			if (!Debug.isDebugBuild)
			{
				stage_number.text = string.Empty;
			}

			point.spriteName = "stage_point_lock";
			balloon.spriteName = "stage_button_lock";

			balloon.transform.GetComponent<TweenPosition>().enabled = false;

			stars.SetActive(false);
		}

		if (stars.activeSelf)
		{
			// Each star lights on its own once the score reaches that star's threshold from the
			// stage table.
			star1.SetActive(stage_score >= stage_index.star1);
			star2.SetActive(stage_score >= stage_index.star2);
			star3.SetActive(stage_score >= stage_index.star3);
		}

		// Reward badges appear only on stages not yet cleared. On the progress stage the badge
		// sits 140 units up instead of 100.
		if (stage_score <= 0 && Singleton<GameManager>.Instance.stageRewards.ContainsKey(stage))
		{
			stage_clear_reward.SetActive(true);

			if (stage == Singleton<UserManager>.Instance.stage_progress)
			{
				stage_clear_reward.transform.localPosition = new Vector3(0, 340 - 200, 0);
			}
			else
			{
				stage_clear_reward.transform.localPosition = new Vector3(0, 300 - 200, 0);
			}

			stage_clear_reward.GetComponent<UISprite>().spriteName = Singleton<GameManager>.Instance.stageRewards[stage].GetSpriteIconName();
		}
		else
		{
			stage_clear_reward.SetActive(false);
		}

		if (Debug.isDebugBuild)
		{
			transform.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			// Release builds block clicks on stages past progress or at or after the lock; debug
			// builds allow every stage.
			if (stage > Singleton<UserManager>.Instance.stage_progress || stage >= Singleton<UserManager>.Instance.stage_lock)
			{
				transform.GetComponent<BoxCollider>().enabled = false;
			}
			else
			{
				transform.GetComponent<BoxCollider>().enabled = true;
			}
		}
	}

	public void Button()
	{
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);

		// The checks run in order, so a missing character is reported before hearts, and hearts
		// before an expired character.
		CharInfo char_info = Singleton<UserManager>.Instance.GetEquipCharacter(1);

		if (char_info == null)
		{
			menuScene_.MessageBox(StringData.ID.kStringErrorUnknown);

			Debug.Log("StageButton Button : ErrorUnknown");
		}
		else if (Singleton<UserManager>.Instance.heart <= 0)
		{
			menuScene_.StartPopup(MenuScene.PopupIndex.kPopupHeart);
			menuScene_.MessageBox(StringData.ID.kStringNotEnoughHeart);
		}
		else if (char_info.status == CharInfo.Status.kExpired)
		{
			menuScene_.StartPopup(MenuScene.PopupIndex.kPopupCharacters);
			menuScene_.MessageBox(StringData.ID.kStringCharacterExpired);
		}
		else
		{
			Singleton<GameManager>.Instance.game_stage = stage_id_;

			menuScene_.StartPopup(MenuScene.PopupIndex.kPopupChef);
		}
	}
}
