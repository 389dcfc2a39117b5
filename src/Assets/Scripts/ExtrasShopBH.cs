/*
 * Runs the coin shop on either Google Play or Amazon billing, as chosen by b_Amazon.
 * StartConnection sets b_Initializing, and each frame Update then checks completion flags on
 * PurchaseListener or m_Amazon, clearing each flag it reads. It moves through the init, inventory
 * query, purchase, consume and redeem phases, which are held in private bools. Store prices fill
 * the item rows and then set b_Ready. Purchases and redemptions run behind a front fader; credited
 * coins go to the PPrefs key "PlayerCoins", and any credit also sets AdState to 1 and disables
 * ads.
 */
using UnityEngine;
using LitJson;

public class ExtrasShopBH:MonoBehaviour
{
	public MusicController m_MC;

	public FBProfileBH m_Profile;

	public AdManager m_Ad;

	public IOSIAPListener m_IOSListener;

	public UIPanel UI_Window;

	public UIPanel UI_NMC;

	public UISprite UI_BFader;

	public UIPanel UI_FFader;

	public UISprite UI_NMCFader;

	public UISprite UI_Whirl;

	public UILabel UI_FrontLabel;

	public UISprite UI_Result;

	public ButtonBH BTN_CloseFF;

	public MultiParticle mp_Coins;

	public UILabel TXT_Coins;

	public AudioClip au_Kaching;

	public GameObject go_Offer;

	public GameObject go_NoAds;

	public ExtraItemBH[] a_Extras;

	public ExtraItemBH[] a_ECItems;

	private bool b_Initializing;

	public bool b_Ready;

	public bool b_InternetFail;

	private bool b_PurchasingMode;

	private bool b_PurchaseOK;

	private bool b_Querying;

	private bool b_Consuming;

	private bool b_Redeeming;

	private bool b_CheckingPurchases;

	private bool b_ReQuerying;

	private string[] str_DLCs;

	private string[] str_Names;

	private int[] i_COINs;

	private bool b_ShopShown;

	/// <summary>
	/// Index into str_DLCs, str_Names and i_COINs for the pack being bought; it is -1 until TryBuy
	/// sets it, and OnClosedFF reads it again to credit the coins.
	/// </summary>
	private int i_ToBuy = -1;

	public ButtonBH BTN_Redeem;

	public GameObject GO_Working;

	/// <summary>
	/// Coins summed across one redeem run, reset to 0 once they are credited.
	/// </summary>
	private int RD_Coins;

	/// <summary>
	/// Position in PurchaseListener.a_Purchases of the purchase currently being consumed during a
	/// redeem run.
	/// </summary>
	private int i_CurrentPurchase;

	public bool b_Amazon;

	public AmazonPurchase m_Amazon;

	/// <summary>
	/// Prefix for the analytics event name, set in Awake.
	/// </summary>
	private string str_IAPPlatform = string.Empty;

	private void Awake()
	{
		// Only the Google Play build activates the Redeem button.
		if (!b_Amazon) {
			str_IAPPlatform = "GPlay";
			BTN_Redeem.gameObject.SetActive(true);
		} else {
			str_IAPPlatform = "Amazon";
		}

		// The three arrays are parallel: index 0 is coins5k, "5,000 Coins" and 5000 coins, and so
		// on. GetIDfromString and GetSKU match product IDs against str_DLCs.
		str_DLCs = new string[]{
			"coins5k",
			"coins20k",
			"coins300k"
		};
		i_COINs = new int[]{
			5000,
			20000,
			300000
		};
		str_Names = new string[]{
			"5,000 Coins",
			"20,000 Coins",
			"300,000 Coins"
		};
	}

	public void StartConnection()
	{
		// Without a connection no billing init starts, and b_InternetFail is set instead.
		if (Helper.InternetConnection.IsConnectedToInternet)
		{
			if (b_Amazon)
			{
				m_Amazon.init(str_DLCs);
			}
			else
			{
				PurchaseListener.init();
			}
			b_Initializing = true;
		}
		else
		{
			b_InternetFail = true;
		}
	}

