// The scene builders' helpers: each makes one object as a scene file would hold it.
using System.Reflection;
using UnityEngine;

static class Build
{
	public static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
	{
		return Go(name, parent, active).AddComponent<T>();
	}

	public static UILabel Label(string name, GameObject parent, string text = "", bool active = true)
	{
		UILabel label = Add<UILabel>(name, parent, active);
		label.text = text;
		return label;
	}

	public static UISprite Sprite(string name, GameObject parent, string sprite = "", bool active = true)
	{
		UISprite ui = Add<UISprite>(name, parent, active);
		ui.spriteName = sprite;
		return ui;
	}

	public static BoxCollider Box(GameObject go, float w, float h)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(w, h, 1);
		return box;
	}

	// A ButtonBH with its sprite, label and collider, aimed at target.fn.
	public static ButtonBH Button(string name, GameObject parent, GameObject target, string fn, string text = "", bool active = true)
	{
		ButtonBH btn = Add<ButtonBH>(name, parent, active);
		btn.UI_BG = Sprite("BG", btn.gameObject);
		btn.UI_Label = Label("Label", btn.gameObject, text);
		btn.m_Box = Box(btn.gameObject, 100, 40);
		btn.go_target = target;
		btn.functionName = fn;
		return btn;
	}

	public static AudioClip Clip(string name)
	{
		return AudioClip.Create(name, 22050, 1, 44100, false);
	}

	public static Texture2D Tex()
	{
		return new Texture2D(50, 50);
	}

	// Places c's object at (x, y) in its parent with the given scale.
	public static T Put<T>(T c, float x, float y, float sx = 1, float sy = 1) where T : Component
	{
		c.transform.localPosition = new Vector3(x, y, 0);
		c.transform.localScale = new Vector3(sx, sy, 1);
		return c;
	}

	// An effect: a MultiParticle with its ParticleSystem, hidden until it is shown or cloned.
	public static MultiParticle Fx(string name, GameObject parent)
	{
		MultiParticle mp = Add<MultiParticle>(name, parent, false);
		mp.gameObject.AddComponent<ParticleSystem>();
		return mp;
	}

	// Gives each AudioClip field of c a blank clip named after the field.
	public static T Clips<T>(T c) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(c, Clip(f.Name));
		return c;
	}
}
