// Stand-in for Unity's scripts: Behaviour, MonoBehaviour, coroutines, SendMessage/BroadcastMessage and script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get => m_enabled;
			set { if (m_enabled == value) return; m_enabled = value; if (this is MonoBehaviour mb) Engine.EnabledChanged(mb); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Engine.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine();
			c.stack.Push(routine);
			routines.Add(c);
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.Method(GetType(), methodName, 0);
			if (m == null) { Engine.Log("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public void StopAllCoroutines()
		{
			foreach (var c in routines) c.done = true;
			routines.Clear();
		}

		internal void ResumeCoroutines()
		{
			// A coroutine whose object is inactive is only skipped here, and it goes on once the
			// object is active again; Unity instead stops an object's coroutines when the object
			// is deactivated.
			foreach (var c in routines.ToArray())
				if (!c.done && c.frame != Time.frameCount && go.activeInHierarchy && !destroyed) c.Step();
			routines.RemoveAll(c => c.done);
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A running coroutine: a stack of iterators (a yielded IEnumerator runs nested), resumed once a frame.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal double until;
		internal Coroutine waitFor;
		internal int frame;

		internal void Step()
		{
			frame = Time.frameCount;
			while (!done)
			{
				if (waitFor != null) { if (!waitFor.done) return; waitFor = null; }
				if (Engine.now < until - 1e-6) return;
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Engine.LogException(e); done = true; return; }
				if (!more) { stack.Pop(); done = stack.Count == 0; continue; }
				switch (top.Current)
				{
					case WaitForSeconds w: until = Engine.now + w.seconds; return;
					case IEnumerator inner: stack.Push(inner); break;
					case Coroutine c: waitFor = c; break;
					default: return;	// null, WWW (already done) and anything else: the next frame
				}
			}
		}
	}

	// SendMessage / BroadcastMessage: a method of that name of any access on each MonoBehaviour of active objects.
	static class Messages
	{
		internal static void Send(GameObject go, string name, object arg, SendMessageOptions options, bool broadcast)
		{
			bool received = false;
			Deliver(go, name, arg, broadcast, ref received);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Engine.Log((broadcast ? "BroadcastMessage " : "SendMessage ") + name + " has no receiver!");
		}

		static void Deliver(GameObject go, string name, object arg, bool broadcast, ref bool received)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (var c in go.comps.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				MethodInfo m = arg != null ? Engine.Method(c.GetType(), name, 1, arg.GetType()) : null;
				m ??= Engine.Method(c.GetType(), name, 0) ?? Engine.Method(c.GetType(), name, 1);
				if (m == null) continue;
				received = true;
				var ps = m.GetParameters();
				if (ps.Length == 1 && (arg == null ? ps[0].ParameterType.IsValueType : !ps[0].ParameterType.IsInstanceOfType(arg)))
				{
					Engine.Log("Failed to call function " + name + " of class " + c.GetType().Name);
					continue;
				}
				Engine.Call(mb, m, ps.Length == 1 ? new[] { arg } : null);
			}
			if (broadcast)
				foreach (var k in go.transform.kids.ToArray()) Deliver(k.gameObject, name, arg, true, ref received);
		}
	}
}
