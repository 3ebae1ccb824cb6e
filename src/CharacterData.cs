/// <summary>
/// Holds a fixed table of character rows: each stCharacterData is filled by a positional
/// constructor that copies its nineteen arguments into the same-named fields. CharacterData.data
/// lists five such rows, and Count caches the table length once during static initialization.
/// </summary>
public struct stCharacterData
{
	public string name;

	public int max_level;

	public int max_skill_level;

	public int cash;

	public int moving_speed;

	public int moving_speed_lv;

	public int moving_speed_lv_offset;

	public int cooking_speed;

	public int cooking_speed_lv;

	public int cooking_speed_lv_offset;

	public int service_food;

	public int service_food_lv;

	public int service_food_lv_offset;

	public int magic_sause_chance;

	public int energy_up_chance;

	public int bonus_gold;

	public int energy_freeze_chance;

	public int costs;

	public bool isGold;

	/// <summary>
	/// Arguments bind only by position, so a new row must follow this exact order; swapping two int
	/// values, such as a level and its offset, still compiles and silently misplaces data.
	/// </summary>
	public stCharacterData(string name_, int max_level_, int max_skill_level_, int cash_, int moving_speed_, int moving_speed_lv_, int moving_speed_lv_offset_, int cooking_speed_, int cooking_speed_lv_, int cooking_speed_lv_offset_, int service_food_, int service_food_lv_, int service_food_lv_offset_, int magic_sause_chance_, int energy_up_chance_, int bonus_gold_, int energy_freeze_chance_, int costs_, bool isGold_)
	{
		name = name_;
		max_level = max_level_;
		max_skill_level = max_skill_level_;
		cash = cash_;
		moving_speed = moving_speed_;
		moving_speed_lv = moving_speed_lv_;
		moving_speed_lv_offset = moving_speed_lv_offset_;
		cooking_speed = cooking_speed_;
		cooking_speed_lv = cooking_speed_lv_;
		cooking_speed_lv_offset = cooking_speed_lv_offset_;
		service_food = service_food_;
		service_food_lv = service_food_lv_;
		service_food_lv_offset = service_food_lv_offset_;
		magic_sause_chance = magic_sause_chance_;
		energy_up_chance = energy_up_chance_;
		bonus_gold = bonus_gold_;
		energy_freeze_chance = energy_freeze_chance_;
		costs = costs_;
		isGold = isGold_;
	}
}

public class CharacterData
{
	/// <summary>
	/// Rows are indexed from 0; in the shown data only the first two set isGold, and the first row
	/// has cash and costs of 0.
	/// </summary>
	public static stCharacterData[] data = new stCharacterData[]
	{
		new stCharacterData("Chef Bloom", 15, 5, 0, 30, 2, 0, 0, 2, 1, 0, 0, 0, 0, 0, 0, 0, 0, true),
		new stCharacterData("Casual Bloom", 20, 10, 600, 40, 2, 0, 10, 2, 1, 10, 3, 1, 0, 0, 0, 0, 4000, true),
		new stCharacterData("Suit Bloom", 25, 15, 800, 30, 2, 0, 10, 2, 1, 20, 3, 1, 10, 0, 0, 0, 100, false),
		new stCharacterData("Hero Bloom", 25, 20, 1400, 50, 2, 0, 10, 2, 1, 10, 3, 1, 5, 10, 0, 0, 140, false),
		new stCharacterData("Jersey Bloom", 30, 30, 2000, 45, 2, 0, 20, 2, 1, 15, 3, 1, 10, 10, 20, 0, 250, false)
	};

	/// <summary>
	/// Static initializers run in textual order, so data is built before this reads its length of
	/// 5; reassigning data later does not update Count.
	/// </summary>
	public static int Count = CharacterData.data.Length;
}
