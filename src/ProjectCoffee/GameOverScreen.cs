/*
 * Drives the end-of-round panel. ShowScreen fills in the decrypted score, best score and coin
 * totals, decides whether the coin-reward and gift buttons appear, and slides the panel to the
 * center; the rating popup and an interstitial follow once it arrives. Two cooldowns live in
 * PlayerPrefs as separate integer keys, one per field from year to second. The coin reward reopens
 * after more than two minutes. The gift's due time is written by GiftScreen and counted down here
 * by the ClockGift coroutine. Exits slide the panel down and then either ask GameManager for a new
 * object (Retry) or just hide it (GoToMenu).
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Cloud.Analytics;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace ProjectCoffee
{
    public class GameOverScreen : SingletonMonoBehaviour<GameOverScreen>
    {
        /// <summary>
        /// PlayerPrefs key holding the encrypted coin total; every read goes through
        /// EncryptionClient.DecryptString before display or parsing.
        /// </summary>
        private const string ENCRYPTED_COINS = "ENCRYPTED_COINS";
        /// <summary>
        /// PlayerPrefs key holding the encrypted best score, decrypted only for display.
        /// </summary>
        private const string ENCRYPTED_SCORE = "ENCRYPTED_SCORE";

        [SerializeField]
        private GameObject _screenObject;
        [SerializeField]
        private Transform _centerAnchor;
        [SerializeField]
        private GameObject _buttonEarnCoins;
        [SerializeField]
        private GameObject _earnedCoinsText;
        [SerializeField]
        private GameObject _buttonGift;
        [SerializeField]
        private Text _giftClock;
        [SerializeField]
        private GameObject _parentGift;

        [SerializeField]
        private GameObject _buttonGetBartender;
        [SerializeField]
        private GameObject _parentToGo;
        [SerializeField]
        private Text _bartenderToGoText;

        [SerializeField]
        private Text _scoreValue;
        [SerializeField]
        private Text _bestScore;
        [SerializeField]
        private GameObject _backgroundYellow;
        [SerializeField]
        private List<Transform> _listTransformCoins;
        [SerializeField]
        private GameObject _prefabScaleEFX;
        [SerializeField]
        private GameObject _prefabEarnCoinEFX;
        [SerializeField]
        private Transform _scaleEFXTransform;
        [SerializeField]
        private Transform _parentEFX;
        [SerializeField]
        private GameObject _getBartenderBar;
        public Text coinsValue;
        /// <summary>
        /// Time of the last coin-reward claim. GetDeltaTimeEarnCoins reloads it from PlayerPrefs
        /// before each use, so the stored keys, not this field, decide the cooldown.
        /// </summary>
        private System.DateTime _pastTimeCoins;
        private System.DateTime _pastTimeGift;
        /// <summary>
        /// Set while ClockGift's countdown loop runs, so a second StartCoroutine call returns at
        /// once instead of running a parallel loop; HideScreen clears it.
        /// </summary>
        private bool _clockRunning = false;

        /// <summary>
        /// Latches after Retry or ShowStartScreen so repeated taps during the exit do nothing;
        /// ShowScreen resets it for the next showing.
        /// </summary>
        private bool _pressedButtons = false;

        void Start()
        {
            // The minutes key reads -1 only when it was never written. The first launch therefore
            // stamps now as the last coin claim, and later launches keep the stored time.
            if (PlayerPrefs.GetInt("minutesEarnCoins", -1) == -1)
            {
                SetPastEarnCoins();
            }
        }

        /// <summary>
        /// Saves now as the coin-reward claim time, one int key per field, and mirrors it into
        /// _pastTimeCoins.
        /// </summary>
        private void SetPastEarnCoins()
        {
            _pastTimeCoins = System.DateTime.Now;
            PlayerPrefs.SetInt("yearEarnCoins", _pastTimeCoins.Year);
            PlayerPrefs.SetInt("monthEarnCoins", _pastTimeCoins.Month);
            PlayerPrefs.SetInt("daysEarnCoins", _pastTimeCoins.Day);

            PlayerPrefs.SetInt("hourEarnCoins", _pastTimeCoins.Hour);
            PlayerPrefs.SetInt("minutesEarnCoins", _pastTimeCoins.Minute);
            PlayerPrefs.SetInt("secondsEarnCoins", _pastTimeCoins.Second);
        }

        /// <summary>
        /// Rebuilds the claim time from the six keys SetPastEarnCoins writes.
        /// </summary>
        private System.DateTime GetPastTimeEarnCoins()
        {
            int year = PlayerPrefs.GetInt("yearEarnCoins");
            int month = PlayerPrefs.GetInt("monthEarnCoins");
            int day = PlayerPrefs.GetInt("daysEarnCoins");

            int hour = PlayerPrefs.GetInt("hourEarnCoins");
            int minutes = PlayerPrefs.GetInt("minutesEarnCoins");
            int seconds = PlayerPrefs.GetInt("secondsEarnCoins");

            return new System.DateTime(year, month, day, hour, minutes, seconds);
        }

        /// <summary>
        /// Resets the round through GameManager.ResetCoffee and slides the panel out. HideScreen's
        /// completion then calls DisableScreen, which asks GameManager to create the next object.
        /// </summary>
        public void Retry()
        {
            if (!_pressedButtons)
            {
                _pressedButtons = true;
                AudioController.Play("app_game_interactive_alert_tone_020");
                GameManager.Instance.ResetCoffee();
                HideScreen();
            }
        }
        
        /// <summary>
        /// Unlike Retry, this leaves the panel in place and only hands control to StartScreen.
        /// </summary>
        public void ShowStartScreen()
        {
            if (!_pressedButtons)
            {
                _pressedButtons = true;
                StartScreen.Instance.ShowStartScreen();
            }
        }

        public void ShowScreen()
        {
            AudioController.Play("0024_ui_selection_02");
            
            _pressedButtons = false;
            _earnedCoinsText.SetActive(false);
            // Reloads the gift tier from the giftCounter key that GiftScreen.GetGift writes, so
            // EnableNextGift below sees the latest value; 0 means no gift has been claimed yet.
            GameManager.Instance.Gift = PlayerPrefs.GetInt("giftCounter", 0);
            _scoreValue.text = string.Empty + EncryptionClient.DecryptString(GameManager.Instance.Score);
            _bestScore.text = string.Empty + EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_SCORE));
            coinsValue.text = string.Empty + EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_COINS));
            _backgroundYellow.SetActive(false);

            // The very first game over shows the coin button without checking ad readiness or the
            // cooldown, and records that it happened.
            if (PlayerPrefs.GetInt("FirstEarnCoins", 0) == 0)
            {
                PlayerPrefs.SetInt("FirstEarnCoins", 1);
                _buttonEarnCoins.SetActive(true);
            }
            else
            {
                // After that, the button needs a ready video and more than two whole minutes since
                // the last claim. With a claim at 10:00:00, 10:02:59 yields 2 and keeps it hidden,
                // while 10:03:00 yields 3 and shows it.
                if (UnityAdsManager.Instance.IsVideoReady() && GetDeltaTimeEarnCoins() > 2)
                {
                    _buttonEarnCoins.SetActive(true);
                }
                else
                {
                    _buttonEarnCoins.SetActive(false);
                }
            }

            

            // A claimable gift shows its button. Otherwise the countdown text is filled at once as
            // H:MM:SS and ClockGift keeps it ticking.
            if (EnableNextGift())
            {

                _buttonGift.SetActive(true);
                _parentGift.SetActive(false);
            }
            else
            {
                _buttonGift.SetActive(false);
                _parentGift.SetActive(true);
                _giftClock.text = string.Empty + GetDeltaGiftHours() + ":" + GetDeltaGiftMinutes().ToString("D2") + ":" + GetDeltaGiftSeconds().ToString("D2");
                StartCoroutine(ClockGift());
            }

			CheckNextBartender();

            // The rating popup and the interstitial wait until the panel has finished moving to
            // the center.
            _screenObject.transform.DOMove(_centerAnchor.position, 0.5f).OnComplete(() =>
			{
                RateGamePopup.Instance.Show();
                ShowAds();
			});
        }

        /// <summary>
        /// Shows either the hire button or how many coins are still missing for the bartender
        /// GameManager.CheapID picks; the string null from CheapID means none is left and hides all
        /// these elements. TipCoins and GiftScreen call it again after coins change.
        /// </summary>
        public void CheckNextBartender()
        {
            string newSku = GameManager.Instance.CheapID();

            if (newSku != "null")
            {
                int bartenderCost = GameManager.Instance.GetBartenderCoinsValue(newSku);

                
                // int.Parse throws if the decrypted text is not a whole number, so the coin key
                // must already hold an encrypted integer.
                var coins = int.Parse(EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_COINS)));
                _bartenderToGoText.gameObject.SetActive(true);
                if (coins >= bartenderCost)
                {
                    _getBartenderBar.SetActive(false);
                    _buttonGetBartender.SetActive(true);
                    _bartenderToGoText.gameObject.SetActive(false);
                    _parentToGo.SetActive(false);
                    // HireScreen is told which bartender to offer only on this affordable branch.
                    HireScreen.Instance.NextSku = newSku; 
                }
                else
                {
                    _getBartenderBar.SetActive(true);
                    _buttonGetBartender.SetActive(false);
                    _parentToGo.SetActive(true);
                    _bartenderToGoText.gameObject.SetActive(true);
                    // For example, a cost of 150 with 120 coins displays 30.
                    int missing = bartenderCost - coins;
                    _bartenderToGoText.text = string.Empty + missing;
                }
            }
            else
            {
                _buttonGetBartender.SetActive(false);
                _getBartenderBar.SetActive(false);
                _bartenderToGoText.gameObject.SetActive(false);
                _parentToGo.SetActive(false);
            }
        }

        /// <summary>
        /// Counts down from the remaining time read once at the start, subtracting each frame's
        /// Time.deltaTime, while EnableNextGift re-checks the stored due time every frame, so the
        /// wall clock ends the loop. With 1 h 5 min 9 s left, totalSeconds is 3909, shown as
        /// 3909/3600 = 1, (3909 % 3600)/60 = 5 and 3909 % 60 = 9, that is 1:05:09.
        /// </summary>
        private IEnumerator ClockGift()
        {
            if (!_clockRunning)
            {
                _clockRunning = true;
                int hours = GetDeltaGiftHours() * 3600;
                int minutes = GetDeltaGiftMinutes() * 60;
                float seconds = GetDeltaGiftSeconds();
                float totalSeconds = hours + minutes + seconds;
                while (!EnableNextGift())
                {

                    _giftClock.text = string.Empty + ((int)totalSeconds / 3600) + ":" + ((int)(totalSeconds % 3600) / 60).ToString("D2") + ":" + ((int)totalSeconds % 60).ToString("D2");
                    totalSeconds -= Time.deltaTime;
                    yield return 0;
                }
                // Once the gift is claimable, the button replaces the countdown without reopening
                // the panel.
                _buttonGift.SetActive(true);
                _parentGift.SetActive(false);
                _clockRunning = false;
            }
        }

        private void ShowAds()
        {
            GameManager.Instance.ShowInterstitial();
        }

        public void HideScreen()
        {
            StopCoroutine(ClockGift());
            // Clearing the flag lets the next ShowScreen or EnableClockGift start a countdown
            // loop.
            _clockRunning = false;
            // A y of -2000 moves the panel out of view, and the teardown waits for that tween to
            // finish.
            _screenObject.transform.DOMoveY(-2000f, 0.5f).OnComplete(() => 
            {
                DisableScreen();
            });
        }

        /// <summary>
        /// The Retry path: it clears VideoOfferScreen's watched flag and has GameManager create the
        /// next object. GoToMenu uses DisableToMainMenu instead, which does not create the object.
        /// </summary>
        private void DisableScreen()
        {            
            VideoOfferScreen.Instance.VideoWatched = false;
            GameManager.Instance.CreateObject();
            _screenObject.SetActive(false);
        }

        public void GoToMenu()
        {
            _screenObject.transform.DOMoveY(-2000f, 0.5f).OnComplete(() =>
            {
                DisableToMainMenu();
            });
        }

        public void DisableToMainMenu()
        {
            VideoOfferScreen.Instance.VideoWatched = false;
            _screenObject.SetActive(false);
        }

        /// <summary>
        /// Grants the 10-coin reward in steps: the label shows the amount, the panel slides away,
        /// and TipCoins adds the coins and brings the panel back two seconds later.
        /// SetPastEarnCoins restarts the two-minute cooldown at once, before the coins are actually
        /// added.
        /// </summary>
        public void EarnCoins()
        {
            coinsValue.text = string.Empty + EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_COINS));
            SetEarnCoinsText(10);

            _screenObject.transform.DOMoveY(-2000f, 0.5f).OnComplete(() =>
            {
                CallTipCoins();
            });

            _buttonEarnCoins.SetActive(false);
            _earnedCoinsText.SetActive(true);
            SetPastEarnCoins();         
        }

        /// <summary>
        /// Shows the yellow background and the localized earned message formatted with the given
        /// count. The coin total shown is still the pre-reward value until TipCoins refreshes it.
        /// </summary>
        public void SetEarnCoinsText(int coins)
        {
            _backgroundYellow.SetActive(true);
            _earnedCoinsText.GetComponent<Text>().text = string.Format(LanguageManager.LoadText("GameOverScreen", "YouEarned "), coins);
            coinsValue.text = string.Empty + EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_COINS));
        }

        private void CallTipCoins()
        {
            StartCoroutine(TipCoins());
        }

        /// <summary>
        /// Coins are added before CheckNextBartender so the hire offer reflects the new total. The
        /// two-second wait lets the effects play before the refreshed total and the panel return.
        /// </summary>
        private IEnumerator TipCoins()
        {
            ShowCoinsEFX();
            _buttonEarnCoins.SetActive(false);
            GameManager.Instance.AddCoins(10);
            GameManager.Instance.SetCoinsText();
            CheckNextBartender();
            yield return new WaitForSeconds(2f);
            coinsValue.text = string.Empty + EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_COINS));
            _screenObject.transform.DOMove(_centerAnchor.position, 0.5f);
        }

        /// <summary>
        /// Spawns one earn-coin effect at each anchor in _listTransformCoins under _parentEFX, plus
        /// one scale effect created without a parent.
        /// </summary>
        public void ShowCoinsEFX()
        {
            AudioController.Play("app_game_interactive_alert_tone_027");
            foreach (var transform in _listTransformCoins)
            {
                var obj = Instantiate(_prefabEarnCoinEFX, transform.position, transform.rotation) as GameObject;
                obj.transform.SetParent(_parentEFX);
                obj.GetComponent<SpriteEFX>().ShowUp();
            }

            var objScale = Instantiate(_prefabScaleEFX, _scaleEFXTransform.position, _scaleEFXTransform.rotation) as GameObject;
            objScale.GetComponent<SpriteEFX>().ShowScale();
        }

        /// <summary>
        /// Truncates to whole minutes, so 2 min 59 s gives 2; a stored time later than now gives a
        /// negative result.
        /// </summary>
        public int GetDeltaTimeEarnCoins()
        {
            System.DateTime currentTime = System.DateTime.Now;
            _pastTimeCoins = GetPastTimeEarnCoins();
            System.TimeSpan deltaTime = currentTime.Subtract(_pastTimeCoins);
            return (int)deltaTime.TotalMinutes;
        }

        /// <summary>
        /// Tier 0 is the first gift: it is always claimable and the due time is not read at all.
        /// Otherwise the gift opens only once now is strictly past the time GiftScreen stored.
        /// </summary>
        private bool EnableNextGift()
        {
            if (GameManager.Instance.Gift == 0)
            {
                return true;
            }
            else
            {
                if (VerifyNextGiftTime())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private bool VerifyNextGiftTime()
        {
            System.DateTime currentTime = System.DateTime.Now;
            System.DateTime nextTime = GetNextTimeGift();
            if (currentTime > nextTime)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Rebuilds a time from the Gift keys that GiftScreen.SetPastGift writes.
        /// </summary>
        private System.DateTime GetPastTimeGift()
        {
            int year = PlayerPrefs.GetInt("yearGift");
            int month = PlayerPrefs.GetInt("monthGift");
            int day = PlayerPrefs.GetInt("daysGift");

            int hour = PlayerPrefs.GetInt("hourGift");
            int minutes = PlayerPrefs.GetInt("minutesGift");
            int seconds = PlayerPrefs.GetInt("secondsGift");

            return new System.DateTime(year, month, day, hour, minutes, seconds);
        }

        /// <summary>
        /// Reads the due time that GiftScreen.SetNextTimeGift stores as six int keys.
        /// </summary>
        private System.DateTime GetNextTimeGift()
        {
            int year = PlayerPrefs.GetInt("yearNextGift", 0);
            int month = PlayerPrefs.GetInt("monthNextGift", 0);
            int day = PlayerPrefs.GetInt("daysNextGift", 0);

            int hour = PlayerPrefs.GetInt("hourNextGift", 0);
            int minutes = PlayerPrefs.GetInt("minutesNextGift", 0);
            int seconds = PlayerPrefs.GetInt("secondsNextGift", 0);

            return new System.DateTime(year, month, day, hour, minutes, seconds);
        }

        /// <summary>
        /// Returns the hours component, 0 to 23, of the time left until the due time, or 0 once it
        /// has passed. The minutes and seconds methods below do the same for their fields, and
        /// callers join the three as H:MM:SS.
        /// </summary>
        private int GetDeltaGiftHours()
        {
            System.DateTime currentTime = System.DateTime.Now;
            System.DateTime nextTime = GetNextTimeGift();
            System.TimeSpan deltaTime = nextTime.Subtract(currentTime);
            if (deltaTime.Hours < 0)
            {
                return 0;
            }
            return deltaTime.Hours;
        }

        private int GetDeltaGiftMinutes()
        {
            System.DateTime currentTime = System.DateTime.Now;
            System.DateTime nextTime = GetNextTimeGift();
            System.TimeSpan deltaTime = nextTime.Subtract(currentTime);
            if (deltaTime.Minutes < 0)
            {
                return 0;
            }
            return deltaTime.Minutes;
        }

        private int GetDeltaGiftSeconds()
        {
            System.DateTime currentTime = System.DateTime.Now;
            System.DateTime nextTime = GetNextTimeGift();
            System.TimeSpan deltaTime = nextTime.Subtract(currentTime);
            if (deltaTime.Seconds < 0)
            {
                return 0;
            }
            return deltaTime.Seconds;
        }

        /// <summary>
        /// Called by GiftScreen after a gift is claimed. It shows the countdown for the new due
        /// time and starts ClockGift, which returns at once if a loop is already running.
        /// </summary>
        public void EnableClockGift()
        {
            _parentGift.SetActive(true);
            _giftClock.text = string.Empty + GetDeltaGiftHours() + ":" + GetDeltaGiftMinutes().ToString("D2") + ":" + GetDeltaGiftSeconds().ToString("D2");
            StartCoroutine(ClockGift());
        }

        /// <summary>
        /// Called by GiftScreen.GetGift so the claimed gift cannot be taken again from this panel.
        /// </summary>
        public void DisableGift()
        {
            _buttonGift.SetActive(false);
        }
    }
}
