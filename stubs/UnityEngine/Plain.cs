// Stand-in for Unity's renderer, audio, particles, physics, textures, WWW, GUI and screen: plain data, no output;
// a GUI button answers a tap that the player made on the object that draws it.
using System;

namespace UnityEngine
{
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 480 by 800 in portrait here, where Unity reports the real screen
		/// or window size and orientation.
		/// </summary>
		public static int width => 480;
		public static int height => 800;
		public static ScreenOrientation orientation => ScreenOrientation.Portrait;
	}

	public class Camera : Behaviour { }

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		double until;	// game time when the current sound ends
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool isPlaying => until > Engine.now;
		public void Play() => PlayDelayed(0);
		public void PlayDelayed(float delay) => until = clip == null ? 0 : loop ? double.MaxValue : Engine.now + delay + clip.length;
		public void Stop() => until = 0;
	}

	public class ParticleSystem : Component
	{
		double until;	// game time when the played particles are gone
		public float startDelay { get; set; }
		public float duration { get; set; } = 1;
		public Color startColor { get; set; } = Color.white;
		public bool isPlaying => until > Engine.now;
		public void Play(bool withChildren = true)
		{
			until = Engine.now + startDelay + duration;
			if (withChildren) foreach (Transform t in transform) foreach (var ps in t.GetComponentsInChildren<ParticleSystem>(true)) ps.Play(false);
		}
		public void Stop(bool withChildren = true)
		{
			until = 0;
			if (withChildren) foreach (Transform t in transform) foreach (var ps in t.GetComponentsInChildren<ParticleSystem>(true)) ps.Stop(false);
		}
		public bool IsAlive(bool withChildren = true)
		{
			if (isPlaying) return true;
			if (withChildren) foreach (Transform t in transform) foreach (var ps in t.GetComponentsInChildren<ParticleSystem>(true)) if (ps.isPlaying) return true;
			return false;
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public void AddForce(Vector3 force) { }	// there is no physics
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// This gives a zero-size box at the object's position, where Unity gives the world-space
		/// box around the collider's actual shape.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				// The box is sized by lossyScale and centred on the position, ignoring rotation.
				// Unity's bounds account for rotation by enclosing the turned box.
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	// Pixels are 4 bytes each; EncodeToPNG writes "T2D", width, height and the pixels, which LoadImage reads back.
	public class Texture2D : Texture
	{
		byte[] pixels;
		public Texture2D(int width, int height) { Resize(width, height); }
		void Resize(int w, int h) { this.width = w; this.height = h; pixels = new byte[w * h * 4]; }

		public byte[] EncodeToPNG()
		{
			var data = new byte[11 + pixels.Length];
			data[0] = (byte)'T'; data[1] = (byte)'2'; data[2] = (byte)'D';
			BitConverter.GetBytes(width).CopyTo(data, 3);
			BitConverter.GetBytes(height).CopyTo(data, 7);
			pixels.CopyTo(data, 11);
			return data;
		}

		public bool LoadImage(byte[] data)
		{
			if (data != null && data.Length >= 11 && data[0] == 'T' && data[1] == '2' && data[2] == 'D')
			{
				int w = BitConverter.ToInt32(data, 3), h = BitConverter.ToInt32(data, 7);
				if (data.Length != 11 + w * h * 4) return false;
				Resize(w, h);
				Array.Copy(data, 11, pixels, 0, pixels.Length);
				return true;
			}
			return false;
		}
	}

	// Nothing is fetched: the request is done at once and holds a blank picture, with no error.
	public class WWW
	{
		public WWW(string url) { }
		public Texture2D texture { get; } = new Texture2D(50, 50);
		public string error { get; }
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
	}

	[Serializable]
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		public static bool Button(Rect position, string text, GUIStyle style) => Engine.GUIButton();
	}
}
