/*
 * A tappable bird that flies right every frame. Each click costs one hp and speeds it up, and at
 * zero hp it drifts down and to the right. It is destroyed, and ranking-mode music starts, once it
 * falls or flies out of range.
 */
using CookingTaskForce;
using System;
using UnityEngine;

public class BirdScript : MonoBehaviour
{
	public int hp = 5;
	public float dest_x = 30000f;
	private SkeletonAnimation ani_;
	private float speed_ = 0.1f;
	private float destination = 1000f;

	private void Awake()
	{
		this.ani_ = base.transform.GetComponent<SkeletonAnimation>();
	}

	private void Start()
	{
		if (this.hp < 5)
		{
			this.hp = 5;
		}
		// The flight limit grows with the stage count; for example, 3 stages give 3*1900+950 =
		// 6650.
		this.destination = (float)(CTFStage.kStageIndex.Count * 1900 + 950);
		this.ani_.timeScale = UnityEngine.Random.Range(0.8f, 1f);
	}

	private void Update()
	{
		if (this.hp > 0)
		{
			base.transform.Translate(Vector3.right * this.speed_ * Time.deltaTime);
		}
		else
		{
			base.transform.Translate(new Vector3(1f, -1f, 0f) * this.speed_ * Time.deltaTime);
		}
		if (base.transform.localPosition.y < -150f || base.transform.localPosition.x > this.destination)
		{
			Singleton<SoundManager>.Instance.PlayMusic(SoundManager.MusicIds.kRankingMode);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnClick()
	{
		this.hp--;
		this.speed_ += 0.01f;
		this.ani_.timeScale += 0.1f;
		// Clicks still count after hp reaches zero, and the click that brings hp to -5 removes the
		// bird at once.
		if (this.hp <= -5)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else if (this.hp <= 0)
		{
			this.ani_.timeScale = 0.1f;
			this.speed_ = 0.1f;
		}
	}
}
