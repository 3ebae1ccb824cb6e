/// <summary>
/// Enumerations for cells, cooking steps, foods, equipment and states, most numbered implicitly
/// from zero so each member's value is its position. Several end in a MAX_ member whose value is
/// the count of the members before it. _Food_Detail_Type instead restarts each group at an explicit
/// base. The file holds no logic, but inserting or reordering a member shifts the integer value of
/// every later member in that enum.
/// </summary>
public enum _Cell_Type
{
	IN_LINE_1,
	IN_LINE_2,
	SEAT_1,
	SEAT_2,
	SEAT_3,
	SEAT_4,
	SEAT_5,
	SEAT_6,
	TABLE_1,
	TABLE_2,
	TABLE_3,
	TABLE_4,
	TABLE_5,
	TABLE_6,
	BACK,
	BACK_DOWN,
	BACK_MID,
	CENTER_TABLE,
	CENTER_FOOD_LEFT,
	CENTER_FOOD_RIGHT,
	CENTER_FOOD_READY,
	CENTER_FOOD_READY_2,
	CENTER_FOOD_READY_3,
	CENTER_FOOD_READY_4,
	LEFTSIDE_FOOD_TABLE_1,
	LEFTSIDE_FOOD_TABLE_2,
	LEFTSIDE_FOOD_TABLE_3,
	LEFTSIDE_COOK_LEFT,
	LEFTSIDE_COOK_RIGHT,
	RIGHTSIDE_FOOD_TABLE_1,
	RIGHTSIDE_FOOD_TABLE_2,
	RIGHTSIDE_FOOD_TABLE_3,
	RIGHTSIDE_COOK_LEFT,
	RIGHTSIDE_COOK_RIGHT,
	CENTER_FOOD_BINGSU,
	PPOKI_MAKER,
	FISH_CAKE_MAKER,
	RICE_MAKER,
	SERVICE_FOOD_MAKER,
	MIXER_1,
	MIXER_2,
	FRUIT_1,
	FRUIT_2,
	RED_BEANS,
	RED_SAUCE,
	BLUE_SAUCE,
	MAGIC_SAUCE,
	ICECREAM_MAKER,
	COKE_MAKER,
	SPRITE_MAKER,
	HOTDOG_MAKER,
	SKEWER_MAKER,
	TRASHBIN,
	ALARM,
	CHEER_UP_DJ,
	SIGN_BOARD,
	/// <summary>
	/// MAX_CELL_TYPE is 56, the number of cell members before it.
	/// </summary>
	MAX_CELL_TYPE
}

public enum _Combo_Type
{
	NONE,
	COMBO_A,
	COMBO_B
}

public enum _Cooking_Type
{
	NONE,
	NOTHING,
	BOIL,
	FRY,
	MIXING,
	BENDING_MACHINE,
	HAND_MADE,
	TOPPING_POT,
	TOPPING_RED_SAUCE,
	TOPPING_BLUE_SAUCE
}

public enum _Dir
{
	LEFT,
	RIGHT,
	UP,
	DOWN
}

public enum _Emoti_Type
{
	SMELL,
	FEAR,
	POLICE,
	ANGRY,
	NONE,
	/// <summary>
	/// MAX_EMOTI_TYPE is 5, because NONE at 4 is counted as a member before it.
	/// </summary>
	MAX_EMOTI_TYPE
}

public enum _Equip_Type
{
	NONE,
	BOIL,
	BOIL2,
	FRY,
	FRY2,
	SERVICE_FOOD_MACHINE,
	MIXER,
	MIXER2
}

