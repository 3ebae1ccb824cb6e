/*
 * Draws a level label and an experience bar from a percentage. One Init draws a fixed value; the
 * four-argument Init animates from one level and percentage to another, one percent every 0.02 s
 * with a looping fill sound, then after 0.7 s sets GameManager.show_gacha.
 */
using UnityEngine;
using System.Collections;

public class UserLevelScript : MonoBehaviour
{
	public UISprite SpriteBar;
	public UILabel LabelExp;
	public UILabel LabelLevel;

	int		level_;
	int		exp_pct_;


	int		ani_level_;
	int		ani_exp_pct_;

	// Use this for initialization
	void Start ()
	{
	}

	public void Init( int level, int exp_pct )
	{
		level_ = ani_level_ = level;
		exp_pct_ = ani_exp_pct_ = exp_pct;
		SetBar ();
	}

	public void Init( int from_level, int from_exp_pct, int to_level, int to_exp_pct )
	{
		level_ = to_level;
		exp_pct_ = to_exp_pct;
		ani_level_ = from_level;
		ani_exp_pct_ = from_exp_pct;

		StartCoroutine(LevelUpAnimation_());
	}

	IEnumerator LevelUpAnimation_()
	{
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundLevelFillup, true);

		// Any level gain is shown as a single level-up: fill to 100, show LevelUp, switch to the
		// target level and fill from 0. E.g. 3/80 to 5/20 shows 80..100, then LV. 5 with 0..20.
		if (level_ > ani_level_) {
			for (int i = ani_exp_pct_; i <= 100; ++i) {
				ani_exp_pct_ = i;
				SetAniBar ();
				yield return new WaitForSeconds (0.02f);
			}

			Singleton<SoundManager>.Instance.Play(SoundId.GREAT);
			transform.FindChild("LevelUp").gameObject.SetActive(true);
			ani_level_ = level_;

			for (int i = 0; i <= exp_pct_; ++i) {
				ani_exp_pct_ = i;
				SetAniBar ();
				yield return new WaitForSeconds (0.02f);
			}
		} else {
			// If the target percentage is below the start, this loop does not run and the bar
			// stays put.
			for (int i = ani_exp_pct_; i <= exp_pct_; ++i) {
				ani_exp_pct_ = i;
				SetAniBar ();
				yield return new WaitForSeconds (0.02f);
			}
		}

		Singleton<SoundManager>.Instance.StopSound(SoundData.ID.kSoundLevelFillup);

		yield return new WaitForSeconds (0.7f);

		Singleton<GameManager>.Instance.show_gacha = true;
	}
	
	void SetAniBar()
	{
		SpriteBar.fillAmount = (float)ani_exp_pct_ / 100.0f;
		LabelExp.text = ani_exp_pct_.ToString () + "%";
		LabelLevel.text = "LV. " + ani_level_;   
	}
	void SetBar()
	{
		SpriteBar.fillAmount = (float)exp_pct_ / 100.0f;
		LabelExp.text = exp_pct_.ToString () + "%";
		LabelLevel.text = "LV. " + level_;  
	}
}
