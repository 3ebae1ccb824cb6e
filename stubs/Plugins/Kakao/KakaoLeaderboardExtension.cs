// Stand-in for the Kakao SDK's KakaoLeaderboardExtension (game friends, leaderboards, hearts, game messages), written from
// the game's calls. A plain stand-in: every call answers on a later frame through its complete delegate (or its error
// delegate, see KakaoStandIn.FailNext). Scores are kept in memory: updateResult/updateMultipleResults keep the local
// user's best score of the season per leaderboard key, loadLeaderboard copies a board into KakaoLeaderboards,
// loadGameFriends fills KakaoGameFriends.leaderboardFriends from friends.json plus the local user (whose exp and
// character come from the public data the game sends). useHeart only answers, updateUser keeps the public data,
// blockMessage sets KakaoGameUserInfo.message_blocked, there are never any incoming game messages to load or accept, and
// deleteUser forgets the local user's scores and data. Nothing reaches Kakao.
using System.Collections.Generic;

public class KakaoLeaderboardExtension
{
	internal static KakaoLeaderboardExtension instance;

	public static KakaoLeaderboardExtension Instance
	{
		get
		{
			if (instance == null)
				instance = new KakaoLeaderboardExtension();
			return instance;
		}
	}

	public void loadGameInfo(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("loadGameInfo", () => {
			KakaoGameInfo.Instance.next_score_reset_time = KakaoGameInfo.NextWeeklyReset(System.DateTime.Now);
		}, complete, error);
	}

	public void loadGameUserInfo(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("loadGameUserInfo", () => {
			KakaoGameUserInfo.Instance.message_blocked = KakaoStandIn.messageBlocked;
		}, complete, error);
	}

	public void updateUser(int additionalHeart, byte[] publicData, byte[] privateData,
	                       KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("updateUser", () => { KakaoStandIn.KeepUserData(0, publicData, privateData); }, complete, error);
	}

	public void useHeart(int useHeart, KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("useHeart", () => { }, complete, error);
	}

	public void updateResult(string leaderboardKey, int score, int exp, byte[] publicData, byte[] privateData,
	                         KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("updateResult", () => {
			KakaoStandIn.KeepBestScore(leaderboardKey, score);
			KakaoStandIn.KeepUserData(exp, publicData, privateData);
		}, complete, error);
	}

	public void updateMultipleResults(Dictionary<string, int> scores, int exp, byte[] publicData, byte[] privateData,
	                                  KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		// Copied now, as the SDK would send them now.
		Dictionary<string, int> sent = scores == null ? new Dictionary<string, int>() : new Dictionary<string, int>(scores);
		KakaoStandIn.Answer("updateMultipleResults", () => {
			foreach (KeyValuePair<string, int> kv in sent)
				KakaoStandIn.KeepBestScore(kv.Key, kv.Value);
			KakaoStandIn.KeepUserData(exp, publicData, privateData);
		}, complete, error);
	}

	public void loadLeaderboard(string leaderboardKey, KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("loadLeaderboard", () => { KakaoStandIn.PublishLeaderboard(leaderboardKey); }, complete, error);
	}

	public void loadGameFriends(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("loadGameFriends", KakaoStandIn.PublishLeaderboardFriends, complete, error);
	}

	public void blockMessage(bool block, KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("blockMessage", () => {
			KakaoStandIn.messageBlocked = block;
			KakaoGameUserInfo.Instance.message_blocked = block;
		}, complete, error);
	}

	public void loadGameMessages(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("loadGameMessages", () => { }, complete, error);
	}

	public void acceptGameMessage(string id, KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("acceptGameMessage", () => { }, complete, error);
	}

	public void acceptAllGameMessages(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("acceptAllGameMessages", () => { }, complete, error);
	}

	public void deleteUser(KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		KakaoStandIn.Answer("deleteUser", KakaoStandIn.ForgetLocalUser, complete, error);
	}
}
