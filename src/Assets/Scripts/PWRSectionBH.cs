/*
 * Slot that holds one shop power-up. Setup copies its sprite name, price and ID and shows the icon
 * and X button; Reset empties the slot but keeps the ID.
 */
using UnityEngine;

public class PWRSectionBH:MonoBehaviour
{
	public UISprite UI_Icon;

	public ButtonBH BTN_X;

	private int i_Price;

	public int i_shopPWRID;

	private bool b_Empty = true;
	
	public void Setup(ShopPWRBH _pwr)
	{
		UI_Icon.spriteName = _pwr.getName();
		i_Price = _pwr.i_Price;
		i_shopPWRID = _pwr.i_ID;
		BTN_X.gameObject.SetActive(true);
		UI_Icon.gameObject.SetActive(true);
		b_Empty = false;
	}

	public void Reset()
	{
		b_Empty = true;
		i_Price = 0;
		UI_Icon.spriteName = string.Empty;
		BTN_X.gameObject.SetActive(false);
		UI_Icon.gameObject.SetActive(false);
	}

	public bool isEmpty()
	{
		return b_Empty;
	}

	public int getPrice()
	{
		return i_Price;
	}

	public bool hasPWR(string _strname)
	{
		// The sprite name serves as the power-up's identity for lookups.
		return UI_Icon.spriteName == _strname;
	}

	public string getPWRname()
	{
		return (UI_Icon.spriteName);
	}
}
