/*
 * Wraps an Android in-app billing plugin behind static calls. Start builds an RMPRIABListener,
 * fills its product IDs, subscribes it to the plugin's events and then initializes the plugin with
 * publicKey; listener is null until then, so every method that reads it needs Start first.
 * Purchases are requested by index into products. The listener counts successes per index, and
 * callers poll ResponseRecieved and NumberOfProductsPurchased, then zero a count with
 * ClearProduct.
 */
using System.Collections;
using System;
using UnityEngine;

/// <summary>
/// Receives billing events and keeps the results in plain fields that CALVEVELStoreInterface reads;
/// Setup must run before Start so products exists when events arrive.
/// </summary>
public class RMPRIABListener
{
	public string[] products;
	public int[] purchasedItems;
	public bool responseRecieved = false;
	public bool isStoreOpen = false;
	
	public void Setup()
	{
		// purchasedItems is indexed like products, so a product's success count and its ID share
		// an index.
		purchasedItems = new int[4];
		products = new string[4];
		products[0]="com.zalmevia.raccoonrising.credits.managed.1";
		products[1]="com.zalmevia.raccoonrising.credits.managed.2";
		products[2]="com.zalmevia.raccoonrising.credits.managed.3";
		products[3]="com.zalmevia.raccoonrising.credits.managed.4";
		products[3]="com.zalmevia.raccoonrising.noads";
	}

	public void Start()
	{
		IABAndroidManager.billingSupportedEvent += billingSupportedEvent;
		IABAndroidManager.purchaseSignatureVerifiedEvent += purchaseSignatureVerifiedEvent;
		IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEvent;
		IABAndroidManager.purchaseCancelledEvent += purchaseCancelledEvent;
		IABAndroidManager.confirmationFailedEvent += confirmationFailedEvent;
		IABAndroidManager.purchaseRefundedEvent += purchaseRefundedEvent;
		IABAndroidManager.purchaseFailedEvent += purchaseFailedEvent;
		IABAndroidManager.transactionsRestoredEvent += transactionsRestoredEvent;
		IABAndroidManager.transactionRestoreFailedEvent += transactionRestoreFailedEvent;
	}


	/// <summary>
	/// Removes exactly the handlers Start added; the plugin's static events keep a listener
	/// reachable until this runs.
	/// </summary>
	public void End()
	{
		IABAndroidManager.billingSupportedEvent -= billingSupportedEvent;
		IABAndroidManager.purchaseSignatureVerifiedEvent -= purchaseSignatureVerifiedEvent;
		IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		IABAndroidManager.purchaseCancelledEvent -= purchaseCancelledEvent;
		IABAndroidManager.confirmationFailedEvent -= confirmationFailedEvent;
		IABAndroidManager.purchaseRefundedEvent -= purchaseRefundedEvent;
		IABAndroidManager.purchaseFailedEvent -= purchaseFailedEvent;
		IABAndroidManager.transactionsRestoredEvent -= transactionsRestoredEvent;
		IABAndroidManager.transactionRestoreFailedEvent -= transactionRestoreFailedEvent;
	}
	 
	void billingSupportedEvent( bool isSupported )
	{
		Debug.Log( "billingSupportedEvent: " + isSupported );
		isStoreOpen = true;
	}
	
	
	void purchaseSignatureVerifiedEvent( Hashtable payload )
	{  
		string signedData = payload["signedData"].ToString();
		string signature = payload["signature"].ToString();
		
		Debug.Log( "purchaseSignatureVerifiedEvent. signedData: " + signedData + ", signature: " + signature );
	}
	
	void purchaseSucceededEvent( string productId, string developerPayload )
	{
		Debug.Log( "purchaseSucceededEvent: " + productId + ", payload: " + developerPayload );
		// Matching is by substring, so every product ID that contains productId gets one added; an
		// ID that matches none still marks a response below.
		for(int i = 0; i < products.Length; i++)
		{
			if(products[i].Contains(productId))
			{
				purchasedItems[i]+=1;
			}
		}
		// Each purchase-result handler sets this flag, but the restore handlers don't, so a poller
		// learns that a purchase attempt finished whatever its outcome.
		responseRecieved = true;
	}
	
	void purchaseCancelledEvent( string productId, string developerPayload )
	{
		Debug.Log( "purchaseCancelledEvent: " + productId + ", payload: " + developerPayload );
		responseRecieved = true;
	}
	
	void confirmationFailedEvent( string productId, string developerPayload )
	{
		Debug.Log( "confirmationFailedEvent: " + productId + ", payload: " + developerPayload );
		responseRecieved = true;
	}

	void purchaseRefundedEvent( string productId, string developerPayload )
	{
		Debug.Log( "purchaseRefundedEvent: " + productId + ", payload: " + developerPayload );
		responseRecieved = true;
	}
	
	void purchaseFailedEvent( string productId, string developerPayload )
	{
		Debug.Log( "purchaseFailedEvent: " + productId + ", payload: " + developerPayload );
		responseRecieved = true;
	}
	
	void transactionsRestoredEvent()
	{
		Debug.Log( "transactionsRestoredEvent" );
	}
	
	void transactionRestoreFailedEvent( string error )
	{
		Debug.Log( "transactionRestoreFailedEvent: " + error );
	}
}

public static class CALVEVELStoreInterface
{
	public static RMPRIABListener listener;
	public static string publicKey = "insert_public_key";
	
	public static void Start()
	{
		listener = new RMPRIABListener();
		listener.Setup();
		listener.Start();
		IABAndroid.init(publicKey);
	}
	
	/// <summary>
	/// pID indexes listener.products, so only 0 to 3 are accepted; anything else throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static void PurchaseProduct(int pID)
	{
		IABAndroid.purchaseProduct(listener.products[pID]);
	}
	
	/// <summary>
	/// After this, NumberOfProductsPurchased reports 0 for pID until another success event arrives.
	/// </summary>
	public static void ClearProduct(int pID)
	{
		listener.purchasedItems[pID]=0;
	}
	
	public static bool ResponseRecieved()
	{
		return listener.responseRecieved;
	}
	
	public static int NumberOfProductsPurchased(int pID)
	{
		return listener.purchasedItems[pID];
	}
	
	public static bool IsStoreOpen()
	{
		return listener.isStoreOpen;
	}
	
	/// <summary>
	/// Returns pID + 1 dollar signs, e.g. "$$$" for pID 2, without asking the store; 0 or a
	/// negative pID gives "$".
	/// </summary>
	public static string GetFormattedPrice(int pID)
	{
		string value="$";
		for(int i = 0; i < pID; i++)
		{
			value+="$";
		}
		return value;
	}
	
	/// <summary>
	/// The listener's restore handlers only log, so a restore changes neither purchasedItems nor
	/// responseRecieved.
	/// </summary>
	public static void RestoreProducts()
	{
		IABAndroid.restoreTransactions();
	}
}
