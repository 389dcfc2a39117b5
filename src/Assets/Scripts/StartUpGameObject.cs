using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Text.RegularExpressions;

/// <summary>
/// Bridges the Android offer-wall SDK. Java calls back into this object by name, and every result
/// is reported by broadcasting functionName to go_Target. The receiver then reads GetResponse and
/// GetCurrency.
/// </summary>
public class StartUpGameObject:MonoBehaviour
{
	public GameObject go_Target;
	public string functionName;
	private string str_Response;
	private int i_Curr;

	private int myCurrency;

	protected static string CURRENCY_KEY = "torvatocom.fogcoins";

	/// <summary>
	/// Same value as Android's Activity.RESULT_OK.
	/// </summary>
	private const int RESULT_OK = -1;
	private const int REQUEST_CODE_RESOLVE_GETJAR_CONNECTION = 31;
	private const int REQUEST_CODE_EARN = 32;

	private AndroidJavaObject _rsdkGetjarClientBuilder;
	private AndroidJavaObject _rsdkGetjarClient;

	private bool _isResolutionPending;

	private bool _showEarnOnConnect;

	private bool _enableEarnUi;

	private static string _applicationToken = "YOUR_GETJAR_APPLICATION_TOKEN";

	private static readonly object _QueueLock = new object();

	private static readonly Queue<string> _VoucherQueue = new Queue<string>();

	private static readonly object _UiMessagesLock = new object();

	private static readonly List<string> _UiMessages = new List<string>();

	private static readonly object _RedeemedVouchersLock = new object();

	private static readonly List<string> _RedeemedVouchers = new List<string>();

	private bool b_onDebug = true;

	private void GJDebug(string _s)
	{
		if (b_onDebug)
		{
			Debug.Log (_s);
		}
	}

	public void Load(GameObject _go, string _str)
	{
		go_Target = _go;
		functionName = _str;

		GJDebug ("GETJAR: Awake()");

		// The callbacks name the GameObject "StartUpGameObject" and public methods of this class.
		// Renaming either stops them from arriving.
		_rsdkGetjarClientBuilder = new AndroidJavaObject("com.getjar.sdk.unity.GetjarClientBuilder", new System.Object[]{
			_applicationToken,
			"StartUpGameObject",
			"BackgroundWorkFinished",
			"StartUpGameObject",
			"Connected",
			"StartUpGameObject",
			"ConnectionFailed"});

		// Specify the account picker title that is presented to users if there are multiple Getjar accounts on the device
		_rsdkGetjarClientBuilder.Call("setAccountPickerTitle", new System.Object[]{
			"Please pick an account to use with Bedazzled India"});

		//Obtain the Getjar Android SDK builder based on the values that have been set
		string builderId = _rsdkGetjarClientBuilder.Call<string>("getBuilderId");

		//Use the Getjar Android SDK builder to initialize a new client
		_rsdkGetjarClient = new AndroidJavaObject("com.getjar.sdk.unity.GetjarClient", new System.Object[]{
			builderId});

		//Connect to Getjar
		_rsdkGetjarClient.Call("connect");
	}

	public void Connected()
	{
		GJDebug ("GETJAR: Connected()");
		
		//Always on Earn Enabled
		_enableEarnUi = true;
		go_Target.BroadcastMessage (functionName);
		if (_showEarnOnConnect) {
			_showEarnOnConnect = false;
			_rsdkGetjarClient.Call("showEarnUi", CURRENCY_KEY, "StartUpGameObject", "OnActivityResult");
		}
	}

	public void ConnectionFailed(string resultJson)
	{
		GJDebug("GETJAR: ConnectionFailed() recieved: " + resultJson);
		
		// A null or empty result is ignored, and nothing is broadcast.
		if (!string.IsNullOrEmpty(resultJson))
		{
			JsonData result = JsonMapper.ToObject(resultJson);
			
			bool hasResolution = bool.Parse (result["has_resolution"].ToJson());
			if (hasResolution)
			{
				// A resolvable failure still enables earning. An activity result with request code
				// 31 then reconnects.
				_isResolutionPending = true;
				
				//Always On Earn Enabled - except in the case of a ConnectionFailed [no network connectivity]
				_enableEarnUi = true;
				go_Target.BroadcastMessage (functionName);
			}
			else
			{
				
				// A failure without a resolution only queues a UI message and leaves isReady
				// false.
				int errorCode = int.Parse(result["error_code"].ToJson());
				lock (_UiMessagesLock)
				{
					_UiMessages.Add("Getjar could not connect [" + errorCode + "]");
				}
				go_Target.BroadcastMessage (functionName);
			}
		}
	}

