// The lobby's profile, ranking, notices, popup notice, options, mail, guide, tabs, resume
// and the loss of the session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// Steps are objects, so a test can place an Action among the commands. Play.Run then carries
    /// out every earlier command before calling it.
    /// </summary>
    static string Lobby(string device, params object[] steps)
    {
        var all = new List<object> { "press Panel_Intro.Click_TapToPlay", "wait 1" };
        all.AddRange(steps);
        return Play.Run(device, null, all.ToArray());
    }

    /// <summary>
    /// Splitting on the echoed "&gt; look" leaves element 0 with everything printed before the
    /// first look, so element n is the output of the n-th look.
    /// </summary>
    static string[] Looks(string screen) { return screen.Split("> look"); }

    // Home after a tab refreshes the profile (gold spent in the store); mail taken after a tab raises
    // the lobby's one profile.
    [Fact]
    public void ProfileShowsAndHomeRefreshesItAfterATab()
    {
        // Traced: the new player starts with 5,000 G. The skill card takes it to 4,700 G. The
        // second mail item adds 500 G, giving 5,200 G.
        string[] looks = Looks(Lobby(Play.NewPlayer(), "look", "press Panel_LobbyRightMenu.Click_Shop", "wait 1", "press Panel_CardStore.Click_Buy_SkillCard",
            "press Panel_CardBuyDialog.Click_Purchase", "wait 1", "press Panel_LobbyRightMenu.Click_Home", "wait 1", "look",
            "press Panel_LobbyButtomLeftMenu.Click_Letterbox", "wait 1", "press UILetterboxListItem#1.Click_Item", "wait 1", "look"));
        Assert.Contains("labelCharacterLevel: LV. 1", looks[1]);
        Assert.Contains("labelJunglePoint: 5,000 G", looks[1]);
        Assert.Contains("labelBettleStat: 0 승 0 패", looks[1]);
        Assert.Matches("labelRank: \\d+ 위", looks[1]);
        Assert.Contains("sprite:Cha_portrait_Sample_00", looks[1]);
        Assert.Contains("labelJunglePoint: 4,700 G", looks[2]);
        Assert.Contains("labelJunglePoint: 5,200 G", looks[3]);
        // Exactly one character panel in that look means taking mail did not open a second
        // profile.
        Assert.Single(Regex.Matches(looks[3], "\\[Panel_LobbyCharacter\\]"));
    }

    [Fact]
    public void RankingShowsOwnRowAndTopRanks()
    {
        // A fresh player is expected at rank 1 in the window. After Close, the second look must no
        // longer list the ranking panel.
        string screen = Lobby(Play.NewPlayer(), "press Panel_LobbyCharacter.Click_OpenRankWindow", "wait 1", "look", "press Panel_Ranking.Click_Close", "wait 1", "look");
        string[] looks = Looks(screen);
        Assert.Contains("labelRank: 1위", looks[1]);
        Assert.Contains("rankitemMe [UIRankItem]", looks[1]);
        Assert.DoesNotContain("Panel_Ranking", looks[2]);
    }

    [Fact]
    public void NoticesListBannersCachedAndOpenAddress()
    {
        string device = Play.NewPlayer();
        string screen = Lobby(device, "press Panel_LobbyButtomLeftMenu.Click_Notice", "wait 1", "look",
            "press UINoticeListItem#0.Click_Item", "press UINoticeListItem#2.Click_Item");
        // Splitting on the item tag yields one more part than there are items, hence the minus
        // one: three notices.
        Assert.Equal(3, screen.Split("[UINoticeListItem]").Length - 1);
        Assert.Contains("event/1", screen);
        Assert.DoesNotContain("event/3", screen);
        // The banner image is stored in the device folder, so a later run on this device can use
        // the cached copy.
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(device, "banner1.png")));
    }

    [Fact]
    public void PopupNoticeShowsOnceAndDontShowAgainKeepsItAway()
    {
        string device = Play.NewPlayer();
        // The first run shows the popup on entering the lobby; Home after Confirm does not bring
        // it back. The second run shows it again. Typing "on" sets the toggle before pressing it,
        // and after that the third run shows no popup.
        string first = Lobby(device, "look", "press Panel_PopupNotice.Click_Confirm", "press Panel_LobbyRightMenu.Click_Home", "look");
        Assert.Contains("[Panel_PopupNotice]", Looks(first)[1]);
        Assert.DoesNotContain("[Panel_PopupNotice]", Looks(first)[2]);
        string second = Lobby(device, "look", "type Panel_PopupNotice.toggle_show_again on", "press Panel_PopupNotice.Toggle_ShowAgain", "press Panel_PopupNotice.Click_Confirm");
        Assert.Contains("[Panel_PopupNotice]", second);
        Assert.DoesNotContain("[Panel_PopupNotice]", Lobby(device, "look"));
    }

    [Fact]
    public void SoundOptionsKeptAcrossRestartAndLogoutClearsLogin()
    {
        string device = Play.NewPlayer();
        // This run only switches both sounds off. The next run is a new process, so the checkboxes
        // it shows come from the device's saved settings.
        Lobby(device, "press Panel_LobbyButtomLeftMenu.Click_Setting", "wait 1", "press Panel_Option.Click_Background_Sound_Off", "press Panel_Option.Click_Effect_Sound_Off");
        string screen = Lobby(device, "press Panel_LobbyButtomLeftMenu.Click_Setting", "wait 1", "look", "press Panel_Option.Click_Logout", "wait 1", "press Panel_Intro.Click_TapToPlay", "look");
        string[] looks = Looks(screen);
        Assert.Contains("checkbox_background_sound_off", looks[1]);
        Assert.Contains("checkbox_effect_sound_off", looks[1]);
        // After Logout, tapping the intro shows the guest login again instead of logging in
        // automatically.
        Assert.Contains("button_guest_login", looks[2]);
    }

    [Fact]
    public void GuestLinksGoogleAccountIncludingAnAlreadyUsedOne()
    {
        // A fresh Google id per run keeps earlier runs from having linked it already.
        string google = "g-" + Guid.NewGuid().ToString("N");
        var env = new Dictionary<string, string> { ["GAME_GOOGLE_ID"] = google };
        string guest = Play.NewPlayer();
        string linked = Play.Run(guest, env, "press Panel_Intro.Click_TapToPlay", "wait 1", "press Panel_LobbyButtomLeftMenu.Click_Setting", "wait 1", "press Panel_Option.Click_Login", "wait 1", "look");
        Assert.Contains("동기화에 성공했습니다.", linked);

        string other = Play.NewPlayer();
        // A second guest with the same Google id gets the already-linked question with a yes
        // button. Confirming with OK still ends in the sync success message.
        string dup = Play.Run(other, env, "press Panel_Intro.Click_TapToPlay", "wait 1", "press Panel_LobbyButtomLeftMenu.Click_Setting", "wait 1",
            "press Panel_Option.Click_Login", "wait 1", "look", "press Panel_MessageDialog.Click_OK", "wait 1", "look");
        string[] looks = Looks(dup);
        Assert.Contains("이미 연동된 계정 정보가 있습니다.", looks[1]);
        Assert.Contains("btnYes", looks[1]);
        Assert.Contains("동기화에 성공했습니다.", looks[2]);
    }

    [Fact]
    public void MailReceiveOneThenAllThenNothing()
    {
        // Traced: two mails. Receiving the first adds 1,000 G (5,000 to 6,000). Receive All takes
        // the other 500 G (6,500) and empties the list. Receive All again on the empty list leaves
        // 6,500 G.
        string[] looks = Looks(Lobby(Play.NewPlayer(), "press Panel_LobbyButtomLeftMenu.Click_Letterbox", "wait 1", "look",
            "press UILetterboxListItem.Click_Item", "wait 1", "look", "press Panel_Letterbox.Click_ReceiveAll", "wait 1", "look",
            "press Panel_Letterbox.Click_ReceiveAll", "wait 1", "look"));
        Assert.Contains("label_remain: 남은 보관 기간", looks[1]);
        Assert.Equal(2, looks[1].Split("[UILetterboxListItem]").Length - 1);
        Assert.Contains("label_point: 1000G", looks[2]);
        Assert.Contains("labelJunglePoint: 6,000 G", looks[2]);
        Assert.Equal(1, looks[2].Split("[UILetterboxListItem]").Length - 1);
        Assert.Contains("labelJunglePoint: 6,500 G", looks[3]);
        Assert.DoesNotContain("[UILetterboxListItem]", looks[3]);
        Assert.Contains("labelJunglePoint: 6,500 G", looks[4]);
    }

    [Fact]
    public void GuideOpensAndTabsOpenUnderTheLobbyAndHomeClosesThem()
    {
        string screen = Lobby(Play.NewPlayer(), "press Panel_LobbyButtomLeftMenu.Click_GameGuide",
            "press Panel_LobbyRightMenu.Click_Battle", "wait 1", "look", "press Panel_LobbyRightMenu.Click_Shop", "wait 1", "look",
            "press Panel_LobbyRightMenu.Click_Home", "wait 1", "look");
        string[] looks = Looks(screen);
        // The guide opens an address at once, before any look, so it shows up in element 0.
        Assert.Contains("open url: http://guide.example/", looks[0]);
        Assert.Contains("[Panel_Battle]", looks[1]);
        Assert.Contains("[Panel_CardStore]", looks[2]);
        Assert.DoesNotContain("[Panel_CardStore]", looks[3]);
        Assert.Contains("[Panel_LobbyCharacter]", looks[3]);
    }

    [Fact]
    public void ResumeAsksForMailAlsoBeforeLogin()
    {
        string device = Play.NewPlayer();
        // The first pause and resume happen on the title before any login; the second pair happens
        // in the lobby.
        Play.Run(device, "pause", "resume", "press Panel_Intro.Click_TapToPlay", "wait 1", "pause", "resume", "wait 1");
        // Play.Run saves the player's standard error to last-log.txt in the device folder after
        // each run.
        string log = File.ReadAllText(Path.Combine(device, "last-log.txt"));
        // Before the login only its two requests are answered; in the lobby, after its notices, the resume asks for the mail once.
        Assert.Equal(2, Regex.Matches(log.Substring(0, log.IndexOf("loginSuccess")), "resultCode").Count);
        Assert.Single(Regex.Matches(log.Substring(log.IndexOf("\"notice_title\"")), "\"mailbox\":"));
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void LostSessionShowsMessageAndGoesBackToTitle()
    {
        // This test needs a server of its own on a fixed port, so it can restart it without
        // touching the shared one. The player is also created there, through the env.
        int port = Play.FreePort();
        var server = GameServer.Server.Start(port);
        var env = new Dictionary<string, string> { ["GAME_SERVER_URL"] = server.BaseUrl + "jungle/api/" };
        string device = Play.NewPlayer(env);
        // The lambda assigns the captured variable, so the Stop after the run stops the restarted
        // server. The restart throws away the player's session on the server side.
        Action restart = () => { server.Stop(); server = GameServer.Server.Start(port); };
        string screen = Play.Run(device, env, "press Panel_Intro.Click_TapToPlay", "wait 1", restart,
            "press Panel_LobbyButtomLeftMenu.Click_Letterbox", "wait 1", "look", "press Panel_MessageDialog.Click_OK", "wait 1", "look");
        server.Stop();
        string[] looks = Looks(screen);
        Assert.Contains("서버와의 접속이 오래되어", looks[1]);
        Assert.Contains("[Panel_Intro]", looks[2]);
    }
}
