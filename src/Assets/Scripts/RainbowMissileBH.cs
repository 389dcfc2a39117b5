/*
 * Chains iTween callbacks: scale up in 0.15 s, wait f_delay and then drop to local y -300 in 0.7
 * s, shrink in 0.45 s, and destroy 0.5 s later.
 */
using UnityEngine;

public class RainbowMissileBH : MonoBehaviour
{
	private float f_delay;
	public ParticleSystem FlameGO;

	public void Play(float _delay)
	{
		f_delay = _delay;
		iTween.ScaleTo(gameObject,iTween.Hash("x",1.0f,"y",1.0f,"z",1.0f,"time",0.15f,"oncomplete","Descend"));

	}

	void Descend()
	{

		iTween.MoveTo(gameObject,iTween.Hash("y",-300.0f,"time",0.7f,"delay",f_delay,"isLocal",true,"oncomplete","FinishAnim"));

	}
	
	void FinishAnim()
	{
		iTween.ScaleTo(gameObject,iTween.Hash("x",0.0f,"y",0.0f,"z",0.0f,"time",0.45f,"oncomplete","DestroyMissile"));
	}
	
	void DestroyMissile()
	{
		Destroy(gameObject,0.5f);
	}
}