	private void Update()
	{
		// The Amazon path handles only init and purchase, with no consume or redeem step.
		if (b_Amazon)
		{
			if (b_Initializing)
			{
				// Each flag is reset as soon as it is read, so one callback result is handled
				// once.
				if (m_Amazon.b_QueryY)
				{
					b_Initializing = false;
					m_Amazon.b_QueryY = false;
					AmazonSetup();
				}
				if (m_Amazon.b_QueryN)
				{
					b_Initializing = false;
					m_Amazon.b_QueryN = false;
					b_InternetFail = true; //we can use internet fail even for amazon
				}
			}

			if (b_PurchasingMode)
			{
				// A successful Amazon purchase shows the result at once; the coins are credited
				// later in OnClosedFF.
				if (m_Amazon.b_PurchaseY)
				{
					m_Amazon.b_PurchaseY = false;
					b_PurchasingMode = false;
					BTN_CloseFF.gameObject.SetActive(true);
					UI_Result.enabled = true;
					UI_Result.spriteName = "gjYES";
					UI_Whirl.enabled = false;
					UI_FrontLabel.text = "Successfully bought! Thank you!";
					b_PurchaseOK = true;
				}
				if (m_Amazon.b_PurchaseN)
				{
					m_Amazon.b_PurchaseN = false;
					b_PurchasingMode = false;
					BTN_CloseFF.gameObject.SetActive(true);
					UI_Result.enabled = true;
					UI_Result.spriteName = "gjNO";
					UI_Whirl.enabled = false;
					UI_FrontLabel.text = "The purchase couldn't be completed. Please try again later.";
				}

			}
		}
		else
		{
			if (b_Initializing)
			{
				// Billing being ready leads straight into an inventory query, whose result decides
				// between filling the shop and redeeming.
				if (PurchaseListener.b_BillingY)
				{
					b_Initializing = false;
					PurchaseListener.b_BillingY = false;
					PurchaseListener.queryInventory();
					b_Querying = true;
				}
				if (PurchaseListener.b_BillingN)
				{
					b_Initializing = false;
					PurchaseListener.b_BillingN = false;
					b_InternetFail = true;
				}
			}
			
			if (b_Querying)
			{
				if (PurchaseListener.b_QueryY)
				{
					b_Querying = false;
					PurchaseListener.b_QueryY = false;
					// b_CheckingPurchases, set by OnFadedToRedeem, turns this query result into a
					// redeem check instead of a shop setup.
					if (!b_CheckingPurchases)
					{
						Setup();
					}
					else
					{
						UI_Whirl.transform.Rotate(0, 0, -1);
						
						// Leftover purchases are consumed one at a time, starting in
						// StartRedeeming.
						if (PurchaseListener.b_PurchasesLeft)
						{
							StartRedeeming();
						}
						else
						{
							BTN_CloseFF.gameObject.SetActive(true);
							UI_Result.enabled = true;
							UI_Result.spriteName = "gjNO";
							UI_Whirl.enabled = false;
							UI_FrontLabel.text = "Nothing found to redeem.";
						}
					}
				}
				if (PurchaseListener.b_QueryN)
				{
					b_Querying = false;
					PurchaseListener.b_QueryN = false;
					b_InternetFail = true;
				}
			}
			if (b_PurchasingMode)
			{
				UI_Whirl.transform.Rotate(0, 0, -1);
				// A Google purchase must also be consumed before it is shown as done; if the
				// consume fails, the user is told to use Redeem.
				if (PurchaseListener.b_PurchaseY)
				{
					b_PurchasingMode = false;
					PurchaseListener.b_PurchaseY = false;
					UI_FrontLabel.text = "Processing purchase...";
					b_Consuming = true;
					PurchaseListener.consume(str_DLCs[i_ToBuy]);
				}
				if (PurchaseListener.b_PurchaseN)
				{
					b_PurchasingMode = false;
					PurchaseListener.b_PurchaseN = false;
					BTN_CloseFF.gameObject.SetActive(true);
					UI_Result.enabled = true;
					UI_Result.spriteName = "gjNO";
					UI_Whirl.enabled = false;
					UI_FrontLabel.text = "The purchase couldn't be completed. Please try again later.";
				}
			}
			if (b_Consuming)
			{
				UI_Whirl.transform.Rotate(0, 0, -1);
				if (PurchaseListener.b_ConsumeY)
				{
					b_Consuming = false;
					PurchaseListener.b_ConsumeY = false;
					BTN_CloseFF.gameObject.SetActive(true);
					UI_Result.enabled = true;
					UI_Result.spriteName = "gjYES";
					UI_Whirl.enabled = false;
					UI_FrontLabel.text = "Successfully bought! Thank you!";
					b_PurchaseOK = true;
				}
				if (PurchaseListener.b_ConsumeN)
				{
					b_Consuming = false;
					PurchaseListener.b_ConsumeN = false;
					BTN_CloseFF.gameObject.SetActive(true);
					UI_Result.enabled = true;
					UI_Result.spriteName = "gjNO";
					UI_Whirl.enabled = false;
					UI_FrontLabel.text = "Purchase not fully processed. Please check your connection and use the REDEEM button.";
				}
			}

			// Redeem shares the consume flags with the purchase path. Each ConsumeY adds that
			// purchase's coins and moves on to the next index; for example, coins5k then coins20k
			// end the run with RD_Coins at 25000.
			if (b_Redeeming)
			{
				UI_Whirl.transform.Rotate(0, 0, -1);
				if (PurchaseListener.b_ConsumeY)
				{
					b_Consuming = false;
					PurchaseListener.b_ConsumeY = false;
					// An unknown product ID gives -1 and adds no coins, but the index still
					// advances.
					int _id = GetIDfromString(PurchaseListener.a_Purchases[i_CurrentPurchase].productId);
					if (_id != -1)
					{
						RD_Coins += i_COINs[_id];
					}
					i_CurrentPurchase++;
					// Reaching the array length means every purchase has been consumed, so the
					// coins are credited and ads are turned off.
					if (i_CurrentPurchase == PurchaseListener.a_Purchases.Length)
					{
						PurchaseListener.DoneRedeeming();
						b_Redeeming = false;
						BTN_CloseFF.gameObject.SetActive(true);
						UI_Result.enabled = true;
						UI_Result.spriteName = "gjYES";
						UI_Whirl.enabled = false;
						UI_FrontLabel.text = "Purchases redeemed! You got " + RD_Coins + " Coins.";
						UpdateCoins(RD_Coins);
						UpdateAds();
						RD_Coins = 0;
					}
					else
					{
						PurchaseListener.RedeemPurchase(i_CurrentPurchase);
					}
				}
				// On a failed consume, the coins gathered so far are still credited, the Redeem
				// button is hidden and a new inventory query starts. b_ReQuerying brings the
				// button back only if that query succeeds.
				if (PurchaseListener.b_ConsumeN)
				{
					b_Consuming = false;
					b_Redeeming = false;
					PurchaseListener.b_ConsumeN = false;
					BTN_CloseFF.gameObject.SetActive(true);
					UI_Result.enabled = true;
					UI_Result.spriteName = "gjQ";
					UI_Whirl.enabled = false;
					if (RD_Coins > 0)
					{
						UI_FrontLabel.text = "Not all purchases redeemed!\nYou got " + RD_Coins + " Coins.\nPlease try again later to redeem everything.";
						UpdateCoins(RD_Coins);
						UpdateAds();
						RD_Coins = 0;
					}
					else
					{
						UI_FrontLabel.text = "Not all purchases redeemed!\nPlease try again later to redeem everything.";
					}
					BTN_Redeem.gameObject.SetActive(false);
					GO_Working.SetActive(true);
					b_ReQuerying = true;
					PurchaseListener.queryInventory();
				}
			}
			if (b_ReQuerying)
			{
				if (PurchaseListener.b_QueryY)
				{
					b_ReQuerying = false;
					PurchaseListener.b_QueryY = false;
					BTN_Redeem.gameObject.SetActive(true);
					GO_Working.SetActive(false);
				}
				if (PurchaseListener.b_QueryN)
				{
					b_ReQuerying = false;
					PurchaseListener.b_QueryN = false;
					GO_Working.SetActive(false);
				}
			}
		}
	}

