// Stand-in for the Kakao Game SDK sample data classes KakaoGameInfo and KakaoGameUserInfo, written from the game's calls.
// A plain stand-in: KakaoGameInfo gives the next weekly score reset (next Monday 00:00 local time, set when loadGameInfo
// answers); KakaoGameUserInfo holds whether the local user blocks game messages (set by blockMessage, kept in memory).
// Nothing is fetched from Kakao.
using System;

public class KakaoGameInfo
{
	internal static KakaoGameInfo instance;

	public static KakaoGameInfo Instance
	{
		get
		{
			if (instance == null)
				instance = new KakaoGameInfo();
			return instance;
		}
	}

	public DateTime next_score_reset_time;

	internal static DateTime NextWeeklyReset(DateTime now)
	{
		int days = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
		if (days == 0)
			days = 7;
		return now.Date.AddDays(days);
	}
}

public class KakaoGameUserInfo
{
	internal static KakaoGameUserInfo instance;

	public static KakaoGameUserInfo Instance
	{
		get
		{
			if (instance == null)
				instance = new KakaoGameUserInfo();
			return instance;
		}
	}

	public bool message_blocked;
}
