/*
 * Wraps each Kakao login, profile, link, story, leaderboard and game-message request in a method
 * that appends ResetCallback to the caller's completion delegate and stores a closure over its own
 * arguments in the one shared retry field; most of these methods then forward the request to
 * KakaoNativeExtension or KakaoLeaderboardExtension. Retry re-sends whichever request was started
 * last, until a completion clears the field. Starting another request overwrites the field, and
 * the error delegate is passed on unwrapped, so a failure leaves the closure in place.
 * UglySeasonScoreSort separately reads cached scores from KakaoLeaderboards and returns them
 * ranked by current or last season score, highest first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class KakaoManager : Singleton<KakaoManager> {

	/// <summary>
	/// The protected constructor stops other classes from creating instances with new, so the
	/// object is reached as KakaoManager.Instance, as several retry closures below do.
	/// </summary>
	protected KakaoManager() {}

	/// <summary>
	/// Pairs a user id with the single season score chosen by UglySeasonScoreSort, holding a copy
	/// of that int rather than a link to the cached Score entry.
	/// </summary>
	public class LeaderboardScoreData 
	{
		public int score;
		public string userId;

		public LeaderboardScoreData(int _score, string _userId)
		{
			score = _score;
			userId = _userId;
		}
	}

	// Ranking Order By SeasonScore
	public List<LeaderboardScoreData> UglySeasonScoreSort(string leaderboardKey, bool isLastSeason)
	{
		// check data
		if (KakaoLeaderboards.Instance.leaderboards.ContainsKey(leaderboardKey) == false)
			return null;

		// 데이터 정리
		Dictionary<string, KakaoLeaderboards.Leaderboard.Score> scoreDic = KakaoLeaderboards.Instance.leaderboards[leaderboardKey].scores;
		// A missing key returns null above, while a leaderboard with no scores yields an empty
		// list; capacity equals the final count because exactly one entry is added per score.
		List<LeaderboardScoreData> rankArray = new List<LeaderboardScoreData>(scoreDic.Count);		// 미리 메모리 할당

		// Builds the result by insertion sort: each score goes before the first entry it strictly
		// beats, so the list stays in descending order after every step, at quadratic cost in the
		// number of users.
		foreach (KeyValuePair<string, KakaoLeaderboards.Leaderboard.Score> pair in scoreDic)
		{
			// Sorting
			bool inserted = false;
			int score = 0;
			// Only the chosen field is stored, so re-ranking by the other season needs another
			// call with the flag flipped.
			if( isLastSeason )
				score = pair.Value.last_season_score;
			else
				score = pair.Value.season_score;
			for(int i = 0; i < rankArray.Count; ++i)
			{
				LeaderboardScoreData entry = rankArray[i];
				// 큰 값 인 경우
				if (score > entry.score)
				{
					// Strict > puts a tie after the existing equal scores, so equal scores keep
					// dictionary enumeration order; for scores 5, 9, 5 the list goes [5], then
					// [9,5], then the second 5 beats nothing and is appended, giving [9,5,5].
					rankArray.Insert(i, new LeaderboardScoreData(score, pair.Key));
					inserted = true;
					// Without the break, the next index would hold the entry just beaten, so the
					// same score would be inserted again on every pass and the loop would never
					// end.
					break;
				}
			}
			// 끝까지 돌아도 갱신 안될 경우 뒤에서 추가
			if(inserted == false)
			{
				// Reached when the list is empty or the score beats no entry, that is, it is the
				// lowest so far or ties the lowest.
				rankArray.Add(new LeaderboardScoreData(score, pair.Key));
			}
		}
		// Index 0 holds the highest score; no rank numbers are stored, so callers take rank from
		// position.
		return rankArray;
	}

	/// ///////////////////////////////////////////////////
	// Retry or Abort

	private System.Action retry = null;
	
	/// <summary>
	/// Re-runs the last wrapped request with the same arguments and delegates; retry is null before
	/// any request and after a completion has run ResetCallback, in which case only a log line is
	/// written.
	/// </summary>
	public void Retry()
	{
		if(retry != null){
			retry();
		}else{
			Debug.Log("KakaoManager -> retry callback is null");
		}
	}

	public void ResetCallback()
	{
		// Runs through each request's completion delegate after the caller's own handlers, since
		// it is appended last, so a finished request can no longer be retried.
		retry = null;
	}

	/// ///////////////////////////////////////////////////
	// 사용자 인증
	public void Login(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		// Delegates are immutable, so += builds a new combined delegate in the local parameter and
		// leaves the caller's delegate untouched; this combined one is what the closure captures
		// and what is passed on.
		complete += ResetCallback;

		// The closure re-enters Login with the already-combined complete, so each retry appends
		// one more ResetCallback, which then runs once per attempt and just nulls the field again.
		retry = () => { Login(complete, error); };

		// retry is set before the call, so if completion fires synchronously ResetCallback clears
		// this request's closure rather than leaving it behind.
		KakaoNativeExtension.Instance.Login(complete, error);
	}


	public void LocalUser(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { LocalUser(complete, error); };

		KakaoNativeExtension.Instance.LocalUser(complete, error);
	}
	
	public void Friends(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { Friends(complete, error); };

		KakaoNativeExtension.Instance.Friends(complete, error);
	}


	/// ///////////////////////////////////////////////////
	// Link

	public void SendLinkMessage (string templateId, string receiverId, string imagePath, string executeUrl, Dictionary<string,string> metaInfo, KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		// metaInfo is captured by reference, so changes the caller makes to that dictionary before
		// Retry are sent with the retried message.
		retry = () => { SendLinkMessage (templateId, receiverId, imagePath, executeUrl, metaInfo, complete, error); };

		KakaoNativeExtension.Instance.SendLinkMessage (templateId, receiverId, imagePath, executeUrl, metaInfo, complete, error);
		
	}

	/// ///////////////////////////////////////////////////
	// Post
	/// <summary>
	/// Posts to KakaoStory.
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="imagePath">Photo directory.</param>
	/// <param name="complete">Complete.</param>
	/// <param name="error">Error.</param>
	public void PostToKakaoStory (string message, string imagePath, string executeUrl, KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { PostToKakaoStory (message, imagePath, executeUrl, complete, error); };

		KakaoNativeExtension.Instance.PostToKakaoStory (message, imagePath, executeUrl, complete, error);
	}
	
	/// ///////////////////////////////////////////////////
	// 사용자 연결 종료
	public void Logout(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { Logout(complete, error); };

		KakaoNativeExtension.Instance.Logout (complete, error);
		
	}
	
	public void Unregister(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { Unregister(complete, error); };

		KakaoNativeExtension.Instance.Unregister(complete, error);
	}
	

	/// ///////////////////////////////////////////////////
	// 게임
	public void loadGameUserInfo(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { loadGameUserInfo(complete, error); };
		
		// From here on, requests go to KakaoLeaderboardExtension, but the retry and reset handling
		// is the same as for the native calls above.
		KakaoLeaderboardExtension.Instance.loadGameUserInfo(complete, error);
	}

	public void loadGameInfo(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		// This closure looks up KakaoManager.Instance at retry time instead of capturing this.
		retry = () => { KakaoManager.Instance.loadGameInfo(complete, error); };
		
		KakaoLeaderboardExtension.Instance.loadGameInfo(complete, error);
	}
	
	public void updateUser(int additionalHeart, byte[] publicData, byte[] privateData,
	                       KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		// The byte arrays are captured by reference, so a retry sends whatever they hold at that
		// moment, not a snapshot taken now.
		retry = () => { updateUser(additionalHeart, publicData, privateData, complete, error); };
		
		KakaoLeaderboardExtension.Instance.updateUser(additionalHeart, publicData, privateData, complete, error);
	}

	public void useHeart(int useHeart, KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { KakaoManager.Instance.useHeart(useHeart, complete, error); };
		
		KakaoLeaderboardExtension.Instance.useHeart(useHeart, complete, error);
	}
	
	public void updateResult(string leaderboardKey, int score, int exp, byte[] publicData, byte[] privateData,
	                         KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { KakaoManager.Instance.updateResult(leaderboardKey, score, exp, publicData, privateData, complete, error); };
		
		KakaoLeaderboardExtension.Instance.updateResult(leaderboardKey, score, exp, publicData, privateData, complete, error);
	}

	/// <summary>
	/// The scores dictionary, keyed by leaderboard, is likewise captured by reference for any
	/// retry.
	/// </summary>
	public void updateMultipleResults(Dictionary<string, int> scores, int exp, byte[] publicData, byte[] privateData,
	                                  KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { KakaoManager.Instance.updateMultipleResults(scores, exp, publicData, privateData, complete, error); };
		
		KakaoLeaderboardExtension.Instance.updateMultipleResults(scores, exp, publicData, privateData, complete, error);
	}


	public void loadLeaderboard(string leaderboardKey, KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { KakaoManager.Instance.loadLeaderboard(leaderboardKey, complete, error); };
		
		KakaoLeaderboardExtension.Instance.loadLeaderboard(leaderboardKey, complete, error);
	}

	/// ///////////////////////////////////////////////////
	// 게임 메세지

	public void blockMessage(bool block, KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { blockMessage(block, complete, error); };
		
		// block is a value type captured in the closure, so a retry always resends this same
		// setting.
		KakaoLeaderboardExtension.Instance.blockMessage(block, complete, error);
	}
	
	public void sendGameMessage(string receiverId, string talkMessage, string gameMessage, int heart, string executeUrl, byte[] data,
	                            KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { sendGameMessage(receiverId, talkMessage, gameMessage, heart, executeUrl, data, complete, error); };
	}

	public void sendInviteGameMessage(string receiverId, string talkMessage, string executeUrl,
	                                  KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { sendInviteGameMessage(receiverId, talkMessage, executeUrl, complete, error); };
	}

	public void acceptGameMessage(string id,
	                              KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { acceptGameMessage(id, complete, error); };
		
		// Capturing id makes a retry accept the same message again rather than any newer one.
		KakaoLeaderboardExtension.Instance.acceptGameMessage(id, complete, error);
	}

	public void loadGameFriends(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { loadGameFriends(complete, error); };
		
		KakaoLeaderboardExtension.Instance.loadGameFriends(complete, error);
	}

	public void loadGameMessages(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { loadGameMessages(complete, error); };
		
		KakaoLeaderboardExtension.Instance.loadGameMessages(complete, error);
	}

	public void acceptAllGameMessages(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { acceptAllGameMessages(complete, error); };
		
		KakaoLeaderboardExtension.Instance.acceptAllGameMessages(complete, error);
	}

	public void deleteUser(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		complete += ResetCallback;
		
		retry = () => { deleteUser(complete, error); };
		
		// Because retry stays set after a failure, a later Retry repeats this deletion with the
		// same delegates.
		KakaoLeaderboardExtension.Instance.deleteUser(complete, error);
	}
}
