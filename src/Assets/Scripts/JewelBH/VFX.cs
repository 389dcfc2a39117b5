/*
 * Spawns visual effects for the jewel board. Each method clones a prefab or an entry from ar_PWRFX
 * or ar_ADDFX, parents it, places it and activates it. Most power-up and coin effects then hand
 * the jewel's poof delay to MultiParticle.Setup. Score pop-ups go through ScorePointBH, and
 * ClearPoints removes score pop-ups found under this object.
 */
using UnityEngine;

public class VFX : MonoBehaviour 
{
	public GameObject m_Point;
	public GameObject m_ScorePoint;
	public GameObject[] ar_PWRFX;
	public GameObject[] ar_ADDFX;
	public GameObject m_Hint;
	public GameObject go_AddCoin;
	GameObject go_PointsParent;
	public AudioClip a_Hint;
	public AudioClip a_RBPoints;
	
	public void ShowPoint(Vector3 _v3, GameObject _parent)
	{
		// The m_Hint prefab is cloned here, not m_Point. Its z of -5 puts it in front of the
		// board.
		GameObject ptmp = (GameObject)Instantiate(m_Hint);
		ptmp.transform.parent = transform;
		ptmp.transform.localPosition = new Vector3(_v3.x,_v3.y,-5);
		ptmp.transform.localScale = Vector3.one;
		ptmp.SetActive(true);
		
		// Sounds only when the "SoundState" preference is on, as Statics.PlaySound decides.
		Statics.PlaySound(ptmp, iTween.Hash("audioclip",a_Hint));
	}
	
	public void ShowStar(Vector3 _v3, GameObject _parent)
	{
		GameObject ptmp = NGUITools.AddChild(_parent, m_Point); 
		_v3.z=-10;
		ptmp.GetComponent<UISprite>().spriteName="star";
		ptmp.transform.localPosition= _v3;
		ptmp.transform.localScale = Vector3.one;
		
		// The star removes itself one second after it is spawned.
		Destroy(ptmp,1);
	}	
	
	public void ShowScorePoint(int _points, JewelBH _jwl, GameObject _parent)
	{
		// Only the first parent passed in is remembered. Later calls do not replace it.
		if(go_PointsParent == null)
		{
			go_PointsParent = _parent;
		}
		
		GameObject ptmp = NGUITools.AddChild(_parent, m_ScorePoint);
		ptmp.transform.localPosition = _jwl.transform.localPosition;
		// Starts at zero scale, and ScorePointBH.Show then handles the display.
		ptmp.transform.localScale = Vector3.zero;
		ptmp.SetActive(true);
		ptmp.GetComponent<ScorePointBH>().Show(_points, _jwl);		
	}
	
	public void ShowRainbowScore(int _points, GameObject _parent)
	{
		GameObject ptmp = NGUITools.AddChild(_parent, m_ScorePoint);
		Vector3 p = Vector3.zero;
		p.z = -1;
		ptmp.transform.localPosition = p;
		ptmp.transform.localScale = Vector3.zero;
		ptmp.SetActive(true);
		ptmp.GetComponent<ScorePointBH>().SetRainbow(true);
		ptmp.GetComponent<ScorePointBH>().Show(_points);	
		
		Statics.PlaySound(ptmp, iTween.Hash("audioclip",a_RBPoints, "delay",0.25f));
	}
	
	public void ClearPoints()
	{		
		// Searches only this object's own hierarchy, not the parents used for the score pop-ups.
		ScorePointBH[] scps= gameObject.GetComponentsInChildren<ScorePointBH>();
		foreach(ScorePointBH item in scps)
		{
			// An object whose name equals the template's name is skipped, so the template itself
			// survives.
			if(item.gameObject.name != m_ScorePoint.name)
			{
				Debug.Log("Destroying "+item.gameObject.name);
				Destroy(item.gameObject);
			}
		}			
	}
		
