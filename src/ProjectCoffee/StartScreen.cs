/*
 * Runs the title screen. On start it starts analytics and signs in to Google Play Games, and an
 * upward swipe slides the screen off the top and starts the game. Other screens call its show and
 * hide methods to bring it back, hide it, or open the store. DynamicOptions and AboutScreen read
 * GooglePlayLoggedIn, DynamicMenu and EnableDrag through the singleton instance.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using GooglePlayGames;
using DG.Tweening;

namespace ProjectCoffee
{
	public class StartScreen : SingletonMonoBehaviour<StartScreen>
	{
		// **********************************************************************
        // Public fields
		// **********************************************************************
		[SerializeField] private GameObject storeScreen;
		/// <summary>
		/// Set to false by AboutScreen while its window is open, so swipes there do not start the
		/// game.
		/// </summary>
		public bool EnableDrag = true;

		public bool GooglePlayLoggedIn { get; private set; }
		public DynamicOptions DynamicMenu { get { return _dynamicOptions; } }
		public bool IsVisitingStore { get { return isVisitingStore; } }
		
		// **********************************************************************
        // Private fields
		// **********************************************************************
		private Vector2 _startPositionTouch;
		[SerializeField] private Transform _centerAnchor;
		[SerializeField] private DynamicOptions _dynamicOptions;
		private bool isVisitingStore;
		[SerializeField] private GameObject _storeScreen;
		// **********************************************************************
        // Public methods
		// **********************************************************************

        void Start()
        {
			UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_PROJECT_ID");
        	GooglePlayLogin();
        }

        public void GooglePlayLogin()
        {
			if(GooglePlayLoggedIn)
            {
                return;
            }
            
            GooglePlayGames.PlayGamesPlatform.Activate();

            // Authentication completes asynchronously, and GooglePlayLoggedIn only changes inside
            // the callback.
            Social.localUser.Authenticate(
                (success) =>
                {
					GooglePlayLoggedIn = success;
					if(success)
					{
						Debug.Log("Success on Google Play authenticate!");
					}
					else
					{
						Debug.Log("Failed on Google Play authenticate!");
					}
                }
            );
        }
		
		public void Update()
		{
			if (EnableDrag)
			{
				// Only the first touch is read, and only while storeScreen is inactive. A swipe
				// counts when its end point is more than 100 pixels above its start, for example
				// start y 400 and end y 520. The screen then moves to world y 3000 in 0.2 s, and
				// DisableStartScreen starts the game.
				if (Input.touchCount > 0 && !storeScreen.activeSelf)
				{
					var touch = Input.GetTouch(0);
					if (touch.phase == TouchPhase.Began)
					{
						_startPositionTouch = Input.GetTouch(0).position;
					}
					else if (touch.phase == TouchPhase.Ended)
					{
						var currentPosition = Input.GetTouch(0).position;
						if (currentPosition.y > _startPositionTouch.y + 100)
						{
							transform.DOMoveY(3000, 0.2f).OnComplete(() => { DisableStartScreen(); });
						}
					}
				}
			}
		}

		/// <summary>
		/// Reverses HideStartScreen: it resets the game state, reactivates the object and tweens it
		/// back to _centerAnchor over 0.5 s, while also hiding the video offer and game over
		/// screens.
		/// </summary>
		public void ShowStartScreen()
		{
			EnableDrag = true;
			AdMobAndroid.destroyBanner();
			AudioController.Play("app_game_interactive_alert_tone_020");
			GameManager.Instance.ResetCoffee();
			gameObject.SetActive(true);
			transform.DOMove(_centerAnchor.position, 0.5f);
			VideoOfferScreen.Instance.HideScreen();
			GameOverScreen.Instance.GoToMenu();
		}

		public void HideStartScreen()
		{	
			transform.DOMoveY(3000, 0.2f).OnComplete(() => { DisableStartScreen(); });
		}

		public void DisableStartScreen()
		{	
			GameManager.Instance.StartGame();
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Moves the screen up by 3000 instantly and deactivates it without calling
		/// GameManager.StartGame, unlike DisableStartScreen.
		/// </summary>
		public void HideOnly()
		{
			transform.Translate(0, 3000, 0);
			gameObject.SetActive(false);
		}

		public void GoToGameplay()
		{
			gameObject.SetActive(false);
		}

		public void ShowAchievements()
		{
			Social.ShowAchievementsUI();
		}

		public void ShowLeaderboard()
		{
			Social.ShowLeaderboardUI();
		}

		public void ShowStore(bool visitMode = false)
		{
			// visitMode is stored for IsVisitingStore before the store screen is activated.
			isVisitingStore = visitMode;
			_storeScreen.SetActive(true);
		}

		public void ResetTouch()
		{
			// Raising the start y to 3000 means an Ended touch only counts as a swipe if it ends
			// above y 3100, so a touch already in progress is not taken as one.
			_startPositionTouch.y = 3000;
		}
	}
}
