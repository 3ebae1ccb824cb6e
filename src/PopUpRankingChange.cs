/*
 * A popup that announces the player has overtaken a friend on the leaderboard and lets them post
 * the result to a Facebook feed. Init fills the rank labels and both panels from GameManager data.
 * Start then animates the panels so they trade places. PressOK or BoastOk closes the popup, and
 * BoastOk also posts a feed story whose callback ignores the result.
 */
using UnityEngine;
using Facebook;

public class PopUpRankingChange : MonoBehaviour {
	public SendBoastPopup boastPopup;
	FBLeaderboardScoreData appFriend;

	/// <summary>
	/// The "Lowgrade" label shows rank + 1, and the LowPanel is filled from FBFriends[rank - 1],
	/// while the HighPanel shows app_friend. Stage types other than kRanking and kTimeLimit get
	/// only the two rank labels.
	/// </summary>
	public void Init(int rank, FBLeaderboardScoreData app_friend) { 
		appFriend = app_friend;
		transform.FindChild("Highgrade").GetComponent<UILabel>().text
			= rank.ToString();
		transform.FindChild("Lowgrade").GetComponent<UILabel>().text
			= (rank + 1).ToString();
		FBLeaderboardScoreData friend_data = Singleton<GameManager>.Instance.FBFriends[rank - 1];
		if (Singleton<GameManager>.Instance.stageType == CookingTaskForce.StageType.kRanking) {	
			GameObject myPanel = transform.FindChild("LowPanel").gameObject;
			myPanel.transform.FindChild("ProfileImage").GetComponent<ProfileImageScript>().Init(Singleton<ProfileImageCache>.Instance.GetTexture(friend_data.userId));
			myPanel.transform.FindChild("CharacterIcon").GetComponent<UISprite>().spriteName
				= friend_data.url;
			myPanel.transform.FindChild("Nickname").GetComponent<UILabel>().text
				= friend_data.nickName;
			// The score's last four digits are dropped and the result is divided by 10. For
			// example, 123456 becomes 120000 and then 12000, which ToCommaString formats for
			// display.
			string score = CTF.ToCommaString((friend_data.score - friend_data.score % 10000) / 10);
			myPanel.transform.FindChild("Score").GetComponent<UILabel>().text
				= score;
		
			GameObject friendPanel = transform.FindChild("HighPanel").gameObject;
			friendPanel.transform.FindChild("ProfileImage").GetComponent<ProfileImageScript>().Init(Singleton<ProfileImageCache>.Instance.GetTexture(app_friend.userId));
			friendPanel.transform.FindChild("CharacterIcon").GetComponent<UISprite>().spriteName
				= app_friend.url;
			friendPanel.transform.FindChild("Nickname").GetComponent<UILabel>().text
				= app_friend.nickName;
			score = CTF.ToCommaString((app_friend.score - app_friend.score % 10000) / 10);
			friendPanel.transform.FindChild("Score").GetComponent<UILabel>().text
				= score;
		} else if (Singleton<GameManager>.Instance.stageType == CookingTaskForce.StageType.kTimeLimit) {
			GameObject myPanel = transform.FindChild("LowPanel").gameObject;
			myPanel.transform.FindChild("ProfileImage").GetComponent<ProfileImageScript>().Init(Singleton<ProfileImageCache>.Instance.GetTexture(friend_data.userId));
			myPanel.transform.FindChild("CharacterIcon").GetComponent<UISprite>().spriteName
				= friend_data.url;
			myPanel.transform.FindChild("Nickname").GetComponent<UILabel>().text
				= friend_data.nickName;
			string score = CTF.ToCommaString((friend_data.score - friend_data.score % 10000) / 10);
			myPanel.transform.FindChild("Score").GetComponent<UILabel>().text
				= score;
			
			GameObject friendPanel = transform.FindChild("HighPanel").gameObject;
			friendPanel.transform.FindChild("ProfileImage").GetComponent<ProfileImageScript>().Init(Singleton<ProfileImageCache>.Instance.GetTexture(app_friend.userId));
			friendPanel.transform.FindChild("CharacterIcon").GetComponent<UISprite>().spriteName
				= app_friend.url;
			friendPanel.transform.FindChild("Nickname").GetComponent<UILabel>().text
				= app_friend.nickName;
			score = CTF.ToCommaString((app_friend.score - app_friend.score % 10000) / 10);
			friendPanel.transform.FindChild("Score").GetComponent<UILabel>().text
				= score;
		}
	}

	void Awake () {
	
	}

	void Start () {
		SetData ();
	}

	void SetData () {
		// Both positions are read before either tween starts, so each panel moves to where the
		// other began.
		Vector3 highPos = transform.FindChild ("HighPanel").transform.position;
		Vector3 lowPos = transform.FindChild ("LowPanel").transform.position;
		// After a 0.7 s delay, each panel bounces over 0.7 s into the other's position, which
		// visually swaps the two players' ranks.
		iTween.MoveTo (transform.FindChild ("HighPanel").transform.gameObject, iTween.Hash (
			"x", lowPos.x, "y", lowPos.y, "z", lowPos.z, "time", 0.7f, "easetype", iTween.EaseType.easeOutBounce, "delay", 0.7f));
		iTween.MoveTo (transform.FindChild ("LowPanel").transform.gameObject, iTween.Hash (
			"x", highPos.x, "y", highPos.y, "z", highPos.z, "time", 0.7f, "easetype", iTween.EaseType.easeOutBounce, "delay", 0.7f));
	}

	public void CompleteMove () {
		Singleton<SoundManager>.Instance.Play(SoundId.AWESOME);
		Singleton<SoundManager>.Instance.Play(SoundId.GREAT);
	}
	
	public void PressOK()
	{
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		this.gameObject.SetActive( false );
	}

	public void BoastOk()
	{
		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundButton, false);
		// The popup is hidden before the feed dialog is requested.
		this.gameObject.SetActive( false );

		// The score is rounded down to a multiple of 1000 before it goes into the feed caption.
		// For example, 45678 becomes 45000.
		int rounded_score = ((Singleton<GameManager>.Instance.score - (Singleton<GameManager>.Instance.score % 1000)));
		FacebookDelegate callback = this.FeedCallback;

		FB.Feed(Singleton<UserManager>.Instance.userId, "https://itunes.apple.com/kr/app/idYOUR_APP_STORE_ID?mt=8",
		        "Chef Curry : " + rounded_score.ToString(),
		        "Chef Curry  " + Singleton<GameManager>.Instance.new_rank.ToString(),
		        "Chef Curry", string.Empty, 
		        string.Empty, string.Empty, string.Empty, string.Empty, null, callback);
		
	}



	/// <summary>
	/// Feed results are ignored: success, cancel and error all end here with no effect.
	/// </summary>
	void FeedCallback(FBResult result)
	{
	}
}
