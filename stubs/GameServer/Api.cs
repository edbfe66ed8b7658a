// Stand-in for the game server: accounts, cards, gold, mail, notices and ranks kept in memory, and
// one answer per *.do call that WebAgent makes, with the keys its callers read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CYVATIX.TBL;
using D = System.Collections.Generic.Dictionary<string, object>;

namespace GameServer
{
    public partial class Server
    {
        class Card { public int Id, Count; public long Timelimit; public bool Default, Registered; }
        class Letter { public int Id, Gift; public string Message; public DateTime Expires; }
        class Account
        {
            public string Sid = Guid.NewGuid().ToString("N"), Name = "";
            public int Avatar, StartIgras, Gold = 5000, Level = 1, Play, Win, Score;
            public Dictionary<int, Card>[] Cards = { new(), new(), new() };
            public List<Letter> Mail = new();
        }
        record Row(int Gold, int Quantity, bool Default);

        const int Igras = 0, Skill = 1, Item = 2;
        readonly Dictionary<string, Account> bySid = new(), byUser = new();
        readonly List<object> notices = new();
        readonly Random random = new();
        int letterIds;
        // Copies of the table rows the server needs, taken once (the game may reload the shared tables).
        Dictionary<int, Row>[] rows;
        Dictionary<int, int[]> starters;
        Dictionary<int, int> difficulty;
        int skillPrice, itemPrice;

        void LoadTables()
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Tables");
            MemoryStream Read(string table) => new MemoryStream(File.ReadAllBytes(Path.Combine(dir, table + ".tbl")));
            Table_Igras.Loader.ReadTbl(Read("Table_Igras"));
            Table_Skill.Loader.ReadTbl(Read("Table_Skill"));
            Table_Item.Loader.ReadTbl(Read("Table_Item"));
            Table_Summoner.Loader.ReadTbl(Read("Table_Summoner"));
            Table_Gacha_Info.Loader.ReadTbl(Read("Table_Gacha_Info"));
            Table_BattleResult.Loader.ReadTbl(Read("Table_BattleResult"));
            rows = new[]
            {
                Table_Igras.Data._list.ToDictionary(v => v._key, v => new Row(v._card_gold, v._quantity, v._default_card == 1)),
                Table_Skill.Data._list.ToDictionary(v => v._key, v => new Row(v._card_gold, v._quantity, v._default_card == 1)),
                Table_Item.Data._list.ToDictionary(v => v._key, v => new Row(v._card_gold, v._quantity, v._default_card == 1)),
            };
            starters = Table_Summoner.Data._list.ToDictionary(v => v._key, v => new[] { v._igras1, v._igras2 });
            difficulty = Table_BattleResult.Data._list.ToDictionary(v => v._key, v => v._Difficult);
            // Gacha row 2 is the skill draw, row 3 the item draw (Panel_CardStore).
            skillPrice = Table_Gacha_Info.Data.GetItem(2)._card_gold;
            itemPrice = Table_Gacha_Info.Data.GetItem(3)._card_gold;
        }

        void Seed()
        {
            foreach (var (name, avatar, play, win) in new[] { ("정글왕", 1, 40, 31), ("Tiger", 2, 25, 17), ("카드마스터", 1, 18, 9), ("Rocky7", 2, 8, 3) })
            {
                Account a = NewAccount();
                (a.Name, a.Avatar, a.Play, a.Win, a.Score) = (name, avatar, play, win, win * 100);
            }
            notices.Add(Notice(1, 1, "업데이트 안내", "새로운 이그라스 카드가 추가되었습니다!", BaseUrl + "event/1"));
            notices.Add(Notice(2, 0, "출석 이벤트", "매일 접속하고 골드를 받으세요.", BaseUrl + "event/2"));
            notices.Add(Notice(3, 0, "점검 안내", "매주 목요일 오전 4시부터 6시까지 점검합니다.", "NONE"));
        }

        D Notice(int id, int popup, string title, string desc, string open) => new D
        {
            ["id"] = id, ["is_popup"] = popup, ["notice_title"] = title, ["notice_desc"] = desc,
            ["banner_url"] = BaseUrl + "img/banner" + id + ".png", ["image_url"] = BaseUrl + "img/notice" + id + ".png", ["open_url"] = open,
        };

        Account NewAccount()
        {
            var a = new Account();
            bySid[a.Sid] = a;
            return a;
        }

