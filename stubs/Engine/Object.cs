// Stand-in for the Unity engine (UnityEngine): Object, Component, Behaviour, MonoBehaviour, GameObject and attributes.
// It keeps the object hierarchy, active state and component lifecycle; the frame loop is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }
		public static bool operator ==(Object a, Object b) { if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b); return ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		/// <summary>
		/// The object is destroyed during the call, with OnDisable and OnDestroy sent at once,
		/// while Unity's Destroy waits until the end of the current frame; destroying a Transform
		/// does nothing here, without the error Unity logs.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (IsNull(o)) return;
			if (o is GameObject) ((GameObject)o).DestroyTree();
			else if (o is Component && !(o is Transform)) ((Component)o).gameObject.RemoveComponent((Component)o);
		}

		/// <summary>
		/// Does nothing in this stub; Unity keeps such an object across scene loads, while
		/// Engine.Reset here destroys it like any other object.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }

		public static T Instantiate<T>(T original) where T : Object
		{
			if (original is GameObject) return (T)(Object)Cloner.Clone((GameObject)(Object)original);
			Component c = (Component)(Object)original;
			GameObject go = Cloner.Clone(c.gameObject);
			// This returns the first component of the original's type on the cloned object, so for
			// an original that is the second of its type this differs from Unity, which returns
			// the clone of that very component.
			return (T)(Object)go.GetComponent(c.GetType());
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.Objects())
				if (go.activeInHierarchy) { Component c = go.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return m_gameObject.GetComponent(t); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string method, object arg = null) { m_gameObject.SendMessage(method, arg); }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		internal bool m_awoken, m_started;
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (m_gameObject != null && m_gameObject.activeInHierarchy && m_awoken) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
		public Coroutine StartCoroutine(string method, object arg)
		{
			object r = Engine.Invoke(this, method, arg, true);
			return r is IEnumerator ? Engine.StartCoroutine(this, (IEnumerator)r, method) : null;
		}
		public void StopCoroutine(string method) { Engine.StopCoroutines(this, c => c.m_method == method); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_stack.Count > 0 && c.m_stack.ToArray()[c.m_stack.Count - 1] == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }
		public static void print(object msg) { Debug.Log(msg == null ? "Null" : msg.ToString()); }
	}

	public class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		Transform m_transform;
		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when a tag is not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Engine.Register(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return !m_destroyed && m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			if (was != activeInHierarchy) Notify(this, !was);
		}

		// Sends Awake/OnEnable or OnDisable down the tree whose active state in the hierarchy changed.
		internal static void Notify(GameObject go, bool active, bool root = true)
		{
			if (!root && !go.m_activeSelf) return;
			foreach (Component c in go.m_components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || go.m_destroyed) continue;
				if (active)
				{
					if (!b.m_awoken) { b.m_awoken = true; Engine.Call(b, "Awake"); }
					if (b.enabled) Engine.Call(b, "OnEnable");
				}
				else
				{
					if (b.enabled && b.m_awoken) Engine.Call(b, "OnDisable");
					Engine.StopCoroutines(b, r => true);
				}
			}
			foreach (Transform t in go.m_transform.m_children.ToArray()) Notify(t.gameObject, active, false);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { rc.m_Type0, rc.m_Type1 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (activeInHierarchy && c is Behaviour)
			{
				Behaviour b = (Behaviour)c;
				b.m_awoken = true;
				Engine.Call(b, "Awake");
				if (b.enabled && activeInHierarchy) Engine.Call(b, "OnEnable");
			}
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && activeInHierarchy && b.enabled && b.m_awoken) Engine.Call(b, "OnDisable");
			if (b != null && b.m_awoken) Engine.Call(b, "OnDestroy");
			if (b != null) Engine.StopCoroutines(b, r => true);
			m_components.Remove(c);
			c.m_destroyed = true;
		}

		internal void DestroyTree()
		{
			if (activeInHierarchy) Notify(this, false);
			DestroyAll(this);
			if (m_transform.parent != null) m_transform.parent.m_children.Remove(m_transform);
			m_transform.m_parent = null;
		}
		static void DestroyAll(GameObject go)
		{
			foreach (Transform t in go.m_transform.m_children.ToArray()) DestroyAll(t.gameObject);
			foreach (Component c in go.m_components.ToArray()) { if (c is Behaviour && ((Behaviour)c).m_awoken) Engine.Call((Behaviour)c, "OnDestroy"); c.m_destroyed = true; }
			go.m_destroyed = true;
			Engine.Unregister(go);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_components) if (c is T) list.Add((T)(object)c);
			foreach (Transform t in go.m_transform.m_children) Collect(t.gameObject, includeInactive, list);
		}
		/// <summary>
		/// Components on inactive objects are returned too, while Unity's GetComponentInParent
		/// without includeInactive passes over inactive objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.parent) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		/// <summary>
		/// Only a whole name matches here; Unity also takes a path of names joined by slashes.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Objects()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		// Calls the named method, public or private, on every MonoBehaviour of this object, as Unity's SendMessage does.
		public void SendMessage(string method, object arg = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour && Engine.Find(c.GetType(), method) != null) { received = true; Engine.Invoke((MonoBehaviour)c, method, arg, false); }
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
	}
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
}
