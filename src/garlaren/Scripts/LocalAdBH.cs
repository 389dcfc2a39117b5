/*
 * Draws a downloaded banner texture as a clickable IMGUI button that opens the banner's URL, sized
 * from the screen and placed at the top or bottom edge.
 */
using UnityEngine;

public class LocalAdBH : MonoBehaviour
{
	public GUIStyle ADGUI;
	public bool b_StartOnTopPos;
	
	private bool 	b_ScreenBigger, //float w-h vs texture w-h
					b_Shown, 
					b_Setup;

	private Texture	T2D_Main;
	
	private string s_URL;

	private float	f_BnrX, 
					f_BnrY, 
					f_BnrW, 
					f_BnrH;

	private int		i_SizeMult;

	void Start ()
	{
		f_BnrX = 0.0f;
		f_BnrY = 0.0f;
		i_SizeMult = 1;
	}
	
	public void SetBanner(Texture2D _t2d, string _str)
	{
		T2D_Main = _t2d;
		s_URL = _str;
		ADGUI.normal.background = _t2d;
		SetSizeMult();
		
		// Screens wider than both the texture and 640 px get a centred banner 75% wide and 8%
		// tall. Example: a 1280x720 screen gives x 160, width 960 and height 57.6. Smaller screens
		// get full width and 10% height.
		if(Screen.width > T2D_Main.width && Screen.width > 640)
		{
			b_ScreenBigger = true;
			f_BnrX = Screen.width * 0.125f;
			
			f_BnrW = Screen.width * 0.75f;
			f_BnrH = (Screen.height * 0.08f);
		}
		else
		{
			b_ScreenBigger = false;
			
			f_BnrW = Screen.width;
			f_BnrH = (Screen.height * 0.1f);
		}
		
		TogglePosition(b_StartOnTopPos);
		b_Setup = true;
	}
	
	private void SetSizeMult()
	{
		// Raises i_SizeMult until texture width times the multiplier reaches the screen width.
		// Example: a 1280 screen with a 320 texture ends at 4.
		if(Screen.width > T2D_Main.width * i_SizeMult)
		{
			i_SizeMult ++;
			SetSizeMult();
		}
	}
	
	public void Toggle(bool _b)
	{
		b_Shown = _b;
	}
	
	public void TogglePosition(bool _b)
	{
		b_StartOnTopPos = _b;
		// The bottom position uses the current f_BnrH, so SetBanner must run first.
		if(_b)
			f_BnrY = 0.0f;
		else
			f_BnrY = Screen.height - f_BnrH;
	}

	void OnGUI()
	{
		if(b_Shown)
		{
			if(GUI.Button(new Rect(f_BnrX, f_BnrY, f_BnrW, f_BnrH), string.Empty, ADGUI))
			{
				Application.OpenURL(s_URL);
			}
		}
	}
}
