/*
 * Fills one shop row with an icon, title and price text, and keeps the price string so it can be
 * read back later.
 */
using UnityEngine;

public class ExtraItemBH:MonoBehaviour
{
	public UISprite UI_Icon;

	public UILabel TXT_Label;

	public ButtonBH BTN_Buy;

	public UISprite UI_Bought;

	private string str_Price;

	public void Setup(string _spriteName, string _title, string _price)
	{
		UI_Icon.spriteName = "bjw_"+_spriteName;
		TXT_Label.text = _title;
		BTN_Buy.SetText (_price);
		str_Price = _price;
	}

	public string GetPrice()
	{
		return (str_Price);
	}
}
