// Stand-in for the Facebook SDK (FB, FBResult, Facebook.HttpMethod): a sign-in stand-in whose
// player and friends come from the environment variables FB_USER ("id:name") and
// FB_FRIENDS ("id:name,id:name"), read at Login. FB.API answers the two Graph queries the
// game makes with Graph-API-like JSON. Nothing goes over the network.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }

    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isGameShown);

    public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
    public FBResult(string text, string error) { Text = text; Error = error; }

    public string Text { get; private set; }

    /// <summary>Null on success.</summary>
    public string Error { get; private set; }
}

public static class FB
{
    private static string userName = string.Empty;
    private static List<KeyValuePair<string, string>> friends = new List<KeyValuePair<string, string>>();

    public static bool IsLoggedIn { get; private set; }

    public static string UserId { get; private set; } = string.Empty;

    public static string AccessToken { get; private set; } = string.Empty;

    /// <summary>
    /// onHideUnity is never called here, whereas the SDK calls it when its own dialogs cover the
    /// game.
    /// </summary>
    public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity)
    {
        onInitComplete?.Invoke();
    }

    /// <summary>Succeeds only when FB_USER is set.</summary>
    public static void Login(string scope, Facebook.FacebookDelegate callback)
    {
        // No dialog is shown and the scope is ignored, whereas the SDK asks the player to grant
        // it.
        string user = Environment.GetEnvironmentVariable("FB_USER");
        FBResult result;
        if (string.IsNullOrEmpty(user))
        {
            Debug.Log("FB: login failed (FB_USER is not set)");
            result = new FBResult(string.Empty, "Login cancelled: FB_USER is not set");
        }
        else
        {
            KeyValuePair<string, string> me = IdAndName(user);
            UserId = me.Key;
            userName = me.Value;
            AccessToken = "stub-token-" + me.Key;
            friends = new List<KeyValuePair<string, string>>();
            string list = Environment.GetEnvironmentVariable("FB_FRIENDS") ?? string.Empty;
            foreach (string entry in list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (entry.Trim().Length > 0) friends.Add(IdAndName(entry.Trim()));
            }
            IsLoggedIn = true;
            Debug.Log("FB: logged in as " + userName + " (" + UserId + "), " + friends.Count + " friends");
            result = new FBResult("{\"access_token\":" + Quote(AccessToken) + "}", null);
        }
        callback?.Invoke(result);
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        UserId = string.Empty;
        userName = string.Empty;
        AccessToken = string.Empty;
        friends = new List<KeyValuePair<string, string>>();
        Debug.Log("FB: logged out");
    }

    /// <summary>Answers "me?fields=..." and "/me/friends?fields=id,name" at once.</summary>
    public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, Dictionary<string, string> formData)
    {
        // formData is ignored and the method is only logged. Any path other than the two answered
        // gives an error result instead of a Graph call.
        Debug.Log("FB: API " + method + " " + query);
        FBResult result;
        string path = (query ?? string.Empty).TrimStart('/');
        if (!IsLoggedIn)
        {
            result = new FBResult(string.Empty, "Not logged in");
        }
        else if (path.StartsWith("me/friends", StringComparison.Ordinal))
        {
            var sb = new StringBuilder("{\"data\":[");
            for (int i = 0; i < friends.Count; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append("{\"id\":").Append(Quote(friends[i].Key)).Append(",\"name\":").Append(Quote(friends[i].Value)).Append('}');
            }
            result = new FBResult(sb.Append("]}").ToString(), null);
        }
        else if (path == "me" || path.StartsWith("me?", StringComparison.Ordinal))
        {
            // Picture and email are made up from the id, and gender is always empty, unlike the
            // SDK, which returns what the account holds.
            result = new FBResult("{\"id\":" + Quote(UserId) + ",\"name\":" + Quote(userName)
                + ",\"picture\":{\"data\":{\"url\":" + Quote("https://example.com/picture/" + UserId + ".jpg") + "}}"
                + ",\"email\":" + Quote(UserId + "@example.com") + ",\"gender\":\"\"}", null);
        }
        else
        {
            result = new FBResult(string.Empty, "Unsupported query: " + query);
        }
        if (result.Error != null) Debug.Log("FB: API error: " + result.Error);
        callback?.Invoke(result);
    }

    private static KeyValuePair<string, string> IdAndName(string entry)
    {
        int colon = entry.IndexOf(':');
        return colon < 0
            ? new KeyValuePair<string, string>(entry, entry)
            : new KeyValuePair<string, string>(entry.Substring(0, colon), entry.Substring(colon + 1));
    }

    private static string Quote(string text)
    {
        return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }
}
