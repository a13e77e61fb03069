/*
 * Fills the required Text component with a string from LanguageManager, waiting until the language
 * data is ready. It refreshes only when the saved language differs from the one last applied.
 * Start and OnEnable both start the waiting coroutine, and _checking keeps OnEnable from starting
 * another while one runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class MultiLanguageText : MonoBehaviour
{
	[SerializeField] private string _firstParent;
	[SerializeField] private string _secondParent;
    [SerializeField] private string _node;
	[SerializeField] private bool _formatedString;
	[SerializeField] private string[] _args;
    /// <summary>
    /// Saved language key at the last SetupLanguage, null until then, so the first check after a
    /// load fills the text.
    /// </summary>
    private string _language;
    private bool _checking;

	void Start ()
	{
        StartCoroutine(CheckLanguage());
    }

    public void SetupLanguage()
    {
        var newText = string.Empty;

		if (string.IsNullOrEmpty(_firstParent))
		{
			Debug.LogError(gameObject.name + " first parent is null or empty",gameObject);
			return;
		}

		if (string.IsNullOrEmpty(_secondParent))
		{
			newText = LanguageManager.LoadText(_firstParent, _node);
		} else
		{
			newText = LanguageManager.LoadText(_firstParent, _secondParent, _node);
		}

		if (_formatedString)
			newText = string.Format(newText,_args);

		GetComponent<Text>().text = newText;
		_language = PlayerPrefs.GetString(Constants.SAVED_LANGUAGE_KEY, null);
    }

    void OnEnable()
    {
        if (_checking)
        {
            return;
        }
        StartCoroutine(CheckLanguage());
    }

    void OnDisable()
    {
        // Disabling the object stops its coroutines, so the next OnEnable checks again.
        _checking = false;
    }

    IEnumerator CheckLanguage()
    {
        _checking = true;
        while (!LanguageManager.IsReady)
        {
            // Waits one frame per check until a load has completed.
            yield return 0;
        };

        if (_language != PlayerPrefs.GetString(Constants.SAVED_LANGUAGE_KEY, null))
        {
            SetupLanguage();
        }

        _checking = false;
    }
}
