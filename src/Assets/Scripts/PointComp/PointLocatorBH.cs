/*
 * Finds its Sign child's sprite on Awake; changeAtlas switches it to the Checkmark sprite.
 */
using UnityEngine;

public class PointLocatorBH : MonoBehaviour {

	UISprite m_Sprite;

	void Awake () {
		m_Sprite = transform.Find("Sign").GetComponent<UISprite>();
	}

	public void changeAtlas () {
		m_Sprite.spriteName = "Checkmark";
	}



	void Update () {
	
	}
}
