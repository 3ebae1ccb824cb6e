using UnityEngine;
using SimpleJSON;


public static class Constants {
    
	public const string SCENE_START = "StartScene";
	public const string SCENE_MAP = "MenuScene";
	public const string SCENE_LOADING = "LoadingScene";
	public const string SCENE_GAME = "GameScene";

	/// <summary>
	/// Matches the five columns of CharInfo.CharacterSkills and the length of skill_levels.
	/// </summary>
	public const int kMaxSkill = 5;			// 최대 소지 스킬 수
	public const int kMaxHeart = 5;			// 하트의 최대 소유 가능 개수
	public const int kSendPoint = 20;			// 하트 전송시 주는 점수
	public const int kMaxRandomNPC = 3;			// 연회(2인용)의 최대 등장 오브젝트 수
    public const int kGiftLimit = 100;

	public const int kGambleItemCount = 8;		// 겜블 아이템 숫자
	public const int kMapWidth = 1900;			// 맵의 월드 크기
	public const int kComboScore = 100;			// 한번에 낼 수 있는 음식 수
	public const int kResetTableScore = 100;		// 배식구 초기화
	public const int kTrashFoodScore = -3000;		// 배식구에 음식 버리기


	/// <summary>
	/// 피쳐 플래그들 
	/// </summary>
	public const bool kFeaturesReviewReward = true; // 리뷰작성에 대한 보상을 돌린다. 초기값 true
    /// <summary>
    /// Being const, these flags are folded into callers at compile time, so changing one needs a
    /// rebuild of every assembly that reads it.
    /// </summary>
    public const bool kFeaturesCoupon = true;		// 시크릿 쿠폰을 돌린다. 초기값 true

	public const bool kFeatureInviteReward = true;	// 초대시 보상이 지급된다. 초기값 true
	public const bool kFeatureChargeCharacter = true;// 캐릭터 충전이 필요 없는 상태. 초기값 true
	public const bool kFeatureUseHeartSend = true;	// 하트 전송시 새로운 하트가 필요한지 여부. 초기값 true
	public const bool kFeatureInviteActive = true;	// 초대 기능 막기. 초기값 true

	public const string kMarketUrl = "market://details?id=com.mivatec.chefcurry";
	public const string kDeveloperPayload = "www.obnolor.com";
	public const string kCommunityUrl = "http://game-community.example/";

    
	public const string kBase64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";

	public const string kStore = "google";	// "google" or "parankit"

	/// <summary>
	/// Read at the current level minus one: upgrading from level 1 costs 200, from level 10 costs
	/// 5800. There are 30 entries, and the last covers going past max level.
	/// </summary>
	public static int[] kCharacterUpgradeCosts = {
		200,		//	1레벨
		600,
		1000,
		1400,
		1800,
		2600,
		3400,
		4200,
		5000,
		5800,	//10레벨
		6600,
		7400,
		8200,
		9000,
		9800,
		10800,
		11800,
		12800,
		13800,
		14800,	// 20레벨
		15800,
		16800,
		17800,
		18800,
		19800,
		21300,
		22800,
		24300,
		25800,
		27300	// 만레벨 돌파 비용
	};

	/// <summary>
	/// Same layout as kCharacterUpgradeCosts, with 30 entries counted per skill level.
	/// </summary>
	public static int[] kSkillUpgradeCosts = {
		100,		// 1레벨
		300,
		500,
		700,
		900,
		1300,
		1700,
		2100,
		2500,
		2900,
		3300,		// 10레벨
		3700,
		4100,
		4500,
		4900,
		5400,
		5900,
		6400,
		6900,
		7400,
		7900,		// 20레벨
		8400,
		8900,
		9400,
		9900,
		10700,
		11500,
		12300,
		13100,
		14000		// 스킬 만레벨 돌파 비용
	};

	public static string[] skus = { 
        "com.mivatec.chefcurry.dia_1100",
        "com.mivatec.chefcurry.dia_3300",
        "com.mivatec.chefcurry.dia_11000",
        "com.mivatec.chefcurry.dia_33000",
        "com.mivatec.chefcurry.dia_55000",
        "com.mivatec.chefcurry.dia_110000"
    };

	
	/// <summary>
	/// 리더보드 키
	/// </summary>

	public static string kDefaultLeaderBoardKey = "DEFAULT";
	public static string kTimeLimitLeaderBoardKey = "ranking_1";
}