        // null answers the session-out code.
        object Answer(string api, Dictionary<string, string> q)
        {
            Account a = null;
            if (q.TryGetValue("sid", out string sid) && !bySid.TryGetValue(sid, out a))
                return null;
            int Num(string key) => int.Parse(q[key]);
            return api switch
            {
                "get_account" => GetAccount(q["userid"]),
                "get_user" => GetUser(a),
                "verify_player_name" => new D { ["result"] = Taken(FromBase64(q["player_name"]), null) ? 0 : 1 },
                "change_player_avatar" => ChangeAvatar(a, Num("avatar_type"), FromBase64(q["new_name"])),
                "get_rank" => GetRank(Num("count"), Num("offset")),
                "get_notice" => new D { ["result"] = notices },
                "get_user_mailbox" => Mailbox(a),
                "receive_user_mailbox" => Receive(a, a.Mail.Where(l => l.Id == Num("mailbox_id")).ToList()),
                "receive_all_user_mailbox" => Receive(a, a.Mail.ToList()),
                "check_account_id" => new D { ["result"] = byUser.ContainsKey(q["account_id"]) },
                "account_connect" => Connect(q["guest_id"], q["account_id"]),
                "buy_igras_card" => Buy(a, Igras, Num("card_id"), rows[Igras][Num("card_id")].Gold),
                "buy_skill_card" => Buy(a, Skill, Draw(Skill), skillPrice),
                "buy_item_card" => Buy(a, Item, Draw(Item), itemPrice),
                "register_igras_card" => Register(a, Igras, Num("card_id")),
                "register_skill_card" => Register(a, Skill, Num("card_id")),
                "register_item_card" => Register(a, Item, Num("card_id")),
                "use_cards" => UseCards(a, q),
                "update_single_game_result" => GameResult(a, q["win"] == "1", Num("battle_result_id")),
                _ => throw new Exception("unknown call"),
            };
        }

        static string FromBase64(string s) => Encoding.UTF8.GetString(Convert.FromBase64String(s));

        bool Taken(string name, Account self) => bySid.Values.Any(x => x != self && x.Name == name);

        D GetAccount(string userid)
        {
            if (!byUser.TryGetValue(userid, out Account a))
            {
                byUser[userid] = a = NewAccount();
                a.Mail.Add(NewLetter("가입을 환영합니다! 환영 선물을 받으세요.", 1000));
                a.Mail.Add(NewLetter("첫 카드 구입을 응원하는 선물입니다.", 500));
            }
            return new D { ["sid"] = a.Sid };
        }

        Letter NewLetter(string message, int gift) => new Letter { Id = ++letterIds, Message = message, Gift = gift, Expires = DateTime.UtcNow.AddDays(7) };

        D GetUser(Account a) => new D
        {
            ["userdata"] = User(a),
            ["igras_cards"] = Cards(a, Igras),
            ["skill_cards"] = Cards(a, Skill),
            ["item_cards"] = Cards(a, Item),
        };

        D User(Account a) => new D
        {
            ["sid"] = a.Sid, ["player_name"] = a.Name, ["player_avatar"] = a.Avatar, ["player_start_igras_key"] = a.StartIgras,
            ["player_jpoint"] = a.Gold, ["player_level"] = a.Level, ["player_playcount"] = a.Play, ["player_wincount"] = a.Win,
            ["player_rank"] = Ranking().IndexOf(a) + 1, ["player_score"] = a.Score,
        };

        static List<object> Cards(Account a, int kind) => a.Cards[kind].Values.Select(c => (object)new D
        {
            ["card_id"] = c.Id, ["card_count"] = c.Count, ["timelimit"] = c.Timelimit, ["is_default_card"] = c.Default ? 1 : 0,
        }).ToList();

        Card Add(Account a, int kind, int id, int count)
        {
            if (!a.Cards[kind].TryGetValue(id, out Card c))
                a.Cards[kind][id] = c = new Card { Id = id, Default = rows[kind][id].Default };
            c.Count += count;
            return c;
        }

