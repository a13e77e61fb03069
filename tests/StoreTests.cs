/*
 * Checks the ways to earn and spend coins outside a match. It covers the free gift with its
 * growing cooldown, notification and achievements, hiring the next bartender from game over, and
 * the store, which sells bartenders for coins or through in-app billing after a server price
 * check. Preferences are preset before the scene starts, coins through SetCoins and times through
 * SetTime, so each case begins from a known saved state.
 */
using ProjectCoffee;
using UnityEngine;
using Xunit;

public class StoreTests : MatchScene
{
    /// <summary>
    /// The push service is cast to its Android type to read the notifications it has queued.
    /// </summary>
    private static PushNotificationsAndroid Push { get { return (PushNotificationsAndroid)Pushwoosh.Instance; } }

    [Fact]
    public void FreeGiftPaysAndStartsItsCountdown()
    {
        StartScene();
        StartMatch();
        Miss();
        Assert.True(Active("GiftButton"));

        Run("press GiftScreen ShowScreen", "wait 0.5");
        // The banner is hidden while the gift screen is up and shown again once it closes.
        Assert.False(AdMobAndroid.BannerShown);
        Run("press GiftScreen GetGift", "wait 1.5");

        Assert.Equal(10, Coins);
        Assert.Equal("$ 10", Text("CashierText"));
        Assert.Equal(new[] { "Your free gift is waiting at the bar!" }, Push.PendingNotifications);
        Run("wait 3");
        Assert.False(Active("GiftWindow"));
        Assert.False(Active("GiftButton"));
        // From a counter of 0 the next cooldown is one minute, so a few seconds after the claim
        // the clock reads 0:00:5x.
        Assert.Matches(@"^0:00:5\d$", Text("GiftClock"));
        Assert.Equal("10", Text("GameOverCoins"));
        Assert.True(AdMobAndroid.BannerShown);
    }

    // A countdown that ran out on game over runs again after the next claim.
    [Fact]
    public void GiftCountdownRunsAgainAfterTheNextClaim()
    {
        PlayerPrefs.SetInt("giftCounter", 1);
        // A counter of 1 with the next gift a minute ahead hides the button at game over. Moving
        // the stored time into the past shows it after a short wait.
        SetTime("NextGift", System.DateTime.Now.AddMinutes(1));
        StartScene();
        StartMatch();
        Miss();
        Assert.False(Active("GiftButton"));
        SetTime("NextGift", System.DateTime.Now.AddSeconds(-1));
        Run("wait 0.1");
        Assert.True(Active("GiftButton"));

        Run("press GiftScreen ShowScreen", "wait 0.5", "press GiftScreen GetGift", "wait 5");
        var clock = Text("GiftClock");
        Run("wait 2");
        // The clock must differ two seconds later, which shows the countdown is running again.
        Assert.NotEqual(clock, Text("GiftClock"));
    }

    [Theory]
    [InlineData(0, 1, 10)]
    [InlineData(1, 3, 10)]
    [InlineData(3, 15, 20)]
    [InlineData(15, 30, 60)]
    [InlineData(30, 180, 80)]
    [InlineData(180, 360, 100)]
    [InlineData(360, 360, 100)]
    public void GiftCooldownGrowsWithItsCoins(int cooldown, int next, int coins)
    {
        // Each claim moves the counter one step along 0, 1, 3, 15, 30, 180, 360, where it stays.
        // The coins paid depend on the counter before the claim, and a notification is scheduled
        // for the new counter in minutes, e.g. 15 gives 900 s.
        PlayerPrefs.SetInt("giftCounter", cooldown);
        StartScene();
        Run("wait 0.1", "press GiftScreen ShowScreen", "press GiftScreen GetGift", "wait 1.5");

        Assert.Equal(next, PlayerPrefs.GetInt("giftCounter"));
        Assert.Equal(coins, Coins);
        Assert.Contains("local notification in " + next * 60 + " s", Log);
    }

    [Theory]
    [InlineData(4, "YOUR_ACHIEVEMENT_ID_1 ")]
    [InlineData(19, "YOUR_ACHIEVEMENT_ID_2 ")]
    [InlineData(49, "YOUR_ACHIEVEMENT_ID_3 ")]
    [InlineData(5, null)]
    public void GiftClaimsUnlockAchievements(int claims, string achievement)
    {
        // The claim that brings the count to 5, 20 or 50 unlocks an achievement; reaching 6
        // unlocks none.
        PlayerPrefs.SetInt("giftSequence", claims);
        StartScene();
        Run("wait 0.1", "press GiftScreen ShowScreen", "press GiftScreen GetGift");

        Assert.Equal(claims + 1, PlayerPrefs.GetInt("giftSequence"));
        if (achievement == null) Assert.DoesNotContain("Google Play Games: achievement", Log);
        else Assert.Contains("Google Play Games: achievement " + achievement, Log);
    }

    [Fact]
    public void NextBartenderIsHiredAndPlays()
    {
        // 25 coins cover the price of 20, leaving 5, and the hire is kept as "hired" under the
        // bartender's id.
        SetCoins(25);
        StartScene();
        StartMatch();
        Miss();
        Assert.True(Active("GetBartenderButton"));

        Run("press HireScreen ShowScreen", "wait 1");
        Assert.Equal("20", Text("HirePrice"));
        Assert.Equal("Rita", Text("HireBartenderName"));
        Run("press HireScreen HireBartender");
        Assert.Equal(5, Coins);
        Assert.Equal("hired", PlayerPrefs.GetString("c3"));
        Run("press HireScreen PlayGame", "wait 1");

        Assert.True(Active("Barman_c3(Clone)"));
        Assert.False(Active("Barman_c1free"));
        Assert.False(Active("GameOverWindow"));
        Assert.NotNull(Drink);
        Assert.Equal("0", Text("ScoreText"));
    }

