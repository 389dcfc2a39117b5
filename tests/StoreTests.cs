// The coin store on Google Play and on Amazon: prices, unpaid and paid purchases, redeem.
using UnityEngine;
using Xunit;

public class StoreTests
{
	/// <summary>
	/// OK closes the fader that shows purchase and redeem results; REDEEM presses the store's
	/// redeem button.
	/// </summary>
	const string OK = "click ExtrasShop/UI_FFader/BTN_CloseFF", REDEEM = "click ExtrasShop/UI_Window/BTN_Redeem";

	static Session Store(out string _shown, bool _amazon = false)
	{
		// After a one-second wait for the title, the coin store is opened from the profile panel,
		// and what it shows on opening goes to _shown.
		Session s = new Session(_amazon: _amazon);
		_shown = s.Do("wait 1", "click Profile/UI_CoinPanel/BTN_Coins", "wait 1");
		return s;
	}

	static string Buy(int _pack)
	{
		// Packs 1 to 3 map to the buttons Item1 to Item3.
		return "click ExtrasShop/UI_Window/Item" + _pack + "/BTN_Buy";
	}

	// Back to unpaid, with nothing owned and the listener's flags down.
	static void Unpaid()
	{
		// The billing classes and PurchaseListener keep static state across sessions, so each test
		// that changes it calls this in finally; tests are not run in parallel, so one test's
		// paying state never overlaps another's run.
		GoogleIAB.SetPaying(false);
		AmazonIAP.SetPaying(false);
		// The inventory is queried and every owned product consumed, so items a test added are not
		// redeemed by the next test.
		PurchaseListener.queryInventory();
		foreach (GooglePurchase p in PurchaseListener.a_Purchases) GoogleIAB.consumeProduct(p.productId);
		PurchaseListener.b_QueryY = PurchaseListener.b_ConsumeY = PurchaseListener.b_ConsumeN = false;
	}

	[Fact]
	public void PacksShowPricesAndPurchaseAnswersUnpaid()
	{
		string shown;
		Session s = Store(out shown);
		Assert.Contains("Item1/TXT_Label: 5,000 Coins", shown);
		Assert.Contains("Item1/BTN_Buy/Label: $0.99", shown);
		Assert.Contains("Item2/BTN_Buy/Label: $2.99", shown);
		Assert.Contains("Item3/BTN_Buy/Label: $19.99", shown);
		// With paying off the buy fails, and neither coins nor ad removal are saved.
		Assert.Contains("UI_FrontLabel: The purchase couldn't be completed. Please try again later.", s.Do(Buy(1), "wait 1"));
		s.Do(OK, "wait 1");
		string prefs = s.Do("prefs");
		Assert.Contains("PlayerCoins = 0", prefs);
		Assert.Contains("AdState = 0", prefs);
	}

	[Fact]
	public void AmazonUnpaidThenPaid()
	{
		try
		{
			string shown;
			Session s = Store(out shown, true);
			Assert.Contains("Item2/BTN_Buy/Label: $2.99", shown);
			// The Amazon store shows no redeem button.
			Assert.DoesNotContain("BTN_Redeem", s.Do("buttons"));
			Assert.Contains("The purchase couldn't be completed.", s.Do(Buy(2), "wait 1"));
			s.Do(OK, "wait 1");
			// The same button, once paying is switched on, succeeds and adds 20,000 coins.
			AmazonIAP.SetPaying(true);
			Assert.Contains("UI_FrontLabel: Successfully bought! Thank you!", s.Do(Buy(2), "wait 1"));
			shown = s.Do(OK, "wait 1");
			Assert.Contains("GA Quality: IAPAcquired: Amazon 20,000 Coins", shown);
			Assert.Contains("Profile/UI_CoinPanel/UI_Coins: 20000", shown);
		}
		finally
		{
			Unpaid();
		}
	}

	[Fact]
	public void PaidPurchaseAddsCoinsAndRemovesAds()
	{
		try
		{
			string shown;
			Session s = Store(out shown);
			GoogleIAB.SetPaying(true);
			Assert.Contains("UI_FrontLabel: Successfully bought! Thank you!", s.Do(Buy(3), "wait 1"));
			shown = s.Do(OK, "wait 1");
			Assert.Contains("GA Quality: IAPAcquired: GPlay 300,000 Coins", shown);
			Assert.Contains("Profile/UI_CoinPanel/UI_Coins: 300000", shown);
			// Besides 300,000 coins, the largest pack removes ads: the message is shown, the
			// banner is hidden and AdState becomes 1.
			Assert.Contains("ExtrasShop/UI_Window/go_NoAds: Ads removed. Thank you!", shown);
			Assert.Contains("AdMob banner hidden", shown);
			Assert.Contains("AdState = 1", s.Do("prefs"));
		}
		finally
		{
			Unpaid();
		}
	}

	[Fact]
	public void RedeemConsumesOwnedThenFindsNothing()
	{
		try
		{
			string shown;
			Session s = Store(out shown);
			// The two owned packs, 5,000 plus 20,000, are redeemed as 25000 coins, and the redeem
			// also sets AdState to 1.
			GoogleIAB.AddOwned("coins5k");
			GoogleIAB.AddOwned("coins20k");
			shown = s.Do(REDEEM, "wait 1");
			Assert.Contains("UI_FrontLabel: Purchases redeemed! You got 25000 Coins.", shown);
			Assert.Contains("Profile/UI_CoinPanel/UI_Coins: 25000", shown);
			Assert.Contains("AdState = 1", s.Do("prefs"));
			// The first redeem consumed both packs, so a second one after closing the message
			// finds nothing.
			Assert.Contains("UI_FrontLabel: Nothing found to redeem.", s.Do(OK, "wait 1", REDEEM, "wait 1"));
		}
		finally
		{
			Unpaid();
		}
	}
}