        D ChangeAvatar(Account a, int avatar, string name)
        {
            if (Taken(name, a))
                return new D { ["result"] = 0 };
            (a.Name, a.Avatar) = (name, avatar);
            // The starter Igras: one of the summoner's two, given once.
            if (a.StartIgras == 0 && starters.TryGetValue(avatar, out int[] pair))
                Add(a, Igras, a.StartIgras = pair[random.Next(2)], 1);
            return new D { ["result"] = 1, ["player_start_igras_key"] = a.StartIgras };
        }

        // Named players by score, then wins; unnamed accounts (no character yet) are not ranked.
        List<Account> Ranking() => bySid.Values.Where(x => x.Name != "").OrderByDescending(x => x.Score).ThenByDescending(x => x.Win).ToList();

        D GetRank(int count, int offset) => new D
        {
            ["ranks"] = Ranking().Skip(offset).Take(count).Select((x, i) => (object)new D
            {
                ["rank"] = offset + i + 1, ["name"] = x.Name, ["win_count"] = x.Win, ["play_count"] = x.Play, ["score"] = x.Score,
            }).ToList(),
        };

        D Mailbox(Account a)
        {
            a.Mail.RemoveAll(l => l.Expires < DateTime.UtcNow);
            return new D
            {
                ["result"] = true,
                ["mailbox"] = a.Mail.Select(l =>
                {
                    TimeSpan left = l.Expires - DateTime.UtcNow;
                    return (object)new D { ["id"] = l.Id, ["gift_point"] = l.Gift, ["message"] = l.Message, ["remain"] = left.Days + "일 " + left.Hours + "시간" };
                }).ToList(),
            };
        }

        D Receive(Account a, List<Letter> letters)
        {
            if (letters.Count == 0)
                return new D { ["result"] = false };
            a.Gold += letters.Sum(l => l.Gift);
            a.Mail.RemoveAll(letters.Contains);
            return new D { ["result"] = true, ["point"] = a.Gold };
        }

        // Links a guest account to a Google id; that id then logs into the guest's account.
        D Connect(string guest, string account)
        {
            if (!byUser.TryGetValue(guest, out Account a))
                return new D { ["result"] = false };
            byUser[account] = a;
            return new D { ["result"] = true };
        }

        // A random card of that kind that is sold: not a default card, and priced.
        int Draw(int kind)
        {
            int[] keys = rows[kind].Where(p => !p.Value.Default && p.Value.Gold > 0).Select(p => p.Key).ToArray();
            return keys[random.Next(keys.Length)];
        }

        // A purchase gives the card's quantity (the store sells packs of several).
        D Buy(Account a, int kind, int id, int price)
        {
            if (a.Gold < price)
                return new D { ["result"] = new D { ["error"] = 2, ["card_id"] = id, ["card_count"] = 0 } };
            a.Gold -= price;
            Card c = Add(a, kind, id, Math.Max(1, rows[kind][id].Quantity));
            return new D { ["result"] = new D { ["error"] = 0, ["card_id"] = id, ["card_count"] = c.Count, ["point"] = a.Gold } };
        }

        D Register(Account a, int kind, int id)
        {
            if (!rows[kind].ContainsKey(id))
                return new D { ["result"] = new D { ["error"] = 1 } };
            if (a.Cards[kind].TryGetValue(id, out Card old) && old.Registered)
                return new D { ["result"] = new D { ["error"] = 2 } };
            Card c = Add(a, kind, id, 1);
            c.Registered = true;
            return new D
            {
                ["result"] = new D
                {
                    ["error"] = 0, ["card_id"] = id, ["card_count"] = c.Count, ["timelimit"] = c.Timelimit,
                    ["last_register_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                },
            };
        }

        D UseCards(Account a, Dictionary<string, string> q)
        {
            foreach (var (kind, list) in new[] { (Igras, "igras_keys"), (Skill, "skill_keys"), (Item, "item_keys") })
                foreach (string key in q[list].Split(',', StringSplitOptions.RemoveEmptyEntries))
                    if (a.Cards[kind].TryGetValue(int.Parse(key), out Card c))
                        c.Count = Math.Max(0, c.Count - 1);
            return new D { ["result"] = true };
        }

        // The score grows with the opponent's grade (the row's difficulty is grade - 2): a win gives
        // 100 score per grade.
        D GameResult(Account a, bool win, int resultId)
        {
            int grade = Math.Max(1, difficulty[resultId] + 2);
            a.Play++;
            if (win)
            {
                a.Win++;
                a.Score += 100 * grade;
            }
            return User(a);
        }
    }
}