    [Theory]
    [InlineData(0, "", "20")]
    [InlineData(19, "", "1")]
    [InlineData(20, "", null)]
    [InlineData(0, "c3", "40")]
    [InlineData(0, "c3 c5", "")]
    public void GameOverShowsCoinsMissingOrTheHireButton(int coins, string hired, string missing)
    {
        // The next bartender costs 20 with none hired and 40 once c3 is. 19 coins show 1 missing,
        // 20 coins show the hire button, and with c3 and c5 hired neither shows.
        SetCoins(coins);
        foreach (var sku in hired.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)) PlayerPrefs.SetString(sku, "hired");
        StartScene();
        StartMatch();
        Miss();

        Assert.Equal(missing == null, Active("GetBartenderButton"));
        Assert.Equal(!string.IsNullOrEmpty(missing), Active("BartenderToGo"));
        if (!string.IsNullOrEmpty(missing)) Assert.Equal(missing, Text("BartenderToGo"));
    }

    // Opens the store from the start screen and drags the list to the item at that index.
    private static void OpenStoreAt(int index)
    {
        StartScene();
        // Each index is a drag of -2, so index 3 drags -6.
        Run("wait 0.1", "press StartScreen ShowStore", "wait 1", "drag StoreGrid " + (-2 * index), "wait 1");
    }

    private static StoreItem Item(string id) { return GameObject.Find(id).GetComponent<StoreItem>(); }

    private static string Title(string id)
    {
        var item = GameObject.Find(id).transform;
        // The loop has no other exit; it relies on the item having a child named Title.
        for (int i = 0; ; i++) if (item.GetChild(i).name == "Title") return item.GetChild(i).GetComponent<UnityEngine.UI.Text>().text;
    }

    [Fact]
    public void StoreBuysWithCoinsAndPlaysWithTheSelectedBartender()
    {
        SetCoins(30);
        OpenStoreAt(1);
        Assert.Equal("30", Text("StoreCoins"));
        Assert.Equal("Rita", Title("c3"));

        // The item's own button takes 20 of the 30 coins. Selecting it then shows a loading window
        // before the match starts with that bartender.
        Run("press c3 Purchase");
        Assert.Equal(10, Coins);
        Assert.Equal("10", Text("StoreCoins"));
        Assert.True(Item("c3").isPurchased);
        Run("press StoreScreen SelectOrPurchase", "wait 0.5");
        Assert.True(Active("LoadingWindow"));
        Run("wait 2");

        Assert.False(Active("StoreScreen"));
        Assert.False(Active("StartScreen"));
        Assert.True(Active("Barman_c3(Clone)"));
        Assert.NotNull(Drink);
        Assert.True(GameManager.Instance.EnablePlay);
    }

    [Theory]
    [InlineData(19, false)]
    [InlineData(20, true)]
    public void StoreSellsForCoinsOnlyWhenThereAreEnough(int coins, bool bought)
    {
        SetCoins(coins);
        OpenStoreAt(1);
        Run("press StoreScreen SelectOrPurchase");

        // With 19 coins nothing is bought and the selection sound plays instead; with 20 the price
        // leaves 0.
        Assert.Equal(bought, Item("c3").isPurchased);
        Assert.Equal(bought ? coins - 20 : coins, Coins);
        Assert.Equal(Coins.ToString(), Text("StoreCoins"));
        Assert.Equal(Coins.ToString(), Text("CoinsText"));
        Assert.Equal(!bought, Log.Contains("Sound: 0024_ui_selection_20"));
    }

    [Fact]
    public void FreeBartenderIsOwnedAndBackLeavesTheStore()
    {
        OpenStoreAt(0);
        // The first item is owned without buying, so the play button shows. Back returns to the
        // start screen with play still off.
        Assert.True(Item("c1free").isPurchased);
        Assert.True(Active("PlayButton"));
        Run("press StoreScreen Back");

        Assert.False(Active("StoreScreen"));
        Assert.True(Active("StartScreen"));
        Assert.False(GameManager.Instance.EnablePlay);
    }

    [Fact]
    public void InAppBartenderIsCheckedThenBilled()
    {
        var server = StartServer();
        OpenStoreAt(3);
        Assert.Equal("Barista ", Title("c2"));
        Assert.Equal("$0.99", Text("HardCurrencyButtonText"));

        Run("press StoreScreen SelectOrPurchase", "wait 0.5");
        // The price label is checked with the server first. While purchases fail the item stays
        // unowned; once they succeed, hasIAP is set to 1.
        Assert.Contains("users/checkprice label_price=$0.99", Log);
        Assert.Contains("GoogleIAB: purchase of c2 failed (not paid)", Log);
        Assert.False(Item("c2").isPurchased);

        Prime31.GoogleIAB.PurchasesSucceed = true;
        Run("press StoreScreen SelectOrPurchase", "wait 0.5");
        server.Stop();
        Assert.Equal(1, PlayerPrefs.GetInt("hasIAP"));
        Assert.True(Item("c2").isPurchased);
    }
}
