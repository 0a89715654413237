// Stand-in for the Android in-app billing plug-in (Google Play purchases). There is no store
// here: billing is reported supported, and every purchase answers cancelled, so nothing is paid.
// Only a test's own call to ReportPurchaseSucceeded reports a purchase as paid.
using System;
using System.Collections;
using System.Collections.Generic;

// Raised only by a real store: signature checks, refunds and failures.
#pragma warning disable 0067
public static class IABAndroidManager
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<Hashtable> purchaseSignatureVerifiedEvent;
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseCancelledEvent;
	public static event Action<string, string> confirmationFailedEvent;
	public static event Action<string, string> purchaseRefundedEvent;
	public static event Action<string, string> purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;
#pragma warning restore 0067

	internal static void BillingSupported(bool supported)
	{
		if (billingSupportedEvent != null)
			billingSupportedEvent(supported);
	}

	internal static void PurchaseSucceeded(string productId)
	{
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(productId, "");
	}

	internal static void PurchaseCancelled(string productId)
	{
		if (purchaseCancelledEvent != null)
			purchaseCancelledEvent(productId, "");
	}

	internal static void TransactionsRestored()
	{
		if (transactionsRestoredEvent != null)
			transactionsRestoredEvent();
	}
}

public static class IABAndroid
{
	public static List<string> purchasesAsked = new List<string>();

	public static void init(string key)
	{
		IABAndroidManager.BillingSupported(true);
	}

	/// <summary>Answers unpaid: the purchase is reported cancelled.</summary>
	public static void purchaseProduct(string productId)
	{
		purchasesAsked.Add(productId);
		IABAndroidManager.PurchaseCancelled(productId);
	}

	/// <summary>Nothing was bought here, so nothing is restored.</summary>
	public static void restoreTransactions()
	{
		IABAndroidManager.TransactionsRestored();
	}

	/// <summary>For a test only: reports the purchase of `productId` as paid.</summary>
	public static void ReportPurchaseSucceeded(string productId)
	{
		IABAndroidManager.PurchaseSucceeded(productId);
	}
}
