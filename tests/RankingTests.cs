/*
 * Checks the friends ranking against a local game server. Each player logs in with an id:name pair
 * from FB_USER and a comma-separated friend list from FB_FRIENDS, and scores are sent encrypted.
 * The ranking label names the lowest friend at or above the player's best, or the top title when
 * there is none. Logging out brings back the start screen with the connect prompt.
 */
using System;
using UnityEngine;
using Xunit;

public class RankingTests : SceneTest
{
    // A player on a fresh device, logged in to Facebook at start, with a best score kept there.
    static void Login(string user, string friends = null, int best = 0)
    {
        EngineHost.Reset();
        FB.Logout();
        Environment.SetEnvironmentVariable("FB_USER", user);
        Environment.SetEnvironmentVariable("FB_FRIENDS", friends);
        // The best is written after the reset and before the scene starts, so the scene reads it.
        PlayerPrefs.SetString("ENCRYPTED_SCORE", EncryptionClient.EncryptData(best.ToString()));
        StartScene();
        Run("wait 0.2");
    }

    static void SendScore(string user, int points)
    {
        Login(user);
        // Sends points for the logged-in player through the network connection, encrypted as the
        // game stores them, without playing a match.
        NetworkConnection.Instance.SetScore(EncryptionClient.EncryptData(points.ToString()));
        Run("wait 0.2");
    }

    [Fact]
    public void FriendToBeatIsShownAndBeatenFriendGetsAMessage()
    {
        var server = StartServer();
        Login("100:Ana");
        Assert.Contains("users/login game_id=1 fbid=100 name=Ana email=100@example.com language=", Log);
        Assert.Equal("You are the Master Bar!", Text("RankingName"));
        StartMatch();
        Serve(TargetY);
        Run("wait 5");
        int ana = Best;
        Assert.True(ana > 0);

        Login("200:Bob", "100:Ana");
        Assert.Equal("Ana", Text("RankingName"));
        Assert.Equal(ana.ToString(), Text("RankingScore"));
        StartMatch();
        // Perfect serves score two each, so up to five are tried until the best passes the
        // friend's.
        for (int i = 0; i < 5 && Best <= ana; i++)
        {
            Serve(TargetY);
            Run("wait 5");
        }
        Assert.Contains("Message for 100: Bob beat your score", Log);
        Assert.Equal("You are the Master Bar!", Text("RankingName"));
        Assert.Null(GameObject.Find("RankingScore"));
        server.Stop();
    }

    // Friends at or above the player's best are listed; the lowest of them is the next to beat.
    [Theory]
    [InlineData(0, "Ana", "5")]
    [InlineData(5, "Ana", "5")]
    [InlineData(9, "Carl", "9")]
    [InlineData(10, "You are the Master Bar!", null)]
    public void RankingShowsNextFriendOrTopTitle(int best, string name, string score)
    {
        var server = StartServer();
        SendScore("100:Ana", 5);
        SendScore("300:Carl", 9);
        // With friends at 5 and 9, a best of 0 or 5 names the friend at 5 and a best of 9 names
        // the one at 9. A best of 10 leaves no one, so the top title shows and the score label is
        // gone.
        Login("200:Bob", "100:Ana,300:Carl", best);
        Assert.Equal(name, Text("RankingName"));
        Assert.Equal(score, GameObject.Find("RankingScore") == null ? null : Text("RankingScore"));
        server.Stop();
    }

    [Fact]
    public void ServerReadsTheEncryptedScore()
    {
        var server = StartServer();
        SendScore("100:Ana", 42);
        Assert.Contains("Success on send score!", Log);
        Assert.Contains("\"points\":\"42\"", Log);
        // The server's reply carries the decrypted points while the plain form never appears.
        Assert.DoesNotContain("points=42", Log);
        Assert.Equal("Ana", ProjectCoffee.Database.Instance.GetPlayerName());
        server.Stop();
    }

    [Fact]
    public void LogoutReloadsTheScene()
    {
        var server = StartServer();
        Login("100:Ana");
        StartMatch();
        Assert.Null(GameObject.Find("StartScreen"));

        Environment.SetEnvironmentVariable("FB_USER", null);
        Run("press FacebookHandler LogoutHandle", "wait 0.1");
        Assert.False(FB.IsLoggedIn);
        Assert.NotNull(GameObject.Find("StartScreen"));
        Assert.Equal("Connect on Facebook to beat your friends", Text("RankingName"));
        server.Stop();
    }
}
