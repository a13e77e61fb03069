/*
 * Plays matches through swipes and checks each outcome. A drink stopped in the target scores a
 * point and a coin, one stopped at its centre scores two with extra effects, one past the bar's
 * end breaks, and one above the target ends the match with a slam, a shake and vibration.
 * MatchScene supplies the drink lookup and the hit and miss serves that the screen and store tests
 * reuse. The last tests check that a new best is kept encrypted and reaches the server only when
 * the player is logged in.
 */
using ProjectCoffee;
using UnityEngine;
using Xunit;

// Helpers of the match tests and the screen and store tests built on them.
public abstract class MatchScene : SceneTest
{
    /// <summary>
    /// The served drink may be either kind, so both clone names are tried.
    /// </summary>
    protected static GameObject Drink { get { return GameObject.Find("coffee(Clone)") ?? GameObject.Find("beer(Clone)"); } }

    // Above the target's centre: inside it but outside its perfect zone.
    protected const float InTarget = 0.66f;

    // A drink stopped inside the target but outside its perfect zone, then taken.
    protected static void Hit() { Serve(TargetY + InTarget); Run("wait 5"); }

    // A drink stopped above the target (and below the bar's end), until the next screen is in.
    protected static void Miss() { Serve(TargetY + 1.5f); Run("wait 6"); }

    // Preferences left by an earlier session.
    protected static void SetCoins(int coins) { PlayerPrefs.SetString("ENCRYPTED_COINS", EncryptionClient.EncryptData(coins.ToString())); }
}

public class MatchTests : MatchScene
{
    [Fact]
    public void DrinkStoppedInTargetIsTakenForAPointAndACoin()
    {
        StartScene();
        StartMatch();
        var first = Drink;
        float target = TargetY;

        Serve(TargetY + InTarget);

        Assert.Contains("Sound: cup_or_mug_slide_on_table", Log);
        Assert.NotEqual(0f, GameObject.Find("Pivot").transform.eulerAngles.z);
        Assert.True(Active("LaunchEFX(Clone)"));
        Run("wait 5");
        Assert.Equal("1", Text("ScoreText"));
        Assert.Equal(1, Coins);
        Assert.Equal("1", Text("CoinsText"));
        // After the take, the target is expected to have moved, the served drink to be destroyed
        // (so it compares equal to null) and a new drink to wait at the start height of -3.5.
        Assert.NotEqual(target, TargetY);
        Assert.True(first == null);
        Assert.Equal(-3.5f, Drink.transform.position.y);
        Assert.DoesNotContain("glass_break", Log);
    }

    [Fact]
    public void PerfectZoneGivesTwoWithPopAndParticle()
    {
        StartScene();
        StartMatch();
        // Stopping exactly at the target's centre lands in the perfect zone. The pop and the
        // particle show within three seconds, and the score two seconds later.
        Serve(TargetY);
        Run("wait 3");

        Assert.Contains("Sound: 0022_gameplay - level up 1", Log);
        Assert.True(Active("PerfectParticle(Clone)"));
        Run("wait 2");
        Assert.Equal("2", Text("ScoreText"));
        Assert.Equal(2, Coins);
    }

    [Fact]
    public void DrinkPastTheBarsEndBreaksTheGlass()
    {
        StartScene();
        StartMatch();
        // Serve(7f) means 10.5 units of travel from the start at -3.5, a velocity of 21 and a
        // swipe of 21 × 2 × 0.2 = 8.4 tenths of the screen height. That carries the drink past the
        // bar's end.
        Serve(7f);
        Run("wait 5");

        Assert.Contains("Sound: glass_break", Log);
        Assert.Equal("0", Text("ScoreText"));
    }

    [Fact]
    public void MissSlamsTheTableAndEndsTheMatch()
    {
        StartScene();
        StartMatch();
        Serve(TargetY + 1.5f);
        var camera = Camera.main.transform;
        bool shook = false, angry = false, slam = false;
        // The shake, the angry face and the slam are passing effects, so every frame ORs them into
        // flags instead of checking once at the end.
        for (int i = 0; i < 360; i++)
        {
            EngineHost.RunFrame();
            shook |= camera.position != new Vector3(0, 0, -10);
            angry |= Active("AngryFace_c1free");
            var hand = GameObject.Find("HandSprite");
            slam |= hand != null && Active("TableHitEFX(Clone)") && hand.GetComponent<SpriteRenderer>().sprite.name.StartsWith("HandClosed");
        }

        Assert.Contains("Sound: axe_chop_wood_006", Log);
        Assert.True(slam && angry && shook);
        Assert.Contains("Sound: angry_", Log);
        Assert.Contains("Vibrate", Log);
        Assert.Equal(new Vector3(0, 0, -10), camera.position);
        Assert.Null(Drink);
        Assert.True(Active("GameOverWindow"));
        Assert.False(GameManager.Instance.EnablePlay);
    }

    [Fact]
    public void RumbleOffShakesWithoutVibrating()
    {
        StartScene();
        Run("wait 0.1", "press DynamicOptions ToggleRumble");
        StartMatch();
        Miss();

        Assert.Equal("off", PlayerPrefs.GetString("ToggleRumble"));
        Assert.Contains("Sound: axe_chop_wood_006", Log);
        Assert.DoesNotContain("Vibrate", Log);
    }

    [Fact]
    public void NewBestIsKeptEncryptedReportedAndSentToTheServer()
    {
        var server = StartServer();
        // Setting FB_USER logs a player in, which is what lets the best score be sent to the
        // server.
        System.Environment.SetEnvironmentVariable("FB_USER", "100:Ana");
        StartScene();
        StartMatch();
        Hit();
        Miss();
        server.Stop();

        Assert.Equal(1, Best);
        // The stored score must not be the plain number; Best decrypts it to compare.
        Assert.NotEqual("1", PlayerPrefs.GetString("ENCRYPTED_SCORE"));
        Assert.Contains("Google Play Games: score 1 on " + PrjCoffeeGPS.leaderboard_score, Log);
        Assert.Contains("users/setpoints", Log);
        Assert.Contains("Success on send score!", Log);
        Assert.Contains("\"points\":\"1\"", Log);
        Assert.Equal(1, PlayerPrefs.GetInt(Constants.SCORE_TO_RATE_KEY));
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(1, false)]
    public void BestIsKeptOnlyWhenBeatenAndNotSentWhenLoggedOut(int best, bool beaten)
    {
        PlayerPrefs.SetString("ENCRYPTED_SCORE", EncryptionClient.EncryptData(best.ToString()));
        StartScene();
        StartMatch();
        Hit();
        Miss();

        // A best of 0 is beaten by the single point. A best of 1 is only equalled, so it is kept
        // and not reported.
        Assert.Equal(beaten ? 1 : best, Best);
        Assert.Equal(beaten, Log.Contains("Google Play Games: score 1"));
        Assert.DoesNotContain("users/setpoints", Log);
    }
}
