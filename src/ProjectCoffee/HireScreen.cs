/*
 * Offers to hire the bartender whose sku was set through NextSku, charges its coin price, and
 * starts play with it. ShowScreen fills the panel via SelectBartender and slides it to the center.
 * HireBartender deducts the price from the encrypted coin balance in PlayerPrefs and marks the sku
 * as hired. PlayGame hands the sku to GameManager and starts the game, while Back returns to the
 * game-over flow. NextSku must be set before ShowScreen, because SelectBartender looks the
 * bartender up by that sku.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;
using DG.Tweening;

namespace ProjectCoffee
{
	public class HireScreen : SingletonMonoBehaviour<HireScreen> {
		[SerializeField]
		private GameObject _screen;
		[SerializeField]
		private Transform _centerAnchor;
		[SerializeField]
		private GameObject _buttonPlay;
		[SerializeField]
		private GameObject _buttonHire;
		[SerializeField]
		private Image _imageBartender;
		[SerializeField]
		private Text _hirePrice;
		[SerializeField]
		private Text _myCoinsText;
		[SerializeField]
		private Text _bartenderName;
		[SerializeField]
		private GameObject _flashEFX;
		[SerializeField]
		private Color _disableColor = Color.gray;

		private Barman _selectedBartender;
		/// <summary>
		/// Written only through NextSku and matched against each Barman's Sku in SelectBartender.
		/// </summary>
		private string _nextSku = string.Empty;
		/// <summary>
		/// PlayerPrefs key under which the coin balance is stored as encrypted text.
		/// </summary>
		private const string ENCRYPTED_COINS = "ENCRYPTED_COINS";

		public string NextSku
		{
			set { _nextSku = value; }
		}

		public void ShowScreen(){
			AdMobAndroid.destroyBanner ();
			AudioController.Play ("app_game_interactive_alert_tone_020");
			SelectBartender ();
			_screen.SetActive (true);
			_screen.transform.DOMove (_centerAnchor.position, 0.5f);
			_buttonHire.SetActive (true);
			_buttonPlay.SetActive (false);
		}

		private void SelectBartender(){
			// The portrait starts in _disableColor and turns white only after a hire.
			_imageBartender.color = _disableColor;
			int bartenderValue = GameManager.Instance.GetBartenderCoinsValue(_nextSku);

			// Scans every bartender. If several share the sku the last one wins, and if none
			// matches, _selectedBartender keeps its previous value.
			foreach (GameObject bartender in GameManager.Instance.BarmanList) {
				Barman barman = bartender.GetComponent<Barman> ();
				if (barman.Sku == _nextSku) {
					Debug.Log ("barman " + barman.Sku + " sku " + _nextSku);
					_selectedBartender = barman;
					_imageBartender.sprite = _selectedBartender.SpriteBartender;
				}
			}
			_hirePrice.text = string.Empty + bartenderValue;

			_myCoinsText.text = string.Empty + EncryptionClient.DecryptString (PlayerPrefs.GetString (ENCRYPTED_COINS));

			_bartenderName.text = LanguageManager.LoadText ("Bartenders", _selectedBartender.Sku);
		}

		public void HireBartender(){
			UnityAnalytics.CustomEvent ("[Gameplay] To Go", new Dictionary<string, object> ());

			GameObject flashEFX = Instantiate (_flashEFX, _centerAnchor.transform.position, _centerAnchor.transform.rotation) as GameObject;
			flashEFX.transform.SetParent (GameManager.Instance.Canvas);
			flashEFX.GetComponent<SpriteEFX>().ShowFadeIn();
			AudioController.Play ("app_game_interactive_alert_tone_024");
			_imageBartender.color = Color.white;

			int barmanPrice = GameManager.Instance.GetBartenderCoinsValue (_selectedBartender.Sku);
			string barmanSku = _selectedBartender.Sku;

			// Only skus c4, c5 and c12 report full achievement progress; any other sku reports
			// nothing.
			switch(barmanSku){
			case "c4":
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_C4", 100, (bool success) => {});
				break;
			case "c5":
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_C5", 100, (bool success) => {});
				break;
			case "c12":
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_C12", 100, (bool success) => {});
				break;
			}

			UnityAnalytics.CustomEvent("[gameplay] Bartender selected: " + barmanSku, new Dictionary<string, object> ());

			// The balance is decrypted, parsed, reduced by the price and re-encrypted. For
			// example, 150 coins and a price of 100 store "50". int.Parse throws if the decrypted
			// text is not a whole number.
			int currentCoins = int.Parse(EncryptionClient.DecryptString (PlayerPrefs.GetString (ENCRYPTED_COINS)));
			var coinsLeft = currentCoins - barmanPrice;
			PlayerPrefs.SetString (ENCRYPTED_COINS, EncryptionClient.EncryptData(coinsLeft.ToString()));
			GameManager.Instance.SetCoinsText ();
			// Storing "hired" under the sku itself records the hire in PlayerPrefs.
			PlayerPrefs.SetString (barmanSku, "hired");
			_buttonHire.SetActive (false);
			_buttonPlay.SetActive (true);
			GameOverScreen.Instance.coinsValue.text = string.Empty + EncryptionClient.DecryptString (PlayerPrefs.GetString (ENCRYPTED_COINS));
			_myCoinsText.text = string.Empty + EncryptionClient.DecryptString (PlayerPrefs.GetString (ENCRYPTED_COINS));
		}

		public void PlayGame(){
			GameManager.Instance.SKUBarman = _selectedBartender.Sku;
			// StartGame is called at once, while DisableScreen waits for the slide to y = -2000 to
			// finish.
			_screen.transform.DOMoveY(-2000f, 0.5f).OnComplete(DisableScreen);
			GameManager.Instance.StartGame ();
		}

		/// <summary>
		/// Leaves without starting play: the panel slides off but stays active, and a banner is
		/// created again unless hasIAP is 1.
		/// </summary>
		public void Back(){
			AudioController.Play ("0024_ui_feedback_13");
			_screen.transform.DOMoveY(-2000f, 0.5f);
			_buttonPlay.SetActive (false);
			GameOverScreen.Instance.CheckNextBartender ();

			if (PlayerPrefs.GetInt ("hasIAP") != 1) {
				AdMobAndroid.createBanner ("YOUR_ADMOB_BANNER_ID", AdMobAndroidAd.smartBanner,
					AdMobAdPlacement.TopCenter);
			}
		}

		/// <summary>
		/// After the slide-out, hides this panel and the game-over screen and resets the coffee.
		/// </summary>
		private void DisableScreen(){
			_buttonPlay.SetActive (false);
			_screen.SetActive (false);
			AudioController.Play ("app_game_interactive_alert_tone_020");
			GameManager.Instance.ResetCoffee();
			GameOverScreen.Instance.HideScreen ();
		}
	}
}
