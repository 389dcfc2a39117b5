// Builds MAINtest's Facebook object and the Facebook test scenes FBtest and FBTest2.
using UnityEngine;
using static Build;

/// <summary>
/// Each builder makes its scene's objects as roots. Only FacebookObject takes a parent, and every
/// call shown passes null.
/// </summary>
static class FacebookScenes
{
	// The game's app on Facebook, as the service (stubs/Prime31/facebook.json) knows it.
	const string AppID = "482737331762342";
	const string Namespace = "bedazzledhd";

	// FBCP over FB_Android and FBButtonListener, which answer each other on this object.
	public static FBCP FacebookObject(GameObject parent)
	{
		GameObject go = Go("Facebook", parent);
		go.AddComponent<FB_Android>();
		go.AddComponent<FBButtonListener>();
		FBCP fb = go.AddComponent<FBCP>();
		fb.str_AppID = AppID;
		fb.str_Namespace = Namespace;
		return fb;
	}

	public static void BuildFBtest()
	{
		FBtest test = Add<FBtest>("FBtest");
		GameObject go = test.gameObject;
		// The Facebook object is a separate root beside FBtest, not its child.
		test.m_FBCP = FacebookObject(null);

		test.b_Log = true;
		test.go_log = Go("go_log", go);
		test.UI_Log = Label("UI_Log", test.go_log);

		test.UI_Pic = Add<UITexture>("UI_Pic", go);
		test.UI_Name = Label("UI_Name", go, "no FB user");
		test.t2dDefault = Tex();
		test.t2dArray = new Texture2D[] { Tex(), Tex(), Tex(), Tex(), Tex(), Tex() };

		// Every button aims at FBtest's own object, so each fn string names a method looked for
		// there.
		test.btn_Login = Button("btn_Login", go, go, "FBLogin", "Login");
		test.btn_Logout = Button("btn_Logout", go, go, "FBLogout", "Logout");
		Button("ToggleLog", go, go, "ToggleLog", "Log");
		Button("ClearLog", go, go, "ClearLog", "Clear log");
		Button("ShowFOGRanking", go, go, "ShowFOGRanking", "FOG ranking");

		// Built inactive, so the five buttons below can be neither touched nor listed until
		// go_FBButtons is activated.
		test.go_FBButtons = Go("go_FBButtons", go, false);
		Button("SaveRandomScore", test.go_FBButtons, go, "SaveRandomScore", "Random score");
		Button("PostCurrentScore", test.go_FBButtons, go, "PostCurrentScore", "Share score");
		Button("GetFBFriendsData", test.go_FBButtons, go, "GetFBFriendsData", "Friends' scores");
		Button("StartInvite", test.go_FBButtons, go, "StartInvite", "Invite");
		Button("FBReAuth", test.go_FBButtons, go, "FBReAuth", "Re-authorise");

		test.UI_Ranking = Add<UIPanel>("UI_Ranking", go);
		test.GO_Grid = Go("GO_Grid", test.UI_Ranking.gameObject);
		test.F_Prefab = FriendBox();
	}

	public static void BuildFBTest2()
	{
		FBTest2 test = Add<FBTest2>("FBTest2");
		GameObject go = test.gameObject;

		// These are the same components as FacebookObject, with FBCP2 in place of the FBCP that
		// FacebookObject always adds.
		GameObject fb = Go("Facebook");
		fb.AddComponent<FB_Android>();
		fb.AddComponent<FBButtonListener>();
		test.m_FB = fb.AddComponent<FBCP2>();
		test.m_FB.str_AppID = AppID;
		test.m_FB.str_Namespace = Namespace;

		test.go_FBBTNS = Go("go_FBBTNS", go);
		test.BTN_Login = Button("BTN_Login", test.go_FBBTNS, go, "Click_Login", "Login");
		// Only Login starts active. Logout and Re-authorise are built hidden.
		test.BTN_Logout = Button("BTN_Logout", test.go_FBBTNS, go, "Click_Logout", "Logout", false);
		test.BTN_ReAuth = Button("BTN_ReAuth", test.go_FBBTNS, go, "Click_ReAuth", "Re-authorise", false);

		// The profile group starts hidden, with its two buttons.
		test.go_FBProfile = Go("go_FBProfile", go, false);
		GameObject profile = test.go_FBProfile;
		test.UI_Pic = Add<UITexture>("UI_Pic", profile);
		test.UI_Name = Label("UI_Name", profile);
		test.UI_FBScore = Label("UI_FBScore", profile);
		test.UI_MyScore = Label("UI_MyScore", profile);
		test.UI_FBFResult = Label("UI_FBFResult", profile);
		Button("BTN_RandomScore", profile, go, "Click_RandomScore", "Random score");
		Button("BTN_SyncScore", profile, go, "Click_SyncScore", "Sync score");
	}

	// FBtest's ranking line, a prefab: picture, name, score, frame, rank.
	static FriendBoxBH FriendBox()
	{
		// Unlike MainScene's FriendBox, nothing here is positioned, the rank number sits inside
		// the rank panel, and go_FB is a bare hidden object rather than a sprite.
		FriendBoxBH box = Add<FriendBoxBH>("FriendBox");
		GameObject go = box.gameObject;
		box.UI_BG = Sprite("UI_BG", go, "friendbox");
		box.UI_Pic = Add<UITexture>("UI_Pic", go);
		box.UI_Frame = Sprite("UI_Frame", go, "picframe");
		box.UI_Name = Label("UI_Name", go);
		box.UI_Score = Label("UI_Score", go);
		box.UI_RankPNL = Sprite("UI_RankPNL", go, "rankpanel");
		box.UI_RankNum = Label("UI_RankNum", box.UI_RankPNL.gameObject);
		box.go_FB = Go("go_FB", go, false);
		// Registered with Engine.Asset like MainScene's prefabs. Its return value is not kept; the
		// box itself is returned.
		Engine.Asset(go);
		return box;
	}
}
