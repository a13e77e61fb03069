using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Prime31;
using UnityEngine.Advertisements;

namespace ProjectCoffee
{
	/// <summary>
	/// A persistent singleton that initializes Unity Ads and runs two rewarded-video flows, one to
	/// continue a game and one to earn coins. Each flow waits in a coroutine until an ad is ready,
	/// then shows it with a result callback. The callbacks update the video offer or game-over
	/// screens and end by setting GameManager.EnablePlay to true. A PlayerPrefs counter of finished
	/// continue videos decides when the purchase popup appears.
	/// </summary>
	public class UnityAdsManager : SingletonMonoBehaviour<UnityAdsManager> 
	{
		#region Private fields
	
		private const string APP_ID_IOS = "YOUR_IOS_GAME_ID";
		private const string APP_ID_ANDROID = "YOUR_ANDROID_GAME_ID";
        
		private const bool TEST_MODE = false;
		private System.Action _nextAction;

		#endregion
	
		#region Unity lifecycle
		private void Awake()
		{
            if (Advertisement.isSupported)
            {
                Advertisement.Initialize(APP_ID_ANDROID, TEST_MODE);
            }
            else
            {
                Debug.Log("Platform not supported");
            }
            // Keeps this object alive across scene loads so the singleton and its ad callbacks
            // survive scene changes.
            DontDestroyOnLoad(this.gameObject);
		}
        
		private void Start()
        {
            // Runs each time this component starts, so the popup cadence below starts over from
            // zero.
            PlayerPrefs.SetInt("WatchedVideos", 0);
        }
		#endregion
	
		#region Public Unity methods


        public bool IsVideoReady()
        {
            return Advertisement.IsReady();
        }

		public void ShowVideoToContinue()
		{
			// When "hasIAP" is 1, no ad plays and the Finished branch runs at once; its inner
			// check then prevents the popup.
			if (PlayerPrefs.GetInt("hasIAP") == 1)
			{
				ShowRewardContinue(ShowResult.Finished);
				return;
			}

            UnityAnalytics.CustomEvent("[Gameplay] Earn Coins", new Dictionary<string, object>());
			AudioController.Play("app_game_interactive_alert_tone_020");
			StartCoroutine(ShowUnityAdsVideoToContinue());
		}

		IEnumerator ShowUnityAdsVideoToContinue()
		{
			// Polls once per frame with no timeout, so nothing is shown until an ad becomes ready.
			while (!Advertisement.IsReady())
			{
				yield return null;
			}

            AudioController.Play("0024_ui_selection_02");
			var options = new ShowOptions { resultCallback = ShowRewardContinue };
			Advertisement.Show(null, options);
		}

        void ShowRewardContinue(ShowResult result)
		{
			switch (result)
			{
            case ShowResult.Finished:
                    Prime31.FlurryAnalytics.logEvent("[Gameplay] UnityAds movie watched");
                    var watchedVideo = PlayerPrefs.GetInt("WatchedVideos");
                    
                    watchedVideo++;
                    PlayerPrefs.SetInt("WatchedVideos", watchedVideo);
                    Debug.Log("WatchedVideos: " + watchedVideo);
					
                    // Counts 1, 3, 6 and 9 open the popup, while 2, 4 and 5 do not. The break then
                    // skips VideoFinished, so VideoWatched is not set to true on those counts.
                    if (watchedVideo == 1 || watchedVideo % 3 == 0) //show only for the first and then every 3rd time
                    {
                        if (PlayerPrefs.GetInt("hasIAP") != 1)
                        {
                            BuyPopup.Instance.Show();
                            break;
                        }
                    }
                    VideoOfferScreen.Instance.VideoFinished();
                    VideoOfferScreen.Instance.VideoWatched = true;
              break;

            case ShowResult.Skipped:
                // Skipped and Failed are handled the same way: the coffee is reset and the offer
                // is marked not watched.
                GameManager.Instance.ResetCoffee();
				VideoOfferScreen.Instance.VideoSkipped();
                VideoOfferScreen.Instance.VideoWatched = false;
                break;
            case ShowResult.Failed:
                GameManager.Instance.ResetCoffee();
				VideoOfferScreen.Instance.VideoSkipped();
                VideoOfferScreen.Instance.VideoWatched = false;
				break;
            default:
				VideoOfferScreen.Instance.VideoSkipped();
				break;
			}

            // Runs after every branch, including the early break that opens the popup.
            GameManager.Instance.EnablePlay = true;
		}
        #endregion

        #region Private methods

        /// <summary>
        /// Unlike the continue flow, this one has no "hasIAP" bypass and leaves the watched-video
        /// counter unchanged.
        /// </summary>
        public void ShowVideoToEarn()
		{
			StartCoroutine(ShowUnityAdsVideoToEarn());
		}

		IEnumerator ShowUnityAdsVideoToEarn()
		{
			while (!Advertisement.IsReady())
			{
				yield return null;
			}

			var options = new ShowOptions { resultCallback = ShowEarnResult };
			Advertisement.Show(null, options);
		}

		void ShowEarnResult(ShowResult result)
		{
			switch (result)
			{
			// Only a finished video grants coins. Skipped or failed videos grant nothing, but play
			// is still re-enabled below.
			case ShowResult.Finished:
				GameOverScreen.Instance.EarnCoins();
                Prime31.FlurryAnalytics.logEvent("[Gameplay] UnityAds movie watched");
				AudioController.Play("0045_cash_register_9");
				break;
			case ShowResult.Skipped:
				break;
			case ShowResult.Failed:
				break;
			}

            GameManager.Instance.EnablePlay = true;
		}
		#endregion
	}
}
