/*
 * Runs the end-of-round screen. Show adds the round's coins to the stored balance, then a chain of
 * iTween callbacks fades the panel in, pops the window open, fills the score, high-score and coin
 * sections in turn, and slides the buttons up. Reset returns every piece to its hidden start state
 * and must run before the next Show. Update polls two flags, one for the ranking view closing and
 * one for the message box closing after a first login, and acts once when each clears.
 */
using UnityEngine;

public class GameOverBH : MonoBehaviour
{
	
	public FaderBH m_Fader;
	public HUDManager m_HUD;
	public MusicController m_MC;
	public FBCP m_FBCP;
	public MSGYNBH m_MSG;
	public ScoreManagerBH m_Score;
	
	public UIPanel UI_Panel;
	public UISprite UI_Fader;
	public GameObject go_Window;
	public GameObject go_Sync;
	public UISprite UI_SectionScore, UI_SectionHi, UI_SectionCoins;
	public GameObject go_Score, go_Hi, go_Coins;
	public UILabel TXT_Score, TXT_HiScore;
	public UILabel TXT_CoinsGot, TXT_CoinsTotal;
	public UILabel UI_GOtitle;
	public UIPanel UI_Buttons;
	
	public Texture2D t2d_UserDefault;
	public UITexture UI_UserPic;
	public UILabel UI_UserName;
	
	public ButtonBH BTN_FB;
	public GameObject go_FreeCoins;
	public MultiParticle mp_Coins;
	/// <summary>
	/// Set by FB1stLogin and cleared by Update once the message box closes, so the coin effect
	/// plays a single time, after the reward text is dismissed.
	/// </summary>
	bool b_After1stLogin = false;

	public RankingBH m_Ranking;
	/// <summary>
	/// True from RankingClicked until Update sees the ranking view report it is no longer shown.
	/// </summary>
	public bool b_Wait4Ranking = false;
	
	public AudioClip a_Window;
	public AudioClip a_NewHS;
	public AudioClip a_Slip;
	public AudioClip a_ShowScore;
	public AudioClip a_Back;
	public AudioClip a_Cash;
	
    void Start () {
		UI_GOtitle.alpha = 0;
    }
	
	/// <summary>
	/// Switches between the connected profile and the default one based on FB_Setup. When connected
	/// and FB_HiScore, which defaults to -1, is below the stored HighSound value, it calls
	/// loginWithGO with mode 2; with no FB_HiScore saved yet, -1 &lt; 0 holds even for a zero high
	/// score. The free-coins object is only switched on while FB_1stLogin is still 0.
	/// </summary>
	public void UpdateUserData()
	{
		if(PPrefs.GetInt("FB_Setup", 0)==1)
		{
			UI_UserPic.mainTexture = m_FBCP.t2d_UserPic;
			UI_UserName.text = PPrefs.GetString("FB_Name", string.Empty);
			
			if(PPrefs.GetInt("FB_HiScore", -1) < PPrefs.GetInt("HighSound", 0))
			{
				Debug.Log ("GameOverBH post new score! " + PPrefs.GetInt("HighSound", 0));
				m_FBCP.loginWithGO(gameObject, 2);
			}
			
			BTN_FB.gameObject.SetActive(false);
			go_FreeCoins.SetActive(false);
		}
		else
		{
			UI_UserPic.mainTexture = t2d_UserDefault;
			UI_UserName.text = "You";
			BTN_FB.gameObject.SetActive(true);
			
			if(PPrefs.GetInt("FB_1stLogin", 0)==0)
				go_FreeCoins.SetActive(true);
		}
		
		
	}
	
	/// <summary>
	/// Each call adds the round's coins to PlayerCoins and saves the sum, so it must run once per
	/// round; a stored 1200 plus 35 earned shows and saves 1235.
	/// </summary>
	public void Show()
	{
		UpdateUserData();
		
		go_Sync.SetActive(false);
		
		//	Check scores
		int score = PPrefs.GetInt("MainSound", 0);
		int hiscore = PPrefs.GetInt("HighSound", 0);
		int coins = m_Score.GetCoins();
		
		TXT_Score.text = score.ToString();
		TXT_HiScore.text = hiscore.ToString();
		TXT_CoinsGot.text = coins.ToString();
		
		int total = PPrefs.GetInt("PlayerCoins", 0) + coins;
		
		TXT_CoinsTotal.text = total.ToString();
		PPrefs.SetInt("PlayerCoins", total);
		
		//	Animate
		UI_Panel.alpha = 0;
		UI_SectionScore.fillAmount = 0;
		UI_SectionHi.fillAmount = 0;
		UI_SectionCoins.fillAmount = 0;
		
		iTween.ValueTo(gameObject,
			iTween.Hash(
				"from",0f,"to",1f,
				"time", 0.5f,
				"onupdate","OnFading",
				"oncomplete","AfterAlpha"));
	}
	
	void OnFading(float _f)
	{
		UI_Panel.alpha = _f;
	}
	
