/*
 * Pops up a score number that scales in, waits, shrinks to nothing and destroys itself. The jewel
 * overload tints or hides the backing sprite from the jewel's state. The points-only overload can
 * instead step the backing through the heart colours with chained tweens before hiding.
 */
using UnityEngine;

public class ScorePointBH : MonoBehaviour
{
	public UILabel ScoreText;
	public UISprite ScoreArea;
	public bool b_Rainbow;
	private bool b_Recolouring;

	//colors
	private Color[] a_Colors;
	private int i_ColorCnt;


	void Start () {
		ScoreArea.alpha = 0.9f;
	}

	public void SetRainbow(bool _b)
	{
		b_Rainbow = _b;
	}

	public void Show(int _points, JewelBH _jwl)
	{
		ScoreText.text = _points.ToString();

		//normal pop ups get a little rainbow area
		if(_jwl.getPowerUp() == JewelPowerUp.None)
		{
			// True only when the fall combo is at least 2; a first fall hides the backing area.
			if(_jwl.getFallComboNum()-1>=1)
			{
				//add a nice rainbow circle...
				ScoreArea.color = Statics.getJewelColor(_jwl.GetType());
			}
			else
			{
				ScoreArea.enabled = false;
			}
		}
		else if(_jwl.isExploding())
		{
			//use fancy shape and add jewel color...
			ScoreArea.spriteName = "PointSplash";
			ScoreArea.color = Statics.getJewelColor(_jwl.GetType());
		}
		else
		{
			ScoreArea.enabled = false;
		}

		iTween.ScaleTo(gameObject,iTween.Hash("x",1.0f,"y",1.0f,"time",0.25,"oncomplete","onShowed"));
	}

	public void Show(int _points)
	{
		iTween.ScaleTo(gameObject,iTween.Hash("x",1.0f,"y",1.0f,"time",0.25));

		a_Colors = Statics.GetHeartColors();
		ScoreArea.spriteName = "PointSplash";

		ScoreText.text = _points.ToString();

		if(b_Rainbow)
		{
			b_Recolouring = true;
			iTween.ValueTo(gameObject,iTween.Hash("from",ScoreArea.color,"to",a_Colors[i_ColorCnt],"delay",0.25f,"time",0.15f,"onupdate","OnColor","oncomplete","OnColored","oncompletetarget",gameObject));	
		}
	}

	void OnColor(Color _c)
	{
		if(b_Recolouring)
		{
			ScoreArea.color = _c;
		}
		
	}
	
	void OnColored()
	{
		if(b_Recolouring)
		{
			i_ColorCnt++;
			// Starting from 0, the count reaches 7 after seven 0.15 s steps (indexes 0 to 6), so
			// a_Colors needs at least seven entries. With the 0.25 s delay, the popup starts
			// hiding about 1.3 s after Show.
			if(i_ColorCnt == 7)
			{
				b_Recolouring = false;
			}
			if(b_Recolouring)
			{
				iTween.ValueTo(gameObject,iTween.Hash("from",ScoreArea.color,"to",a_Colors[i_ColorCnt],"time",0.15f,"onupdate","OnColor","oncomplete","OnColored","oncompletetarget",gameObject));	
			}
			else
			{
				onShowed();
			}
		}
		
	}

	void onShowed()
	{
		// Scaling by 0 multiplies the current scale down to nothing, after a 0.5 s pause.
		iTween.ScaleBy(gameObject,iTween.Hash("x",0.0f,"y",0.0f,"delay",0.5,"time",0.25,"oncomplete","onHidden"));
	}

	void onHidden()
	{
		Destroy(gameObject);
	}
}
