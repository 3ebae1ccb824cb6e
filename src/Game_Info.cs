/// <summary>
/// Static tuning constants for stages, stores, boosters, guest timing intervals and rating
/// thresholds.
/// </summary>
public class Game_Info {

	public static int MAX_STORE_STAGE = 30;
	public static int MAX_STORE = 20;
	/// <summary>
	/// Computed once at type initialization as 30 * 20 = 600. Its two inputs must stay declared
	/// above it, and changing them later does not update it.
	/// </summary>
	public static int MAX_GAME_STAGE = MAX_STORE_STAGE * MAX_STORE;
	public static int MAX_GAME_BOOSTER = 10;
	public static int ADD_BOOSTER_NUM = 3;
	public static int EXTRA_GUEST_BOOST= 3;
	public static float MAKE_NOISE_INTERVAL = 15.0f;
	public static float MAKE_WAVE_INTERVAL = 9.0f;
	public static float MAKE_CHANGE_MIND_INTERVAL = 4.2f;
	public static float MAKE_CHANGE_MIND_INTERVAL_60 = 3.8f;
	public static float MAKE_CHANGE_MIND_INTERVAL_90 = 3.4f;
	public static float MAKE_CHANGE_MIND_INTERVAL_120 = 3.0f;
	
	public static float IN_LINE_FADE_IN_TIME = 0.5f;
	public static float IN_LINE_WAITING_TIME = 2.0f;
	public static int MAX_GAME_RANDOM_INDEX	= 100;
	public static float AWESOME_TIME = 2.0f;
	public static float GREAT_TIME = 5.0f;		
	public static int EASY_STAGE = 30;
	public static float DELETE_GUEST_TIME = 0.3f;
}
