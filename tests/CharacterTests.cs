// Choosing a summoner, the name rules and the creation of the character.
using Xunit;

public class CharacterTests
{
    static string NewGuest()
    {
        string device = Play.NewDevice();
        Play.Run(device, "press Panel_Intro.Click_TapToPlay", "press Panel_Login.Click_GuestLogin", "wait 1");
        return device;
    }

    static string[] Start(params string[] commands)
    {
        var all = new System.Collections.Generic.List<string> { "press Panel_Intro.Click_TapToPlay", "wait 1" };
        all.AddRange(commands);
        return all.ToArray();
    }

    [Fact]
    public void ChooseSummonerShowsItsDescriptionAndBackAndCancel()
    {
        // Each look's output lands in its own element of looks, and looks[0] holds everything
        // before the first look. So looks[2] shows that Back empties the typed name. looks[4]
        // shows that Cancel, after a one-second wait, returns all the way to the intro.
        string screen = Play.Run(NewGuest(), Start("press Panel_SelectCharacter.Click_Character1", "look",
            "type Panel_SelectCharacter.inputName Luna", "press Panel_SelectCharacter.Click_Back", "look",
            "press Panel_SelectCharacter.Click_Character0", "look", "press Panel_SelectCharacter.Click_Cancel", "wait 1", "look"));
        string[] looks = screen.Split("> look");
        Assert.Contains("A summoner as calm as water", looks[1]);
        // The trailing newline makes this match only an empty field, not one that merely starts
        // empty.
        Assert.Contains("inputName: input:\n", looks[2]);
        Assert.Contains("A summoner as brave as fire", looks[3]);
        Assert.Contains("[Panel_Intro]", looks[4]);
        // A first start on a Korean phone is in Korean.
        var korean = new System.Collections.Generic.Dictionary<string, string> { ["LANG"] = "ko_KR.UTF-8" };
        // This dictionary replaces the C.UTF-8 language that Play.Run sets by default. On a fresh
        // device the text of summoner 1 then comes out in the Korean table column.
        Assert.Contains("물처럼 침착한 소환사", Play.Run(Play.NewDevice(), korean, "press Panel_Intro.Click_TapToPlay",
            "press Panel_Login.Click_GuestLogin", "wait 1", "press Panel_SelectCharacter.Click_Character1", "look"));
    }

    // The name is checked stripped of spaces and symbols; a refused one is cleared.
    [Theory]
    [InlineData("", "Please enter a name.", "")]
    [InlineData("A", "This name cannot be used.", "")]
    [InlineData("xAdMinx", "This name cannot be used.", "")]
    [InlineData("정글왕", "This name is already taken.", "정글왕")]
    [InlineData("Ab c_d!이름", "This name is available.", "Abcd이름")]
    public void NameCheck(string name, string message, string checkedName)
    {
        // For the last case, dropping the space, the underscore and the "!" turns "Ab c_d!이름" into
        // "Abcd이름", and that is the field's content after the check. For the taken name the field
        // keeps the name; for the refused ones it ends up empty.
        string screen = Play.Run(NewGuest(), Start("press Panel_SelectCharacter.Click_Character0",
            "type Panel_SelectCharacter.inputName " + name, "press Panel_SelectCharacter.Click_VerifyName", "look"));
        Assert.Contains("labelMessage: " + message, screen);
        Assert.Contains("inputName: input:" + checkedName + "\n", screen);
    }

    /// <summary>
    /// Complete is pressed first without a check and must be refused. The name is then checked and
    /// completed. The six-second wait lets the starter card draw show before OK leads into the
    /// lobby.
    /// </summary>
    [Fact]
    public void CompleteNeedsACheckedNameThenGivesStarterIgrasAndLobby()
    {
        string device = NewGuest();
        // The name's base64 holds a '+', which reaches the server only escaped.
        string name = "꿈" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
        string screen = Play.Run(device, Start("press Panel_SelectCharacter.Click_Character0", "type Panel_SelectCharacter.inputName " + name,
            "press Panel_SelectCharacter.Click_Complete", "look", "press Panel_MessageDialog.Click_OK",
            "press Panel_SelectCharacter.Click_VerifyName", "press Panel_MessageDialog.Click_OK", "press Panel_SelectCharacter.Click_Complete",
            "wait 6", "look", "press Panel_MessageDialog.Click_OK", "wait 1", "look"));
        string[] looks = screen.Split("> look");
        Assert.Contains("Please check the name first.", looks[1]);
        // The brackets are escaped, so any card name between them passes.
        Assert.Matches("이그라스 \\[.+\\] 카드 획득!", looks[2]);
        Assert.Contains("Effect_Store_gacha", looks[2]);
        Assert.Contains("labelCharacterName: " + name, looks[3]);
        // A second process on the same device starts straight in the lobby with the new name, so
        // the character was kept and the login was saved.
        Assert.Contains("labelCharacterName: " + name, Play.Run(device, Start("look")));
    }
}
