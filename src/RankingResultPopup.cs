/*
 * Shows the season ranking when opened and claims the ranking reward when closed. Open starts the
 * panel 720 units above its resting position and chains three steps: the leaderboard load, the
 * game-user-info load and the BuildAppFriends_ coroutine. When the Kakao SDK is off, it runs
 * straight through that chain. The coroutine fills the list, records the player's rank and score,
 * and only then calls base.Open. Closing posts that rank and score to the server; on success the
 * user data is parsed again, the popup hides, and any returned item is shown in the gamble result
 * popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class RankingResultPopup : BasePopup
{
	UILabel reward1;
    UILabel reward2;
    UILabel reward3;
	
	GameObject resetTimer;
	GameObject result_popup;

	/// <summary>
	/// Set by BuildAppFriends_ and posted unchanged on close. Both stay 0 when the sorted list is
	/// null or the user is not in it.
	/// </summary>
	int myRank;
    int myScore;

    /// <summary>
    /// Kept from Open because base.Open runs later, after the asynchronous leaderboard steps
    /// finish.
    /// </summary>
    bool openAni;

	void Awake()
	{
		base.Awake();

		reward1 = panel_.transform.FindChild("Reward/1").GetComponent<UILabel>();
        reward2 = panel_.transform.FindChild("Reward/2").GetComponent<UILabel>();
        reward3 = panel_.transform.FindChild("Reward/3").GetComponent<UILabel>();
		resetTimer = panel_.transform.FindChild("ResetTimer").gameObject;
	}

	protected override void Init()
	{
		base.Init();
        reward1.text = "1등 " + Singleton<GameConfigManager>.Instance.rankingRewards[0].ToLabelString();
        reward2.text = "2등 " + Singleton<GameConfigManager>.Instance.rankingRewards[1].ToLabelString();
        reward3.text = "3등 " + Singleton<GameConfigManager>.Instance.rankingRewards[2].ToLabelString();
		// Cached so that RankingRewardRequest_ can initialise the result popup right after popping
		// it up.
		result_popup = menuScene_.GetPopupGameObject(MenuScene.PopupIndex.kPopupGambleResult);
		GameManager.SetLabel(resetTimer, string.Empty);
	}

	public override void Open(bool ani)
	{
        openAni = ani;

        panel_.transform.localPosition = pos_ + new Vector3(0, 720, 0);//첨에 아래에 놔뒀다가 아래->위로 올라오는 팝업창 애니메이션.
        if (Singleton<GameManager>.Instance.useKakaoSDK)
        {
            Singleton<KakaoManager>.Instance.loadLeaderboard(Constants.kDefaultLeaderBoardKey,
                                                  new KakaoResponseHandler.CompleteDelegate(OnLoadLeaderboardComplete),
                                                  new KakaoResponseHandler.ErrorDelegate(OnKakaoError));
        }
        else
        {
            OnLoadLeaderboardComplete();
        }
	}

	public override void ButtonClose()
	{
		if(!IsTouchable())
			return;

		Singleton<SoundManager>.Instance.PlaySound(SoundData.ID.kSoundCancel, false);

        // The button does not hide the popup itself; hiding happens only after the server answers
        // in RankingRewardRequest_.
        StartCoroutine(RankingRewardRequest_());
	}

	IEnumerator BuildAppFriends_()
	{
		MenuScene.loading.SetActive(true);
		myRank = 0;
		myScore = 0;
		// Rank is the list position plus one, so the third entry gets rank 3.
		List<KakaoManager.LeaderboardScoreData> rankingDatas = Singleton<KakaoManager>.Instance.UglySeasonScoreSort(Constants.kDefaultLeaderBoardKey, true);
		if(rankingDatas == null)
		{
			MenuScene.loading.SetActive(false);
			base.Open(openAni);
			// With no data the popup still opens, with an empty list and rank and score left at 0.
			yield break;
		}
		ArrayList datas = new ArrayList(rankingDatas.Count);
		for(int i =0; i<rankingDatas.Count; ++i)
		{
			RankingFriendSlot.RankingData data = new RankingFriendSlot.RankingData(i+1, rankingDatas[i].score, rankingDatas[i].userId, rankingDatas[i].userId, 1);
			datas.Add(data);
			if(rankingDatas[i].userId == Singleton<UserManager>.Instance.userId)
            {
				myRank = i + 1;
                myScore = rankingDatas[i].score;
            }
		}
		panel_.transform.FindChild("ScrollView").GetComponent<InfiniteListPopulator>().InitTableView(datas, 0);
		// Waits one frame after filling the list before hiding the loading indicator and opening
		// the popup.
		yield return null;
		MenuScene.loading.SetActive(false);
		base.Open(openAni);
	}

	IEnumerator RankingRewardRequest_()
	{
		MenuScene.loading.SetActive(true);

		WWWForm form = new WWWForm();
		form.AddField("rank", myRank.ToString());
        form.AddField("score", myScore.ToString());

        string url = Singleton<GameManager>.Instance.kServerUrl + string.Format("/users/{0}/ranking", Singleton<UserManager>.Instance.uid);
		WWW www = new WWW(url, form.data, Singleton<UserManager>.Instance.MakeHeaders());
		yield return www;
		MenuScene.loading.SetActive(false);
		if(string.IsNullOrEmpty(www.error))
        {
			JSONNode root = JSONNode.Parse(www.text);
			Singleton<UserManager>.Instance.ParsingUserData(root);
			// On success the popup hides whether or not the response carries a reward item.
			Hide(0.4f, gameObject, "OnClose");
			if(root["item"] != null)
			{
				menuScene_.Popup(MenuScene.PopupIndex.kPopupGambleResult, true);
				GiftItem item = new GiftItem(root["item"]);
				result_popup.transform.GetComponent<GambleResultPopup>().Init2(item, GambleResultPopup.ResultType.ResultRanking);
			}
		}
		else
        {
            // On a network error the popup closes at once through OnClose, with no hide animation
            // and no reward.
            menuScene_.MessageBox(StringData.ID.kStringErrorNetwork);
			OnClose();
		}
	}
	
	void OnLoadLeaderboardComplete()
	{
		if(Singleton<GameManager>.Instance.useKakaoSDK)
        {
			Singleton<KakaoManager>.Instance.loadGameUserInfo(new KakaoResponseHandler.CompleteDelegate(OnLoadGameUserInfoComplete),
												  new KakaoResponseHandler.ErrorDelegate(OnKakaoError));
        }
        else
        {
			OnLoadGameUserInfoComplete();
		}
	}

	void OnLoadGameUserInfoComplete()
	{
		StartCoroutine(BuildAppFriends_());
	}

	/// <summary>
	/// Both Kakao requests share this handler; the status and message are ignored and the user is
	/// offered a retry.
	/// </summary>
	void OnKakaoError(string status, string message)
	{
		menuScene_.RetryConfirmBox();
	}
}
