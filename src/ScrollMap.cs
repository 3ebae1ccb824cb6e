/*
 * Lays out a horizontally scrolling stage map using a fixed pool of 15 stage buttons and 30 guide
 * dots. The pool is recycled as the panel scrolls, so only the stages around the view exist at
 * once. Start builds the pool, places the lock, friend and player markers, starts the flyer
 * coroutine and runs the first layout. OnScrollValueChange maps the panel's clip position to a
 * center stage and moves, re-initialises and re-skins only what the window shift requires. Stage
 * coordinates come from GetStagePosition, and center_stage_ carries the last layout between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScrollMap : MonoBehaviour
{
	private const int kStageButtonCount = 15;

	public GameObject StageButtonPrefab = null;
	public GameObject StageGuidePrefab = null;
	public GameObject StageFriendPrefab = null;
	public GameObject FlighterPrefab = null;
	public GameObject StageLock = null;

	public GameObject[] ScrollMaps = new GameObject[3];

	private UIPanel panel_;
	private int center_stage_;

	/// <summary>
	/// Slot i shows stage center - 7 + i, so the array stays in stage order after every rotation.
	/// </summary>
	private StageButton[] stage_buttons = new StageButton[kStageButtonCount];
	/// <summary>
	/// Two guide dots per slot, drawn on the path leading from the previous stage into that slot's
	/// stage.
	/// </summary>
	private UISprite[,] stage_points = new UISprite[kStageButtonCount, 2];

	/// <summary>
	/// One map segment of 30 stage coordinates; GetStagePosition reuses it for stages 30 and up by
	/// adding an x offset.
	/// </summary>
	private Vector2[] stage_positions = new Vector2[30] {
		new Vector2(156, 57),
		new Vector2(272, -110),
		new Vector2(411, 54),
		new Vector2(537, -95),
		new Vector2(699, 70),
		new Vector2(799, -110),
		new Vector2(917, 20),
		new Vector2(1052, 83),
		new Vector2(1133, -38),
		new Vector2(1276, -151),

		new Vector2(1376, 66),
		new Vector2(1462, -70),
		new Vector2(1594, 79),
		new Vector2(1694, -110),
		new Vector2(1814, 66),
		new Vector2(1990, 105),
		new Vector2(2112, -3),
		new Vector2(2254, -110),
		new Vector2(2345, 62),
		new Vector2(2433, -96),

		new Vector2(2594, 43),
		new Vector2(2694, -92),
		new Vector2(2863, 66),
		new Vector2(2925, -98),
		new Vector2(3091, -46),
		new Vector2(3191, 70),
		new Vector2(3317, -10),
		new Vector2(3437, -110),
		new Vector2(3599, 62),
		new Vector2(3699, -138),
	};

	// Use this for initialization
	void Awake ()
	{
		panel_ = GetComponent<UIPanel>();
		// int.MinValue makes the first OnScrollValueChange see a difference far above 2, so it
		// lays out every button.
		center_stage_ = int.MinValue;
	}

	void Start ()
	{
		int stage_count = CookingTaskForce.CTFStage.kStageIndex.Count;

		// stage lock
		int stage_lock = Singleton<UserManager>.Instance.stage_lock / kStageButtonCount;

		// Integer division turns the locked stage into a map page, so the lock marker sits at the
		// start of that page.
		StageLock.transform.localPosition = Vector3.right * stage_lock * Constants.kMapWidth;

		for (int i = 0; i < kStageButtonCount; i++)
		{
			stage_buttons[i] = NGUITools.AddChild(gameObject, StageButtonPrefab).GetComponent<StageButton>();
			stage_points[i, 0] = NGUITools.AddChild(gameObject, StageGuidePrefab).GetComponent<UISprite>();
			stage_points[i, 1] = NGUITools.AddChild(gameObject, StageGuidePrefab).GetComponent<UISprite>();

			stage_points[i, 0].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			stage_points[i, 1].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		}

		foreach (FBLeaderboardScoreData data in Singleton<GameManager>.Instance.FBFriends)
		{
			if (data == null)
				continue;

			if (Singleton<UserManager>.Instance.userId == data.userId)
				continue;

			if (string.IsNullOrEmpty(data.url))
				continue;

			// The stage comes from the score's low digits: a score of 12345 gives 2345 / 10 = 234.
			// Markers for stage 0 or past the last stage are skipped.
			int stage = (data.score % 10000) / 10;

			if (stage <= 0 || stage >= stage_count)
				continue;

			GameObject friend = NGUITools.AddChild(gameObject, StageFriendPrefab);
			// Friend avatars sit 70 units right of and above the stage position; the player's own
			// avatar below uses (-70, 34).
			friend.transform.localPosition = GetStagePosition(stage) + new Vector3(70, 70);

			Texture2D texture = Singleton<ProfileImageCache>.Instance.GetTexture(data.userId);
			if (texture != null)
				friend.GetComponent<UITexture>().mainTexture = texture;
		}

		// add user profile
		{
			Texture2D texture = Singleton<ProfileImageCache>.Instance.GetTexture(Singleton<UserManager>.Instance.userId);

			// The player's marker is added only when the profile image is already cached and
			// progress is still inside the stage table.
			if (texture != null && Singleton<UserManager>.Instance.stage_progress < stage_count)
			{
				GameObject player = NGUITools.AddChild(gameObject, StageFriendPrefab);
				player.transform.localPosition = GetStagePosition(Singleton<UserManager>.Instance.stage_progress) + new Vector3(-70, 34);
				player.GetComponent<UITexture>().mainTexture = texture;
			}
		}

		StartCoroutine(SpawnFlighter());

		// Called here because the pool only exists after the loop above; any earlier call returns
		// at the guards.
		OnScrollValueChange();
	}

	public void Move(int stage)
	{
		// Clamping to Count rather than Count - 1 still yields a position, because
		// GetStagePosition wraps the index modulo 30.
		if (stage >= CookingTaskForce.CTFStage.kStageIndex.Count)
			stage = CookingTaskForce.CTFStage.kStageIndex.Count;

		// For stages 0 to 7 the map stays where it is; beyond that the panel springs at strength
		// 100 so the stage's x lands at the panel origin.
		if (stage > 7)
		{
			Debug.Log("Move to " + stage);

			Vector3 pos = Vector3.left * GetStagePosition(stage).x;
			SpringPanel.Begin(gameObject, pos, 100);
		}
	}

	public void OnScrollValueChange()
	{
		// With fewer than 15 stages the window cannot be clamped, and before Start fills the pool
		// there is nothing to move.
		if (CookingTaskForce.CTFStage.kStageIndex.Count < kStageButtonCount)
			return;

		if (stage_buttons[0] == null)
			return;

		if (stage_points[0, 0] == null)
			return;

		// The clip-region x is scaled so one kMapWidth spans 15 stages; x at 2 * kMapWidth gives
		// center 30.
		int new_center_stage = (int)(panel_.finalClipRegion.x * kStageButtonCount / Constants.kMapWidth);

		// Clamping to 7 .. Count - 8 keeps the window's stages, center - 7 through center + 7,
		// inside the stage table.
		if (new_center_stage < 7)
			new_center_stage = 7;
		else if (new_center_stage > (CookingTaskForce.CTFStage.kStageIndex.Count - 8))
			new_center_stage = (CookingTaskForce.CTFStage.kStageIndex.Count - 8);

		int diff_stage = Math.Abs(new_center_stage - center_stage_);

		// Jumps of more than 2 stages re-initialise all 15 buttons; smaller moves rotate the pool
		// and re-initialise only the slots that came into view.
		if (diff_stage > 2)
		{
			for (int i = 0; i < stage_buttons.Length; i++)
			{
				int stage = i + (new_center_stage - (kStageButtonCount / 2));

				stage_buttons[i].transform.localPosition = GetStagePosition(stage);
				stage_buttons[i].Init(stage);
			}
		}
		else if (new_center_stage > center_stage_)
		{
			// Example: center 10 to 12 (diff 2). Stages 5..17 keep their buttons, which move from
			// slots 2..14 to 0..12, and the buttons from slots 0 and 1 wrap to slots 13 and 14 as
			// stages 18 and 19.
			int copy_stage = kStageButtonCount - diff_stage;
			StageButton[] temp = new StageButton[diff_stage];

			for (int i = 0; i < diff_stage; i++)
			{
				temp[i] = stage_buttons[i];
			}

			for (int i = 0; i < copy_stage; i++)
			{
				stage_buttons[i] = stage_buttons[i + diff_stage];
			}

			for (int i = copy_stage; i < kStageButtonCount; i++)
			{
				stage_buttons[i] = temp[i - copy_stage];

				int stage = i + (new_center_stage - (kStageButtonCount / 2));

				stage_buttons[i].transform.localPosition = GetStagePosition(stage);
				stage_buttons[i].Init(stage);
			}
		}
		else if (new_center_stage < center_stage_)
		{
			// Mirror case: the last diff buttons wrap to the front and the rest shift right. The
			// loop runs downward so no slot is overwritten before it is copied.
			int copy_stage = kStageButtonCount - diff_stage;
			StageButton[] temp = new StageButton[diff_stage];

			for (int i = 0; i < diff_stage; i++)
			{
				temp[i] = stage_buttons[copy_stage + i];
			}

			for (int i = copy_stage - 1; i >= 0; i--)
			{
				stage_buttons[i + diff_stage] = stage_buttons[i];
			}

			for (int i = 0; i < diff_stage; i++)
			{
				stage_buttons[i] = temp[i];

				int stage = i + (new_center_stage - (kStageButtonCount / 2));

				stage_buttons[i].transform.localPosition = GetStagePosition(stage);
				stage_buttons[i].Init(stage);
			}
		}

		// Backgrounds and dots change only when the center moved.
		if (diff_stage != 0)
		{
			// stage lock
			int stage_lock = Singleton<UserManager>.Instance.stage_lock / kStageButtonCount;

			// Three background sprites cover the page before the center's page through the page
			// after it, starting no lower than page 0. Pages at or past the lock page turn gray
			// and show their Locked child.
			int scrollmap_index = new_center_stage / kStageButtonCount - 1;
			if (scrollmap_index < 0) scrollmap_index = 0;

			for (int i = 0; i < ScrollMaps.Length; i++)
			{
				int index = scrollmap_index + i;

				ScrollMaps[i].transform.localPosition = Vector3.right * index * Constants.kMapWidth;

				if (index >= stage_lock)
				{
					ScrollMaps[i].GetComponent<UISprite>().spriteName = "map_gray";
					ScrollMaps[i].transform.FindChild("Locked").gameObject.SetActive(true);
				}
				else
				{
					ScrollMaps[i].GetComponent<UISprite>().spriteName = "map";
					ScrollMaps[i].transform.FindChild("Locked").gameObject.SetActive(false);
				}
			}

			for (int i = 0; i < kStageButtonCount; i++)
			{
				int stage = i + (new_center_stage - (kStageButtonCount / 2));

				// Stage 0 has no previous stage, so its dots are hidden.
				if (stage == 0)
				{
					stage_points[i, 0].gameObject.SetActive(false);
					stage_points[i, 1].gameObject.SetActive(false);
				}
				else
				{
					stage_points[i, 0].gameObject.SetActive(true);
					stage_points[i, 1].gameObject.SetActive(true);

					if (Singleton<UserManager>.Instance.stage_scores[stage] > 0)
					{
						stage_points[i, 0].spriteName = "stage_point_clear";
						stage_points[i, 1].spriteName = "stage_point_clear";
					}
					else
					{
						stage_points[i, 0].spriteName = "stage_point_lock";
						stage_points[i, 1].spriteName = "stage_point_lock";
					}

					// The dots sit one third and two thirds of the way from the previous stage to
					// this one. They show the cleared sprite once this stage has a score above 0.
					Vector3 diff = GetStagePosition(stage) - GetStagePosition(stage - 1);

					stage_points[i, 0].transform.localPosition = GetStagePosition(stage - 1) + (diff * 0.333f);
					stage_points[i, 1].transform.localPosition = GetStagePosition(stage - 1) + (diff * 0.666f);
				}
			}
		}

		// Stored after the layout so the next call measures its difference from what is on screen
		// now.
		center_stage_ = new_center_stage;
	}

	Vector3 GetStagePosition(int stage)
	{
		// Example: stage 35 gives order 1 and index 5, so the position is (3800 + 799, -110).
		int order = stage / 30;

		int index = stage % 30;

		return new Vector3(order * 3800 + stage_positions[index].x, stage_positions[index].y, 0.0f);
	}

	IEnumerator SpawnFlighter()
	{
		// Random.Range with int arguments excludes the maximum, so the first wait is 1 or 2
		// seconds and later waits are 20 to 29.
		yield return new WaitForSeconds(UnityEngine.Random.Range(1, 3));

		bool up = true;

		while (true)
		{
			GameObject go = NGUITools.AddChild(gameObject, FlighterPrefab);
			// Flyers alternate between an upper and a lower lane; the loop never exits on its own.
			go.transform.localPosition = new Vector3(200, up ? 180 : -145, 0);

			up = !up;

			yield return new WaitForSeconds(UnityEngine.Random.Range(20, 30));
		}
	}
}
