// Pause, time up and game over, ranking, ads.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// The line the session prints each time an interstitial is shown; the tests search or count it
	/// in their output.
	/// </summary>
	const string AD = "AdMob interstitial shown";

	// Half-second steps, so that passing messages are printed.
	static string Run(Session _s, int _secs)
	{
		// Two half-second waits per second asked for, so Run(s, 66) types 132 "wait 0.5" lines and
		// returns all their output joined.
		return _s.Do(Enumerable.Repeat("wait 0.5", 2 * _secs).ToArray());
	}

	// A fresh title with these prefs, through an empty shop into the game.
	static Session Start(out string _o, params (string, int)[] _prefs)
	{
		Session s = new Session();
		// The prefs are written after the session is built but before Start is clicked, so the
		// shop and the game run with them; a key given twice keeps its last value.
		foreach (var p in _prefs) PlayerPrefs.SetInt(p.Item1, p.Item2);
		// The four-second wait lets the game's clock start, and the output so far goes to _o so
		// that callers can append what follows.
		_o = s.Do("click Title/BTN_Start", "wait 1", "click Shop/BTN_Start", "wait 4");
		return s;
	}

	[Fact]
	public void PauseStopsClockAndContinueResumes()
	{
		Session s = Play.InGame();
		// The clock's label is read directly, so its text can be compared before and after waits
		// without parsing the printed output.
		UILabel clock = Play.Find<TimerBH>().TXT_Timer;
		Assert.Contains("HUD/Pause/UI_Title: Paused", s.Do("click HUD/UI_MainGameHUD/BTN_Pause", "wait 1"));
		string t = clock.text;
		// Three seconds pass while paused, and the label must be unchanged afterwards.
		s.Do("wait 3");
		Assert.Equal(t, clock.text);
		Assert.DoesNotContain("Pause/", s.Do("click Pause/BTN_Continue", "wait 2", "buttons"));
		Assert.NotEqual(t, clock.text);
	}

	[Fact]
	public void PauseRetryAndTitleShowInterstitialFirst()
	{
		Session s = Play.InGame();
		UILabel clock = Play.Find<TimerBH>().TXT_Timer;
		// After twelve more seconds of play the clock must read 0:4x.
		s.Do("wait 12", "click BTN_Pause", "wait 1");
		Assert.StartsWith("0:4", clock.text);
		// Retry from the pause menu prints the interstitial line, and six seconds later the clock
		// reads 0:5x again, so the clock was restarted rather than resumed.
		Assert.Contains(AD, s.Do("click Pause/BTN_Retry", "wait 6"));
		Assert.StartsWith("0:5", clock.text);
		Assert.Contains(AD, s.Do("click BTN_Pause", "wait 1", "click Pause/BTN_Title", "wait 3"));
		string o = s.Do("buttons");
		Assert.Contains("Title/BTN_Start", o);
		Assert.DoesNotContain("HUD/", o);
	}

	[Fact]
	public void TimeUpShowsGameOverAndSavesCoins()
	{
		Session s = Play.InGame(1, 250);
		// Row 3, column 5 is made a coin before the swipe, and the score must then read 000300.
		Play.Grid()[3, 5].SetCoin();
		Assert.Contains("Score/UI_Score: 000300", s.Do("swipe 5 5 right", "wait 2"));
		// Sixty-six more seconds run the clock down to the 0:00 the checks below expect.
		string o = Run(s, 66);
		// The game began with 250 coins and got 100, which gives the 350 total that is also saved
		// as PlayerCoins.
		foreach (string l in new[] { "Timer/TXT_Timer: 0:00", "UI_Label: Time's up!", "TXT_Score: 300", "TXT_HiScore: 300", "TXT_CoinsGot: 100", "TXT_CoinsTotal: 350" })
			Assert.Contains(l, o);
		Assert.Contains("PlayerCoins = 350", s.Do("prefs"));
		// The 300 beats the stored high score of 0, so the high-score label turns yellow.
		Assert.Equal(Color.yellow, Play.Find<GameOverBH>().TXT_HiScore.color);
		// After game over no JewelBH is left under the board, inactive ones included.
		Assert.Empty(Play.Find<JWLManager>().GetComponentsInChildren<JewelBH>(true));
		o = s.Do("click GameOver/UI_Buttons/BTN_Title", "wait 3", "buttons");
		Assert.Contains(AD, o);
		Assert.Contains("Title/BTN_Start", o);
	}

	// Ads removed (AdState 1): no interstitial; an old high score stays white.
	[Fact]
	public void NoInterstitialWithAdsRemoved()
	{
		// No swipes are made, so the stored 5000 under HighSound stays the high score and its
		// label stays white.
		Session s = Start(out string o, ("AdState", 1), ("HighSound", 5000));
		o += Run(s, 68);
		Assert.Contains("TXT_HiScore: 5000", o);
		Assert.Equal(Color.white, Play.Find<GameOverBH>().TXT_HiScore.color);
		o += s.Do("click GameOver/UI_Buttons/BTN_Retry", "wait 6");
		Assert.StartsWith("0:5", Play.Find<TimerBH>().TXT_Timer.text);
		o += s.Do("click BTN_Pause", "wait 1", "click Pause/BTN_Title", "wait 3", "buttons");
		Assert.Contains("Title/BTN_Start", o);
		// The output of game over, retry and the return to title is joined into o, so this one
		// check covers every step.
		Assert.DoesNotContain(AD, o);
	}

	[Fact]
	public void RankingSortsBuiltInPlayersAndYou()
	{
		Session s = Start(out _, ("HighSound", 120000));
		Run(s, 68);
		string o = s.Do("click GameOver/UI_Buttons/BTN_Ranking", "wait 1");
		// With 120000 stored, "You" is expected at rank 8, with a built-in player at rank 9.
		foreach (string l in new[] { "UI_RankNum#8: 8", "UI_Name#8: You", "UI_Score#8: 120000", "UI_Name#9: Ravi O." })
			Assert.Contains("FriendBox(Clone)/" + l, o);
		FriendBoxBH[] rows = Play.Find<RankingBH>().GetComponentsInChildren<FriendBoxBH>();
		// There must be twenty rows, their scores non-increasing from top to bottom and their rank
		// labels 1 to 20 in order.
		Assert.Equal(20, rows.Length);
		int[] scores = rows.Select(r => int.Parse(r.UI_Score.text)).ToArray();
		Assert.Equal(scores.OrderByDescending(x => x), scores);
		Assert.Equal(Enumerable.Range(1, 20).Select(i => i.ToString()), rows.Select(r => r.UI_RankNum.text));
		o = s.Do("click Ranking/BTN_Close", "wait 1", "buttons");
		Assert.Contains("GameOver/UI_Buttons/BTN_Retry", o);
		Assert.DoesNotContain("HUD/Ranking/", o);
	}

	// The banner shows once the banner, the interstitial and the in-house banner have loaded; removing ads hides it.
	[Fact]
	public void AdsLoadAtTitleAndInterstitialPrecedesGame()
	{
		Session s = new Session();
		Assert.Contains("AdMob banner shown", s.Flush());
		string o = s.Do("click Title/BTN_Start", "wait 1", "click Shop/BTN_Start", "wait 1");
		// Exactly one interstitial appears between the title and the game.
		Assert.Single(Regex.Matches(o, AD));
		// DisableAds is called directly, and the next Flush must report the banner hidden.
		Play.Find<AdManager>().DisableAds();
		Assert.Contains("AdMob banner hidden", s.Flush());
	}

	// Where AdMob doesn't fill, the in-house banner shows and a tap opens its advert; a game starts with no interstitial.
	// Offline, AdMob isn't asked and the in-house banner shows all the same.
	[Fact]
	public void InHouseBannerShowsWhereAdMobDoesNotFill()
	{
		// With _noFill the local ad button is expected after two seconds, and clicking it prints
		// its OpenURL line.
		Session s = new Session(_noFill: true);
		Assert.Contains("Ads/LocalAd", s.Do("wait 2", "buttons"));
		Assert.Contains("OpenURL: https://example.com/ads/1", s.Do("click Ads/LocalAd"));
		string o = s.Do("click Title/BTN_Start", "wait 1", "click Shop/BTN_Start", "wait 8");
		// The game starts without an interstitial, and the clock shows 0:5x within eight seconds.
		Assert.DoesNotContain(AD, o);
		Assert.Contains("HUD/UI_MainGameHUD/Timer/TXT_Timer: 0:5", o);
		Assert.Contains("Ads/LocalAd", new Session(_offline: true).Do("wait 2", "buttons"));
	}
}
