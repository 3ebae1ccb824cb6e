/// <summary>
/// Holds a fixed table of stNPCData rows and a separate row count, both set by static field
/// initializers before either field is first read. Each row passes a name and nine integers to the
/// stNPCData constructor. The rows are grouped under Pack comments, and in most rows the second and
/// third integers move up in steps of 15 from one pack to the next: the first ten rows and Pack 1
/// use 1 and 15, Pack 2 uses 16 and 30, and so on up to Pack 8 with 106 and 120, while Pack 9
/// mostly uses 121 and 9999. A row has no key besides its position in the array, and Count is a
/// separate literal that has to match the array length. The file also defines stLoadingTipData, a
/// value record whose constructor stores its five arguments unchanged.
/// </summary>
public class NPCData
{
    /// <summary>
    /// Do not assume a row's numbers from the Pack comment above it, because several rows break
    /// their pack's band. Under Pack 4, "Winter" and "Barbera" use 1 and 9999. Under Pack 5, "Blue
    /// Eyes" uses 31 and 9999. Under Pack 6, "Patrol" uses 76 and 9999. Two Pack 8 rows use 1 and
    /// 120 where the others use 106 and 120. Names also repeat ("Pinkie" and "Epiphany" each appear
    /// twice), so a name does not identify a row. Inserting a row mid-array shifts the index of
    /// every later row. The field is public, static and not readonly, so any code can replace the
    /// array or overwrite elements.
    /// </summary>
    public static stNPCData[] data = new stNPCData []
    {
	new stNPCData("Tinker",                 1,   15, 0, 5, 1, 0, 0, 0, 0)
	,new stNPCData("Gi-Gi",                 1,   15, 0, 3, 1, 0, 0, 0, 0)
	,new stNPCData("Snacky",                1,   15, 0, 4, 0, 2, 0, 0, 0)
	,new stNPCData("Lolli",                 1,   15, 3, 2, 0, 0, 0, 0, 0)
	,new stNPCData("Riot",                  1,   15, 1, 3, 0, 1, 0, 0, 0)
	,new stNPCData("nenetoto",              1,   15, 4, 11, 2,  1, 3, 0, 0)
	,new stNPCData("Rosebud",               1,   15, 0, 4, 1, 0, 0, 0, 0)
	,new stNPCData("Chuckles",              1,   15, 1, 2, 2,  1, 0, 0, 0)
	,new stNPCData("Buster",                1,   15, 2, 5, 4, 0, 1, 0, 0)
	,new stNPCData("Pinkie",                1,   15, 0, 2, 0, 1, 0, 0, 0)
	// Pack 1
	,new stNPCData("Epiphany",              1,  15, 0, 1, 0, 0, 0, 0, 0)
	,new stNPCData("Esquiare",              1,  15, 0, 1, 1, 0, 0, 0, 0)
	,new stNPCData("Fight Club",            1,  15, 0, 1, 2, 0, 0, 0, 0)
	,new stNPCData("Shimjy",                1,  15, 3, 9, 1, 3, 0, 0, 0)
	,new stNPCData("Tank",                  1,  15, 1, 3, 0, 0, 1, 0, 0)
	,new stNPCData("Pinkie",                1,  15, 1, 5, 1, 0, 0, 0, 0)
	,new stNPCData("Seth",                  1,  15, 0, 1, 1, 1, 0, 0, 0)
	,new stNPCData("Black Pearl",           1,  15, 0, 2, 1, 1, 0, 0, 0)
	,new stNPCData("Sarah",                 1,  15, 0, 2, 2, 2, 0, 0, 0)
	,new stNPCData("Pilot",                 1,  15, 1, 4, 1, 0, 1, 0, 0)
	,new stNPCData("Baron",                 1,  15, 4, 6, 3, 1, 1, 0, 0)
	,new stNPCData("Alias",                 1,  15, 0, 3, 2, 0, 0, 0, 0)
	,new stNPCData("Tequila",               1,  15, 1, 1, 0, 0, 0, 0, 0)
	,new stNPCData("Butterfly",             1,  15, 0, 5, 3, 0, 0, 0, 0)
	,new stNPCData("Brambleberry",          1,  15, 3, 2, 2, 3, 0, 0, 0)
	,new stNPCData("Wildberry",             1,  15, 2, 1, 4, 0, 0, 0, 0)
	,new stNPCData("Fiddle",                1,  15, 3, 1, 2, 0, 0, 0, 0)
	,new stNPCData("Whizzy",                1,  15, 1, 3, 3, 0, 0, 0, 0)
	,new stNPCData("Scratch",               1,  15, 4, 4, 2, 2, 0, 0, 0)
	,new stNPCData("Mammoth",               1,  15, 0, 3, 3, 0, 0, 0, 0)
	// Pack 2
	,new stNPCData("LosAngeles",            16, 30, 2, 8, 2, 3, 0, 0, 0)
	,new stNPCData("Sagat",                 16, 30, 1, 7, 1, 2, 0, 0, 0)
	,new stNPCData("Sugar",                 16, 30, 1, 9, 4, 1, 0, 0, 0)
	,new stNPCData("Lala",                  16, 30, 1, 6, 7, 2, 0, 0, 0)
	,new stNPCData("Zerocool",              16, 30, 3, 11, 3, 2, 1, 0, 0)
	,new stNPCData("Iwantyou",              16, 30, 0, 4, 1, 0, 0, 0, 0)
	,new stNPCData("Emerald",               16, 30, 0, 8, 1, 3, 0, 0, 0)
	,new stNPCData("Pebble",                16, 30, 2, 3, 3, 0, 0, 0, 0)
	,new stNPCData("Mastadon",              16, 30, 1, 8, 2, 8, 0, 0, 0)
	,new stNPCData("Arika",                 16, 30, 0, 6, 2, 3, 0, 0, 0)
	,new stNPCData("PB&J",                  16, 30, 3, 9, 3, 3, 0, 0, 0)
	,new stNPCData("Cat’s Eye",              16, 30, 4, 7, 2, 5, 4, 2, 0)
	,new stNPCData("Brandy",                16, 30, 3, 3, 1, 0, 0, 0, 0)
	,new stNPCData("MoonKorea",             16, 30, 0, 2, 0, 0, 0, 0, 0)
	,new stNPCData("Fatalfury",             16, 30, 1, 4, 0, 0, 0, 0, 0)
	,new stNPCData("Darkknight",            16, 30, 1, 7, 2, 2, 0, 0, 0)
	,new stNPCData("Astro",                 16, 30, 3, 7, 3, 2, 3, 0, 0)
	,new stNPCData("Blackberry",            16, 30, 1, 4, 1, 0, 0, 0, 0)
	,new stNPCData("Chef",                  16, 30, 2, 7, 1, 1, 0, 0, 0)
	,new stNPCData("Zi-Zi",                 16, 30, 0, 3, 1, 0, 0, 0, 0)
	,new stNPCData("Sphinx",                16, 30, 1, 6, 2, 4, 0, 0, 0)
	,new stNPCData("Nakgelion",             16, 30, 1, 7, 2, 3, 0, 0, 0)
	,new stNPCData("MiraDale",              16, 30, 2, 6, 2, 4, 0, 0, 0)
	,new stNPCData("Jennifer",              16, 30, 0, 5, 3, 0, 0, 0, 0)
	,new stNPCData("Champ",                 16, 30, 4, 7, 5, 2, 1, 0, 0)
	,new stNPCData("Frontflip",             16, 30, 0, 3, 1, 0, 0, 0, 0)
	,new stNPCData("blueotter77",           16, 30, 0, 2, 1, 0, 0, 0, 0)
	,new stNPCData("nightcrate",            16, 30, 1, 3, 3, 0, 0, 0, 0)
	,new stNPCData("KaiDale",               16, 30, 0, 3, 0, 0, 0, 0, 0)
	,new stNPCData("Dreads",                16, 30, 3, 1, 1, 0, 0, 0, 0)
	// Pack 3
	,new stNPCData("Sugar Plum",            31, 45, 0, 4, 2, 0, 0, 0, 0)
	,new stNPCData("DreamFactory",          31, 45, 3, 6, 1, 3, 0, 0, 0)
	,new stNPCData("Bridge",                31, 45, 2, 8, 2, 4, 0, 0, 0)
	,new stNPCData("Timing",                31, 45, 4, 6, 1, 2, 3, 0, 0)
	,new stNPCData("KangPool",              31, 45, 1, 2, 4, 3, 4, 0, 0)
	,new stNPCData("MagicJ",                31, 45, 4, 5, 2, 2, 0, 0, 0)
	,new stNPCData("Sherry",                31, 45, 2, 7, 4, 4, 0, 0, 0)
	,new stNPCData("Scavenger",             31, 45, 4, 9, 6, 3, 4, 0, 0)
	,new stNPCData("Soda Pop",              31, 45, 1, 10, 2, 1, 0, 0, 0)
	,new stNPCData("MaxWen",                31, 45, 1, 8, 4, 1, 0, 0, 0)
	,new stNPCData("Pharoah",               31, 45, 3, 9, 5, 2, 0, 0, 0)
	,new stNPCData("Dumpling",              31, 45, 3, 6, 5, 5, 0, 0, 0)
	,new stNPCData("8-track",               31, 45, 0, 4, 3, 0, 0, 0, 0)
	,new stNPCData("Lock Stock",            31, 45, 2, 9, 5, 3, 0, 0, 0)
	,new stNPCData("Deck",                  31, 45, 0, 8, 2, 4, 0, 0, 0)
	,new stNPCData("Navigator",             31, 45, 4, 7, 5, 3, 0, 0, 0)
	,new stNPCData("TaviDale",              31, 45, 1, 6, 3, 3, 0, 0, 0)
	,new stNPCData("Vice",                  31, 45, 0, 9, 3, 2, 0, 0, 0)
	,new stNPCData("Twizzler",              31, 45, 0, 8, 5, 3, 0, 0, 0)
	,new stNPCData("Panax",                 31, 45, 1, 2, 3, 4, 0, 0, 0)
	,new stNPCData("MB&GHOUT",              31, 45, 1, 1, 3, 1, 0, 0, 0)
	,new stNPCData("Maple",                 31, 45, 3, 4, 3, 5, 5, 4, 0)
	,new stNPCData("Green Thumb",           31, 45, 1, 4, 1, 1, 0, 0, 0)
	,new stNPCData("Hard-Drive",            31, 45, 2, 3, 2, 3, 3, 0, 0)
	,new stNPCData("Bomber",                31, 45, 3, 9, 4, 4, 0, 0, 0)
	,new stNPCData("Cardinal",              31, 45, 4, 10, 1, 3, 5, 0, 0)
	,new stNPCData("Sisyaa",                31, 45, 3, 7, 7, 7, 7, 0, 0)
	,new stNPCData("Eclipse",               31, 45, 4, 8, 5, 3, 3, 0, 0)
	,new stNPCData("Hoover",                31, 45, 2, 8, 3, 6, 2, 0, 0)
	,new stNPCData("Boomstick",             31, 45, 4, 7, 2, 7, 1, 2, 0)
	// Pack 4
	,new stNPCData("Amphibian",             46, 60, 3, 3, 0, 0, 0, 0, 0)
	,new stNPCData("Cannon",                46, 60, 4, 3, 3, 5, 4, 0, 0)
	,new stNPCData("Chopper",               46, 60, 2, 6, 5, 4, 3, 0, 0)
	,new stNPCData("Winter",                1,  9999, 4, 7, 7, 3, 3, 0, 0)
	,new stNPCData("Iron",                  46, 60, 1, 4, 2, 5, 3, 0, 0)
	,new stNPCData("Troubleshoot",          46, 60, 0, 8, 3, 3, 0, 0, 0)
	,new stNPCData("Peanut",                46, 60, 3, 8, 5, 8, 8, 0, 0)
	,new stNPCData("Barbera",               1,  9999, 4, 7, 5, 7, 3, 2, 0)
	,new stNPCData("Glitter",               46, 60, 0, 4, 2, 3, 0, 0, 0)
	,new stNPCData("Rocket",                46, 60, 3, 5, 3, 3, 0, 0, 0)
	,new stNPCData("Lollipop",              46, 60, 3, 8, 7, 2, 5, 0, 0)
	,new stNPCData("General",               46, 60, 1, 7, 3, 5, 4, 0, 0)
	,new stNPCData("Sling",                 46, 60, 3, 9, 7, 7, 3, 5, 0)
	,new stNPCData("Suzy",                  46, 60, 3, 7, 3, 4, 0, 0, 0)
	,new stNPCData("Noreply",               46, 60, 0, 2, 2, 1, 0, 0, 0)
	,new stNPCData("Kwonzie",               46, 60, 1, 8, 4, 4, 2, 0, 0)
	,new stNPCData("Merlot",                46, 60, 4, 7, 10,6, 7, 3, 0)
	,new stNPCData("Diablo",                46, 60, 3, 3, 2, 0, 0, 0, 0)
	,new stNPCData("Knight",                46, 60, 2, 6, 5, 4, 3, 4, 0)
	,new stNPCData("Hemingway",             46, 60, 4, 10, 5, 5, 0, 0, 0)
	,new stNPCData("DJ Tomato",             46, 60, 3, 2, 4, 0, 0, 0, 0)
	,new stNPCData("Noodle",                46, 60, 4, 4, 3, 0, 0, 0, 0)
	,new stNPCData("WMD",                   46, 60, 3, 3, 3, 7, 4, 0, 0)
	,new stNPCData("Uncle",                 46, 60, 4, 4, 4, 0, 0, 0, 0)
	,new stNPCData("Trigger",               46, 60, 4, 4, 5, 5, 2, 0, 0)
	,new stNPCData("Breakdance",            46, 60, 4, 10,7, 4, 3, 3, 0)
	,new stNPCData("Apple",                 46, 60, 2, 5, 4, 5, 3, 0, 0)
	,new stNPCData("Darklady",              46, 60, 2, 9, 6, 4, 1, 0, 0)
	,new stNPCData("Silver",                46, 60, 3, 9, 8, 5, 3, 1, 0)
	,new stNPCData("GD",                    46, 60, 0, 6, 5, 5, 0, 0, 0)
	// Pack 5
	,new stNPCData("Yummy",                 61, 75, 2, 3, 3, 2, 2, 0, 0)
	,new stNPCData("Butch",                 61, 75, 3, 9, 7, 5, 3, 1, 0)
	,new stNPCData("Ladygirl",              61, 75, 4, 9, 8, 4, 3, 5, 0)
	,new stNPCData("Governor",              61, 75, 3, 8, 7, 4, 2, 2, 6)
	,new stNPCData("Basecamp",              61, 75, 2, 5, 5, 3, 5, 0, 0)
	,new stNPCData("9200",                  61, 75, 1, 9, 6, 4, 0, 0, 0)
	,new stNPCData("Doodle",                61, 75, 0, 7, 4, 1, 0, 0, 0)
	,new stNPCData("Boomerang",             61, 75, 2, 9, 9, 7, 3, 3, 0)
	,new stNPCData("Subwoofer",             61, 75, 1, 8, 9, 4, 7, 0, 0)
	,new stNPCData("Bubbles",               61, 75, 2, 7, 4, 6, 4, 0, 0)
	,new stNPCData("Tator Tot",             61, 75, 1, 5, 6, 8, 4, 0, 0)
	,new stNPCData("Champagne",             61, 75, 2, 6, 7, 3, 6, 0, 0)
	,new stNPCData("Epiphany",              61, 75, 2, 6, 3, 7, 5, 0, 0)
	,new stNPCData("Peaches",               61, 75, 4, 3, 4, 5, 3, 3, 3)
	,new stNPCData("Blue Eyes",             31, 9999, 3, 8, 3, 6, 1, 1, 0)
	,new stNPCData("Bitsy",                 61, 75, 2, 9, 10,7, 3, 0, 0)
	,new stNPCData("The Queen",             61, 75, 4, 9, 9, 6, 2, 2, 0)
	,new stNPCData("Sapphire",              61, 75, 3, 9, 6, 7, 5, 5, 0)
	,new stNPCData("Newton",                61, 75, 3, 7, 2, 5, 4, 4, 0)
	,new stNPCData("2-bit",                 61, 75, 2, 6, 8, 7, 2, 0, 0)
	,new stNPCData("Senior",                1,  9999, 1, 5, 5, 3, 5, 0, 0)
	,new stNPCData("Judge",                 61, 75, 1, 9, 6, 9, 0, 0, 0)
	,new stNPCData("Sansung",               61, 75, 4, 6, 7, 3, 0, 0, 0)
	,new stNPCData("Boomer",                61, 75, 3, 9, 8, 7, 3, 3, 0)
	,new stNPCData("Captian",               61, 75, 0, 2, 4, 0, 0, 0, 0)
	,new stNPCData("Herald",                1,  9999, 3, 8, 6, 3, 4, 1, 0)
	,new stNPCData("French Fry",            61, 75, 4, 8, 7, 3, 3, 3, 0)
	,new stNPCData("Vanessa",               61, 75, 2, 9, 7, 4, 8, 0, 0)
	,new stNPCData("Lady Luck",             1,  9999, 1, 7, 3, 3, 3, 0, 0)
	,new stNPCData("Indominus",              1, 9999, 0, 3, 1, 0, 0, 0, 0)
	// Pack 6
	,new stNPCData("Heart",                 76, 90, 3, 7, 6, 4, 5, 0, 0)
	,new stNPCData("Genghis",               76, 90, 2, 10, 5, 3, 4, 0, 0)
	,new stNPCData("Patton",                76, 90, 4, 8, 6, 3, 5, 3, 4)
	,new stNPCData("Ethan",                 76, 90, 3, 8, 7, 5, 6, 3, 0)
	,new stNPCData("Outlander",             76, 90, 1, 7, 1, 4, 7, 0, 0)
	,new stNPCData("Outlaw",                76, 90, 4, 8, 3, 6, 2, 5, 0)
	,new stNPCData("MeenyMinyMoe",          76, 90, 2, 5, 8, 3, 1, 0, 0)
	,new stNPCData("Waffle",                76, 90, 3, 6, 7, 7, 5, 3, 0)
	,new stNPCData("Patrol",                76, 9999, 0, 5, 3, 2, 0, 0, 0)
	,new stNPCData("Crystal",               76, 9999, 3, 7, 5, 7, 5, 3, 0)
	,new stNPCData("The Third",             76, 90, 4, 6, 5, 8, 3, 4, 7)
	,new stNPCData("Kickback",              76, 90, 1, 5, 7, 3, 6, 0, 0)
	,new stNPCData("NS YoonG",              76, 90, 3, 10, 6,7, 4, 8, 0)
	,new stNPCData("Venus",                 76, 90, 1, 7, 8, 6, 7, 0, 0)
	,new stNPCData("Pancake",               76, 90, 4, 7, 9, 5, 8, 3, 0)
	,new stNPCData("Bronze One",            76, 90, 4, 8, 9, 5, 2, 3, 6)
	,new stNPCData("Thunderbird",           76, 90, 2, 6, 8, 3, 3, 0, 0)
	,new stNPCData("Code Master",           76, 90, 3, 9, 5, 4, 1, 0, 0)
	,new stNPCData("Firefly",               76, 90, 1, 9, 7, 4, 2, 0, 0)
	,new stNPCData("Diesel",                76, 90, 4, 7, 8, 5, 4, 1, 2)
	,new stNPCData("Mulberry",              76, 90, 2, 8, 7, 2, 9, 0, 0)
	,new stNPCData("Moonstone",             76, 90, 3, 8, 9, 4, 6, 2, 0)
	,new stNPCData("Warriors",              76, 90, 3, 9, 6, 8, 5, 3, 0)
	,new stNPCData("Hurricane",             76, 9999, 1, 4, 4, 4, 4, 0, 0)
	,new stNPCData("Centurion",             76, 90, 2, 6, 2, 4, 0, 0, 0)
	,new stNPCData("Broncos",               76, 90, 3, 6, 6, 5, 6, 3, 0)
	,new stNPCData("Giggles",               76, 90, 4, 6, 2, 5, 4, 2, 5)
	,new stNPCData("Baal",                  76, 90, 2, 8, 8, 4, 4, 0, 0)
	,new stNPCData("Valentine",             76, 90, 0, 8, 5, 4, 0, 0, 0)
	,new stNPCData("Bitsy Boo",             76, 90, 3, 8, 5, 6, 3, 0, 0)
	// Pack 7
	,new stNPCData("Cool-Whip",             91, 105, 3, 8, 7, 4, 3, 2, 0)
	,new stNPCData("Hyral",                 91, 105, 2, 7, 4, 5, 6, 0, 0)
	,new stNPCData("The Keys",              91, 105, 4, 7, 6, 2, 3, 1, 3)
	,new stNPCData("Picasso",               91, 9999, 3, 4, 3, 2, 2, 1, 0)
	,new stNPCData("Tic Tac",               91, 9999, 1, 4, 4, 2, 2, 0, 0)
	,new stNPCData("Jetta",                 91, 105, 4, 11, 8,3, 4, 2, 5)
	,new stNPCData("Half-Pipe",             91, 105, 2, 7, 4, 4, 3, 2, 0)
	,new stNPCData("Ghost",                 91, 105, 3, 10, 9,7, 3, 1, 0)
	,new stNPCData("Nobel Prize",           91, 105, 1, 9, 8, 7, 3, 0, 0)
	,new stNPCData("Black Magic",           91, 105, 3, 9, 4, 7, 4, 3, 0)
	,new stNPCData("Aquamarine",            91, 105, 4, 7, 5, 8, 5, 2, 0)
	,new stNPCData("Sisya",                 91, 9999,4, 7, 8, 4, 3, 5, 2)
	,new stNPCData("Bishop",                91, 105, 3, 6, 9, 7, 6, 4, 0)
	,new stNPCData("JiaRowe",               91, 9999,1, 5, 3, 4, 5, 0, 0)
	,new stNPCData("Frostbite",             91, 105, 2, 7, 9,3, 5, 2, 0)
	,new stNPCData("Simpsons",              91, 105, 4, 9, 5, 4, 3, 2, 5)
	,new stNPCData("Cheeto",                91, 9999,3, 7, 7, 7, 1, 1, 0)
	,new stNPCData("Sentinel",              91, 105, 3, 9, 5, 6, 1, 3, 0)
	,new stNPCData("Ladybird",              91, 105, 3, 8, 11, 5, 2, 0, 0)
	,new stNPCData("Matrix",                91, 105, 4, 7, 5, 7, 3, 4, 3)
	,new stNPCData("Zodiac",                91, 105, 2, 6, 7, 5, 4, 0, 0)
	,new stNPCData("Jessika",               91, 105, 3, 8, 5, 4, 3, 2, 0)
	,new stNPCData("Corsair",               91, 105, 3, 7, 4, 5, 6, 2, 0)
	,new stNPCData("Napoleon",              91, 105, 1, 9, 8, 9, 0, 0, 0)
	,new stNPCData("The Specialist",        91, 105, 3, 6, 4, 5, 6, 3, 2)
	,new stNPCData("Pink",                  91, 105, 3, 8, 8, 7, 5, 2, 0)
	,new stNPCData("Bullseye",              91, 105, 4, 5, 3, 5, 2, 3, 1)
	,new stNPCData("Sunstone",              91, 9999,0, 8, 5, 4, 0, 0, 0)
	,new stNPCData("Brown Sugar",           91, 105, 3, 9, 5, 7, 3, 4, 0)
	,new stNPCData("Mooch",                 91, 9999,2, 4, 4, 4, 4, 0, 0)
	// Pack 8
	,new stNPCData("Twinkle",               106, 120, 3, 7, 7,4, 3, 2, 0)
	,new stNPCData("Dorothy",               106, 120, 4, 9, 8,9,11, 0, 0)
	,new stNPCData("Ashley",                106, 120, 4, 8, 7,3, 3, 5, 2)
	,new stNPCData("Dollface",              106, 120, 3, 9, 9,5, 8, 3, 0)
	,new stNPCData("Undertaker",            106, 120, 1, 7, 6,4, 4, 0, 0)
	,new stNPCData("BTS Tavi",              1,   120, 4, 4, 6,3, 4, 2, 5)
	,new stNPCData("Mayhem",                106, 120, 3, 7, 4, 8, 4, 5, 0)
	,new stNPCData("Twister",               106, 120, 4, 7, 4, 5, 3, 1, 0)
	,new stNPCData("Inspector",             106, 120, 1, 9, 8, 4, 3, 0, 0)
	,new stNPCData("Yoori",                 106, 120, 3, 6, 7, 5, 3, 1, 0)
	,new stNPCData("Lumberjack",            106, 120, 4, 6, 5, 4, 5, 2, 0)
	,new stNPCData("Crusher",               106, 120, 4, 11, 8,4, 5, 1, 9)
	,new stNPCData("Samuel",                106, 120, 3, 8, 4, 4, 6, 2, 0)
	,new stNPCData("Dorito",                106, 120, 1, 4, 5, 2, 2, 0, 0)
	,new stNPCData("Balbnis",               106, 120, 2, 7, 3, 6, 5, 4, 0)
	,new stNPCData("Canine",                106, 120, 4, 6, 7, 4, 3, 2, 2)
	,new stNPCData("Serpentine",            106, 120, 3, 6, 7,7, 5, 2, 0)
	,new stNPCData("Chardonnay",            106, 120, 4, 7, 4, 2, 3, 5, 0)
	,new stNPCData("Froggy",                106, 120, 1, 5, 3, 5, 2, 0, 0)
	,new stNPCData("Sparkles",              106, 120, 4, 8, 7, 2, 3, 4, 1)
	,new stNPCData("Kalos",                 106, 120, 2, 7, 3, 5, 5, 0, 0)
	,new stNPCData("Rubio",                 106, 120, 4, 5, 4, 4, 4, 2, 0)
	,new stNPCData("Bonbon",                106, 120, 3, 4, 3, 4, 2, 2, 0)
	,new stNPCData("EXO Mira",              1,   120, 4, 8, 7,6, 5, 5, 8)
	,new stNPCData("Bourbon",               106, 120, 4, 4, 7,5, 3, 3, 4)
	,new stNPCData("Mustang",               106, 120, 3, 4, 5,4, 4, 2, 0)
	,new stNPCData("Dahlia",                106, 120, 3, 8, 4,6, 2, 3, 5)
	,new stNPCData("Golden Girl",           106, 120, 2, 9, 5, 9, 9, 0, 0)
	,new stNPCData("LYNISIA",               106, 120, 3, 7, 6,5, 3, 4, 0)
	,new stNPCData("Copycat",               106, 120, 3, 6, 3, 4, 4, 0, 0)
	// Pack 9
	,new stNPCData("Gunslinger",            121,  9999, 4, 5, 2, 1, 0, 0, 0)
	,new stNPCData("Trinity",               121,  9999, 4, 8, 1, 3, 0, 0, 0)
	,new stNPCData("Fire Sign",             121,  9999, 2, 8, 2, 4, 0, 0, 0)
	,new stNPCData("Mira&Tavi",             1,    9999, 2, 7, 3, 2, 1, 0, 0)
	,new stNPCData("Tinkerbell",            121,  9999, 4, 6, 7, 5, 3, 1, 0)
	,new stNPCData("Baker",                 121,  9999, 0, 5, 2, 0, 0, 0, 0)
	,new stNPCData("Opaline",               121,  9999, 4, 6, 4, 4, 0, 0, 0)
	,new stNPCData("Tribune",               121,  9999, 3, 8, 6, 3, 4, 3, 0)
	,new stNPCData("Einstein",              121,  9999, 4, 6, 2, 1, 0, 0, 0)
	,new stNPCData("The Pro",               121,  9999, 1, 8, 4, 1, 0, 0, 0)
	,new stNPCData("Colonel",               121,  9999, 0, 3, 5, 2, 0, 0, 0)
	,new stNPCData("Jangbal",               121,  9999, 3, 6, 5, 3, 0, 0, 0)
	,new stNPCData("Gunbuster",             121,  9999, 3, 4, 3, 0, 0, 0, 0)
	,new stNPCData("Renegade",              121,  9999, 2, 5, 5, 9, 0, 0, 0)
	,new stNPCData("Vivi",                  121,  9999, 0, 8, 2, 4, 0, 0, 0)
	,new stNPCData("Mr. Ang",               121,  9999, 3, 7, 5, 3, 0, 0, 0)
	,new stNPCData("Goobers",               121,  9999, 1, 6, 3, 3, 0, 0, 0)
	,new stNPCData("Meatball",              121,  9999, 4, 7, 3, 2, 0, 0, 0)
	,new stNPCData("Tornado",               121,  9999, 0, 2, 5, 3, 0, 0, 0)
	,new stNPCData("Devil",                 121,  9999, 1, 3, 3, 4, 0, 0, 0)
	,new stNPCData("Jaina",                 121,  9999, 1, 4, 3, 1, 0, 0, 0)
	,new stNPCData("HANDEE",                1,    9999, 3, 4, 2, 5, 3, 2, 0)
	,new stNPCData("Professor",             121,  9999, 1, 4, 1, 1, 0, 0, 0)
	,new stNPCData("Coma",                  121,  9999, 2, 7, 2, 3, 1, 0, 0)
	,new stNPCData("Cutlass",               121,  9999, 3, 4, 4, 4, 2, 0, 0)
	,new stNPCData("QRW",                   121,  9999, 4, 7, 6, 2, 2, 0, 0)
	,new stNPCData("Shigeru",               121,  9999, 3, 7, 5, 4, 3, 0, 0)
	,new stNPCData("Taemo",                 1,    9999, 4, 5, 7, 1, 2, 0, 0)
	,new stNPCData("Sarah",                 121,  9999, 2, 8, 3, 4, 2, 0, 0)
	,new stNPCData("Luminous",              121,  9999, 3, 5, 5, 3, 1, 2, 5)
    };
    /// <summary>
    /// Hand-kept literal that matches the rows above: 10 before the Pack 1 comment, 20 in Pack 1,
    /// and 30 in each of Packs 2 to 9, so 10 + 20 + 8 × 30 = 270. Nothing links it to data.Length,
    /// so adding or removing a row means changing this number too. If a loop runs from 0 to Count
    /// over an array that is now shorter, it throws IndexOutOfRangeException at the first missing
    /// index. If the array is now longer, the extra rows at the end are never visited. It is a
    /// writable static field rather than a const, so other code can reassign it at run time.
    /// </summary>
    public static int Count = 270;

}

