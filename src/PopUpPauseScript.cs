/*
 * A pause popup that shows and toggles the user's music and sound options, resumes play or leaves
 * the stage, and in debug builds offers shortcuts that force a stage result. Start caches the
 * parent SpriteManager and the two toggle sprites. Each handler reads or writes the shared
 * UserManager and GameManager singletons, so the options and scores it sets outlast the popup.
 */
using UnityEngine;

public class PopUpPauseScript : MonoBehaviour
{
	private SpriteManager spriteManager_;
	private UISprite m_sMusic;
	private UISprite m_sSound;

	void Start()
	{
		spriteManager_ = NGUITools.FindInParents <SpriteManager> (gameObject);

		// SetObject must run before SetOption, because SetOption uses the two sprites that
		// SetObject caches.
		SetObject();
		
		SetOption();

		// The four stage-result shortcut buttons stay hidden unless this is a development build.
		if(Debug.isDebugBuild){
			transform.FindChild("StageClear1").gameObject.SetActive(true);
			transform.FindChild("StageClear2").gameObject.SetActive(true);
			transform.FindChild("StageClear3").gameObject.SetActive(true);
			transform.FindChild("StageFailed").gameObject.SetActive(true);
		}
	}

	void SetObject()
	{
		m_sMusic = transform.FindChild("ToggleMusic").GetComponent<UISprite>();
		m_sSound = transform.FindChild("ToggleSound").GetComponent<UISprite>();
	}

	void SetOption()
	{
		m_sMusic.spriteName = (Singleton<UserManager>.Instance.optionMusic ? "music_on" : "music_off");
		m_sSound.spriteName = (Singleton<UserManager>.Instance.optionSound ? "sound_on" : "sound_off"); 
	}

	void Update () {
		// Releasing Escape, which Unity also reports for the Android back button, acts like
		// Continue.
		if( Input.GetKeyUp(KeyCode.Escape) ) { this.PressContinue(); }
	}

	public void PressBtnMusic()
	{
		// The stored flag is flipped first, so the play or stop call and the sprite refresh both
		// see the new value.
		Singleton<UserManager>.Instance.optionMusic = !Singleton<UserManager>.Instance.optionMusic;
		if( Singleton<UserManager>.Instance.optionMusic ) Singleton<SoundManager>.Instance.PlayMusic();
		else Singleton<SoundManager>.Instance.StopMusic();
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		SetOption();
	}
	
	public void PressBtnSound()
	{
		Singleton<UserManager>.Instance.optionSound = !Singleton<UserManager>.Instance.optionSound;
		// Turning sound on plays a click as confirmation. Turning it off stops all audio, so no
		// click plays in that case.
		if( Singleton<UserManager>.Instance.optionSound ) Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		else Singleton<SoundManager>.Instance.AllAudioStop();
		SetOption();
	}

	public void PressContinue() {
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		spriteManager_.Resume();
		this.gameObject.SetActive(false);
	}

	public void PressExit() {
		Singleton<SoundManager>.Instance.AllAudioStop();
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		CookingTaskForce.StageType type = Singleton<GameManager>.Instance.stageType;
		// In ranking or time-limit stages with a positive score, exiting opens the ranking result
		// instead of the menu, so the score still counts. A zero score in those modes goes to the
		// menu.
		if ((type == CookingTaskForce.StageType.kRanking || type == CookingTaskForce.StageType.kTimeLimit)
		    && Singleton<GameManager>.Instance.score > 0) {
			spriteManager_.enabled = true;
			spriteManager_.StartRankingResult();
			this.gameObject.SetActive(false);
		} else {
			SpriteManager.loading.SetActive(true);
			CTF.LoadScene("MenuScene");
		}
	}

	public void StageClear1() {
		StageClear(1);
	}

	public void StageClear2() {
		StageClear(2);
	}

	public void StageClear3() {
		StageClear(3);
	}

	public void StageFailed() {
		spriteManager_.TestGameOver();
		spriteManager_.Resume();
		this.gameObject.SetActive(false);
	}

	void StageClear(int star) {
		spriteManager_.enabled = true;
		CookingTaskForce.StageType type = Singleton<GameManager>.Instance.stageType;
		// Normal stages set the score to a star threshold from the stage table, and any star value
		// other than 2 or 3 gives the one-star score. Other stage types just add 100 to the
		// current score.
		if (type == CookingTaskForce.StageType.kNormal) {
			CookingTaskForce.CTFStage.StageIndex stage_index
				= CookingTaskForce.CTFStage.kStageIndex[Singleton<GameManager>.Instance.game_stage];
			if (star == 3) {
				Singleton<GameManager>.Instance.score = stage_index.star3;
			} else if (star == 2) {
				Singleton<GameManager>.Instance.score = stage_index.star2;
			} else {
				Singleton<GameManager>.Instance.score = stage_index.star1; 					
			} 
			spriteManager_.StartMissionSuccess();
		} else {
			Singleton<GameManager>.Instance.score += 100;
			spriteManager_.StartRankingResult();
		}
		this.gameObject.SetActive(false);
	}
}
