/*
 * Pop-up panel describing the power-up last clicked in the shop. Setup maps the power-up's sprite
 * name to a title and a description, using NGUI bracketed color codes closed by [-], shows that
 * name plus "_x" as the icon and scales the panel open. Update closes it after f_goal seconds, and
 * a click closes it early; b_Shown keeps Show and Hide from restarting their tweens.
 */
using UnityEngine;

public class ShopDescBH : MonoBehaviour {
			
	public UISprite UI_Sprite;
	public UILabel TXT_Title,
		TXT_Desc;

	private bool b_Shown = false;
	private float f_elapsed = 0,
		f_goal = 5;


	public void Setup (ShopPWRBH _pwr) {
		// Restarting the timer gives each new selection the full 5 seconds on screen.
		f_elapsed = 0;
		string t = string.Empty,
		d = string.Empty;
		switch (_pwr.getName()) {
		case "pwr_dice":
			t = "Random Dice";
			d = "Creates a [33FF55]gem[-] out of a random jewel at the start! Give yourself an advantage!";
			break;
		case "pwr_x2":
			t = "Double Multiplier";
			d = "Gives you a double multiplier from the get-go! Double your points!";
			break;
		case "pwr_pearl":
			t = "Random Pearl";
			d = "Creates a [F5A9F2]Rainbow Pearl[-] somewhere among the jewels. Get dazzled!";
			break;
		case "pwr_bomb":
			t = "Super Bomb";
			d = "Lets you explode a Giant Bomb, that will shuffle all jewels in the screen. [FA5858]Boom![-]";
			break;
		case "pwr_timer":
			t = "Time Freeze";
			d = "Allows you to [58FAF4]stop time[-] for [FAAC58]10 seconds[-] whenever you want!";
			break;
		case "pwr_hammer":
			t = "Mighty Hammer";
			d = "Use this to smash any jewel in the screen! [A9E2F3]Works specially well with Gems...[-]";
			break;
		case "pwr_hand":
			t = "Golden Hand";
			d = "This will let you [F3F781]move any jewel with no restrictions[-]! Perfect to try all the gems!";
			break;
		// Unknown names leave the title and description empty, but the icon is still set.
		default: break;
		}

		UI_Sprite.spriteName = _pwr.getName()+"_x";
		TXT_Title.text = t;
		TXT_Desc.text = d;

		if (!b_Shown) {
			Show();
		}
	}

	private void Show () {
		iTween.ScaleTo(gameObject,iTween.Hash("y",1,"time",0.15));
		b_Shown = true;
	}
	public void Hide () {
		if (b_Shown) {
			iTween.ScaleTo(gameObject,iTween.Hash("y",0,"time",0.15));
			b_Shown = false;
		}
	}

	private void Update () {
		if (b_Shown) {
			// Accumulates frame time and hides the panel once 5 s have passed, for example about
			// 300 frames at 60 fps.
			if (f_elapsed<f_goal) {
				f_elapsed+=Time.deltaTime;
			} else {
				Hide();
				f_elapsed = 0;
			}
		}
	}

	private void OnClick () {
		if (b_Shown) {
			Hide();
			f_elapsed=0;
		}
	}
}
