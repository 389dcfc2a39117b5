// Drives the player's Session as a user types, and finds the scene's objects for the checks.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	// Runs the typed lines one after another and returns all they printed.
	public static string Do(this Session _s, params string[] _lines)
	{
		// Lines run in order, each one's output appended.
		return string.Concat(_lines.Select(_s.Do));
	}

	// From the title through the shop (buying the named power-ups) to a running clock.
	public static Session InGame(int _seed = 1, int _coins = 0, params string[] _pwrs)
	{
		Session s = new Session("Intro", _seed);
		PlayerPrefs.SetInt("PlayerCoins", _coins);
		s.Do("click Title/BTN_Start", "wait 1");
		foreach (string p in _pwrs) s.Do("click Shop/" + p + "/BTN", "wait 0.5");
		// 4 s to the running clock, plus 3 s for each power-up message; for example, 2 power-ups
		// means "wait 10".
		s.Do("click Shop/BTN_Start", "wait " + (4 + 3 * _pwrs.Length));
		return s;
	}

	// The first component of that type in the scene, active or not.
	public static T Find<T>() where T : Component
	{
		// Null if none is found.
		return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<T>(true)).FirstOrDefault();
	}

	// The board's jewels by row and column, as the player's board command reads them.
	public static JewelBH[,] Grid()
	{
		JewelBH[,] g = new JewelBH[8, 8];
		foreach (JewelBH j in Find<JWLManager>().GetComponentsInChildren<JewelBH>())
		{
			Vector3 p = j.transform.localPosition;
			// Cells are 45 apart, with (0,0) at x = -155, y = 155; for example, x = 160 gives
			// column 7 and y = -160 gives row 7.
			int c = Mathf.RoundToInt((p.x + 155) / 45f), r = Mathf.RoundToInt((155 - p.y) / 45f);
			// Jewels off the board or already gone are skipped, so their cells stay null.
			if (r >= 0 && r < 8 && c >= 0 && c < 8 && !j.IsGone()) g[r, c] = j;
		}
		return g;
	}
}
