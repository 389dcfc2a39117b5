/*
 * Drives the pause overlay. Show slides the panel on screen, fades the backdrop and title in, then
 * raises the three buttons; ContinueClicked reverses that sequence and finally hands control back
 * to the HUD. Retry and title clicks only play a sound and delegate to the HUD. iTween calls
 * OnUpdateAlpha, ShowBTNs and UnPause by name, so renaming any of them silently breaks the
 * sequence.
 */
using UnityEngine;

public class PauseScreenBH : MonoBehaviour {
	public JWLManager m_JWLMgr;
	public HUDManager m_HUD;
	public UISprite UI_Fader;
	public UILabel UI_Title;
	public ButtonBH BTN_Continue;
	public ButtonBH BTN_Retry;
	public ButtonBH BTN_Title;
	
	public AudioClip a_Open;
	public AudioClip a_Close;
	public AudioClip a_Retry;
	public AudioClip a_Title;
	
	Vector3 v3aux;
	
	public void Show() {
		Statics.PlaySound(gameObject, iTween.Hash("audioclip", a_Open));
		
		UI_Fader.alpha = 0f;
		UI_Title.alpha = 0f;
		
		v3aux = transform.localPosition;
		v3aux.x = 0f;
		// An x of 0 puts the panel on screen; Reset and UnPause park it at x 1000.
		transform.localPosition = v3aux;
		
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", 0.3f,
			"onupdate", "OnUpdateAlpha",
			"oncomplete", "ShowBTNs"
		));
	}
	
	void OnUpdateAlpha(float _f) {
		UI_Fader.alpha = _f;
		UI_Title.alpha = _f;
	}
	
	void ShowBTNs() {
		// The HUD is told the game is paused only after the fade-in finishes, not when Show is
		// called.
		m_HUD.TogglingPause(true);
		
		iTween.MoveTo(BTN_Continue.gameObject, iTween.Hash("y", -60f, "isLocal", true, "time", 0.2f));
		iTween.MoveTo(BTN_Retry.gameObject, iTween.Hash("y", -160f, "isLocal", true, "time", 0.2f));
		iTween.MoveTo(BTN_Title.gameObject, iTween.Hash("y", -260f, "isLocal", true, "time", 0.2f));
	}
	
	public void ContinueClicked() {
		Statics.PlaySound(gameObject, iTween.Hash("audioclip", a_Close));
		
		iTween.MoveTo(BTN_Continue.gameObject, iTween.Hash("y", -500f, "isLocal", true, "time", 0.2f));
		iTween.MoveTo(BTN_Retry.gameObject, iTween.Hash("y", -500f, "isLocal", true, "time", 0.2f));
		iTween.MoveTo(BTN_Title.gameObject, iTween.Hash("y", -500f, "isLocal", true, "time", 0.2f));
				
		// Unpausing is signalled before the fade-out starts, while the panel itself is hidden
		// later in UnPause.
		m_HUD.TogglingPause(false);
		
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1f,
			"to", 0f,
			"time", 0.125f,
			"onupdate", "OnUpdateAlpha",
			"oncomplete", "UnPause"
		));
	}
	
	void UnPause() {
		BTN_Continue.Reset();
		
		v3aux = transform.localPosition;
		v3aux.x = 1000f;
		transform.localPosition = v3aux;
		
		gameObject.SetActive(false);
		m_HUD.UnPause();
	}
	
	public void RetryClicked() {
		Statics.PlaySound(gameObject, iTween.Hash("audioclip", a_Retry));
		m_HUD.DoRetry();
	}
	
	public void TitleClicked() {
		Statics.PlaySound(gameObject, iTween.Hash("audioclip", a_Title));
		m_HUD.ReturnToTitle();
	}
	
	/// <summary>
	/// Returns the overlay to its hidden state without animation: fully transparent, panel off to
	/// the right and every button parked at y -500.
	/// </summary>
	public void Reset() {
		UI_Fader.alpha = 0f;
		UI_Title.alpha = 0f;
		
		v3aux = transform.localPosition;
		v3aux.x = 1000f;
		transform.localPosition = v3aux;
		
		v3aux = BTN_Continue.transform.localPosition;
		v3aux.y = -500f;
		BTN_Continue.transform.localPosition = v3aux;
		
		v3aux = BTN_Retry.transform.localPosition;
		v3aux.y = -500f;
		BTN_Retry.transform.localPosition = v3aux;
		
		v3aux = BTN_Title.transform.localPosition;
		v3aux.y = -500f;
		BTN_Title.transform.localPosition = v3aux;
	}
}
