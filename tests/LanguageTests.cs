/*
 * Checks how the language manager picks, loads and applies a language: labels filled from a saved
 * choice, the fallback from the device culture, a handler subscribed before the manager exists, a
 * second manager being dropped, a label that was inactive during the load, and the messages that
 * text lookups return for missing nodes. The saved language key is written to PlayerPrefs before
 * the scene starts or the manager is created, so it is already there when the language is chosen.
 */
using System.Globalization;
using System.Threading;
using UnityEngine;
using Xunit;

public class LanguageTests : SceneTest
{
    [Fact]
    public void SavedLanguageFillsTheLabels()
    {
        PlayerPrefs.SetString(Constants.SAVED_LANGUAGE_KEY, "Portuguese");
        StartScene();
        // The options panel and the about screen are opened so that their labels exist to be read,
        // because objects are found by name only while active; the waits give the language and the
        // panels time to come up.
        Run("wait 0.1", "press DynamicOptions ToggleDynamicOptions", "press AboutScreen Open", "wait 0.5");
        Assert.Equal("Deslize para cima para jogar", Text("SwipeToPlay"));
        Assert.Equal("Entrar", Text("FacebookLoginText"));
        Assert.Equal("Versão 1.0", Text("AboutVersion"));
    }

    // A saved choice wins; otherwise the device's English or Portuguese, anything else English.
    [Theory]
    [InlineData(null, "en-US", "English", "Swipe up to play")]
    [InlineData(null, "pt-BR", "Portuguese", "Deslize para cima para jogar")]
    [InlineData(null, "es-ES", "English", "Swipe up to play")]
    [InlineData(null, "fr-FR", "English", "Swipe up to play")]
    [InlineData("Spanish", "pt-BR", "Spanish", "Desliza hacia arriba para jugar")]
    public void LanguageIsSavedChoiceOrDeviceLanguage(string saved, string culture, string language, string label)
    {
        // The thread culture is global state, so it is saved and put back in finally even if the
        // scene fails to start. The asserts run after it is restored and read only what the scene
        // has already stored.
        var old = Thread.CurrentThread.CurrentCulture;
        try
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            if (saved != null) PlayerPrefs.SetString(Constants.SAVED_LANGUAGE_KEY, saved);
            StartScene();
            Run("wait 0.1");
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = old;
        }
        Assert.Equal(language, PlayerPrefs.GetString(Constants.SAVED_LANGUAGE_KEY));
        Assert.Equal(label, Text("SwipeToPlay"));
    }

    // A handler added before the manager exists runs after the load; a second manager, as a scene
    // holding one brings, is dropped and leaves the language ready.
    [Fact]
    public void EarlyHandlerRunsAndACopyOfTheManagerKeepsTheLanguageReady()
    {
        bool loaded = false;
        LanguageManager.OnLoadCompleted += () => loaded = true;
        StartScene();
        Assert.True(loaded);

        // A freshly added manager is expected to destroy itself because one already exists.
        // Unity's == null is true for a destroyed object, which is why the check uses it rather
        // than Assert.Null.
        var copy = new GameObject("LanguageManager").AddComponent<LanguageManager>();
        Assert.True(copy == null);
        Assert.True(LanguageManager.IsReady);
    }

    // A label hidden while the language loads is filled when it shows again.
    [Fact]
    public void LabelHiddenWhileTheLanguageLoadsIsFilledWhenShown()
    {
        PlayerPrefs.SetString(Constants.SAVED_LANGUAGE_KEY, "English");
        new GameObject("LanguageManager").AddComponent<LanguageManager>();
        var label = new GameObject("Label");
        label.SetActive(false);
        var text = label.AddComponent<MultiLanguageText>();
        // The private lookup path is set by field name while the object is still inactive, so it
        // is in place before the component is first enabled.
        EngineHost.SetField(text, "_firstParent", "StartScreen");
        EngineHost.SetField(text, "_node", "SwipeToPlay");
        label.SetActive(true);
        LanguageManager.LoadLanguage();
        EngineHost.RunFrame();

        label.SetActive(false);
        label.SetActive(true);
        Assert.Equal("Swipe up to play", label.GetComponent<UnityEngine.UI.Text>().text);
    }

    /// <summary>
    /// The rows show that spaces in names still match, e.g. "Swipe To Play" finds SwipeToPlay. A
    /// missing parent is reported by its own name at either depth, while a missing leaf is reported
    /// with its full slash-joined path.
    /// </summary>
    [Theory]
    [InlineData("Start Screen", null, "Swipe To Play", "Swipe up to play")]
    [InlineData("Options", "Facebook", "Logout", "Logout")]
    [InlineData("Nope", null, "SwipeToPlay", "Parent Node Nope not found")]
    [InlineData("StartScreen", null, "Nope", "Node StartScreen/Nope not found")]
    [InlineData("Nope", "Facebook", "Login", "Parent Node Nope not found")]
    [InlineData("Options", "Nope", "Login", "Parent Node Nope not found")]
    [InlineData("Options", "Facebook", "Nope", "Node Options/Facebook/Nope not found")]
    public void LookupsGiveTheTextOrAReadableMessage(string first, string second, string node, string expected)
    {
        PlayerPrefs.SetString(Constants.SAVED_LANGUAGE_KEY, "English");
        StartScene();
        Assert.Equal(expected, second == null ? LanguageManager.LoadText(first, node) : LanguageManager.LoadText(first, second, node));
    }
}
