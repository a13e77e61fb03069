/*
 * Checks that the scene opens on the start screen with the free bartender and a loaded language,
 * and that a swipe there starts a match with a drink, play enabled and the banner shown.
 */
using ProjectCoffee;
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void SwipeOnStartScreenStartsTheMatch()
    {
        StartScene();
        Assert.Contains("Load Language Completed", Log);
        Assert.NotNull(GameObject.Find("Barman_c1free"));
        Assert.NotNull(GameObject.Find("StartScreen"));

        StartMatch();

        Assert.Null(GameObject.Find("StartScreen"));
        Assert.NotNull(GameObject.Find("coffee(Clone)") ?? GameObject.Find("beer(Clone)"));
        Assert.True(GameManager.Instance.EnablePlay);
        Assert.True(AdMobAndroid.BannerShown);
    }
}
