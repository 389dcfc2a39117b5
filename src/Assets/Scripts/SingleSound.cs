/*
 * Plays one clip once and destroys its own object when the clip is no longer playing. Setup sets
 * the clip and pitch, and Play starts it after a delay.
 */
using UnityEngine;

public class SingleSound : MonoBehaviour 
{
	bool b_Playing;
	
	public void Setup(AudioClip _au, float _pitch)
	{		
		audio.clip = _au;
		audio.pitch = _pitch;		
	}
	
	public void Play(float _delay)
	{
		// Repeated Play calls do not restart a clip that was already started.
		if(!b_Playing)
		{
			audio.PlayDelayed(_delay);
		}
		
		b_Playing = true;
	}

	void Update () 
	{
		if(b_Playing)
		{
			if(!audio.isPlaying)
			{
				b_Playing = false;
				Destroy (gameObject);
			}				
		}
	}
	
	public void Destroy()
	{
		if(audio.isPlaying)
		{
			audio.Stop();
		}
		
		b_Playing = false;
		// The GameObject argument selects Unity's static Object.Destroy, not this method.
		Destroy(gameObject);
	}
}
