// Stand-in for the Unity engine's services (UnityEngine): preferences kept in memory, resources
// read from the Resources folder beside the game, web requests over real HTTP, input fed by the
// host, simulated time, and the log printed to standard output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, RightArrow }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        // No keyboard here: the host feeds touches only.
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    /// <summary>
    /// Values live only in memory and Save does nothing, so they are lost when the process ends;
    /// Unity keeps them on disk.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
    }

    public enum SystemLanguage { English, Portuguese, Spanish, Unknown }

    public static class Application
    {
        /// <summary>
        /// Unity reports many languages, but this stub maps only en, pt and es from the current
        /// culture and gives Unknown for any other.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "pt": return SystemLanguage.Portuguese;
                    case "es": return SystemLanguage.Spanish;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>
        /// Only logs the address, where Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Open URL: " + url); }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.QuitRequested = true;
        }

        // The scene is rebuilt once the current frame ends, as in Unity.
        public static void LoadLevel(string name) { EngineHost.pendingScene = name; }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Vibrate"); }
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        public static string Folder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); }
        }

        // Loads Resources/<path>.<any extension> as a text asset.
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // The file is read at once, so the request is already done when it is returned,
            // whereas Unity loads in the background. Any type other than TextAsset gives a null
            // asset.
            var directory = Path.Combine(Folder, Path.GetDirectoryName(path));
            var file = Directory.Exists(directory) ? Directory.GetFiles(directory, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            var asset = file != null && typeof(T).IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllText(file)) : null;
            return new ResourceRequest { asset = asset, isDone = true };
        }
    }

    public class WWWForm
    {
        private readonly List<string> _fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? string.Empty));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }

        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", _fields)); } }

        public Hashtable headers
        {
            get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    // The request is made at once (with a time-out), so a coroutine that yields it goes on in
    // the next frame with the answer.
    public class WWW : YieldInstruction
    {
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }
        /// <summary>
        /// Always a blank 2×2 texture, unlike Unity, which decodes the downloaded image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(2, 2); } }

        public WWW(string url) : this(url, null, null) { }

        /// <summary>
        /// The constructor blocks until the answer comes or the 5-second time-out passes, whereas
        /// Unity's WWW returns at once and downloads in the background.
        /// </summary>
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            try
            {
                var request = (HttpWebRequest)System.Net.WebRequest.Create(url);
                request.Timeout = 5000;
                if (headers != null)
                {
                    foreach (DictionaryEntry header in headers)
                    {
                        if ((string)header.Key == "Content-Type") request.ContentType = (string)header.Value;
                        else request.Headers[(string)header.Key] = (string)header.Value ?? string.Empty;
                    }
                }
                if (postData != null)
                {
                    request.Method = "POST";
                    using (var stream = request.GetRequestStream()) stream.Write(postData, 0, postData.Length);
                }
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    bytes = memory.ToArray();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                bytes = new byte[0];
                Debug.LogWarning("WWW " + url + ": " + error);
            }
        }

        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
    }
}
