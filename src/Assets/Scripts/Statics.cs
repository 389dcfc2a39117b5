/*
 * Shared static settings and helpers for the jewel board. They build colours from 0–255
 * components, count matches, pick random ints and play sounds gated by a preference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Statics
{
	public static float f_JWLSize = 1f;
	public static float f_JWLDiff = 45f;
	public static float f_diff;	
	
	public static Color[] GetHeartColors()
	{
		// Seven colours are written as 0–255 values and then divided by 255 into Unity's 0–1
		// range. For example, 75 becomes about 0.294.
		Color[] ctmp = new Color[7];
		ctmp[0] = new Color(255,75,75,255);
		ctmp[1] = new Color(255,198,75,255);
		ctmp[2] = new Color(255,255,75,255);
		ctmp[3] = new Color(91,255,75,255);
		ctmp[4] = new Color(75,240,255,255);
		ctmp[5] = new Color(126,75,255,255);
		ctmp[6] = new Color(255,75,176,255);
		
		for(int i = 0; i < ctmp.Length; i++)
		{
			ctmp[i]/=255;
		}
		
		return ctmp;
	}
	
	public static float getJewelDistance()
	{
		// Returns the static f_diff as last assigned. It is 0 until something sets it.
		return f_diff;
	}
	
	public static int GetNumMatches(List<Match> _list)
	{
		int ctmp = 0;
		// Null slots in the list are not counted.
		for(int i = 0; i < _list.Count; i++)
		{
			if(_list[i] != null)
			{
				ctmp++;
			}
		}
		
		return ctmp;
	}
		
	public static int GetRandomNotEqual(int _min, int _max, int _eq)
	{
		// The int overload of Random.Range excludes _max, and a draw equal to _eq is retried. For
		// example, (0,3,1) returns 0 or 2.
		int tmp = UnityEngine.Random.Range(_min,_max);
		
		if(tmp == _eq)
		{
			return GetRandomNotEqual(_min, _max, _eq);
		}
		
		return tmp;
	}
	
	public static Color getJewelColor(int _i)
	{
		Color ctmp = Color.white;
		
		switch (_i) 
		{
		case 0:
			ctmp = new Color(122,34,255,255);
			break;
		case 1:
			ctmp = new Color(51,255,204,255);
			break;
		case 2:			
			ctmp = new Color(0,35,200,255);
			break;
		case 3:
			ctmp = new Color(200,200,200,255);
			break;			
		case 4:			
			ctmp = new Color(122,34,255,255);
			break;
		case 5:
			ctmp = new Color(51,255,69,255);
			break;
		case 6:			
			ctmp = new Color(255,175,122,255);
			break;
		}
		
		// The division runs even for unmatched indices, so those get Color.white divided by 255.
		ctmp/=255;
		
		return ctmp;
	}
	
	public static Color getBubbleColor(int _i)
	{
		Color ctmp = Color.white;
		bool b = false;
		
		switch (_i) 
		{		
		case 0:			
			ctmp = new Color(0,35,200,255);
			b = true;
			break;
		case 1:
			ctmp = new Color(51,255,69,255);
			b = true;
			break;
		case 2:			
			ctmp = new Color(156,156,156,255);
			b = true;
			break;
		case 3:			
			ctmp = new Color(255,175,122,255);
			b = true;
			break;			
		case 4:			
			ctmp = new Color(122,34,255,255);
			b = true;
			break;
		case 5:
			ctmp = new Color(255,41,85,255);
			b = true;
			break;
		case 6:			
			ctmp = new Color(255,222,102,255);
			b = true;
			break;
		}
		
		// Only matched indices are scaled, so an unknown index returns plain white.
		if(b)
		{
			ctmp/=255;
		}
		
		return ctmp;
	}	
	
	
	public static void PlaySound(GameObject _go, Hashtable _params)
	{
		if(PPrefs.GetInt("SoundState",0) == 1)
		{
			// iTween.Stab plays the sound described by _params, but only when the "SoundState"
			// preference is 1.
			iTween.Stab(_go,_params); 	
		}		
	}
}
