/*
 * Shop button for one power-up: its name is its sprite name, clicks forward to
 * ShopBH.NewPWRClicked, and Setup stores its index and deselects it.
 */
using UnityEngine;

public class ShopPWRBH : MonoBehaviour {

	public ShopBH m_Shop;

	public ButtonBH BTN;
	public UILabel UI_Price;
	public UISprite UI_Sprite;
	public int i_ID, i_Price;

	private void Start () {
		UI_Price.text = i_Price.ToString();
	}

	public void Setup (int _id) {
		i_ID = _id;
		Deselect();
	}

	public string getName () {
		return UI_Sprite.spriteName;
	}

	private void Clicked () {
		m_Shop.NewPWRClicked(this);
	}

	public void Deselect () {
		BTN.Deselect();
	}
}
