// Stand-in for the iTween plug-in: tweens run frame by frame as a component on the tweened object.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutExpo, easeInBack, easeOutBack, easeOutElastic
	}

	enum Kind { Value, Move, Scale, ScaleBy, Shake, Stab, Audio }

	Kind kind;
	Hashtable args;
	EaseType ease;
	float time, delay, elapsed;
	bool started, local, mx, my, mz;
	Vector3 v0, v1;
	object from, to;
	AudioSource source;
	float volume0, volume1, pitch0, pitch1;

	public static Hashtable Hash(params object[] pairs)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < pairs.Length; i += 2) h[pairs[i]] = pairs[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleBy); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }
	public static void Stab(GameObject target, Hashtable args) { Launch(target, args, Kind.Stab); }

	public static void AudioTo(GameObject target, float volume, float pitch, float time)
	{
		Launch(target, Hash("volume", volume, "pitch", pitch, "time", time), Kind.Audio);
	}

	// Sets the given scale now and tweens back to the scale the object had.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Hashtable h = Lower(args);
		Vector3 original = target.transform.localScale;
		target.transform.localScale = Axes(h, "scale", original);
		if (h.ContainsKey("scale")) h["scale"] = original;
		if (h.ContainsKey("x")) h["x"] = original.x;
		if (h.ContainsKey("y")) h["y"] = original.y;
		if (h.ContainsKey("z")) h["z"] = original.z;
		Launch(target, h, Kind.Scale);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		Hashtable h = Lower(args);
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = h;
		t.delay = h.ContainsKey("delay") ? F(h["delay"]) : 0f;
		t.local = h.ContainsKey("islocal") && (bool)h["islocal"];
		object e = h["easetype"];
		t.ease = e == null ? EaseType.easeOutExpo
			: e is EaseType ? (EaseType)e : (EaseType)Enum.Parse(typeof(EaseType), e.ToString(), true);
		// Only time sets the duration: keys such as speed and looptype are ignored here, whereas
		// iTween can work out the time from a speed and can repeat a tween by loop type.
		if (h.ContainsKey("time")) t.time = F(h["time"]);
		else if (kind == Kind.Stab)
		{
			AudioClip clip = h["audioclip"] as AudioClip;
			t.time = clip == null ? 0f : clip.length;
		}
		else t.time = 1f;
	}

	static Hashtable Lower(Hashtable args)
	{
		Hashtable h = new Hashtable();
		foreach (DictionaryEntry e in args) h[e.Key.ToString().ToLowerInvariant()] = e.Value;
		return h;
	}

	static float F(object o) { return Convert.ToSingle(o); }

	// The vector under key when given, else v, with the axes x, y, z given replaced.
	static Vector3 Axes(Hashtable h, string key, Vector3 v)
	{
		// The value under key is cast to Vector3, so a Transform given as the position, which
		// iTween accepts, throws here.
		if (h.ContainsKey(key)) v = (Vector3)h[key];
		if (h.ContainsKey("x")) v.x = F(h["x"]);
		if (h.ContainsKey("y")) v.y = F(h["y"]);
		if (h.ContainsKey("z")) v.z = F(h["z"]);
		return v;
	}

	// Takes from v only the axes the tween was given (under key or as x, y, z).
	void Mask(string key)
	{
		mx = args.ContainsKey(key) || args.ContainsKey("x");
		my = args.ContainsKey(key) || args.ContainsKey("y");
		mz = args.ContainsKey(key) || args.ContainsKey("z");
	}

	Vector3 Given(Vector3 current, Vector3 v)
	{
		if (mx) current.x = v.x;
		if (my) current.y = v.y;
		if (mz) current.z = v.z;
		return current;
	}

	Vector3 Position
	{
		get { return local ? transform.localPosition : transform.position; }
		set { if (local) transform.localPosition = value; else transform.position = value; }
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!started)
		{
			started = true;
			Callback("onstart", null);
			Begin();
		}
		float p = time > 0f ? (elapsed - delay) / time : 1f;
		if (p >= 1f)
		{
			Destroy(this);
			object end = Apply(1f, 1f);
			Callback("onupdate", end);
			Callback("oncomplete", null);
			return;
		}
		Callback("onupdate", Apply(Ease(ease, p), p));
	}

	// Takes the start values and works out the end values.
	void Begin()
	{
		switch (kind)
		{
			case Kind.Value:
				from = args["from"];
				to = args["to"];
				// Anything but a Vector3 or a Color is converted to float, so a Vector2 or Rect,
				// which iTween can tween, throws here.
				if (!(from is Vector3 || from is Color)) { from = F(from); to = F(to); }
				break;
			case Kind.Move:
				Mask("position");
				v0 = Position;
				v1 = Axes(args, "position", v0);
				break;
			case Kind.Scale:
				Mask("scale");
				v0 = transform.localScale;
				v1 = Axes(args, "scale", v0);
				break;
			case Kind.ScaleBy:
				Mask("scale");
				v0 = transform.localScale;
				Vector3 by = Axes(args, "scale", new Vector3(1f, 1f, 1f));
				v1 = new Vector3(v0.x * by.x, v0.y * by.y, v0.z * by.z);
				break;
			case Kind.Shake:
				Mask("amount");
				v0 = Position;
				v1 = Axes(args, "amount", Vector3.zero);
				break;
			case Kind.Stab:
				source = GetComponent<AudioSource>();
				if (source == null) source = gameObject.AddComponent<AudioSource>();
				source.clip = args["audioclip"] as AudioClip;
				source.Play();
				break;
			case Kind.Audio:
				source = GetComponent<AudioSource>();
				if (source == null) break;
				volume0 = source.volume;
				pitch0 = source.pitch;
				volume1 = args.ContainsKey("volume") ? F(args["volume"]) : volume0;
				pitch1 = args.ContainsKey("pitch") ? F(args["pitch"]) : pitch0;
				break;
		}
	}

	// Sets the tweened values at eased progress e (plain progress p); returns the ValueTo value.
	object Apply(float e, float p)
	{
		switch (kind)
		{
			case Kind.Value:
				if (from is Vector3) return L((Vector3)from, (Vector3)to, e);
				if (from is Color) return L((Color)from, (Color)to, e);
				return L((float)from, (float)to, e);
			case Kind.Move:
				Position = Given(Position, L(v0, v1, e));
				break;
			case Kind.Scale:
			case Kind.ScaleBy:
				transform.localScale = Given(transform.localScale, L(v0, v1, e));
				break;
			case Kind.Shake:
				if (p >= 1f) { Position = Given(Position, v0); break; }
				float d = 1f - p;
				Position = Given(Position, v0 + new Vector3(v1.x * d * UnityEngine.Random.Range(-1f, 1f),
					v1.y * d * UnityEngine.Random.Range(-1f, 1f), v1.z * d * UnityEngine.Random.Range(-1f, 1f)));
				break;
			case Kind.Audio:
				if (source == null) break;
				source.volume = L(volume0, volume1, e);
				source.pitch = L(pitch0, pitch1, e);
				break;
		}
		return null;
	}

	// From a to b at e, exactly b at the end.
	static float L(float a, float b, float e) { return e == 1f ? b : a + (b - a) * e; }
	static Vector3 L(Vector3 a, Vector3 b, float e) { return e == 1f ? b : a + (b - a) * e; }
	static Color L(Color a, Color b, float e) { return e == 1f ? b : a + (b - a) * e; }

	// Sends the callback named under key to its target; onupdate of ValueTo gets the value
	// in the type the receiving method takes.
	void Callback(string key, object value)
	{
		string name = args[key] as string;
		if (name == null) return;
		GameObject target = args.ContainsKey(key + "target") ? (GameObject)args[key + "target"] : gameObject;
		if (target == null) return;
		if (kind != Kind.Value || key != "onupdate")
		{
			// No argument is sent: keys such as oncompleteparams are never read here, while iTween
			// passes their value to the named method.
			target.SendMessage(name, SendMessageOptions.DontRequireReceiver);
			return;
		}
		target.SendMessage(name, ConvertFor(target, name, value), SendMessageOptions.DontRequireReceiver);
	}

	static object ConvertFor(GameObject target, string name, object value)
	{
		Type want = null;
		foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
			for (Type t = mb.GetType(); t != null && want == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == 1) { want = m.GetParameters()[0].ParameterType; break; }
		if (want == typeof(int) && value is float) return (int)Math.Round((float)value);
		return value;
	}

	static float Ease(EaseType e, float t)
	{
		const float s = 1.70158f;
		switch (e)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutExpo: return 1f - MathF.Pow(2f, -10f * t);
			case EaseType.easeInBack: return t * t * ((s + 1f) * t - s);
			case EaseType.easeOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
			case EaseType.easeOutElastic: return t <= 0f ? 0f : MathF.Pow(2f, -10f * t) * MathF.Sin((t - 0.075f) * 2f * MathF.PI / 0.3f) + 1f;
			default: return t;
		}
	}
}
