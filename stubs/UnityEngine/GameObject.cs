// Stand-in for Unity's scene graph: GameObject, Component and Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, keep, asset;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { go = this };
			comps.Add(transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && (transform.m_parent == null || transform.m_parent.go.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this);
		}

		internal Component AddRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Serial.Init(c);
			c.go = this;
			comps.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			var c = (T)AddRaw(typeof(T));
			if (c is MonoBehaviour mb && activeInHierarchy && !asset && !Engine.building) Engine.Wake(mb);
			return c;
		}

		public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T t) l.Add(t); return l.ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			Collect(this, l, includeInactive);
			return l.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> l, bool all)
		{
			if (!all && !go.activeInHierarchy) return;
			l.AddRange(go.GetComponents<T>());
			foreach (var k in go.transform.kids) Collect(k.go, l, all);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
			=> Messages.Send(this, methodName, value, options, false);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
			=> Messages.Send(this, methodName, parameter, options, true);

		// A name, or a "A/B" path matched against the ends of active scene objects' paths ("/A/B" from a root).
		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			foreach (var go in Engine.objects.ToArray())
				if (!go.asset && !go.destroyed && go.activeInHierarchy && PathEndsWith(go.transform, parts)) return go;
			return null;
		}

		static bool PathEndsWith(Transform t, string[] parts)
		{
			for (int i = parts.Length - 1; i >= 0; i--, t = t.m_parent)
			{
				if (i == 0 && parts[0] == "") return t == null;
				if (t == null || t.go.name != parts[i]) return false;
			}
			return true;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }

		public AudioSource audio => GetComponent<AudioSource>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, parameter, options);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> kids = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		// Keeps the local values (what the callers expect), where Unity keeps the world ones.
		public Transform parent
		{
			get => m_parent;
			set
			{
				bool was = go.activeInHierarchy;
				m_parent?.kids.Remove(this);
				m_parent = value;
				value?.kids.Add(this);
				if (value != null && value.go.asset) Engine.MarkAsset(go);
				if (was != go.activeInHierarchy) Engine.ActiveChanged(go);
			}
		}

		public Vector3 position
		{
			get => m_parent == null ? localPosition : m_parent.TransformPoint(localPosition);
			set => localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
		}
		public Quaternion rotation => m_parent == null ? localRotation : m_parent.rotation * localRotation;
		/// <summary>
		/// Scales are multiplied axis by axis and rotation is ignored. Under a rotated parent with
		/// uneven scale the result can differ from Unity, which reads lossyScale off the world
		/// matrix.
		/// </summary>
		public Vector3 lossyScale => m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(localRotation) * ((m_parent == null ? p : m_parent.InverseTransformPoint(p)) - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);

		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
			{
				t = t.kids.Find(k => k.go.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
	}
}
