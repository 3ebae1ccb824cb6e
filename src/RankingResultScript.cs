/*
 * A ranking-mode result screen that counts the score up on screen and then shows either a
 * new-record badge or the experience gain. It also reveals any treasure and finally enables its
 * buttons. The mode field drives Update, and GameManager.show_gacha is a hand-off flag. Update
 * consumes that flag once to unlock the buttons and, when logged in to Facebook, to check for a
 * rank change.
 */
using UnityEngine;

public class RankingResultScript : MonoBehaviour
{
	public GameObject m_PopUpResultRankingChange;
	/// <summary>
	/// 0 means waiting for CompleteMove, 1 means counting the score up and 2 means counting has
	/// finished. Update also handles 3 by refreshing the level display every frame.
	/// </summary>
	int mode;

	int scorePlus;
	int scorePlusInc;
	int scoreText;
	
	string changeFriendId;
	string leaderboardKey;

	void Start ()
	{
		// All child colliders are disabled, so no button reacts until show_gacha is raised.
		SetButton(false);
		Singleton<GameManager>.Instance.show_gacha = false;
		mode = 0;
		scorePlus = 0;
		scorePlusInc = 0;
		scoreText = 0;
		transform.FindChild("Score").GetComponent<UILabel>().text = CTF.ToCommaString(0);
		transform.FindChild("UserLevel").GetComponent<UserLevelScript>().Init (Singleton<GameManager>.Instance.old_level, Singleton<GameManager>.Instance.old_percentage);
		int score = (int)(Singleton<GameManager>.Instance.score);
		transform.FindChild("Score").GetComponent<UILabel>().text = CTF.ToCommaString(score);
		transform.FindChild("Gold").GetComponent<UILabel>().text = CTF.ToCommaString(Singleton<GameManager>.Instance.ranking_get_gold);

		// Only the first treasure in the list is shown, and its item icon stays hidden until the
		// score count-up ends.
		if (Singleton<GameManager>.Instance.treasures.Count > 0) {
			transform.FindChild("Treasure").gameObject.SetActive(true);
			transform.FindChild("Treasure").GetComponent<UISprite>().spriteName = string.Format("treasure{0}_ani_00"
			                                                                                    ,Singleton<GameManager>.Instance.treasureType);
			transform.FindChild("Treasure").GetComponent<UISpriteAnimation>().namePrefix = string.Format("treasure{0}_ani_", Singleton<GameManager>.Instance.treasureType);
			transform.FindChild("TreasureItem").GetComponent<UISprite>().spriteName = Singleton<GameManager>.Instance.treasures[0].GetSpriteIconName();
			transform.FindChild("TreasureItem/Quantity").GetComponent<UILabel>().text = "x" + Singleton<GameManager>.Instance.treasures[0].quantity.ToString();
		}
	}

	void Update ()
	{
		if( mode == 1 ) {
			if( scorePlus != 0 ) {
				// The count steps by scorePlusInc until the remainder is no larger than one step,
				// then adds the remainder so the label lands exactly on the score. For example, a
				// score of 250 counts up by 2 and finishes after 125 frames.
				if( Mathf.Abs(scorePlus) > Mathf.Abs(scorePlusInc) ) {
					scoreText += scorePlusInc;
					scorePlus -= scorePlusInc;
				}
				else {
					scoreText  += scorePlus;
					scorePlus = 0;
					mode = 2;
					Singleton<SoundManager>.Instance.StopSound(SoundData.ID.kSoundScoreCount);
					if (Singleton<GameManager>.Instance.isBestScore) {
						Make_NewRecord();
					} else {
						Inc_Exp ();
					}
					if (Singleton<GameManager>.Instance.treasures.Count > 0) {
						Singleton<SoundManager>.Instance.Play(SoundId.AWESOME);
						transform.FindChild("Treasure").gameObject.SetActive(false);
						transform.FindChild("TreasureItem").gameObject.SetActive(true);
					}
				}
				transform.FindChild("Score").GetComponent<UILabel>().text = CTF.ToCommaString(scoreText);
			}

		} else if( mode == 2 ) {
		} else if( mode == 3 ) {
			transform.FindChild("UserLevel").GetComponent<UserLevelScript>().Init (Singleton<GameManager>.Instance.old_level, Singleton<GameManager>.Instance.old_percentage, Singleton<UserManager>.Instance.level, Singleton<UserManager>.Instance.GetExpPercentage());
		}
		
		if (Singleton<GameManager>.Instance.show_gacha) {
			Singleton<GameManager>.Instance.show_gacha = false;
			SetButton(true);

			if (FB.IsLoggedIn) { // if the player already logged in
				OnLoadLeaderboardComplete();
			} 
		}
	}