/// <summary>
/// 로딩 팁 데이터
/// </summary>
public struct stLoadingTipData
{
    /// <summary>
    /// Stored exactly as passed, so null or an empty string is kept as is. An instance that was
    /// never constructed, such as an unassigned array element or default(stLoadingTipData), holds
    /// null here.
    /// </summary>
    public string	sprite_name;
    /// <summary>
    /// Taken from pin_stage_ with no range check and no comparison against min_stage or max_stage.
    /// It is 0 in a default instance.
    /// </summary>
    public int		pin_stage;
    /// <summary>
    /// Nothing enforces min_stage &lt;= max_stage. For example, passing min_stage_ = 10 and
    /// max_stage_ = 5 stores both values exactly as given, and any ordering rule is left to whoever
    /// reads them.
    /// </summary>
    public int		min_stage;
    /// <summary>
    /// Read together with min_stage. Like every int field here, it is 0 in a default instance, so a
    /// tip that was never constructed has min_stage and max_stage both equal to 0.
    /// </summary>
    public int		max_stage;
    /// <summary>
    /// Keeps the caller's string reference without trimming or checking it. Strings are immutable,
    /// so later changes elsewhere cannot alter the stored text.
    /// </summary>
    public string	text;

    /// <summary>
    /// Takes one argument per field in declaration order and assigns each one to the field of the
    /// same name without the trailing underscore. The underscore keeps the parameters from hiding
    /// the fields, so no this. prefix is needed. For example, new stLoadingTipData("a", 2, 1, 5,
    /// "b") gives sprite_name "a", pin_stage 2, min_stage 1, max_stage 5 and text "b". Because the
    /// type is a struct, assigning an instance to another variable copies all five fields, and
    /// changing the copy leaves the original untouched. If you add a field, also add an assignment
    /// here; otherwise this constructor does not set it.
    /// </summary>
    public stLoadingTipData(
		string sprite_name_, 
		int pin_stage_,
		int min_stage_, 
		int max_stage_, 
		string text_)
    {
        // The five assignments can run in any order, because each one writes a different field
        // from its own parameter and none reads another field.
        sprite_name		= sprite_name_;
        pin_stage		= pin_stage_;
        min_stage		= min_stage_;
        max_stage		= max_stage_;
        // text_ is the last parameter and text is the last declared field, so a call's arguments
        // line up with the field list from top to bottom.
        text			= text_;
    }
}
