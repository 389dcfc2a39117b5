/*
 * Plays one power-up banner. Setup names and positions it, then each tween's completion starts the
 * next step: the background, sprite, name and second label slide in, the sprite pulses, m_HUD
 * applies the power-up, and the banner collapses before handing control back through AfterPWR.
 * Reset returns every part to its off-screen start so the next Setup animates the same way.
 */
using UnityEngine;

public class PWRMessageBH : MonoBehaviour {
	
	public HUDManager m_HUD;
	
	public UISprite UI_BG;
	public UILabel UI_PWRName;
	public UILabel UI_L2;
	public UISprite UI_PWRSprite;
	
	private Vector3 v3aux;
	
	public AudioClip au_Move;
	public AudioClip au_Move2;
	public AudioClip au_Spell;
	
	private AudioClip au_ToUse;
	
	public void Setup(string _str)
	{
		UI_PWRSprite.spriteName = _str;
		
		// The banner sits at local y 220 for the dice and pearl power-ups and at 0 for the others;
		// an unknown id leaves the name empty.
		v3aux = transform.localPosition;
		v3aux.y = 0;
		
		au_ToUse = au_Spell;
		
		string str_pwr = string.Empty;
		switch(_str)
		{
		case "pwr_dice":
			str_pwr = "Random Dice";
			v3aux.y = 220;
			break;
		case "pwr_x2":
			str_pwr = "Double Multiplier";
			break;
		case "pwr_pearl":
			str_pwr = "Random Pearl";
			v3aux.y = 220;
			break;
			
		case "pwr_bomb":
			str_pwr = "Super Bomb";
			break;
		case "pwr_timer":
			str_pwr = "Time Freeze";
			break;
		case "pwr_hammer":
			str_pwr = "Mighty Hammer";
			break;
		case "pwr_hand":
			str_pwr = "Golden Hand";
			break;
		}
		
		transform.localPosition = v3aux;
		
		UI_PWRName.text = str_pwr;
		
		Statics.PlaySound(UI_BG.gameObject,
			iTween.Hash(
				"audioclip", au_Move));
		
		iTween.MoveTo(UI_BG.gameObject,
			iTween.Hash(
				"x", 0f,
				"isLocal", true,
				"time", 0.2f,
				"oncompletetarget", gameObject,
				"oncomplete", "AfterBG"));
	}
	
	void AfterBG()
	{
		Statics.PlaySound(UI_PWRSprite.gameObject,
			iTween.Hash(
				"audioclip", au_Move2));
		
		iTween.MoveTo(UI_PWRSprite.gameObject,
			iTween.Hash(
				"x", -100f,
				"isLocal", true,
				"time", 0.2f,
				"oncompletetarget", gameObject,
				"oncomplete", "AfterSprite"));
	}
	
	void AfterSprite()
	{
		Statics.PlaySound(UI_PWRName.gameObject,
			iTween.Hash(
				"audioclip", au_Move2,
				"delay",0.15f));
		
		iTween.MoveTo(UI_PWRName.gameObject,
			iTween.Hash(
				"x", -35f,
				"isLocal", true,
				"delay",0.15f,
				"time", 0.2f));
		
		Statics.PlaySound(UI_L2.gameObject,
			iTween.Hash(
				"audioclip", au_Move2,
				"delay", 0.3f));
		
		iTween.MoveTo(UI_L2.gameObject,
			iTween.Hash(
				"x", 50f,
				"isLocal", true,
				"delay",0.3f,
				"time", 0.2f,
				"oncompletetarget", gameObject,
				"oncomplete", "AfterName"));
	}
	
	void AfterName()
	{
		Statics.PlaySound(UI_PWRSprite.gameObject,
			iTween.Hash(
				"audioclip", au_ToUse));
		
		// ScaleFrom starts the sprite 1.2 times larger and shrinks it back, for example from 96 to
		// 80, before ActivatePWR runs.
		iTween.ScaleFrom(UI_PWRSprite.gameObject,
			iTween.Hash(
				"x", UI_PWRSprite.transform.localScale.x*1.2f,
				"y", UI_PWRSprite.transform.localScale.y*1.2f,
				"delay", 0.05f,
				"time", 0.2f,
				"oncompletetarget", gameObject,
				"oncomplete", "ActivatePWR"));
	}
	
	void ActivatePWR()
	{
		m_HUD.ActivateCurrentPWR();
		
		// The power-up is applied first; after half a second the banner collapses on y and Reset
		// runs.
		iTween.ScaleTo(gameObject,
			iTween.Hash(
				"y", 0f,
				"time", 0.2f,
				"delay", 0.5f,
				"oncomplete", "Reset"));
	}
	
	void Reset()
	{
		v3aux = UI_BG.transform.localPosition;
		v3aux.x = 650;
		UI_BG.transform.localPosition = v3aux;
		
		v3aux = UI_PWRSprite.transform.localPosition;
		v3aux.x = 350;
		UI_PWRSprite.transform.localPosition = v3aux;
		
		v3aux = UI_PWRName.transform.localPosition;
		v3aux.x = 350;
		UI_PWRName.transform.localPosition = v3aux;
		
		v3aux = UI_L2.transform.localPosition;
		v3aux.x = 350;
		UI_L2.transform.localPosition = v3aux;
		
		// Height goes back to 1 while the parts are off-screen, so the next Setup starts at full
		// size; the following ScaleTo has no target and only waits 0.25 seconds before Finish.
		v3aux = transform.localScale;
		v3aux.y = 1;
		transform.localScale = v3aux;
		
		iTween.ScaleTo(gameObject,
			iTween.Hash(
				"time", 0.25f,
				"oncomplete","Finish"));
	}
	
	void Finish()
	{
		// The object is deactivated before AfterPWR runs; ShowPWRBanner reactivates it for the
		// next banner.
		gameObject.SetActive(false);
		m_HUD.AfterPWR();
	}
}
