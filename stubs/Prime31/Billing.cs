// Stand-in for Prime31's Google Play billing (GoogleIAB) and Amazon in-app purchasing (AmazonIAP) plug-ins: a coin-pack catalogue that answers unpaid.
using System;
using System.Collections.Generic;

static class CoinPackCatalogue
{
	internal static readonly Dictionary<string, string> Prices = new Dictionary<string, string>
	{
		{ "coins5k", "$0.99" },
		{ "coins20k", "$2.99" },
		{ "coins300k", "$19.99" }
	};
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
}

public class GooglePurchase
{
	public string productId;
}

// The stores answer within the call; the game polls the flags its listeners set.
public static class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static Action<string> consumePurchaseFailedEvent;
}

public static class GoogleIAB
{
	static bool paying;
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	// For tests only: whether purchases are paid from now on.
	public static void SetPaying(bool pay)
	{
		paying = pay;
	}

	// For tests only: the account owns one unconsumed purchase of this product.
	public static void AddOwned(string sku)
	{
		owned.Add(new GooglePurchase { productId = sku });
	}

	/// <summary>
	/// The key is ignored here and billing is always reported as supported, whereas Prime31's
	/// plug-in passes the key to Google Play billing setup, which can report billing as not
	/// supported.
	/// </summary>
	public static void init(string publicKey)
	{
		GoogleIABManager.billingSupportedEvent?.Invoke();
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> found = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			if (CoinPackCatalogue.Prices.TryGetValue(sku, out string price))
				found.Add(new GoogleSkuInfo { productId = sku, price = price });
		}
		List<GooglePurchase> purchases = owned.ConvertAll(p => new GooglePurchase { productId = p.productId });
		GoogleIABManager.queryInventorySucceededEvent?.Invoke(purchases, found);
	}

	/// <summary>
	/// The developer payload is dropped here, whereas Prime31's plug-in sends it with the purchase
	/// request to Google Play.
	/// </summary>
	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!paying)
		{
			GoogleIABManager.purchaseFailedEvent?.Invoke("Payment declined: " + sku + " was not paid");
			return;
		}
		GooglePurchase purchase = new GooglePurchase { productId = sku };
		owned.Add(purchase);
		GoogleIABManager.purchaseSucceededEvent?.Invoke(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = owned.Find(p => p.productId == sku);
		if (purchase == null)
		{
			GoogleIABManager.consumePurchaseFailedEvent?.Invoke("Item not owned: " + sku);
			return;
		}
		owned.Remove(purchase);
		GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(purchase);
	}
}

public class AmazonItem
{
	public string sku;
	public string price;
}

public class AmazonReceipt
{
}

public static class AmazonIAPManager
{
	public static Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static Action itemDataRequestFailedEvent;
	public static Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static Action<string> purchaseFailedEvent;
}

public static class AmazonIAP
{
	static bool paying;

	// For tests only: whether purchases are paid from now on.
	public static void SetPaying(bool pay)
	{
		paying = pay;
	}

	public static void initiateItemDataRequest(string[] skus)
	{
		List<string> unavailable = new List<string>();
		List<AmazonItem> items = new List<AmazonItem>();
		foreach (string sku in skus)
		{
			if (CoinPackCatalogue.Prices.TryGetValue(sku, out string price))
				items.Add(new AmazonItem { sku = sku, price = price });
			else
				unavailable.Add(sku);
		}
		AmazonIAPManager.itemDataRequestFinishedEvent?.Invoke(unavailable, items);
	}

	public static void initiatePurchaseRequest(string sku)
	{
		if (paying)
			AmazonIAPManager.purchaseSuccessfulEvent?.Invoke(new AmazonReceipt());
		else
			AmazonIAPManager.purchaseFailedEvent?.Invoke("Payment declined: " + sku + " was not paid");
	}
}
