/*
 * Drives a full-screen overlay. Its collider blocks input while it is shown, and its panel alpha
 * is tweened by FadeTo. When a fade completes, OnFaded broadcasts functionName to the object
 * registered through SetupFadeTarget. A spinning whirl sprite and a label can be shown or hidden
 * apart from the fade.
 */
using UnityEngine;

public class FaderBH : MonoBehaviour 
{	
	public UIPanel 		UI_Panel;
	public BoxCollider 	m_Box;
	public UISprite 	UI_Whirl;
	public UILabel 		UI_Label;
	
	bool b_Whirl;
	
	Quaternion qw;
	
	public GameObject go_Target;
	public string functionName;
	
	void Awake () 
	{
		m_Box = GetComponent<BoxCollider>();
		m_Box.enabled = false;
		UI_Panel.alpha=0;
	}
	
	public void Toggle(bool _b)
	{
        // When shown, the panel is only slightly visible (alpha 0.1), but the collider still
        // catches input.
        UI_Panel.alpha = (_b) ? 0.1f:0.0f;
		m_Box.enabled = _b;
	}
	
	public void ToggleWhirl(bool _b)
	{
		b_Whirl = _b;
		UI_Whirl.enabled = _b;
		UI_Whirl.gameObject.SetActive(_b);
		UI_Label.gameObject.SetActive(_b);
	}
	
	void Update () 
	{
		if(b_Whirl)
		{
			// Turns the whirl one degree clockwise per frame, so its speed follows the frame rate.
			UI_Whirl.transform.Rotate(0,0,-1);
		}
	}
	
	public void SetupFadeTarget(GameObject _go, string _fn)
	{
		go_Target=_go;
		functionName=_fn;
	}
	
	public void FadeTo(float _f, float _time = 0.4f)
	{
		UI_Panel.enabled=true;
		// The collider stays enabled after the fade, even one to alpha 0, until Toggle(false) is
		// called.
		m_Box.enabled=true;
		
		iTween.ValueTo(gameObject, iTween.Hash("from", UI_Panel.alpha, 
                          "to", _f, 
                          "time", _time, 
                          "onupdatetarget", gameObject , 
                          "onupdate", "OnTogglingAlpha", 
                          "oncomplete", "OnFaded"));		
	}
	
	void OnTogglingAlpha(float _f)
	{
		UI_Panel.alpha = _f;		
	}
	
	void OnFaded()
	{
		if(go_Target)go_Target.BroadcastMessage(functionName);
	}
}
