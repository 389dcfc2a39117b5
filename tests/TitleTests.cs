// The title, its options and the power-up shop.
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void FirstRunWritesDefaultsAndShowsProfile()
	{
		Session s = new Session();
		// Flush returns what the new session printed on starting, the profile panel included.
		string shown = s.Flush();
		string prefs = s.Do("prefs");
		// Each of these defaults is expected after a first start.
		foreach (string p in new[] { "GameState = 1", "AdState = 0", "PlayerCoins = 0", "MusicState = 1", "SoundState = 1", "HighSound = 0", "FB_1stLogin = 0", "FB_Setup = 0" })
			Assert.Contains(p, prefs);
		Assert.Contains("Profile/UI_Window/UI_Name: You", shown);
		Assert.Contains("Profile/UI_CoinPanel/UI_Coins: 0", shown);
		Assert.Contains("Title/BTN_Start", s.Do("buttons"));
		// The music plays because MusicState defaults to 1.
		Assert.True(Play.Find<MusicController>().audio.isPlaying);
	}

	[Fact]
	public void OptionsFlipMusicAndSoundAndClose()
	{
		Session s = new Session();
		AudioSource music = Play.Find<MusicController>().audio;
		// Short waits between clicks let each toggle finish; both prefs then go to 0 and the music
		// stops.
		s.Do("click Title/BTN_Options", "wait 1", "click BTN_Music", "wait 0.2", "click BTN_Sound", "wait 0.2");
		string p = s.Do("prefs");
		Assert.Contains("MusicState = 0", p);
		Assert.Contains("SoundState = 0", p);
		Assert.False(music.isPlaying);
		// Clicking both again restores 1 and the music plays again.
		s.Do("click BTN_Music", "wait 0.2", "click BTN_Sound", "wait 0.2");
		p = s.Do("prefs");
		Assert.Contains("MusicState = 1", p);
		Assert.Contains("SoundState = 1", p);
		Assert.True(music.isPlaying);
		Assert.DoesNotContain("Options/", s.Do("click Options/UI_Window/BTN_Close", "wait 1", "buttons"));
	}

	static Session Shop(int _coins)
	{
		Session s = new Session();
		PlayerPrefs.SetInt("PlayerCoins", _coins);
		s.Do("click Title/BTN_Start", "wait 1");
		return s;
	}

	static string Pick(Session _s, string _pwr)
	{
		// Choosing a power-up prints its description and the running total cost.
		return _s.Do("click Shop/" + _pwr + "/BTN", "wait 0.5");
	}

	[Fact]
	public void ShopBuysPowerUpsAndStartsGame()
	{
		Session s = Shop(500);
		string o = Pick(s, "pwr_dice");
		Assert.Contains("Shop/Desc/TXT_Title: Random Dice", o);
		// UI_Cost is the running total: dice is 100, and adding x2 makes 300, so x2 costs 200.
		Assert.Contains("Shop/Cost/UI_Cost: 100", o);
		Assert.Contains("Shop/Cost/UI_Cost: 300", Pick(s, "pwr_x2"));
		s.Do("click Shop/BTN_Start", "wait 0.2");
		// Only two sections are filled, so PWR3 is empty and the joined string ends in a space.
		Assert.Equal("pwr_dice pwr_x2 ", PlayerPrefs.GetString("PWR1") + " " + PlayerPrefs.GetString("PWR2") + " " + PlayerPrefs.GetString("PWR3"));
		// The 300 total is taken from the 500 when Start is clicked, which leaves 200.
		Assert.Equal(200, PlayerPrefs.GetInt("PlayerCoins"));
		o = s.Do("wait 2", "wait 2", "wait 2", "wait 2");
		Assert.Contains("Profile/UI_CoinPanel/UI_Coins: 200", o);
		Assert.Contains("HUD/MSG_PWR/UI_PWRName: Random Dice", o);
	}

	// Choosing again or X empties a section; a fourth is refused and costs nothing.
	[Fact]
	public void ShopEmptiesSectionsAndRefusesFourth()
	{
		Session s = Shop(2000);
		Pick(s, "pwr_dice");
		Pick(s, "pwr_x2");
		// Dice at 100, x2 at 200 and pearl at 300 make 600 and fill all three sections.
		Assert.Contains("UI_Cost: 600", Pick(s, "pwr_pearl"));
		// A fourth choice prints its name but no cost, and nothing is added.
		string o = Pick(s, "pwr_bomb");
		Assert.Contains("Super Bomb", o);
		Assert.DoesNotContain("UI_Cost", o);
		// Choosing dice again drops it: 600 - 100 = 500.
		Assert.Contains("UI_Cost: 500", Pick(s, "pwr_dice"));
		// The X on Section2 drops x2: 500 - 200 = 300.
		Assert.Contains("UI_Cost: 300", s.Do("click Shop/Section2/BTN_X", "wait 0.5"));
		// Hand fills the freed first section (1000, so it costs 700), and timer fills the second
		// (1500, so it costs 500).
		Assert.Contains("UI_Cost: 1000", Pick(s, "pwr_hand"));
		Assert.Contains("UI_Cost: 1500", Pick(s, "pwr_timer"));
		Assert.DoesNotContain("UI_Cost", Pick(s, "pwr_bomb"));
		s.Do("click Shop/BTN_Start", "wait 0.2");
		Assert.Equal("pwr_hand pwr_timer pwr_pearl", PlayerPrefs.GetString("PWR1") + " " + PlayerPrefs.GetString("PWR2") + " " + PlayerPrefs.GetString("PWR3"));
		// The 1500 total is taken from 2000, which leaves 500.
		Assert.Equal(500, PlayerPrefs.GetInt("PlayerCoins"));
	}

	[Fact]
	public void ShopWithTooFewCoinsOffersStoreAndBackReturns()
	{
		Session s = Shop(0);
		string o = s.Do("click Shop/pwr_dice/BTN", "wait 0.2");
		// Checked 0.2 seconds after the click, the coin label is no longer white.
		Assert.NotEqual(Color.white, Play.Find<FBProfileBH>().UI_Coins.color);
		o += s.Do("wait 0.5");
		// Half a second later the store's not-enough-coins window shows, and no cost appears.
		Assert.Contains("ExtrasShop/UI_NMC/UI_Title: Not enough coins!", o);
		Assert.DoesNotContain("UI_Cost", o);
		Assert.DoesNotContain("UI_NMC", s.Do("click ExtrasShop/UI_NMC/BTN_Close", "wait 0.5", "buttons"));
		// Back returns to the title, and the shop's start button is gone.
		o = s.Do("click Shop/BTN_Back", "wait 1", "buttons");
		Assert.Contains("Title/BTN_Start", o);
		Assert.DoesNotContain("Shop/BTN_Start", o);
	}
}
