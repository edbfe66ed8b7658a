// Printed cards shown to the AR camera are registered into the inventory (Scene_ScanCard),
// and bring up their Igras in the summon-card scene (Scene_SummonCard).
using Xunit;

/// <summary>
/// Each test starts a fresh player, runs the client through Play.Run and splits the transcript at
/// "&gt; look", so looks[0] is what came before the first look and looks[n] is the screen at the
/// n-th look.
/// </summary>
public class CardScanTests
{
    /// <summary>
    /// Every run taps past the intro first; the "wait 1" after it lets the lobby open before the
    /// next press.
    /// </summary>
    const string Tap = "press Panel_Intro.Click_TapToPlay";

    [Fact]
    public void ScannedCardsAreRegisteredOnceAndMapCardsIgnored()
    {
        // Traced counts: 2 before any scan, 3 after Igras 1001, still 3 when 1001 is shown again
        // after "card off", 4 after skill 20013, 5 after item 10012, 5 after map 1, 5 after the
        // unknown 9999, and 6 after Igras 1004.
        string[] looks = Play.Run(Play.NewPlayer(), Tap, "wait 1", "press Panel_LobbyRightMenu.Click_ScanCard", "wait 1", "look",
            "card Igras 1001", "wait 1", "look", "card off", "wait 1", "card Igras 1001", "wait 1", "look",
            "card Skill 20013", "wait 1", "look", "card Item 10012", "wait 1", "look", "card Map 1", "wait 1", "look",
            "card Igras 9999", "wait 1", "look", "card off", "wait 1", "card Igras 1004", "wait 1", "look").Split("> look");
        // A fresh player already counts 2 cards before anything is scanned.
        Assert.Contains("label_card_count: 2", looks[1]);
        Assert.Contains("label_message: 보관함에 등록되었습니다.", looks[2]);
        Assert.Contains("label_card_count: 3", looks[2]);
        // The repeat of 1001 shows a different message from the first scan, and the count does not
        // move.
        Assert.Contains("label_message: 이미 등록된 카드입니다.", looks[3]);
        Assert.Contains("label_card_count: 3", looks[3]);
        Assert.Contains("label_message: 보관함에 등록되었습니다.", looks[4]);
        Assert.Contains("label_card_count: 4", looks[4]);
        Assert.Contains("label_card_count: 5", looks[5]);
        // A map card raises no message and adds nothing to the count.
        Assert.DoesNotContain("label_message", looks[6]);
        Assert.Contains("label_card_count: 5", looks[6]);
        // A card the tables do not hold has no image target: it is not seen, and the next card registers.
        Assert.DoesNotContain("label_message", looks[7]);
        // The "card off" before 1004 takes 9999 away, so 1004 is the only card held when it
        // registers.
        Assert.Contains("label_message: 보관함에 등록되었습니다.", looks[8]);
        Assert.Contains("label_card_count: 6", looks[8]);
    }

    [Fact]
    public void ScannerOpensInventoryWithTheNewCardAndBackGoesToLobby()
    {
        // The card is taken away before the inventory opens; the second run through the scanner
        // uses Back instead.
        string[] looks = Play.Run(Play.NewPlayer(), Tap, "wait 1", "press Panel_LobbyRightMenu.Click_ScanCard", "wait 1",
            "card Igras 1001", "wait 1", "card off", "press Panel_RegisterCard.Click_OpenInventory", "wait 1", "look",
            "press Panel_LobbyRightMenu.Click_ScanCard", "wait 1", "press Panel_RegisterCard.Click_Back", "wait 1", "look").Split("> look");
        Assert.Contains("[Panel_Inventory]", looks[1]);
        Assert.Contains("label_name: Pyro", looks[1]);
        Assert.Contains("[Panel_LobbyCharacter]", looks[2]);
        // Back closes the scanner panel rather than leaving it under the lobby.
        Assert.DoesNotContain("Panel_RegisterCard", looks[2]);
    }

    [Fact]
    public void SummonedCardsBringUpTheirIgrasAndReplay()
    {
        string device = Play.NewPlayer();
        // Igras 1002 is shown briefly, then left 3 s, then taken away and shown again, and then a
        // skill card replaces it; the tutorial is opened twice to try both its Back and Battle
        // buttons.
        string[] looks = Play.Run(device, Tap, "wait 1", "press Panel_LobbyButtomLeftMenu.Click_Tutorial", "wait 1",
            "card Igras 1002", "wait 0.5", "look", "wait 3", "look", "card off", "wait 1", "card Igras 1002", "wait 0.5", "look",
            "card Skill 20013", "wait 0.5", "look", "press Panel_SummonCard.Click_Back", "wait 1", "look",
            "press Panel_LobbyButtomLeftMenu.Click_Tutorial", "wait 1", "press Panel_SummonCard.Click_Battle", "wait 1", "look").Split("> look");
        // Right after it is seen, the Igras plays its victory animation; after 3 s it is idle; a
        // fresh sighting plays victory again.
        Assert.Contains("Igras_1002 [ImgTargetInfo]\n      aqua [IgrasAnimator]: anim:anim_victory\n", looks[1]);
        Assert.Contains("aqua [IgrasAnimator]: anim:anim_idle", looks[2]);
        Assert.Contains("aqua [IgrasAnimator]: anim:anim_victory\n", looks[3]);
        Assert.Contains("Skill_20013 [ImgTargetInfo]\n      pyro [IgrasAnimator, IgrasSpecialPosition]: anim:anim_skill", looks[4]);
        Assert.Contains("[Panel_LobbyCharacter]", looks[5]);
        // The Battle button from this scene returns to the lobby and creates no BattleManager.
        Assert.Contains("[Panel_LobbyCharacter]", looks[6]);
        Assert.DoesNotContain("Scene_SummonCard", looks[6]);
        Assert.DoesNotContain("BattleManager", string.Concat(looks));
        // The run's log in the device folder must hold no exception text.
        Assert.DoesNotContain("Exception", System.IO.File.ReadAllText(System.IO.Path.Combine(device, "last-log.txt")));
    }
}
