/*
 * Keeps one ad controller alive across scenes that requests an AdMob banner, an AdMob interstitial
 * and a locally served banner, records which have loaded or given up, and uses BroadcastMessage to
 * tell a caller when a round of loads is finished. BeginLoads stores the caller and its method
 * name, starts each needed load and sets the waiting flag. The SDK and IAS event handlers set the
 * loaded and tried flags, and Update counts the tried flags against the number of loads started.
 * ShowFull, ShowBanner and HideBanner read the same flags to decide what appears on screen, and
 * closing an interstitial requests the next one.
 */
using UnityEngine;
using HAS;
using FOG2.Events;

public class AdManager : MonoBehaviour
{
	public IAS m_IAS;
	public LocalAdBH m_LocalAd;
	
	public string str_AndroidPkgName; //com.YourCompany.GameName
	public string str_AppleID; //AdMob ID (ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX)
	public string str_AmazonID; //Leave as is
	
	public bool	b_Amazon, 				//this version for Amazon market?
				b_Alternate, 			//show both ads at the same time, but alternate
				b_NeedsBanner,
				b_NeedsInterstitial,
				b_NeedsLocalAd;			//Load the local/institutional ads as well?
	
	private bool b_AfterLocalBnr,
				b_ILoaded,
				b_ITried,
				b_Wait4Int;
				
	/// <summary>
	/// Static, so it survives scene changes: the first instance to wake sets it, and any later
	/// AdManager destroys its own GameObject in Awake.
	/// </summary>
	public static bool b_InstanceFound = false;
	private int		i_ITryCount;
	
	private bool	b_BLoaded,
					b_BTried,
					b_Wait4Bnr,
					b_AMBnrOnScreen,
					b_Waiting,
					b_FullClosed,
					b_LocalLoaded,
					b_LocalTried,
					b_LocalBnrOnScreen;
	
	private Texture2D t2d_LocalBnr;
	private string s_LocalURL;
	private float	f_iElapsed,
					f_bElapsed,
					f_iGoal = 1.0f,
					f_bGoal = 1.0f;
	private float f_TimeB4Full;
	
	private bool b_Called;
	private GameObject go_Target;
	private string functionName;
	private AdmobAd.BannerAdType m_Banner;
	private string str_LocalToLoad = "1";
	
	
	//-------------------------  Unity Stuff  -------------------------//
	void Awake()
	{	
		if(b_InstanceFound)
		{
			Destroy( gameObject );
			return;
		}
		b_InstanceFound = true;
		DontDestroyOnLoad(gameObject);
		
		
		m_IAS.m_androidPackgeName = str_AndroidPkgName;
		
		// The application id is chosen by the store flag: 2 for the Amazon build, 3 otherwise.
		if(b_Amazon)
			m_IAS.m_applicationId = 2;
		else
			m_IAS.m_applicationId = 3;
	}
	
	void OnEnable()
	{
		m_Banner = AdmobAd.BannerAdType.SmartBanner;
		// AdMob callbacks are hooked only if a connection exists when the object is enabled, but
		// the IAS handler is always hooked, because BeginLoads starts the local load without a
		// connection check.
		if(Helper.InternetConnection.IsConnectedToInternet)
		{
			AdmobAdAgent.OnReceiveAd += OnReceiveAd; //banner
			AdmobAdAgent.OnFailedToReceiveAd += OnFailedToReceiveAd;
			AdmobAdAgent.OnReceiveAdInterstitial += OnReceiveFull; //interstitial
			AdmobAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
			AdmobAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;
		}
		
		IAS.OnAdReceived += OnLocalAdReceived;
	}
	
	void OnDisable()
	{
		// Removing a handler that was never added does nothing for C# events, so this is harmless
		// when OnEnable found no connection.
		AdmobAdAgent.OnReceiveAd -= OnReceiveAd;
		AdmobAdAgent.OnFailedToReceiveAd -= OnFailedToReceiveAd;
		AdmobAdAgent.OnReceiveAdInterstitial -= OnReceiveFull;
		AdmobAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
		AdmobAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;
		IAS.OnAdReceived -= OnLocalAdReceived;
	}
	
	public bool HasBanner()
	{
		// True if either banner source has loaded, whether or not anything is on screen.
		if(b_BLoaded || b_LocalLoaded)
			return true;
		else
			return false;
	}
	
	public void SetLocalBannerToLoad(string _str)
	{
		str_LocalToLoad = _str;
	}
	
