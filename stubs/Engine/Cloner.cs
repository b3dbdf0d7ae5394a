// Stand-in for the Unity engine: Object.Instantiate's copy of a prefab, copying serialized fields and pointing
// references inside the prefab at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		public static GameObject Clone(GameObject prefab)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = Copy(prefab, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (root.activeInHierarchy) GameObject.Notify(root, true);
			return root;
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(parent == null ? src.name + "(Clone)" : src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.m_activeSelf = src.m_activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.m_parent = parent;
			if (parent != null) parent.m_children.Add(go.transform);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = go;
				go.m_components.Add(n);
				map[c] = n;
			}
			foreach (Transform t in src.transform.m_children) Copy(t.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour) ((Behaviour)dst).enabled = ((Behaviour)src).enabled;
			for (Type t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic && (f.Attributes & FieldAttributes.NotSerialized) == 0) || f.IsDefined(typeof(SerializeField), false))
						f.SetValue(dst, Remap(f.GetValue(src), map));
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (o != null) { Object n; return map.TryGetValue(o, out n) ? n : o; }
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) l.Add(Remap(e, map));
				return l;
			}
			// Any other reference value, such as an instance of a plain class or a dictionary, is
			// shared by the prefab and the clone in this stub, while Unity's Instantiate gives the
			// clone its own copy of a serializable class.
			return v;
		}
	}
}
