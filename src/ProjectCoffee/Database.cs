/*
 * A lazily created singleton that wraps PlayerPrefs for the player name and the purchased product
 * IDs. The product IDs are stored as one comma-separated string.
 */
using UnityEngine;

namespace ProjectCoffee
{
    public class Database
    {
        static Database instance;

        private Database()
        {
        }

        public static Database Instance
        {
            get
            {
                // Created on first access; the private constructor makes this the only way to
                // obtain an instance.
                if (instance == null)
                {
                    instance = new Database();
                }

                return instance;
            }

        }

        public void SetPlayerName(string playerName)
        {
            PlayerPrefs.SetString(Constants.PLAYER_NAME, playerName);
        }

        public string GetPlayerName()
        {
            if (!PlayerPrefs.HasKey(Constants.PLAYER_NAME))
            {
                // Seeds the key with an empty string so it exists; the read below then returns "".
                PlayerPrefs.SetString(Constants.PLAYER_NAME, string.Empty);
            }

            return PlayerPrefs.GetString(Constants.PLAYER_NAME);
        }

        public string[] GetPurchasedProducts()
        {
            if (!PlayerPrefs.HasKey(Constants.PURCHASED_PRODUCTS))
            {
                PlayerPrefs.SetString(Constants.PURCHASED_PRODUCTS, string.Empty);
            }

            string purchasedProducts = PlayerPrefs.GetString(Constants.PURCHASED_PRODUCTS);
            // "c2,c4" splits into ["c2","c4"], while an empty stored string yields one empty
            // entry, [""], not an empty array.
            string[] purchasedProductsNames = purchasedProducts.Split(',');

            return purchasedProductsNames;
        }

        public void SetPurchasedProduct(string productToAdd)
        {
            string oldProducts = PlayerPrefs.GetString(Constants.PURCHASED_PRODUCTS);

            // Skips the comma for the first product: "" plus "c2" gives "c2", then "c2" plus "c4"
            // gives "c2,c4". Repeated IDs are appended again.
            if (oldProducts != string.Empty)
            {
                productToAdd = oldProducts + "," + productToAdd;
            }

            PlayerPrefs.SetString(Constants.PURCHASED_PRODUCTS, productToAdd);
        }
    }
}
