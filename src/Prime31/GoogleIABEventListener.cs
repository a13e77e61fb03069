using UnityEngine;
using System.Collections.Generic;

namespace Prime31
{
	public class GoogleIABEventListener : MonoBehaviour
	{
		private const string PUBLIC_KEY_ANDROID_PORTAl = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		[SerializeField]
		private ProjectCoffee.StoreScreen _storeScreen = null;

		public List<GooglePurchase> androidUserPurchases = new List<GooglePurchase>();
		public List<GoogleSkuInfo> androidSkuInformations = new List<GoogleSkuInfo>();
		private string[] skus = { "c2", "c4", "c9", "c15", "c19" };

		void Start ()
		{
			// Set your public key from the Android Developer portal in the base64EncodedPublicKey field
			GoogleIAB.init( PUBLIC_KEY_ANDROID_PORTAl );
		}

		void OnEnable()
		{
			// Listen to all events for illustration purposes
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}


		void OnDisable()
		{
			// Remove all event handlers
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}



		void billingSupportedEvent()
		{
			Debug.Log( "billingSupportedEvent" );
			GoogleIAB.queryInventory( skus );
		}


		void billingNotSupportedEvent( string error )
		{
			Debug.Log( "billingNotSupportedEvent: " + error );
		}


		void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
		{
			androidUserPurchases = purchases;
			androidSkuInformations = skus;

			Utils.logObject( purchases );
			Utils.logObject( skus );

			_storeScreen.SetPurchasedProductsInStore();
		}


		void queryInventoryFailedEvent( string error )
		{
			Debug.Log( "queryInventoryFailedEvent: " + error );
		}


		void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
		{
			Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
		}


		void purchaseSucceededEvent( GooglePurchase purchase )
		{
			// The purchase succeeded so reload inventory so that we have up to date data when coming back online
			GoogleIAB.queryInventory( skus );

			switch( purchase.productId )
            {
                default:
                break;
			}
		}


		void purchaseFailedEvent( string error, int response ) 
		{
			Debug.Log( "purchaseFailedEvent: " + error + ", response: " + response );
		}


		void consumePurchaseSucceededEvent( GooglePurchase purchase )
		{
			Debug.Log( "consumePurchaseSucceededEvent: " + purchase );

			switch( purchase.productId )
			{
				case "c2":
					break;
				case "c3":
					break;
				case "c4":
					break;
				case "c5":
					break;
				case "c6":
					break;
				case "c7":
					break;
				case "c8":
					break;
				case "c9":
					break;
				case "c10":
					break;
				case "c12":
					break;
				case "c13":
					break;
				case "c14":
					break;
			}
		}


		void consumePurchaseFailedEvent( string error ) 
		{
			Debug.Log( "consumePurchaseFailedEvent: " + error );
		}


		public void PurchaseProduct( string id )
		{
			#if UNITY_ANDROID
			GoogleIAB.purchaseProduct( id );
			#endif
		}
	}
}
