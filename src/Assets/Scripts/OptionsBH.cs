/*
 * Options popup that scales in over a dimmed background and toggles the music and sound states
 * stored in PPrefs. On close it shrinks the window, then deactivates both the window and its own
 * object.
 */
using UnityEngine;

public class OptionsBH:MonoBehaviour
{
	public MusicController m_MC;

	public UIPanel UI_Window;

	public UISprite UI_BFader;

	public ButtonBH BTN_Music;

	public ButtonBH BTN_Sound;

	public void Show()
	{
		UI_Window.gameObject.SetActive(true);
		iTween.ScaleTo(UI_Window.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		UI_BFader.alpha = 0.7f;
	}

	private void ToggleMusic()
	{
		//MUSIC STATE 0 - MUSIC OFF
		//MUSIC STATE 1 - MUSIC ON
		int _cur = PPrefs.GetInt("MusicState", -1);
		int _new = -1;
		// An unset state of -1 counts as off, so the first toggle turns music on.
		if (_cur == 1)
		{
			_new = 0;
		}
		else
		{
			_new = 1;
		}

		// Music is stopped before the new state is saved and started only after it is saved.
		if (_new == 0)
		{
			m_MC.Stop();
		}
		PPrefs.SetInt("MusicState", _new);
		if (_new == 1)
		{
			m_MC.Play();
		}
	}

	private void ToggleSound()
	{
		// Any value other than 1, including the default 0, flips to 1.
		if (PPrefs.GetInt("SoundState", 0) == 1)
		{
			PPrefs.SetInt("SoundState", 0);
		}
		else
		{
			PPrefs.SetInt("SoundState", 1);
		}
	}

	private void CloseWindow()
	{
		UI_BFader.alpha = 0.0f;
		iTween.ScaleTo(UI_Window.gameObject, iTween.Hash("x", 0.0f, "y", 0.0f, "time", 0.25f, "oncompletetarget", this.gameObject, "oncomplete", "AfterClose"));
	}

	private void AfterClose()
	{
		UI_Window.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
	}
}
