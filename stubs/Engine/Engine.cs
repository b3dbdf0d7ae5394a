// Stand-in for the Unity engine's player loop: the frame loop the host calls (Start, FixedUpdate, Update, coroutines,
// LateUpdate), coroutines, Time, and the calls of lifecycle messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal string m_method;
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal float m_waitUntil;
		internal Coroutine m_waitFor;
		internal int m_frame;
	}

	public static class Time
	{
		public static float time, deltaTime = 0.02f, fixedDeltaTime = 0.02f, timeScale = 1f, realtimeSinceStartup, unscaledTime;
		public static int frameCount;
	}

	public static class Engine
	{
		static List<GameObject> s_objects = new List<GameObject>();
		static List<Coroutine> s_routines = new List<Coroutine>();
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static float s_fixedTime;
		public const float FrameTime = 0.02f;

		internal static void Register(GameObject go) { s_objects.Add(go); }
		internal static void Unregister(GameObject go) { s_objects.Remove(go); }
		public static GameObject[] Objects() { return s_objects.ToArray(); }

		// Destroys every object and sets the clock back to zero, as a fresh start of the player does.
		public static void Reset()
		{
			// Objects are only marked destroyed here, with no OnDisable or OnDestroy call, while
			// Unity sends both to objects it unloads.
			foreach (GameObject go in s_objects.ToArray()) { foreach (Component c in go.m_components) c.m_destroyed = true; go.m_destroyed = true; }
			s_objects.Clear();
			s_routines.Clear();
			Time.time = Time.realtimeSinceStartup = Time.unscaledTime = s_fixedTime = 0f;
			Time.timeScale = 1f;
			Time.frameCount = 0;
			PlayerPrefs.Reload();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) Step();
		}

		static void Step()
		{
			if (WWW.s_pending > 0) Thread.Sleep((int)(FrameTime * 1000));
			Time.frameCount++;
			// deltaTime is always 0.02 times timeScale in this stub, whereas Unity measures the
			// real length of each frame.
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += FrameTime;
			Time.unscaledTime = Time.realtimeSinceStartup;
			List<Behaviour> all = Behaviours();
			foreach (Behaviour b in all)
				if (!b.m_started && Live(b)) { b.m_started = true; object r = Call(b, "Start"); if (r is IEnumerator) StartCoroutine((MonoBehaviour)b, (IEnumerator)r, null); }
			for (s_fixedTime += Time.deltaTime; s_fixedTime >= Time.fixedDeltaTime - 0.0001f; s_fixedTime -= Time.fixedDeltaTime)
				foreach (Behaviour b in all) if (b.m_started && Live(b)) Call(b, "FixedUpdate");
			foreach (Behaviour b in all) if (b.m_started && Live(b)) Call(b, "Update");
			foreach (Coroutine c in s_routines.ToArray()) if (!c.m_done && c.m_frame != Time.frameCount) Resume(c);
			s_routines.RemoveAll(c => c.m_done);
			foreach (Behaviour b in all) if (b.m_started && Live(b)) Call(b, "LateUpdate");
		}

		static bool Live(Behaviour b) { return !b.m_destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		static List<Behaviour> Behaviours()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in s_objects) foreach (Component c in go.m_components) if (c is Behaviour) list.Add((Behaviour)c);
			return list;
		}

		internal static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
			s_methods[key] = m;
			return m;
		}

		internal static object Call(Behaviour b, string name) { return Invoke(b, name, null, false); }

		// Calls a method by name with no argument or one; an exception is logged and the frame goes on, as in the player.
		internal static object Invoke(Behaviour b, string name, object arg, bool required)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null)
			{
				if (required) Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			ParameterInfo[] ps = m.GetParameters();
			try
			{
				// An enum parameter takes its value or its name.
				if (ps.Length == 1 && ps[0].ParameterType.IsEnum && (arg is int || arg is string))
					arg = arg is string ? Enum.Parse(ps[0].ParameterType, (string)arg) : Enum.ToObject(ps[0].ParameterType, arg);
				return m.Invoke(b, ps.Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); return null; }
			catch (ArgumentException) { Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + " with argument " + arg); return null; }
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_owner = owner;
			c.m_method = method;
			c.m_stack.Push(routine);
			c.m_frame = Time.frameCount;
			s_routines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(Behaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_routines) if (c.m_owner == owner && match(c)) c.m_done = true;
		}

		static void Resume(Coroutine c)
		{
			if (c.m_owner == null || !c.m_owner.gameObject.activeInHierarchy) { c.m_done = true; return; }
			if (c.m_waitFor != null && !c.m_waitFor.m_done) return;
			if (Time.time + 0.0001f < c.m_waitUntil) return;
			Advance(c);
		}

		// Runs the coroutine up to its next yield, entering yielded IEnumerators at once.
		static void Advance(Coroutine c)
		{
			c.m_waitFor = null;
			c.m_waitUntil = 0f;
			while (!c.m_done)
			{
				IEnumerator top = c.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e.ToString()); c.m_done = true; return; }
				if (c.m_done) return;
				if (!more)
				{
					c.m_stack.Pop();
					if (c.m_stack.Count == 0) c.m_done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { c.m_stack.Push((IEnumerator)y); continue; }
				if (y is Coroutine) c.m_waitFor = (Coroutine)y;
				else if (y is WaitForSeconds) c.m_waitUntil = Time.time + ((WaitForSeconds)y).m_seconds;
				return;
			}
		}
	}
}
