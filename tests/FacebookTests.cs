// Facebook from the profile, the game-over window and the ranking, and the Facebook test scenes.
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class FacebookTests
{
	/// <summary>
	/// Click commands for the message panel's yes and OK buttons and the profile's Facebook button,
	/// passed straight to Session.Do.
	/// </summary>
	const string YES = "click MSG/UI_MSGPanel/BTN_YES", OK = "click MSG/UI_MSGPanel/BTN_OK", FB = "click Profile/UI_Window/BTN_FB";

	// The title with the account set, connected from the profile; the login's message still open.
	static Session Connect(string _fb, out string _shown)
	{
		// The account given here is the one the login gets; a session without one, as in
		// FailedLoginThenLaterLoginWithoutCoins, gets a failed login.
		Session s = new Session(_fbAccount: _fb);
		s.Do("wait 1", FB, "wait 0.5");
		// Only the output after the yes answer is returned, so the caller sees the login's result
		// rather than the question before it.
		_shown = s.Do(YES, "wait 1");
		return s;
	}

	// Connected, then a 60 s game with those moves, up to the game-over window.
	static Session GameOver(string _fb, out string _shown, params string[] _moves)
	{
		Session s = Connect(_fb, out _shown);
		// OK closes the login message first; the five-second wait lets the game reach its clock
		// before the moves are made.
		s.Do(OK, "wait 1", "click Title/BTN_Start", "wait 1", "click Shop/BTN_Start", "wait 5");
		// The wait is longer than the 60-second clock so the game has time to end and open its
		// window before this returns.
		_shown = s.Do(_moves) + s.Do("wait 70");
		return s;
	}

	// The ranking's rows, top first: "rank name score".
	static string[] Rows()
	{
		// Only boxes under active objects are collected, since includeInactive stays false; the
		// order follows the hierarchy under each root.
		return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<FriendBoxBH>()).Select(b => b.UI_RankNum.text + " " + b.UI_Name.text + " " + b.UI_Score.text).ToArray();
	}

	[Fact]
	public void ProfileConnectAdds500AndShowsName()
	{
		string shown;
		Session s = Connect("ana", out shown);
		Assert.Contains("Profile/UI_Window/UI_Name: Ana Duarte", shown);
		// A first login credits 500 coins, which a new player's coin label then shows.
		Assert.Contains("Profile/UI_CoinPanel/UI_Coins: 500", shown);
		Assert.DoesNotContain("Profile/UI_Window/BTN_FB", s.Do("buttons"));
		FBProfileBH p = Play.Find<FBProfileBH>();
		// The picture must be a texture other than the default one, which shows a picture was
		// loaded for the account.
		Assert.NotNull(p.UI_Pic.mainTexture);
		Assert.NotSame(p.t2d_default, p.UI_Pic.mainTexture);
	}

	[Fact]
	public void FailedLoginThenLaterLoginWithoutCoins()
	{
		Session s = new Session();
		s.Do("wait 1", FB, "wait 0.5");
		string shown = s.Do(YES, "wait 1");
		Assert.Contains("UI_MSG: Couldn't connect to Facebook. Please try again some other time.", shown);
		Assert.Contains("Profile/UI_Window/BTN_FB", s.Do(OK, "wait 1", "buttons"));
		// The account is set only after the failure. FB_1stLogin = 1 marks the first login as
		// done, so no coins are given and no coin label shows.
		FacebookAndroid.Account = "ben";
		PlayerPrefs.SetInt("FB_1stLogin", 1);
		s.Do(FB, "wait 0.5");
		shown = s.Do(YES, "wait 1");
		Assert.Contains("UI_MSG: Facebook login successful!", shown);
		Assert.Contains("Profile/UI_Window/UI_Name: Ben Okafor", shown);
		Assert.DoesNotContain("UI_Coins", shown);
		// The high score kept for that account is copied into the FB_HiScore pref on login.
		Assert.Contains("FB_HiScore = 4200", s.Do("prefs"));
	}

	[Fact]
	public void ResetScoreAsksToAuthoriseThenPostsIt()
	{
		string shown;
		Session s = Connect("ben", out shown);
		// A nonzero local score, so the reset can be seen setting it to 0 along with FB_HiScore.
		PlayerPrefs.SetInt("HighSound", 9000);
		Assert.Contains("to post in your timeline?", s.Do(OK, "wait 1", "click Profile/UI_Window/BTN_Reset", "wait 0.5"));
		s.Do(YES, "wait 1");
		string prefs = s.Do("prefs");
		Assert.Contains("FB_HiScore = 0", prefs);
		Assert.Contains("HighSound = 0", prefs);
	}

	[Fact]
	public void GameOverPostsScoreAndRankingSharesInvitesLogsOut()
	{
		string shown;
		Session s = GameOver("ana", out shown, "swipe 5 6 left");
		// One plain three gives 300, and a nonzero score brings the question to post it; the game
		// with no moves in NoFriendsRankingAndInviteAnswersNo scores 0 and gets no such question.
		Assert.Contains("go_Score/TXT_Score: 300", shown);
		Assert.Contains("to post in your timeline?", shown);
		Assert.Contains("go_Window/go_Sync: Score posted", s.Do(YES, "wait 1"));
		s.Do(OK, "wait 1", "click HUD/GameOver/UI_Buttons/BTN_Ranking", "wait 1");
		string[] rows = Rows();
		Assert.Equal(22, rows.Length);
		Assert.Equal(new[] { "13 Cai Lindqvist 15300", "18 Dee Harlow 8800", "22 Ana Duarte 300" }, rows.Where(r => r.Contains(" 15300") || r.Contains(" 8800") || r.Contains("Ana")));
		s.Do("click HUD/Ranking/BTN_Share", "wait 1");
		shown = s.Do(YES, "wait 1");
		// Carriage returns are stripped so the check holds whether the message uses CRLF or LF
		// line breaks.
		Assert.Contains("UI_MSG: Successfully shared!\nYou got 100 coins!", shown.Replace("\r", ""));
		Assert.Contains("Ranking/UI_ScoreShared/UI_Label: Score shared!", shown);
		shown = s.Do(OK, "wait 1", "click HUD/Ranking/BTN_Invite", "wait 1");
		Assert.Contains("UI_MSG: Invited Successfully!\nYou got 100 coins!", shown.Replace("\r", ""));
		shown = s.Do(OK, "wait 1", "click HUD/Ranking/BTN_Logout", "wait 1", "click HUD/Ranking/BTN_Close", "wait 1");
		Assert.Contains("go_Window/UI_UserName: You", shown);
		// The 700 coins are 500 from the first login, plus 100 for the share and 100 for the
		// invite.
		Assert.Contains("go_Coins/TXT_CoinsTotal: 700", shown);
		// Logging out brings the Facebook button back on the game-over window and sets FB_Setup to
		// 0.
		Assert.Contains("HUD/GameOver/go_Window/BTN_FB", s.Do("buttons"));
		Assert.Contains("FB_Setup = 0", s.Do("prefs"));
	}

	[Fact]
	public void NoFriendsRankingAndInviteAnswersNo()
	{
		string shown;
		Session s = GameOver("ben", out shown);
		Assert.DoesNotContain("to post in your timeline?", shown);
		s.Do("click HUD/GameOver/UI_Buttons/BTN_Ranking", "wait 1");
		string[] rows = Rows();
		Assert.Equal(20, rows.Length);
		// The player's row comes last, at rank 20, with the 0 of a game played without moves.
		Assert.Equal("20 Ben Okafor 0", rows[19]);
		Assert.DoesNotContain("Invited", s.Do("click HUD/Ranking/BTN_Invite", "wait 1"));
		string prefs = s.Do("prefs");
		// Coins stay at the 500 from the first login, and FB_Invited stays 0 because the invite
		// got no invitation through.
		Assert.Contains("PlayerCoins = 500", prefs);
		Assert.Contains("FB_Invited = 0", prefs);
	}

	[Fact]
	public void FBtestSceneButtons()
	{
		Session s = new Session("FBtest", _fbAccount: "ana");
		PlayerPrefs.SetInt("FB_1stLogin", 1);
		Assert.Contains("FBtest/UI_Name: Ana Duarte", s.Do("click btn_Login", "wait 1"));
		s.Do("click SaveRandomScore", "wait 1");
		// SaveRandomScore stores a random local high score; the check is that the same value
		// reached FB_HiScore.
		int n = PlayerPrefs.GetInt("HighSound");
		Assert.Equal(n, PlayerPrefs.GetInt("FB_HiScore"));
		s.Do("click GetFBFriendsData", "wait 1");
		// The random score is expected to rank below both friends, putting the player third of
		// three rows.
		Assert.Equal(new[] { "1 Cai Lindqvist 15300", "2 Dee Harlow 8800", "3 Ana Duarte " + n }, Rows());
		Assert.Contains("test FBShareHS! -> True", s.Do("click PostCurrentScore", "wait 1"));
		Assert.Contains("FBDialogY!", s.Do("click StartInvite", "wait 1"));
		Assert.Contains("FBtest/UI_Name: no FB user", s.Do("click btn_Logout", "wait 1"));
		Assert.DoesNotContain("go_FBButtons", s.Do("buttons"));
	}

	[Fact]
	public void FBTest2SceneButtons()
	{
		Session s = new Session("FBTest2", _fbAccount: "ana");
		s.Do("click BTN_Login", "wait 1");
		// After a login, only Logout and ReAuth are offered, in that order.
		Assert.Equal("FBTest2/go_FBBTNS/BTN_Logout\nFBTest2/go_FBBTNS/BTN_ReAuth\n", s.Do("buttons").Replace("\r", ""));
		string shown = s.Do("click BTN_ReAuth", "wait 1").Replace("\r", "");
		Assert.Contains("go_FBProfile/UI_Name: Ana Duarte", shown);
		Assert.Contains("go_FBProfile/UI_FBScore: 0", shown);
		Assert.Contains("Cai Lindqvist - 15300\nDee Harlow - 8800\n", shown);
		s.Do("click BTN_RandomScore", "wait 1");
		string n = PlayerPrefs.GetInt("PlayerHiScore").ToString();
		Assert.Contains("go_FBProfile/UI_FBScore: " + n, s.Do("click BTN_SyncScore", "wait 1"));
		s.Do("click BTN_Logout", "wait 1");
		Assert.Equal("FBTest2/go_FBBTNS/BTN_Login\n", s.Do("buttons").Replace("\r", ""));
		// The local FB_HiScore pref is deleted, yet ReAuth still shows the synced score, so the
		// score is read back from the account.
		PlayerPrefs.DeleteKey("FB_HiScore");
		s.Do("click BTN_Login", "wait 1");
		Assert.Contains("go_FBProfile/UI_FBScore: " + n, s.Do("click BTN_ReAuth", "wait 1"));
		// the session ends before the data loads: the load fails, and a new login succeeds alone
		FacebookAndroid.logout();
		Play.Find<FBCP2>().LoadUserData(Play.Find<FBTest2>().gameObject);
		s.Do("wait 1");
		Assert.Equal("FBTest2/go_FBBTNS/BTN_Login\n", s.Do("buttons").Replace("\r", ""));
		s.Do("click BTN_Login", "wait 1");
		Assert.Equal("FBTest2/go_FBBTNS/BTN_Logout\nFBTest2/go_FBBTNS/BTN_ReAuth\n", s.Do("buttons").Replace("\r", ""));
	}
}