	public void ShowPowerUpFX(JewelBH _jwl, JewelPowerUp _pwr)
	{
		// A result of -1 means no effect, which is what None gives.
		int ptmp = -1;
		
		// Maps each power-up to a slot in ar_PWRFX, so the array needs at least 12 entries. Slot 4
		// is skipped here because ShowColorMashFX uses it. For example, BombLineV selects slot 6.
		switch(_pwr)
		{
		case JewelPowerUp.None:			
			break;			
		case JewelPowerUp.Bomb:
			ptmp = 0;
			break;
		case JewelPowerUp.LineH:
			ptmp = 1;
			break;
		case JewelPowerUp.LineV:
			ptmp = 2;
			break;
		case JewelPowerUp.Cross:
			ptmp = 3;
			break;
		case JewelPowerUp.BombLineH:
			ptmp = 5;
			break;
		case JewelPowerUp.BombLineV:
			ptmp = 6;
			break;
		case JewelPowerUp.BombCross:
			ptmp = 7;
			break;			
		case JewelPowerUp.Shuriken:
			ptmp = 8;
			break;		
		case JewelPowerUp.MacroBomb:
			ptmp = 9;
			break;		
		case JewelPowerUp.RainbowBlast:
			ptmp = 10;
			break;		
		case JewelPowerUp.ColorMash:
			ptmp = 11;
			break;				
		}
		
		if(ptmp >= 0)
		{
			GameObject vtmp = (GameObject)Instantiate(ar_PWRFX[ptmp]);
			vtmp.transform.parent = transform;
			vtmp.transform.localPosition = new Vector3(_jwl.transform.localPosition.x, _jwl.transform.localPosition.y, -10);
			vtmp.transform.localScale = Vector3.one;
			vtmp.SetActive(true);
			
			// Each direct child is switched on one by one after the root is activated.
			for(int i = 0; i < vtmp.transform.childCount; i++)
			{
				vtmp.transform.GetChild(i).gameObject.SetActive(true);
			}
			
			vtmp.GetComponent<MultiParticle>().Setup(_jwl.GetPoofDelay());
		}
	}
	
	public void ShowColorMashFX(JewelBH _jcm, JewelBH _jcol)
	{
		GameObject vtmp = (GameObject)Instantiate(ar_PWRFX[4]);
		vtmp.transform.parent = transform;
		vtmp.transform.localPosition = new Vector3(_jcm.transform.localPosition.x, _jcm.transform.localPosition.y, -10);
		vtmp.transform.localScale = Vector3.one;
		vtmp.SetActive(true);			
		// The particle colour comes from the colour jewel (_jcol), but the effect is placed on the
		// colour-mash jewel (_jcm).
		vtmp.GetComponent<ParticleSystem>().startColor = Statics.getJewelColor(_jcol.GetType());		
		vtmp.GetComponent<ParticleSystem>().Play();
	}
	
	public void ShowPowerAddFX(JewelBH _jwl, JewelPowerUp _pwr)
	{
		// Power-ups with no case here, None included, fall back to ar_ADDFX[0].
		int ptmp = 0;
		
		switch(_pwr)
		{
		case JewelPowerUp.Bomb:
			ptmp = 0;
			break;
		case JewelPowerUp.LineH:
			ptmp = 1;			
			break;
		case JewelPowerUp.LineV:
			ptmp = 2;
			break;
		case JewelPowerUp.Cross:
			ptmp = 3;
			break;
		case JewelPowerUp.ColorMash:
			ptmp = 4;
			break;
		}
		
		GameObject vtmp = (GameObject)Instantiate(ar_ADDFX[ptmp]);			
		// Parented to the jewel itself, so the effect moves with it.
		vtmp.transform.parent = _jwl.transform;
		vtmp.transform.localPosition = new Vector3(0, 0, -5);
		vtmp.transform.localScale = Vector3.one;
		vtmp.SetActive(true);
	}
	
	public void ShowPoofFX(GameObject _parent, int _id = 0)
	{
		GameObject vtmp = (GameObject)Instantiate(ar_PWRFX[_id]);
		vtmp.transform.parent = _parent.transform;
		vtmp.transform.localPosition = Vector3.zero;
		vtmp.transform.localScale = Vector3.one;
		vtmp.SetActive(true);
		
		for(int i = 0; i < vtmp.transform.childCount; i++)
		{
			vtmp.transform.GetChild(i).gameObject.SetActive(true);
		}
		
		// A poof starts with no delay. The _id indexes ar_PWRFX directly.
		vtmp.GetComponent<MultiParticle>().Setup(0);
	}
		
	public void ShowCoinAddFX(JewelBH _jwl)
	{
		GameObject vtmp = (GameObject)Instantiate(go_AddCoin);			
		vtmp.transform.parent = _jwl.transform;
		vtmp.transform.localPosition = new Vector3(0, 0, -5);
		vtmp.transform.localScale = Vector3.one;
		vtmp.SetActive(true);
		
		for(int i = 0; i < vtmp.transform.childCount; i++)
		{
			vtmp.transform.GetChild(i).gameObject.SetActive(true);
		}
		
		vtmp.GetComponent<MultiParticle>().Setup(_jwl.GetPoofDelay());		
	}
	
	public void TestFX()
	{
		GameObject vtmp = (GameObject)Instantiate(ar_PWRFX[1]);
		vtmp.transform.parent = transform;
		vtmp.transform.localPosition = new Vector3(0, 0, -10);
		vtmp.transform.localScale = Vector3.one;
		vtmp.SetActive(true);
		
		// Fixed line effect at the centre of this object, set up with a delay argument of 1.
		vtmp.GetComponent<MultiParticle>().Setup(1);
	}
}
