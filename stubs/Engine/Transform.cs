// Stand-in for the Unity engine (UnityEngine.Transform): parent chain and positions, without scale or rotation in the sums.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		// A name, or a path "Child/Grandchild/..." down the hierarchy.
		public Transform Find(string name)
		{
			int slash = name.IndexOf('/');
			foreach (Transform t in m_children)
				if (t.name == (slash < 0 ? name : name.Substring(0, slash))) return slash < 0 ? t : t.Find(name.Substring(slash + 1));
			return null;
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			GameObject go = gameObject;
			bool was = go.activeInHierarchy;
			Vector3 world = position;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
			if (worldPositionStays) position = world;
			if (was != go.activeInHierarchy) GameObject.Notify(go, !was);
		}

		public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler.x, euler.y, euler.z); }
		/// <summary>
		/// Only subtracts the world position; Unity's InverseTransformPoint also undoes the
		/// rotation and scale of the chain.
		/// </summary>
		public Vector3 InverseTransformPoint(Vector3 p) { return p - position; }
	}
}
