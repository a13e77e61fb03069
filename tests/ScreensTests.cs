/*
 * Checks the screens that follow a missed drink: the offer to continue with a video, the buy popup
 * that comes with some videos, the store reached from it, the game over window with its
 * coins-for-video button, and the rate popup and interstitials over repeated game overs. Tests
 * score with Hit and end with Miss from MatchScene. They set Advertisement.NextResult when a video
 * should not finish.
 */
using System;
using ProjectCoffee;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ScreensTests : MatchScene
{
    // One point, then a miss: the video offer is up.
    private static void MissWithAPoint()
    {
        StartScene();
        StartMatch();
        Hit();
        Miss();
    }

    private static void AssertMatchGoesOn(string score)
    {
        Assert.False(Active("VideoOfferWindow"));
        Assert.NotNull(Drink);
        Assert.True(GameManager.Instance.EnablePlay);
        Assert.Equal(score, Text("ScoreText"));
    }

    [Fact]
    public void VideoAfterAMissContinuesTheMatchWithItsScore()
    {
        MissWithAPoint();
        Assert.True(Active("VideoOfferWindow"));
        Assert.False(Active("GameOverWindow"));

        // The first finished video also brings the buy popup, which is hidden before play resumes
        // with the score kept.
        Run("press UnityAdsManager ShowVideoToContinue", "wait 1");

        Assert.Contains("Unity Ads: video Finished", Log);
        Assert.True(Active("BuyWindow"));
        Run("press BuyPopup Hide", "wait 1");
        AssertMatchGoesOn("1");
        Hit();
        Assert.Equal("2", Text("ScoreText"));
    }

    [Fact]
    public void BuyPopupLeadsToTheStoreAndBackToTheMatch()
    {
        MissWithAPoint();
        Run("press UnityAdsManager ShowVideoToContinue", "wait 1", "press BuyPopup GoToStore", "wait 1");

        Assert.True(Active("StoreScreen"));
        Assert.False(GameManager.Instance.EnablePlay);
        // Going to the store stops play and hides the banner. Back returns to the same match with
        // its point.
        Assert.False(AdMobAndroid.BannerShown);
        Run("press StoreScreen Back", "wait 0.5");
        Assert.False(Active("StoreScreen"));
        Assert.False(Active("BuyWindow"));
        AssertMatchGoesOn("1");
    }

    [Fact]
    public void RetryOnTheVideoOfferStartsANewMatch()
    {
        MissWithAPoint();
        Run("press VideoOfferScreen Retry", "wait 1");

        AssertMatchGoesOn("0");
        Assert.DoesNotContain("Unity Ads: video", Log);
    }

    [Theory]
    [InlineData(ShowResult.Skipped)]
    [InlineData(ShowResult.Failed)]
    public void VideoNotWatchedResetsTheScore(ShowResult result)
    {
        MissWithAPoint();
        // NextResult makes the next video end that way. The match is then lost and no watched
        // video is counted.
        Advertisement.NextResult = result;
        Run("press UnityAdsManager ShowVideoToContinue", "wait 1");

        Assert.Equal("0", Text("ScoreText"));
        Assert.False(VideoOfferScreen.Instance.VideoWatched);
        Assert.False(Active("BuyWindow"));
        Assert.Equal(0, PlayerPrefs.GetInt("WatchedVideos"));
    }

    [Fact]
    public void BuyPopupComesWithTheFirstAndEveryThirdVideo()
    {
        StartScene();
        StartMatch();
        var shown = new bool[4];
        for (int video = 0; video < 4; video++)
        {
            Hit();
            Miss();
            Run("press UnityAdsManager ShowVideoToContinue", "wait 1");
            // Each round scores, continues by video, misses again and retries from game over, so
            // videos are counted across matches. Over four videos the popup shows on the first and
            // the third.
            shown[video] = Active("BuyWindow");
            if (shown[video]) Run("press BuyPopup Hide", "wait 1");
            AssertMatchGoesOn("1");
            Miss();
            Run("press GameOverScreen Retry", "wait 1");
        }

        Assert.Equal(new[] { true, false, true, false }, shown);
    }

    [Fact]
    public void PlayerWhoBoughtContinuesWithoutTheAd()
    {
        // With hasIAP set, the offer reads differently and continuing skips the video.
        PlayerPrefs.SetInt("hasIAP", 1);
        MissWithAPoint();
        Assert.Equal("One more chance!", Text("WatchVideoText"));

        Run("press UnityAdsManager ShowVideoToContinue", "wait 1");

        Assert.DoesNotContain("Unity Ads: video", Log);
        Assert.False(Active("BuyWindow"));
        AssertMatchGoesOn("1");
    }

    [Fact]
    public void GameOverShowsTheMatchAndEarnsCoinsWithAVideo()
    {
        PlayerPrefs.SetString("ENCRYPTED_SCORE", EncryptionClient.EncryptData("9"));
        StartScene();
        StartMatch();
        Hit();
        Miss();
        // The first miss after a point brings the video offer, not game over; the second miss
        // after continuing ends the match.
        Assert.False(Active("GameOverWindow"));
        Run("press UnityAdsManager ShowVideoToContinue", "wait 1", "press BuyPopup Hide", "wait 1");
        Hit();
        Miss();

        Assert.True(Active("GameOverWindow"));
        Assert.Equal("2", Text("ScoreValue"));
        Assert.Equal("9", Text("BestScore"));
        Assert.Equal("2", Text("GameOverCoins"));
        Assert.True(Active("EarnCoinsButton"));
        Run("press UnityAdsManager ShowVideoToEarn", "wait 1");
        // The earn video adds 10 coins to the 2 from the two hits, making 12, and the coin labels
        // catch up after a short count.
        Assert.Equal(12, Coins);
        Assert.Equal("You earned 10 coins!", Text("EarnedCoinsText"));
        Assert.False(Active("EarnCoinsButton"));
        Run("wait 3");
        Assert.Equal("12", Text("GameOverCoins"));
        Assert.Equal("12", Text("CoinsText"));

        Run("press GameOverScreen Retry", "wait 1");
        Assert.False(Active("GameOverWindow"));
        AssertMatchGoesOn("0");
    }

    [Fact]
    public void EarnVideoSkippedPaysNothing()
    {
        StartScene();
        StartMatch();
        Miss();
        Advertisement.NextResult = ShowResult.Skipped;
        // A skipped earn video pays nothing, and the button stays for another try.
        Run("press UnityAdsManager ShowVideoToEarn", "wait 3");

        Assert.Equal(0, Coins);
        Assert.True(Active("EarnCoinsButton"));
        Assert.True(Active("GameOverWindow"));
    }

    [Fact]
    public void GameOverGoesBackToTheStartScreen()
    {
        StartScene();
        StartMatch();
        Miss();
        Run("press GameOverScreen ShowStartScreen", "wait 1");

        Assert.True(Active("StartScreen"));
        Assert.False(Active("GameOverWindow"));
        Assert.False(AdMobAndroid.BannerShown);
        StartMatch();
        Assert.NotNull(Drink);
    }

    [Theory]
    [InlineData(false, 0, true)]
    [InlineData(true, 2, false)]
    [InlineData(true, 3, true)]
    public void EarnCoinsButtonFirstTimeThenAfterTwoMinutes(bool earnedBefore, int minutesAgo, bool shown)
    {
        // The earn time is stored as the game keeps it. After an earlier earn, 2 minutes ago still
        // hides the button and 3 minutes shows it; a first-time player sees it even at 0 minutes.
        if (earnedBefore) PlayerPrefs.SetInt("FirstEarnCoins", 1);
        SetTime("EarnCoins", DateTime.Now.AddMinutes(-minutesAgo));
        StartScene();
        StartMatch();
        Miss();

        Assert.True(Active("GameOverWindow"));
        Assert.Equal(shown, Active("EarnCoinsButton"));
    }

    [Fact]
    public void GameOverShowsTheRatePopupAndInterstitials()
    {
        PlayerPrefs.SetInt(Constants.SCORE_TO_RATE_KEY, 100);
        StartScene();
        StartMatch();
        for (int gameOver = 1; gameOver <= 9; gameOver++)
        {
            Miss();
            // The rate popup comes with the first game over. Interstitial loading is logged from
            // the second game over on, and one is shown within nine.
            if (gameOver == 1) Assert.True(Active("RateWindow"));
            Assert.Equal(gameOver > 1, Log.Contains("AdMob: interstitial loaded"));
            Run("press GameOverScreen Retry", "wait 1");
        }

        Assert.Contains("AdMob: interstitial shown", Log);
    }
}
