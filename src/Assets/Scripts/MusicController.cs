/*
 * Plays title, game and game-over music on this object's AudioSource. The "MusicState" preference
 * decides whether music is on, and a value of 1 means on. DoubleCheck re-reads that preference
 * before each Play or tween, so a changed setting takes effect on the next call. The Switch
 * methods only stop the music and swap the clip, so Play has to be called afterwards to start it.
 */
using UnityEngine;

public class MusicController : MonoBehaviour 
{
	private bool b_MusicON;
	
	public AudioClip a_Title;
	public AudioClip a_Game;
	public AudioClip a_GO;
	
	protected virtual void Start()
	{
		b_MusicON = PPrefs.GetInt("MusicState",0) == 1;
	}
	
	/// <summary>
	/// Restore runs first so the new clip starts with pitch 1 and volume 1 after any earlier fade
	/// or pitch tween.
	/// </summary>
	public void SwitchToTitle()
	{
		Restore();
		audio.clip = a_Title;
	}
	
	public void SwitchToGame()
	{
		Restore();
		audio.clip = a_Game;
	}
	
	public void SwitchToGO()
	{
		Restore();
		audio.clip = a_GO;
	}
	
	public void Restore()
	{
		audio.pitch = 1;
		audio.volume = 1;
		
		if(audio.isPlaying)
		{
			audio.Stop();
		}
	}
	
	public void Play()
	{
		DoubleCheck();
		
		if(b_MusicON)
		{
			if(!audio.isPlaying)
			{
				audio.Play();
			}
		}
		else
		{
			if(audio.isPlaying)		
			{
				audio.Stop();
			}
		}
	}
	
	public void Stop()
	{
		// The volume goes back to 1 so that music faded out by doFadeOut is not silent the next
		// time it plays.
		audio.Stop();
		audio.volume = 1;
	}
	
	private void DoubleCheck()
	{
		b_MusicON = PPrefs.GetInt("MusicState",0) == 1;
	}
	
	public void doPitchDown()
	{
		DoubleCheck();
		
		if(b_MusicON)
		{
			// The iTween.AudioTo arguments are (target, volume, pitch, time). Here the volume
			// stays 1 and the pitch drops to 0.2 over 0.5 s.
			iTween.AudioTo(gameObject, 1, 0.2f, 0.5f); 		
		}
		else
		{
			audio.Stop();
		}
	}
	
	public void doPitchUp()
	{
		DoubleCheck();
		
		if(b_MusicON)
		{
			iTween.AudioTo(gameObject, 1, 1, 0.5f); 		
		}
		else
		{
			audio.Stop();
		}
	}
	
	public void doFadeOut()
	{
		DoubleCheck();
		
		if(b_MusicON)
		{
			// Volume to 0 at normal pitch over 0.5 s.
			iTween.AudioTo(gameObject, 0, 1, 0.5f); 		
		}
		else
		{
			audio.Stop();
		}
	}
	
	public void doFadeIn()
	{
		DoubleCheck();
		
		if(b_MusicON)
		{
			iTween.AudioTo(gameObject, 1, 1, 0.5f); 
		}
		else
		{
			audio.Stop();
		}
	}
	
	public void setVolume(float _v)
	{
		audio.volume = _v;
	}
}
