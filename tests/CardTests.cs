// The inventory and card details, the bible and the card store. Cards are put in or used
// up on the server as a scan or a battle would, through its own calls.
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test makes a fresh player, optionally sets its cards on the server through Call before the
/// client starts, then runs the client and reads the screens.
/// </summary>
public class CardTests
{
    const string Shop = "press Panel_LobbyRightMenu.Click_Shop", Inventory = "press Panel_LobbyRightMenu.Click_Inventory";

    /// <summary>
    /// Start prefixes every run with the intro tap and a one-second wait, so the lobby menus can be
    /// pressed.
    /// </summary>
    static string[] Start(params string[] commands) => new[] { "press Panel_Intro.Click_TapToPlay", "wait 1" }.Concat(commands).ToArray();

    /// <summary>
    /// BuyIgras presses the store's Igras entry with suffix "#i", buys it from its details panel,
    /// and waits a second for the purchase to come back.
    /// </summary>
    static string[] BuyIgras(int i) => new[] { "press UICardStoreIgras#" + i + ".Click_Item", "press Panel_CardStoreItemDetails.Click_Purchase", "wait 1" };

    /// <summary>
    /// Call blocks until the server answers, so the cards are in place before Play.Run starts the
    /// client; args is appended after the sid and so must begin with "&amp;".
    /// </summary>
    static void Call(string device, string api, string args)
    {
        // The sid is the tab-separated PLAYER_SID line of the device's playerprefs.txt; First
        // throws if the client has not stored one yet.
        string sid = File.ReadAllLines(Path.Combine(device, "playerprefs.txt")).First(l => l.StartsWith("PLAYER_SID\t")).Split('\t')[1];
        // GetStringAsync faults on a non-success status, and Wait rethrows that wrapped in an
        // AggregateException, so a refused call fails the test.
        new HttpClient().GetStringAsync(Play.Server.BaseUrl + "jungle/api/" + api + ".do?sid=" + sid + args).Wait();
    }

    static string[] Looks(string screen) => screen.Split("> look");

    [Fact]
    public void InventoryListsOwnedCardsWithNameCountAndGradeFrame()
    {
        string device = Play.NewPlayer();
        Call(device, "register_igras_card", "&card_id=1003");
        Call(device, "register_skill_card", "&card_id=20021");
        Call(device, "register_item_card", "&card_id=10018");
        string[] looks = Looks(Play.Run(device, Start(Inventory, "wait 1", "look", "press Panel_Inventory.Click_Skill", "look",
            "press Panel_Inventory.Click_Item", "look")));
        // A fresh player's default little Igras is listed with a count of 1; the pattern accepts
        // either one, with its matching texture.
        Assert.Matches("texture_pic: texture:igras_10(50|51)\n +label_name: Little (Pyro|Aqua)\n +label_count: 1", looks[1]);
        // The two skipped lines lie between Volt's gold frame and its picture.
        Assert.Matches("Igras_Gold_Bg\n.*\n.*\n +texture_pic: texture:igras_1003\n +label_name: Volt\n +label_count: 1", looks[1]);
        Assert.Matches("Igras_Silver_Bg\n.*\n +texture_pic: texture:skill_20021\n +label_name: Wave Rush\n +label_count: 1", looks[2]);
        Assert.Matches("Igras_Gold_Bg\n(.*\n){4} +texture_pic: texture:item_10018\n +label_name: Rocky's Cheer\n +label_count: 1", looks[3]);
    }

    // Default Igras show even when used up, other cards only while counted; the little Pyro and
    // Aqua give way to the full ones once those are owned; default skills never show.
    [Fact]
    public void InventoryShowRules()
    {
        string device = Play.NewPlayer();
        Call(device, "register_igras_card", "&card_id=1004");
        foreach (string skill in new[] { "20011", "20012", "20016" }) Call(device, "register_skill_card", "&card_id=" + skill);
        foreach (string item in new[] { "10011", "10012" }) Call(device, "register_item_card", "&card_id=" + item);
        // Both little defaults, Leaf, one skill card and one item card are used up at once, so
        // each tab shows the use-up rules below.
        Call(device, "use_cards", "&igras_keys=1050,1051,1004&skill_keys=20011&item_keys=10011");
        string[] looks = Looks(Play.Run(device, Start(Inventory, "wait 1", "look", "press Panel_Inventory.Click_Skill", "look",
            "press Panel_Inventory.Click_Item", "look")));
        // The count label right after the name is empty: the used-up default still shows, but
        // uncounted.
        Assert.Matches("label_name: Little (Pyro|Aqua)\n +label_count\n", looks[1]);
        // Leaf, a non-default Igras, disappears once used up.
        Assert.DoesNotContain("Leaf", looks[1]);
        Assert.Contains("Blaze Counter", looks[2]);
        Assert.DoesNotContain("Flame Rush", looks[2]);
        Assert.DoesNotContain("Tackle", looks[2]);
        Assert.Contains("Ring of Power", looks[3]);
        Assert.DoesNotContain("Healing Potion", looks[3]);

        // Owning the full Pyro and Aqua replaces both little ones in a new run.
        Call(device, "register_igras_card", "&card_id=1001");
        Call(device, "register_igras_card", "&card_id=1002");
        string screen = Play.Run(device, Start(Inventory, "wait 1", "look"));
        Assert.Contains("label_name: Pyro", screen);
        Assert.Contains("label_name: Aqua", screen);
        Assert.DoesNotContain("Little", screen);
    }