	public void OnActivityResult(string resultJson)
	{
		GJDebug ("GETJAR: OnActivityResult() received: " + resultJson);
		
		JsonData result = JsonMapper.ToObject(resultJson);
		
		int resultCode = int.Parse(result["result_code"].ToJson());
		int requestCode = int.Parse(result["request_code"].ToJson());
		
		// Only RESULT_OK results act. Code 31 reconnects, code 32 queues the returned voucher
		// data, and anything else is ignored.
		if (RESULT_OK == resultCode 
		    && REQUEST_CODE_RESOLVE_GETJAR_CONNECTION == requestCode 
		    && null != _rsdkGetjarClient)
		{
			_rsdkGetjarClient.Call("connect");
		}
		else if (RESULT_OK == resultCode 
		         && REQUEST_CODE_EARN == requestCode 
		         && null != _rsdkGetjarClient 
		         && null != result["data"])
		{
			EnqueueRedemptionWork(result["data"].ToJson());
		}
	}

	public void BackgroundWorkFinished(string resultJson)
	{
		GJDebug("GETJAR: BackgroundWorkFinished() recieved: " + resultJson);
		
		EnqueueRedemptionWork(resultJson);
	}

	public void OnVoucherRedeemed(string resultJson)
	{
		GJDebug("GETJAR: OnVoucherRedeemed() recieved: " + resultJson);
		
		JsonData result = JsonMapper.ToObject(resultJson);
		
		int statusCode = int.Parse(result["status_code"].ToJson());
		// Status 0 is redeemed, 3 is already redeemed, and anything else is reported as a failure.
		if (statusCode == 0)
		{
			//voucher redeemed (but not yet confirmed)
			
			//read the processed voucher data and compare to arguments passed to redeemVoucher()
			JsonData voucherResult = result["result"];
			
			int vlKeyIndex = int.Parse(voucherResult["key_index"].ToJson());
			string vlTransactionSignature = voucherResult["transaction_signature"].ToString();
			string vlSignedTransactionData = voucherResult["signed_transaction_data"].ToString();
			
			JsonData voucherData = JsonMapper.ToObject(vlSignedTransactionData);
			string voucherToken = voucherData["voucher_token"].ToString();
			
			//make sure that we haven't processed this yet.
			lock (_RedeemedVouchersLock)
			{
				// The token list is static and kept in memory. A token seen again in this run
				// returns early, before crediting or confirming.
				if(!_RedeemedVouchers.Contains(voucherToken))
				{
					_RedeemedVouchers.Add(voucherToken);
				}
				else
				{
					//already processed
					return;
				}
			}
			
			string transactionType = voucherData["transaction_type"].ToString();
			if ("EARN".Equals(transactionType))
			{
				string currencyType = voucherData["currency_type"].ToString();
				if ("UNMANAGED".Equals(currencyType))
				{
					string currencyKey = voucherData["currency_key"].ToString();
					string currencyDisplayAmount = voucherData["currency_display_amount"].ToString();
					string currencyName = voucherData["currency_name"].ToString();
					string currencyAmount = voucherData["currency_amount"].ToString();
					string developerPayload = voucherData["developer_payload"].ToString();
					
					//A voucher token represents the credit of a currency amount earned to a specific user.
					//Typically at the moment a voucher is redeemed is the best time to add [credit] the amount to a user account
					//held either on the client device, or on a custom backend server.
					
					//Only vouchers with unmanaged currencies should be redeemed on the device
					//Managed currencies should be processed on a board implementation's server backend, and instead redeemed by
					//calling the backend server with the voucher token after the user has been informed that they earned the currency.
					
					lock (_UiMessagesLock)
					{
						_UiMessages.Add(currencyDisplayAmount + " earned [" + voucherToken + "]");
						
						// Uses the first run of digits in the display amount, e.g. "250 Gold" adds
						// 250. A display amount with no digits makes int.Parse throw.
						var x = Regex.Match(currencyDisplayAmount, @"\d+");

						myCurrency += int.Parse(x.Value);
					}

					

					// myCurrency keeps growing across vouchers, so GetCurrency returns the running
					// total. Example: vouchers of 100 then 50 report 150.
					i_Curr =  myCurrency;
					str_Response = "gotcurr";
					go_Target.BroadcastMessage (functionName);

				}
				else
				{
					GJDebug("GETJAR: OnVoucherRedeemed() unsupported currency type: " + currencyType);
				}
				
				
			}
			else
			{
				GJDebug("GETJAR: OnVoucherRedeemed() unsupported transaction type: " + transactionType);
			}
			
			//Always confirm the voucher once we have processed it.
			_rsdkGetjarClient.Call("confirmVoucher", voucherToken);
			
		}
		else if (statusCode == 3)
		{
			//already redeemed
			str_Response = "Ralready";
			go_Target.BroadcastMessage (functionName);
		}
		else
		{
			str_Response = "Rfail";
			go_Target.BroadcastMessage (functionName);
		}
	}

