/*
 * Defines a static item catalogue: each stItemData copies eight positional arguments into fields,
 * and ItemData.data holds eighteen rows. The ID enum names their positions, so casting an ID to
 * int indexes the matching row; for example ID.Speed is 8 and data[8] is "Speed Up".
 */
using UnityEngine;

public struct stItemData
{
	public string name;

	public int price;

	/// <summary>
	/// Every row uses 1 or 2 here; only Security Alarm, Speed Up and Coffee Brewer use 1.
	/// </summary>
	public int currency;

	/// <summary>
	/// Only the Security Alarm row sets this to true.
	/// </summary>
	public bool auto_equip;

	public bool bonus_exp;

	public bool bonus_gold;

	/// <summary>
	/// Holds the percentage for the four bonus rows (15, 30, 25 or 50) and 0 for every other row;
	/// no row sets both bonus_exp and bonus_gold.
	/// </summary>
	public int bonus_value;

	/// <summary>
	/// The four bonus rows use string.Empty rather than null.
	/// </summary>
	public string description;

	public stItemData(string name_, int price_, int currency_, bool auto_equip_, bool bonus_exp_, bool bonus_gold_, int bonus_value_, string description_)
	{
		name = name_;
		price = price_;
		currency = currency_;
		auto_equip = auto_equip_;
		bonus_exp = bonus_exp_;
		bonus_gold = bonus_gold_;
		bonus_value = bonus_value_;
		description = description_;
	}
}

public class ItemData
{
	/// <summary>
	/// Values run from 0 to 18 in declaration order; Mystery is 18, equal to Count, so
	/// data[(int)ID.Mystery] throws IndexOutOfRangeException, and inserting a member before it
	/// would shift every later ID off its row.
	/// </summary>
	public enum ID
	{
		ExtraPlate,
		Bingsoo,
		TrashBin,
		ExtraMagicSauce,
		kItem4,
		kItem5,
		MagicSauce,
		SecurityAlarm,
		Speed,
		kItem9,
		kItem10,
		kItemExp15,
		kItemExp30,
		kItemGold25,
		kItemGold50,
		ServiceFoodCooldown,
		RankingScore1,
		RankingScore2,
		// Has no row in data: no item of any list is it.
		Mystery
	}

	public static stItemData[] data = new stItemData[]
	{
		new stItemData("Extra Tray", 1000, 2, false, false, false, 0, "Melvirix gets one extra tray to hold up to two pieces of food"),
		new stItemData("Automatic ice cream machine", 800, 2, false, false, false, 0, "The ice cream machine works automatically, very convenient"),
		new stItemData("Food Disposal Machine", 500, 2, false, false, false, 0, "Saves you one time from gameover by throwing away food"),
		new stItemData("+1 Signature Sauce", 700, 2, false, false, false, 0, "One extra Signature Sauce that can be used immediately without waiting"),
		new stItemData("Grill Up", 500, 2, false, false, false, 0, "This high-end grill helps prevent food like steak from burning quickly"),
		new stItemData("Oven Up", 500, 2, false, false, false, 0, "This high-end oven, prevents food like pizza from getting burnt quickly"),
		new stItemData("Super Signature Sauce", 1000, 2, false, false, false, 0, "The Signature Sauce restore time gets faster."),
		new stItemData("Security Alarm", 40, 1, true, false, false, 0, "Stop the fear caused by a gangster guest."),
		new stItemData("Speed Up", 60, 1, false, false, false, 0, "Alvilor moves faster."),
		new stItemData("Recovery Potion", 900, 2, false, false, false, 0, "When you use it, you can restore a certain amount of life for all your guests."),
		new stItemData("Staff Shift", 1200, 2, false, false, false, 0, "When the game is over, the shift staff can continue playing the game."),
		new stItemData("EXP 15% Up", 0, 2, false, true, false, 15, string.Empty),
		new stItemData("EXP 30% Up", 0, 2, false, true, false, 30, string.Empty),
		new stItemData("Gold 25% Up", 0, 2, false, false, true, 25, string.Empty),
		new stItemData("Gold 50% Up", 0, 2, false, false, true, 50, string.Empty),
		new stItemData("Coffee Brewer", 40, 1, false, false, false, 0, "Free Coffee restore time gets faster."),
		new stItemData("100,000", 800, 2, false, false, false, 0, "You start the game with a score of 100,000."),
		new stItemData("200,000", 0, 2, false, false, false, 0, "You start the game with a score of 200,000.")
	};

	/// <summary>
	/// Computed once from data after it is built, giving 18.
	/// </summary>
	public static int Count = ItemData.data.Length;
}
