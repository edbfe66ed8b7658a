// Issue 5: the inventory and card details, the bible and the card store. Cards are put in or used
// up on the server as a scan or a battle would, through its own calls.
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

public class CardTests
{
    const string Shop = "press Panel_LobbyRightMenu.Click_Shop", Inventory = "press Panel_LobbyRightMenu.Click_Inventory";

    static string[] Start(params string[] commands) => new[] { "press Panel_Intro.Click_TapToPlay", "wait 1" }.Concat(commands).ToArray();

    static string[] BuyIgras(int i) => new[] { "press UICardStoreIgras#" + i + ".Click_Item", "press Panel_CardStoreItemDetails.Click_Purchase", "wait 1" };

    static void Call(string device, string api, string args)
    {
        string sid = File.ReadAllLines(Path.Combine(device, "playerprefs.txt")).First(l => l.StartsWith("PLAYER_SID\t")).Split('\t')[1];
        new HttpClient().GetStringAsync(Play.Server.BaseUrl + "jungle/api/" + api + ".do?sid=" + sid + args).Wait();
    }

    static void UseUp(string device, string igras, string skills, string items) =>
        Call(device, "use_cards", "&igras_keys=" + igras + "&skill_keys=" + skills + "&item_keys=" + items);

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
        Assert.Matches("texture_pic: texture:igras_10(50|51)\n +label_name: Little (Pyro|Aqua)\n +label_count: 1", looks[1]);
        Assert.Contains("sprite_bg: sprite:Igras_Gold_Bg\n.*\n.*\n +texture_pic: texture:igras_1003\n +label_name: Volt\n +label_count: 1", Regex.Replace(looks[1], "\r", ""));
        Assert.Matches("Igras_Silver_Bg\n.*\n.*\n +texture_pic: texture:skill_20021\n +label_name: Wave Rush\n +label_count: 1", looks[2]);
        Assert.Matches("Igras_Gold_Bg\n(.*\n){4} +texture_pic: texture:item_10018\n +label_name: Rocky's Cheer\n +label_count: 1", looks[3]);
    }
}