    [Fact]
    public void CardDetailsShowProfileAndBasicSkillsThenClose()
    {
        string device = Play.NewPlayer();
        Call(device, "register_igras_card", "&card_id=1003");
        Call(device, "register_skill_card", "&card_id=20024");
        Call(device, "register_item_card", "&card_id=10013");
        // The second basic skill is opened from the Igras details, then Back closes them; the
        // skill and item details are reached from their tabs.
        string[] looks = Looks(Play.Run(device, Start(Inventory, "wait 1", "press UIInventoryIgras#1.Click_Item", "look",
            "press Panel_CardDetails_Igras.Click_DefaultSkill2", "look", "press Panel_CardDetails_Igras.Click_Back", "look",
            "press Panel_Inventory.Click_Skill", "press UIInventorySkill.Click_Item", "look",
            "press Panel_Inventory.Click_Item", "press UIInventoryItem.Click_Item", "look")));
        Assert.Matches("label_name: Volt\n +label_hitpoint: 110\n +label_attack: 24\n +label_defense: 9\n +label_desc: A wolf Igras", looks[1]);
        Assert.Contains("sprite_property: sprite:Thunder_Icon", looks[1]);
        // The details show five star sprites, all empty.
        Assert.Equal(5, Regex.Matches(looks[1], "sprite_stars\\d: sprite:none").Count);
        Assert.Matches("lable_skill_name: Dash\n +lable_skill_desc: Dodges, then strikes.*\n +lable_skill_att: 15\n +lable_skill_property: _Evasion", looks[2]);
        Assert.DoesNotContain("Panel_CardDetails_Igras", looks[3]);
        Assert.Matches("label_desc: Fires from afar(.*\n)+ +label_att: \\+20", looks[4]);
        Assert.Matches("label_desc: Defence \\+8 for 3 turns.(.*\n)+ +label_attr: \\+8", looks[5]);
    }

    [Fact]
    public void BibleGreysUnownedIgrasAndPlaysATappedSkill()
    {
        string device = Play.NewPlayer();
        Call(device, "register_igras_card", "&card_id=1002");
        string[] looks = Looks(Play.Run(device, Start("press Panel_LobbyRightMenu.Click_Bible", "wait 1", "look",
            "press UIBibleItem#1.Click_Item", "wait 1", "press UISkillItemInBible#3.Click_Item", "press UISkillItemInBible#0.Click_Item", "look")));
        Assert.Contains("texture_igras: texture:1002\n", looks[1]);
        Assert.Contains("texture_igras: texture:1001 tint:0.25,0.25,0.25", looks[1]);
        Assert.DoesNotContain("Little", looks[1]);
        // The tapped bible entry lists seven skill entries.
        Assert.Equal(7, Regex.Matches(looks[2], "UISkillItemInBible\\(Clone\\)").Count);
        Assert.Contains("label_igras_property: Water type", looks[2]);
        // The second tap came while the first skill played, so it is refused.
        Assert.Matches("lable_skill_name: Water Cannon(.*\n)+ +lable_skill_property: Ranged", looks[2]);
        Assert.Contains("ef_range(Clone)", looks[2]);
    }

