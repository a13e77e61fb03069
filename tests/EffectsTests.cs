using System;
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
        // The effect must still exist at 0.3 s and be gone by 0.6 s.
        Run("wait 0.3");
        Assert.NotNull(GameObject.Find("LaunchEFX(Clone)"));
        Run("wait 0.3");
        Assert.Null(GameObject.Find("LaunchEFX(Clone)"));

        Run("press BarmanManager SetBarman");
        foreach (var sku in new[] { "c1free", "c3", "c5", "c2" })
            Assert.Equal(new Vector3(0, 20, 0), GameObject.Find("Barman_" + sku + "(Clone)").transform.position);

        var lamp = GameObject.Find("Lamp").transform;
        // Samples the lamp's x every 0.1 s for at most 300 steps (30 s), keeping the largest value
        // seen from 2 up; back turns true only after x has passed 2.05 and then come within 1e-4
        // of 2, and the peak must be 2.1 to three decimals.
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

        // Stops 0.1 s before the animation's length, e.g. 1.9 s for ShowUp, when the image must be
        // nearly but not fully transparent; 0.2 s later the object must be gone.
        Run("press Effect " + method, "wait " + (seconds - 0.1f));
        Assert.NotNull(GameObject.Find("Effect"));
        Assert.InRange(image.color.a, 0.001f, 0.2f);
        Run("wait 0.2");
        Assert.Null(GameObject.Find("Effect"));
    }

    [Theory]
    [InlineData(null, "No launch notification")]
    [InlineData("gift", "Launch notification = gift")]
    public void PushServiceReportsItsLaunchNotification(string launch, string message)
    {
        Environment.SetEnvironmentVariable("PUSH_LAUNCH_NOTIFICATION", launch);
        try
        {
            StartScene();
            Run("wait 0.1");
        }
        finally
        {
            // Cleared in finally so later tests see no launch notification even if the scene fails
            // to start.
            Environment.SetEnvironmentVariable("PUSH_LAUNCH_NOTIFICATION", null);
        }
        int initialized = Log.IndexOf("Pushwoosh: initialized");
        Assert.True(initialized >= 0);
        Assert.True(Log.IndexOf(message) > initialized);
    }

    [Theory]
    [InlineData("onFailedToRegisteredForPushNotifications", "Error ocurred while registering to push notifications: \noffline")]
    [InlineData("onPushNotificationsReceived", "Received push notificaiton: \noffline")]
    public void PushMessagesAreLogged(string method, string message)
    {
        StartScene();
        Run("wait 0.1", "press Pushwoosh " + method + " offline");
        Assert.Contains(message, Log);
    }
}