	private void Setup()
	{
		// Both item arrays are filled from the same index, so row i shows pack i with the store's
		// price.
		for (int i=0; i<str_DLCs.Length; i++)
		{
			GoogleSkuInfo _info = GetSKU(str_DLCs[i]);

			a_Extras[i].Setup(str_DLCs[i], str_Names[i], _info.price);
			a_ECItems[i].Setup(str_DLCs[i], str_Names[i], _info.price);
		}
		b_Ready = true;
	}

	/// <summary>
	/// Searches the SKUs returned by the inventory query in order; returns null when the product ID
	/// is absent.
	/// </summary>
	private GoogleSkuInfo GetSKU(string _id)
	{
		for (int i=0; i<PurchaseListener.a_SKUs.Length; i++)
		{
			if (PurchaseListener.a_SKUs[i].productId == _id)
				return PurchaseListener.a_SKUs[i];
		}
		return null;
	}

	private void AmazonSetup()
	{
		for (int i = 0; i < str_DLCs.Length; i++)
		{
			AmazonItem _item = m_Amazon.GetAmazonItem(str_DLCs[i]);
			// A product missing from Amazon's data leaves that row as it was, and b_Ready is still
			// set.
			if (_item == null) { Debug.Log("_item is null!"); continue; }
			
			a_Extras[i].Setup(str_DLCs[i], str_Names[i], _item.price);
			a_ECItems[i].Setup(str_DLCs[i], str_Names[i], _item.price);
		}

		b_Ready = true;
	}

