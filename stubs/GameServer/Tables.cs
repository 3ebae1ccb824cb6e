// Stand-in for the game's server (a plain one): its small in-code tables (costs, shops, gamble
// boards, rewards, coupons), sized as the client reads them. Item, character and level rows copy
// the client's own tables (ItemData, CharacterData, Constants, UserLevelData).
using System.Text.Json.Nodes;

namespace GameServer;

public static class Tables
{
    // Starting values of a new user (plus character 0 owned and main, stage 0 open, three gifts).
    public static int StartGold = 5000, StartDiamonds = 500, StartPoints = 100, StartCapsules = 5;
    public const int MaxHeart = 5;
    public const int StagesPerLock = 15;        // one map segment; stage_lock moves by this much

    // Config values (/v2/config).
    public static int HeartRegenInterval = 600; // seconds per heart
    public static int CashGambleCost = 50;      // diamonds
    public static int PointGambleCost = 100;    // points
    public static int ContinueCost = 30;        // diamonds per revive
    public static int UnlockStageCost = 300;    // diamonds
    public static int StageLimit = 30;          // androidStageLimit: the highest stage_lock that has stages
    public static int LatestVersion = 1;        // androidLatestVersion: the newest app's version code
    public static int SpecialStorePrice = 3500; // diamonds (SpecialStorePopup checks the same)
    public const int RentHours = 1;             // a charged (rented) character lasts this long
    public const int SendPointReward = 10, InviteReward = 1000, ReviewReward = 30;

    public static Goods[] RankingRewards = { new("cash", 100), new("cash", 50), new("gold", 5000) };
    public static Goods[] TimeRankingRewards = { new("cash_gamble_ticket", 3), new("cash_gamble_ticket", 2), new("point_gamble_ticket", 1) };

    /// <summary>30 days: a week's pattern that grows each week, with a diamond prize on day 30.</summary>
    public static Goods[] AttendanceRewards = Enumerable.Range(0, 30).Select(i =>
    {
        int w = i / 7 + 1;
        if (i == 29) return new Goods("cash", 100);
        return (i % 7) switch
        {
            0 => new Goods("gold", 1000 * w),
            1 => new Goods("heart", 2),
            2 => new Goods("magic_capsule", 2 * w),
            3 => new Goods("point", 100 * w),
            4 => new Goods("cash", 10 * w),
            5 => new Goods("point_gamble_ticket", 1),
            _ => new Goods("cash_gamble_ticket", 1),
        };
    }).ToArray();

    /// <summary>Given once a day at sign-in when set (none by default); sent as login_event_item.</summary>
    public static Goods LoginEventItem;

    /// <summary>Shown on the map on stages not yet cleared; given on the first clear.</summary>
    public static Dictionary<int, Goods> StageRewards = new()
    {
        [4] = new("magic_capsule", 3), [9] = new("cash", 30), [14] = new("cash_gamble_ticket", 1),
        [29] = new("gold", 5000), [44] = new("heart", 5),
    };

    public static Goods[] CashGamble =
    {
        new("gold", 3000), new("cash", 30), new("magic_capsule", 3), new("heart", 5),
        new("item", 9, 1), new("gold", 10000), new("cash_gamble_ticket", 1), new("magic_capsule", 10),
    };
    public static Goods[] PointGamble =
    {
        new("gold", 500), new("heart", 1), new("point", 50), new("item", 0, 1),
        new("magic_capsule", 1), new("gold", 1500), new("point_gamble_ticket", 1), new("item", 8, 1),
    };
    public static Goods[] FreeGifts = { new("gold", 500), new("heart", 1), new("magic_capsule", 1), new("point", 30) };
    public static Goods[] SpecialStore = { new("gold", 50000), new("magic_capsule", 30), new("cash_gamble_ticket", 5), new("item", 10, 3) };

    /// <summary>Coupon codes for /coupons/{code}: each puts its gift in the box, once per user.</summary>
    public static Dictionary<string, Goods> Coupons = new() { ["WELCOME100"] = new("cash", 100), ["GOLDRUSH"] = new("gold", 5000) };
    /// <summary>The barcode code shown by the coupon gift a new user finds in the box.</summary>
    public const string BoxCouponCode = "880012345678";

    /// <summary>The prize the locally built stage wheel shows in each slot (GameManager.BuildStageGamble).</summary>
    public static Goods StageGamble(int stageId, int slot)
    {
        int s = stageId + 1;
        return slot switch
        {
            0 or 4 or 6 => new Goods("heart", 1),
            2 => new Goods("heart", 2),
            1 => new Goods("gold", Math.Min(s * 15, 3000)),
            3 or 5 => new Goods("gold", Math.Min(s * 10, 2000)),
            _ => new Goods("gold", Math.Min(s * 10, 1000)),
        };
    }