	//-------------------------  Load It All  -------------------------//
	int i_ThingsToLoad = 0;
	
	/// <summary>
	/// Each call clears the tried flags and counts only the sources that are wanted and not yet
	/// loaded, so i_ThingsToLoad matches what Update will see. Example: banner and interstitial are
	/// wanted, the banner is already loaded and local ads are off, so the count is 1 and the
	/// callback fires once the interstitial loads or fails three times.
	/// </summary>
	public void BeginLoads(GameObject _go, string _msg)
	{
		go_Target = _go;
		functionName = _msg;
		
		m_LocalAd.gameObject.SetActive(b_NeedsLocalAd);
		
		b_ITried = false;
		b_BTried = false;
		b_LocalTried = false;
		b_Waiting = true;
		i_ThingsToLoad = 0;
		
		if(b_NeedsBanner && (! b_BLoaded) && Helper.InternetConnection.IsConnectedToInternet)
		{
			i_ThingsToLoad ++;
			LoadBanner();
		}
		if(b_NeedsInterstitial && (! b_ILoaded) && Helper.InternetConnection.IsConnectedToInternet)
		{
			i_ThingsToLoad ++;
			LoadFull();
		}
		if(b_NeedsLocalAd && (! b_LocalLoaded))
		{
			i_ThingsToLoad ++;
			LoadLocalBnr();
		}
		
		if(b_BLoaded && b_ILoaded && b_LocalLoaded)
			go_Target.BroadcastMessage(functionName);
	}
	
	
	
	//------------------------  Banner  ------------------------//
	public void LoadBanner()
	{
		// Requests a smart banner at the top; ToggleBannerPos can move it later.
		AdmobAd.Instance().LoadBannerAd(m_Banner, AdmobAd.AdLayout.TOP_CENTER, true);
	}

	private void OnReceiveAd() 
	{
		// Success and failure both set b_BTried so Update can count the banner as finished, but
		// only success sets b_BLoaded.
		b_BLoaded = true;
		b_BTried = true;
	}
	
	private void OnFailedToReceiveAd(string err)
	{
		b_BTried = true;
	}
	
	//Controls if banner is in top or bottom position
	public void ToggleBannerPos(bool _b)
	{
		AdmobAd.AdLayout al;
		
		// true means top and false means bottom. Each source moves only if it is wanted and
		// already loaded.
		if(_b)
			al = AdmobAd.AdLayout.TOP_CENTER;
		else
			al = AdmobAd.AdLayout.BOTTOM_CENTER;
		
		if(b_NeedsBanner && b_BLoaded)
			AdmobAd.Instance().RepositionBannerAd(al);
		
		if(b_NeedsLocalAd && b_LocalLoaded)
			m_LocalAd.TogglePosition(_b);
	}
	//-------------------------  Interstitial ----------------------//
	public void LoadFull()
	{
		// The counter is reset so every fresh request gets two retries after its first failure.
		i_ITryCount = 0;
		AdmobAd.Instance().LoadInterstitialAd(true);
	}
	
	private void OnReceiveFull()
	{
		i_ITryCount = 0;
		b_ILoaded = true;
		b_ITried = true;
	}
	
	
	private void OnFailedToReceiveAdInterstitial(string err) 
	{
		// Retries while the counter is below 2, so the request is marked tried only after three
		// failures in a row (counter 0, 1, 2). b_ILoaded stays false in that case.
		if(i_ITryCount < 2)
		{
			i_ITryCount++;
			AdmobAd.Instance().LoadInterstitialAd(true);
		}
		else
		{
			b_ITried = true;
		}
	}
	
	public bool IsFullLoaded()
	{
		return b_ILoaded;
	}
	
	public bool hasTriedFull()
	{
		return b_ITried;
	}
	
	public void ShowFull(GameObject _go, string _msg)
	{
		// go_Target and functionName are shared with BeginLoads, so whichever call came last
		// decides who gets notified.
		go_Target = _go;
		functionName = _msg;
		// With no interstitial ready, the caller is notified at once. Otherwise the banner is
		// hidden, the ad is shown, and the notification waits for OnDismissScreenInterstitial.
		if(b_ILoaded)
		{
			HideBanner();
			f_TimeB4Full = Time.time;
			AdmobAd.Instance().ShowInterstitialAd();
			b_FullClosed = false;
		}
		else
			go_Target.BroadcastMessage(functionName);
	}
	
	
	void OnDismissScreenInterstitial()
	{
		Debug.Log("OnDismissScreenInterstitial -> " + go_Target.name + "." + functionName);
		// Clears the flags and requests a new interstitial before the banner comes back and the
		// caller is notified, so the next ShowFull may find an ad ready.
		b_FullClosed = true;
		i_ITryCount = 0;
		b_ILoaded = false;
		b_ITried = false;
		LoadFull();
		ShowBanner();
		go_Target.BroadcastMessage(functionName);
	}
	