	void AfterAlpha()
	{
		// The game board and HUD are switched off only now, once the panel is fully faded in over
		// them.
		m_HUD.GameOverShown();

		Statics.PlaySound(go_Window,
			iTween.Hash(
				"audioclip", a_Window));
		
		ToggleGO(true);
		
		// The tween runs on go_Window, so oncompletetarget routes ShowSections back to this
		// object.
		iTween.ScaleTo(
			go_Window,
			iTween.Hash(
				"x",1f,"y",1f,
				"time",1f,
				"easetype",iTween.EaseType.easeOutElastic,
				"oncompletetarget",gameObject,
				"oncomplete","ShowSections"
				));
	}
	
	
	void ShowSections()
	{
		Statics.PlaySound(gameObject,
			iTween.Hash(
				"audioclip", a_Slip));

		//	Show score
		iTween.ValueTo(gameObject,
			iTween.Hash(
				"from",0f,"to",1f,
				"time",0.35f,
				"onupdate","OnSectionS",
				"oncomplete","AfterSectionS"));
		
		// The sound and the high-score fill are both delayed 0.4 seconds, so they start just after
		// the 0.35-second score fill ends.
		Statics.PlaySound(gameObject,
			iTween.Hash(
				"audioclip", a_Slip,
				"delay", 0.4f));

		//	Show highest score
		iTween.ValueTo(gameObject,
			iTween.Hash(
				"from",0f,"to",1f,
				"delay",0.4f,
				"time",0.35f,
				"onupdate","OnSectionH",
				"oncomplete","AfterSectionH"));
	}
	
	void OnSectionS(float _f)
	{
		UI_SectionScore.fillAmount = _f;
	}
	
	void OnSectionH(float _f)
	{
		UI_SectionHi.fillAmount = _f;
	}
	
	void OnSectionC(float _f)
	{
		UI_SectionCoins.fillAmount = _f;
	}
	
	void AfterSectionS()
	{
		go_Score.SetActive(true);
		Statics.PlaySound(go_Score,
			iTween.Hash(
				"audioclip", a_ShowScore));
	}
	
	void AfterSectionH()
	{
		go_Hi.SetActive(true);
		
		//	Check for new high score
		if(m_Score.IsNewHiScore())
		{
			TXT_HiScore.color = Color.yellow;
		
			Statics.PlaySound(go_Hi,
				iTween.Hash(
					"audioclip", a_NewHS,
					"delay", 0.05f));

			if(PPrefs.GetInt("FB_Setup", 0)==1)
			{
				PPrefs.SetInt("FB_Shared",0);
			}
		}
		else
			Statics.PlaySound(go_Hi,
				iTween.Hash(
					"audioclip", a_ShowScore));
		
		iTween.ValueTo(gameObject,
			iTween.Hash(
				"from",0f,"to",1f,
				"time",0.35f,
				"onupdate","OnSectionC",
				"oncomplete","AfterSectionC"));
	}
	
	void AfterSectionC()
	{
		go_Coins.SetActive(true);
		Statics.PlaySound(go_Coins,
			iTween.Hash(
				"audioclip", a_ShowScore));

		// The chain ends here: music resumes, the fader is switched off and the buttons slide in,
		// so the buttons cannot be reached before every section is shown.
		m_MC.Play();
		m_Fader.Toggle(false);
		
		ToggleButtons(true);
	}
	
	void ToggleGO(bool _b)
	{
		if(_b)
			iTween.ValueTo(gameObject,
				iTween.Hash(
					"from",0f,"to",1f,
					"time", 0.2f,
					"onupdate","FadingGOTitle"));
		else
			iTween.ValueTo(gameObject,
				iTween.Hash(
					"from",1f,"to",0f,
					"time", 0.2f,
					"onupdate","FadingGOTitle"));
	}
	
	void FadingGOTitle(float _f)
	{
		UI_GOtitle.alpha = _f;
	}
	
	/// <summary>
	/// Only the local y scale is tweened, which collapses or reopens the window while its x scale
	/// stays at the 1 set in AfterAlpha.
	/// </summary>
	void ToggleWindow(bool _b)
	{
		if(_b)
			iTween.ScaleTo(go_Window,
				iTween.Hash(
					"y",1f,
					"isLocal", true,
					"time", 0.2f
					));
		else
			iTween.ScaleTo(go_Window,
				iTween.Hash(
					"y",0f,
					"isLocal", true,
					"time", 0.2f
					));
	}
	
	/// <summary>
	/// Slides the button panel to local y -200 to show it and -500 to hide it; Reset and
	/// RankingClicked both use the hidden position.
	/// </summary>
	void ToggleButtons(bool _b)
	{
		if(_b)
		{
			iTween.MoveTo(
				UI_Buttons.gameObject,
				iTween.Hash(
					"y", -200f,
					"isLocal", true,
					"time",0.2f
					));
		}
		else
		{
			iTween.MoveTo(
				UI_Buttons.gameObject,
				iTween.Hash(
					"y", -500f,
					"isLocal", true,
					"time",0.2f
					));
		}
	}
	
	
	
