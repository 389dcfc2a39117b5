/*
 * Checks Screen.orientation every frame. When the orientation changes, it sets the UIRoot's manual
 * height to 700 for portrait or 420 for landscape. It then broadcasts "orientChange" to this
 * object and its children, and shows the orientation name in a label.
 */
using UnityEngine;

public class RootManager : MonoBehaviour 
{
	public ScreenOrientation m_scr;
	
	ScreenOrientation newScr;
	
	public UIRoot 	m_Root;
	public UILabel 	ui_name;
	// Use this for initialization
	void Start () 
	{		
		m_scr = Screen.orientation;
		ui_name.text = m_scr.ToString();
		changeOrientation();
	}
	
	void changeOrientation()
	{
		switch(m_scr)
		{
		case ScreenOrientation.Portrait:
		case ScreenOrientation.PortraitUpsideDown:
			// Other orientations leave the height unchanged but still trigger the broadcast below.
			m_Root.manualHeight = 700;
			break;
		case ScreenOrientation.LandscapeLeft:
		case ScreenOrientation.LandscapeRight:
			m_Root.manualHeight = 420;
			break;
		}
		
		BroadcastMessage("orientChange");
	}
	
	// Update is called once per frame
	void Update () 
	{
		newScr = Screen.orientation;
		
		// Comparing with the stored value means the work runs once per change, not every frame.
		if(newScr != m_scr)
		{
			m_scr = newScr;
			ui_name.text = m_scr.ToString();
			Debug.Log("new m_scr "+m_scr);
			changeOrientation();
		}
	}
}
