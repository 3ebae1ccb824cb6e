// The shared workings of the Kakao SDK stand-ins in this folder (no counterpart in the SDK). A plain stand-in for the
// Kakao service: it keeps everything in memory for this run. The local user's id, nickname and token come from the
// settings KAKAO_USER_ID, KAKAO_NICKNAME and KAKAO_ACCESS_TOKEN (defaults 90000001, "Player", "kakao-stand-in-token");
// the friends and their scores come from friends.json beside the assembly (KAKAO_FRIENDS_FILE gives another path), read
// once on first need. Every call answers on a later frame, as the SDK does, from a hidden runner object kept across
// scenes; no Kakao account, server or token is involved, and nothing is written to disk.
// Entries a test may call: Reset, FailNext, SetScore, and the read-only SentLinkMessages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;

public static class KakaoStandIn
{
	const string DataFileName = "friends.json";
	const string DefaultUserId = "90000001";
	const string DefaultNickname = "Player";
	const string DefaultAccessToken = "kakao-stand-in-token";
	// The ranking board; friends' LeaderboardFriend.rank is their place on it.
	const string RankBoardKey = "DEFAULT";

	public static string LocalUserId { get { return Setting("KAKAO_USER_ID", DefaultUserId); } }
	public static string LocalNickname { get { return Setting("KAKAO_NICKNAME", DefaultNickname); } }
	internal static string AccessToken { get { return Setting("KAKAO_ACCESS_TOKEN", DefaultAccessToken); } }
	static string DataFilePath { get { return Setting("KAKAO_FRIENDS_FILE", Path.Combine(AppContext.BaseDirectory, DataFileName)); } }

	static string Setting(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}

	// ---------------------------------------------------------------- what the service holds

	internal static bool messageBlocked;
	internal static readonly List<LinkMessage> sentLinkMessages = new List<LinkMessage>();

	static byte[] localPublicData;
	static int localExp;
	static Refusal pendingFailure;

	// From friends.json (null until read), and every board's scores: key -> userid -> score.
	static List<FriendRecord> gameFriends;
	static List<FriendRecord> talkFriends;
	static Dictionary<string, Dictionary<string, KakaoLeaderboards.Leaderboard.Score>> boards;

	public class LinkMessage
	{
		public readonly string templateId, receiverId;

		internal LinkMessage(string templateId, string receiverId)
		{
			this.templateId = templateId;
			this.receiverId = receiverId;
		}
	}

	class FriendRecord
	{
		public string userid, nickname, profileImageUrl = string.Empty;
		public bool messageBlocked, supportedDevice = true;
		public int exp, charId, level;
		public int[] skills = new int[5];
	}

	// A call the service turns down: its error delegate gets status and message.
	class Refusal : Exception
	{
		public readonly string status;
		public Refusal(string status, string message) : base(message) { this.status = status; }
	}

	// ---------------------------------------------------------------- entries for tests

	public static IList<LinkMessage> SentLinkMessages { get { return sentLinkMessages.AsReadOnly(); } }

	// The next Kakao call made (whichever it is) answers through its error delegate with this status and message.
	public static void FailNext(string status, string message)
	{
		pendingFailure = new Refusal(status, message);
	}

	// Puts a user's scores on a board directly (say, a last-season score for the ranking result).
	public static void SetScore(string leaderboardKey, string userid, int seasonScore, int lastSeasonScore)
	{
		KakaoLeaderboards.Leaderboard.Score score = ScoreOf(leaderboardKey, userid);
		score.season_score = seasonScore;
		score.last_season_score = lastSeasonScore;
	}

	// Forgets everything: no scores or messages kept, the SDK's data classes empty, and friends.json
	// read again on next need. Answers still waiting for their frame are dropped.
	public static void Reset()
	{
		messageBlocked = false;
		sentLinkMessages.Clear();
		localPublicData = null;
		localExp = 0;
		pendingFailure = null;
		gameFriends = null;
		talkFriends = null;
		boards = null;
		KakaoGameFriends.instance = null;
		KakaoLeaderboards.instance = null;
		KakaoGameInfo.instance = null;
		KakaoGameUserInfo.instance = null;
		KakaoLocalUser.instance = null;
		if (runner != null)
			UnityEngine.Object.Destroy(runner.gameObject);
		runner = null;
	}

	// ---------------------------------------------------------------- answering on a later frame

	static KakaoStandInRunner runner;

