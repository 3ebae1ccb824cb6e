// Stand-in for the game's server (a plain one): every request the client sends (notes/protocol.md
// §1) and its reply. Replies are always HTTP 200 with JSON; a request that cannot be done answers
// with a non-zero `status` and the unchanged user object. `/users/{uid}/...` names the user in the
// path (a user not known yet is made with the starting values); `/v2/...` by the X-ctf-uid header.
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

public static class Routes
{
    static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static UserStore Users => GameServerHost.Users;
    static DateTime Now => GameServerHost.UtcNow();
    static int Rand(int n) => GameServerHost.Random.Next(n);

    public static string Iso(DateTime t) => t.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);

    /// <summary>One request: its route values, query and form fields (the form only where fields are expected).</summary>
    sealed class Req
    {
        public HttpContext Ctx;
        public Dictionary<string, List<string>> Form = new();
        public string Arg(string k) => Ctx.Request.RouteValues.TryGetValue(k, out var v) ? v?.ToString() ?? "" : "";
        public int ArgInt(string k) => int.TryParse(Arg(k), out var v) ? v : -1;
        public List<string> All(string k) => Form.TryGetValue(k, out var l) ? l : new List<string>();
        public string F(string k) => All(k).FirstOrDefault() ?? "";
        public int FInt(string k) => int.TryParse(F(k).Trim(), out var v) ? v : 0;
        public string Q(string k) => Ctx.Request.Query[k].ToString();

        /// <summary>The X-ctf-uid header: Base64 of the UTF-8 uid (taken as it is when not Base64).</summary>
        public string HeaderUid()
        {
            string h = Ctx.Request.Headers["X-ctf-uid"].ToString();
            if (string.IsNullOrEmpty(h)) return null;
            try { return Encoding.UTF8.GetString(Convert.FromBase64String(h)); } catch (FormatException) { return h; }
        }
    }

    enum Who { None, Path, Header }

    static void Map(WebApplication app, string method, string pattern, Who who, bool form, Func<Req, User, JsonNode> handler)
    {
        app.MapMethods(pattern, new[] { method }, async (HttpContext ctx) =>
        {
            var r = new Req { Ctx = ctx };
            if (form) r.Form = await ReadForm(ctx.Request);
            JsonNode reply;
            lock (Users.Sync)
            {
                User u = null;
                string uid = who == Who.Path ? r.Arg("uid") : who == Who.Header ? r.HeaderUid() : null;
                if (who != Who.None && string.IsNullOrEmpty(uid))
                    reply = new JsonObject { ["status"] = Status.UnknownUser };
                else
                {
                    if (uid != null) { u = Users.GetOrCreate(uid); u.Regen(Now); }
                    reply = handler(r, u);
                }
            }
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(reply.ToJsonString(Json));
        });
    }

    /// <summary>A urlencoded form, read leniently: the client's bodiless POSTs carry a single NUL byte.</summary>
    static async Task<Dictionary<string, List<string>>> ReadForm(HttpRequest req)
    {
        var d = new Dictionary<string, List<string>>();
        using var ms = new MemoryStream();
        await req.Body.CopyToAsync(ms);
        foreach (var part in Encoding.UTF8.GetString(ms.ToArray()).Split('&'))
        {
            int i = part.IndexOf('=');
            if (i <= 0) continue;
            string k = Unescape(part[..i]), v = Unescape(part[(i + 1)..]);
            if (!d.TryGetValue(k, out var l)) d[k] = l = new List<string>();
            l.Add(v);
        }
        return d;
    }

    static string Unescape(string s)
    {
        try { return Uri.UnescapeDataString(s.Replace('+', ' ')); } catch (UriFormatException) { return s; }
    }

    static JsonArray Arr<T>(IEnumerable<T> xs, Func<T, JsonNode> f) => new JsonArray(xs.Select(f).ToArray());

    /// <summary>The user object (notes/protocol.md §1.4), every key present.</summary>
    public static JsonObject UserJson(User u)
    {
        var now = Now;
        u.Regen(now);
        return new JsonObject
        {
            ["level"] = u.level, ["exp"] = u.exp, ["gold"] = u.gold, ["point"] = u.point,
            ["magic_capsule"] = u.magic_capsule, ["cash"] = u.cash, ["pcash"] = u.pcash, ["heart"] = u.heart,
            ["heart_regen_starts_at"] = u.heart_regen_starts_at,
            ["cash_gamble_ticket"] = u.cash_gamble_ticket, ["point_gamble_ticket"] = u.point_gamble_ticket,
            ["gift_count"] = u.gift_count,
            ["stage_scores"] = Arr(u.stage_scores, kv => new JsonObject { ["stage_id"] = kv.Key, ["score"] = kv.Value }),
            ["characters"] = Arr(Enumerable.Range(0, u.characters.Length).Where(i => u.characters[i].level > 0), i =>
            {
                var c = u.characters[i];
                var o = new JsonObject { ["char_id"] = i, ["equip"] = c.equip, ["level"] = c.level, ["skill_levels"] = Arr(c.skill_levels, s => s) };
                if (c.expire != null) o["expire"] = Iso(c.expire.Value);
                return o;
            }),
            ["items"] = Arr(u.items, x => x),
            ["decorations"] = Arr(u.decorations, x => x),
            ["stage_lock"] = u.stage_lock,
            ["stage_unlock_self"] = Arr(u.stage_unlock_self, t => Iso(t)),
            ["stage_unlock_social"] = Arr(u.stage_unlock_social, id => new JsonObject { ["user_id"] = id, ["status"] = 1 }),
            ["help_game_friends"] = Arr(u.help_game_friends, x => x),
            ["help_game_npcs"] = Arr(u.help_game_npcs, x => x),
            ["send_point_friends"] = Arr(u.send_point_friends, x => x),
            ["send_invitation_friends"] = Arr(u.send_invitation_friends, x => x),
            ["review_reward"] = u.review_reward, ["tutorial_skill"] = u.tutorial_skill, ["tutorial_gamble"] = u.tutorial_gamble,
            ["ranking_reward"] = u.ranking_reward, ["time_ranking_reward"] = u.time_ranking_reward,
            ["attendances"] = Arr(u.attendances, x => x),
            ["freeGift"] = u.freeGift,
        };
    }

    /// <summary>The user object with a status.</summary>
    static JsonObject Reply(User u, int status)
    {
        var o = UserJson(u);
        o["status"] = status;
        return o;
    }

    /// <summary>Where the client itself counts the gift box up or down after the reply, the count is left out.</summary>
    static JsonObject WithoutGiftCount(JsonObject o) { o.Remove("gift_count"); return o; }

    /// <summary>Where a present stage_lock means "unlocked" to the client, it is left out until then.</summary>
    static JsonObject WithoutLock(JsonObject o) { o.Remove("stage_lock"); return o; }

    static JsonObject GiftJson(InboxGift g) => new JsonObject
    {
        ["_id"] = g.id, ["message"] = g.message, ["sender_user_id"] = g.sender_user_id, ["expire"] = Iso(g.expire), ["gift"] = g.gift.ToJson(),
    };

    static void DropExpiredGifts(User u) => u.gifts.RemoveAll(g => g.expire <= Now);

    /// <summary>Once a UTC day, at sign-in: an attendance stamp and its reward, the free gift, the daily send lists.</summary>
    static (Goods attendance, Goods login) Daily(User u)
    {
        string today = Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        if (u.last_day == today) return (null, null);
        u.last_day = today;
        u.freeGift = true;
        u.send_point_friends.Clear();
        u.help_game_friends.Clear();
        u.help_game_npcs.Clear();
        if (u.attendances.Count >= Tables.AttendanceRewards.Length) u.attendances.Clear();
        u.attendances.Add(Iso(Now));
        var a = Tables.AttendanceRewards[u.attendances.Count - 1];
        u.Give(a);
        var l = Tables.LoginEventItem;
        if (l != null) u.Give(l);
        return (a, l);
    }

    static void AdvanceLock(User u)
    {
        u.stage_lock += Tables.StagesPerLock;
        u.stage_unlock_self.Clear();
        u.stage_unlock_social.Clear();
    }

    static JsonObject SignIn(Req r, string userId)
    {
        var u = Users.GetOrCreate(userId);
        u.os = r.Q("os");
        u.device = r.Q("device");
        int.TryParse(r.Q("appfriends"), out u.appfriends);
        int.TryParse(r.Q("friends"), out u.friends);
        if (u.withdrawn)
        {
            if (r.Q("join") != "1") return new JsonObject { ["uid"] = u.uid, ["status"] = Status.Withdrawn };
            u.withdrawn = false;
        }
        DropExpiredGifts(u);
        var (attendance, login) = Daily(u);
        var o = Reply(u, Status.Ok);
        o["uid"] = u.uid;
        if (attendance != null) o["attendance_event_item"] = attendance.ToJson();
        if (login != null) o["login_event_item"] = login.ToJson();
        o["stage_rewards"] = Arr(Tables.StageRewards, kv => new JsonObject { ["stage_id"] = kv.Key, ["item"] = kv.Value.ToJson() });
        o["special_store"] = !u.special_bought;
        return o;
    }

    public static void Map(WebApplication app)
    {
        const string G = "GET", P = "POST";

        // Sign-in, config, events.
        Map(app, G, "/users/{uid}", Who.None, false, (r, _) => SignIn(r, r.Arg("uid")));
        Map(app, G, "/v2/config", Who.None, false, (r, _) => Tables.ConfigJson(Now));
        Map(app, G, "/config/events", Who.None, false, (r, _) => new JsonObject { ["events"] = Tables.EventsJson(Now) });

        // Shops.
        Map(app, G, "/users/{uid}/shops", Who.Path, false, (r, u) => new JsonObject { ["shop"] = Tables.ShopJson(Now), ["events"] = Tables.EventsJson(Now) });
        Map(app, P, "/users/{uid}/shops/gold", Who.Path, true, (r, u) =>
        {
            int id = r.FInt("productId");
            var p = Tables.GoldPacks.FirstOrDefault(x => x.id == id);
            if (p.id == 0) return Reply(u, Status.NotFound);
            if (!u.SpendDiamonds(p.price)) return Reply(u, Status.NoDiamonds);
            u.gold += p.quantity + p.bonus + Tables.EventBonus("shop_gold", p.quantity, Now);
            return Reply(u, Status.Ok);
        });
        Map(app, P, "/v2/shops/items/{productId}", Who.Header, false, (r, u) =>
        {
            int id = r.ArgInt("productId");
            var p = Tables.ItemShop.FirstOrDefault(x => x.id == id);
            if (p.goods == null) return Reply(u, Status.NotFound);
            if (p.goods.Any(g => g.type == "decoration" && u.decorations.Contains(g.value))) return Reply(u, Status.AlreadyDone);
            int s = u.Pay(p.currency, p.price);
            if (s != 0) return Reply(u, s);
            foreach (var g in p.goods) u.Give(g);
            return Reply(u, Status.Ok);
        });
        Map(app, P, "/users/{uid}/shops/special", Who.Path, false, (r, u) =>
        {
            if (u.special_bought) return Reply(u, Status.AlreadyDone);
            if (!u.SpendDiamonds(Tables.SpecialStorePrice)) return Reply(u, Status.NoDiamonds);
            foreach (var g in Tables.SpecialStore) u.Give(g);
            u.special_bought = true;
            return Reply(u, Status.Ok);
        });
        // No store key here: a cash purchase is never verified, so it is always refused.
        Map(app, P, "/users/{uid}/shops/cash", Who.Path, true, (r, u) => Reply(u, Status.CashNotVerified));
        Map(app, P, "/users/{uid}/items/{id}", Who.Path, false, (r, u) =>
        {
            int id = r.ArgInt("id");
            if (id < 0 || id >= Tables.ItemPrices.Length || Tables.ItemPrices[id] == 0) return Reply(u, Status.NotFound);
            int s = u.Pay(Tables.ItemCurrency[id], Tables.ItemPrices[id]);
            if (s == 0) u.items.Add(id);
            return Reply(u, s);
        });

        // Gambles: the board (a top-level array of 8 slots), and a spin.
        Map(app, G, "/users/{uid}/gambles/{kind}", Who.Path, false, (r, u) =>
        {
            var board = r.Arg("kind") == "cash" ? Tables.CashGamble : Tables.PointGamble;
            return Arr(Enumerable.Range(0, board.Length), i => new JsonObject { ["slot"] = i, ["item"] = board[i].ToJson() });
        });
        Map(app, P, "/users/{uid}/gambles/{kind}", Who.Path, false, (r, u) =>
        {
            bool cash = r.Arg("kind") == "cash";
            bool free = !u.tutorial_gamble;   // the gamble tutorial's spin costs nothing
            if (!free)
            {
                if (cash && u.cash_gamble_ticket > 0) u.cash_gamble_ticket--;
                else if (!cash && u.point_gamble_ticket > 0) u.point_gamble_ticket--;
                else
                {
                    int s = cash ? u.Pay(1, Tables.CashGambleCost) : u.Pay(3, Tables.PointGambleCost);
                    if (s != 0) return Reply(u, s);
                }
            }
            var board = cash ? Tables.CashGamble : Tables.PointGamble;
            int slot = Rand(board.Length);
            u.Give(board[slot]);
            var o = Reply(u, Status.Ok);
            o["gamble_item"] = new JsonObject { ["slot"] = slot, ["item"] = board[slot].ToJson() };
            u.tutorial_gamble = true;   // after the reply, so the client finishes its tutorial first
            return o;
        });

        // Gift box, coupons, free gift, ad reward.
        Map(app, G, "/users/{uid}/gifts", Who.Path, false, (r, u) =>
        {
            DropExpiredGifts(u);
            return Arr(u.gifts, g => GiftJson(g));
        });
        Map(app, P, "/users/{uid}/gifts", Who.Path, false, (r, u) =>
        {
            DropExpiredGifts(u);
            foreach (var g in u.gifts.Where(g => !g.IsCoupon)) u.Give(g.gift);
            u.gifts.RemoveAll(g => !g.IsCoupon);
            return Reply(u, Status.Ok);
        });
        Map(app, P, "/users/{uid}/gifts/{giftId}", Who.Path, false, (r, u) =>
        {
            var g = u.gifts.FirstOrDefault(x => x.id == r.Arg("giftId"));
            if (g == null) return WithoutGiftCount(Reply(u, Status.NotFound));
            if (g.IsCoupon) return WithoutGiftCount(Reply(u, Status.Invalid));
            u.Give(g.gift);
            u.gifts.Remove(g);
            return WithoutGiftCount(Reply(u, Status.Ok));
        });
        Map(app, P, "/users/{uid}/coupons/{code}", Who.Path, false, (r, u) =>
        {
            string code = r.Arg("code").Trim().ToUpperInvariant();
            if (!Tables.Coupons.TryGetValue(code, out var goods)) return WithoutGiftCount(Reply(u, Status.NotFound));
            if (!u.coupons_used.Add(code)) return WithoutGiftCount(Reply(u, Status.AlreadyDone));
            u.AddGift(new Goods(goods.type, goods.value, goods.quantity), "Coupon " + code);
            return WithoutGiftCount(Reply(u, Status.Ok));
        });
        Map(app, P, "/users/{uid}/freegift", Who.Path, false, (r, u) =>
        {
            if (!u.freeGift) return Reply(u, Status.AlreadyDone);
            var g = Tables.FreeGifts[Rand(Tables.FreeGifts.Length)];
            u.Give(g);
            u.freeGift = false;
            var o = Reply(u, Status.Ok);
            o["freeGiftItem"] = g.ToJson();
            return o;
        });
        Map(app, P, "/users/{uid}/adreward", Who.Path, true, (r, u) =>
        {
            u.pcash += Math.Max(0, r.FInt("reward"));
            return Reply(u, Status.Ok);
        });

        // Characters.
        Map(app, P, "/users/{uid}/characters/{id}/{action}", Who.Path, false, (r, u) =>
        {
            int id = r.ArgInt("id");
            if (id < 0 || id >= u.characters.Length) return Reply(u, Status.NotFound);
            var c = u.characters[id];
            switch (r.Arg("action"))
            {
                case "buy":
                    if (c.Owned) return Reply(u, Status.AlreadyDone);
                    if (!u.SpendDiamonds(Tables.CharBuyPrice[id])) return Reply(u, Status.NoDiamonds);
                    c.level = Math.Max(c.level, 1);
                    c.expire = null;
                    return Reply(u, Status.Ok);
                case "charge":
                    if (c.Owned) return Reply(u, Status.AlreadyDone);
                    int s = u.Pay(Tables.CharRentGold[id] ? 2 : 1, Tables.CharRentPrice[id]);
                    if (s != 0) return Reply(u, s);
                    var from = c.expire != null && c.expire.Value > Now ? c.expire.Value : Now;
                    c.expire = from.AddHours(Tables.RentHours);
                    c.level = Math.Max(c.level, 1);
                    return Reply(u, Status.Ok);
                case "upgrade":
                    if (!c.Usable(Now) || c.level >= Tables.CharMaxLevel[id]) return Reply(u, Status.Invalid);
                    if (u.gold < Tables.UpgradeCosts[c.level - 1]) return Reply(u, Status.NoGold);
                    u.gold -= Tables.UpgradeCosts[c.level - 1];
                    c.level++;
                    return Reply(u, Status.Ok);
            }
            return Reply(u, Status.NotFound);
        });
        Map(app, P, "/users/{uid}/characters/{id}/skills/{skill}", Who.Path, false, (r, u) =>
        {
            int id = r.ArgInt("id"), sk = r.ArgInt("skill");
            if (id < 0 || id >= u.characters.Length || sk < 0 || sk >= 5) return Reply(u, Status.NotFound);
            var c = u.characters[id];
            int lv = c.skill_levels[sk];
            if (!c.Usable(Now) || lv >= Tables.CharMaxSkill[id]) return Reply(u, Status.Invalid);
            bool free = !u.tutorial_skill;   // the skill tutorial's upgrade costs nothing
            if (!free)
            {
                if (u.magic_capsule < lv + 1) return Reply(u, Status.NoCapsules);
                if (u.gold < Tables.SkillCosts[lv]) return Reply(u, Status.NoGold);
                u.magic_capsule -= lv + 1;
                u.gold -= Tables.SkillCosts[lv];
            }
            c.skill_levels[sk]++;
            var o = Reply(u, Status.Ok);
            u.tutorial_skill = true;   // after the reply, so the client finishes its tutorial first
            return o;
        });
        Map(app, P, "/users/{uid}/equip", Who.Path, true, (r, u) =>
        {
            int e1 = r.FInt("equip1"), e2 = r.FInt("equip2");
            bool Ok(int i) => i >= 0 && i < u.characters.Length && u.characters[i].Usable(Now);
            if (!Ok(e1) || (e2 != -1 && (e2 == e1 || !Ok(e2)))) return Reply(u, Status.Invalid);
            foreach (var c in u.characters) c.equip = 0;
            u.characters[e1].equip = 1;
            if (e2 != -1) u.characters[e2].equip = 2;
            return Reply(u, Status.Ok);
        });

        // Friends: send points (and a Meat to a friend who is a user here), invite.
        Map(app, P, "/users/{uid}/gift/{friendId}", Who.Path, false, (r, u) =>
        {
            string f = r.Arg("friendId");
            if (u.send_point_friends.Contains(f) || u.send_point_friends.Count >= 100) return Reply(u, Status.AlreadyDone);
            u.send_point_friends.Add(f);
            u.point += Tables.SendPointReward;
            var friend = Users.FindByUserId(f);
            if (friend != null && friend != u) friend.AddGift(new Goods("heart", 1), "A Meat from a friend", u.userId);
            return Reply(u, Status.Ok);
        });
        Map(app, P, "/users/{uid}/invite/{friendId}", Who.Path, false, (r, u) =>
        {
            string f = r.Arg("friendId");
            if (u.send_invitation_friends.Contains(f)) return Reply(u, Status.AlreadyDone);
            u.send_invitation_friends.Add(f);
            u.gold += Tables.InviteReward;
            return Reply(u, Status.Ok);
        });

        // Stage unlock: look, pay (open), ask three friends (social), or three waits (self).
        Map(app, G, "/users/{uid}/stages/{lock}/unlock", Who.Path, false, (r, u) => Reply(u, Status.Ok));
        Map(app, P, "/users/{uid}/stages/{lock}/unlock/open", Who.Path, false, (r, u) =>
        {
            if (u.stage_lock >= Tables.StageLimit) return WithoutLock(Reply(u, Status.Invalid));
            if (!u.SpendDiamonds(Tables.UnlockStageCost)) return WithoutLock(Reply(u, Status.NoDiamonds));
            AdvanceLock(u);
            return Reply(u, Status.Ok);
        });
        Map(app, P, "/users/{uid}/stages/{lock}/unlock/social", Who.Path, true, (r, u) =>
        {
            if (u.stage_lock >= Tables.StageLimit) return WithoutLock(Reply(u, Status.Invalid));
            string f = r.F("user_id");
            if (f == "") return WithoutLock(Reply(u, Status.Invalid));
            if (f == u.userId || f == u.uid)
            {
                if (u.stage_unlock_social.Count < 3) return WithoutLock(Reply(u, Status.Invalid));
                AdvanceLock(u);
                return Reply(u, Status.Ok);
            }
            // The friends are stand-ins too, so an ask counts as accepted at once.
            if (!u.stage_unlock_social.Contains(f)) u.stage_unlock_social.Add(f);
            return WithoutLock(Reply(u, Status.Ok));
        });
        Map(app, P, "/users/{uid}/stages/{lock}/unlock/self", Who.Path, false, (r, u) =>
        {
            if (u.stage_lock >= Tables.StageLimit) return WithoutLock(Reply(u, Status.Invalid));
            var steps = u.stage_unlock_self;
            if (steps.Count > 0 && Now - steps[^1] < TimeSpan.FromHours(4)) return WithoutLock(Reply(u, Status.Invalid));
            if (steps.Count < 3)
            {
                steps.Add(Now);
                return WithoutLock(Reply(u, Status.Ok));
            }
            AdvanceLock(u);
            return Reply(u, Status.Ok);
        });

        // A game: start (a heart and the chosen items), finish, revive, an item used in play.
        Map(app, P, "/v2/stages/{id}/start", Who.Header, true, (r, u) => Start(r, u));
        Map(app, P, "/v2/stages/{id}/finish", Who.Header, true, (r, u) => Finish(r, u));
        Map(app, P, "/v2/stages/{id}/revive", Who.Header, false, (r, u) =>
            Reply(u, u.SpendDiamonds(Tables.ContinueCost) ? Status.Ok : Status.NoDiamonds));
        Map(app, P, "/v2/stages/{id}/items/{item}", Who.Header, false, (r, u) =>
        {
            int item = r.ArgInt("item");
            if (item < 0 || item >= Tables.ItemPrices.Length) return Reply(u, Status.NotFound);
            if (u.items.Remove(item)) return Reply(u, Status.Ok);
            if (Tables.ItemPrices[item] == 0) return Reply(u, Status.Invalid);
            return Reply(u, u.Pay(Tables.ItemCurrency[item], Tables.ItemPrices[item]));
        });

        // Ranking prizes, review reward, leave.
        Map(app, P, "/users/{uid}/ranking", Who.Path, true, (r, u) => RankingPrize(r, u, false));
        Map(app, P, "/users/{uid}/timeranking", Who.Path, true, (r, u) => RankingPrize(r, u, true));
        Map(app, P, "/users/{uid}/review", Who.Path, false, (r, u) =>
        {
            if (u.review_reward) return Reply(u, Status.AlreadyDone);
            u.review_reward = true;
            u.pcash += Tables.ReviewReward;
            return Reply(u, Status.Ok);
        });
        Map(app, P, "/users/{uid}/leave", Who.Path, false, (r, u) =>
        {
            u.withdrawn = true;
            return new JsonObject { ["status"] = Status.Ok };
        });
    }

    static JsonObject Start(Req r, User u)
    {
        int stage = r.ArgInt("id");
        if (stage < 0) return Reply(u, Status.Invalid);
        if (u.heart <= 0) return Reply(u, Status.NoHearts);
        // Items owned are used up; the others are bought at their price (price 0: only when owned).
        var use = new List<int>();
        var cost = new Dictionary<int, int>();
        var owned = new List<int>(u.items);
        foreach (var s in r.All("items[]"))
        {
            if (!int.TryParse(s, out int id) || id < 0 || id >= Tables.ItemPrices.Length || use.Contains(id)) continue;
            if (owned.Remove(id)) { use.Add(id); continue; }
            if (Tables.ItemPrices[id] == 0) continue;
            cost[Tables.ItemCurrency[id]] = cost.GetValueOrDefault(Tables.ItemCurrency[id]) + Tables.ItemPrices[id];
            use.Add(id);
        }
        foreach (var kv in cost)
        {
            int s = u.Short(kv.Key, kv.Value);
            if (s != 0) return Reply(u, s);
        }
        foreach (var kv in cost) u.Pay(kv.Key, kv.Value);
        foreach (var id in use) u.items.Remove(id);   // an owned copy, when there is one
        u.heart--;
        u.Regen(Now);
        string helper = r.F("help_game_friend");
        if (helper != "" && !u.help_game_friends.Contains(helper)) u.help_game_friends.Add(helper);
        u.playing_treasure_type = stage == 1000 ? Rand(2) : 0;
        var o = Reply(u, Status.Ok);
        o["use_items"] = Arr(use, x => x);
        o["treasureType"] = u.playing_treasure_type;
        o["treasure"] = stage == 1000 ? 1 + Rand(3) : 0;
        return o;
    }

    static JsonObject Finish(Req r, User u)
    {
        int stage = r.ArgInt("id");
        if (stage < 0) return Reply(u, Status.Invalid);
        int score = Math.Max(0, r.FInt("score")), treasure = Math.Max(0, r.FInt("treasure"));
        bool clear = r.FInt("clear") == 1;
        var extra = new JsonObject { ["score"] = score };
        bool best;
        if (stage < 1000)
        {
            bool first = !u.stage_scores.TryGetValue(stage, out int old);
            best = score > old;
            if (clear)
            {
                u.stage_scores[stage] = Math.Max(old, score);   // a clear opens the next stage
                if (first && Tables.StageRewards.TryGetValue(stage, out var sr)) u.Give(sr);
                int slot = Rand(8);   // the prize wheel the client built for this stage
                var prize = Tables.StageGamble(stage, slot);
                u.Give(prize);
                extra["reward"] = new JsonObject { ["slot"] = slot, ["item"] = prize.ToJson() };
            }
        }
        else
        {
            bool timed = stage >= 2000;
            best = timed ? score > u.time_ranking_best : score > u.ranking_best;
            if (timed) u.time_ranking_best = Math.Max(u.time_ranking_best, score);
            else u.ranking_best = Math.Max(u.ranking_best, score);
            int stageGold = score / 100;
            u.gold += stageGold;
            extra["stage_gold"] = stageGold;
            var treasures = new JsonArray();
            if (treasure > 0)
            {
                var t = u.playing_treasure_type == 1 ? new Goods("cash", 5 * treasure, treasure) : new Goods("gold", 500 * treasure, treasure);
                u.Give(new Goods(t.type, t.value));
                treasures.Add(t.ToJson());
            }
            extra["treasures"] = treasures;
        }
        extra["is_best_score"] = best;
        // Experience, and a gift in the box for each level reached.
        int oldLevel = u.level;
        u.exp += Math.Max(10, score / 100);
        u.level = Tables.LevelFor(u.exp);
        Goods levelReward = null;
        for (int l = oldLevel + 1; l <= u.level; l++)
        {
            levelReward = Tables.LevelReward(l);
            u.AddGift(levelReward, "Level " + l + " reward");
        }
        var o = Reply(u, Status.Ok);
        if (levelReward != null)
        {
            o["level_up_reward"] = levelReward.ToJson();
            o["gift_count"] = u.gift_count - 1;   // the client adds the one it is told of
        }
        foreach (var kv in extra.ToList()) { extra.Remove(kv.Key); o[kv.Key] = kv.Value; }
        return o;
    }

    static JsonObject RankingPrize(Req r, User u, bool timed)
    {
        if (timed ? u.time_ranking_reward : u.ranking_reward) return Reply(u, Status.AlreadyDone);
        if (timed) u.time_ranking_reward = true; else u.ranking_reward = true;
        int rank = r.FInt("rank");
        Goods prize = rank >= 1 && rank <= 3 ? (timed ? Tables.TimeRankingRewards : Tables.RankingRewards)[rank - 1] : null;
        if (prize != null) u.Give(prize);
        var o = Reply(u, Status.Ok);
        if (prize != null) o["item"] = prize.ToJson();
        return o;
    }
}
