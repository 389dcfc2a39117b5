// Stand-in for Unity's Object: names, destroyed-equals-null, Instantiate (hierarchy clone) and the serializer's field rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool destroyed;

		public virtual string name { get => m_name; set => m_name = value; }

		internal static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static T Instantiate<T>(T original) where T : Object => (T)Serial.Clone(original);
		public static void Destroy(Object obj, float t = 0) => Engine.ScheduleDestroy(obj, t);
		/// <summary>
		/// A Component argument throws an invalid cast here, while Unity keeps the component's
		/// GameObject across loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;
	}

	// Which fields Unity serializes, their defaults on a new component, and the copy Instantiate makes.
	static class Serial
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly stubs = typeof(Object).Assembly;
		static readonly Dictionary<(Type, bool), List<FieldInfo>> cache = new Dictionary<(Type, bool), List<FieldInfo>>();

		static bool IsEngineBase(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);

		static bool IsCustomClass(Type t) => t.IsClass && t.IsSerializable && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t);

		static bool CanSerialize(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && CanSerialize(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0]);
			if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable && t.Assembly != typeof(object).Assembly;
			return IsCustomClass(t);
		}

		// Fields Unity would serialize; on stand-in components (the stubs assembly) every instance field.
		static List<FieldInfo> Fields(Type type, bool allOfStubs)
		{
			lock (cache)
			{
				if (cache.TryGetValue((type, allOfStubs), out var got)) return got;
				var list = new List<FieldInfo>();
				for (Type t = type; !IsEngineBase(t); t = t.BaseType)
					foreach (var f in t.GetFields(All))
					{
						if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
						if (allOfStubs && t.Assembly == stubs) { list.Add(f); continue; }
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && CanSerialize(f.FieldType)) list.Add(f);
					}
				cache[(type, allOfStubs)] = list;
				return list;
			}
		}

		// A new component: null strings become "", arrays and lists empty, [Serializable] class fields new instances.
		internal static void Init(object o, int depth = 0)
		{
			if (depth > 7) return;
			foreach (var f in Fields(o.GetType(), false))
			{
				Type t = f.FieldType;
				if (f.GetValue(o) != null || typeof(Object).IsAssignableFrom(t)) continue;
				if (t == typeof(string)) f.SetValue(o, "");
				else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType) f.SetValue(o, Activator.CreateInstance(t));
				else if (IsCustomClass(t)) { var v = Activator.CreateInstance(t, true); Init(v, depth + 1); f.SetValue(o, v); }
			}
		}

		internal static Object Clone(Object original)
		{
			var src = original as GameObject ?? (original as Component)?.gameObject;
			// An Object that is neither a GameObject nor a Component comes back as the same
			// instance, whereas Unity's Instantiate returns a new copy of it.
			if (src == null) return original;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = src.transform.position;
			copy.transform.localRotation = src.transform.rotation;
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform))
				{
					if (c is Behaviour b) ((Behaviour)pair.Value).m_enabled = b.m_enabled;
					foreach (var f in Fields(c.GetType(), true)) f.SetValue(pair.Value, Copy(f.GetValue(c), map));
				}
			if (copy.activeInHierarchy) Engine.Activate(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { self = src.self };
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform, s = src.transform;
			if (parent != null) { t.m_parent = parent; parent.kids.Add(t); }
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
			foreach (var c in src.comps)
				if (!(c is Transform)) map[c] = go.AddRaw(c.GetType());
			foreach (var k in s.kids) CloneTree(k.gameObject, t, map);
			return go;
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth = 0)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var c) ? c : o;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, depth), i);
					return arr;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var list = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) list.Add(Copy(e, map, depth));
					return list;
			}
			Type t = v.GetType();
			if (!IsCustomClass(t) || depth > 7) return v;
			var n = Activator.CreateInstance(t, true);
			foreach (var f in Fields(t, false)) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
			return n;
		}
	}
}