    /// <summary>
    /// From the 5,000 G start, a skill draw at 300 leaves 4,700 G and an item draw at 200 leaves
    /// 4,800 G; the details of the card drawn open at once.
    /// </summary>
    [Theory]
    [InlineData("Skill", "300", "4,700 G")]
    [InlineData("Item", "200", "4,800 G")]
    public void GachaAddsARandomCardAndTakesTheGachaPrice(string kind, string price, string gold)
    {
        string[] looks = Looks(Play.Run(Play.NewPlayer(), Start(Shop, "press Panel_CardStore.Click_Buy_" + kind + "Card", "look",
            "press Panel_CardBuyDialog.Click_Purchase", "wait 1", "look", "press Panel_CardDetails_" + kind + ".Click_Back", "wait 1",
            Inventory, "press Panel_Inventory.Click_" + kind, "look")));
        Assert.Contains("label_price: " + price, looks[1]);
        Assert.Contains("label_gold: " + gold, looks[2]);
        Assert.Contains("[Panel_CardDetails_" + kind + "]", looks[2]);
        Assert.Contains("UIInventory" + kind + "(Clone)", looks[3]);
        // The drawn card shows in its tab with a count of 5.
        Assert.Contains("label_count: 5", looks[3]);
    }

    [Fact]
    public void BuyIgrasCardFromItsDetails()
    {
        string[] looks = Looks(Play.Run(Play.NewPlayer(), Start(Shop, "press Panel_CardStore.Click_Buy_IgrasCard", "look").Concat(new[] {
            "press UICardStoreIgras#2.Click_Item", "look", "press Panel_CardStoreItemDetails.Click_Purchase", "wait 1", "look",
            Inventory, "wait 1", "look", Shop, "press Panel_CardStore.Click_Buy_IgrasCard", "press UICardStoreIgras#3.Click_Item", "look" }).ToArray()));
        // Store entry #2 is Volt at 2,000; after buying it, looks[3] shows 3,000 G (5,000 - 2,000)
        // on both of its gold labels.
        Assert.Matches("label_name: Volt\n +label_price: 2,000", looks[1]);
        Assert.Contains("lable_card_name: Volt 카드 5장", looks[2]);
        // As many stars as the grade: Volt 5, Leaf 2.
        Assert.Equal(5, Regex.Matches(looks[2], "go_stars\\d").Count);
        Assert.Contains("lable_card_name: Leaf 카드 5장", looks[5]);
        Assert.Equal(2, Regex.Matches(looks[5], "go_stars\\d").Count);
        Assert.Contains("[ff7c35]Electric[-]", looks[2]);
        // Two gold labels are on screen after the purchase, and both are updated.
        Assert.Equal(2, Regex.Matches(looks[3], "label_gold: 3,000 G").Count);
        Assert.Matches("Panel_CardDetails_Igras(.*\n)+ +label_name: Volt", looks[3]);
        Assert.Contains("label_name: Volt\n", looks[4]);
    }

    // The price is checked against the gold the client holds: exactly enough buys, less shows the
    // message and buys nothing.
    [Fact]
    public void GoldCheck()
    {
        string device = Play.NewPlayer();
        // Traced gold: 5,000 less two Volts at 2,000 leaves 1,000; the #0 Igras and the 200 item
        // draw bring it to exactly 0, which still buys. The 300 skill draw and Leaf (#3) then fail
        // with the message.
        string[] looks = Looks(Play.Run(device, Start(Shop, "press Panel_CardStore.Click_Buy_IgrasCard").Concat(BuyIgras(2)).Concat(BuyIgras(2))
            .Concat(BuyIgras(0)).Concat(new[] { "press Panel_CardStore.Click_Buy_ItemCard", "press Panel_CardBuyDialog.Click_Purchase", "wait 1", "look",
                "press Panel_CardStore.Click_Buy_SkillCard", "press Panel_CardBuyDialog.Click_Purchase", "wait 1", "look", "press Panel_MessageDialog.Click_OK" })
            .Concat(BuyIgras(3)).Append("look").ToArray()));
        Assert.Contains("label_gold: 0 G", looks[1]);
        Assert.Contains("[Panel_CardDetails_Item]", looks[1]);
        Assert.Contains("골드가 부족합니다.", looks[2]);
        Assert.DoesNotContain("[Panel_CardDetails_Skill]", looks[2]);
        Assert.Contains("골드가 부족합니다.", looks[3]);
        // The three purchases that went through each left an Igras details panel open.
        Assert.Equal(3, Regex.Matches(looks[3], "\\[Panel_CardDetails_Igras]").Count);
        // A second run reads the stored state: the lobby shows 0 G, and no Leaf was added by the
        // refused purchase.
        string lobby = Play.Run(device, Start("look", Inventory, "wait 1", "look"));
        Assert.Contains("labelJunglePoint: 0 G", lobby);
        Assert.DoesNotContain("Leaf", lobby);
    }
}
