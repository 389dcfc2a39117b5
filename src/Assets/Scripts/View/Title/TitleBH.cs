/*
 * Title screen controller. Start writes default prefs on first run, then starts ad loading with a
 * spinning whirl, or skips loading when AdState is nonzero, and calls Show to start music, the
 * profile and a fade-in. Update polls three waits (full-screen ad reload, ad loading, profile
 * readiness), and the loading and profile waits reveal the start button through ShowInterface.
 * PlayClicked opens the shop, whose start path calls StartClicked. That fades out and continues
 * through FaderToAd (interstitial ad, then ReloadFull) or directly to PrepareHUD, which moves the
 * title away and hands over to the HUD.
 */
using UnityEngine;

public class TitleBH : MonoBehaviour {

	public UnityEngine.Camera cam_World;
	public MusicController m_MC;
	public HUDManager m_HUD;
	public FaderBH m_Fader;
	public AdManager m_Ad;
	public StartUpGameObject m_GJ;
	public OptionsBH m_Opt;
	public RankingBH m_Ranking;
	public FBCP m_FBCP;
	public ShopBH m_Shop;

	private bool b_Loading = false,
		b_AdsDone = false,
		b_GJDone = false,
		b_withGJ = false;
	public UISprite UI_Logo;

	public ParticleSystem ps_TitleGlow;
	public ButtonBH BTN_Start;
	private bool b_AllLoaded = false;
	private bool b_Wait4ReloadFull=false;
	public UISprite UI_Whirl;

	private bool b_Waiting4Profile=false;
	public FBProfileBH m_Profile;
	public AudioClip a_StartClick;

	public void Awake () {

	}
	public void Start () {
		m_Ad = GameObject.Find("Ads").GetComponent<AdManager>();
		// GameState 1 marks defaults as written, so coins and settings are reset only when that
		// flag is missing.
		if (PPrefs.GetInt("GameState",0) != 1) {
			PPrefs.SetInt("AdState",0); // 0 con ads 1 sin ads
			PPrefs.SetInt("FB_1stLogin",0); // first login
			PPrefs.SetInt("FB_Setup",0); // setup open graph data
			PPrefs.SetInt("PlayerCoins",0);
			
			PPrefs.SetInt("MusicState",1);
		
			PPrefs.SetInt("SoundState",1);
			
			PPrefs.SetInt("HighSound",0);
			
			PPrefs.SetInt("GameState",1);
			
		}
		
		if (PPrefs.GetInt("AdState",0) == 0) {
			if (b_withGJ) {
				m_GJ.Load(gameObject, "OnLoadedGJ");
			}
			// "OnLoadedAds" is a callback name; it sets b_AdsDone, which Update polls.
			m_Ad.BeginLoads(gameObject,"OnLoadedAds");
			UI_Whirl.gameObject.SetActive(true);

			b_Loading = true;
			b_AllLoaded = false;
		} else {
			Debug.Log("no ads");
			b_AllLoaded = true;
			m_GJ.gameObject.SetActive(false);
			UI_Whirl.gameObject.SetActive(false);
		}

		PPrefs.SetInt("FB_Invited",0);

		Show();

	}

	public void Show () {
		m_MC.SwitchToTitle();
		m_MC.Play();
		m_Profile.Setup();
		b_Waiting4Profile = true;
		// Idle is empty, so the fade-in ends with no follow-up action.
		m_Fader.SetupFadeTarget(gameObject,"Idle");
		m_Fader.FadeTo(0,0.4f);
		ps_TitleGlow.Play();

		iTween.MoveTo(UI_Logo.gameObject,iTween.Hash("y",200,"time",2.5,"isLocal",true,"easetype",iTween.EaseType.easeOutBack));
	}

	private void OnLoadedGJ () {
		Debug.Log("OnLoadedGJ");
		b_GJDone = true;
	}
	private void OnLoadedAds () {
		b_AdsDone = true;
	}

