/*
 * Shows a banner by scaling it open on y over 0.75 seconds, holding 0.2 seconds and fading it out
 * over 0.5 seconds; AfterAlpha collapses it to zero height and, if go_target is set, broadcasts
 * functionName to that object and its children.
 */
using UnityEngine;

public class MessageBH : MonoBehaviour {
	
	//	Properties
	public UIPanel UI_Panel;
	public UILabel UI_Label;
	
	public GameObject go_target;
	public string functionName;
	
	private Vector3 v3aux;
	
	public void Show()
	{
		UI_Panel.alpha = 1f;
		
		iTween.ScaleTo(gameObject,
			iTween.Hash(
				"y",1f,
				"isLocal", true,
				"time", 0.75f,
				"oncomplete","AfterScale"
				));
	}
	
	void AfterScale()
	{
		iTween.ValueTo(gameObject,
			iTween.Hash(
				"from",1f,"to",0f,
				"delay", 0.2f,
				"time", 0.5f,
				"onupdate","OnFading",
				"oncomplete","AfterAlpha"));
	}
	
	void OnFading(float _f)
	{
		UI_Panel.alpha = _f;
	}
	
	void AfterAlpha()
	{
		v3aux = transform.localScale;
		v3aux.y = 0;
		transform.localScale = v3aux;
		
		if(go_target)
			go_target.BroadcastMessage(functionName);
	}
	
}
