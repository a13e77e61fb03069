/*
 * Holds the match's state that the rest of the game reads and sets: whether a drink is out,
 * whether play is enabled, the hit flags and the gift count. Coins and the best score live in
 * PlayerPrefs as encrypted text, and the current score in the encrypted Score property, so every
 * change decrypts, parses, adds and encrypts again. Awake seeds both stored values with an
 * encrypted "0" on first run and has to come before any coin or score call; Start then reads the
 * gift counter and shows the coins. StartGame and ClosedStore swap in the chosen barman before
 * enabling play, and SetCoffeeRecord saves and reports a score only when it beats the saved best.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ProjectCoffee
{
    /// <summary>
    /// Runs the match: the drink on the bar, score and coins (kept encrypted in prefs), the
    /// barman at the bar and the effects around him.
    /// </summary>
    public class GameManager : SingletonMonoBehaviour<GameManager>
    {
        /// <summary>
        /// PlayerPrefs keys: coins and best score are kept encrypted, while the beer count is
        /// stored as a plain int.
        /// </summary>
        private const string ENCRYPTED_COINS = "ENCRYPTED_COINS";
        private const string ENCRYPTED_SCORE = "ENCRYPTED_SCORE";
        private const string BEER_COUNTER = "beerCounter";

        [SerializeField]
        private Transform _canvas;
        [SerializeField]
        private GameObject _target;
        [SerializeField]
        private List<GameObject> _barmanList = new List<GameObject>();
        [SerializeField]
        private Barman _barman;
        [SerializeField]
        private List<GameObject> _coffeeList = new List<GameObject>();
        [SerializeField]
        private Transform _coffeeSpawn;
        [SerializeField]
        private GameObject _efxLaunch;
        [SerializeField]
        private GameObject _efxHitTable;
        [SerializeField]
        private Text _coinsText;
        [SerializeField]
        private Text _scoreText;

        /// <summary>
        /// Empty until a barman is chosen, which makes SKUBarman fall back to the first prefab.
        /// </summary>
        private string _skuBarman = string.Empty;
        /// <summary>
        /// The n-th beer served reports the n-th entry, so only the first five beers unlock
        /// anything.
        /// </summary>
        private readonly string[] _beerAchievements =
        {
            PrjCoffeeGPS.achievement_1_beer, PrjCoffeeGPS.achievement_2_beers, PrjCoffeeGPS.achievement_3_beers,
            PrjCoffeeGPS.achievement_4_beers, PrjCoffeeGPS.achievement_5_beers
        };

        /// <summary>
        /// While true, CreateObject spawns no other drink.
        /// </summary>
        public bool hasCoffee;

        public bool EnablePlay { get; set; }
        public bool TargetHit { get; set; }
        public bool TargetHitPerfect { get; set; }
        public int Gift { get; set; }
        /// <summary>
        /// Holds encrypted text rather than a number; read it with DecryptString and int.Parse.
        /// </summary>
        public string Score { get; private set; }

        public Transform Canvas
        {
            get { return _canvas; }
        }

        public GameObject Target
        {
            get { return _target; }
        }

        public List<GameObject> BarmanList
        {
            get { return _barmanList; }
        }

        /// <summary>
        /// The first barman's Sku until one is chosen.
        /// </summary>
        public string SKUBarman
        {
            get
            {
                if (string.IsNullOrEmpty(_skuBarman))
                {
                    // Needs a non-empty barman list; in the example scene this fallback is
                    // "c1free".
                    return _barmanList[0].GetComponent<Barman>().Sku;
                }
                return _skuBarman;
            }
            set { _skuBarman = value; }
        }

        private void Awake()
        {
            // Only keys that are missing get a value, so later runs keep the saved coins and best.
            if (!PlayerPrefs.HasKey(ENCRYPTED_COINS))
            {
                PlayerPrefs.SetString(ENCRYPTED_COINS, EncryptionClient.EncryptData("0"));
            }
            if (!PlayerPrefs.HasKey(ENCRYPTED_SCORE))
            {
                PlayerPrefs.SetString(ENCRYPTED_SCORE, EncryptionClient.EncryptData("0"));
            }
            // The match score starts at an encrypted "0" on every load, unlike the saved best.
            Score = EncryptionClient.EncryptData("0");
        }

        void Start()
        {
            Gift = PlayerPrefs.GetInt("giftCounter", 0);
            SetCoinsText();
        }

        public void StartGame()
        {
            SetBarmanSKU();
            CreateObject();

            // A missing "hasIAP" key reads as 0, so a new player gets the banner until it is set
            // to 1.
            if (PlayerPrefs.GetInt("hasIAP") != 1)
            {
                AdMobAndroid.createBanner("YOUR_ADMOB_BANNER_UNIT_ID", AdMobAndroidAd.smartBanner, AdMobAdPlacement.TopCenter);
            }
        }

        public void CreateObject()
        {
            if (!hasCoffee)
            {
                // The integer Random.Range leaves out its upper bound, so any index from 0 to
                // Count - 1 can come; with two prefabs coffee and beer are equally likely.
                GameObject coffee = _coffeeList[Random.Range(0, _coffeeList.Count)];
                Instantiate(coffee, _coffeeSpawn.position, _coffeeSpawn.rotation);
                hasCoffee = true;
            }
            // Play is enabled even when a drink was already on the bar and none was spawned.
            EnablePlay = true;
        }

        public void ClosedStore()
        {
            SetBarmanSKU();
            EnablePlay = true;
        }

        /// <summary>
        /// Puts the barman whose Sku is SKUBarman at the bar, in place of the one there.
        /// </summary>
        public void SetBarmanSKU()
        {
            // Nothing changes when the barman at the bar already has the wanted Sku.
            if (_barman.Sku == SKUBarman)
            {
                return;
            }

            foreach (GameObject barman in _barmanList)
            {
                if (barman.GetComponent<Barman>().Sku == SKUBarman)
                {
                    // The copy is made before the old barman is deleted, while its position and
                    // rotation can still be read.
                    GameObject newBarman = Instantiate(barman, _barman.transform.position, _barman.transform.rotation) as GameObject;
                    _barman.DeleteBarman();
                    _barman = newBarman.GetComponent<Barman>();
                    // When no prefab has the Sku, the current barman stays.
                    return;
                }
            }
        }

        public void BarmanLaunch()
        {
            _barman.LaunchAnimation();
        }

        public void BarmanAngry()
        {
            _barman.CallAngryFace();
        }

        public void EFXLaunch(Transform t)
        {
            Instantiate(_efxLaunch, t.position, t.rotation);
        }

        public void EFXHitTable(Transform t)
        {
            Instantiate(_efxHitTable, t.position, t.rotation);
        }

        public void AddCoins(int coins)
        {
            // A stored "20" plus 15 saves an encrypted "35"; the label is left alone, which
            // SubCoins and SetCoinsText refresh.
            int total = int.Parse(EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_COINS))) + coins;
            PlayerPrefs.SetString(ENCRYPTED_COINS, EncryptionClient.EncryptData(total.ToString()));
        }

        public void SubCoins(int coins)
        {
            // Subtracting reuses AddCoins with the amount negated, then refreshes the label.
            AddCoins(-coins);
            SetCoinsText();
        }

        public void SetCoinsText()
        {
            _coinsText.text = EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_COINS));
        }

        public void AddCoffee(int coffee)
        {
            // Score 4 plus 1 becomes an encrypted "5" and the label "5".
            int score = int.Parse(EncryptionClient.DecryptString(Score)) + coffee;
            Score = EncryptionClient.EncryptData(score.ToString());
            _scoreText.text = score.ToString();
            // The rate counter adds up across matches, unlike Score.
            PlayerPrefs.SetInt(Constants.SCORE_TO_RATE_KEY, PlayerPrefs.GetInt(Constants.SCORE_TO_RATE_KEY) + coffee);
        }

        public void ResetCoffee()
        {
            // Only the match score is reset; the saved best and the rate counter stay.
            Score = EncryptionClient.EncryptData("0");
            _scoreText.text = "0";
        }

        /// <summary>
        /// Keeps the match's score when it beats the best, and reports it.
        /// </summary>
        public void SetCoffeeRecord()
        {
            int score = int.Parse(EncryptionClient.DecryptString(Score));
            // A score equal to the saved best doesn't count as a record.
            if (score <= int.Parse(EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_SCORE))))
            {
                return;
            }

            // The encrypted text is saved as it is, in the same form as the stored best.
            PlayerPrefs.SetString(ENCRYPTED_SCORE, Score);
            Social.ReportScore(score, PrjCoffeeGPS.leaderboard_score, (bool success) => { });
            // The online score is sent only when logged in to Facebook; the friend ranking is
            // refreshed either way.
            if (FB.IsLoggedIn)
            {
                NetworkConnection.Instance.SetScore(Score);
            }
            Ranking.Instance.UpdateFriendList();
        }

        public int GetBartenderCoinsValue(string sku)
        {
            foreach (GameObject barman in _barmanList)
            {
                if (barman.GetComponent<Barman>().Sku == sku)
                {
                    return barman.GetComponent<Barman>().CoinsValue;
                }
            }
            // An unknown Sku gives 0, the same as a free barman.
            return 0;
        }

        /// <summary>
        /// The Sku of the cheapest barman sold for coins and not owned yet, or "null".
        /// </summary>
        public string CheapID()
        {
            string cheapSku = "null";
            int cheapValue = int.MaxValue;
            foreach (GameObject barman in _barmanList)
            {
                Barman data = barman.GetComponent<Barman>();
                // Takes the lowest positive price among barmen that have no PlayerPrefs key under
                // their Sku and no "free" in it; with c3 at 20 and c5 at 40, none owned gives
                // "c3", then "c5" once "c3" is saved, and both saved gives "null". The strict <
                // keeps the first of equal prices.
                if (data.CoinsValue > 0 && data.CoinsValue < cheapValue && !PlayerPrefs.HasKey(data.Sku) && !data.Sku.Contains("free"))
                {
                    cheapSku = data.Sku;
                    cheapValue = data.CoinsValue;
                }
            }
            // "null" is the literal text, not a null reference.
            return cheapSku;
        }

        public void VerifyAchievement(string handID, string drinkID)
        {
            if (drinkID != "beer")
            {
                return;
            }

            // The beer counter keeps growing across matches.
            int beers = PlayerPrefs.GetInt(BEER_COUNTER, 0) + 1;
            PlayerPrefs.SetInt(BEER_COUNTER, beers);
            // On the third beer the counter is 3 and the entry at index 2 is reported at 100; from
            // the sixth beer on nothing is reported, though the counter still grows.
            if (beers <= _beerAchievements.Length)
            {
                Social.ReportProgress(_beerAchievements[beers - 1], 100, (bool success) => { });
            }
        }

        public void ShowInterstitial()
        {
            VideoOfferScreen.Instance.ShowInterstitial();
        }
    }
}