	private void EnqueueRedemptionWork(string json)
	{
		// Only payloads carrying a non-empty voucher token are queued. A token already waiting is
		// not queued twice.
		if (null != json && json.Length > 0)
		{
			JsonData data = JsonMapper.ToObject(json);
			
			//skip rewards that we didn't give
			if(null != data["getjar.voucher_token"]){
				string voucherToken = data["getjar.voucher_token"].ToString();
				if (null != voucherToken && voucherToken.Length > 0)
				{
					lock (_QueueLock)
					{
						
						
						if (!_VoucherQueue.Contains (voucherToken))
						{
							_VoucherQueue.Enqueue (voucherToken);
						}
					}
				}				
			}
			
		}
	}
	
	/// <summary>
	/// Drains the whole queue with one redeem call per token. Each result arrives later in
	/// OnVoucherRedeemed.
	/// </summary>
	private void ProcessRedemptionWork()
	{
		if (_VoucherQueue.Count > 0)
		{
			lock (_QueueLock)
			{
				//Redeem thet vouchers
				
				while (_VoucherQueue.Count > 0)
				{
					string voucherToken = _VoucherQueue.Dequeue();
					
					_rsdkGetjarClient.Call("redeemVoucher",
					                       voucherToken,
					                       "A custom string typically used to identify your user and/or transaction",
					                       "StartUpGameObject",
					                       "OnVoucherRedeemed");
				}
			}	
		}
	}

	private void OnApplicationPause(bool paused)
	{
		// On resume, asks a connected client to deliver work left over from while the app was in
		// the background.
		if (!paused)
		{
			//check for outstanding vouchers which weren't processed from Unity backgrounding events e.g. low memory terminations etc.
			if (null != _rsdkGetjarClient && _rsdkGetjarClient.Call<bool>("isConnected"))
			{
				_rsdkGetjarClient.Call("processOutstandingWork");
			}
		}
	}

	private void OnApplicationQuit()
	{
		GJDebug("GETJAR: OnApplicationQuit()");
		
		if (null != _rsdkGetjarClient)
		{
			_rsdkGetjarClient.Dispose();
			// Clearing the field makes OnGUI and OnApplicationPause skip the disposed client.
			_rsdkGetjarClient = null;
		}
	}

	private void OnGUI()
	{
		// OnGUI runs at least once per frame, so queued vouchers are redeemed soon after a
		// connection exists.
		if (null != _rsdkGetjarClient && _rsdkGetjarClient.Call<bool>("isConnected"))
		{
			ProcessRedemptionWork();

			
		}
	}

/// <summary>
/// ANTI AD
/// OnAfterAntiAdScreen
/// </summary>
/// <param name="json">JSON.</param>
  	private void OnAfterAntiAdScreen(string json)
	{
			GJDebug("OnAfterAntiAdScreen RESULT:\n" + json);
			
			JsonData data = JsonMapper.ToObject(json);
			
			GJDebug("OnAfterAntiAdScreen JsonMapper.ToObject:\n" + data);
	}

	/// <summary>
	/// True after Connected or a resolvable connection failure.
	/// </summary>
	public bool isReady()
	{
		return _enableEarnUi;
	}

	public void OpenOfferWall()
	{
        // Load must have created the client first.
        _rsdkGetjarClient.Call("showEarnUi", CURRENCY_KEY, "StartUpGameObject", "OnActivityResult");
	}

	/// <summary>
	/// Redirects result broadcasts without reconnecting.
	/// </summary>
	public void SetCallback(GameObject _go, string _str)
	{
		go_Target = _go;
		functionName = _str;
	}

	public string GetResponse()
	{
		return str_Response;
	}

	public int GetCurrency()
	{
		return i_Curr;
	}
}
