/// <summary>
/// Sound identifiers numbered 0 to 30 in declaration order; MAX is 31, the count of the members
/// before it.
/// </summary>
public enum SoundId
{
	GAME_START,
	GAME_END,
	TOUCH,
	GUEST_IN,
	GUEST_CALL,
	GUEST_FOOD,
	GRINDER,
	FRY,
	MIXER,
	BINGSU,
	BOIL,
	HONGDAE,
	SINK_IN,
	CHEF_COOK,
	GREAT,
	AWESOME,
	FINISH_COOK,
	MISS,
	GET_FOOD,
	TIME,
	SHE_YEAH,
	SHE_YAHOO,
	SHE_PERFECT,
	SHE_HURRY_1,
	SHE_HURRY_2,
	SHE_MAGIC,
	SHE_FIRE,
	SHE_HOTPLATE,
	SHE_HOT,
	SHE_BUSINESS_WOW,
	SHE_MMMM,
	MAX
}
