/*
 * Drives the flow of a round. BeforeFadeToGame rebuilds the board and takes in up to three stored
 * power-ups; AfterLevelCreation and AfterPWR then step through their banners one at a time before
 * the start message. ShowTimeUp and AfterTimeUp hand over to the game-over screen. Retry and
 * return to title share one path: a flag records the choice, the fader runs, an optional
 * full-screen ad plays, and OnAdClosed acts on whichever flag is set.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 *	This will act as HUD manager (turning on/off HUDs)
 */

public class HUDManager : MonoBehaviour {
	
	//	Properties
	public MusicController m_MC;
	
	public TitleBH m_Title;
	public JWLManager m_JwlMgr;
	public TimerBH m_Timer;
	public PauseScreenBH m_Pause;
	
	public MessageBH MSG_Start;
	public MessageBH MSG_TimeUp;
	
	public MessageBH MSG_NMM;
	
	public PWRMessageBH MSG_PWR;
	
	//	The new sys, as 1 single window
	public GameOverBH m_GameOver;
	
	public FaderBH m_Fader;
	
	public AdManager m_Ad;
	
	public VFX m_VFX;
	
	//	public controls
	public UIPanel UI_MainGameHUD;
	
	public GameObject go_JWLCam;
	
	//	private attrs
	 
	private Vector3 v3aux;
	
	/// <summary>
	/// When true, Update waits until the ad is loaded or its load attempt is over, then stops the
	/// whirl and fades the fader.
	/// </summary>
	bool b_Wait4Ad = false;
	/// <summary>
	/// b_Retry and b_ToTitle record which action OnAdClosed takes once the fade and any ad are
	/// done.
	/// </summary>
	bool b_Retry = false;
	bool b_ToTitle = false;
	
	//	SFX
	public AudioClip a_StartMSG;
	public AudioClip a_TimeUpMSG;
	public AudioClip a_NMMMSG;
	
	public AudioClip a_BombTick;
	public AudioClip a_BombExplosion;
	
	public AudioClip a_HammerClicked;
	
	private int i_PrevJWL = -1;
	
	private List<string> list_PWRs;
	private int i_PWRcount;
	
	public ButtonBH BTN_Bomb;
	
	public ButtonBH BTN_Hammer;
	/// <summary>
	/// Uses left on the hammer; ShowHammerBTN sets it back to 3 each time the power-up is granted.
	/// </summary>
	private int i_HammerCount = 3;
	private bool b_HammerMode = false;
	
	void Awake()
	{
		m_Ad = GameObject.Find("Ads").GetComponent<AdManager>();
		list_PWRs = new List<string>();
	}
	
	public void BeforeFadeToGame()
	{
		//	Off title's scripts & UIs
		m_Title.gameObject.SetActive(false);
		//	Setting up BGM
		m_MC.SwitchToGame();
		
		m_JwlMgr.gameObject.SetActive(true);
		UI_MainGameHUD.gameObject.SetActive(true);
		
		go_JWLCam.SetActive(true);
		
		// Only the board's x is reset to 0, reversing the move to x 1000 made in
		// BeforeFadeToTitle.
		v3aux = m_JwlMgr.transform.localPosition;
		v3aux.x = 0;
		
		//	Removing all unsaved PWR
		BTN_Bomb.Reset();
		BTN_Bomb.transform.localScale = Vector3.zero;
		BTN_Bomb.gameObject.SetActive(false);
		
		BTN_Hammer.Reset();
		BTN_Hammer.gameObject.SetActive(false);
		
		//	preparing list
		list_PWRs.Clear();
		if(PPrefs.GetString("PWR1", string.Empty)!=string.Empty){
			list_PWRs.Add(PPrefs.GetString("PWR1", string.Empty));
		}
		if(PPrefs.GetString("PWR2", string.Empty)!=string.Empty){
			list_PWRs.Add(PPrefs.GetString("PWR2", string.Empty));
		}
		if(PPrefs.GetString("PWR3", string.Empty)!=string.Empty){
			list_PWRs.Add(PPrefs.GetString("PWR3", string.Empty));
		}
		
		// The stored power-up slots are emptied right after reading, so each power-up applies to
		// one round only.
		PPrefs.SetString("PWR1", string.Empty);
		PPrefs.SetString("PWR2", string.Empty);
		PPrefs.SetString("PWR3", string.Empty);
		
		m_JwlMgr.transform.localPosition = v3aux;
		m_JwlMgr.Reset();
		
		m_Pause.Reset();
		m_GameOver.Reset();
		
		//Starting the game
		m_Fader.SetupFadeTarget(m_JwlMgr.gameObject, "CreateLevel");
		m_Fader.Toggle(true);
		m_Fader.FadeTo(0.01f, 0.4f);
	}
	
	public void AfterLevelCreation()
	{
		// With no power-ups the start message shows at once; otherwise the banner chain starts
		// from index 0.
		if(list_PWRs.Count==0)
		{
			ShowStart();
		}
		else
		{
			i_PWRcount=0;
			ShowPWRBanner();
		}
		
	}
	