	static KakaoStandInRunner Runner
	{
		get
		{
			if (runner == null) {
				GameObject go = new GameObject("KakaoStandIn");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<KakaoStandInRunner>();
			}
			return runner;
		}
	}

	// Runs work on a later frame, then calls complete; a Refusal from work, or a FailNext set before this call, calls
	// error instead. Either delegate may be null.
	internal static void Answer(string call, Action work, KakaoResponseHandler.CompleteDelegate complete, KakaoResponseHandler.ErrorDelegate error)
	{
		Refusal failure = pendingFailure;
		pendingFailure = null;
		Runner.StartCoroutine(Later(() => {
			if (failure == null) {
				try {
					work();
				} catch (Refusal refusal) {
					failure = refusal;
				}
			}
			if (failure != null) {
				Debug.Log(string.Format("[Kakao] {0} failed: {1} {2}", call, failure.status, failure.Message));
				if (error != null)
					error(failure.status, failure.Message);
			} else if (complete != null) {
				complete();
			}
		}));
	}

	static IEnumerator Later(Action action)
	{
		yield return null;
		action();
	}

	// ---------------------------------------------------------------- the calls' work

	internal static void PublishTalkFriends()
	{
		LoadData();
		Dictionary<string, KakaoGameFriends.KakaotalkFriend> friends = KakaoGameFriends.Instance.kakaotalkFriends;
		friends.Clear();
		foreach (FriendRecord r in talkFriends) {
			KakaoGameFriends.KakaotalkFriend friend = new KakaoGameFriends.KakaotalkFriend();
			friend.userid = r.userid;
			friend.nickname = r.nickname;
			friend.messageBlocked = r.messageBlocked;
			friend.profileImageUrl = r.profileImageUrl;
			friend.supportedDevice = r.supportedDevice;
			friends[friend.userid] = friend;
		}
	}

	// The game friends from the file, then the local user.
	internal static void PublishLeaderboardFriends()
	{
		LoadData();
		Dictionary<string, KakaoGameFriends.LeaderboardFriend> friends = KakaoGameFriends.Instance.leaderboardFriends;
		friends.Clear();
		foreach (FriendRecord r in gameFriends) {
			KakaoGameFriends.LeaderboardFriend friend = new KakaoGameFriends.LeaderboardFriend();
			friend.userid = r.userid;
			friend.nickname = r.nickname;
			friend.messageBlocked = r.messageBlocked;
			friend.profileImageUrl = r.profileImageUrl;
			friend.exp = r.exp;
			friend.char_info = MakeCharInfo(r.charId, r.level, r.skills);
			friends[friend.userid] = friend;
		}
		friends[LocalUserId] = LocalFriend();

		// Place on the ranking board this season; 0 for no score.
		Dictionary<string, KakaoLeaderboards.Leaderboard.Score> scores;
		Boards.TryGetValue(RankBoardKey, out scores);
		foreach (KakaoGameFriends.LeaderboardFriend friend in friends.Values) {
			KakaoLeaderboards.Leaderboard.Score own;
			friend.rank = 0;
			if (scores == null || !scores.TryGetValue(friend.userid, out own))
				continue;
			friend.rank = 1;
			foreach (KeyValuePair<string, KakaoLeaderboards.Leaderboard.Score> other in scores) {
				if (other.Value.season_score > own.season_score)
					friend.rank++;
			}
		}
	}

	internal static void PublishLeaderboard(string leaderboardKey)
	{
		if (leaderboardKey == null)
			throw new Refusal("-500", "no leaderboard key");
		KakaoLeaderboards.Leaderboard board = new KakaoLeaderboards.Leaderboard();
		Dictionary<string, KakaoLeaderboards.Leaderboard.Score> scores;
		if (Boards.TryGetValue(leaderboardKey, out scores)) {
			foreach (KeyValuePair<string, KakaoLeaderboards.Leaderboard.Score> kv in scores)
				board.scores[kv.Key] = Copy(kv.Value);
		}
		KakaoLeaderboards.Instance.leaderboards[leaderboardKey] = board;
	}

	// The local user's best score of the season on that board.
	internal static void KeepBestScore(string leaderboardKey, int score)
	{
		if (leaderboardKey == null)
			throw new Refusal("-500", "no leaderboard key");
		KakaoLeaderboards.Leaderboard.Score own = ScoreOf(leaderboardKey, LocalUserId);
		if (score > own.season_score)
			own.season_score = score;
	}

