// Stand-in of the game's login, game and pay servers (one process may serve all three): accounts
// and players are kept in memory, one handler a message, and every reply is computed from the
// request, the player's state and the config tables the client ships
// (Resources/config/configs.prefab.json), reading the same rows the client reads.
//
// Protocol (the game's own; the client side is src/NetManager.cs): POST <server url><message>
// with a JSON object of string fields as the body (arrays as "[1,2]") and, after login, the cookie
// "sid=<sign from the login reply>". The reply is a JSON object: "code" 0 and the fields that the
// client's handler reads, or only "code" set to an errorCMDData code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public class Server
    {
        // Error codes: the rows of errorCMDData.
        public const int ErrorSystem = 1001, ErrorGold = 1002, ErrorTreasure = 1003, ErrorLogin = 1004, ErrorLevelLocked = 1005, ErrorParam = 1006;
        // Rules that the tables do not hold.
        public const int TaskSlots = 3, TaskCooldownMinutes = 30, PrizeBoxGold = 300, PrizeBoxMinutes = 60, VideosPerDay = 5, VideoTreasure = 5, CageTreasure = 1, RankSize = 50;
        // Discrete ids (src/Discrete.cs) and achievement types (AchievementTargetType).
        const int INIT_MAP = 1, GUIDE_LEVEL = 3, TASK_REFRESH_TRE_COST = 5, TASK_FREE_GIVEUP_TIME = 6, PRIZE_BOX_CLEAN_TIME = 7, REVIVE_GOLD = 8, EXCHANGE_GOLD_RATE = 12;
        const int COLLECT_ANIMAL = 3, LEVELUP_ANIMAL = 4, COLLECT_PET = 6, LEVELUP_TECHNOLOGY = 8, ENTER_LEVEL = 9;

        /// <summary>The server's clock in milliseconds; tests may replace it, the `clock` line moves it on.</summary>
        public Func<long> Now = () => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        /// <summary>Where each request is logged (null: nowhere).</summary>
        public TextWriter Log;

        readonly Dictionary<string, List<JsonElement>> tables = new Dictionary<string, List<JsonElement>>();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();   // by name
        readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();   // by sign
        readonly Dictionary<string, Account> facebook = new Dictionary<string, Account>();   // by bound user id
        readonly HashSet<string> orders = new HashSet<string>();
        int nextId = 10001;
        HttpListener listener;

        class Account { public string name, id, facebook; public readonly Player p = new Player(); }
        class Slot { public int cid, data; public long acceptTime, readyTime; }
        class Ach { public int cid, data; public bool done; }
        class Player
        {
            public string name = "";
            public int gold, treasure, tech, ride, pet, guide, taskCount, speciesUps, levelTaskData, videos, currentLevel, cursor, mailGold, mailTreasure;
            public long videoDay = -1, boxReady;
            public readonly List<int> animals = new List<int>(), pets = new List<int>(), levels = new List<int>(), dress = new List<int>();
            public readonly int[] wear = new int[4];   // head, body, leg, vehicle: DressItemData.type 0..3
            public readonly Dictionary<int, int> species = new Dictionary<int, int>(), high = new Dictionary<int, int>();
            public readonly Slot[] tasks = new Slot[TaskSlots];
            public List<Ach> achs;
        }
        class Fail : Exception { public readonly int Code; public Fail(int code) { Code = code; } }
        class Req : Dictionary<string, string>
        {
            public string S(string k) { string v; return TryGetValue(k, out v) && v != null ? v : ""; }
            public int N(string k) { return Num(S(k)); }
            public int[] A(string k) { return Ints(S(k)); }
        }

        /// <summary>Reads the tables from the given file, or from Resources/config/configs.prefab.json
        /// found beside the program or in a folder above it.</summary>
        public Server(string configPath = null)
        {
            JsonElement root = JsonDocument.Parse(File.ReadAllText(configPath ?? FindConfig())).RootElement;
            JsonElement configs = root.GetProperty("components").EnumerateArray().First(c => S(c, "type") == "Configs");
            foreach (JsonProperty f in configs.EnumerateObject())
            {
                JsonElement v = f.Value;
                if (v.ValueKind == JsonValueKind.String && v.GetString().TrimStart().StartsWith("[")) v = JsonDocument.Parse(v.GetString()).RootElement;
                if (v.ValueKind == JsonValueKind.Array) tables[f.Name] = v.EnumerateArray().ToList();
            }
        }

        static string FindConfig()
        {
            const string rel = "Resources/config/configs.prefab.json";
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, rel))) return Path.Combine(d.FullName, rel);
            throw new FileNotFoundException(rel);
        }

        // ---- HTTP ----

        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "GameServer" }.Start(listener);
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        void Serve(object state)
        {
            var l = (HttpListener)state;
            while (l.IsListening)
            {
                HttpListenerContext c;
                try { c = l.GetContext(); } catch (Exception) { break; }
                try
                {
                    string body;
                    using (var r = new StreamReader(c.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                    string reply = Handle(c.Request.Url.AbsolutePath, body, c.Request.Headers["Cookie"]);
                    Log?.WriteLine(c.Request.Url.AbsolutePath + " " + body + " -> " + (reply.Length > 300 ? reply.Substring(0, 300) + "..." : reply));
                    byte[] bytes = Encoding.UTF8.GetBytes(reply);
                    c.Response.ContentType = "application/json";
                    c.Response.ContentLength64 = bytes.Length;
                    c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    c.Response.Close();
                }
                catch (Exception e) { Log?.WriteLine(e.Message); }
            }
        }

        // ---- messages ----

        /// <summary>Answers one message: path ends in the message name, body is the request's JSON,
        /// cookie the Cookie header ("sid=..."). Returns the reply's JSON.</summary>
        public string Handle(string path, string body, string cookie = null)
        {
            string msg = (path ?? "").Trim('/');
            msg = msg.Substring(msg.LastIndexOf('/') + 1);
            JsonObject reply;
            lock (this)
            {
                try
                {
                    Req q = Fields(body);
                    reply = msg == "login" ? Login(q) : Dispatch(msg, q, Session(cookie));
                    reply["code"] = 0;
                }
                catch (Fail f) { reply = new JsonObject { ["code"] = f.Code }; }
                catch (Exception e) { Log?.WriteLine(e); reply = new JsonObject { ["code"] = ErrorSystem }; }
            }
            return reply.ToJsonString();
        }

        JsonObject Dispatch(string msg, Req q, Account a)
        {
            Player p = a.p;
            int id = q.N("id");
            JsonElement r;
            switch (msg)
            {
                case "bind":
                    {
                        string uid = q.S("token");
                        Check(uid.Length > 0);
                        Account owner;
                        if (!facebook.TryGetValue(uid, out owner))
                        {
                            if (a.facebook != null) facebook.Remove(a.facebook);
                            a.facebook = uid;
                            facebook[uid] = owner = a;
                        }
                        return new JsonObject { ["platform"] = "facebook", ["bindUid"] = owner.id, ["accountName"] = owner.name };
                    }
                case "unBind":
                    {
                        bool bound = a.facebook != null;
                        if (bound) facebook.Remove(a.facebook);
                        a.facebook = null;
                        return new JsonObject { ["unbind"] = bound };
                    }
                case "loginGame": return Wrap(a);
                case "changeName":
                    Check(q.S("name").Trim().Length > 0);
                    p.name = q.S("name").Trim();
                    return new JsonObject { ["name"] = p.name };

                case "acceptTask":
                    for (int i = 0; i < p.tasks.Length; i++)
                        if (p.tasks[i].cid == 0 && Now() >= p.tasks[i].readyTime) NewTask(p, i);
                    return Wrap(a);
                case "updateTask":
                    {
                        int i = q.N("index"), type = q.N("type");
                        Check(i >= 0 && i < p.tasks.Length);
                        Slot s = p.tasks[i];
                        if (type == 1) Check(s.cid > 0 && Now() - s.acceptTime >= D(TASK_FREE_GIVEUP_TIME) * 60000L);
                        else Check(type == 0 ? s.cid > 0 : type == 2 && s.cid == 0);
                        NewTask(p, i, type == 1 ? 0 : D(TASK_REFRESH_TRE_COST));
                        return Wrap(a);
                    }
                case "submitTask":
                    {
                        int[] datas = q.A("datas");
                        for (int i = 0; i < datas.Length && i < p.tasks.Length; i++)
                        {
                            Slot s = p.tasks[i];
                            JsonElement t = Row("taskData", s.cid);
                            if (s.cid <= 0 || No(t)) continue;
                            s.data = Math.Max(s.data, Math.Min(datas[i], I(t, "targetData")));
                            if (s.data < I(t, "targetData")) continue;
                            p.gold += I(t, "goldPrize");
                            p.taskCount++;
                            p.tasks[i] = new Slot { readyTime = Now() + TaskCooldownMinutes * 60000L };
                        }
                        int levelTask = I(TechRow(p.tech), "levelTask");
                        if (levelTask > 0) p.levelTaskData = Math.Max(p.levelTaskData, Math.Min(q.N("levelData"), I(Row("taskData", levelTask), "targetData")));
                        return Wrap(a);
                    }
                case "submitAchievement":
                    {
                        int[] datas = q.A("datas");
                        for (int i = 0; i < datas.Length && i < p.achs.Count; i++)
                            p.achs[i].data = Math.Max(p.achs[i].data, Math.Min(datas[i], I(Row("achievementData", p.achs[i].cid), "data")));
                        return Wrap(a);
                    }
                case "rewardAchievement":
                    {
                        Ach x = p.achs.FirstOrDefault(c => c.cid == id);
                        r = Need("achievementData", id);
                        Check(x != null && !x.done && x.data >= I(r, "data"));
                        x.done = true;
                        p.gold += I(r, "goldPrize");
                        p.treasure += I(r, "treasurePrize");
                        return Wrap(a);
                    }
                case "openPrizeBox":
                    {
                        long left = Math.Max(0, p.boxReady - Now());
                        if (q.N("type") == 0) Check(left == 0);
                        else Pay(p, 0, left == 0 ? 0 : (int)Math.Max(1, left / 60000) * D(PRIZE_BOX_CLEAN_TIME));
                        p.gold += PrizeBoxGold;
                        p.boxReady = Now() + PrizeBoxMinutes * 60000L;
                        return Wrap(a);
                    }

                case "enterLevel":
                    {
                        int level = q.N("levelID");
                        Check(p.levels.Contains(level), ErrorLevelLocked);
                        p.currentLevel = level;
                        Progress(p, ENTER_LEVEL, 1);
                        JsonObject o = Full(a);
                        o["levelID"] = level;
                        return o;
                    }
                case "exitLevel":
                    {
                        foreach (int animal in q.A("animals"))
                            if (!No(Row("animalData", animal)) && !p.animals.Contains(animal)) { p.animals.Add(animal); Progress(p, COLLECT_ANIMAL, 1); }
                        p.gold = Math.Max(0, p.gold + Math.Max(0, q.N("gold")) - Math.Max(0, q.N("revive")) * D(REVIVE_GOLD));
                        p.treasure += Math.Max(0, q.N("cage")) * CageTreasure;
                        int level = p.currentLevel;
                        p.currentLevel = 0;
                        // The map's high score, and the map's next level opens.
                        foreach (JsonElement m in Rows("mapData"))
                        {
                            int[] levels = Ints(S(m, "levels"));
                            int k = Array.IndexOf(levels, level);
                            if (level == 0 || k < 0) continue;
                            int high;
                            p.high.TryGetValue(I(m, "id"), out high);
                            p.high[I(m, "id")] = Math.Max(high, q.N("score"));
                            if (k + 1 < levels.Length) Unlock(p, levels[k + 1]);
                            break;
                        }
                        return Full(a);
                    }

                case "buyPet":
                    {
                        r = Need("petData", id);
                        Check(!p.pets.Contains(id));
                        int levelRequire = I(r, "levelRequire");
                        Check(levelRequire != 0 ? p.levels.Contains(levelRequire) : Ints(S(r, "animalsRequire")).All(p.animals.Contains), ErrorLevelLocked);
                        PayPrice(p, r);
                        p.pets.Add(id);
                        Progress(p, COLLECT_PET, 1);
                        return Full(a);
                    }
                case "usePet":
                    Check(p.pets.Contains(id));
                    p.pet = id;
                    return Full(a);
                case "cancelUsePet":
                    p.pet = 0;
                    return Full(a);

                case "levelUpTechnology":
                    {
                        r = TechRow(p.tech);
                        JsonElement next = Row("technologyData", I(r, "nextID"));
                        Check(!No(r) && !No(next));
                        int levelTask = I(r, "levelTask"), speciesId = I(r, "speciesIDRequire"), mapId = I(r, "mapIDRequire");
                        Check(levelTask <= 0 || p.levelTaskData >= I(Row("taskData", levelTask), "targetData"));
                        Check(p.taskCount >= I(r, "taskCountRequire") && p.speciesUps >= I(r, "animalLevelUpCountRequire"));
                        Check(speciesId <= 0 || Level(p, speciesId) >= I(r, "speciesLevelRequire"));
                        Check(mapId <= 0 || Rows("speciesData").Where(sp => I(sp, "mapID") == mapId).Sum(sp => Level(p, I(sp, "id")) - 1) >= I(r, "mapSpeciesLevelUpCountRequire"));
                        Pay(p, I(r, "goldCost"), 0);
                        Unlock(p, I(r, "unchainlevel"));
                        p.tech = I(next, "level");
                        p.levelTaskData = 0;
                        Progress(p, LEVELUP_TECHNOLOGY, 1);
                        return Full(a);
                    }
                case "levelUpAnimal":
                    {
                        r = Need("speciesData", id);
                        int level = Level(p, id);
                        int[] ups = Ints(S(r, "animalLevelUpID"));
                        JsonElement up = level - 1 < ups.Length ? Row("animalLevelUpData", ups[level - 1]) : default(JsonElement);
                        Check(!No(up) && I(up, "nextID") != 0);
                        Pay(p, I(up, "goldCost"), 0);
                        p.species[id] = level + 1;
                        p.speciesUps++;
                        Progress(p, LEVELUP_ANIMAL, 1);
                        return Full(a);
                    }
                case "rideSpecies":
                    Check(id == 0 || !No(Row("speciesData", id)));
                    p.ride = id;
                    return Full(a);

                case "addGold":
                case "addTreasure":
                    Check(q.N("amount") > 0);
                    if (msg == "addGold") p.gold += q.N("amount"); else p.treasure += q.N("amount");
                    return Full(a);
                case "getVedioCount":
                    Daily(p);
                    return Full(a);
                case "getVedioPrize":
                    Daily(p);
                    Check(p.videos > 0);
                    p.videos--;
                    p.treasure += VideoTreasure;
                    return Full(a);
                case "loadMail":
                    p.gold += p.mailGold;
                    p.treasure += p.mailTreasure;
                    p.mailGold = p.mailTreasure = 0;
                    return Full(a);

                case "purchase":
                    {
                        // Paid only when the store's receipt fields are there; an order pays once, a
                        // repeated one is answered without paying again.
                        string product = q.S("productID"), order = q.S("orderID");
                        r = Rows("productsData").FirstOrDefault(x => I(x, "type") == 0 && product.Length > 0 && (S(x, "ProductID") == product || S(x, "appleProductID") == product || S(x, "googleProductID") == product));
                        Check(!No(r) && order.Length > 0 && q.S("signedData").Length > 0 && q.S("signature").Length > 0);
                        if (orders.Add(order)) p.treasure += I(r, "treasureReward");
                        return Full(a);
                    }
                case "exchangeGold":
                    r = Need("productsData", id);
                    Check(I(r, "type") == 1);
                    Pay(p, 0, I(r, "treasureCost"));
                    p.gold += I(r, "goldReward");
                    return Full(a);
                case "exchangeGoldByTreasure":
                    {
                        // The client asks for the gold it lacks and shows max(1, gold / rate) treasure.
                        int gold = q.N("gold"), rate = D(EXCHANGE_GOLD_RATE);
                        Check(gold > 0 && rate > 0);
                        Pay(p, 0, Math.Max(1, gold / rate));
                        p.gold += gold;
                        return Full(a);
                    }

                case "buyFashion":
                    r = Need("dressItemData", id);
                    Check(!p.dress.Contains(id));
                    PayPrice(p, r);
                    p.dress.Add(id);
                    return Full(a);
                case "equipFashion":
                case "unEquipFashion":
                    {
                        int type = I(Need("dressItemData", id), "type");
                        Check(p.dress.Contains(id) && type >= 0 && type < p.wear.Length);
                        if (msg == "equipFashion") p.wear[type] = id;
                        else if (p.wear[type] == id) p.wear[type] = 0;
                        return Full(a);
                    }
                case "levelGuide":
                    Need("guideData", id);
                    p.guide = id;
                    return Full(a);

                case "getRankList":
                    {
                        int map = q.N("map");
                        Func<Account, int> score = x => { int v; x.p.high.TryGetValue(map, out v); return v; };
                        List<Account> ranked = accounts.Values.Where(x => score(x) > 0).OrderByDescending(score).ThenBy(x => x.id).ToList();
                        Func<Account, JsonNode> entry = x => new JsonObject { ["pid"] = x.id, ["pname"] = x.p.name, ["score"] = score(x), ["rank"] = ranked.IndexOf(x) + 1 };
                        return new JsonObject { ["rankList"] = new JsonArray(ranked.Take(RankSize).Select(entry).ToArray()), ["player"] = entry(a) };
                    }
            }
            throw new Fail(ErrorParam);
        }

        /// <summary>An empty account name opens a new account; a known one must come with its id.</summary>
        JsonObject Login(Req q)
        {
            Account a;
            if (q.S("accountName").Length == 0) a = Create();
            else if (!accounts.TryGetValue(q.S("accountName"), out a) || a.id != q.S("accountId")) throw new Fail(ErrorLogin);
            string sign = Guid.NewGuid().ToString("N");
            sessions[sign] = a;
            return new JsonObject
            {
                ["accountName"] = a.name, ["accountId"] = a.id, ["sign"] = sign,
                ["binds"] = new JsonArray(a.facebook == null ? new JsonNode[0] : new JsonNode[] { "facebook" })
            };
        }

        Account Session(string cookie)
        {
            foreach (string part in (cookie ?? "").Split(';'))
            {
                string[] kv = part.Trim().Split(new[] { '=' }, 2);
                Account a;
                if (kv.Length == 2 && kv[0] == "sid" && sessions.TryGetValue(kv[1], out a)) return a;
            }
            throw new Fail(ErrorLogin);
        }

        /// <summary>A new player: the tutorial not done, the guide levels and each first map's first
        /// level open, the lowest technology level, every species at level 1, tasks in every slot.</summary>
        Account Create()
        {
            var a = new Account { id = (nextId++).ToString() };
            a.name = "guest" + a.id;
            Player p = a.p;
            p.tech = Rows("technologyData").Select(t => I(t, "level")).DefaultIfEmpty(1).Min();
            foreach (int level in Discrete(GUIDE_LEVEL)) Unlock(p, level);
            foreach (int map in Discrete(INIT_MAP)) foreach (int level in Ints(S(Row("mapData", map), "levels")).Take(1)) Unlock(p, level);
            p.achs = Rows("achievementData").Select(x => new Ach { cid = I(x, "id") }).ToList();
            for (int i = 0; i < p.tasks.Length; i++) NewTask(p, i);
            accounts[a.name] = a;
            return a;
        }

        /// <summary>The next task of the pool (taskData rows that are no technology's level task)
        /// that no other slot holds and whose species' level is open; none leaves the slot empty. With a
        /// price (a refresh), none is refused and the price is taken only when a task is given.</summary>
        void NewTask(Player p, int i, int? price = null)
        {
            var levelTasks = Rows("technologyData").Select(t => I(t, "levelTask")).ToList();
            var held = p.tasks.Where((t, k) => t != null && k != i).Select(t => t.cid).ToList();
            var pool = Rows("taskData").Where(t => !levelTasks.Contains(I(t, "id")) && !held.Contains(I(t, "id")) && SpeciesOpen(p, I(t, "saveSpecies") + I(t, "rideSpecies"))).ToList();
            if (price != null) { Check(pool.Count > 0); Pay(p, 0, price.Value); }
            p.tasks[i] = new Slot { acceptTime = Now() };
            if (pool.Count > 0) p.tasks[i].cid = I(pool[p.cursor++ % pool.Count], "id");
        }

        bool SpeciesOpen(Player p, int species)
        {
            int level = species == 0 ? 0 : I(Row("speciesData", species), "unchainlevel");
            return level == 0 || p.levels.Contains(level);
        }

        void Daily(Player p)
        {
            long day = Now() / 86400000L;
            if (p.videoDay != day) { p.videoDay = day; p.videos = VideosPerDay; }
        }

        void Progress(Player p, int type, int n)
        {
            foreach (Ach x in p.achs)
            {
                JsonElement r = Row("achievementData", x.cid);
                if (I(r, "type") == type) x.data = Math.Min(I(r, "data"), x.data + n);
            }
        }

        static void Unlock(Player p, int level) { if (level > 0 && !p.levels.Contains(level)) p.levels.Add(level); }
        static int Level(Player p, int species) { int l; return p.species.TryGetValue(species, out l) ? l : 1; }
        static void Check(bool ok, int code = ErrorParam) { if (!ok) throw new Fail(code); }

        static void Pay(Player p, int gold, int treasure)
        {
            Check(p.treasure >= treasure, ErrorTreasure);
            Check(p.gold >= gold, ErrorGold);
            p.treasure -= treasure;
            p.gold -= gold;
        }

        /// <summary>A price in treasure when it has one, else in gold (as GameManager.BuyPet and BuyFashion).</summary>
        static void PayPrice(Player p, JsonElement r)
        {
            if (I(r, "treasureCost") > 0) Pay(p, 0, I(r, "treasureCost"));
            else Pay(p, I(r, "goldCost"), 0);
        }

        // ---- replies ----

        JsonObject Wrap(Account a) { return new JsonObject { ["p"] = Full(a) }; }

        /// <summary>The full player: every field that PlayerObj.LoadFromJSON reads, and vedioTimes.</summary>
        JsonObject Full(Account a)
        {
            Player p = a.p;
            long now = Now(), boxLeft = Math.Max(0, p.boxReady - now);
            Daily(p);
            return new JsonObject
            {
                ["uid"] = a.id, ["id"] = a.id, ["name"] = p.name, ["gold"] = p.gold, ["treasure"] = p.treasure,
                ["currentPetId"] = p.pet, ["taskCount"] = p.taskCount, ["levelUpSpeciesCount"] = p.speciesUps,
                ["technologyLevel"] = p.tech, ["rideSpeciesId"] = p.ride, ["levelGuide"] = p.guide,
                ["vedioTimes"] = p.videos, ["serverTime"] = now,
                ["aniId"] = Arr(p.animals), ["petId"] = Arr(p.pets), ["unchainLevels"] = Arr(p.levels),
                ["species"] = new JsonArray(Rows("speciesData").Select(r => (JsonNode)new JsonObject { ["cid"] = I(r, "id"), ["level"] = Level(p, I(r, "id")) }).ToArray()),
                ["tasks"] = new JsonArray(p.tasks.Select(t => (JsonNode)new JsonObject { ["cid"] = t.cid, ["data"] = t.data, ["leftTime"] = t.cid > 0 ? 0 : Math.Max(0, t.readyTime - now), ["acceptTime"] = t.acceptTime }).ToArray()),
                ["achievements"] = new JsonArray(p.achs.Select(x => (JsonNode)new JsonObject { ["cid"] = x.cid, ["data"] = x.data, ["isComplete"] = x.done }).ToArray()),
                ["prizeBox"] = new JsonObject { ["isOpen"] = boxLeft == 0, ["leftTime"] = boxLeft },
                ["levelOfTask"] = new JsonObject { ["cid"] = I(TechRow(p.tech), "levelTask"), ["data"] = p.levelTaskData },
                ["fashion"] = new JsonObject { ["owers"] = Arr(p.dress), ["head"] = p.wear[0], ["body"] = p.wear[1], ["leg"] = p.wear[2], ["vehicle"] = p.wear[3] },
                ["highScore"] = new JsonObject(p.high.Select(kv => new KeyValuePair<string, JsonNode>(kv.Key.ToString(), kv.Value))),
            };
        }

        static JsonArray Arr(IEnumerable<int> values) { return new JsonArray(values.Select(v => (JsonNode)v).ToArray()); }

        // ---- tables and requests ----

        List<JsonElement> Rows(string table) { List<JsonElement> rows; return tables.TryGetValue(table, out rows) ? rows : new List<JsonElement>(); }
        /// <summary>The row with that id, or an undefined element (see No).</summary>
        JsonElement Row(string table, int id) { return Rows(table).FirstOrDefault(r => I(r, "id") == id); }
        JsonElement Need(string table, int id) { JsonElement r = Row(table, id); Check(!No(r)); return r; }
        JsonElement TechRow(int level) { return Rows("technologyData").FirstOrDefault(r => I(r, "level") == level); }
        int[] Discrete(int id) { return Ints(S(Row("discreteData", id), "data")); }
        int D(int id) { return Discrete(id).FirstOrDefault(); }
        static bool No(JsonElement r) { return r.ValueKind != JsonValueKind.Object; }

        static string S(JsonElement r, string field)
        {
            JsonElement v;
            if (No(r) || !r.TryGetProperty(field, out v)) return "";
            return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
        }

        static int I(JsonElement r, string field) { return Num(S(r, field)); }

        static int Num(string text)
        {
            double d;
            return double.TryParse(text.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (int)d : 0;
        }

        /// <summary>"[1,2,3]" (or "1,2,3") as numbers; empty gives none.</summary>
        static int[] Ints(string text)
        {
            string s = (text ?? "").Trim().TrimStart('[').TrimEnd(']');
            return s.Trim().Length == 0 ? new int[0] : s.Split(',').Select(Num).ToArray();
        }

        static Req Fields(string body)
        {
            var q = new Req();
            if (string.IsNullOrWhiteSpace(body)) return q;
            JsonElement o;
            try { o = JsonDocument.Parse(body).RootElement; } catch (JsonException) { throw new Fail(ErrorParam); }
            Check(o.ValueKind == JsonValueKind.Object);
            foreach (JsonProperty f in o.EnumerateObject()) q[f.Name] = f.Value.ValueKind == JsonValueKind.String ? f.Value.GetString() : f.Value.GetRawText();
            return q;
        }

        // ---- operators (Program's `mail` line) ----

        /// <summary>Gold and treasure that the next loadMail of the account with that id hands over;
        /// false when there is no such account.</summary>
        public bool AddMail(string accountId, int gold, int treasure)
        {
            lock (this)
            {
                Account a = accounts.Values.FirstOrDefault(x => x.id == accountId);
                if (a != null) { a.p.mailGold += gold; a.p.mailTreasure += treasure; }
                return a != null;
            }
        }
    }
}
