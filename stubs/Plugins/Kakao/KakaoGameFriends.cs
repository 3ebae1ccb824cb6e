// Stand-in for the Kakao Game SDK sample data class KakaoGameFriends as this project extended it (a leaderboard friend
// carries the game's CharInfo), written from the game's calls. A plain stand-in: it only holds the two friend lists.
// KakaoNativeExtension.Friends fills kakaotalkFriends and KakaoLeaderboardExtension.loadGameFriends fills
// leaderboardFriends, both from the friends.json data file beside the assembly; the local user is one of the leaderboard
// friends (the game skips its own id in every list and sends appfriends = leaderboardFriends.Count - 1 at sign-in).
// Nothing is fetched from Kakao.
using System.Collections.Generic;

public class KakaoGameFriends
{
	internal static KakaoGameFriends instance;

	public static KakaoGameFriends Instance
	{
		get
		{
			if (instance == null)
				instance = new KakaoGameFriends();
			return instance;
		}
	}

	// Keyed by userid.
	public Dictionary<string, LeaderboardFriend> leaderboardFriends = new Dictionary<string, LeaderboardFriend>();
	public Dictionary<string, KakaotalkFriend> kakaotalkFriends = new Dictionary<string, KakaotalkFriend>();

	// null when the id is not a leaderboard friend (GiftSlot and UnlockStageSocialPopup test for it).
	public LeaderboardFriend getLeaderboardFriend(string userid)
	{
		LeaderboardFriend friend;
		if (userid != null && leaderboardFriends.TryGetValue(userid, out friend))
			return friend;
		return null;
	}

	// What both kinds of friend have in common.
	public class Friend
	{
		public string userid;
		public string nickname;
		public bool messageBlocked;
		public string profileImageUrl = string.Empty;
	}

	// A talk friend who can be invited.
	public class KakaotalkFriend : Friend
	{
		public bool supportedDevice = true;
	}

	// A friend who plays the game: exp is read as the stage reached, char_info is the equipped character, rank is the
	// place on the "DEFAULT" leaderboard this season (1 = top, 0 = no score yet).
	public class LeaderboardFriend : Friend
	{
		public CharInfo char_info;
		public int exp;
		public int rank;
	}
}
