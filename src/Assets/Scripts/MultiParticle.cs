/*
 * Plays every child particle system with a shared start delay. A coroutine then checks, at
 * intervals of the longest duration plus that delay, whether all of them have died, and then
 * either destroys the object or deactivates it. Deactivating also stops the coroutine.
 */
using UnityEngine;
using System.Collections;

public class MultiParticle : MonoBehaviour {

	private float f_TimeToWait;
	public ParticleSystem[] a_PS;
	private bool b_ReadyToStart;
	public bool b_AutoDestruct = true;

	void Awake()
	{
		a_PS = GetComponentsInChildren<ParticleSystem>();

	}


	public void Setup( float _delay)
	{
		float longest = 0.0f;
		
		for(int i = 0; i < a_PS.Length; i++)
		{
			a_PS[i].startDelay = _delay;

			if(longest < a_PS[i].duration)
			{
				longest = a_PS[i].duration;
			}
		}
		
		// Example: durations of 1.5 s and 2.0 s with a 0.5 s delay give the first check at 2.5 s,
		// and the same wait between later checks.
		f_TimeToWait = longest + _delay;
		StartCoroutine("CRBH");
		
		for(int i = 0; i < a_PS.Length; i++)
		{
			a_PS[i].Play();
		}


	}

	IEnumerator CRBH()
	{
		int deadcount;

		while(true)
		{
			yield return new WaitForSeconds(f_TimeToWait);
			
			deadcount = 0;

			for(int i = 0; i < a_PS.Length; i++)
			{
				// A destroyed system counts as dead, and IsAlive(true) includes the system's own
				// children.
				if(a_PS[i] == null || !a_PS[i].IsAlive(true))
				{
					deadcount++;
				}
			}
						
			if(deadcount == a_PS.Length)
			{
				if(b_AutoDestruct)
				{
					Destroy(gameObject);
					break;
				}
				else
				{
					deadcount = 0;
					gameObject.SetActive(false);
				}
			}
			
		}
		
	}

}
