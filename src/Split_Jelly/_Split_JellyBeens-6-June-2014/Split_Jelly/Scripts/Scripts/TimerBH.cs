/*
 * Counts a round down from one minute, ticking once per second in Update and redrawing the text
 * and fill bar on each tick. The freeze power-up is a separate mode: StartFreeze stops counting
 * behind a white flash, AfterWhite then switches into a ten-second frozen state, and when that
 * ends Update flashes again and AfterWhite resumes the countdown. b_Active gates Update, and
 * finishTimer clears it at 0:00.
 */
using UnityEngine;

public class TimerBH : MonoBehaviour {
	public VFX m_VFX;
	public UILabel TXT_Timer;
	public UISprite UI_Bar;
	/// <summary>
	/// With limSeconds left at 0, Reset gives a 60-second round.
	/// </summary>
	int limMinutes = 1;
	int limSeconds;
	int minutes;
	int seconds;
	float f_goal;
	float f_elapsed;
	public float percentage;
	public float f_totalTime;
	public float f_currentTime;
	string timer_txt;
	public bool b_Active;
	bool b_Last10;
	bool b_5secs;
	
	
	public ButtonBH BTN_Freeze;
	bool b_Frozen;
	bool b_ForFrozen;
	float f_frozenElapsed;
	float f_frozenGoal;
	public UISprite UI_WhiteScreen;
	public ParticleSystem PS_Snow;
	public UISprite UI_Frame;
	int i_frozencnt = 3;
	
	public AudioClip au_SpellFrz;
	public AudioClip au_FreezeTick;
	public AudioClip au_FreezeEnd;
	
	public void Reset() {
		minutes = limMinutes;
		seconds = limSeconds;
		f_totalTime = getTotalSeconds();
		f_elapsed = 0f;
		f_currentTime = 0f;
		f_goal = 1f;
		b_Last10 = false;
		b_5secs = false;
		TXT_Timer.color = Color.white;
		updateTimerText();
		
		BTN_Freeze.Reset();
		BTN_Freeze.transform.localScale = Vector3.zero;
		BTN_Freeze.gameObject.SetActive(false);
	}
	
	public int getTotalSeconds() {
		return seconds + (60 * minutes);
	}
	
	public bool isFinished() {
		return (seconds == 0) && (minutes == 0);
	}
	
	public void setActive(bool b) {
		b_Active = b; 
	}
	
	void updateTimerText() {
		f_currentTime = getTotalSeconds();
		percentage = f_currentTime / f_totalTime;
		UI_Bar.fillAmount = percentage;
		string str_Seconds = string.Empty;
		
		// A tick from 1:00 leaves seconds at -1, so the minute rolls over to 0:59. The bar already
		// read 59/60, because -1 + 60 equals 59 + 0.
		if (seconds <= -1) {
			if (minutes > 0) {
				seconds = 59;
				minutes --;
				str_Seconds = seconds.ToString();
			}
		}
		else if (seconds <= 9) {
			str_Seconds = "0" + seconds.ToString();
			if (seconds == 0 && minutes == 0)
				finishTimer();
		}
		else {
			str_Seconds = seconds.ToString();
		}
		timer_txt = minutes.ToString() + ":" + str_Seconds;
		TXT_Timer.text = timer_txt;
	}
	
	void finishTimer() {
		TXT_Timer.color = Color.red;
		b_Active = false;
	}
	
