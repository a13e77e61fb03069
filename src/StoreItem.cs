/*
 * Represents one bartender card, bought with coins or through Google Play billing depending on
 * softCurrency. Coin cards set themselves up in OnEnable, while StoreScreen fills billing cards
 * through Setup. A billing purchase first sends the price to NetworkConnection.CheckPrice, and
 * only an approving reply starts GoogleIAB.purchaseProduct. Purchase and Select act only for the
 * card StoreScreen has selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;
using ProjectCoffee;
using Prime31;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class StoreItem : MonoBehaviour {

    private const string ENCRYPTED_COINS = "ENCRYPTED_COINS";
    [SerializeField] private string id;
    [SerializeField] private string iosId;
    [SerializeField] private Text titleUI;
    [SerializeField] private string softCurrencyTitle;
    [SerializeField] private string softCurrencyPrice;
    [SerializeField] private Image _bartenderImage;
    [SerializeField] private GameObject _softCurrencyButton;
    [SerializeField] private GameObject _hardCurrencyButton;
    [SerializeField] private GameObject _playButton;
    [SerializeField] private GameObject _lockIcon;
    [SerializeField] private GameObject _flashEFX;
    [SerializeField] private Transform _centerAnchor;
    [SerializeField] private Color _disableColor = Color.gray;

    public string ProductId {
        get { return id; }
    }

    public string IosProductId {
        get { return iosId; }
    }


    private string title;
    private string description;
    private string price;


    /// <summary>
    /// Set to true only by SetAsPurchased; StoreScreen reads it to choose between starting the game
    /// and buying.
    /// </summary>
    public bool isPurchased;

    /// <summary>
    /// When set, StoreScreen skips this card while applying SKU data and owned purchases.
    /// </summary>
    public bool softCurrency;

    private StoreScreen _storeScreen;

    private void Awake ()
    {
        FindStoreScreen();
    }

    /// <summary>
    /// Only coin cards are configured here. Ownership is a PlayerPrefs key equal to the id, and an
    /// id containing free counts as owned.
    /// </summary>
    private void OnEnable ()
    {
        if (softCurrency)
        {
            titleUI.text = LanguageManager.LoadText("Bartenders", id);
            _playButton.SetActive(false);
            _hardCurrencyButton.SetActive(false);
            _softCurrencyButton.SetActive(true);

            Text buttonText = _softCurrencyButton.transform.GetComponentInChildren<Text>();
            buttonText.text = "" + softCurrencyPrice;

            if (PlayerPrefs.HasKey(id) || id.Contains("free"))
            {
                SetAsPurchased();
            }
        }
    }

    /// <summary>
    /// Keeps the text before the first parenthesis, so Blue (Pack) shows as Blue with a trailing
    /// space. It resets the buttons to the buy state, so SetAsPurchased must come after it.
    /// </summary>
    public void Setup (string title, string description, string price)
    {
        this.title = title.Split('(')[0];
        this.description = description;
        this.price = price;

        titleUI.text = this.title;
        _playButton.SetActive(false);
        _hardCurrencyButton.SetActive(true);
        _softCurrencyButton.SetActive(false);

        Text buttonText = _hardCurrencyButton.transform.GetComponentInChildren<Text>();
        buttonText.text = price;

        if (PlayerPrefs.HasKey(id))
        {
            SetAsPurchased();
        }
    }

    public void SetAsPurchased ()
    {
        Debug.LogWarning("Store: " + gameObject.name + " - purchased");
        isPurchased = true;
        _hardCurrencyButton.SetActive(false);
        _softCurrencyButton.SetActive(false);
        _playButton.SetActive(true);
        _lockIcon.SetActive(false);
        _bartenderImage.color = Color.white;
    }

    /// <summary>
    /// Billing cards need the price stored by Setup and do nothing once owned. Coin cards compare
    /// the integer price with the decrypted balance: a price of 50 buys with 120 coins, but with 40
    /// it only plays the refusal sound; non-numeric text makes int.Parse throw.
    /// </summary>
    public void PurchaseProduct ()
    {
        if (!softCurrency)
        {
            if (!isPurchased)
            {
                NetworkConnection.Instance.CheckPrice(price.ToString(), PurchaseProductCallback);
            }
        }
        else
        {
            if (int.Parse(softCurrencyPrice) <= int.Parse(EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_COINS))))
            {
                AudioController.Play("0045_cash_register_9");
                GameObject fx = Instantiate(_flashEFX, _centerAnchor.transform.position, _centerAnchor.transform.rotation) as GameObject;
                fx.transform.SetParent(GameManager.Instance.Canvas);
                fx.GetComponent<SpriteEFX>().ShowFadeIn();
                // The coins are taken before ownership is recorded, and the label refresh comes
                // last so it shows the reduced balance.
                GameManager.Instance.SubCoins(int.Parse(softCurrencyPrice));

                // Only the key's existence matters, since OnEnable and Setup test it with HasKey.
                PlayerPrefs.SetString(id, "ok");
                GameManager.Instance.SKUBarman = id;
                UnlockPurchaseAchievement(id);
                SetAsPurchased();
                _storeScreen.UpdateCoinsText();
            }
            else
            {
                AudioController.Play("0024_ui_selection_20");
            }
        }
    }


    private void PurchaseProductCallback (string data)
    {
        var serverResponse = SimpleJSON.JSON.Parse(data);
        // A result code of 0 approves the purchase; any other code is only logged.
        if (serverResponse["result"]["code"].AsInt == 0)
        {
            GameObject fx = Instantiate(_flashEFX, _centerAnchor.transform.position, _centerAnchor.transform.rotation) as GameObject;
            fx.transform.SetParent(GameManager.Instance.Canvas);
            fx.GetComponent<SpriteEFX>().ShowFadeIn();

            // Handlers are attached before the billing call, and each handler detaches both, so
            // one attempt holds one pair.
            GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
            GoogleIAB.purchaseProduct(id);
        }
        else
        {
            Debug.Log("Servidor Master Bar não aprovou a compra.");
        }
    }

    private void PurchaseSucceededEvent (GooglePurchase purchase)
    {
        AudioController.Play("0045_cash_register_9");
        GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
        UnlockPurchaseAchievement(id);
        PlayerPrefs.SetInt("hasIAP", 1);
        if (StartScreen.Instance.IsVisitingStore)
        {
            GameManager.Instance.ClosedStore();
        }
    }

    private void PurchaseFailedEvent (string error, int response)
    {
        GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
    }

    /// <summary>
    /// Products c4, c5 and c12 report full progress on an achievement; every product sends an
    /// analytics event naming it.
    /// </summary>
    private void UnlockPurchaseAchievement (string product)
    {
        switch (product)
        {
            case "c4":
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_C4", 100f, (bool success) => { });
                break;
            case "c5":
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_C5", 100f, (bool success) => { });
                break;
            case "c12":
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_C12", 100f, (bool success) => { });
                break;
        }

        UnityAnalytics.CustomEvent("[gameplay] Bartender selected: " + product, new Dictionary<string, object>());
    }

    /// <summary>
    /// Cached after the first hit; searches this object, then its ancestors.
    /// </summary>
    private void FindStoreScreen ()
    {
        if (_storeScreen != null) {
            return;
        }
        _storeScreen = ProjectCoffee.Utils.FindInParents<StoreScreen>(gameObject);
    }

    /// <summary>
    /// Does nothing unless this card is StoreScreen's current selection.
    /// </summary>
    public void Purchase ()
    {
        FindStoreScreen();
        if (_storeScreen.SelectedBartender != this) {
            return;
        }
        PurchaseProduct();
    }

    /// <summary>
    /// Uses the same selection guard, then makes StoreScreen's three transition calls without
    /// checking isPurchased.
    /// </summary>
    public void Select ()
    {
        FindStoreScreen();
        if (_storeScreen.SelectedBartender != this) {
            return;
        }
        GameManager.Instance.SKUBarman = ProductId;

        StartScreen.Instance.HideOnly();
        ScreenHandle.Instance.ShowScreen(_storeScreen.gameObject);
        LoadingScreen.Instance.ShowScreen(StartScreen.Instance.DisableStartScreen);
    }

}
