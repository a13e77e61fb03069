/*
 * Shows and hides a popup by tweening its window between a center anchor and far below the screen,
 * with a background switched alongside; continuing hides it and exiting quits the application.
 */
using UnityEngine;
using ProjectCoffee;
using DG.Tweening;

public class ExitPopup : SingletonMonoBehaviour<ExitPopup> {

	[SerializeField] private GameObject _window;
	[SerializeField] private GameObject _background;
	[SerializeField] private Transform _anchorCenter;

	public void Show () {
		_window.SetActive (true);
		_background.SetActive (true);
		_window.transform.DOMove (_anchorCenter.position, .3f);
	}

	public void Hide () {
		_background.SetActive (false);
		// The window is deactivated only once the 0.3 second slide-out finishes, so the slide
		// stays visible.
		_window.transform.DOMoveY (-3000, .3f).OnComplete(() => {
			DisableScreen ();
		});
	}

	void DisableScreen () {
		_window.SetActive (false);
		_background.SetActive (false);
	}

	public void ContinueGame () {
		Hide ();
	}

	public void ExitGame () {
		Application.Quit ();
	}

}
