/*
 * Fills one ranking row from an FBFriend. The player's row gets a distinct frame and green tints,
 * and the Facebook marker is shown only for friends marked fromFB.
 */
using UnityEngine;

public class FriendBoxBH : MonoBehaviour {

	public UITexture UI_Pic;
	public UILabel UI_Name;
	public UILabel UI_Score;
	public UISprite UI_Frame;
	public UISprite UI_BG;

	public UISprite UI_RankPNL;
	public UILabel UI_RankNum;

	public GameObject go_FB;

	public void Setup(FBFriend _f)
	{
		UI_Pic.mainTexture = _f.pic;
		UI_Name.text = _f.name;
		UI_Score.text = _f.score.ToString();

		if(_f.isPlayer)
		{
			UI_Frame.spriteName = "picframe_player";
			// The components are written as 0 to 255 and divided by 255 to reach Unity's 0 to 1
			// range; for example, 122 becomes about 0.48.
			Color c = new Color(122,255,145,255);
			c /= 255.0f;
			UI_BG.color = c;

			c = new Color(100,255,100,255);
			c /= 255.0f;
			UI_RankPNL.color = c;
		}

		UI_RankNum.text = _f.ranknum.ToString();

		if(!_f.isPlayer && _f.fromFB)
		{
			go_FB.SetActive(true);
		}
	}
}
