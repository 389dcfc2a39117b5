/*
 * Data holder for one ranked entry; score starts at -1 and rank number at 1 until assigned.
 */
using UnityEngine;

public class FBFriend {

	public string name = string.Empty;
	public int score = -1;
	public Texture2D pic;
	public int ranknum=1;
	public bool isPlayer;
	public bool fromFB;

	public FBFriend () {}
	public FBFriend (string n, int s, Texture2D t = null) {
		name = n;
		score = s;
		pic = t;
	}
	
}