	void Update () {
		if (b_Active) {
			if (b_Frozen) {
				if (f_frozenElapsed < f_frozenGoal) {
					f_frozenElapsed += Time.deltaTime;
					
					// Beeps at 7, 8 and 9 seconds of the ten. i_frozencnt steps from 3 down to 0,
					// so each beep fires once even though each window spans many frames.
					if (f_frozenElapsed >= 7f) {
						if (f_frozenElapsed < 8f && i_frozencnt == 3) {
							i_frozencnt--;
							frozenBeep();
						}
						if (f_frozenElapsed >= 8f && f_frozenElapsed < 9f && i_frozencnt == 2) {
							i_frozencnt--;
							frozenBeep();
						}
						if (f_frozenElapsed >= 9f && i_frozencnt == 1) {
							i_frozencnt--;
							frozenBeep();
						}
					}
						
				}
				else {
					// b_ForFrozen is false by now, so AfterWhite hides the white screen after this
					// flash. Countdown ticks already resume during the fade.
					b_Frozen = false;
					UI_WhiteScreen.gameObject.SetActive(true);
					
					Statics.PlaySound(BTN_Freeze.gameObject, iTween.Hash("audioclip", au_FreezeEnd));
					
					PS_Snow.gameObject.SetActive(false);
					UI_Bar.color = Color.white;
					UI_Frame.color = Color.white;
					
					TXT_Timer.alpha = 1f;
					
					
					
					iTween.ValueTo(gameObject, iTween.Hash(
						"from", 1f,
						"to", 0f,
						"time", 0.2f,
						"onupdate", "OnWhiteAlpha",
						"oncomplete", "AfterWhite"
					));
					
					
				}
			}
			else {
				if (f_elapsed < f_goal) {
					f_elapsed += Time.deltaTime;
				}
				else {
					// f_elapsed is zeroed rather than reduced by the goal, so any frame time past
					// one second is dropped on each tick.
					seconds--;
					updateTimerText();
					
					// Turns the text yellow once per Reset, when between one and four seconds
					// remain in the last minute.
					if (!b_Last10 && minutes == 0 && seconds < 5 && seconds > 0 && !b_5secs) {
						b_5secs = true;
						TXT_Timer.color = Color.yellow;	
					}
					
					f_elapsed = 0f;
				}
			}
		}
	}
	
	public void ShowFreezeBTN() {
		BTN_Freeze.gameObject.SetActive(true);
		iTween.ScaleTo(BTN_Freeze.gameObject, iTween.Hash(
			"x", 1f,
			"y", 1f,
			"time", 0.2f
		));
		m_VFX.ShowPoofFX(BTN_Freeze.gameObject, 11);
	}
	
	void StartFreeze() {
		iTween.ScaleTo(BTN_Freeze.gameObject, iTween.Hash(
			"x", 0f,
			"y", 0f,
			"time", 0.2f,
			"delay", 0.1f
		));
		
		Statics.PlaySound(BTN_Freeze.gameObject, iTween.Hash("audioclip", au_SpellFrz));
		
		f_frozenElapsed = 0f;
		f_frozenGoal =	10f;
		
		i_frozencnt = 3;
		
		// Counting stops during the opening flash. AfterWhite re-enables it with b_Frozen set,
		// which sends Update into the freeze branch.
		b_Active = false;
		b_ForFrozen = true;
		UI_WhiteScreen.gameObject.SetActive(true);
		PS_Snow.gameObject.SetActive(true);
		
		
		Color frozcol = new Color(62f, 62f, 62f, 255f);
		// Divides the 0-255 channel values into the 0-1 range that Color uses.
		frozcol /= 255f;
		UI_Bar.color = frozcol;
		frozcol = new Color(44f, 22f, 210f, 255f);
		frozcol /= 255f;
		UI_Frame.color = frozcol;
		
		TXT_Timer.alpha = 0.15f;
		
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1f,
			"to", 0f,
			"time", 0.2f,
			"onupdate", "OnWhiteAlpha",
			"oncomplete", "AfterWhite"
		));
	}
	
	void OnWhiteAlpha(float _f) {
		UI_WhiteScreen.alpha = _f;
	}
	
	void AfterWhite() {
		if (b_ForFrozen) {
			b_ForFrozen = false;
			b_Active = true;
			b_Frozen = true;
		}
		else {
			b_Frozen = false;
			b_Active = true;
			UI_WhiteScreen.gameObject.SetActive(false);
		}
	}
	
	
	
	
	void frozenBeep() {
		Statics.PlaySound(TXT_Timer.gameObject, iTween.Hash("audioclip", au_FreezeTick));
		// Starting from 0.15, the three beeps raise the dimmed text to 0.9; Update restores it to
		// 1 when the freeze ends.
		TXT_Timer.alpha += 0.25f;
	}
}
