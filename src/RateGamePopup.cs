/*
 * Shows a rating prompt that slides in from below, gated by PlayerPrefs values, and records the
 * player's choice. _inTransition makes Show and Close ignore calls while a 0.15s slide runs, so
 * two slides never overlap.
 */
using UnityEngine;
using DG.Tweening;

public class RateGamePopup : SingletonMonoBehaviour<RateGamePopup> {
    private const int SCORE_TO_RATE = 100;
    
    [SerializeField]
    private GameObject _window;
    [SerializeField]
    private GameObject _background;

    private bool _inTransition;

    void Start()
	{
        _inTransition = false;
        _window.SetActive(false);
        _background.SetActive(false);
        // The window starts parked at y = -3000, the same spot Close returns it to.
        _window.transform.localPosition = new Vector3(0, -3000, 0);
	}

	public void Show()
	{
		// Returns early if a slide is running, the rated key holds any non-empty text, or the
		// stored score counter is below 100.
		if (_inTransition || !string.IsNullOrEmpty (PlayerPrefs.GetString (Constants.HAS_RATED_GAME_KEY))
            || PlayerPrefs.GetInt (Constants.SCORE_TO_RATE_KEY) < SCORE_TO_RATE) {
			return;
		}

        _window.SetActive(true);
        _background.SetActive(true);
        _inTransition = true;
        
        _window.transform.DOLocalMoveY(0, 0.15f)
        .SetEase(Ease.Linear).OnComplete(() => {
            _inTransition = false;
        });
	}

    public void Close()
    {
        if (_inTransition)
        {
            return;
        }

        _inTransition = true;

        _window.transform.DOLocalMoveY(-3000, 0.15f)
        .SetEase(Ease.Linear).OnComplete(() => {
            _inTransition = false;
            _window.SetActive(false);
            _background.SetActive(false);
        });
    }

    public void DoRate()
    {
        // Any non-empty value under this key stops Show from opening the prompt again.
        PlayerPrefs.SetString(Constants.HAS_RATED_GAME_KEY, "rated");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.EldeRa.MasterBar");
        Close();
    }

    public void DoRateLater() {
        Close();
        // Setting the counter to 0 keeps the prompt hidden until the stored value reaches 100
        // again.
        PlayerPrefs.SetInt(Constants.SCORE_TO_RATE_KEY, 0);
    }
}