    // ItemData: price and currency (1 diamonds, 2 gold) of items 0..17; price 0 cannot be bought.
    public static readonly int[] ItemPrices = { 1000, 800, 500, 700, 500, 500, 1000, 40, 60, 900, 1200, 0, 0, 0, 0, 40, 800, 0 };
    public static readonly int[] ItemCurrency = { 2, 2, 2, 2, 2, 2, 2, 1, 1, 2, 2, 2, 2, 2, 2, 1, 2, 2 };

    // CharacterData rows 0..4: max level, max skill level, buy price (diamonds), rent price, rent in gold?
    public static readonly int[] CharMaxLevel = { 15, 20, 25, 25, 30 };
    public static readonly int[] CharMaxSkill = { 5, 10, 15, 20, 30 };
    public static readonly int[] CharBuyPrice = { 0, 600, 800, 1400, 2000 };
    public static readonly int[] CharRentPrice = { 0, 4000, 100, 140, 250 };
    public static readonly bool[] CharRentGold = { true, true, false, false, false };

    // Constants.kCharacterUpgradeCosts (by current level - 1) and kSkillUpgradeCosts (by current skill level), gold.
    public static readonly int[] UpgradeCosts = { 200, 600, 1000, 1400, 1800, 2600, 3400, 4200, 5000, 5800, 6600, 7400, 8200, 9000, 9800, 10800, 11800, 12800, 13800, 14800, 15800, 16800, 17800, 18800, 19800, 21300, 22800, 24300, 25800, 27300 };
    public static readonly int[] SkillCosts = { 100, 300, 500, 700, 900, 1300, 1700, 2100, 2500, 2900, 3300, 3700, 4100, 4500, 4900, 5400, 5900, 6400, 6900, 7400, 7900, 8400, 8900, 9400, 9900, 10700, 11500, 12300, 13100, 14000 };

    // UserLevelData: total exp for level n+1 (row n) and the reward of reaching it, "exp:type:value:quantity".
    const string LevelRows =
        "0:gold:0:1,150:item:0:1,455:item:1:1,786:item:2:1,1163:point_gamble_ticket:1:1,1602:magic_capsule:3:1,2123:cash_gamble_ticket:1:1," +
        "2742:item:3:1,3479:point:200:1,4350:cash:1:1,5733:gold:1000:1,7008:item:0:1,8485:item:1:1,10182:item:2:1,12120:point_gamble_ticket:1:1," +
        "14317:magic_capsule:2:1,16792:cash_gamble_ticket:1:1,19565:item:3:1,22654:point:200:1,27710:cash:2:1,31727:gold:1500:1,36142:item:0:1," +
        "40975:item:1:1,48967:item:2:1,55035:point_gamble_ticket:1:1,61610:magic_capsule:3:1,76350:cash_gamble_ticket:1:1,97584:item:3:1," +
        "108098:point:400:1,137535:cash:3:1,171429:gold:2000:1,207042:item:0:1,240461:item:1:1,277663:item:2:1,310745:point_gamble_ticket:1:1," +
        "346741:magic_capsule:3:1,385820:cash_gamble_ticket:1:1,428155:item:3:1,473924:point:400:1,547650:cash:3:1,589604:gold:3000:1," +
        "661854:item:0:1,725294:item:1:1,793232:item:2:1,917828:point_gamble_ticket:1:1,1054432:magic_capsule:5:1,1203744:cash_gamble_ticket:1:1," +
        "1387505:item:3:1,1588121:point:500:1,1854060:cash:3:1,2144576:gold:4000:1,2300500:magic_capsule:5:1,2634718:cash_gamble_ticket:1:1," +
        "2997240:heart:5:1,3199428:point_gamble_ticket:1:1,3612254:magic_capsule:5:1,3845684:cash_gamble_ticket:1:1,4276022:item:10:1," +
        "4541620:point:500:1,5066370:cash:3:1,5628779:gold:5000:1,6275964:magic_capsule:5:1,6920894:cash_gamble_ticket:1:1,7608573:heart:5:1," +
        "8340743:point_gamble_ticket:1:1,9174112:magic_capsule:5:1,10060663:cash_gamble_ticket:1:1,11062595:item:10:1,12127329:cash:3:1," +
        "13322890:magic_capsule:5:1,14591842:gold:5000:1,15936918:item:15:1,17360900:cash_gamble_ticket:1:2,18866617:magic_capsule:7:1," +
        "20456948:cash:3:1,22134816:gold:10000:1,23903198:item:7:3,25765112:cash_gamble_ticket:1:3,27723631:magic_capsule:10:1,29781870:cash:5:1";

    static readonly (int exp, Goods reward)[] Levels = LevelRows.Split(',').Select(r =>
    {
        var f = r.Split(':');
        int v = int.Parse(f[2]), q = int.Parse(f[3]);
        // Counted goods other than items take value x quantity (e.g. two lots of one ticket).
        return (int.Parse(f[0]), f[1] == "item" ? new Goods("item", v, q) : new Goods(f[1], v * q));
    }).ToArray();

