// Stand-in for Prime31 StoreKit (the app store): answers unpaid. requestProductData answers an empty product list, restoreCompletedTransactions fails, each a frame later; nothing is ever bought.
using UnityEngine;
using System;
using System.Collections.Generic;

public static class StoreKitBinding
{
	/// <summary>
	/// productIdentifiers is ignored: every request gets the same empty list, where Prime31's
	/// StoreKit returns the store's products for valid identifiers.
	/// </summary>
	public static void requestProductData(string[] productIdentifiers) { StoreKitManager.NoProducts(); }
	public static void restoreCompletedTransactions() { StoreKitManager.RestoreFailed(); }
}

public class StoreKitManager : MonoBehaviour
{
	public static event Action<StoreKitTransaction> productPurchaseAwaitingConfirmationEvent;
	public static event Action<StoreKitTransaction> purchaseSuccessfulEvent;
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string> receiptValidationFailedEvent;
	public static event Action<string> receiptValidationRawResponseReceivedEvent;
	public static event Action receiptValidationSuccessfulEvent;
	public static event Action<List<StoreKitProduct>> productListReceivedEvent;
	public static event Action<string> productListRequestFailedEvent;
	public static event Action<string> restoreTransactionsFailedEvent;
	public static event Action restoreTransactionsFinishedEvent;
	public static event Action<List<StoreKitDownload>> paymentQueueUpdatedDownloadsEvent;

	internal static void NoProducts() { Host.NextFrame(() => productListReceivedEvent?.Invoke(new List<StoreKitProduct>())); }
	internal static void RestoreFailed() { Host.NextFrame(() => restoreTransactionsFailedEvent?.Invoke("No purchases to restore")); }
}

public class StoreKitProduct
{
	public string productIdentifier;
	public string formattedPrice;
	public string price;
	public string currencySymbol;
	public string currencyCode;
}

public class StoreKitTransaction { public string productIdentifier; }

public class StoreKitDownload {}