	void OnLoadLeaderboardComplete() {
		// Lower rank numbers are better, so the popup appears only when the player moved up.
		if (Singleton<GameManager>.Instance.new_rank < Singleton<GameManager>.Instance.old_rank) {

			m_PopUpResultRankingChange.SetActive( true );
			int rank = Singleton<GameManager>.Instance.new_rank;
			m_PopUpResultRankingChange.GetComponent<PopUpRankingChange>().
				Init(Singleton<GameManager>.Instance.new_rank, Singleton<GameManager>.Instance.FBFriends[rank]);
		}
	}

	void OnLoadLeaderboardError( string status, string message ) {
	}

	public void CompleteMove()
	{
		SetScoreData();
		int score = (int)(Singleton<GameManager>.Instance.score);
		// A zero score skips the count-up entirely and raises show_gacha right away.
		if(  score == 0 )
		{
			transform.FindChild("Score").GetComponent<UILabel>().text = CTF.ToCommaString(scoreText);
			mode = 2;
			Singleton<GameManager>.Instance.show_gacha = true;
		}
		else
		{
			mode = 1;
			Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundScoreCount, true);
		}
	}

	void SetScoreData() {
		int score = (int)(Singleton<GameManager>.Instance.score);
		// scorePlus is added to rather than reset, while scoreText restarts at 0. The step is 1%
		// of the score. Below 100, integer division gives 0, so the whole score is added in one
		// step.
		scorePlus += score;
		scorePlusInc = score /100;
		if (scorePlusInc == 0) scorePlusInc = score;
		scoreText = 0;
	}

	void Make_NewRecord()
	{
		Singleton<UserManager>.Instance.SetScores((int)Singleton<GameManager>.Instance.score, ScoreIds.kRanking);
		transform.FindChild("NewRecord").gameObject.SetActive(true);
		Singleton<SoundManager>.Instance.Play(SoundId.AWESOME);
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kVoiceNice, false);
	}

	public void Inc_Exp()
	{
		transform.FindChild("UserLevel").GetComponent<UserLevelScript>().Init (Singleton<GameManager>.Instance.old_level, Singleton<GameManager>.Instance.old_percentage, Singleton<UserManager>.Instance.level, Singleton<UserManager>.Instance.GetExpPercentage());
	}

	void SetButton( bool bOn ){

		// GetComponentsInChildren skips inactive objects, so colliders under children that are
		// hidden at that moment are left unchanged.
		BoxCollider[] _colliders = this.GetComponentsInChildren<BoxCollider>();
		
		foreach( BoxCollider col in _colliders ){
			col.enabled = bOn;
		}
	}

	public void PressOK() {
		Singleton<SoundManager>.Instance.AllAudioStop();
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		// nextStage is set to the stage just played before going back to the menu. PressExit does
		// the same load without this step.
		Singleton<GameManager>.Instance.nextStage = (Singleton<GameManager>.Instance.game_stage);
		SpriteManager.loading.SetActive(true);
		CTF.LoadScene("MenuScene");
	}
	
	public void PressExit() {
		Singleton<SoundManager>.Instance.AllAudioStop();
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		SpriteManager.loading.SetActive(true);
		CTF.LoadScene("MenuScene");
	}
}
