using System;
using System.Reflection;
using ProjectCoffee;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests : SceneTest
{
    [Fact]
    public void LaunchEffectLampAndBarmenBehave()
    {
        StartScene();
        StartMatch();
        Serve(TargetY);
        Run("wait 0.3");
        Assert.NotNull(GameObject.Find("LaunchEFX(Clone)"));
        Run("wait 0.3");
        Assert.Null(GameObject.Find("LaunchEFX(Clone)"));

        Run("press BarmanManager SetBarman");
        foreach (var sku in new[] { "c1free", "c3", "c5", "c2" })
            Assert.Equal(new Vector3(0, 20, 0), GameObject.Find("Barman_" + sku + "(Clone)").transform.position);

        var lamp = GameObject.Find("Lamp").transform;
        float max = 2f;
        bool back = false;
        for (int i = 0; i < 300 && !back; i++)
        {
            Run("wait 0.1");
            max = Math.Max(max, lamp.position.x);
            back = max > 2.05f && Math.Abs(lamp.position.x - 2f) < 1e-4f;
        }
        Assert.True(back);
        Assert.Equal(2.1f, max, 3);
    }

    // Each effect fades its image out at the end and then destroys its object.
    [Theory]
    [InlineData("ShowUp", 1f, 2f)]
    [InlineData("ShowScale", 1f, 1f)]
    [InlineData("ShowFadeIn", 0f, 2f)]
    public void SpriteEffectDestroysItselfAfterItsTweens(string method, float alpha, float seconds)
    {
        var effect = new GameObject("Effect");
        var sprite = new GameObject("Sprite");
        sprite.transform.SetParent(effect.transform);
        var image = sprite.AddComponent<Image>();
        image.color = new Color(1, 1, 1, alpha);
        EngineHost.SetField(effect.AddComponent<SpriteEFX>(), "_sprite", sprite);

        Run("press Effect " + method, "wait " + (seconds - 0.1f));
        Assert.NotNull(GameObject.Find("Effect"));
        Assert.InRange(image.color.a, 0.001f, 0.2f);
        Run("wait 0.2");
        Assert.Null(GameObject.Find("Effect"));
    }

    [Fact]
    public void PushServiceStartsWithoutLaunchNotification()
    {
        StartScene();
        Run("wait 0.1");
        int initialized = Log.IndexOf("Pushwoosh: initialized");
        Assert.True(initialized >= 0);
        Assert.True(Log.IndexOf("No launch notification") > initialized);
    }

    [Theory]
    [InlineData("OnFailedToRegisteredForPushNotifications", "Error ocurred while registering to push notifications: \nno network")]
    [InlineData("OnPushNotificationsReceived", "Received push notificaiton: \nno network")]
    public void PushEventsAreLogged(string pushEvent, string message)
    {
        StartScene();
        Run("wait 0.1");
        var raise = (Action<string>)typeof(Pushwoosh).GetField(pushEvent, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Pushwoosh.Instance);
        raise("no network");
        Assert.Contains(message, Log);
    }
}
