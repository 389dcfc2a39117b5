/*
 * Runs the remove-ads flow. A slide-in button opens a window, and the player is sent to an offer
 * wall behind a fading overlay; the reported result decides whether ads are turned off. ToGetJar
 * fades the overlay in, OnFaded registers GJFeedback as the callback and opens the wall, and
 * Update spins the wait icon until the response arrives. A successful response stores AdState 1
 * and calls the title's DisableAds. Closing the overlay after that also closes the window and
 * deactivates this object.
 */
using UnityEngine;

public class NoAdsBH : MonoBehaviour
{
	public FaderBH		m_Fader;
	public MusicController m_MC;
	public StartUpGameObject m_GJ;
	public TitleBH m_Title;
	public ButtonBH		BTN_NoAds;
	
	public UIPanel 		UI_Window,
						UI_FFader;
	public UISprite		UI_BFader,
						UI_Whirl,
						UI_Result;
	public UILabel		UI_FrontLabel;
	public ButtonBH		BTN_CloseFF;
	
	private bool b_WaitingForGJ,
					b_AdsDisabled;

	void Start ()
	{
		UI_BFader.alpha = 0.0f;
	}
	
	public void ShowButton()
	{
		// Slides the button to local y -280, on screen, over 0.2 s; HideButton uses -500 to move
		// it off screen.
		iTween.MoveTo(BTN_NoAds.gameObject, iTween.Hash("y", -280, "isLocal", true, "time", 0.2f));
	}
	
	public void HideButton()
	{
		iTween.MoveTo(BTN_NoAds.gameObject, iTween.Hash("y", -500, "isLocal", true, "time", 0.2f));
	}
	
	private void ShowWindow()
	{
		// Music is halved while the window is open, and AfterClose restores full volume.
		m_MC.setVolume(0.5f);
		HideButton();
		UI_Window.gameObject.SetActive(true);
		iTween.ScaleTo(UI_Window.gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic));
		UI_BFader.alpha = 0.7f;
	}
	
	private void CloseWindow()
	{
		UI_BFader.alpha = 0.0f;
		// iTween calls AfterClose by name on this object when the shrink finishes.
		iTween.ScaleTo(UI_Window.gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.25f, "oncompletetarget", gameObject, "oncomplete", "AfterClose"));
	}
	
	private void AfterClose()
	{
		UI_Window.gameObject.SetActive(false);
		m_MC.setVolume(1);
		if(! b_AdsDisabled)
			iTween.MoveTo(BTN_NoAds.gameObject, iTween.Hash("y", -280, "isLocal", true, "time", 0.2f));
		else
			gameObject.SetActive(false);
	}
	
	private void ToGetJar()
	{
		UI_Whirl.enabled = true;
		UI_FrontLabel.text = "Accessing the\n[FF9933]GetJar[-] Offerwall...";
		UI_FFader.gameObject.SetActive(true);
		// iTween drives alpha from 0 to 0.95 through OnFadingFFader, then calls OnFaded.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 0.95f, "time", 0.2f,
			"onupdatetarget", gameObject, "onupdate", "OnFadingFFader",
			"oncomplete", "OnFaded"));
	}
	
	private void OnFadingFFader(float _f)
	{
		UI_FFader.alpha = _f;
	}
	
	private void OnFaded()
	{
		b_WaitingForGJ = true;
		m_GJ.SetCallback(gameObject, "GJFeedback");
		m_GJ.OpenOfferWall();
	}
	
	void Update()
	{
		if(b_WaitingForGJ)
		{
			UI_Whirl.transform.Rotate(0.0f, 0.0f, -1);
		}
	}
	
	private void GJFeedback()
	{
		string s_Feedback = m_GJ.GetResponse();
		
		Debug.Log("GJFeedback! --> " + s_Feedback);
		b_WaitingForGJ = false;
		
		// Any other response shows the result sprite with its previous image and no close button;
		// the wait icon stays visible but stops spinning.
		switch(s_Feedback)
		{
			case "gotcurr":
				UI_Whirl.enabled = false;
				b_AdsDisabled = true;
				UI_Result.spriteName = "gjYES";
				UI_FrontLabel.text = "Ads disabled!\nThank you! :)";
				// Records AdState 1 through PPrefs before telling the title to disable ads.
				PPrefs.SetInt("AdState", 1);
				m_Title.DisableAds();
				BTN_CloseFF.gameObject.SetActive(true);
				break;
			case "Ralready":
				UI_Result.spriteName = "gjQ";
				UI_FrontLabel.text = "You already tried\nan app before.";
				BTN_CloseFF.gameObject.SetActive(true);
				break;
			case "Rfail":
				UI_Result.spriteName = "gjNO";
				UI_FrontLabel.text = "Something went wrong.\nPlease restart the game\nand try again.";
				BTN_CloseFF.gameObject.SetActive(true);
				break;
		}
		UI_Result.enabled = true;
	}
	
	private void CloseFrontFader()
	{
		UI_Result.enabled = false;
		// Fades the overlay from 0.95 to 0 and then hands over to OnClosedFF.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.95f, "to", 0.0f, "time", 0.2f,
			"onupdatetarget", gameObject, "onupdate", "OnFadingFFader",
			"oncomplete", "OnClosedFF"));
	}
	
	private void OnClosedFF()
	{
		UI_Whirl.enabled = false;
		BTN_CloseFF.gameObject.SetActive(false);
		UI_FFader.gameObject.SetActive(false);
		// The window closes as well only after ads were disabled; otherwise the window stays open.
		if(b_AdsDisabled)
		{
			CloseWindow();
		}
	}
}