    public static int LevelFor(int exp) => Math.Max(1, Levels.Count(l => l.exp <= exp));
    public static Goods LevelReward(int level) => Levels[Math.Clamp(level - 1, 0, Levels.Length - 1)].reward;

    // Shops: diamond packs (store.google, one per Constants.skus), gold packs priced in diamonds, item shop.
    // The store product ids end as the client's Constants.skus do (dia_<n>); no purchase is ever verified here.
    public static readonly string[] Skus = { "dia_1100", "dia_3300", "dia_11000", "dia_33000", "dia_55000", "dia_110000" };
    static readonly double[] CashPrices = { 0.99, 2.99, 9.99, 29.99, 49.99, 99.99 };
    static readonly int[] CashQuantity = { 100, 300, 1000, 3000, 5000, 10000 }, CashBonus = { 0, 30, 150, 600, 1250, 3000 };

    /// <summary>Gold packs: productId, price in diamonds, gold, bonus gold.</summary>
    public static readonly (int id, int price, int quantity, int bonus)[] GoldPacks =
        { (101, 50, 5000, 0), (102, 100, 10000, 1000), (103, 300, 30000, 5000), (104, 500, 50000, 10000), (105, 1000, 100000, 30000) };

    /// <summary>Item shop: productId, price, currency (1 diamonds, 2 gold, 3 points, 4 capsules), goods, limited.</summary>
    public static readonly (int id, int price, int currency, Goods[] goods, bool limited)[] ItemShop =
    {
        (1, 10, 1, new[] { new Goods("heart", 5) }, false),
        (2, 25, 1, new[] { new Goods("heart", 15) }, false),
        (3, 100, 3, new[] { new Goods("heart", 1) }, false),
        (4, 1000, 2, new[] { new Goods("item", 0, 1) }, false),
        (5, 150, 1, new[] { new Goods("cash_gamble_ticket", 1) }, false),
        (6, 200, 1, new[] { new Goods("decoration", 0), new Goods("gold", 1000) }, true),
    };

    /// <summary>Running events (none by default): group "shop_cash" or "shop_gold" and its end (UTC). While one runs,
    /// its shop's packs give an event bonus of a tenth of their quantity.</summary>
    public static List<(string group, DateTime end)> Events = new();

    public static int EventBonus(string group, int quantity, DateTime now) => Events.Any(e => e.group == group && e.end > now) ? quantity / 10 : 0;

    public static JsonArray EventsJson(DateTime now) =>
        Arr(Events.Where(e => e.end > now).Select(e => (JsonNode)new JsonObject { ["group"] = e.group, ["time_left"] = (int)(e.end - now).TotalSeconds }));

    static JsonArray Arr(IEnumerable<JsonNode> xs) => new JsonArray(xs.ToArray());

    public static JsonObject ShopJson(DateTime now) => new JsonObject
    {
        ["store"] = new JsonObject
        {
            ["google"] = Arr(Skus.Select((sku, i) => (JsonNode)new JsonObject
            {
                ["productId"] = 201 + i, ["price"] = CashPrices[i], ["currency"] = "USD", ["quantity"] = CashQuantity[i],
                ["bonus"] = CashBonus[i], ["event_bonus"] = EventBonus("shop_cash", CashQuantity[i], now), ["limited"] = false, ["sku"] = sku,
            })),
        },
        ["gold"] = Arr(GoldPacks.Select(p => (JsonNode)new JsonObject
        {
            ["productId"] = p.id, ["price"] = p.price, ["quantity"] = p.quantity, ["bonus"] = p.bonus, ["event_bonus"] = EventBonus("shop_gold", p.quantity, now), ["limited"] = false,
        })),
        ["items"] = Arr(ItemShop.Select(p => (JsonNode)new JsonObject
        {
            ["productId"] = p.id, ["price"] = p.price, ["currency"] = p.currency, ["spriteId"] = p.id,
            ["items"] = Arr(p.goods.Select(g => (JsonNode)g.ToJson())), ["limited"] = p.limited,
        })),
    };

    public static JsonObject ConfigJson(DateTime now)
    {
        var o = new JsonObject
        {
            ["datestr"] = Routes.Iso(now),
            ["cash_gamble_costs"] = CashGambleCost, ["point_gamble_costs"] = PointGambleCost,
            ["game_continue_costs"] = ContinueCost, ["androidStageLimit"] = StageLimit,
            ["unlock_stage_costs"] = UnlockStageCost, ["heart_regen_interval"] = HeartRegenInterval,
            ["androidGameMessage"] = "Welcome to the kitchen!", ["androidLatestVersion"] = LatestVersion,
            ["attendanceRewards"] = Arr(AttendanceRewards.Select(g => (JsonNode)g.ToJson())),
        };
        for (int i = 0; i < 3; i++)
        {
            o["rankingReward" + (i + 1)] = RankingRewards[i].ToJson();
            o["timeRankingReward" + (i + 1)] = TimeRankingRewards[i].ToJson();
        }
        return o;
    }
}