	private void Update () {
		// Continues to the HUD once a new full-screen ad is loaded or a load has been tried, so a
		// failed reload does not block the game.
		if (b_Wait4ReloadFull) {
			if (m_Ad.IsFullLoaded()) {
				b_Wait4ReloadFull = false;
				m_Fader.ToggleWhirl(false);
				PrepareHUD();
			} else {
				if (m_Ad.hasTriedFull()) {
					b_Wait4ReloadFull = false;
					m_Fader.ToggleWhirl(false);
					PrepareHUD();
				}
			}
		}

		if (b_Loading) {
			// Spins 1 degree per frame with no deltaTime scaling, about 60 degrees a second at 60
			// fps.
			UI_Whirl.transform.Rotate (0f, 0f, -1f);
			if (b_withGJ) {
				if (b_GJDone && b_AdsDone) {
					if (!m_GJ.isReady()) {
						Debug.Log("m_GJ is not ready!!");
					}
					m_Ad.ShowBanner();
					b_Loading = false;
					b_AllLoaded = true;
					ShowInterface();
				}
			} else {
				if (b_AdsDone) {
					m_Ad.ShowBanner();
					b_Loading = false;
					b_AllLoaded = true;
					ShowInterface();
				}
			}
		}

		// ShowInterface can run here and after loading; both only tween the start button to y
		// -120, so repeating it is harmless.
		if (b_Waiting4Profile) {
			if (m_Profile.b_Ready) {
				b_Waiting4Profile = false;
				ShowInterface();
			}
		}
	}

	public void DisableAds () {
		b_withGJ = false;
	}

	private void Idle () {

	}

	public void ShowInterface () {
		UI_Whirl.gameObject.SetActive(false);
		iTween.MoveTo(BTN_Start.gameObject,iTween.Hash("y",-120,"isLocal",true,"time",0.2));
	}
	private void HideInterface () {
		iTween.MoveTo(BTN_Start.gameObject,iTween.Hash("y",-500,"isLocal",true,"time",0.2));
	}

	public void ShowOptions () {
		m_Opt.gameObject.SetActive(true);
		m_Opt.Show();
	}

	public void PlayClicked () {
		Statics.PlaySound(BTN_Start.gameObject,iTween.Hash("audioclip",a_StartClick));
		HideInterface();
		m_Profile.MoveTo(275,false);
		iTween.MoveTo(UI_Logo.gameObject,iTween.Hash("y",700,"time",0.5,"isLocal",true));
		m_Shop.gameObject.SetActive(true);
		m_Shop.Show();
	}

	public void StartClicked () {
		m_HUD.gameObject.SetActive(true);
		m_Fader.Toggle(true);
		m_MC.doFadeOut();
		// With ads on (AdState 0), the fade to opaque over 0.4 s targets FaderToAd; otherwise it
		// goes straight to PrepareHUD.
		if (PPrefs.GetInt("AdState",0) == 0) {
			m_Fader.SetupFadeTarget(gameObject,"FaderToAd");
		} else {
			m_Fader.SetupFadeTarget(gameObject,"PrepareHUD");
		}
		m_Fader.FadeTo(1,0.4f);
	}

	private void FaderToAd () {
		if (m_Ad.IsFullLoaded()) {
			// ReloadFull is called back after the ad; it shows the fader whirl and sets the reload
			// wait that Update polls.
			m_Ad.ShowFull(gameObject,"ReloadFull");
		} else {
			Debug.Log("no admob available");
			PrepareHUD();
		}
	}
	private void ReloadFull () {
		m_Fader.ToggleWhirl(true);
		b_Wait4ReloadFull = true;
	}
	private void PrepareHUD () {
		ps_TitleGlow.Stop();

		Vector3 p = transform.localPosition;
		// Parks the title off-screen at x 1000 and centers the HUD at the origin before handing
		// over.
		p.x = 1000;
		transform.localPosition = p;
		m_Shop.Hide();
		m_Profile.Reset();

		m_HUD.transform.localPosition = Vector3.zero;
		m_HUD.BeforeFadeToGame();
	}

	private void Logout () {
		m_FBCP.logout();
	}

	public void BackFromShop () {
		// Reverses PlayClicked, returning the logo to y 200 and the profile to 30.
		iTween.MoveTo(UI_Logo.gameObject,iTween.Hash("y",200,"time",0.5,"isLocal",true));
		m_Profile.MoveTo(30,true);

		ShowInterface();
	}
}