	public bool IsFullClosed()
	{
		return b_FullClosed;
	}
	
	
	
	//---------------------------  Local/Inst. Ad  ---------------------------//
	private void LoadLocalBnr()
	{
		// Starts IAS.GetAdvert as a coroutine with the id set by SetLocalBannerToLoad; the result
		// comes back through OnLocalAdReceived.
		StartCoroutine(m_IAS.GetAdvert(str_LocalToLoad));
	}
	
	private void OnLocalAdReceived(object _o, EventAdArgs _ev)
	{
		// Keeps the image and click URL for LocalAdBH. Every received advert marks the local
		// source as both tried and loaded, including the reload that HideBanner starts.
		s_LocalURL = _ev.AdInfo.AdUrl;
		t2d_LocalBnr = _ev.Image;
		b_LocalTried = true;
		b_LocalLoaded = true;
	}
	
	//toggle Alternate banner ads
	
				
	
	public void ShowBanner()
	{
		// In alternate mode, while both banners are loaded, each call switches between the local
		// banner and AdMob. Example: the first call shows the local banner because b_AfterLocalBnr
		// starts false, and the next call shows AdMob. If either banner is missing, b_Alternate is
		// cleared and the rules below apply.
		if(b_Alternate)
		{
			if(b_LocalLoaded && b_BLoaded)
			{
				if(b_AfterLocalBnr)
				{
					AdmobAd.Instance().ShowBannerAd();
					b_AMBnrOnScreen = true;
				}
				else
				{
					m_LocalAd.gameObject.SetActive(true);
					m_LocalAd.SetBanner(t2d_LocalBnr, s_LocalURL);
					m_LocalAd.Toggle(true);
					b_LocalBnrOnScreen = true;
				}
					
				b_AfterLocalBnr = ! b_AfterLocalBnr;
			}
			else
				b_Alternate = false;
			
		}
		
		// Without alternation, AdMob wins when it is loaded, but it is held back while the local
		// banner is on screen. The local banner shows only when AdMob has not loaded and the AdMob
		// banner is not on screen.
		if(! b_Alternate)
		{
			if(b_BLoaded)
			{
				if(! b_LocalBnrOnScreen)
				{
					AdmobAd.Instance().ShowBannerAd();
					b_AMBnrOnScreen = true;
				}
			}
			else
			{
				if(b_LocalLoaded && ! b_AMBnrOnScreen)
				{
					b_LocalBnrOnScreen = true;
					m_LocalAd.gameObject.SetActive(true);
					m_LocalAd.SetBanner(t2d_LocalBnr, s_LocalURL);
					m_LocalAd.Toggle(true);
				}
			}
		}
	}
	
	public void HideBanner()
	{
		// Hides only the banners that the on-screen flags record. Hiding the local banner also
		// starts fetching another advert for next time.
		if(b_AMBnrOnScreen)
		{
			AdmobAd.Instance().HideBannerAd();
			b_AMBnrOnScreen = false;
		}
		
		if(b_LocalBnrOnScreen)
		{
			b_LocalBnrOnScreen = false;
			m_LocalAd.Toggle(false);
			m_LocalAd.gameObject.SetActive(false);
			StartCoroutine(m_IAS.GetAdvert());
		}
	}
	
	
	//-----------------------------------------------------------------------//
	void Update()
	{
		if(b_Waiting)
		{
			// Counts the wanted sources that have reported. When that equals the number of loads
			// BeginLoads started, the tried flags are cleared, waiting ends, and the caller is
			// notified.
			int i_Temp = 0;
			if(b_NeedsBanner && b_BTried) i_Temp++;
			if(b_NeedsInterstitial && b_ITried) i_Temp++;
			if(b_NeedsLocalAd && b_LocalTried) i_Temp++;
			
			if(i_Temp == i_ThingsToLoad)
			{
				b_BTried = false; //ok we're still using these
				b_ITried = false;
				b_LocalTried = false;
				b_Waiting = false;
				if(! b_Called)
				go_Target.BroadcastMessage(functionName);
			}
		}
	}
	
	public void DisableAds()
	{
		HideBanner();
	}
}
