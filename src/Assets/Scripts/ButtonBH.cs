/*
 * Gives a sprite button a press animation and a call on a target object, in either a one-shot or a
 * toggle mode. Start caches the background's scale, and OnClick shrinks the background to 80% of
 * that scale and tweens it back over 0.1 s. OnClickFinished then broadcasts functionName to
 * go_target. In one-shot mode the collider is disabled until the tween ends. In toggle mode
 * (b_Holded) each click flips b_Clicked, the sprite and the label colour.
 */
using UnityEngine;

public class ButtonBH : MonoBehaviour 
{	
	public  UISprite	UI_BG;
	public  UILabel		UI_Label;
	public  BoxCollider m_Box;
	public 	GameObject	go_target;
	public  string 		functionName;	
	
	public bool 	b_Clicked;
	public string 	s_BTNName;
	
	/// <summary>
	/// Rest scale captured in Start; every press animation tweens back to it, so OnClick must not
	/// run before Start.
	/// </summary>
	private Vector3 	v3_size;
	private Vector3 	v3_begin;	
	
	public bool b_OneTimeUse;
	public bool b_Holded;
	
	void Start () 
	{
		v3_size = UI_BG.transform.localScale;		
	}
	
	void OnClick()
	{
		if(!b_Holded)
		{
			// A one-time button that has already fired keeps b_Clicked true, so later clicks are
			// ignored here.
			if(!b_Clicked)		
			{
				m_Box.enabled = false;
				// For example, a rest scale of (100,40,1) gives a start of (80,32,0.8).
				v3_begin = v3_size*0.8f;
				if(s_BTNName!=string.Empty)UI_BG.spriteName = s_BTNName+"_clicked";
				// The tween runs on the background object, but its update and complete callbacks
				// are sent to this object.
				iTween.ValueTo(UI_BG.gameObject, iTween.Hash("from", v3_begin, 
	                          "to", v3_size, 
	                          "time", 0.1f, 
	                          "onupdate", "OnClickAnim", 
	                          "onupdatetarget", gameObject , 
	                          "oncomplete", "OnClickFinished", 
	                          "oncompletetarget", gameObject));
			}
		}
		else
		{
			b_Clicked = !b_Clicked;
			
			v3_begin = v3_size*0.8f;
			
			if(b_Clicked)
			{
				if(s_BTNName!=string.Empty)UI_BG.spriteName = s_BTNName+"_clicked";
				SetLabelColor(Color.yellow);
			}
			else
			{
				if(s_BTNName!=string.Empty)UI_BG.spriteName = s_BTNName+"_idle";		
				SetLabelColor(Color.white);
			}
			
			iTween.ValueTo(UI_BG.gameObject, iTween.Hash("from", v3_begin, 
                          "to", v3_size, 
                          "time", 0.1f, 
                          "onupdate", "OnClickAnim", 
                          "onupdatetarget", gameObject , 
                          "oncomplete", "OnClickFinished", 
                          "oncompletetarget", gameObject));
		}
	}
	
	void OnClickAnim(Vector3 _v3)
	{
		UI_BG.transform.localScale = _v3;
	}
	
	/// <summary>
	/// Runs at the end of each press tween and also from SetClicked. It only re-enables the
	/// collider for reusable buttons, and it resets the sprite to idle only outside toggle mode.
	/// </summary>
	void OnClickFinished()
	{
		if(b_OneTimeUse)
		{
			SetLabelColor(Color.yellow);
			b_Clicked = true;
		}
		else
		{
			m_Box.enabled = true;
		}
		
		if(go_target)go_target.BroadcastMessage(functionName);
		
		if(!b_Holded && s_BTNName!=string.Empty)UI_BG.spriteName = s_BTNName+"_idle";
	}
	
	public void Deselect()
	{
		if(s_BTNName!=string.Empty)UI_BG.spriteName = s_BTNName+"_idle";	
		
		if(UI_Label)
		{
			SetLabelColor(Color.white);
		}
		
		b_Clicked = false;
	}
	
	public void SetText(string _str)
	{
		UI_Label.text = _str;
	}
	
	public void SetActive(bool _b)
	{
		m_Box.enabled=_b;
		gameObject.SetActive(_b);
	}
	
	public void SetClicked(bool _b)
	{
		b_Clicked = _b;
		
		if(b_Clicked)
		{
			if(s_BTNName!=string.Empty)UI_BG.spriteName = s_BTNName+"_clicked";
			
			if(UI_Label)
			{
				SetLabelColor(Color.yellow);
			}
		}
		else
		{
			if(s_BTNName!=string.Empty)UI_BG.spriteName = s_BTNName+"_idle";	
			
			if(UI_Label)
			{
				SetLabelColor(Color.white);
			}
		}
		
		// Calling OnClickFinished means that setting the state also broadcasts functionName and
		// may force b_Clicked back to true for one-time buttons.
		OnClickFinished();
	}
	
	void SetLabelColor(Color _c)
	{
		if(UI_Label)
		{
			UI_Label.color = _c;
		}
	}
	
	public void Reset()
	{
		b_Clicked = false;
		m_Box.enabled = true;
		// Unlike the other setters, this sets the sprite without checking s_BTNName first.
		UI_BG.spriteName = s_BTNName+"_idle";
		SetLabelColor(Color.white);
	}
}
