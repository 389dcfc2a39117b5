/*
 * Static front end to Google Play billing that callers poll. Each call hands off to GoogleIAB. The
 * handlers that the static constructor hooks to GoogleIABManager turn the store's answers into
 * public Y/N flags and log any error text. The usual order is init, then queryInventory, which
 * fills the SKU details and the purchases that are owned but not yet consumed. Each of those
 * purchases is consumed by index through RedeemPurchase, and DoneRedeeming then empties the list.
 * The flags only ever become true here, so a caller must clear them itself.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PurchaseListener
{
	public static bool b_BillingY;

	public static bool b_BillingN;

	public static bool b_QueryY;

	public static bool b_QueryN;

	public static bool b_PurchaseY;

	public static bool b_PurchaseN;

	public static bool b_ConsumeY;

	public static bool b_ConsumeN;

	public static bool b_PurchasesLeft;

	public static GoogleSkuInfo[] a_SKUs;

	public static GooglePurchase[] a_Purchases;

	private static string str_PublicKey = "PLAY_CONSOLE_LICENSE_KEY";

	private static string[] str_SKUs = new string[]{
		"coins5k",
		"coins20k",
		"coins300k"
	};

	/// <summary>
	/// A static constructor runs before the first use of any member of the class, so the handlers
	/// are hooked before init or any request can raise an event. They are never unhooked.
	/// </summary>
	static PurchaseListener()
	{
		GoogleIABManager.billingSupportedEvent += BillingSupported;
		GoogleIABManager.billingNotSupportedEvent += BillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailed;
		GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += ConsumeSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent += ConsumeFailed;
	}

	public static void init()
	{
		GoogleIAB.init(str_PublicKey);
	}

	public static void queryInventory()
	{
		GoogleIAB.queryInventory(str_SKUs);
	}

	public static void purchase(string _sku, string _payload)
	{
		GoogleIAB.purchaseProduct(_sku, _payload);
	}

	public static void consume(string _sku)
	{
		GoogleIAB.consumeProduct(_sku);
	}

	/// <summary>
	/// _i indexes a_Purchases from the last successful query, so it must be below that array's
	/// Length. The consume goes by product id, not by that exact purchase.
	/// </summary>
	public static void RedeemPurchase(int _i)
	{
		GoogleIAB.consumeProduct(a_Purchases[_i].productId);
	}

	public static void DoneRedeeming()
	{
		a_Purchases = new GooglePurchase[0];
		b_PurchasesLeft = false;
	}

	private static void BillingSupported()
	{
		b_BillingY = true;
	}

	private static void BillingNotSupported(string _error)
	{
		Debug.Log("Billing not supported: " + _error);
		b_BillingN = true;
	}

	private static void QueryInventorySucceeded(List<GooglePurchase> _purchases, List<GoogleSkuInfo> _skus)
	{
		a_Purchases = _purchases.ToArray();
		a_SKUs = _skus.ToArray();
		// b_PurchasesLeft tells the caller whether any unconsumed purchases are waiting to be
		// redeemed; DoneRedeeming sets it back to false.
		b_PurchasesLeft = a_Purchases.Length > 0;
		b_QueryY = true;
	}

	private static void QueryInventoryFailed(string _error)
	{
		Debug.Log("Query inventory failed: " + _error);
		b_QueryN = true;
	}

	private static void PurchaseSucceeded(GooglePurchase _purchase)
	{
		b_PurchaseY = true;
	}

	private static void PurchaseFailed(string _error)
	{
		Debug.Log("Purchase failed: " + _error);
		b_PurchaseN = true;
	}

	private static void ConsumeSucceeded(GooglePurchase _purchase)
	{
		b_ConsumeY = true;
	}

	private static void ConsumeFailed(string _error)
	{
		Debug.Log("Consume failed: " + _error);
		b_ConsumeN = true;
	}
}