	void Update()
	{
		// When the ranking view closes, it is deactivated, profile data is refreshed and the
		// window, title and buttons come back, undoing RankingClicked.
		if(b_Wait4Ranking)
		{
			if(!m_Ranking.b_Shown)
			{
				b_Wait4Ranking=false;
				m_Ranking.gameObject.SetActive(false);
				
				UpdateUserData();
				
				ToggleWindow(true);
				ToggleGO(true);
				ToggleButtons(true);
				
			}
		}
		
		// The coin particles and cash sound wait until the message box is no longer shown;
		// clearing the flag first keeps them from repeating.
		if(b_After1stLogin)
		{
			if(!m_MSG.isShown())
			{
				b_After1stLogin=false;
				
				mp_Coins.gameObject.SetActive(true);
				mp_Coins.Setup(0);
				
				Statics.PlaySound(gameObject,
					iTween.Hash(
						"audioclip", a_Cash
						
						));
			}
		}
		
	}
	
	public void UpdateCoins()
	{
		int total = PPrefs.GetInt("PlayerCoins", 0);
		TXT_CoinsTotal.text = total.ToString();
	}
	
	
	//	Button events
	void FBClicked()
	{
		m_MSG.gameObject.SetActive(true);
		m_MSG.Show(
			"Connect with Facebook to check your friends' high score and compete for the top position!",
			gameObject,
			"FBLogin");
	}
	
	
	public void RankingClicked()
	{
		ToggleWindow(false);
		ToggleGO(false);
		ToggleButtons(false);
		
		m_Ranking.gameObject.SetActive(true);	//	needed for coroutine :(
		m_Ranking.Show(0.5f);
		
		b_Wait4Ranking = true;
		
	}
	
	public void RetryClicked()
	{
		Statics.PlaySound(UI_Buttons.gameObject,
			iTween.Hash(
				"audioclip", a_Back
				));
		
		m_HUD.DoRetry();
	}
	
	public void TitleClicked()
	{
		Statics.PlaySound(UI_Buttons.gameObject,
			iTween.Hash(
				"audioclip", a_Back
				));

		m_HUD.ReturnToTitle();
	}
	
	
	void YES_FBLogin()
	{
		m_MSG.SetLoading(true);
		m_FBCP.loginWithGO(gameObject, 0);
	}
	
	void NO_FBLogin()
	{
		m_FBCP.logout();
		m_MSG.Hide();
	} 
	
	void YES_ReAuth()
	{
		m_MSG.SetLoading(true);
		m_FBCP.loginWithGO(gameObject, 3);
	}
	
	void NO_ReAuth()
	{
		m_FBCP.logout();
		m_MSG.Hide();
	} 
	
	
	//	Methods
	
	//	FB methods
	
	void FBReAuth()
	{
		m_MSG.gameObject.SetActive(true);
		m_MSG.Show(
			"Do you want to authorize [99AA22]Bedazzled HD[-] to post in your timeline? (This app will never post without your permission.)",
			gameObject,
			"ReAuth");
	}
	
	/// <summary>
	/// Adds 500 to the stored PlayerCoins, so 1235 becomes 1735, and arms b_After1stLogin so Update
	/// plays the reward effect after this message closes.
	/// </summary>
	void FB1stLogin()
	{
		//	We give 500 coins to the player on 1st login
		int total = PPrefs.GetInt("PlayerCoins", 0) + 500;
		PPrefs.SetInt("PlayerCoins",total);
		TXT_CoinsTotal.text = total.ToString();
		
		b_After1stLogin = true;
		
		go_FreeCoins.SetActive(false);
		m_MSG.Show(
			"Facebook login successful!\nYou got 500 coins!");
		
		UpdateUserData();
	}
	
	void FBLoginSuccess()
	{
		m_MSG.Show("Facebook login successful!");
		UpdateUserData();
	}
	
	void FBLoginFail()
	{
		m_MSG.Show("Couldn't login to Facebook. Please check your connection.");
	}
	
	void FBPostedScore()
	{
		// Shows the sync marker that Show hides at the start of each round.
		go_Sync.SetActive(true);
	}
	
	/// <summary>
	/// Puts back the state Show expects: a transparent panel, hidden sections, white high-score
	/// text, the window scaled to zero and the buttons moved away.
	/// </summary>
	public void Reset()
	{
		UI_Panel.alpha = 0;
		go_Score.SetActive(false);
		go_Hi.SetActive(false);
		go_Coins.SetActive(false);
		
		TXT_HiScore.color = Color.white;
		
		Vector3 _v = go_Window.transform.localScale;
		_v.x = 0;
		_v.y = 0;
		go_Window.transform.localScale = _v;
		
		ToggleButtons(false);
		
		UI_GOtitle.alpha = 0;
		
	}
	
}
