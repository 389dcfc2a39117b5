// The board, its fall, gems, coins, hint, power-ups and rainbow blast; then the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests
{
	// No match; each row is the row above turned by two colours, but for one move in the bottom right (466 takes it away).
	static readonly string[] a_Flat = { "01234560", "23456012", "45601234", "60123456", "12345601", "34560123", "56012355", "01234565" };

	// Lays the flat board, then the cells given as colour * 100 + row * 10 + col.
	static void Lay(params int[] _cells)
	{
		JewelBH[,] g = Play.Grid();
		// Each digit of a_Flat is a colour. Index i gives row i / 8 and column i % 8.
		for (int i = 0; i < 64; i++) g[i / 8, i % 8].SetType(a_Flat[i / 8][i % 8] - '0');
		// Worked example: 243 puts colour 2 at row 4, column 3, and 53 puts colour 0 at row 5,
		// column 3.
		foreach (int x in _cells) g[x % 100 / 10, x % 10].SetType(x / 100);
	}

	static JewelBH Gem(int _r, int _c, JewelPowerUp _p)
	{
		JewelBH j = Play.Grid()[_r, _c];
		j.setPowerUp(_p);
		j.Poof();
		return j;
	}

	// Waits in short steps so that labels shown for a moment are caught.
	static string Run(Session _s, float _secs)
	{
		string o = string.Empty;
		// Waits are always whole steps of 0.5 s. For example, 2.5 runs five waits and 9.5 runs
		// nineteen.
		for (float t = 0; t < _secs; t += 0.5f) o += _s.Do("wait 0.5");
		return o;
	}

	// Runs the lines, then waits until the board takes touches again.
	static string Go(Session _s, params string[] _lines)
	{
		string o = _s.Do(_lines) + _s.Do("wait 0.5");
		// Gives up after 40 extra waits (10 s) without failing, so a board that is still busy
		// shows up in the caller's asserts.
		for (int i = 0; i < 40 && !Play.Find<JWLManager>().CanJewelBeTouched(); i++) o += _s.Do("wait 0.25");
		return o;
	}

	// From the title through the shop with the power-ups bought, returning what showed until the clock runs.
	static Session Buy(out string _shown, int _seed, params string[] _pwrs)
	{
		Session s = new Session("Intro", _seed);
		// The coins are set before the title is left, so the shop sees them.
		PlayerPrefs.SetInt("PlayerCoins", 5000);
		s.Do("click Title/BTN_Start", "wait 1");
		foreach (string p in _pwrs) s.Do("click Shop/" + p + "/BTN", "wait 0.5");
		// Each power-up adds 3 s for its banner before Start!. For example, three power-ups wait
		// 15 s in all.
		_shown = s.Do("click Shop/BTN_Start") + Run(s, 6 + 3 * _pwrs.Length);
		return s;
	}

	// Whether the texts show up in that order.
	static bool Before(string _o, params string[] _texts)
	{
		int at = 0;
		foreach (string t in _texts)
		{
			// The next search starts where the last text was found, not after it, so one
			// occurrence can satisfy two identical texts.
			at = _o.IndexOf(t, at);
			if (at < 0) return false;
		}
		return true;
	}

	// The printed board, a row of cells ("3 ", "2-", "@@") per line.
	static string[] Board(Session _s)
	{
		string[] l = _s.Do("board").Split('\n');
		// Skips to the column header that starts with "   0", takes the eight rows after it, and
		// drops the first two characters of each.
		return l.SkipWhile(x => !x.StartsWith("   0")).Skip(1).Take(8).Select(x => x.Substring(2)).ToArray();
	}

	static string Cell(string[] _b, int _r, int _c)
	{
		// Cells are 3 characters apart after one leading character, so column 2 starts at index 7.
		// Character 0 is the type and character 1 is the mark.
		return _b[_r].Substring(1 + 3 * _c, 2);
	}

	// How many cells carry that mark ('.' for an empty cell).
	static int Count(string[] _b, char _mark)
	{
		// '.' is looked for in the type position, and every other mark in the second position,
		// e.g. "2-" or "@@".
		return Enumerable.Range(0, 64).Count(i => Cell(_b, i / 8, i % 8)[_mark == '.' ? 0 : 1] == _mark);
	}

	static int Score(Session _s)
	{
		string l = _s.Do("labels").Split('\n').First(x => x.Contains("Score/UI_Score: "));
		// The last six characters are the zero-padded score, e.g. "000300" reads as 300.
		return int.Parse(l.Substring(l.Length - 6));
	}

	static int[,] Types(string[] _b)
	{
		int[,] t = new int[8, 8];
		// Keeps the type character's code, not its digit value. Only equality is compared, so that
		// is enough.
		for (int i = 0; i < 64; i++) t[i / 8, i % 8] = Cell(_b, i / 8, i % 8)[0];
		return t;
	}

	// Whether the jewel at r c stands in a line of three.
	static bool InLine(int[,] _t, int _r, int _c)
	{
		int[] n = new int[4];
		int[,] d = { { 0, 1 }, { 0, -1 }, { 1, 0 }, { -1, 0 } };
		for (int k = 0; k < 4; k++)
			for (int r = _r + d[k, 0], c = _c + d[k, 1]; r >= 0 && r < 8 && c >= 0 && c < 8 && _t[r, c] == _t[_r, _c]; r += d[k, 0], c += d[k, 1]) n[k]++;
		// Two more jewels of the same colour along a row, or along a column, counting both
		// directions, make a line of three with this one.
		return n[0] + n[1] >= 2 || n[2] + n[3] >= 2;
	}

	// Whether a swap of the jewel at r c with a neighbour lines up three.
	static bool Movable(int[,] _t, int _r, int _c)
	{
		foreach (var d in new[] { (0, 1), (1, 0), (0, -1), (-1, 0) })
		{
			int r = _r + d.Item1, c = _c + d.Item2;
			if (r < 0 || r > 7 || c < 0 || c > 7) continue;
			// Works on a copy, so each cell is judged against the unchanged board.
			int[,] u = (int[,])_t.Clone();
			(u[r, c], u[_r, _c]) = (u[_r, _c], u[r, c]);
			// Both swapped cells are checked, as either one can complete a line.
			if (InLine(u, r, c) || InLine(u, _r, _c)) return true;
		}
		return false;
	}

	static int Cells(int[,] _t, System.Func<int[,], int, int, bool> _f)
	{
		return Enumerable.Range(0, 64).Count(i => _f(_t, i / 8, i % 8));
	}

	// Puts a pearl beside the first jewel that fits and swipes it on, clearing that colour.
	static string Pearl(Session _s, System.Func<JewelBH, bool> _f)
	{
		JewelBH[,] g = Play.Grid();
		// The pearl goes in the row below the jewel, or in the row above when the jewel is in row
		// 7. The swipe points back at the jewel.
		int i = Enumerable.Range(0, 64).First(k => _f(g[k / 8, k % 8])), r = i / 8, c = i % 8, p = r < 7 ? r + 1 : r - 1;
		Gem(p, c, JewelPowerUp.ColorMash);
		return Go(_s, "wait 0.3", "swipe " + p + " " + c + (r < 7 ? " up" : " down"));
	}

	// A full board with no match and three moves, then Start!, then the clock.
	[Fact]
	public void NewBoardFadesInThenStartRunsTheClock()
	{
		Session s = new Session("Intro", 1);
		s.Do("click Title/BTN_Start", "wait 1");
		string shown = s.Do("click Shop/BTN_Start") + Run(s, 6);
		string[] b = Board(s);
		Assert.Equal(0, Count(b, '.'));
		Assert.Equal(0, Cells(Types(b), InLine));
		// At least three movable cells is the same bound FixLayout keeps with cnt2 < 3.
		Assert.True(Cells(Types(b), Movable) >= 3);
		Assert.True(Before(shown, "TXT_Timer: 1:00", "MSG_Start/UI_Label: Start!", "TXT_Timer: 0:59"));
	}

	// A swap that lines up nothing goes back; a plain three scores 300.
	[Fact]
	public void SwipeMatchesThreeOrSwapsBack()
	{
		Session s = Play.InGame(1);
		string[] b = Board(s);
		Go(s, "swipe 0 0 right");
		Assert.Equal(b, Board(s));
		// At 100 a jewel, three jewels score 300.
		Assert.Contains("UI_Score: 000300", s.Do("swipe 2 3 right", "wait 1"));
	}

	// The jewel above the gap lands three rows down, the top refills, the rows below stay.
	[Fact]
	public void JewelsAboveFallAndNewOnesFillTheTop()
	{
		Session s = Play.InGame(1);
		string[] b = Board(s);
		s.Do("swipe 2 3 right", "wait 0.8");
		Assert.Equal(". ", Cell(Board(s), 0, 4));
		s.Do("wait 1");
		string[] a = Board(s);
		Assert.Equal(0, Count(a, '.'));
		Assert.Equal(Cell(b, 0, 4), Cell(a, 3, 4));
		for (int r = 4; r < 8; r++) Assert.Equal(b[r], a[r]);
	}

	// Four in a row make a line gem; matching it clears its row (3 + 7 jewels).
	[Fact]
	public void FourMakesALineGemThatClearsItsRow()
	{
		Session s = Play.InGame(1);
		// 233 puts colour 2 at (3,3), and 241, 242 and 244 fill row 4 around column 3. Swiping
		// (3,3) down lines up four in row 4, columns 1 to 4.
		Lay(233, 241, 242, 244);
		Go(s, "swipe 3 3 down");
		Assert.Equal("2-", Cell(Board(s), 4, 3));
		int before = Score(s);
		Lay(543, 554, 563);
		s.Do("swipe 5 4 left", "wait 0.4");
		// 1000 is the 3 matched jewels plus the other 7 of the row, at 100 each.
		Assert.Equal(before + 1000, Score(s));
	}

	// 25 cleared jewels bring a coin worth 100; gems bring a x2 jewel that raises the multiplier.
	[Fact]
	public void ClearedJewelsBringACoinAndGemsAMultiplier()
	{
		Session s = Play.InGame(1);
		Lay();
		Gem(3, 3, JewelPowerUp.Bomb);
		Gem(3, 4, JewelPowerUp.Bomb);
		Go(s, "wait 0.3", "swipe 3 3 right");
		// Two bombs swapped clear at least the 25 jewels that one coin needs.
		Assert.Equal(1, Count(Board(s), '$'));
		Assert.Contains("Score/UI_Coins: 100", Pearl(s, j => j.hasCoin()));
		Lay(233, 241, 242, 244);
		Go(s, "swipe 3 3 down");
		Lay(116, 124, 125, 127);
		Assert.Contains("/UI_Label: x2", Go(s, "swipe 1 6 down"));
		Assert.Contains("Score/UI_Multiplier: x2", Pearl(s, j => j.getHeldMult() > 1));
	}

	// The hint marks a movable jewel; with no move left a new board keeps the gem and the coin.
	[Fact]
	public void HintMarksAMovableJewelAndNoMoveDealsANewBoard()
	{
		Session s = Play.InGame(1);
		Assert.DoesNotContain("hint:", s.Do("board"));
		string hint = s.Do("click HUD/UI_MainGameHUD/BTN_Hint", "wait 0.2", "board").Split('\n').Single(l => l.StartsWith("hint: "));
		int[] h = hint.Substring(6).Split(' ').Select(int.Parse).ToArray();
		Assert.True(Movable(Types(Board(s)), h[0], h[1]));
		// Colour 3 at (0,0), (1,0) and (2,1) gives one move, and 466 removes the flat board's own
		// move. Once that swipe is made, no move is left.
		Lay(300, 310, 321, 466);
		Gem(5, 5, JewelPowerUp.LineH);
		Play.Grid()[6, 6].SetCoin();
		string o = s.Do("wait 0.5", "swipe 2 1 left") + Run(s, 5);
		Assert.Contains("MSG_NMM/UI_Label: No more moves!", o);
		string[] b = Board(s);
		Assert.Equal(1, Count(b, '-'));
		Assert.Equal(1, Count(b, '$'));
		Assert.True(Cells(Types(b), Movable) >= 3);
	}

	// Each banner, then a random gem, the x2 multiplier and a random pearl.
	[Fact]
	public void DiceX2AndPearlShowTheirBannersThenAct()
	{
		string shown;
		Session s = Buy(out shown, 1, "pwr_dice", "pwr_x2", "pwr_pearl");
		Assert.True(Before(shown, "UI_PWRName: Random Dice", "UI_PWRName: Double Multiplier", "Score/UI_Multiplier: x2", "UI_PWRName: Random Pearl", "Start!"));
		string[] b = Board(s);
		// Exactly one gem of any of the four kinds, the one the dice made.
		Assert.Equal(1, "-|+*".Sum(m => Count(b, m)));
		Assert.Equal(1, Count(b, '@'));
	}

	// The bomb button blows every jewel, deals a new board and the clock goes on.
	[Fact]
	public void SuperBombBlowsEveryJewelAndDealsANewBoard()
	{
		string shown;
		Session s = Buy(out shown, 1, "pwr_bomb");
		Assert.Contains("UI_PWRName: Super Bomb", shown);
		JewelBH[] old = Play.Grid().Cast<JewelBH>().ToArray();
		s.Do("click HUD/BTN_Bomb", "wait 3");
		// Destroyed jewels compare equal to null, as UnityEngine.Object does once an object is
		// destroyed.
		Assert.All(old, j => Assert.True(j == null));
		Assert.Equal(0, Count(Board(s), '.'));
		Assert.DoesNotContain("HUD/BTN_Bomb", s.Do("buttons"));
		Assert.Contains("TXT_Timer", Run(s, 2));
	}

	// The freeze button stops the clock for ten seconds.
	[Fact]
	public void TimeFreezeStopsTheClockTenSeconds()
	{
		string shown;
		Session s = Buy(out shown, 1, "pwr_timer");
		Assert.Contains("UI_PWRName: Time Freeze", shown);
		s.Do("click Timer/BTN_Freeze");
		// The clock label stays away for 9.5 s and is back within the next 2 s, so the freeze
		// lasts about ten seconds.
		Assert.DoesNotContain("TXT_Timer", Run(s, 9.5f));
		Assert.Contains("TXT_Timer", Run(s, 2));
	}

	// A smash bombs 3x3, a smashed bomb gem bombs 5x5, and the third smash takes the button away.
	[Fact]
	public void HammerSmashesThreeTimesAndUpgradesAGem()
	{
		string shown;
		Session s = Buy(out shown, 1, "pwr_hammer");
		Assert.Contains("UI_PWRName: Mighty Hammer", shown);
		Assert.Contains("BTN_Hammer/Label: x3", shown);
		Lay();
		int before = Score(s);
		Assert.Contains("BTN_Hammer/Label: x2", s.Do("click HUD/BTN_Hammer", "wait 0.2", "tap 3 3", "wait 0.5"));
		// 900 is the 3 by 3 jewels at 100 each.
		Assert.Equal(before + 900, Score(s));
		Go(s);
		Lay();
		Gem(4, 4, JewelPowerUp.Bomb);
		before = Score(s);
		Assert.Contains("BTN_Hammer/Label: x1", s.Do("click HUD/BTN_Hammer", "wait 0.2", "tap 4 4", "wait 0.5"));
		// 2500 is the 5 by 5 jewels at 100 each.
		Assert.Equal(before + 2500, Score(s));
		Go(s);
		Go(s, "click HUD/BTN_Hammer", "wait 0.2", "tap 2 2");
		Assert.DoesNotContain("HUD/BTN_Hammer", s.Do("buttons"));
	}

	// With Golden Hand a swap that matches nothing stays.
	[Fact]
	public void GoldenHandKeepsASwapThatMatchesNothing()
	{
		string shown;
		Session s = Buy(out shown, 1, "pwr_hand");
		Assert.Contains("UI_PWRName: Golden Hand", shown);
		Assert.Contains("JWLManager/UI_FreeMode: Golden Hand", shown);
		string[] b = Board(s);
		Go(s, "swipe 0 0 right");
		string[] a = Board(s);
		Assert.Equal(Cell(b, 0, 0), Cell(a, 0, 1));
		Assert.Equal(Cell(b, 0, 1), Cell(a, 0, 0));
	}

	// The hammer on a pearl brings vortex and balloon; its tap scores 10000 x2 and deals a new board.
	[Fact]
	public void HammerOnAPearlBringsTheBalloonWorthTenThousandTimesTheMultiplier()
	{
		string shown;
		Session s = Buy(out shown, 1, "pwr_x2", "pwr_pearl", "pwr_hammer");
		string[] b = Board(s);
		int i = Enumerable.Range(0, 64).First(k => Cell(b, k / 8, k % 8) == "@@");
		JWLManager m = Play.Find<JWLManager>();
		JewelBH[] old = Play.Grid().Cast<JewelBH>().ToArray();
		string o = s.Do("click HUD/BTN_Hammer", "wait 0.2", "tap " + i / 8 + " " + i % 8) + Run(s, 2.5f);
		Assert.Contains("RB_Balloon/UI_Inst: Tap the balloon!", o);
		Assert.True(m.ps_RVortex.gameObject.activeSelf);
		// 020000 is 10000 for the balloon times the x2 from pwr_x2.
		Assert.Contains("UI_Score: 020000", s.Do("click JWLManager/RB_Balloon") + Run(s, 6));
		Assert.All(old, j => Assert.True(j == null));
		Assert.Equal(0, Count(Board(s), '.'));
		Assert.False(m.RB_Balloon.gameObject.activeSelf || m.ps_RVortex.gameObject.activeSelf);
	}

	// Two pearls swapped bring the balloon.
	[Fact]
	public void TwoPearlsSwappedBringTheBalloon()
	{
		Session s = Play.InGame(1);
		Lay();
		Gem(3, 3, JewelPowerUp.ColorMash);
		Gem(3, 4, JewelPowerUp.ColorMash);
		Assert.Contains("RB_Balloon/UI_Inst: Tap the balloon!", s.Do("wait 0.3", "swipe 3 3 right") + Run(s, 2.5f));
		Assert.Contains("UI_Score: 010000", s.Do("click JWLManager/RB_Balloon") + Run(s, 1));
	}

	// 4 across or down makes a line gem, an L a bomb, a T a cross, 5 a pearl.
	[Fact]
	public void ShapesMakeLineCrossBombOrPearl()
	{
		var cases = new[]
		{
			(new[] { 233, 241, 242, 244 }, "swipe 3 3 down", '-'),
			(new[] { 133, 143, 163, 152 }, "swipe 5 2 right", '|'),
			(new[] { 223, 233, 242, 244, 245 }, "swipe 4 2 right", '*'),
			(new[] { 233, 253, 242, 244, 245 }, "swipe 4 2 right", '+'),
			(new[] { 233, 241, 242, 244, 245 }, "swipe 3 3 down", '@'),
		};
		foreach (var c in cases)
		{
			Session s = Play.InGame(1);
			Lay(c.Item1);
			Go(s, c.Item2);
			string[] b = Board(s);
			Assert.Equal(1, Count(b, c.Item3));
			// Exactly one gem of any kind, so each shape made only its own gem.
			Assert.Equal(1, "-|+*@".Sum(m => Count(b, m)));
		}
	}

	// The mix of two gems, either way round.
	[Fact]
	public void PowerMixTableIsTheSameBothWays()
	{
		Play.InGame(1);
		JWLScanner scan = Play.Find<JWLScanner>();
		JewelPowerUp[] g = { JewelPowerUp.Bomb, JewelPowerUp.LineH, JewelPowerUp.LineV, JewelPowerUp.Cross, JewelPowerUp.ColorMash };
		string[] mix =
		{
			"MacroBomb BombLineH BombLineV BombCross ColorBomb",
			"BombLineH ActivateBoth ActivateBoth ActivateBoth ColorLineH",
			"BombLineV ActivateBoth ActivateBoth ActivateBoth ColorLineV",
			"BombCross ActivateBoth ActivateBoth Shuriken ColorLines",
			"ColorBomb ColorLineH ColorLineV ColorLines RainbowBlast",
		};
		for (int i = 0; i < 5; i++)
			for (int j = 0; j < 5; j++) Assert.Equal(mix[i].Split(' ')[j], scan.GetPowerMix(g[i], g[j]).ToString());
		Assert.Equal(JewelPowerUp.None, scan.GetPowerMix(JewelPowerUp.Bomb, JewelPowerUp.None));
	}

	// FixLayout takes away every match and, with under three moves, deals again.
	[Fact]
	public void FixLayoutLeavesNoMatchAndThreeMoves()
	{
		Session s = Play.InGame(1);
		JWLScanner scan = Play.Find<JWLScanner>();
		// 200 + row * 10 + col for all 64 cells makes the whole board colour 2, so every cell
		// stands in a match.
		Lay(Enumerable.Range(0, 64).Select(i => 200 + i / 8 * 10 + i % 8).ToArray());
		scan.FixLayout(Play.Grid().Cast<JewelBH>().ToList());
		int[,] t = Types(Board(s));
		Assert.Equal(0, Cells(t, InLine));
		Assert.True(Cells(t, Movable) >= 3);
		// The flat board with 466 has no move at all, which forces FixLayout's deal-again branch.
		Lay(466);
		scan.FixLayout(Play.Grid().Cast<JewelBH>().ToList());
		t = Types(Board(s));
		Assert.Equal(0, Cells(t, InLine));
		Assert.True(Cells(t, Movable) >= 3);
	}

	// A match of new or fallen jewels scores double; a later swap of fallen jewels scores plain.
	[Fact]
	public void FallingJewelsMatchWithAHigherComboThenSwapsScorePlain()
	{
		Session s = Play.InGame(1);
		Lay(300, 310, 321);
		// 300 for the swap, then 600 more for the match the fall makes, reaching 900.
		Assert.True(Before(s.Do("wait 0.3", "swipe 2 1 left") + Run(s, 2), "UI_Score: 000300", "UI_Score: 000900"));
		Go(s);
		int before = Score(s);
		// 53, 63 and 72 put colour 0 at (5,3), (6,3) and (7,2). 243, 273 and 274 put colour 2 at
		// (4,3), (7,3) and (7,4).
		Lay(53, 63, 72, 243, 273, 274);
		string o = s.Do("wait 0.3", "swipe 7 2 right") + Run(s, 2);
		Assert.True(Before(o, "UI_Score: " + (before + 300).ToString("D6"), "UI_Score: " + (before + 900).ToString("D6")), o);
		Go(s);
		Lay(62, 63, 54);
		before = Score(s);
		s.Do("swipe 5 4 down", "wait 0.5");
		// A plain 300, with no combo added.
		Assert.Equal(before + 300, Score(s));
	}
}
