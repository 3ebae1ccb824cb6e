/// <summary>
/// Holds a level table in which each stUserLevelData pairs an experience threshold with one reward,
/// copying four positional arguments into fields. UserLevelData.data lists eighty rows in ascending
/// threshold order, and Count caches that length of 80 once during static initialization.
/// </summary>
public struct stUserLevelData
{
	/// <summary>
	/// Thresholds strictly increase from 0 in the first row to 29781870 in the last, all well
	/// inside the int range, so a scan by threshold can stop at the first row whose exp exceeds a
	/// given value.
	/// </summary>
	public int exp;

	/// <summary>
	/// A free string tag; the rows use eight tags (gold, item, point, cash, heart, magic_capsule,
	/// point_gamble_ticket, cash_gamble_ticket), and a misspelled tag still compiles.
	/// </summary>
	public string reward_type;

	/// <summary>
	/// Its meaning depends on reward_type: gold rows range from 0 to 10000 and item rows from 0 to
	/// 15; the first row pairs exp 0 with a gold value of 0.
	/// </summary>
	public int reward_value;

	/// <summary>
	/// Every row holds 1 except three: 2 at exp 17360900, 3 for the item row at 23903198 and 3 at
	/// 25765112.
	/// </summary>
	public int reward_quantity;

	public stUserLevelData(int exp_, string reward_type_, int reward_value_, int reward_quantity_)
	{
		exp = exp_;
		reward_type = reward_type_;
		reward_value = reward_value_;
		reward_quantity = reward_quantity_;
	}
}

public class UserLevelData
{
	/// <summary>
	/// Rows 0 to 50 repeat a ten-row cycle of gold, item, item, item, point_gamble_ticket,
	/// magic_capsule, cash_gamble_ticket, item, point, cash, so every tenth row there is gold; for
	/// example, row 30 at 171429 gives 2000. After row 50 the order varies and heart rewards
	/// appear.
	/// </summary>
	public static stUserLevelData[] data = new stUserLevelData[]
	{
		new stUserLevelData(0, "gold", 0, 1),
		new stUserLevelData(150, "item", 0, 1),
		new stUserLevelData(455, "item", 1, 1),
		new stUserLevelData(786, "item", 2, 1),
		new stUserLevelData(1163, "point_gamble_ticket", 1, 1),
		new stUserLevelData(1602, "magic_capsule", 3, 1),
		new stUserLevelData(2123, "cash_gamble_ticket", 1, 1),
		new stUserLevelData(2742, "item", 3, 1),
		new stUserLevelData(3479, "point", 200, 1),
		new stUserLevelData(4350, "cash", 1, 1),
		new stUserLevelData(5733, "gold", 1000, 1),
		new stUserLevelData(7008, "item", 0, 1),
		new stUserLevelData(8485, "item", 1, 1),
		new stUserLevelData(10182, "item", 2, 1),
		new stUserLevelData(12120, "point_gamble_ticket", 1, 1),
		new stUserLevelData(14317, "magic_capsule", 2, 1),
		new stUserLevelData(16792, "cash_gamble_ticket", 1, 1),
		new stUserLevelData(19565, "item", 3, 1),
		new stUserLevelData(22654, "point", 200, 1),
		new stUserLevelData(27710, "cash", 2, 1),
		new stUserLevelData(31727, "gold", 1500, 1),
		new stUserLevelData(36142, "item", 0, 1),
		new stUserLevelData(40975, "item", 1, 1),
		new stUserLevelData(48967, "item", 2, 1),
		new stUserLevelData(55035, "point_gamble_ticket", 1, 1),
		new stUserLevelData(61610, "magic_capsule", 3, 1),
		new stUserLevelData(76350, "cash_gamble_ticket", 1, 1),
		new stUserLevelData(97584, "item", 3, 1),
		new stUserLevelData(108098, "point", 400, 1),
		new stUserLevelData(137535, "cash", 3, 1),
		new stUserLevelData(171429, "gold", 2000, 1),
		new stUserLevelData(207042, "item", 0, 1),
		new stUserLevelData(240461, "item", 1, 1),
		new stUserLevelData(277663, "item", 2, 1),
		new stUserLevelData(310745, "point_gamble_ticket", 1, 1),
		new stUserLevelData(346741, "magic_capsule", 3, 1),
		new stUserLevelData(385820, "cash_gamble_ticket", 1, 1),
		new stUserLevelData(428155, "item", 3, 1),
		new stUserLevelData(473924, "point", 400, 1),
		new stUserLevelData(547650, "cash", 3, 1),
		new stUserLevelData(589604, "gold", 3000, 1),
		new stUserLevelData(661854, "item", 0, 1),
		new stUserLevelData(725294, "item", 1, 1),
		new stUserLevelData(793232, "item", 2, 1),
		new stUserLevelData(917828, "point_gamble_ticket", 1, 1),
		new stUserLevelData(1054432, "magic_capsule", 5, 1),
		new stUserLevelData(1203744, "cash_gamble_ticket", 1, 1),
		new stUserLevelData(1387505, "item", 3, 1),
		new stUserLevelData(1588121, "point", 500, 1),
		new stUserLevelData(1854060, "cash", 3, 1),
		new stUserLevelData(2144576, "gold", 4000, 1),
		new stUserLevelData(2300500, "magic_capsule", 5, 1),
		new stUserLevelData(2634718, "cash_gamble_ticket", 1, 1),
		new stUserLevelData(2997240, "heart", 5, 1),
		new stUserLevelData(3199428, "point_gamble_ticket", 1, 1),
		new stUserLevelData(3612254, "magic_capsule", 5, 1),
		new stUserLevelData(3845684, "cash_gamble_ticket", 1, 1),
		new stUserLevelData(4276022, "item", 10, 1),
		new stUserLevelData(4541620, "point", 500, 1),
		new stUserLevelData(5066370, "cash", 3, 1),
		new stUserLevelData(5628779, "gold", 5000, 1),
		new stUserLevelData(6275964, "magic_capsule", 5, 1),
		new stUserLevelData(6920894, "cash_gamble_ticket", 1, 1),
		new stUserLevelData(7608573, "heart", 5, 1),
		new stUserLevelData(8340743, "point_gamble_ticket", 1, 1),
		new stUserLevelData(9174112, "magic_capsule", 5, 1),
		new stUserLevelData(10060663, "cash_gamble_ticket", 1, 1),
		new stUserLevelData(11062595, "item", 10, 1),
		new stUserLevelData(12127329, "cash", 3, 1),
		new stUserLevelData(13322890, "magic_capsule", 5, 1),
		new stUserLevelData(14591842, "gold", 5000, 1),
		new stUserLevelData(15936918, "item", 15, 1),
		new stUserLevelData(17360900, "cash_gamble_ticket", 1, 2),
		new stUserLevelData(18866617, "magic_capsule", 7, 1),
		new stUserLevelData(20456948, "cash", 3, 1),
		new stUserLevelData(22134816, "gold", 10000, 1),
		new stUserLevelData(23903198, "item", 7, 3),
		new stUserLevelData(25765112, "cash_gamble_ticket", 1, 3),
		new stUserLevelData(27723631, "magic_capsule", 10, 1),
		new stUserLevelData(29781870, "cash", 5, 1)
	};

	/// <summary>
	/// Read after data is built, giving 80; it does not follow a later reassignment of data.
	/// </summary>
	public static int Count = UserLevelData.data.Length;
}
