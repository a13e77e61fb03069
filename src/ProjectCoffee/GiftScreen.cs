/*
 * Runs the free-gift popup opened from the game-over panel. GetGift advances a tier stored as
 * giftCounter, which also serves as the minutes until the next gift. It picks the coin reward for
 * the tier, saves the next due time and, on Android, replaces any pending local reminder with one
 * for that time. A shake tween then leads into GiftEFX, which pays the coins, refreshes
 * GameOverScreen's totals and slides the popup away. DisableScreen then restarts GameOverScreen's
 * countdown.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using System;

namespace ProjectCoffee
{
    public class GiftScreen : SingletonMonoBehaviour<GiftScreen>
    {
        /// <summary>
        /// Same PlayerPrefs key GameOverScreen uses for the encrypted coin total.
        /// </summary>
        private const string ENCRYPTED_COINS = "ENCRYPTED_COINS";
        private PushNotificationsAndroid androidPushManager;
        [SerializeField]
        private GameObject _screen;
        [SerializeField]
        private Transform _anchorCenter;
        [SerializeField]
        private GameObject _buttonGift;
        [SerializeField]
        private GameObject _buttonGift2;
        [SerializeField]
        private List<Transform> _listTransformCoins;
        [SerializeField]
        private GameObject _prefabCoin;
        [SerializeField]
        private GameObject _prefabScaleEFX;
        [SerializeField]
        private Transform _parentCoinsEFX;
        [SerializeField]
        private Text _cashierText;
        [SerializeField]
        private GameObject _cashier;
        /// <summary>
        /// Coins granted by the current claim; GetGift sets it and GiftEFX pays it out after the
        /// shake.
        /// </summary>
        private int _cashierValue;

        /// <summary>
        /// Overwritten by the failure and received-notification callbacks, then logged.
        /// </summary>
        private string notificationText = "Pushwoosh is not initialized";

        void Start()
        {
            Pushwoosh.Instance.OnRegisteredForPushNotifications += onRegisteredForPushNotifications;
            Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications += onFailedToRegisteredForPushNotifications;
            Pushwoosh.Instance.OnPushNotificationsReceived += onPushNotificationsReceived;
            Pushwoosh.Instance.OnInitialized += OnPushwooshInitialized;

            // The cast gives null on platforms whose Pushwoosh instance is not
            // PushNotificationsAndroid, and SetNextTimeGift then schedules no reminder.
            androidPushManager = Pushwoosh.Instance as PushNotificationsAndroid;
        }

        void OnPushwooshInitialized()
        {
            // Only logs whether the app was opened from a notification.
            string startNotification = Pushwoosh.Instance.GetLaunchNotification();

            if (startNotification == null) {
                Debug.Log ("No launch notification");
            } else {
                Debug.Log ("Launch notification = " + startNotification);
            }
        }

        public void ShowScreen()
        {
            // The banner is removed while this screen is open and recreated when it closes
            // (DisableScreen or Close) unless IAP was bought.
            AdMobAndroid.destroyBanner();
            // Cleared so the previous claim's amount does not show before the new payout.
            _cashierText.text = string.Empty;
            AudioController.Play("app_game_interactive_alert_tone_020");
            _buttonGift.SetActive(true);
            _buttonGift2.SetActive(true);
            _screen.SetActive(true);
            _screen.transform.DOMove(_anchorCenter.position, 0.3f);
        }

        public void GetGift()
        {
            // Counts every claim in giftSequence and reports an achievement at 100 percent when
            // the count is exactly 5, 20 or 50; the callbacks ignore the result.
            int sequence = PlayerPrefs.GetInt("giftSequence", 0);
            sequence++;
            PlayerPrefs.SetInt("giftSequence", sequence);
            UnityAnalytics.CustomEvent("[Gameplay] Free Gift", new Dictionary<string, object>());
            switch (PlayerPrefs.GetInt("giftSequence", 0))
            {
                case 5:
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_1", 100, (bool success) => {});
                    break;
                case 20:
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_2", 100, (bool success) => {});
                    break;
                case 50:
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_3", 100, (bool success) => {});
                    break;
            }
            

            _buttonGift.SetActive(false);
            _buttonGift2.SetActive(false);
            GameOverScreen.Instance.DisableGift();
            // Tier ladder, as minutes to the next gift with the reward: 0→1 (10 coins), 1→3 (10),
            // 3→15 (20), 15→30 (60), 30→180 (80), 60→180 (100), 180→360 (100). Any other value,
            // 360 included, stays as it is and pays 100. For example, tier 15 pays 60 coins and
            // the next gift comes 30 minutes later.
            int newValue = GameManager.Instance.Gift;
            if (newValue == 0)
            {
                newValue = 1;
                _cashierValue = 10;
            }
            else if (newValue == 1)
            {
                newValue = 3;
                _cashierValue = 10;
            }
            else if (newValue == 3)
            {
                newValue = 15;
                _cashierValue = 20;
            }
            else if (newValue == 15)
            {
                newValue = 30;
                _cashierValue = 60;
            }
            else if (newValue == 30)
            {
                newValue = 180;
                _cashierValue = 80;
            }
            else if (newValue == 60)
            {
                newValue = 180;
                _cashierValue = 100;
            }
            else if (newValue == 180)
            {
                newValue = 360;
                _cashierValue = 100;
            }
            else
            {
                _cashierValue = 100;
            }
            
            // The due time and the new tier are saved before any coins are paid; the payout waits
            // for the shake tween.
            SetNextTimeGift(newValue);

            GameManager.Instance.Gift = newValue;
            // giftCounter is the value GameOverScreen.ShowScreen reloads into GameManager.Gift.
            PlayerPrefs.SetInt("giftCounter", newValue);

            // A one-second strong shake whose completion starts GiftEFX.
            _cashier.transform.DOShakePosition(1f, new Vector3(50f, 30f, 0f), 100, 1f).OnComplete(() => { ShakeCashier(); });
        }

        private void ShakeCashier()
        {
            StartCoroutine(GiftEFX());
        }

        /// <summary>
        /// Pays the reward, updates both coin displays and shows a dollar sign with the amount. The
        /// label scales to twice its size and back over one second. After three seconds the popup
        /// slides to y -1000 and DisableScreen runs.
        /// </summary>
        private IEnumerator GiftEFX()
        {
            _cashier.transform.DOShakePosition(1f, 2f, 1, 1f);
            GameManager.Instance.AddCoins(_cashierValue);
            GameManager.Instance.SetCoinsText();
            GameOverScreen.Instance.coinsValue.text = string.Empty + EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_COINS));
            ShowCoinsEFX();
            _cashierText.text = "$ " + _cashierValue;
            Vector3 baseScale = _cashierText.transform.localScale;
            _cashierText.transform.DOScale(baseScale * 2f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                _cashierText.transform.DOScale(baseScale, 0.5f).SetEase(Ease.Linear);
            });
            yield return new WaitForSeconds(3f);
            _screen.transform.DOMoveY(-1000, 0.3f).OnComplete(DisableScreen);
            
        }

        /// <summary>
        /// Follows the pattern of GameOverScreen.ShowCoinsEFX, but the scale effect sits at the
        /// popup center under the same parent as the coins.
        /// </summary>
        private void ShowCoinsEFX()
        {
            AudioController.Play("0045_cash_register_9");
            foreach (var transform in _listTransformCoins)
            {
                var obj = Instantiate(_prefabCoin, transform.position, transform.rotation) as GameObject;
                obj.transform.SetParent(_parentCoinsEFX);
                obj.GetComponent<SpriteEFX>().ShowUp();
            }

            var objScale = Instantiate(_prefabScaleEFX, _anchorCenter.position, _anchorCenter.rotation) as GameObject;
            objScale.transform.SetParent(_parentCoinsEFX);
            objScale.GetComponent<SpriteEFX>().ShowScale();
        }

        /// <summary>
        /// Reached only after a claim. Besides hiding the popup, it restarts GameOverScreen's
        /// countdown and re-checks the bartender offer against the new coin total.
        /// </summary>
        private void DisableScreen()
        {
            if (PlayerPrefs.GetInt("hasIAP") != 1)
            {
                AdMobAndroid.createBanner("YOUR_ADMOB_BANNER_UNIT_ID", AdMobAndroidAd.smartBanner, AdMobAdPlacement.TopCenter);
            }
            _screen.SetActive(false);
            GameOverScreen.Instance.EnableClockGift();
            GameOverScreen.Instance.CheckNextBartender();
        }

        /// <summary>
        /// Dismisses without claiming: no coins are paid, the tier does not change and the
        /// countdown does not restart.
        /// </summary>
        public void Close()
        {
            AudioController.Play("0024_ui_feedback_13");
            if (PlayerPrefs.GetInt("hasIAP") != 1)
            {
                AdMobAndroid.createBanner("YOUR_ADMOB_BANNER_UNIT_ID", AdMobAndroidAd.smartBanner, AdMobAdPlacement.TopCenter);
            }
            _screen.transform.DOMoveY(-1000, 0.3f).OnComplete(() => { _screen.SetActive(false); });
        }

        /// <summary>
        /// Stores now under the Gift keys that GameOverScreen.GetPastTimeGift reads.
        /// </summary>
        private void SetPastGift()
        {
            System.DateTime currentTime = System.DateTime.Now;
            PlayerPrefs.SetInt("yearGift", currentTime.Year);
            PlayerPrefs.SetInt("monthGift", currentTime.Month);
            PlayerPrefs.SetInt("daysGift", currentTime.Day);

            PlayerPrefs.SetInt("hourGift", currentTime.Hour);
            PlayerPrefs.SetInt("minutesGift", currentTime.Minute);
            PlayerPrefs.SetInt("secondsGift", currentTime.Second);
        }

        /// <summary>
        /// Saves now plus addTime minutes as the due time. The reminder delay is now minus due,
        /// negated, so addTime 15 gives about 900 seconds, and Convert.ToInt32 rounds any fraction.
        /// ClearLocalNotifications runs first so only one reminder stays pending.
        /// </summary>
        private void SetNextTimeGift(int addTime)
        {
            System.DateTime currentTime = System.DateTime.Now;
            System.DateTime nextTime = currentTime.AddMinutes(addTime);
            PlayerPrefs.SetInt("yearNextGift", nextTime.Year);
            PlayerPrefs.SetInt("monthNextGift", nextTime.Month);
            PlayerPrefs.SetInt("daysNextGift", nextTime.Day);

            PlayerPrefs.SetInt("hourNextGift", nextTime.Hour);
            PlayerPrefs.SetInt("minutesNextGift", nextTime.Minute);
            PlayerPrefs.SetInt("secondsNextGift", nextTime.Second);

            if (androidPushManager == null)
            {
                return;
            }
            System.TimeSpan deltaTime = System.DateTime.Now.Subtract(nextTime);
            androidPushManager.ClearLocalNotifications();
            int seconds = System.Convert.ToInt32(deltaTime.TotalSeconds) * -1;
            androidPushManager.ScheduleLocalNotification(LanguageManager.LoadText("GiftScreen", "LocalPushMessage"), seconds);
        }

        private void onRegisteredForPushNotifications(string token)
        {
            
        }

        private void onFailedToRegisteredForPushNotifications(string error)
        {
            notificationText = "Error ocurred while registering to push notifications: \n" + error;
            Debug.Log(notificationText);
        }

        private void onPushNotificationsReceived(string payload)
        {
            notificationText = "Received push notificaiton: \n" + payload;
            Debug.Log(notificationText);
        }
    }
}