	void ShowPWRBanner()
	{
		MSG_PWR.gameObject.SetActive(true);
		MSG_PWR.Setup(list_PWRs[i_PWRcount]);
	}
	
	public void ActivateCurrentPWR()
	{
		// These match the sprite ids PWRMessageBH handles; an id not listed does nothing here, yet
		// the banner still finishes and AfterPWR moves on.
		switch(list_PWRs[i_PWRcount])
		{
		case "pwr_dice":
			m_JwlMgr.MakeRandomGem();
			break;
		case "pwr_x2":
			m_JwlMgr.SetMultiplier(2);
			break;
		case "pwr_pearl":
			m_JwlMgr.MakeRandomPearl();
			break;
			
		case "pwr_bomb":
			ShowBombBTN();
			break;
			
		case "pwr_timer":
			ShowFreezeBTN();
			break;
			
		case "pwr_hammer":
			ShowHammerBTN();
			break;
			
		case "pwr_hand":
			ToggleFreeMode();
			break;
			
		}
	}
	
	public void AfterPWR()
	{
		// With two power-ups: banner 0 ends and the count becomes 1, so banner 1 shows; when it
		// ends the count becomes 2, equals the list size, and ShowStart runs.
		i_PWRcount++;
		
		if(i_PWRcount!=list_PWRs.Count)
		{
			ShowPWRBanner();
		}
		else
		{
			ShowStart();
		}
	}
	
	void ShowBombBTN()
	{
		BTN_Bomb.gameObject.SetActive(true);
		iTween.ScaleTo(BTN_Bomb.gameObject,
			iTween.Hash("x",1f,"y",1f,"time",0.2f));
		
		m_VFX.ShowPoofFX(BTN_Bomb.gameObject, 11);
	}
	
	void StartBombAnim()
	{
		// The timer is stopped for the blast; the ScaleTo below has no scale target and is used
		// for its 0.5-second wait before DoExplosion.
		m_Timer.setActive(false);
		
		Statics.PlaySound(BTN_Bomb.gameObject,
			iTween.Hash(
				"audioclip", a_BombTick,
				"delay", 0.1f));
		
		iTween.ScaleTo(gameObject,
			iTween.Hash(
				"time", 0.5f,
				"oncomplete","DoExplosion"
				));
	}
	
	void DoExplosion()
	{
		Statics.PlaySound(BTN_Bomb.gameObject,
			iTween.Hash(
				"audioclip", a_BombExplosion));
		
		m_VFX.ShowPoofFX(gameObject, 9);
		
		m_JwlMgr.BombAllJewels(false);
		
		// A further one-second wait lets the blast play before AfterExplosion resets the board and
		// shrinks the bomb button away.
		iTween.ScaleTo(gameObject,
			iTween.Hash(
				"time", 1f,
				"oncomplete","AfterExplosion"
				));
	}
	
	void AfterExplosion()
	{
		m_JwlMgr.ResetFromRB();
		
		iTween.ScaleTo(BTN_Bomb.gameObject,
			iTween.Hash("x",0f,"y",0f,"time",0.2f));
	}
	
	
	//	Freeze button
	void ShowFreezeBTN()
	{	
		m_Timer.ShowFreezeBTN();
	}
	
	
	//	Hammer
	void ShowHammerBTN()
	{	
		i_HammerCount = 3;
		BTN_Hammer.gameObject.SetActive(true);
		BTN_Hammer.SetText("x"+i_HammerCount);
		
		iTween.ScaleTo(BTN_Hammer.gameObject,
			iTween.Hash("x",1f,"y",1f,"time",0.2f));
		
		m_VFX.ShowPoofFX(BTN_Hammer.gameObject, 11);
	}
	
	void ActivateHammer()
	{
		Statics.PlaySound(BTN_Hammer.gameObject,
			iTween.Hash(
				"audioclip", a_HammerClicked));
		
		
		m_JwlMgr.SetHammerMode(true);
	}
	
	public void HammerUsed()
	{
		// Starting from 3, the first use leaves 2 and relabels the button x2; the third use
		// reaches 0 and shrinks the button to nothing.
		i_HammerCount--;
		
		if(i_HammerCount>0)
		{
			BTN_Hammer.Reset();
			BTN_Hammer.SetText("x"+i_HammerCount);
			
		}
		else
		{
			BTN_Hammer.Reset();
			
			iTween.ScaleTo(BTN_Hammer.gameObject,
			iTween.Hash("x",0f,"y",0f,"time",0.2f));
		}
	}
	
	void ToggleFreeMode()
	{
		m_JwlMgr.SetFreeMode(true);
	}
	
	
	void Update()
	{
		// Whether the ad is ready or loading has already been tried, the whirl stops and the fader
		// fades; the flag is cleared either way, so this runs once.
		if(b_Wait4Ad)
		{
			if(m_Ad.IsFullLoaded())
			{
				b_Wait4Ad = false;
				m_Fader.ToggleWhirl(false);
				
				m_Fader.FadeTo(0.01f, 0.4f);
			}
			else	//seconds passed?
			{
				if(m_Ad.hasTriedFull())
				{
					b_Wait4Ad = false;
					m_Fader.ToggleWhirl(false);
					
					//	Don't show ad, it's not just yet loaded
					m_Fader.FadeTo(0.01f, 0.4f);
				}
			}
		}
	}
	