	/// <summary>
	/// Runs as the oncomplete callback of the fade started in TryBuy, so the store opens once the
	/// fader covers the shop.
	/// </summary>
	private void OnFadedToBuy()
	{
		if (b_Amazon)
		{
			m_Amazon.TryBuy(str_DLCs[i_ToBuy]);
		}
		else
		{
			PurchaseListener.purchase(str_DLCs[i_ToBuy], "bdzpayload");
		}
		b_PurchasingMode = true;
	}

	private void OnFadedToRedeem()
	{
		// Redeem reuses the b_Querying phase; Update's b_CheckingPurchases branch handles the
		// result.
		b_Querying = true;
		b_CheckingPurchases = true;
		PurchaseListener.queryInventory();
	}

	/// <summary>
	/// Uses the same fade-in as TryBuy, but ends in OnFadedToRedeem.
	/// </summary>
	private void RedeemClicked()
	{
		UI_Whirl.enabled = true;
		UI_FrontLabel.text = "Looking for unredeemed purchases...";
		UI_FFader.gameObject.SetActive(true);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f, "to", 0.95f, "time", 0.2f, "onupdatetarget", this.gameObject, "onupdate", "OnFadingFFader", "oncomplete", "OnFadedToRedeem"));
	}

	private void StartRedeeming()
	{
		RD_Coins = 0;
		i_CurrentPurchase = 0;
		b_Redeeming = true;
		PurchaseListener.RedeemPurchase(i_CurrentPurchase);
	}

	private int GetIDfromString(string _id)
	{
		for (int i=0; i<str_DLCs.Length; i++)
		{
			if (str_DLCs[i] == _id)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Parameterless wrappers that pass a fixed pack index to TryBuy.
	/// </summary>
	private void TryBuy1()
	{
		TryBuy (0);
	}

	private void TryBuy2()
	{
		TryBuy (1);
	}

	private void TryBuy3()
	{
		TryBuy (2);
	}

	private void TryBuy4()
	{
		TryBuy (3);
	}

	/// <summary>
	/// Stores the chosen index and shows the spinner and label. It then fades the front fader from
	/// 0 to 0.95 alpha over 0.2 s, calling OnFadingFFader on each step and OnFadedToBuy at the end.
	/// </summary>
	private void TryBuy(int _i)
	{
		i_ToBuy = _i;
		UI_Whirl.enabled = true;
		UI_FrontLabel.text = "Accessing the Store...";
		UI_FFader.gameObject.SetActive(true);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f, "to", 0.95f, "time", 0.2f, "onupdatetarget", this.gameObject, "onupdate", "OnFadingFFader", "oncomplete", "OnFadedToBuy"));
	}

	private void OnFadingFFader(float _f)
	{
		UI_FFader.alpha = _f;
	}

	/// <summary>
	/// Fades the front fader back out; OnClosedFF runs once it reaches 0.
	/// </summary>
	private void CloseFrontFader()
	{
		UI_Result.enabled = false;
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.95f, "to", 0.0f, "time", 0.2f, "onupdatetarget", this.gameObject, "onupdate", "OnFadingFFader", "oncomplete", "OnClosedFF"));
	}

	private void OnClosedFF()
	{
		UI_Whirl.enabled = false;
		BTN_CloseFF.gameObject.SetActive(false);
		UI_FFader.gameObject.SetActive(false);
		// Purchase coins are credited only here, after the user closes the result, and clearing
		// b_PurchaseOK means a second close adds nothing. For example, i_ToBuy 1 on Google Play
		// logs "GPlay 20,000 Coins" and adds 20000.
		if (b_PurchaseOK)
		{
			b_PurchaseOK = false;
			FOGAnalytics.IAPAcquired(str_IAPPlatform + " " + str_Names[i_ToBuy]);
			UpdateCoins(i_COINs[i_ToBuy]);
			UpdateAds();
		}
	}

	/// <summary>
	/// Halves the music volume, refreshes the coin count, shows go_Offer when AdState is 0 and
	/// go_NoAds otherwise, then scales the window in.
	/// </summary>
	public void ShowWindow()
	{
		m_MC.setVolume(0.5f);
		TXT_Coins.text = (PPrefs.GetInt("PlayerCoins", 0)).ToString();
		if (PPrefs.GetInt("AdState", 0) == 0)
		{
			go_Offer.SetActive(true);
			go_NoAds.SetActive(false);
		}
		else
		{
			go_NoAds.SetActive(true);
			go_Offer.SetActive(false);
		}
		UI_Window.gameObject.SetActive(true);
		iTween.ScaleTo(UI_Window.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		UI_BFader.alpha = 0.7f;
		// b_ShopShown decides whether UpdateCoins plays the coin burst and sound.
		b_ShopShown = true;
	}

	public void CloseWindow()
	{
		UI_BFader.alpha = 0.0f;
		// AfterClose restores full music volume; the window object stays active at scale 0.
		iTween.ScaleTo(UI_Window.gameObject, iTween.Hash("x", 0.0f, "y", 0.0f, "time", 0.25f, "oncompletetarget", this.gameObject, "oncomplete", "AfterClose"));
		b_ShopShown = false;
	}

	private void UpdateCoins(int _coins)
	{
		// Adds to the stored total, so 5000 on top of 1200 stores 6200; the particles and sound
		// play only while the shop window is shown.
		int _curr = _coins;
		_curr += PPrefs.GetInt("PlayerCoins", 0);
		PPrefs.SetInt("PlayerCoins", _curr);
		m_Profile.ChangeCoins();
		TXT_Coins.text = PPrefs.GetInt("PlayerCoins", 0).ToString();
		if (b_ShopShown)
		{
			mp_Coins.gameObject.SetActive(true);
			mp_Coins.Setup(0.0f);
			Statics.PlaySound(TXT_Coins.gameObject, iTween.Hash("audioclip", au_Kaching));
		}
	}

	private void UpdateAds()
	{
		// Any coin credit moves AdState from 0 to 1; later calls leave it unchanged.
		if (PPrefs.GetInt("AdState", 0) == 0)
		{
			PPrefs.SetInt("AdState", 1);
			m_Ad.DisableAds();
			go_Offer.SetActive(false);
			go_NoAds.SetActive(true);
		}
	}

	public void ShowNMC()
	{
		// The NMC panel opens only after the store prices have loaded.
		if (b_Ready)
		{
			m_MC.setVolume(0.5f);
			UI_NMC.gameObject.SetActive(true);
			iTween.ScaleTo(UI_NMC.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
			UI_NMCFader.alpha = 0.7f;
		}
	}

	public void CloseNMC()
	{
		UI_NMCFader.alpha = 0.0f;
		// Shares AfterClose with CloseWindow.
		iTween.ScaleTo(UI_NMC.gameObject, iTween.Hash("x", 0.0f, "y", 0.0f, "time", 0.25f, "oncompletetarget", this.gameObject, "oncomplete", "AfterClose"));
	}

	private void AfterClose()
	{
		m_MC.setVolume(1.0f);
	}

	

}
