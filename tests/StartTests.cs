// The game starts on the stand-ins, a player logs in (guest, Google, automatically), an
// unreachable server ends in the code's message, and the tables keep their rows.
using System.Collections.Generic;
using System.IO;
using CYVATIX.TBL;
using Xunit;

public class StartTests
{
    /// <summary>
    /// The same text serves as a command and, with the "&gt; " echo prefix, as the split marker in
    /// the first test.
    /// </summary>
    const string Tap = "press Panel_Intro.Click_TapToPlay";

    [Fact]
    public void StartShowsVersionAndIntroThenLogin()
    {
        string screen = Play.Run(Play.NewDevice(), "look", Tap, "look");
        // The split leaves parts[0] with the first look before the tap and parts[1] with the look
        // after it.
        string[] parts = screen.Split("> " + Tap);
        Assert.Contains("labelVersion: Version 1.0.0", parts[0]);
        Assert.Contains("[Panel_Intro]", parts[0]);
        Assert.Contains("[Panel_Login]", parts[1]);
        Assert.Contains("button_guest_login", parts[1]);
        Assert.Contains("sprite:Main_Login_Google", parts[1]);
    }

    [Fact]
    public void GuestLoginOfNewUserGoesToCharacterCreation()
    {
        // A fresh device has no character yet, so the guest login lands on character creation.
        string screen = Play.Run(Play.NewDevice(), Tap, "press Panel_Login.Click_GuestLogin", "wait 1", "look");
        Assert.Contains("[Panel_SelectCharacter]", screen);
    }

    [Fact]
    public void GoogleLoginAndAutoLoginOnNextStart()
    {
        string device = Play.NewDevice();
        // The Google id is taken from the device folder's name, so it is new for each device. It
        // stays the same for both runs on that device.
        var google = new Dictionary<string, string> { ["GAME_GOOGLE_ID"] = "google-" + Path.GetFileName(device) };
        Assert.Contains("[Panel_SelectCharacter]", Play.Run(device, google, Tap, "press Panel_Login.Click_Login", "wait 1", "look"));
        // This run presses no login button: the tap and the wait alone must log in again with the
        // saved Google login.
        string again = Play.Run(device, google, Tap, "wait 1", "look");
        Assert.Contains("[Panel_SelectCharacter]", again);
    }

    [Fact]
    public void UnreachableServerShowsMessageAndReturnsToTitle()
    {
        // The server address points at port 9 on the local machine, where the login request is
        // expected to fail.
        var nowhere = new Dictionary<string, string> { ["GAME_SERVER_URL"] = "http://127.0.0.1:9/jungle/api/" };
        string screen = Play.Run(Play.NewDevice(), nowhere, Tap, "press Panel_Login.Click_GuestLogin", "wait 1", "look",
            "press Panel_MessageDialog.Click_OK", "wait 1", Tap, "look");
        // parts[0] holds the output up to the echoed OK press, which includes the network message.
        // parts[1] holds the later tap and look, which show the login panel again.
        string[] parts = screen.Split("Click_OK");
        Assert.Contains("네트웍 연결이 불안정 하여, 다시 시작합니다.", parts[0]);
        Assert.Contains("[Panel_Login]", parts[1]);
        Assert.Contains("button_guest_login", parts[1]);
    }

    [Fact]
    public void TableWrittenWithWriteTblReadsBackTheSameRows()
    {
        // WriteTbl and ReadTbl add "\\Table_Map.tbl" to the path: a file of that name in the device folder.
        string dir = Path.Combine(Play.NewDevice(), "tables");
        // Table_Map.Data is shared static state, so clearing it first leaves only the two rows
        // below to be written.
        Table_Map.Data.Clear();
        Table_Map.Data.Add(new Table_Map.Data.Values { _key = 7, _model1 = "swamp", _width = 2.5f, _characterGap = 1.25f, _groundAttribute = Table_Enum.eMapAttributeGroundType._Cave });
        // Row 8 sets only the ground type and leaves every other field at its default.
        Table_Map.Data.Add(new Table_Map.Data.Values { _key = 8, _groundAttribute = Table_Enum.eMapAttributeGroundType._Swamp });
        Table_Map.Loader.WriteTbl(dir);
        Table_Map.Loader.ReadTbl(dir);
        // Two rows after reading means ReadTbl did not append to the two already in Data.
        Assert.Equal(2, Table_Map.Data._list.Count);
        var back = Table_Map.Data.GetItem(7);
        Assert.Equal("swamp", back._model1);
        Assert.Equal(1.25f, back._characterGap);
        Assert.Equal(Table_Enum.eMapAttributeGroundType._Cave, back._groundAttribute);
        Assert.Equal(Table_Enum.eMapAttributeGroundType._Swamp, Table_Map.Data.GetItem(8)._groundAttribute);
    }

    [Fact]
    public void GetStringGivesTheChosenLanguage()
    {
        // This reads the generated string table from the build output through the MemoryStream
        // overload. The static language option then picks which column GetString returns for the
        // same key.
        Table_String.Loader.ReadTbl(new MemoryStream(File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Resources/Tables/Table_String.tbl"))));
        GameOption.gameLanguage = "Korean";
        Assert.Equal("사용할 수 있는 이름입니다.", TableManager.GetString(129));
        GameOption.gameLanguage = "English";
        Assert.Equal("This name is available.", TableManager.GetString(129));
    }
}