	public void ShowStart()
	{
		MSG_Start.gameObject.SetActive(true);
		MSG_Start.Show();
		
		Statics.PlaySound(MSG_Start.gameObject,
			iTween.Hash(
				"audioclip", a_StartMSG));

	}
	
	//	Called after start message is done
	public void BeginGame()
	{
		m_MC.Play();
		m_JwlMgr.ProceedGame();
		m_Fader.Toggle(false);
	}
	
	public void ShowNMM()
	{
		Statics.PlaySound(MSG_NMM.gameObject,
			iTween.Hash(
			"audioclip", a_NMMMSG));
		
		MSG_NMM.gameObject.SetActive(true);
		MSG_NMM.Show();
		
	}
	
	
	public void ShowPause()
	{
		m_MC.setVolume(0.5f);
		
		m_Pause.gameObject.SetActive(true);
		m_Pause.Show();
	}
	
	public void TogglingPause(bool _b)
	{
		if(_b)
		{
			// Pausing clears on-screen point effects and deactivates the board, which halts its
			// updates until TogglingPause(false) reactivates it.
			m_VFX.ClearPoints();
		}
		
		m_JwlMgr.gameObject.SetActive(!_b);
	}
	
	public void UnPause()
	{
		m_MC.setVolume(1f);
		m_JwlMgr.UnPause();
	}
	
	public void ShowTimeUp()
	{
		m_JwlMgr.SetFreeMode(false);
		
		Statics.PlaySound(MSG_Start.gameObject,
			iTween.Hash(
			"audioclip", a_TimeUpMSG));
		
		m_Fader.Toggle(true);
		m_MC.doFadeOut();
		
		MSG_TimeUp.gameObject.SetActive(true);
		MSG_TimeUp.Show();
		
		
	}
	
	public void AfterTimeUp()
	{
		MSG_TimeUp.gameObject.SetActive(false);
		
		// The game-over object is activated before Show so the tweens started on it can run.
		m_GameOver.gameObject.SetActive(true);
		
		//	Setup BGM
		m_MC.SwitchToGO();
		
		//	Setting and preparing the contents
		m_GameOver.Show();
	}
	
	public void GameOverShown()
	{
		m_JwlMgr.gameObject.SetActive(false);
		UI_MainGameHUD.gameObject.SetActive(false);
		go_JWLCam.SetActive(false);
	}
	
	public void DoRetry()
	{
		m_MC.doFadeOut();
		
		b_Retry = true;
		
		// With AdState 0 the fade ends in FaderToAd, which may show an ad; any other value goes
		// straight to OnAdClosed.
		if(PPrefs.GetInt("AdState",0)==0)
			m_Fader.SetupFadeTarget(gameObject, "FaderToAd");
		else
			m_Fader.SetupFadeTarget(gameObject, "OnAdClosed");
		
		m_Fader.FadeTo(1,0.4f);
	}
	
	void FaderToAd()
	{
		// If the ad is not loaded yet, the flow continues at once instead of waiting.
		if(m_Ad.IsFullLoaded())
			m_Ad.ShowFull(gameObject,
				"OnAdClosed");
		else
			OnAdClosed();
	}
	
	void OnAdClosed()
	{
		//	Retry
		if(b_Retry)
		{
			// Each flag is cleared before acting, so a later call with neither set does nothing.
			b_Retry = false;
			
			BeforeFadeToGame();
		}
		
		//	To Title
		if(b_ToTitle)
		{
			b_ToTitle = false;
			
			BeforeFadeToTitle();
		}
	}
	
	public void ReturnToTitle()
	{
		m_MC.doFadeOut();
		
		b_ToTitle = true;
		
		if(PPrefs.GetInt("AdState",0)==0)
			m_Fader.SetupFadeTarget(gameObject, "FaderToAd");
		else
			m_Fader.SetupFadeTarget(gameObject, "OnAdClosed");
		
		m_Fader.FadeTo(1,0.4f);
	}
	
	
	
	void BeforeFadeToTitle()
	{
		//	Off all things
		m_Title.gameObject.SetActive(true);
		
		// The HUD and the board move to x 1000, and the HUD object is deactivated last, which also
		// stops its Update polling.
		v3aux = transform.localPosition;
		v3aux.x = 1000;
		transform.localPosition = v3aux;
		
		v3aux = m_JwlMgr.transform.localPosition;
		v3aux.x = 1000;
		m_JwlMgr.transform.localPosition = v3aux;
		m_JwlMgr.Reset();
		
		gameObject.SetActive(false);
		
		m_Title.transform.localPosition = Vector3.zero;
		m_Title.Show();
	}
	
}
