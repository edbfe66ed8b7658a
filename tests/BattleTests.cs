// A battle from the Battle tab (mode, opponent, card registration, battlefield)
// through its rounds to the result screen, and the single battle's record on the server.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

public class BattleTests
{
    const string S = "Panel_RegisterCards_SingleBattle", F = "Panel_RegisterCards_FriendBattle", Skip = "press Panel_RegisterDistrict.Click_Skip";

    static string Battle(string device, params string[] steps) => Play.Run(device, new[] { "press Panel_Intro.Click_TapToPlay", "wait 1",
        "press Panel_PopupNotice.Click_Confirm", "press Panel_LobbyRightMenu.Click_Battle", "wait 1" }.Concat(steps).ToArray());

    static string[] Looks(string screen) => screen.Split("> look");

    static string[] Mode(bool random, bool friend) => new[] { "press Panel_Battle.Click_" + (random ? "Random" : "UserSet") + "SkillBattle" }
        .Concat(friend ? new[] { "press Panel_Battle.Click_FriendBattle", "wait 2" }
            : new[] { "press Panel_Battle.Click_SingleBattle", "wait 1", "press UISingleTargetCard.Click_Card", "press UISingleBattle.Click_StartBattle", "wait 2" }).ToArray();

    // One player's cards shown to the camera: item 0 skips the item, fewer than five skills finish early.
    static string[] Cards(string panel, int igras, int item, params int[] skills)
    {
        var steps = new List<string> { "card Igras " + igras, "wait 1", item > 0 ? "card Item " + item : "press " + panel + ".Click_NextStep_NoItem", "wait 1" };
        foreach (int skill in skills) steps.AddRange(new[] { "card Skill " + skill, "wait 1" });
        if (skills.Length is > 0 and < 5) steps.Add("press " + panel + ".Click_FinishAllStep");
        steps.AddRange(new[] { "card off", "wait 4" });
        return steps.ToArray();
    }

    static string[] Watch(int seconds) => Enumerable.Range(0, seconds).SelectMany(_ => new[] { "wait 1", "look" }).ToArray();

    static string[] Steps(params string[][] parts) => parts.SelectMany(p => p).ToArray();

