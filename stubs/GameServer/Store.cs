// Stand-in for the game's server (a plain one): the in-memory user store and the user model. Field
// names follow the JSON keys of the user object the client reads (UserManager.ParsingUserData).
using System.Text.Json.Nodes;

namespace GameServer;

/// <summary>All users, kept in memory by uid. Lock <see cref="Sync"/> when touching them from a test.</summary>
public class UserStore
{
    public readonly object Sync = new();
    public readonly Dictionary<string, User> ByUid = new();
    int giftSeq;

    public User Get(string uid)
    {
        lock (Sync) return uid != null && ByUid.TryGetValue(uid, out var u) ? u : null;
    }

    /// <summary>The user under this uid, made with the starting values when there is none.</summary>
    public User GetOrCreate(string uid)
    {
        lock (Sync)
        {
            if (!ByUid.TryGetValue(uid, out var u))
                ByUid[uid] = u = User.Fresh(uid, this);
            return u;
        }
    }

    public User FindByUserId(string userId)
    {
        lock (Sync) return ByUid.Values.FirstOrDefault(u => u.userId == userId);
    }

    public void Clear()
    {
        lock (Sync) ByUid.Clear();
    }

    public string NewGiftId()
    {
        lock (Sync) return "g" + (++giftSeq);
    }
}

/// <summary>A gift item as the client reads it (GiftItem): type, value, quantity.</summary>
public class Goods
{
    public string type;
    public int value;
    public int quantity = 1;

    public Goods(string type, int value, int quantity = 1) { this.type = type; this.value = value; this.quantity = quantity; }

    public JsonObject ToJson() => new JsonObject { ["type"] = type, ["value"] = value, ["quantity"] = quantity };
}

/// <summary>One row of the gift box (Gift): a coupon gift's message is its barcode code.</summary>
public class InboxGift
{
    public string id;
    public string message = "";
    public string sender_user_id = "";
    public DateTime expire;
    public Goods gift;

    public bool IsCoupon => gift.type == "coupon";
}

/// <summary>One of the five characters. level 0 and no expire: not owned. expire set: rented until then.</summary>
public class CharacterState
{
    public int level;
    public int[] skill_levels = new int[5];
    public int equip;            // 0 none, 1 main, 2 sub
    public DateTime? expire;     // null: owned for good (when level > 0)

    public bool Owned => level > 0 && expire == null;
    public bool Usable(DateTime now) => level > 0 && (expire == null || now < expire.Value);
}

public class User
{
    public string uid;
    public string userId;
    public string os = "", device = "";
    public int appfriends, friends;

    public int level = 1, exp;
    public int gold, cash, pcash, point, heart, magic_capsule;
    public long heart_regen_starts_at;          // Unix seconds (UTC) of the next heart; 0: none pending
    public int cash_gamble_ticket, point_gamble_ticket;

    public CharacterState[] characters = Enumerable.Range(0, 5).Select(_ => new CharacterState()).ToArray();
    public List<int> items = new();   // one entry per owned copy
    public List<int> decorations = new();

    public SortedDictionary<int, int> stage_scores = new();  // normal stages
    public int ranking_best, time_ranking_best;                                          // stages 1000, 2000
    public int stage_lock = Tables.StagesPerLock;                                        // first locked stage
    public List<DateTime> stage_unlock_self = new();
    public List<string> stage_unlock_social = new();   // friends asked (each counts as accepted)

    public List<string> help_game_friends = new();
    public List<string> help_game_npcs = new();
    public List<string> send_point_friends = new();
    public List<string> send_invitation_friends = new();

    public bool review_reward, tutorial_skill, tutorial_gamble;
    public bool ranking_reward = true, time_ranking_reward = true;   // false: the menu claims a ranking prize
    public bool freeGift = true;
    public List<string> attendances = new();

    public List<InboxGift> gifts = new();
    public HashSet<string> coupons_used = new();
    public bool special_bought, withdrawn;
    public string last_day = "";                // UTC day of the last daily reset (sign-in)

    public int playing_treasure_type;           // of the ranking game being played: 0 money, 1 crystal

    public int diamond => cash + pcash;
    public int gift_count => gifts.Count(g => !g.IsCoupon);

