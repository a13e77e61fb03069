/*
 * Runs the bartender store screen. Each enable gathers the grid's StoreItem children once, shows
 * the decrypted coin balance, fills billing items from the GoogleIAB listener's SKU list, and then
 * marks the ones the user owns. SetselectedBartender picks an item, and SelectOrPurchase either
 * starts the game with it or asks it to buy itself. Back returns control to the start screen.
 */
using System.Runtime;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ProjectCoffee
{
    public class StoreScreen : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key holding the coin balance as an encrypted string; StoreItem reads and
        /// shows the same key.
        /// </summary>
        private const string ENCRYPTED_COINS = "ENCRYPTED_COINS";
        private List<StoreItem> storeItens;

        [SerializeField] private Transform _storeGrid;
        [SerializeField] private Button restorePurchasesButton;
        [SerializeField] private Text _myCoins;

        /// <summary>
        /// Set only through SetselectedBartender; SelectOrPurchase dereferences it, so it must be
        /// set before that call.
        /// </summary>
        private StoreItem selectedBartender;


        public StoreItem SelectedBartender
        {
            get
            {
                return selectedBartender;
            }
        }

        private string standardID = "1";

        /// <summary>
        /// Builds the list once, and later calls return early, so children added to the grid
        /// afterwards are never picked up. Only direct children are scanned, and any without a
        /// StoreItem are skipped.
        /// </summary>
        private void Setup ()
        {
            if (storeItens != null)
            {
                return;
            }
            storeItens = new List<StoreItem>();
            for (int index = 0; index < _storeGrid.childCount; index++)
            {
                StoreItem item = _storeGrid.GetChild(index).GetComponent<StoreItem>();
                if (item == null)
                {
                    continue;
                }
                storeItens.Add(item);
            }
        }

        public void UpdateCoinsText ()
        {
            // Decrypts the stored balance on each call, so code that changes the coins must call
            // this afterwards to refresh the label.
            _myCoins.text = "" + EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_COINS));
        }

        private void OnEnable ()
        {
            Setup();
            UpdateCoinsText();
            restorePurchasesButton.gameObject.SetActive(false);

            // Compares every SKU entry with every item by product id; an item with no matching SKU
            // is left as it was.
            for (int i = 0; i < GameObject.Find("GoogleIAB").GetComponent<GoogleIABEventListener>().androidSkuInformations.Count; i++)
            {
                for (int j = 0; j < storeItens.Count; j++)
                {
                    if (GameObject.Find("GoogleIAB").GetComponent<GoogleIABEventListener>().androidSkuInformations[i].productId == storeItens[j].ProductId && !storeItens[j].softCurrency)
                    {
                        storeItens[j].Setup(GameObject.Find("GoogleIAB").GetComponent<GoogleIABEventListener>().androidSkuInformations[i].title, GameObject.Find("GoogleIAB").GetComponent<GoogleIABEventListener>().androidSkuInformations[i].description, GameObject.Find("GoogleIAB").GetComponent<GoogleIABEventListener>().androidSkuInformations[i].price);
                    }
                }
            }

            // Must run after the SKU pass, because StoreItem.Setup resets the buttons to the buy
            // state and would undo SetAsPurchased.
            SetPurchasedProductsInStore();
        }

        /// <summary>
        /// Marks items whose product id is among the user's purchases; coin items rely on their own
        /// PlayerPrefs check.
        /// </summary>
        public void SetPurchasedProductsInStore ()
        {
            Debug.Log("666 GameObject.Find(GoogleIAB).GetComponent<GoogleIABEventListener>().androidUserPurchases.Count" + GameObject.Find("GoogleIAB").GetComponent<GoogleIABEventListener>().androidUserPurchases.Count);
            for (int i=0; i<GameObject.Find("GoogleIAB").GetComponent<GoogleIABEventListener>().androidUserPurchases.Count; i++)
            {
                Debug.Log("666 GameObject.Find(GoogleIAB).GetComponent<GoogleIABEventListener>().androidSkuInformations[i].productId " + GameObject.Find("GoogleIAB").GetComponent<GoogleIABEventListener>().androidUserPurchases[i]);
                for (int j=0; j<storeItens.Count; j++)
                {
                    if (GameObject.Find("GoogleIAB").GetComponent<GoogleIABEventListener>().androidUserPurchases[i].productId == storeItens[j].ProductId && !storeItens[j].softCurrency)
                    {
                        storeItens[j].SetAsPurchased();
                    }
                }
            }
        }

        public void SetselectedBartender (StoreItem storeItem)
        {
            selectedBartender = storeItem;
        }

        /// <summary>
        /// An owned bartender becomes the GameManager's SKUBarman and the game starts; otherwise a
        /// purchase begins.
        /// </summary>
        public void SelectOrPurchase ()
        {
            if (selectedBartender.isPurchased)
            {
                GameManager.Instance.SKUBarman = selectedBartender.ProductId;
                ShowTransitionAndPlayTheGame();
            }
            else
            {
                SelectBartender();
            }
        }

        public void RestorePurchases ()
        {
        }

        /// <summary>
        /// Calls PurchaseProduct, which checks ownership and currency itself.
        /// </summary>
        private void SelectBartender ()
        {
            selectedBartender.PurchaseProduct();
        }

        /// <summary>
        /// Hides the start screen, shows this screen through ScreenHandle, and passes
        /// DisableStartScreen to the loading screen as its callback; StoreItem.Select makes the
        /// same three calls.
        /// </summary>
        private void ShowTransitionAndPlayTheGame ()
        {
            StartScreen.Instance.HideOnly();
            ScreenHandle.Instance.ShowScreen(gameObject);
            LoadingScreen.Instance.ShowScreen(StartScreen.Instance.DisableStartScreen);
        }

        /// <summary>
        /// ClosedStore is reported only while StartScreen.IsVisitingStore is set, and the object is
        /// deactivated last.
        /// </summary>
        public void Back ()
        {
            AudioController.Play("app_game_interactive_alert_tone_024");
            StartScreen.Instance.ResetTouch();
            StartScreen.Instance.EnableDrag = true;
            if (StartScreen.Instance.IsVisitingStore)
            {
                GameManager.Instance.ClosedStore();
            }
            gameObject.SetActive(false);
        }

    }
}
