using UnityEngine;

public class PointLocatorBH : MonoBehaviour {

	UISprite M_Sprite;

	void Awake () {
		M_Sprite = transform.Find("Sign").GetComponent<UISprite>();
	}

	public void changeAtlas () {
		M_Sprite.spriteName = "Checkmark";
	}



	void Update () {
	
	}
}
