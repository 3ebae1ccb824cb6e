// Stand-in for the Kakao Game SDK sample data class KakaoLeaderboards, written from the game's calls. A plain stand-in: it
// holds the leaderboards that KakaoLeaderboardExtension.loadLeaderboard has handed back, keyed by leaderboard key; each
// board's scores are keyed by userid. The scores themselves live in memory in KakaoStandIn (friends' scores from
// friends.json, the local user's from updateResult/updateMultipleResults); nothing is fetched from Kakao.
using System.Collections.Generic;

public class KakaoLeaderboards
{
	internal static KakaoLeaderboards instance;

	public static KakaoLeaderboards Instance
	{
		get
		{
			if (instance == null)
				instance = new KakaoLeaderboards();
			return instance;
		}
	}

	public Dictionary<string, Leaderboard> leaderboards = new Dictionary<string, Leaderboard>();

	public class Leaderboard
	{
		public Dictionary<string, Score> scores = new Dictionary<string, Score>();

		// One user's scores on one board: the best of this season and the final score of the last season.
		public class Score
		{
			public int season_score;
			public int last_season_score;
		}
	}
}
