// J1-J3: the title, its options and the power-up shop.
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void FirstRunWritesDefaultsAndShowsProfile()
	{
		Session s = new Session();
		string shown = s.Flush();
		string prefs = s.Do("prefs");
		foreach (string p in new[] { "GameState = 1", "AdState = 0", "PlayerCoins = 0", "MusicState = 1", "SoundState = 1", "HighSound = 0", "FB_1stLogin = 0", "FB_Setup = 0" })
			Assert.Contains(p, prefs);
		Assert.Contains("Profile/UI_Window/UI_Name: You", shown);
		Assert.Contains("Profile/UI_CoinPanel/UI_Coins: 0", shown);
		Assert.Contains("Title/BTN_Start", s.Do("buttons"));
		Assert.True(Play.Find<MusicController>().audio.isPlaying);
	}
}
