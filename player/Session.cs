// The player's part of Unity: loads a scene, runs frames, takes typed touches and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public class Session
{
	const float FRAME = 1f / 30f;

	StringBuilder str_Out = new StringBuilder();
	Dictionary<string, string> l_Shown = new Dictionary<string, string>();

	// Starts a scene afresh: a new engine, empty PlayerPrefs and the given settings.
	public Session(string _scene = "Intro", int _seed = 1, bool _amazon = false, string _fbAccount = null, bool _offline = false, bool _noFill = false)
	{
		Engine.Reset();
		Engine.Log = _s => str_Out.AppendLine(_s);
		Engine.Scenes = new Dictionary<string, Action>
		{
			{ "Intro", IntroScene.Build },
			{ "MAINtest", MainScene.Build },
			{ "FBtest", FacebookScenes.BuildFBtest },
			{ "FBTest2", FacebookScenes.BuildFBTest2 },
		};
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(_seed);
		MainScene.Amazon = _amazon;
		Prime31.FacebookAndroid.Account = _fbAccount;
		AndroidJavaObject.Offline = _offline;
		AdmobAd.NoFill = _noFill;
		Helper.InternetConnection.check();
		AdManager.b_InstanceFound = false;
		AdmobAdAgent.OnReceiveAd = null;
		AdmobAdAgent.OnFailedToReceiveAd = null;
		AdmobAdAgent.OnReceiveAdInterstitial = null;
		AdmobAdAgent.OnFailedToReceiveAdInterstitial = null;
		AdmobAdAgent.OnDismissScreenInterstitial = null;
		HAS.IAS.OnAdReceived = null;
		Engine.LoadLevel(_scene);
		Run(0.5f);
	}

	// Runs one typed command and returns what it printed.
	public string Do(string _line)
	{
		string[] w = _line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return string.Empty;
		try
		{
			switch (w[0])
			{
			case "click": Touch(Find(w[1]), true); break;
			case "tap": Touch(Jewel(w[1], w[2]), true); break;
			case "swipe": Swipe(Jewel(w[1], w[2]), w[3]); break;
			case "wait": Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
			case "board": str_Out.Append(Board()); break;
			case "labels": foreach (var kv in Labels()) str_Out.AppendLine(kv.Key + ": " + kv.Value); break;
			case "buttons": foreach (GameObject go in All().Where(g => Touchable(g) && g.GetComponent<JewelBH>() == null)) str_Out.AppendLine(Path(go)); break;
			case "prefs": foreach (string k in PlayerPrefs.Keys().OrderBy(k => k, StringComparer.Ordinal)) str_Out.AppendLine(k + " = " + Short(PlayerPrefs.Value(k).ToString())); break;
			default: str_Out.AppendLine("unknown command: " + w[0]); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			str_Out.AppendLine("usage: click PATH | tap ROW COL | swipe ROW COL up|down|left|right | wait SECONDS | board | labels | buttons | prefs | quit");
		}
		return Flush();
	}

	// A long saved value, such as a picture, shortened to its start and length.
	static string Short(string _s)
	{
		return _s.Length <= 60 ? _s : _s.Substring(0, 40) + "... (" + _s.Length + " characters)";
	}

	public void Run(float _seconds)
	{
		for (float t = 0; t < _seconds - 0.0001f; t += FRAME) Engine.Frame(FRAME);
	}

	// The log lines since the last command, then the labels whose text changed on screen.
	public string Flush()
	{
		Dictionary<string, string> now = Labels();
		foreach (var kv in now)
		{
			string old;
			if (!l_Shown.TryGetValue(kv.Key, out old) || old != kv.Value) str_Out.AppendLine("> " + kv.Key + ": " + kv.Value);
		}
		l_Shown = now;
		string s = str_Out.ToString();
		str_Out.Clear();
		return s;
	}

	// NGUI's camera: a press, a release and a click on what the touch reaches.
	void Touch(GameObject _go, bool _click)
	{
		if (_go == null) return;
		if (Engine.GUIButtons.Contains(_go)) Engine.GUITap = _go;
		else
		{
			_go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			_go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (_click) _go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		Engine.Frame(FRAME);
	}

	void Swipe(GameObject _go, string _dir)
	{
		if (_go == null) return;
		Vector2 d = _dir == "up" ? new Vector2(0, 60) : _dir == "down" ? new Vector2(0, -60) : _dir == "left" ? new Vector2(-60, 0) : _dir == "right" ? new Vector2(60, 0) : throw new ArgumentException(_dir);
		_go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		_go.SendMessage("OnDrag", d, SendMessageOptions.DontRequireReceiver);
		_go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Engine.Frame(FRAME);
	}

	GameObject Find(string _path)
	{
		GameObject go = All().Where(Touchable).FirstOrDefault(g => ("/" + Path(g)).EndsWith("/" + _path));
		if (go == null) str_Out.AppendLine("nothing to touch at " + _path);
		return go;
	}

	// The jewel whose collider holds the centre of board cell ROW COL.
	GameObject Jewel(string _row, string _col)
	{
		JWLManager mgr = Manager();
		int r = int.Parse(_row), c = int.Parse(_col);
		if (mgr != null && r >= 0 && r < 8 && c >= 0 && c < 8)
		{
			Vector3 p = mgr.transform.TransformPoint(new Vector3(-155 + 45 * c, 155 - 45 * r, -2));
			foreach (JewelBH j in mgr.GetComponentsInChildren<JewelBH>())
				if (j.collider != null && j.collider.enabled && j.IsAvailable() && !j.IsGone() && j.collider.bounds.Contains(p)) return j.gameObject;
		}
		str_Out.AppendLine("no jewel at " + _row + " " + _col);
		return null;
	}

	JWLManager Manager()
	{
		return All().Select(g => g.GetComponent<JWLManager>()).FirstOrDefault(m => m != null);
	}

	// The 8x8 grid: each jewel's colour digit, then a mark: - | line, + cross, * bomb, @ pearl, $ coin, x multiplier;
	// then the cell each hint marker on screen points at.
	string Board()
	{
		JWLManager mgr = Manager();
		if (mgr == null) return "no board\n";
		string[,] cells = new string[8, 8];
		foreach (JewelBH j in mgr.GetComponentsInChildren<JewelBH>())
		{
			int r = Row(j.transform), c = Col(j.transform);
			if (r < 0 || r > 7 || c < 0 || c > 7 || j.IsGone() || j.IsFalling()) continue;
			string mark = j.hasCoin() ? "$" : j.getHeldMult() > 1 ? "x" : " ";
			switch (j.getPowerUp())
			{
			case JewelPowerUp.LineH: mark = "-"; break;
			case JewelPowerUp.LineV: mark = "|"; break;
			case JewelPowerUp.Cross: mark = "+"; break;
			case JewelPowerUp.Bomb: mark = "*"; break;
			case JewelPowerUp.ColorMash: mark = "@"; break;
			}
			cells[r, c] = (j.GetType() > 9 ? "@" : j.GetType().ToString()) + mark;
		}
		StringBuilder sb = new StringBuilder("   0  1  2  3  4  5  6  7\n");
		for (int r = 0; r < 8; r++)
		{
			sb.Append(r).Append(' ');
			for (int c = 0; c < 8; c++) sb.Append(' ').Append(cells[r, c] ?? ". ");
			sb.AppendLine();
		}
		foreach (Transform t in mgr.transform)
			if (t.name == mgr.m_VFX.m_Hint.name + "(Clone)" && Visible(t.gameObject, 1)) sb.AppendLine("hint: " + Row(t) + " " + Col(t));
		return sb.ToString();
	}

	// The board cell that a thing placed in the board stands on.
	static int Row(Transform _t) => Mathf.RoundToInt((155 - _t.localPosition.y) / 45f);
	static int Col(Transform _t) => Mathf.RoundToInt((_t.localPosition.x + 155) / 45f);

	Dictionary<string, string> Labels()
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		foreach (GameObject go in All())
		{
			UILabel l = go.GetComponent<UILabel>();
			if (l == null || !l.enabled || string.IsNullOrEmpty(l.text) || !Visible(go, l.alpha)) continue;
			string path = Path(go), key = path;
			for (int n = 2; d.ContainsKey(key); n++) key = path + "#" + n;
			d[key] = l.text;
		}
		return d;
	}

	// What a touch can reach: a visible object with an enabled collider, or one whose OnGUI drew a button.
	static bool Touchable(GameObject _go)
	{
		Collider box = _go.GetComponent<Collider>();
		return (box != null && box.enabled || Engine.GUIButtons.Contains(_go)) && Visible(_go, 1);
	}

	// Active, not scaled to nothing, not faded out, and within the screen.
	static bool Visible(GameObject _go, float _alpha)
	{
		if (!_go.activeInHierarchy) return false;
		Vector3 s = _go.transform.lossyScale, p = _go.transform.position;
		if (Mathf.Abs(s.x) < 0.001f || Mathf.Abs(s.y) < 0.001f || Mathf.Abs(p.x) >= 480 || Mathf.Abs(p.y) >= 480) return false;
		for (Transform t = _go.transform; t != null; t = t.parent)
		{
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null) _alpha *= panel.alpha;
		}
		return _alpha > 0.001f;
	}

	static IEnumerable<GameObject> All()
	{
		foreach (GameObject root in Engine.Roots.ToList())
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
				yield return t.gameObject;
	}

	static string Path(GameObject _go)
	{
		string s = _go.name;
		for (Transform t = _go.transform.parent; t != null; t = t.parent) s = t.name + "/" + s;
		return s;
	}
}
