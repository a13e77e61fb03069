// Stand-in for the Prime31 plug-ins: Google in-app billing (GoogleIAB, GoogleIABManager,
// GooglePurchase, GoogleSkuInfo), Flurry analytics and Prime31.Utils.logObject.
// Billing answers unpaid: purchases fail unless a test sets GoogleIAB.PurchasesSucceed.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class GooglePurchase
    {
        public string productId { get; set; }
        public string orderId { get; set; }
        public long purchaseTime { get; set; }

        public override string ToString() => "<GooglePurchase> productId: " + productId + ", orderId: " + orderId + ", purchaseTime: " + purchaseTime;
    }

    public class GoogleSkuInfo
    {
        public string productId { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string price { get; set; }

        public override string ToString() => "<GoogleSkuInfo> productId: " + productId + ", title: " + title + ", price: " + price;
    }

    public static class GoogleIAB
    {
        private static readonly List<GoogleSkuInfo> catalogue = new List<GoogleSkuInfo>();
        private static readonly List<GooglePurchase> purchases = new List<GooglePurchase>();

        /// <summary>Set by a test to make purchaseProduct succeed; false by default.</summary>
        public static bool PurchasesSucceed { get; set; }

        /// <summary>Lists a product in the store's catalogue (the host's in-app products).</summary>
        public static void AddCatalogueProduct(string productId, string title, string description, string price)
        {
            catalogue.RemoveAll(p => p.productId == productId);
            catalogue.Add(new GoogleSkuInfo { productId = productId, title = title, description = description, price = price });
        }

        /// <summary>
        /// Billing is always reported as supported, at once; the plug-in connects to Google Play
        /// billing and can raise billingNotSupportedEvent instead.
        /// </summary>
        public static void init(string publicKey)
        {
            Debug.Log("GoogleIAB: init, billing supported");
            GoogleIABManager.RaiseBillingSupported();
        }

        public static void queryInventory(string[] skus)
        {
            var found = catalogue.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
            Debug.Log("GoogleIAB: inventory " + found.Count + " products, " + purchases.Count + " purchases");
            GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(purchases), found);
        }

        /// <summary>
        /// No store dialog is shown, unlike the plug-in's purchase flow: the purchase fails with
        /// response 1 unless PurchasesSucceed is set, and a success is kept in memory with an order
        /// id such as stub-order-1.
        /// </summary>
        public static void purchaseProduct(string sku)
        {
            if (!PurchasesSucceed)
            {
                Debug.Log("GoogleIAB: purchase of " + sku + " failed (not paid)");
                GoogleIABManager.RaisePurchaseFailed("Purchase not paid (billing stand-in)", 1);
                return;
            }
            var purchase = new GooglePurchase
            {
                productId = sku,
                orderId = "stub-order-" + (purchases.Count + 1),
                purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };
            purchases.Add(purchase);
            Debug.Log("GoogleIAB: purchased " + sku);
            GoogleIABManager.RaisePurchaseSucceeded(purchase);
        }
    }

    public static class GoogleIABManager
    {
        /// <summary>
        /// Only billingSupportedEvent, queryInventorySucceededEvent, purchaseSucceededEvent and
        /// purchaseFailedEvent are ever raised in this stub.
        /// </summary>
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void RaiseBillingSupported() => billingSupportedEvent?.Invoke();

        internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) =>
            queryInventorySucceededEvent?.Invoke(purchases, skus);

        internal static void RaisePurchaseSucceeded(GooglePurchase purchase) => purchaseSucceededEvent?.Invoke(purchase);

        internal static void RaisePurchaseFailed(string error, int response) => purchaseFailedEvent?.Invoke(error, response);
    }

    public static class Utils
    {
        /// <summary>Prints the object; a list is printed element by element.</summary>
        public static void logObject(object obj)
        {
            var list = obj as IEnumerable;
            if (list == null || obj is string) { Debug.Log(obj ?? "null"); return; }
            int count = 0;
            foreach (object item in list) { Debug.Log(item ?? "null"); count++; }
            if (count == 0) Debug.Log("(empty list)");
        }
    }

    public static class FlurryAnalytics
    {
        public static void logEvent(string eventName) => Debug.Log("Flurry event: " + eventName);
    }
}
