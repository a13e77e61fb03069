/*
 * Tests the game's helper code. One scene test plays a match, checks that coins and best score are
 * stored in PlayerPrefs in a changed form, and checks that coins survive a scene reload. The other
 * tests call static helpers directly: two cipher pairs, encrypted serialization, the Database
 * wrapper, shuffling, list and dictionary conversion, rounding to multiples, hex colors, the
 * upward component search and space removal. Scene steps run through helpers of the SceneTest
 * base.
 */
using System.Collections.Generic;
using System.Linq;
using ProjectCoffee;
using UnityEngine;
using Xunit;

public class UtilsTests : SceneTest
{
    /// <summary>
    /// Holds a string, an int and a list, so one round trip covers an accented letter, a number and
    /// a collection.
    /// </summary>
    public class Save { public string Name; public int Coins; public List<string> Items; }

    [Fact]
    public void CoinsAndBestAreStoredEncryptedAndReloaded()
    {
        StartScene();
        StartMatch();
        Serve(TargetY);
        // The wait lets the served ball finish scoring, so the coin count read next is above zero.
        Run("wait 5");
        int coins = Coins;
        Assert.True(coins > 0);
        Assert.Equal(Text("ScoreText"), Best.ToString());
        // The stored value must differ from the plain number, which shows that coins are written
        // in a changed form rather than as text.
        Assert.NotEqual(coins.ToString(), PlayerPrefs.GetString("ENCRYPTED_COINS"));
        Assert.NotEqual(Best.ToString(), PlayerPrefs.GetString("ENCRYPTED_SCORE"));

        // Reloading the scene makes the coin label read the value back from storage, so a matching
        // label proves that decryption restores it.
        EngineHost.LoadScene(GameScene.Name);
        Run("wait 0.1");
        Assert.Equal(coins.ToString(), Text("CoinsText"));
    }

    [Theory]
    [InlineData("0")]
    [InlineData("-1234567")]
    [InlineData("Zé, 100 moedas")]
    public void CiphersRoundTrip(string text)
    {
        // The inputs cover zero, a negative number and accented text with a comma and spaces.
        Assert.NotEqual(text, EncryptionClient.EncryptData(text));
        Assert.Equal(text, EncryptionClient.DecryptString(EncryptionClient.EncryptData(text)));
        Assert.NotEqual(text, Utils.Encrypt(text));
        Assert.Equal(text, Utils.Decrypt(Utils.Encrypt(text)));
    }

    [Fact]
    public void EncryptedSerialisationRoundTrips()
    {
        var xml = Utils.SerializeClass(new Save { Name = "Zé", Coins = 42, Items = new List<string> { "c3", "c5" } }, true);
        // The output has no angle brackets, so no raw XML markup is left after encryption.
        Assert.DoesNotContain("<", xml);
        var back = Utils.DeserializeClass<Save>(xml, true);
        Assert.Equal("Zé", back.Name);
        Assert.Equal(42, back.Coins);
        Assert.Equal(new[] { "c3", "c5" }, back.Items);
    }

    [Fact]
    public void DatabaseKeepsPlayerNameAndPurchases()
    {
        // Reading an unset name returns an empty string and also creates the key, as the next
        // assert checks.
        Assert.Equal("", Database.Instance.GetPlayerName());
        Assert.True(PlayerPrefs.HasKey(Constants.PLAYER_NAME));
        Database.Instance.SetPlayerName("Ana");
        Assert.Equal("Ana", Database.Instance.GetPlayerName());

        // With no purchases, the list holds a single empty string. Repeated SKUs are kept in the
        // order they were added.
        Assert.Equal(new[] { "" }, Database.Instance.GetPurchasedProducts());
        foreach (var sku in new[] { "c2", "c3", "c2" }) Database.Instance.SetPurchasedProduct(sku);
        Assert.Equal(new[] { "c2", "c3", "c2" }, Database.Instance.GetPurchasedProducts());
    }