    public static User Fresh(string uid, UserStore store)
    {
        var now = GameServerHost.UtcNow();
        var u = new User
        {
            uid = uid, userId = uid,
            gold = Tables.StartGold, pcash = Tables.StartDiamonds, point = Tables.StartPoints,
            heart = Tables.MaxHeart, magic_capsule = Tables.StartCapsules,
        };
        u.characters[0].level = 1;
        u.characters[0].equip = 1;
        u.gifts.Add(new InboxGift { id = store.NewGiftId(), message = "Welcome to the kitchen!", expire = now.AddDays(7), gift = new Goods("gold", 1000) });
        u.gifts.Add(new InboxGift { id = store.NewGiftId(), message = "Meat for a good start", expire = now.AddDays(7), gift = new Goods("heart", 5) });
        u.gifts.Add(new InboxGift { id = store.NewGiftId(), message = Tables.BoxCouponCode, expire = now.AddDays(30), gift = new Goods("coupon", 0) });
        return u;
    }

    /// <summary>Hearts refill one per interval up to the cap; past it nothing is pending.</summary>
    public void Regen(DateTime now)
    {
        long t = new DateTimeOffset(now, TimeSpan.Zero).ToUnixTimeSeconds();
        if (heart < Tables.MaxHeart && heart_regen_starts_at == 0)
            heart_regen_starts_at = t + Tables.HeartRegenInterval;
        while (heart < Tables.MaxHeart && t >= heart_regen_starts_at)
        {
            heart++;
            heart_regen_starts_at += Tables.HeartRegenInterval;
        }
        if (heart >= Tables.MaxHeart)
            heart_regen_starts_at = 0;
    }

    /// <summary>Takes diamonds, free ones (pcash) first; false when there are not enough.</summary>
    public bool SpendDiamonds(int n)
    {
        if (diamond < n) return false;
        int p = Math.Min(pcash, n);
        pcash -= p;
        cash -= n - p;
        return true;
    }

    /// <summary>The status for a price not covered: -1 diamonds, -2 gold, -3 points, -5 magic capsules; 0 if it is.</summary>
    public int Short(int currency, int price) => currency switch
    {
        1 => diamond < price ? -1 : 0,
        2 => gold < price ? -2 : 0,
        3 => point < price ? -3 : 0,
        4 => magic_capsule < price ? -5 : 0,
        _ => Status.Invalid,
    };

    /// <summary>Pays a price in a currency (1 diamonds, 2 gold, 3 points, 4 capsules); returns the status.</summary>
    public int Pay(int currency, int price)
    {
        int s = Short(currency, price);
        if (s != 0) return s;
        switch (currency)
        {
            case 1: SpendDiamonds(price); break;
            case 2: gold -= price; break;
            case 3: point -= price; break;
            case 4: magic_capsule -= price; break;
        }
        return 0;
    }

    /// <summary>Adds a gift item's goods. Item: quantity copies of item `value`; the rest: `value` of it.</summary>
    public void Give(Goods g)
    {
        switch (g.type)
        {
            case "gold": gold += g.value; break;
            case "point": point += g.value; break;
            case "magic_capsule": magic_capsule += g.value; break;
            case "cash": case "chocolate": pcash += g.value; break;
            case "heart": heart += g.value; break;
            case "exp": exp += g.value; level = Tables.LevelFor(exp); break;
            case "cash_gamble_ticket": cash_gamble_ticket += g.value; break;
            case "point_gamble_ticket": point_gamble_ticket += g.value; break;
            case "item":
                if (g.value >= 0 && g.value < Tables.ItemPrices.Length)
                    for (int i = 0; i < g.quantity; i++) items.Add(g.value);
                break;
            case "decoration":
                if (g.value >= 0 && g.value < 4 && !decorations.Contains(g.value)) decorations.Add(g.value);
                break;
        }
    }

    public InboxGift AddGift(Goods g, string message, string sender = "")
    {
        var gift = new InboxGift { id = GameServerHost.Users.NewGiftId(), message = message, sender_user_id = sender, expire = GameServerHost.UtcNow().AddDays(7), gift = g };
        gifts.Add(gift);
        return gift;
    }
}

/// <summary>The `status` values of the replies. The client maps 0 and -1..-4; any other shows "unknown error".</summary>
public static class Status
{
    public const int Ok = 0;
    public const int NoDiamonds = -1, NoGold = -2, NoHearts = -4, NoCapsules = -5;
    public const int Invalid = -6;        // nothing to act on, not allowed now, or at its limit
    public const int AlreadyDone = -7;    // coupon used, reward taken, already sent today
    public const int NotFound = -8;       // no such product, gift or coupon
    public const int UnknownUser = -9;    // a v2 request without an X-ctf-uid header
    public const int Withdrawn = -20;     // sign-in of a user who left; again with join=1 takes the leave back
    public const int CashNotVerified = -30; // no store key here, so a cash purchase is never verified
}
