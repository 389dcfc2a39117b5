/*
 * Modal message box. The one-argument Show displays an OK-only notice. The three-argument Show
 * displays YES and NO buttons, and a click broadcasts "YES_" or "NO_" plus the given name to the
 * target GameObject. SetLoading swaps the text for a wait message and spins the loader. Hide
 * shrinks the box and then deactivates it, so callers reactivate the GameObject before showing it
 * again.
 */
using UnityEngine;

public class MSGYNBH : MonoBehaviour
{
	public UIPanel UI_MSGPanel;
	public UILabel UI_MSG;
	public UISprite UI_Loading;

	//buttons
	public ButtonBH BTN_YES;
	public ButtonBH BTN_NO;
	public ButtonBH BTN_OK;

	private GameObject go_Target;
	private string functionName;

	//booleans
	private bool b_Loading;
	private bool b_Shown;
	

	public void Show(string _msg)
	{
		ToggleButtons(false);
		SetLoading(false);
		BTN_OK.gameObject.SetActive(true);
		UI_MSG.text = _msg;

		// Scales in only when hidden, so replacing the text of an open box does not replay the
		// pop.
		if(!b_Shown)
		{
			iTween.ScaleTo(gameObject,iTween.Hash("x",1.0f,"y",1.0f,"time",0.2f));
		}

		b_Shown = true;
	}

	public void Show(string _msg, GameObject _go, string _function)
	{
		ToggleButtons(true);
		SetLoading(false);
		BTN_OK.gameObject.SetActive(false);

		UI_MSG.text = _msg;
		go_Target = _go;
		functionName = _function;


		if(!b_Shown)
		{
			iTween.ScaleTo(gameObject,iTween.Hash("x",1.0f,"y",1.0f,"time",0.2f));
		}

		b_Shown = true;
	}

	public void SetLoading(bool _b)
	{
		b_Loading = _b;
		UI_Loading.gameObject.SetActive(b_Loading);

		if(b_Loading)
		{
			UI_MSG.text = "Please wait...";
		}
	}

	public bool isShown(){return b_Shown;}

	void Update()
	{
		if(b_Loading)
		{
			UI_Loading.transform.Rotate(0.0f,0.0f,-1.0f);
		}
	}

	public void Hide()
	{
		iTween.ScaleTo(gameObject,iTween.Hash("x",0.0f,"y",0.0f,"time",0.2f,"oncomplete","OnHidden"));
		b_Shown = false;
	}

	void OnHidden()
	{
		gameObject.SetActive(false);
	}

	void ToggleButtons(bool _b)
	{
		BTN_YES.gameObject.SetActive(_b);
		BTN_NO.gameObject.SetActive(_b);
	}

	void YESClicked()
	{
		ToggleButtons(false);
		// With the name "FBLogin", this calls YES_FBLogin on the target and its children. The box
		// stays open, leaving the receiver to set loading or show a result.
		go_Target.BroadcastMessage("YES_"+functionName);
	}

	void NOClicked()
	{
		ToggleButtons(false);
		go_Target.BroadcastMessage("NO_"+functionName);
	}

	void OKClicked()
	{
		BTN_OK.gameObject.SetActive(false);
		Hide();
	}
}
