/*
 * Loads one language's XML text table from Resources and answers text lookups from it. A single
 * persistent instance, created on demand by LoadLanguage, runs the asynchronous load as a
 * coroutine. GetLanguage picks the language, the parsed document's root is kept statically, and
 * LoadText walks it by node names. Callers add handlers to OnLoadCompleted or OnLoadFailed before
 * or during a load, and after each load the lists go back to the default logging handlers.
 */
using System;
using System.Collections;
using System.Xml;
using ProjectCoffee;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    public delegate void DataEvent();

    /// <summary>
    /// Sole instance, kept alive across scene loads and set in Awake, which Setup triggers through
    /// AddComponent.
    /// </summary>
    private static LanguageManager m_instance;
    private static string _localData;
    private static string _localDataEN;
    private static string _localDataPT;
    private static string _localDataES;
    private static XmlDocument _languageDoc;
    private static XmlNode _rootNode;
    /// <summary>
    /// Each load invokes one of the two lists, then ResetListeners leaves only the default handler,
    /// so a caller's handler fires for a single load.
    /// </summary>
    private static DataEvent _loadCompleted;
    private static DataEvent _loadFailed;

    public static DataEvent OnLoadCompleted
    {
        get { return _loadCompleted; }
        set { _loadCompleted = value; }
    }

    public static DataEvent OnLoadFailed
    {
        get { return _loadFailed; }
        set { _loadFailed = value; }
    }

    /// <summary>
    /// Set true only by the default LoadCompleted handler, and LoadText needs the root node, so
    /// callers wait on this first.
    /// </summary>
    public static bool IsReady { get; private set; }

    private void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
        }
        else if (m_instance != this)
        {
            // Any other copy is destroyed and returns before touching the handlers, so the first
            // instance's state stays as it is.
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        IsReady = false;
        // The default logging handlers come first; handlers that a caller added before this
        // point (LoadLanguage wakes a new instance at once) are kept after them.
        var completed = _loadCompleted - LoadCompleted;
        var failed = _loadFailed - LoadFailed;
        ResetListeners();
        _loadCompleted += completed;
        _loadFailed += failed;
    }

    private static void Setup()
    {
        if (m_instance != null)
        {
            return;
        }

        var singletonObject = new GameObject("_Language Manager");
        // AddComponent runs Awake at once, which keeps handlers already added and sets m_instance
        // to this component.
        m_instance = singletonObject.AddComponent<LanguageManager>();
    }

    private static void ResetListeners()
    {
        _loadCompleted = LoadCompleted;
        _loadFailed = LoadFailed;
    }

    public static void LoadLanguage()
    {
        Setup();
        m_instance.StartCoroutine(DoLoadLanguage());
    }

    private static IEnumerator DoLoadLanguage()
    {
        // If GetLanguage returns "Portuguese", this loads the TextAsset at
        // Resources/Languages/Portuguese.
        var loadRequest = Resources.LoadAsync<TextAsset>("Languages/" + GetLanguage());
        yield return loadRequest;        

        try
        {
            _languageDoc = new XmlDocument();
            // A missing asset leaves xmlAsset null and malformed text makes LoadXml throw, and
            // both end in the catch, which fires the failure handlers.
            var xmlAsset = loadRequest.asset as TextAsset;
            _languageDoc.LoadXml(xmlAsset.text);
            // LastChild is the document's last top-level node, and it becomes the root that
            // LoadText searches.
            _rootNode = _languageDoc.LastChild;

            // An exception thrown by a completion handler is caught too and also fires the failure
            // handlers.
            _loadCompleted();
        }
        catch
        {
            _loadFailed();
        }
        finally
        {
            // Runs on both outcomes, so the next load starts with only the logging handlers.
            ResetListeners();
        }
    }

    /// <summary>
    /// Returns the inner text of the first child of root/parent/node, and a missing node gives a
    /// readable "not found" string instead of an exception. A load must have finished first so that
    /// _rootNode is set.
    /// </summary>
    public static string LoadText(string parentName, string nodeName)
    {
        parentName = Utils.RemoveEmptySpace(parentName);
        nodeName = Utils.RemoveEmptySpace(nodeName);

        // The XmlNode indexer returns the first child element with that name, or null.
        var parent = _rootNode[parentName];
        if (parent == null)
        {
            return "Parent Node " + parentName + " not found";
        }

        var node = parent[nodeName];

        if (node == null)
        {
            return "Node " + parentName + "/" + nodeName + " not found";
        }

        return node.ChildNodes.Item(0).InnerText;
    }

    public static string LoadText(string firstParentName, string secondParentName, string nodeName)
    {
        firstParentName = Utils.RemoveEmptySpace(firstParentName);
        secondParentName = Utils.RemoveEmptySpace(secondParentName);
        nodeName = Utils.RemoveEmptySpace(nodeName);

        var parent1 = _rootNode[firstParentName];
        if (parent1 == null)
        {
            return "Parent Node " + firstParentName + " not found";
        }

        // Spaces are stripped here, so "Main Menu" becomes "MainMenu" before the lookup.
        secondParentName = secondParentName.Replace(" ", string.Empty);
        var parent2 = parent1[secondParentName];
        if (parent2 == null)
        {
            return "Parent Node " + secondParentName + " not found";
        }

        nodeName = nodeName.Replace(" ", string.Empty);
        var node = parent2[nodeName];
        if (node == null)
        {
            return "Node " + firstParentName + "/" + secondParentName + "/" + nodeName + " not found";
        }

        return node.ChildNodes.Item(0).InnerText;
    }

    private static void LoadCompleted()
    {
        IsReady = true;

        Debug.Log("Load Language Completed");
    }

    private static void LoadFailed()
    {
        Debug.LogError("Load Language Failed");
    }

    public static string GetLanguage()
    {
        // A saved choice wins, and only when none is saved is the system language mapped and
        // stored, so later calls see the same key.
        var result = PlayerPrefs.GetString(Constants.SAVED_LANGUAGE_KEY, null);
        if (string.IsNullOrEmpty(result))
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    PlayerPrefs.SetString(Constants.SAVED_LANGUAGE_KEY, SystemLanguage.English.ToString());
                    return SystemLanguage.English.ToString();
                case SystemLanguage.Portuguese:
                    PlayerPrefs.SetString(Constants.SAVED_LANGUAGE_KEY, SystemLanguage.Portuguese.ToString());
                    return SystemLanguage.Portuguese.ToString();
                // Any other system language falls back to English, so Spanish gives "English".
                default:
                    PlayerPrefs.SetString(Constants.SAVED_LANGUAGE_KEY, SystemLanguage.English.ToString());
                    return SystemLanguage.English.ToString();
            }
        }
        return result;
    }
}
