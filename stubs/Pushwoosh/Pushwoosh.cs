// Stand-in for the Pushwoosh push-notification plug-in (Pushwoosh, PushNotificationsAndroid): no
// notification service; it keeps tags and scheduled local notifications and prints them. Pushes
// and registration results arrive as messages to its "Pushwoosh" object, and the notification
// that launched the app is the setting PUSH_LAUNCH_NOTIFICATION.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public abstract class Pushwoosh : MonoBehaviour
{
    private static Pushwoosh instance;

    private readonly Dictionary<string, string> tags = new Dictionary<string, string>();

    /// <summary>The Android component, on a kept GameObject "Pushwoosh" made on first use.</summary>
    public static Pushwoosh Instance
    {
        get
        {
            if (instance == null)
            {
                var holder = new GameObject("Pushwoosh");
                DontDestroyOnLoad(holder);
                instance = holder.AddComponent<PushNotificationsAndroid>();
            }
            return instance;
        }
    }

    public event Action OnInitialized;
    public event Action<string> OnRegisteredForPushNotifications;
    public event Action<string> OnFailedToRegisteredForPushNotifications;
    public event Action<string> OnPushNotificationsReceived;

    public string AppCode => "STUB-APP-CODE";

    public IDictionary<string, string> Tags => new ReadOnlyDictionary<string, string>(tags);

    public void SetStringTag(string tagName, string tagValue)
    {
        tags[tagName] = tagValue;
        Debug.Log("Pushwoosh: tag " + tagName + " = " + tagValue);
    }

    /// <summary>The payload of PUSH_LAUNCH_NOTIFICATION; null when the app was not launched from a notification.</summary>
    public string GetLaunchNotification() => Environment.GetEnvironmentVariable("PUSH_LAUNCH_NOTIFICATION");

    public void onRegisteredForPushNotifications(string token) => OnRegisteredForPushNotifications?.Invoke(token);

    public void onFailedToRegisteredForPushNotifications(string error) => OnFailedToRegisteredForPushNotifications?.Invoke(error);

    public void onPushNotificationsReceived(string payload) => OnPushNotificationsReceived?.Invoke(payload);

    protected void RaiseInitialized()
    {
        Debug.Log("Pushwoosh: initialized");
        OnInitialized?.Invoke();
    }
}

public class PushNotificationsAndroid : Pushwoosh
{
    private readonly List<string> pending = new List<string>();
    private bool started;

    public IList<string> PendingNotifications => pending.AsReadOnly();

    private void Start()
    {
        if (started) return;
        started = true;
        RaiseInitialized();
    }

    public void ScheduleLocalNotification(string text, int seconds)
    {
        pending.Add(text);
        Debug.Log("Pushwoosh: local notification in " + seconds + " s: " + text);
    }

    public void ClearLocalNotifications()
    {
        pending.Clear();
        Debug.Log("Pushwoosh: local notifications cleared");
    }
}
