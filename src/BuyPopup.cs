/*
 * Shows a purchase popup by activating it and tweening the window to a center anchor, and hides it
 * by sliding it offscreen; hiding also marks the video offer as watched, and GoToStore hides it
 * before opening the store.
 */
using UnityEngine;
using DG.Tweening;
using ProjectCoffee;

public class BuyPopup : SingletonMonoBehaviour<BuyPopup>
{
    [SerializeField]
    private GameObject _window;

    [SerializeField]
    private GameObject _background;

    [SerializeField]
    private GameObject _storeScreen;

    [SerializeField]
    private Transform _anchorCenter;

    public void Show()
    {
        _window.SetActive(true);
        _background.SetActive(true);

        _window.transform.DOMove(_anchorCenter.position, 0.3f);
    }

    public void Hide()
    {
        VideoOfferScreen.Instance.VideoFinished();
        VideoOfferScreen.Instance.VideoWatched = true;
        _background.SetActive(false);
        // The background turns off at once, but the window is deactivated only after the 0.3 s
        // slide finishes.
        _window.transform.DOMoveY(-3000f, 0.3f).OnComplete(DisableScreen);
    }

    private void DisableScreen()
    {
        _window.SetActive(false);
        _background.SetActive(false);
    }

    public void GoToStore()
    {
        Hide();
        GameManager.Instance.EnablePlay = false;
        StartScreen.Instance.ShowStore(true);
        AdMobAndroid.destroyBanner();
    }
}