    [Fact]
    public void ShuffleKeepsTheElements()
    {
        var list = Enumerable.Range(1, 20).ToList();
        var shuffled = Utils.ShuffleList(list);
        // The input list is left in its original order, so the shuffle returns a separate list.
        Assert.Equal(Enumerable.Range(1, 20), list);
        Assert.NotEqual(Enumerable.Range(1, 20), shuffled);
        // Sorting the shuffled list gives 1 to 20 again, so no element is lost or repeated.
        Assert.Equal(Enumerable.Range(1, 20), shuffled.OrderBy(i => i));
    }

    [Fact]
    public void ListAndDictionaryConvert()
    {
        var dictionary = Utils.ListToDictionary(new List<string> { "a", "b", "c" });
        // Keys are the list positions, counting from zero.
        Assert.Equal(new[] { 0, 1, 2 }, dictionary.Keys);
        Assert.Equal("c", dictionary[2]);
        Assert.Equal(new[] { "a", "b", "c" }, Utils.DictionaryToList(dictionary));
        // Only the values are returned and the keys are dropped.
        Assert.Equal(new[] { 1, 2 }, Utils.DictionaryToList(new Dictionary<string, int> { { "x", 1 }, { "y", 2 } }));
    }

    // Ties go to the lower multiple.
    [Theory]
    [InlineData(20, 10, 20)]
    [InlineData(12, 10, 10)]
    [InlineData(18, 10, 20)]
    [InlineData(15, 10, 10)]
    [InlineData(3, 10, 0)]
    [InlineData(-12, 10, -10)]
    [InlineData(8, 5, 10)]
    public void ClosestMultiple(int value, int multiple, int expected)
    {
        // For example, 18 is 8 above 10 and 2 below 20, so it gives 20. -12 gives -10, and 8 with
        // multiple 5 gives 10.
        Assert.Equal(expected, Utils.GetClosestMultipleOf(value, multiple));
    }

    [Theory]
    [InlineData(12, 0, 100, 10)]
    [InlineData(18, 0, 100, 20)]
    [InlineData(15, 0, 100, 10)]
    [InlineData(97, 0, 95, 95)]
    [InlineData(3, 5, 100, 5)]
    public void ClosestMultipleWithinBounds(int value, int min, int max, int expected)
    {
        // The result is clamped to the bounds. 97 rounds to 100 but is capped at 95, and 3 rounds
        // to 0 but is raised to 5.
        Assert.Equal(expected, Utils.GetClosestMultipleOf(value, min, max, 10));
    }

    [Fact]
    public void HexToColor()
    {
        // Each pair of hex digits is read as one byte and divided by 255, with alpha always 1.
        // Letter case is ignored, and an empty string gives white.
        Assert.Equal(new Color(1f, 128 / 255f, 0f, 1f), Utils.HexToColor("FF8000"));
        Assert.Equal(new Color(10 / 255f, 11 / 255f, 12 / 255f, 1f), Utils.HexToColor("0a0B0c"));
        Assert.Equal(Color.white, Utils.HexToColor(""));
    }

    [Fact]
    public void FindInParentsLooksUpTheHierarchy()
    {
        var top = new GameObject("top");
        var collider = top.AddComponent<BoxCollider>();
        var middle = new GameObject("middle");
        middle.transform.SetParent(top.transform);
        var bottom = new GameObject("bottom");
        bottom.transform.SetParent(middle.transform);

        // The search checks the object itself first, then each parent in turn. It yields null when
        // nothing matches or the object is null.
        Assert.Same(collider, Utils.FindInParents<BoxCollider>(bottom));
        Assert.Same(collider, Utils.FindInParents<BoxCollider>(top));
        Assert.True(Utils.FindInParents<Camera>(bottom) == null);
        Assert.True(Utils.FindInParents<BoxCollider>(null) == null);
    }

    [Fact]
    public void RemoveEmptySpace()
    {
        // Spaces are removed at both ends and inside the text, including runs of spaces.
        Assert.Equal("StartScreen", Utils.RemoveEmptySpace(" Start  Screen "));
    }
}
