/*
 * Loads the scene "MAINtest" as soon as this object starts.
 */
using UnityEngine;

public class GameLoader : MonoBehaviour 
{
	public UISprite	UI_Whirl; 
	public AdManager m_Ad;
	// Use this for initialization
	void Start () 
	{
		Application.LoadLevel("MAINtest");
	}
	
	void OnLoadsDone()
	{
		Debug.Log("GameLoader - OnLoadsDone");
	}
	
	void Update () 
	{
		
	}
}
