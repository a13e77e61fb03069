/*
 * Drives a pop-out options menu: the active child buttons of _dynamicOptions are tweened with
 * DOTween from a shared origin into a row or column, and are tweened back before the container is
 * hidden. ToggleDynamicOptions is the entry point. Before opening, it settles which buttons are
 * visible, SetButtonsList rebuilds _buttons from the active children, and Open and Close animate
 * that list. InTransition and _finishedTransitions are shared by both animations, so while one
 * runs, any other open, close or button action is ignored. Sound and rumble choices persist as
 * "on"/"off" strings in PlayerPrefs and are reapplied at startup.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class DynamicOptions : MonoBehaviour
{
    /// <summary>
    /// Axis and sign along which Open spreads the buttons. Up and Down move along local Y, and Left
    /// and Right along local X.
    /// </summary>
    public enum AnimationDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    /// <summary>
    /// Seconds each button tween takes, used for both opening and closing.
    /// </summary>
    [SerializeField] private float _trasitionDuration = .2f;
    /// <summary>
    /// Container whose active children are the animated buttons. Its active state is what
    /// ToggleDynamicOptions reads as open or closed.
    /// </summary>
    [SerializeField] private GameObject _dynamicOptions;
    [SerializeField] private GameObject _gameCenterButton;
    [SerializeField] private GameObject _googlePlayButton;
    [SerializeField] private GameObject _achievementButton;
    [SerializeField] private GameObject _leaderboardButton;
    [SerializeField] private GameObject _soundToggle;
    [SerializeField] private GameObject _rumbleToggle;
    [SerializeField] private GameObject _facebookLoginButton;
    [SerializeField] private GameObject _facebookLogoutButton;
    /// <summary>
    /// _cellSize plus _spacing on the chosen axis gives the step between button slots in Open.
    /// </summary>
    [SerializeField] private Vector2 _cellSize;
    [SerializeField] private Vector2 _spacing;
    [SerializeField] private AnimationDirection _direction;

    private List<Transform> _buttons;
    /// <summary>
    /// Counts completed tweens of the current open or close. It is reset to zero when each one
    /// starts and is compared to _buttons.Count.
    /// </summary>
    private int _finishedTransitions;

    /// <summary>
    /// True from the start of Open or Close until the last button tween reports completion.
    /// </summary>
    public bool InTransition { get; private set; }

    void Start ()
    {
        // The menu and the platform-dependent buttons start hidden. CheckDynamicButtons shows the
        // right ones again each time the menu opens.
        _dynamicOptions.SetActive(false);
        _gameCenterButton.SetActive(false);
        _googlePlayButton.SetActive(false);
        _achievementButton.SetActive(false);
        _leaderboardButton.SetActive(false);

        if(FB.IsLoggedIn)
        {
            _facebookLoginButton.SetActive(false);
            _facebookLogoutButton.SetActive(true);
        }
        else
        {
            _facebookLoginButton.SetActive(true);
            _facebookLogoutButton.SetActive(false);
        }

        // On first run "on" is stored. Otherwise, any stored value other than "on" flips the
        // camera rumble once and shows the toggle marker when rumble ends up disabled.
        if (!PlayerPrefs.HasKey("ToggleRumble"))
        {
            PlayerPrefs.SetString("ToggleRumble", "on");
        }
        else
        {
            if (PlayerPrefs.GetString("ToggleRumble") != "on")
            {
                ProjectCoffee.CameraManager.Instance.ToggleRumble();
                _rumbleToggle.SetActive(!ProjectCoffee.CameraManager.Instance.RumbleEnabled);
            }
        }

        // Sound follows the same scheme: a value other than "on" flips both music and the mute
        // state, then shows _soundToggle while sound is muted.
        if (!PlayerPrefs.HasKey("ToggleSound"))
        {
            PlayerPrefs.SetString("ToggleSound", "on");
        }
        else
        {
            if (PlayerPrefs.GetString("ToggleSound") != "on")
            {
                AudioController.EnableMusic(!AudioController.IsMusicEnabled());
                AudioController.MuteSound(!AudioController.IsSoundMuted());
                _soundToggle.SetActive(AudioController.IsSoundMuted());
            }
        }
    }

    void Update()
    {
        if (FB.IsLoggedIn)
        {
            _facebookLoginButton.SetActive(false);
            _facebookLogoutButton.SetActive(true);
        }
        else
        {
            _facebookLoginButton.SetActive(true);
            _facebookLogoutButton.SetActive(false);
        }

        // While the saved setting is "off", every frame stops all audio and keeps music disabled
        // and sound muted, so any audio started in the meantime is cut off on the next frame.
        if (PlayerPrefs.GetString("ToggleSound") == "off")
        {
            AudioController.StopAll();
            AudioController.EnableMusic(false);
            AudioController.MuteSound(true);
        }
    }

    public void ToggleDynamicOptions()
    {
        // The click sound plays before the check, so it is heard on both opening and closing.
        AudioController.Play("0024_ui_selection_02");

        if(_dynamicOptions.activeSelf)
        {
            Close();
        }
        else
        {
            // Visibility must be settled before Open, because SetButtonsList only collects the
            // children that are active at that moment.
            CheckDynamicButtons();
            Open();
        }
    }

    private void CheckDynamicButtons()
    {
        // The toggle objects are shown when rumble is disabled or sound is muted, so they act as
        // "off" markers.
        _rumbleToggle.SetActive(!ProjectCoffee.CameraManager.Instance.RumbleEnabled);
        _soundToggle.SetActive(AudioController.IsSoundMuted());
        if (FB.IsLoggedIn)
        {
            _facebookLoginButton.SetActive(false);
            _facebookLogoutButton.SetActive(true);
        }
        else
        {
            _facebookLoginButton.SetActive(true);
            _facebookLogoutButton.SetActive(false);
        }

        // When signed in to Google Play, the achievements and leaderboard buttons are shown;
        // otherwise only the sign-in button is.
        if(ProjectCoffee.StartScreen.Instance.GooglePlayLoggedIn)
        {
            _googlePlayButton.SetActive(false);
            _achievementButton.SetActive(true);
            _leaderboardButton.SetActive(true);
        }
        else
        {
            _googlePlayButton.SetActive(true);
            _achievementButton.SetActive(false);
            _leaderboardButton.SetActive(false);
        }

        SetButtonsList();
    }

    /// <summary>
    /// Walks the children from last to first, so the last active child becomes _buttons[0] and gets
    /// the nearest slot. Every child, active or not, is snapped back to the local origin first, so
    /// each open starts from a collapsed stack.
    /// </summary>
    public void SetButtonsList()
    {
        _buttons = new List<Transform>();

        _buttons.Clear();

        for(int i = _dynamicOptions.transform.childCount; i > 0; i--)
        {
            Transform child = _dynamicOptions.transform.GetChild(i - 1);

            child.localPosition = Vector3.zero;

            if (child.gameObject.activeSelf==true)
            {
                _buttons.Add(child);
            }
        }
    }

    /// <summary>
    /// Close is called before signing in. Like every other action here, the call is ignored while a
    /// tween is running.
    /// </summary>
    public void GooglePlayLogin()
    {
        if(InTransition)
            return;

        Close();
        ProjectCoffee.StartScreen.Instance.GooglePlayLogin();
    }

    public void ShowAchievements()
    {
        if (InTransition)
            return;

        AudioController.Play("0024_ui_selection_02");
        ProjectCoffee.StartScreen.Instance.ShowAchievements();
    }

    public void ShowLeaderboard()
    {
        if (InTransition)
            return;
        AudioController.Play("0024_ui_selection_02");
        ProjectCoffee.StartScreen.Instance.ShowLeaderboard();
    }

    /// <summary>
    /// Behaves as a login/logout toggle driven by FB.IsLoggedIn. When it is true, the buttons are
    /// swapped back to the login state and the menu reached through StartScreen.DynamicMenu is
    /// closed before FB.Logout is called; otherwise FB.Login is called.
    /// </summary>
    public void FacebookLogin()
    {
        if (InTransition)
            return;
        Close();
        if (FB.IsLoggedIn)
        {
            _facebookLoginButton.SetActive(true);
            _facebookLogoutButton.SetActive(false);

            ProjectCoffee.StartScreen.Instance.DynamicMenu.Close();
            FB.Logout();
        }
        else
        {
            FB.Login("", null);
        }
        AudioController.Play("0024_ui_selection_02");
    }

    public void ShowGameCenter()
    {
        if (InTransition)
            return;

        AudioController.Play("0024_ui_selection_02");
    }

    /// <summary>
    /// Flips the camera rumble, updates the marker from the resulting state, then flips the saved
    /// string. Any stored value other than "on" is saved as "on".
    /// </summary>
    public void ToggleRumble()
    {
        if (InTransition)
            return;
        AudioController.Play("0024_ui_selection_02");
        Debug.LogWarning("Toggle Rumble");
        ProjectCoffee.CameraManager.Instance.ToggleRumble();
        _rumbleToggle.SetActive(!ProjectCoffee.CameraManager.Instance.RumbleEnabled);

        if(PlayerPrefs.GetString("ToggleRumble") == "on")
        {
            PlayerPrefs.SetString("ToggleRumble", "off");
        }
        else
        {
            PlayerPrefs.SetString("ToggleRumble", "on");
        }
    }

    /// <summary>
    /// Music and mute are each flipped from their current states, then the saved string flips.
    /// Switching back to "on" also restarts the menu music track, since Update stopped all audio
    /// while the setting was "off".
    /// </summary>
    public void ToggleSound()
    {
        if (InTransition)
            return;
        AudioController.Play("0024_ui_selection_02");
        Debug.LogWarning("Toggle Sound");
        AudioController.EnableMusic(!AudioController.IsMusicEnabled());
        AudioController.MuteSound(!AudioController.IsSoundMuted());
        _soundToggle.SetActive(AudioController.IsSoundMuted());

        if (PlayerPrefs.GetString("ToggleSound") == "on")
        {
            PlayerPrefs.SetString("ToggleSound", "off");
        }
        else
        {
            PlayerPrefs.SetString("ToggleSound", "on");
            AudioController.PlayMusic("216_full_punch-and-slide_0188_novo", .6f);
        }
    }

    public void ShowAboutScreen()
    {
        if (InTransition)
            return;
        AudioController.Play("0024_ui_selection_02");
        ProjectCoffee.AboutScreen.Instance.Open();
    }

    /// <summary>
    /// Requires SetButtonsList to have run, since _buttons is only assigned there. Button i moves i
    /// + 1 slots from the origin: with _cellSize.y 100, _spacing.y 10 and direction Up, the first
    /// button ends at y 110 and the second at y 220.
    /// </summary>
    public void Open()
    {
        if (InTransition)
            return;

        InTransition = true;
        _dynamicOptions.SetActive(true);
        _finishedTransitions = 0;

        for(int i = 0; i < _buttons.Count; i++)
        {
            float endValue = 0;

            switch (_direction)
            {
                case AnimationDirection.Up:
                    endValue = (_cellSize.y + _spacing.y) * (i + 1);
                    _buttons[i].DOLocalMoveY(endValue, _trasitionDuration).SetEase(Ease.Linear).OnComplete(OpenTransitionFinished);
                    break;

                case AnimationDirection.Down:
                    endValue = -(_cellSize.y + _spacing.y) * (i + 1);
                    _buttons[i].DOLocalMoveY(endValue, _trasitionDuration).SetEase(Ease.Linear).OnComplete(OpenTransitionFinished);
                    break;

                case AnimationDirection.Left:
                    endValue = -(_cellSize.x + _spacing.x) * (i + 1);
                    _buttons[i].DOLocalMoveX(endValue, _trasitionDuration).SetEase(Ease.Linear).OnComplete(OpenTransitionFinished);
                    break;

                case AnimationDirection.Right:
                    endValue = (_cellSize.x + _spacing.x) * (i + 1);
                    _buttons[i].DOLocalMoveX(endValue, _trasitionDuration).SetEase(Ease.Linear).OnComplete(OpenTransitionFinished);
                    break;
            }
        }
    }

	/// <summary>
	/// Returns every button to local 0 on the animated axis. The container is hidden only in
	/// CloseTransitionFinished, after all tweens end, so the buttons stay visible while sliding
	/// back.
	/// </summary>
	public void Close()
    {
        if (InTransition)
            return;

        InTransition = true;
        _finishedTransitions = 0;

		for(int i = 0; i < _buttons.Count; i++)
        {
			if(_direction == AnimationDirection.Up || _direction == AnimationDirection.Down)
            {
				_buttons[i].DOLocalMoveY(0, _trasitionDuration).SetEase(Ease.Linear).OnComplete(CloseTransitionFinished);
			}
            else
            {
				_buttons[i].DOLocalMoveX(0, _trasitionDuration).SetEase(Ease.Linear).OnComplete(CloseTransitionFinished);
			}
		}
	}

    /// <summary>
    /// Each button tween reports here. InTransition clears only when the count reaches the number
    /// of buttons; with 3 buttons, that happens on the third callback.
    /// </summary>
    private void OpenTransitionFinished()
    {
        _finishedTransitions++;

        if (_finishedTransitions < _buttons.Count)
            return;

        InTransition = false;
    }

    /// <summary>
    /// Counts the same way as OpenTransitionFinished, but the last callback also deactivates the
    /// container, so the next ToggleDynamicOptions sees it as closed.
    /// </summary>
    private void CloseTransitionFinished()
    {
        _finishedTransitions++;

        if (_finishedTransitions < _buttons.Count)
            return;

        _dynamicOptions.SetActive(false);
        InTransition = false;
    }
}
