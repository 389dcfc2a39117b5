/*
 * Runs a one-shot balloon bonus. Show inflates the sprite with a tween. The first click shrinks it
 * and then overinflates it, and Burst shakes the HUD, scores and bombs every jewel through the
 * jewel manager, and plays the fireworks. While the balloon waits for its click, b_Waiting makes
 * Update blink the instruction label; after the burst, b_PSplaying makes Update poll the fireworks
 * until they stop and then call ResetFromRB.
 */
using UnityEngine;

public class BalloonBH : MonoBehaviour {

	public ParticleSystem ps_Fireworks;
	public VFX m_VFX;
	public BoxCollider m_Box;
	public UISprite UI_Balloon;
	public UILabel UI_Inst;
	public JWLManager m_JwlMgr;
	public GameObject g_HUD;

	public AudioClip a_Inflate;
	public AudioClip a_Burst;

	//give it a little life...
	bool b_Waiting;
	bool b_PSplaying;

	int i_Size = 200;
	float f_Elapsed;
	float f_Goal = 0.2f;

	public void Show()
	{
		UI_Balloon.width = 0;
		UI_Balloon.height = 0;
		
		UI_Balloon.enabled = true;

		Statics.PlaySound(gameObject,iTween.Hash("audioclip",a_Inflate));
		// Grows from 0 to i_Size (200) after a 0.5 s delay, over 0.8 s. The back easing overshoots
		// 200 before settling, and OnInflating applies each value to both width and height.
		iTween.ValueTo(gameObject,iTween.Hash("from",0,"to",i_Size,"delay",0.5f,"time",0.8f,"easetype",iTween.EaseType.easeOutBack,"onupdate","OnInflating","oncomplete","OnInflated"));
	}

	void OnInflating(int i)
	{
		UI_Balloon.width = i;
		UI_Balloon.height = i;
	}

	void OnInflated()
	{
		UI_Inst.enabled = true;
		b_Waiting = true;
		m_Box.enabled = true;
	}

	void OnClick()
	{
		// Turning the collider off first lets the burst run only once per inflation; only
		// OnInflated turns it back on.
		m_Box.enabled = false;
		b_Waiting = false;
		UI_Inst.enabled = false;

		//burst!
		iTween.ValueTo(gameObject,iTween.Hash("from",i_Size * 0.75f,"to",i_Size * 1.2f,"time",0.1f,"easetype",iTween.EaseType.easeInBack,"onupdate","OnInflating","oncomplete","Burst"));

	}
	
	void Burst()
	{
		//shake the camera
		iTween.ShakePosition(g_HUD, iTween.Hash("x",0.25f,"y",0.25f,"time",0.25f));

		//show remaining and add to score
		m_JwlMgr.ShowRBPoints();

		//bomb the jewels!
		m_JwlMgr.BombAllJewels(true);

		//start fireworks...
		UI_Balloon.enabled = false;
		Statics.PlaySound(UI_Balloon.gameObject,iTween.Hash("audioclip",a_Burst));
		ps_Fireworks.Play(true);

		b_PSplaying = true;

	}

	void Update()
	{
		//blink the button
		if(b_Waiting)
		{
			// Time builds up until it reaches f_Goal (0.2 s), then the label flips and the count
			// restarts, so it blinks roughly five times a second. The frame that flips does not
			// add its own delta.
			if(f_Elapsed < f_Goal)
			{
				f_Elapsed += Time.deltaTime;
			}
			else
			{
				UI_Inst.enabled = !UI_Inst.enabled;
				f_Elapsed = 0.0f;
			}
		}

		//check if particles done... 
		if(b_PSplaying)
		{
			if(!ps_Fireworks.isPlaying)
			{
				b_PSplaying = false;
				m_JwlMgr.ResetFromRB();
			}
		}
	}

}
