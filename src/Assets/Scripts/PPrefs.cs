/*
 * Static pass-throughs to Unity's PlayerPrefs, so all preference access goes through one class.
 * Missing keys return the caller's default, which is 0 for GetInt.
 */
using UnityEngine;

public class PPrefs : MonoBehaviour 
{
	public static void SetInt(string _str, int _i)
	{
		PlayerPrefs.SetInt(_str,_i);
	}
	
	public static int GetInt(string _str, int _defaultI=0)
	{
		return PlayerPrefs.GetInt(_str,_defaultI);
	}

	public static void SetString (string _name, string _content)
	{
		PlayerPrefs.SetString (_name, _content);
	}
	
	public static string GetString (string _name, string _defaultValue="")
	{
		return PlayerPrefs.GetString (_name, _defaultValue);
	}
	
	public static void DeleteKey (string _str)
	{
		PlayerPrefs.DeleteKey (_str);
	}
}
