/*
 * Drives the menus by pressing their buttons through command lines and checks the objects,
 * preferences and log that result. It covers the options panel's toggles and login, the stored
 * sound and rumble switches, the about screen's flags and pages, the rate popup's 100-point
 * threshold and its ways to close, and the exit popup. Waits come before reads wherever a window
 * animates, since GameObject.Find only finds active objects.
 */
using System;
using ProjectCoffee;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    /// <summary>
    /// The chosen language's flag is white and the others gray.
    /// </summary>
    static Color Flag(string name) { return GameObject.Find(name).GetComponent<Image>().color; }

    [Fact]
    public void OptionsMenuTogglesAndLogsIn()
    {
        StartScene();
        Run("wait 0.1", "press DynamicOptions ToggleDynamicOptions", "wait 0.5");
        Assert.True(Active("AchievementsButton") && Active("LeaderboardButton") && !Active("GooglePlayButton"));
        Run("press DynamicOptions ToggleSound", "press DynamicOptions ToggleRumble",
            "press DynamicOptions ShowAchievements", "press DynamicOptions ShowLeaderboard");
        Assert.True(Active("SoundOff") && Active("RumbleOff") && AudioController.IsSoundMuted());
        Assert.False(CameraManager.Instance.RumbleEnabled);
        Assert.Contains("Google Play Games achievements", Log);
        Assert.Contains("Google Play Games leaderboard", Log);

        Environment.SetEnvironmentVariable("FB_USER", "100:Ana");
        // The same FacebookLogin press logs in when logged out and logs out when logged in.
        // Logging in closes the option buttons, so the panel is opened again before checking which
        // login button shows.
        Run("press DynamicOptions FacebookLogin", "wait 0.5");
        Assert.True(FB.IsLoggedIn && !Active("OptionsButtons"));
        Run("press DynamicOptions ToggleDynamicOptions", "wait 0.5");
        Assert.True(Active("FacebookLogoutButton") && !Active("FacebookLoginButton"));
        Run("press DynamicOptions FacebookLogin", "wait 0.5");
        Assert.False(FB.IsLoggedIn);

        Run("press DynamicOptions ShowAboutScreen");
        Assert.True(Active("AboutWindow"));
    }

    // Start restores saved "off" toggles (or saves "on" on a first launch); a toggle flips pref and state.
    [Theory]
    [InlineData(null)]
    [InlineData("off")]
    public void SoundAndRumbleTogglesAreKeptInPrefs(string saved)
    {
        if (saved != null) { PlayerPrefs.SetString("ToggleSound", saved); PlayerPrefs.SetString("ToggleRumble", saved); }
        StartScene();
        Run("wait 0.1");
        bool on = saved == null;
        Assert.Equal(!on, AudioController.IsSoundMuted());
        Assert.Equal(on, CameraManager.Instance.RumbleEnabled);
        Assert.Equal(on ? "on" : "off", PlayerPrefs.GetString("ToggleSound"));

        // After the presses each switch is the opposite of how it started, e.g. from a first
        // launch sound becomes muted and both preferences read "off".
        Run("press DynamicOptions ToggleSound", "press DynamicOptions ToggleRumble", "wait 0.1");
        Assert.Equal(on, AudioController.IsSoundMuted());
        Assert.Equal(!on, CameraManager.Instance.RumbleEnabled);
        Assert.Equal(on ? "off" : "on", PlayerPrefs.GetString("ToggleSound"));
        Assert.Equal(on ? "off" : "on", PlayerPrefs.GetString("ToggleRumble"));
    }

    [Fact]
    public void AboutScreenChangesLanguageAndOpensPages()
    {
        PlayerPrefs.SetString(Constants.SAVED_LANGUAGE_KEY, "English");
        StartScene();
        Run("wait 0.1", "press DynamicOptions ShowAboutScreen", "wait 0.1");
        Assert.Equal("About", Text("AboutTitle"));

        // Changing the language also refreshes labels outside the about window, such as the start
        // screen's prompt, and relights the flags.
        Run("press AboutScreen ChangeLanguage Portuguese", "wait 0.1");
        Assert.Equal("Sobre", Text("AboutTitle"));
        Assert.Equal("Versão 1.0", Text("AboutVersion"));
        Assert.Equal("Deslize para cima para jogar", Text("SwipeToPlay"));
        Assert.Equal(Color.white, Flag("PortugueseFlag"));
        Assert.Equal(Color.gray, Flag("EnglishFlag"));

        // Each page button writes an Open URL line to the log. The legal page follows the current
        // language, here Portuguese.
        Run("press AboutScreen RateGame", "press AboutScreen ShowFacebook", "press AboutScreen ShowGardabex", "press AboutScreen ShowLegal");
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=com.example.bargame", Log);
        Assert.Contains("Open URL: https://www.facebook.com/examplebargame/", Log);
        Assert.Contains("Open URL: http://studio.example/games", Log);
        Assert.Contains("Open URL: http://studio.example/EULA/bargame/terms-pt.html", Log);

        Run("press AboutScreen Back");
        Assert.False(Active("AboutWindow"));
        Assert.True(StartScreen.Instance.EnableDrag);
    }

    // The saved language lights its flag; only Portuguese gets the Portuguese legal page.
    [Theory]
    [InlineData("English", "EnglishFlag", "en")]
    [InlineData("Portuguese", "PortugueseFlag", "pt")]
    [InlineData("Spanish", "SpanishFlag", "en")]
    public void FlagAndLegalPageFollowTheLanguage(string language, string flag, string legal)
    {
        PlayerPrefs.SetString(Constants.SAVED_LANGUAGE_KEY, language);
        StartScene();
        Run("wait 0.1", "press AboutScreen Open", "wait 0.1", "press AboutScreen ShowLegal");
        foreach (var name in new[] { "EnglishFlag", "PortugueseFlag", "SpanishFlag" })
            Assert.Equal(name == flag ? Color.white : Color.gray, Flag(name));
        // Spanish has its own flag but gets the English legal page.
        Assert.Contains("terms-" + legal + ".html", Log);
    }

    [Fact]
    public void RatePopupAfterHundredPointsRateLaterResetsTheCounter()
    {
        PlayerPrefs.SetInt(Constants.SCORE_TO_RATE_KEY, 100);
        StartScene();
        StartMatch();
        // Serve(-3f) is only 0.5 units of travel, and the test expects that to end the match. The
        // counter preset to 100 makes the rate popup come with the game over.
        Serve(-3f);
        Run("wait 4");
        Assert.True(Active("GameOverWindow") && Active("RateWindow") && Active("RateBackground"));

        Run("press RateGamePopup DoRateLater", "wait 0.3");
        // Rate later sets the counter back to 0, so a later Show opens nothing until the counter
        // reaches 100 again.
        Assert.Equal(0, PlayerPrefs.GetInt(Constants.SCORE_TO_RATE_KEY));
        Assert.False(Active("RateWindow") || Active("RateBackground"));
        Run("press RateGamePopup Show", "wait 0.3");
        Assert.False(Active("RateWindow"));
    }

    [Fact]
    public void RatingIsKeptAndOpensTheStorePage()
    {
        PlayerPrefs.SetInt(Constants.SCORE_TO_RATE_KEY, 100);
        StartScene();
        Run("wait 0.1", "press RateGamePopup Show", "wait 0.3", "press RateGamePopup DoRate", "wait 0.3");
        // Rating stores "rated", which keeps Show from opening the popup again even though the
        // counter was set to 100.
        Assert.Equal("rated", PlayerPrefs.GetString(Constants.HAS_RATED_GAME_KEY));
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=com.EldeRa.MasterBar", Log);
        Assert.False(Active("RateWindow"));
        Run("press RateGamePopup Show", "wait 0.3");
        Assert.False(Active("RateWindow"));
    }

    [Theory]
    [InlineData(99, false)]
    [InlineData(100, true)]
    public void RatePopupNeedsHundredPoints(int points, bool shown)
    {
        // 99 is one short of the threshold; at exactly 100 the popup opens.
        PlayerPrefs.SetInt(Constants.SCORE_TO_RATE_KEY, points);
        StartScene();
        Run("wait 0.1", "press RateGamePopup Show", "wait 0.3");
        Assert.Equal(shown, Active("RateWindow"));
        if (shown)
        {
            Run("press RateGamePopup Close", "wait 0.3");
            Assert.False(Active("RateWindow"));
        }
    }

    [Fact]
    public void ExitPopupContinuesOrQuits()
    {
        StartScene();
        Run("wait 0.1", "press ExitPopup Show", "wait 0.4");
        // The window slides in, and after 0.4 s its y is expected at 0 to two decimal places.
        Assert.Equal(0f, GameObject.Find("ExitWindow").transform.position.y, 2);
        Run("press ExitPopup ContinueGame");
        // Continue removes the backdrop at once while the window is still leaving; the window is
        // gone 0.4 s later.
        Assert.True(!Active("ExitBackground") && Active("ExitWindow"));
        Run("wait 0.4");
        Assert.False(Active("ExitWindow"));

        Run("press ExitPopup Show", "press ExitPopup ExitGame");
        Assert.True(EngineHost.QuitRequested);
        // Once quit is requested, the command runner refuses further commands and returns false.
        Assert.False(Commands.Execute("wait 1"));
    }
}