    static float Bar(string look, string bar) => float.Parse(Regex.Match(look, bar + ": bar:([0-9.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);

    // The result panel fills itself in its Start, a frame after it opens.
    static string Result(string screen) => Looks(screen).First(l => Regex.IsMatch(l, "label_name_player1: \\S"));

    static string Stat(string screen) => Regex.Matches(screen, "labelBettleStat: .*").Last().Value;

    // The mode menus.
    [Fact]
    public void ModeChoiceMovesBetweenTheMenus()
    {
        string[] looks = Looks(Battle(Play.NewPlayer(), "look", "press Panel_Battle.Click_RandomSkillBattle", "look",
            "press Panel_Battle.Click_CloseBattleType", "look", "press Panel_Battle.Click_UserSetSkillBattle", "press Panel_Battle.Click_SingleBattle", "wait 1", "look"));
        Assert.Contains("ModeSelect1", looks[1]);
        Assert.DoesNotContain("ModeSelect2", looks[1]);
        Assert.Contains("ModeSelect2", looks[2]);
        Assert.Contains("ModeSelect1", looks[3]);
        Assert.Contains("[UISingleBattle]", looks[4]);
    }

    // Three opponents, dealt again, one needed to start.
    [Fact]
    public void SingleBattleOffersThreeOpponentsAndNeedsOne()
    {
        string[] looks = Looks(Battle(Play.NewPlayer(), "press Panel_Battle.Click_UserSetSkillBattle", "press Panel_Battle.Click_SingleBattle", "wait 1", "look",
            "press UISingleBattle.Click_StartBattle", "look", "press Panel_MessageDialog.Click_OK", "press UISingleBattle.Click_ResetBattle", "look",
            "press UISingleTargetCard#2.Click_Card", "press UISingleBattle.Click_StartBattle", "wait 2", "look"));
        Assert.Equal(3, Regex.Matches(looks[1], @"label_name: \w+\n +sprite_property: sprite:\w+_Icon\n +label_attack: \d+\n +label_healthpower: \d+\n +label_defense: \d+").Count);
        Assert.Contains("대전 상대가 선택되지 않았습니다.", looks[2]);
        Assert.Equal(3, Regex.Matches(looks[3], "\\[UISingleTargetCard\\]").Count);
        Assert.Contains("[Panel_RegisterCards_SingleBattle]", looks[4]);
    }

    // Cards shown or picked from the inventory; then the battlefield step; cancel goes home.
    [Fact]
    public void SingleRegistrationByCardAndInventoryReachesTheBattlefield()
    {
        string[] looks = Looks(Battle(Play.NewPlayer(), Steps(Mode(false, false), new[] { "press " + S + ".Click_OpenMyCardWrapper", "press UISingleBattleCardItem.Click_Item",
            "press " + S + ".Click_Selecte_MyCard", "look" }, Cards(S, 0, 10012, 20011, 20012).Skip(2).ToArray(), new[] { "look", "press " + S + ".Click_Cancel" })));
        Assert.Matches("texture_igras: texture:igras_105[01]", looks[1]);
        Assert.Contains("label_desc: Register an item card.", looks[1]);
        Assert.Contains("[Panel_RegisterDistrict]", looks[2]);
        Assert.Contains("label_desc: Show a map card, or skip for a random map.", looks[2]);
        Assert.Matches("player2 \\[UIRegisterCardPlayer\\](\n.*)*texture_igras: texture:igras_100[1-4]", looks[2]);

        string home = Battle(Play.NewPlayer(), Steps(Mode(false, false), new[] { "press " + S + ".Click_Cancel", "press Panel_MessageDialog.Click_OK", "wait 1", "look" }));
        Assert.Contains("[Panel_LobbyCharacter]", Looks(home).Last());
    }

    // 1P then 2P; random skills ask for the Igras and the item only.
    [Fact]
    public void FriendRegistrationOneThenTwoAndRandomModeAsksNoSkills()
    {
        string screen = Battle(Play.NewPlayer(), Steps(Mode(true, true), new[] { "card Igras 1001", "wait 1", "look", "card Item 10011", "wait 3", "look", "wait 1", "card Igras 1002",
            "wait 1", "look", "card Item 10013", "wait 3", "look" }));
        string[] looks = Looks(screen);
        Assert.Contains("label_desc: 1P Register an item card.", looks[1]);
        Assert.Contains("label_desc: 1P 카드 등록이 완료되었습니다. 2P 카드 등록을 하세요.", looks[2]);
        Assert.Contains("label_desc: 2P Register an item card.", looks[3]);
        Assert.Contains("[Panel_RegisterDistrict]", looks[4]);
        Assert.DoesNotContain("skill card", screen);
    }

    // The map card loads that map, the battle starts; the map button switches views.
    [Fact]
    public void MapCardLoadsTheMapAndTheBattleStartsAndTheMapButtonSwitches()
    {
        string[] looks = Looks(Battle(Play.NewPlayer(), Steps(Mode(false, false), Cards(S, 1001, 0, 20011), new[] { "card Map 3", "wait 1", "look",
            "press Panel_MapControllerInGame.Click_ChangeMap", "look", "press Panel_MapControllerInGame.Click_ChangeMap", "look" })));
        // View 0 is the printed map card alone; the button switches to the virtual map 2 and back.
        Assert.DoesNotContain("map_flat", looks[1]);
        Assert.Matches("summoner_1 \\[Summoner(.*\n)+ +summoner_2 \\[Summoner(.*\n)+ +igras_1 \\[Igras(.*\n)+ +pyro\\(Clone\\)(.*\n)+ +igras_2 \\[Igras", looks[1]);
        Assert.Contains("[Panel_Hud", looks[1]);
        Assert.Contains("Effect_Summon(Clone) [OpenEffectCtrl]", looks[1]);
        Assert.Contains("map_flat_wall(Clone)", looks[2]);
        Assert.DoesNotContain("map_flat(Clone)", looks[2]);
        Assert.Contains("sprite:Stage_Btn_On", looks[2]);
        Assert.DoesNotContain("map_flat", looks[3]);
    }

    // Registration steps: a skill already registered is not taken again, a slot's delete steps back, a skip leaves the slot empty.
    [Fact]
    public void RegistrationSkipDeleteAndDuplicate()
    {
        string[] looks = Looks(Battle(Play.NewPlayer(), Steps(Mode(false, false), Cards(S, 1001, 0).Take(4).ToArray(), new[] { "card Skill 20011", "wait 2", "look",
            "card off", "wait 1", "press UICardSlot.Click_Delete", "look", "card Skill 20012", "wait 1", "look" })));
        Assert.Contains("label_desc: Register the 2nd skill card.", looks[1]);
        Assert.Matches("card_slots0 \\[UICardSlot\\]\n +sprite_bg: sprite:none\n +UITexture: texture:none\n +card_slots1 \\[UICardSlot\\]\n +sprite_bg: sprite:Item_Slot\n +button_delete\n +UITexture: texture:skill_20011", looks[1]);
        Assert.Contains("label_desc: Register the 1st skill card.", looks[2]);
        Assert.DoesNotContain("skill_20011", looks[2]);
        Assert.Contains("UITexture: texture:skill_20012", looks[3]);
        Assert.Contains("label_desc: Register the 2nd skill card.", looks[3]);
    }

    // A single battle runs to its result; the server records it; the lobby shows the counts.
    [Fact]
    public void SingleBattleRunsToAResultThatTheServerRecords()
    {
        string device = Play.NewPlayer();
        string screen = Battle(device, Steps(Mode(false, false), Cards(S, 1003, 10012, 20031, 20034, 20033), new[] { Skip }, Watch(60), new[] { "wait 10", "look" }));
        Assert.Contains("label_damage:", screen);
        string result = Result(screen);
        bool won = result.Contains("sprite_results0: sprite:Result_Win_Title");
        Assert.Contains("texture_skill: texture:skill_20034", result);
        Assert.Equal(3, Regex.Matches(result, "player1_results\\d").Count);
        Assert.Equal(won ? "labelBettleStat: 1 승 0 패" : "labelBettleStat: 0 승 1 패", Stat(screen));
    }

    // Inventory cards used in a single battle are taken from the player's cards.
    [Fact]
    public void InventoryCardsUsedInASingleBattleAreUsedUp()
    {
        string device = Play.NewPlayer();
        string sid = File.ReadAllLines(Path.Combine(device, "playerprefs.txt")).First(l => l.StartsWith("PLAYER_SID\t")).Split('\t')[1];
        new HttpClient().GetStringAsync(Play.Server.BaseUrl + "jungle/api/register_item_card.do?sid=" + sid + "&card_id=10012").Wait();
        string screen = Battle(device, Steps(Mode(false, false), new[] { "card Igras 1001", "wait 1", "press " + S + ".Click_OpenMyCardWrapper", "look",
            "press UISingleBattleCardItem.Click_Item", "press " + S + ".Click_Selecte_MyCard" }, Cards(S, 0, 0, 20011).Skip(4).ToArray(), new[] { Skip, "wait 3" }));
        Assert.Contains("label_card_name: Ring of Power", Looks(screen)[1]);
        string item = Regex.Match(new HttpClient().GetStringAsync(Play.Server.BaseUrl + "jungle/api/get_user.do?sid=" + sid).Result, "\"item_cards\":\\[[^\\]]*\\]").Value;
        Assert.DoesNotContain("\"card_count\":1", item);
    }

    // With random skills a tap fills a fighter's gauge, spent on its next round.
    [Fact]
    public void RandomSkillTapsFillTheGaugeForADoubleRound()
    {
        string[] looks = Looks(Battle(Play.NewPlayer(), Steps(Mode(true, false), Cards(S, 1002, 0, 20021), new[] { Skip, "wait 2", "tap igras_1", "look", "tap igras_1", "tap igras_1", "look" }, Watch(10))));
        Assert.True(Bar(looks[1], "_gauges0\n +_progress") > 0.3f);
        Assert.Contains("_gauges0\n          _progress: bar:1.00\n          _gaugeMax", looks[2]);
        // The effect among igras_1's own children (indented deeper), wherever a grab has moved igras_1.
        Assert.Contains(looks.Skip(3), l => Regex.IsMatch(l, "(?m)^( *)igras_1 \\[Igras.*\n(\\1 .*\n)*?\\1 +ef_1basic_fullgauge"));
    }

    // Friend battles in both modes run to a result and send nothing to the server.
    [Fact]
    public void FriendBattlesInBothModesEndWithoutAServerRecord()
    {
        string device = Play.NewPlayer();
        string set = Battle(device, Steps(Mode(false, true), Cards(F, 1001, 10011, 20011, 20014), Cards(F, 1003, 10013, 20033, 20031), new[] { Skip }, Watch(60)));
        string random = Battle(device, Steps(Mode(true, true), Cards(F, 1004, 10012), Cards(F, 1002, 0), new[] { Skip }, Watch(60), new[] { "wait 10", "look" }));
        Assert.Contains("Result_Win_Title", Result(set));
        Assert.Contains("[Panel_FriendBattleResult]", Result(random));
        Assert.Equal("labelBettleStat: 0 승 0 패", Stat(random));
    }

    // The result screen's retry, and the lobby after 10 s by itself (the lobby button's call).
    [Fact]
    public void ResultScreenButtonsAndTheReturnToTheLobby()
    {
        string[] draw = Steps(Mode(false, true), Cards(F, 1001, 0, 20012), Cards(F, 1003, 0, 20032), new[] { Skip, "wait 25" });
        Assert.Contains("[Panel_RegisterCards_FriendBattle]", Battle(Play.NewPlayer(), draw.Concat(new[] { "press Panel_FriendBattleResult.Click_Retry", "wait 2", "look" }).ToArray()));
        string[] looks = Looks(Battle(Play.NewPlayer(), draw.Concat(new[] { "look", "wait 10", "look" }).ToArray()));
        Assert.Contains("[Panel_FriendBattleResult]", looks[1]);
        Assert.Contains("[Panel_LobbyCharacter]", looks[2]);
    }

    // Fighters that cannot hurt each other end in the forced draw of round 5.
    [Fact]
    public void CounterAgainstCounterEndsInTheForcedDraw()
    {
        string result = Result(Battle(Play.NewPlayer(), Steps(Mode(false, true), Cards(F, 1001, 0, 20012, 20015), Cards(F, 1003, 0, 20032), new[] { Skip }, Watch(25))));
        Assert.Contains("sprite_draw", result);
        Assert.DoesNotContain("Result_Win_Title", result);
        // Aqua and Volt charging on the cave both fall in round 4, with different Hp below zero: a draw too.
        string both = Result(Battle(Play.NewPlayer(), Steps(Mode(false, true), Cards(F, 1002, 0, 20021), Cards(F, 1003, 0, 20031), new[] { "card Map 4" }, Watch(35))));
        Assert.Contains("sprite_draw: sprite:", both);
        Assert.DoesNotMatch("sprite_win_effect[01]:", both);
    }

    // A steal with nothing to take fails and shows nothing taken; a projectile that misses is removed with its object.
    [Fact]
    public void FailedStealAndMissedProjectilesLeaveNothingBehind()
    {
        string[] looks = Looks(Battle(Play.NewPlayer(), Steps(Mode(false, true), Cards(F, 1001, 10017, 20014), Cards(F, 1002, 0, 20023), new[] { Skip },
            Enumerable.Range(0, 100).SelectMany(_ => new[] { "wait 0.1", "look" }).ToArray(), Watch(25))));
        Assert.Contains(looks, l => l.Contains("_stealEffectTexture_1"));
        Assert.DoesNotContain(looks, l => l.Contains("_stealedBuffIcons_2"));
        Assert.Contains(looks, l => l.Contains("[Projectile]"));
        Assert.DoesNotContain("projectile_", looks.Last());
    }

    // Damage is Att - Def split over the skill's hits; Charge beats Counter, whose fighter deals nothing.
    [Fact]
    public void ChargeAgainstCounterDealsAttackMinusDefence()
    {
        string[] looks = Looks(Battle(Play.NewPlayer(), Steps(Mode(false, true), Cards(F, 1001, 0, 20011), Cards(F, 1004, 0, 20042), new[] { "look", "card Map 1" }, Watch(9))));
        // Pyro 20 + charge 25 (+5 from Leo) against Leaf 7 + 1 on the jungle (+2 from Luna); Leaf's Hp 90 (+20 from Luna).
        bool leo = Regex.Match(looks[1], "sprite_summoner: sprite:(\\w+)").Groups[1].Value == "Summoner_Icon_01";
        Assert.Contains(looks, l => l.Contains(leo ? "label_damage: 20" : "label_damage: 19"));
        Assert.Contains(looks, l => l.Contains(leo ? "_hp_2_1: bar:0.64" : "_hp_2_1: bar:0.59"));
        Assert.All(looks.Skip(2), l => Assert.Contains("_hp_1_1: bar:1.00", l));
    }

    // A fighter that deals nothing in a round, after dealing damage in an earlier one, heals no one.
    [Fact]
    public void ZeroDamageRoundsHealNobody()
    {
        string[] looks = Looks(Battle(Play.NewPlayer(), Steps(Mode(false, true), Cards(F, 1001, 0, 20011, 20014), Cards(F, 1003, 0, 20033, 20031), new[] { Skip }, Watch(20))));
        float[] hp = looks.Where(l => l.Contains("_hp_2_1")).Select(l => Bar(l, "_hp_2_1")).ToArray();
        Assert.True(hp.Last() < 1f);
        Assert.All(hp.Zip(hp.Skip(1)), pair => Assert.True(pair.Second <= pair.First));
    }

    // Items in the item round: an Att item raises its holder's damage for its turns, an Hp item raises the maximum and heals.
    [Fact]
    public void ItemsRaiseAttackAndMaximumHp()
    {
        string[] looks = Looks(Battle(Play.NewPlayer(), Steps(Mode(false, true), Cards(F, 1001, 10012, 20011), Cards(F, 1004, 10011, 20042), new[] { "look", "card Map 1" }, Watch(12))));
        // As above, with Att + 10 for Pyro and Hp + 30 for Leaf.
        bool leo = Regex.Match(looks[1], "sprite_summoner: sprite:(\\w+)").Groups[1].Value == "Summoner_Icon_01";
        Assert.Contains(looks, l => l.Contains("_buffIcons_1: texture:item_10012"));
        Assert.Contains(looks, l => l.Contains(leo ? "_hp_2_1: bar:0.79" : "_hp_2_1: bar:0.75"));
        Assert.Contains(looks, l => l.Contains(leo ? "label_damage: 25" : "label_damage: 24"));
        Assert.Contains(looks, l => l.Contains(leo ? "_hp_2_1: bar:0.64" : "_hp_2_1: bar:0.61"));
    }
}