public enum _Food_Detail_Type
{
	/// <summary>
	/// Each group starts at an explicit base and counts up by one, so F1_3 is 32, N2_7 is 116, and
	/// MAX_FOOD_DETAIL_TYPE follows ST_3 at 313.
	/// </summary>
	F_1 = 10,
	F_2,
	F_3,
	F1_1 = 30,
	F1_2,
	F1_3,
	F1_4,
	F1_5,
	F2_1 = 50,
	F2_2,
	F2_3,
	F2_4,
	F2_5,
	F3_1 = 70,
	F3_2,
	F3_3,
	F3_4,
	F3_5,
	N1_1 = 90,
	N1_2,
	N1_3,
	N1_4,
	N1_5,
	N2_1 = 110,
	N2_2,
	N2_3,
	N2_4,
	N2_5,
	N2_6,
	N2_7,
	N3_1 = 130,
	N3_2,
	N3_3,
	N3_4,
	N3_5,
	J1_1 = 150,
	J1_2,
	J1_3,
	J1_4,
	J1_5,
	J2_1 = 170,
	J2_2,
	J2_3,
	J2_4,
	J2_5,
	/// <summary>
	/// From KB onward the bases step by 10, so KB_10 is 189 and PK_10 is 209, each directly next to
	/// the first member of the following group.
	/// </summary>
	KB_1 = 180,
	KB_2,
	KB_3,
	KB_4,
	KB_5,
	KB_6,
	KB_7,
	KB_8,
	KB_9,
	KB_10,
	SD_1 = 190,
	SD_2,
	SD_3,
	SD_4,
	SD_5,
	PK_1 = 200,
	PK_2,
	PK_3,
	PK_4,
	PK_5,
	PK_6,
	PK_7,
	PK_8,
	PK_9,
	PK_10,
	FC_1 = 210,
	FC_2,
	FC_3,
	FC_4,
	FC_5,
	R_1 = 220,
	R_2,
	R_3,
	R_4,
	R_5,
	R_6,
	R_7,
	R_8,
	R_9,
	R_10,
	RI_1 = 240,
	IC_1 = 250,
	S_1 = 260,
	C_1 = 270,
	HD_1 = 290,
	HD_2,
	HD_3,
	ST_1 = 310,
	ST_2,
	ST_3,
	/// <summary>
	/// MAX_FOOD_DETAIL_TYPE is 313, one past ST_3, not a count of members.
	/// </summary>
	MAX_FOOD_DETAIL_TYPE
}

public enum _Food_Type
{
	NONE_FOOD,
	SERVICE_FOOD,
	FRY_1,
	FRY_COM_1,
	FRY_2,
	FRY_COM_2,
	FRY_3,
	FRY_COM_3,
	NOODLE_1,
	NOODLE_COM_1,
	NOODLE_2,
	NOODLE_COM_2,
	NOODLE_3,
	NOODLE_COM_3,
	FRUIT_1,
	FRUIT_COM_1,
	FRUIT_2,
	FRUIT_COM_2,
	KIMBOB,
	SOONDAE,
	PPOKI,
	FISH_CAKE,
	RICE,
	BINGSU,
	POTBINGSU,
	ICECREAM,
	COKE,
	SPRITE,
	HOTDOG,
	HOTDOG_COM,
	SKEWER,
	SKEWER_COM,
	/// <summary>
	/// MAX_EATABLE_FOOD is 32, one past SKEWER_COM, so every member after it is 33 or higher.
	/// </summary>
	MAX_EATABLE_FOOD,
	MAGIC_SAUCE,
	BURNT,
	TRASH,
	PAY_MONEY,
	QUESTION,
	MAX_FOOD_TYPE
}

public enum _Mission_Failed_Type
{
	SHORTFALL_SCORE,
	DONOT_DROP,
	TIME_OVER,
	GAUGE_OVER
}

public enum _Serve_State
{
	WAITING,
	MOVING,
	IDLE,
	SERVE,
	CHECK_PLEASE,
	RESET_TABLE
}

public enum _Stage_Level
{
	VERY_EASY,
	EASY,
	NORMAL
}

public enum _Timer_Type
{
	NORMAL_TYPE,
	SPECIAL_TYPE
}

public enum _Tutor_Buffer_Status
{
	NONE,
	AFTER_BENDING_MACHINE,
	AFTER_GRANDMA,
	AFTER_EATING
}

public enum _Tween_Color_Type
{
	COLOR_SET,
	COLOR_LINEAR,
	COLOR_FADEOUT,
	COLOR_FADEIN,
	COLOR_PINGPONG
}
