using UnityEngine;

public delegate void Callback ();
public delegate void Callback<T> (T arg1);
public delegate void Callback<T,U> (T arg1, U arg2);
public delegate void Callback<T,U,V> (T arg1, U arg2, V arg3);

internal interface ISingletonMonoBehaviour {
    bool isSingletonObject { get; }
}

/// <summary>
/// Instance finds the one component of type T and keeps it. The component also keeps itself
/// from Awake, so one first reached while its object is inactive is still found; a destroyed
/// instance counts as missing, so a reloaded scene is found again.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour, ISingletonMonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }

    public bool isSingletonObject
    {
        // True only on the held instance. Other copies stay alive and report false.
        get { return _instance == this; }
    }

    private void Awake()
    {
        // The first Awake wins. A later one never replaces a live instance.
        if (_instance == null)
        {
            _instance = this as T;
        }
    }
}
