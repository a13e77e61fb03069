/*
 * Decides what follows a lost round and handles the buttons on the offer panel. ShowScreen
 * disables play and logs the score. It shows the offer only when a video is ready, VideoWatched is
 * false, and the decrypted score is above zero; otherwise it opens the game-over screen. Retry and
 * ShowStartScreen share _pressedButtons, so only the first press after ShowScreen acts.
 * ShowInterstitial counts its calls to pace interstitial ads.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectCoffee
{
	public class VideoOfferScreen : SingletonMonoBehaviour<VideoOfferScreen> {
		[SerializeField]
		private Transform _centerPosition;
		[SerializeField]
		private GameObject _screenObject;
		[SerializeField]
		private GameObject _buttonPlayVideo;
		[SerializeField]
		private GameObject _buttonRetry;
		[SerializeField]
		private GameObject _buttonRetryMiddle;
		[SerializeField]
		private GameObject _gameOverScreen;
		[SerializeField]
		private Text _textWatchVideo;
		/// <summary>
		/// While true, ShowScreen skips the offer and goes straight to the game-over screen.
		/// </summary>
		public bool VideoWatched;

		private int _gameOverCounter = 0;
		private bool _pressedButtons = false;

		public void ShowScreen(){
			AudioController.Play ("0024_ui_selection_02");
			_pressedButtons = false;
			GameManager.Instance.EnablePlay = false;
			UnityAnalytics.CustomEvent("[gameplay] Final Score: " + EncryptionClient.DecryptString(GameManager.Instance.Score), new Dictionary<string, object> ());

			if(UnityAdsManager.Instance.IsVideoReady() && !VideoWatched && int.Parse(EncryptionClient.DecryptString(GameManager.Instance.Score)) > 0) {
				_screenObject.SetActive (true);
				_buttonPlayVideo.SetActive (true);
				_buttonRetry.SetActive (true);
				_buttonRetryMiddle.SetActive (false);
				Debug.Log ("hasIAP: " + PlayerPrefs.GetInt ("hasIAP"));

				// With hasIAP set to 1, the prompt shows different text loaded by key.
				if (PlayerPrefs.GetInt ("hasIAP") == 1) {
					_textWatchVideo.text = LanguageManager.LoadText ("GameOverScreen", "OneMoreChance");
				}

				_screenObject.transform.DOMove (_centerPosition.position, 0.5f);
			} else {
				_gameOverScreen.SetActive (true);
				GameOverScreen.Instance.ShowScreen ();
			}
		}

		public void Retry(){
			if (!_pressedButtons) {
				_pressedButtons = true;
				Ranking.Instance.UpdateFriendList ();
				AudioController.Play ("0024_ui_selection_02");
				UnityAnalytics.CustomEvent ("[gameplay] Retry to continue the match", new Dictionary<string, object> ());
				GameManager.Instance.ResetCoffee ();
				HideScreen ();
				GameManager.Instance.CreateObject ();
			}
		}

		public void ShowStartScreen(){
			if (!_pressedButtons) {
				_pressedButtons = true;
				StartScreen.Instance.ShowStartScreen ();
			}
		}

		public void HideScreen(){
			_screenObject.transform.DOMoveY (-2000f, 0.5f).OnComplete(()=>{
				DisableScreen();
			});
		}

		/// <summary>
		/// Creates the next object at once, without calling ResetCoffee as Retry does.
		/// </summary>
		public void VideoFinished(){
			_screenObject.transform.DOMoveY (-2000f, 0.5f).OnComplete(()=>{
				DisableScreen();
			});
			GameManager.Instance.CreateObject ();
		}

		private void DisableScreen(){
			_screenObject.SetActive (false);
		}

		public void VideoSkipped(){
			GameManager.Instance.ResetCoffee ();
		}

		/// <summary>
		/// Call 2 (counter 1) requests an interstitial. Call 9 (counter 8) resets the counter and
		/// shows the ad if ready, and the increment then makes call 10 request again, so an ad
		/// shows every eight calls. With hasIAP set to 1 the counter never resets, so only the
		/// first request is made.
		/// </summary>
		public void ShowInterstitial(){
			if(_gameOverCounter == 1){
				AdMobAndroid.requestInterstital ("YOUR_ADMOB_INTERSTITIAL_ID");
			} else if(_gameOverCounter > 7 && PlayerPrefs.GetInt ("hasIAP") != 1) {
				_gameOverCounter = 0;
				if (AdMobAndroid.isInterstitalReady ()){
					AdMobAndroid.displayInterstital ();
				}
			}
			_gameOverCounter++;
		}
	}
}