	// Null public data leaves the kept one; an exp above 0 becomes the local user's exp. Private data is not kept (nothing
	// in the game reads it back).
	internal static void KeepUserData(int exp, byte[] publicData, byte[] privateData)
	{
		if (publicData != null)
			localPublicData = (byte[])publicData.Clone();
		if (exp > 0)
			localExp = exp;
	}

	internal static void ForgetLocalUser()
	{
		string me = LocalUserId;
		foreach (Dictionary<string, KakaoLeaderboards.Leaderboard.Score> scores in Boards.Values)
			scores.Remove(me);
		localPublicData = null;
		localExp = 0;
		messageBlocked = false;
	}

	// Link messages go to a talk friend or a game friend who does not block them.
	internal static void CheckReceiver(string receiverId)
	{
		LoadData();
		foreach (List<FriendRecord> list in new[] { talkFriends, gameFriends }) {
			foreach (FriendRecord r in list) {
				if (r.userid != receiverId)
					continue;
				if (r.messageBlocked)
					throw new Refusal("-14", "the receiver blocks messages");
				return;
			}
		}
		throw new Refusal("-10", "no such receiver: " + receiverId);
	}

	// ---------------------------------------------------------------- the local user and characters

	// Exp is the exp sent with a result if any, else the progress "P" of the public data; the character is the one in the
	// public data ("C", "L", "S"), else the first character at level 1.
	static KakaoGameFriends.LeaderboardFriend LocalFriend()
	{
		KakaoGameFriends.LeaderboardFriend me = new KakaoGameFriends.LeaderboardFriend();
		me.userid = LocalUserId;
		me.nickname = LocalNickname;
		me.messageBlocked = messageBlocked;
		int charId = 0, level = 1, progress = 0;
		int[] skills = new int[5];
		if (localPublicData != null) {
			try {
				using (JsonDocument doc = JsonDocument.Parse(localPublicData)) {
					JsonElement root = doc.RootElement;
					charId = Int(root, "C", charId);
					level = Int(root, "L", level);
					progress = Int(root, "P", progress);
					JsonElement s;
					if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("S", out s) && s.ValueKind == JsonValueKind.Array) {
						for (int i = 0; i < skills.Length && i < s.GetArrayLength(); ++i)
							skills[i] = Int(s[i], 0);
					}
				}
			} catch (JsonException) {
				// Not JSON: keep the defaults.
			}
		}
		me.exp = localExp > 0 ? localExp : progress;
		me.char_info = MakeCharInfo(charId, level, skills);
		return me;
	}

	static CharInfo MakeCharInfo(int charId, int level, int[] skills)
	{
		CharInfo info = new CharInfo(charId);
		info.level = level;
		for (int i = 0; i < info.skill_levels.Length && i < skills.Length; ++i)
			info.skill_levels[i] = skills[i];
		return info;
	}

	// ---------------------------------------------------------------- scores

	static Dictionary<string, Dictionary<string, KakaoLeaderboards.Leaderboard.Score>> Boards
	{
		get
		{
			LoadData();
			return boards;
		}
	}

	static KakaoLeaderboards.Leaderboard.Score ScoreOf(string leaderboardKey, string userid)
	{
		Dictionary<string, KakaoLeaderboards.Leaderboard.Score> scores;
		if (!Boards.TryGetValue(leaderboardKey, out scores)) {
			scores = new Dictionary<string, KakaoLeaderboards.Leaderboard.Score>();
			boards[leaderboardKey] = scores;
		}
		KakaoLeaderboards.Leaderboard.Score score;
		if (!scores.TryGetValue(userid, out score)) {
			score = new KakaoLeaderboards.Leaderboard.Score();
			scores[userid] = score;
		}
		return score;
	}

	static KakaoLeaderboards.Leaderboard.Score Copy(KakaoLeaderboards.Leaderboard.Score score)
	{
		KakaoLeaderboards.Leaderboard.Score copy = new KakaoLeaderboards.Leaderboard.Score();
		copy.season_score = score.season_score;
		copy.last_season_score = score.last_season_score;
		return copy;
	}

	// ---------------------------------------------------------------- friends.json

	// {"leaderboardFriends": [{"userid", "nickname", "messageBlocked", "profileImageUrl", "exp",
	//                          "char_info": {"char_id", "level", "skill_levels": [5 ints]},
	//                          "scores": {"<board key>": {"season_score", "last_season_score"}}}],
	//  "kakaotalkFriends": [{"userid", "nickname", "messageBlocked", "supportedDevice", "profileImageUrl"}]}
	static void LoadData()
	{
		if (gameFriends != null)
			return;
		gameFriends = new List<FriendRecord>();
		talkFriends = new List<FriendRecord>();
		boards = new Dictionary<string, Dictionary<string, KakaoLeaderboards.Leaderboard.Score>>();

		string path = DataFilePath;
		if (!File.Exists(path)) {
			Debug.LogWarning("[Kakao] no friends file at " + path + ": the local user has no friends");
			return;
		}
		JsonDocumentOptions options = new JsonDocumentOptions();
		options.CommentHandling = JsonCommentHandling.Skip;
		options.AllowTrailingCommas = true;
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), options)) {
			JsonElement root = doc.RootElement;
			foreach (JsonElement e in Items(root, "leaderboardFriends")) {
				if (e.ValueKind != JsonValueKind.Object)
					continue;
				FriendRecord r = ReadFriend(e);
				r.exp = Int(e, "exp", 0);
				JsonElement info;
				if (e.TryGetProperty("char_info", out info) && info.ValueKind == JsonValueKind.Object) {
					r.charId = Int(info, "char_id", 0);
					r.level = Int(info, "level", 1);
					int i = 0;
					foreach (JsonElement s in Items(info, "skill_levels")) {
						if (i < r.skills.Length)
							r.skills[i++] = Int(s, 0);
					}
				} else {
					r.level = 1;
				}
				gameFriends.Add(r);
				JsonElement scores;
				if (e.TryGetProperty("scores", out scores) && scores.ValueKind == JsonValueKind.Object) {
					foreach (JsonProperty board in scores.EnumerateObject()) {
						KakaoLeaderboards.Leaderboard.Score score = ScoreOf(board.Name, r.userid);
						score.season_score = Int(board.Value, "season_score", 0);
						score.last_season_score = Int(board.Value, "last_season_score", 0);
					}
				}
			}
			foreach (JsonElement e in Items(root, "kakaotalkFriends")) {
				if (e.ValueKind != JsonValueKind.Object)
					continue;
				FriendRecord r = ReadFriend(e);
				r.supportedDevice = Bool(e, "supportedDevice", true);
				talkFriends.Add(r);
			}
		}
	}

	static FriendRecord ReadFriend(JsonElement e)
	{
		FriendRecord r = new FriendRecord();
		r.userid = Text(e, "userid", string.Empty);
		r.nickname = Text(e, "nickname", r.userid);
		r.messageBlocked = Bool(e, "messageBlocked", false);
		r.profileImageUrl = Text(e, "profileImageUrl", string.Empty);
		return r;
	}

	static IEnumerable<JsonElement> Items(JsonElement parent, string name)
	{
		JsonElement list;
		if (parent.ValueKind == JsonValueKind.Object && parent.TryGetProperty(name, out list) && list.ValueKind == JsonValueKind.Array)
			return list.EnumerateArray();
		return new JsonElement[0];
	}

	static string Text(JsonElement parent, string name, string fallback)
	{
		JsonElement v;
		if (parent.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String)
			return v.GetString();
		if (parent.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.Number)
			return v.GetRawText();
		return fallback;
	}

	static bool Bool(JsonElement parent, string name, bool fallback)
	{
		JsonElement v;
		if (!parent.TryGetProperty(name, out v))
			return fallback;
		if (v.ValueKind == JsonValueKind.True) return true;
		if (v.ValueKind == JsonValueKind.False) return false;
		return fallback;
	}

	static int Int(JsonElement parent, string name, int fallback)
	{
		JsonElement v;
		if (parent.ValueKind != JsonValueKind.Object || !parent.TryGetProperty(name, out v))
			return fallback;
		return Int(v, fallback);
	}

	// A number, or a number written as text (SimpleJSON writes its numbers as text).
	static int Int(JsonElement v, int fallback)
	{
		int n;
		if (v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out n))
			return n;
		if (v.ValueKind == JsonValueKind.String && int.TryParse(v.GetString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
			return n;
		return fallback;
	}
}

// Hidden object that runs the stand-in's answers on later frames; made on first use and kept across scenes.
internal sealed class KakaoStandInRunner : MonoBehaviour
{
}
