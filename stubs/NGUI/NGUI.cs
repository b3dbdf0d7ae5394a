// Stand-in for the NGUI user-interface library: widgets, panels, buttons, grids, tweens and NGUITools holding their
// state (text, sprite name, enabled, alpha ...). Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100, height = 100, depth;
	public float alpha { get { return color.a; } set { color.a = value; } }
	public void SetDimensions(int w, int h) { width = w; height = h; }
}

public class UISprite : UIWidget { public string spriteName; }
public class UILabel : UIWidget { public string text = ""; }

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	/// <summary>
	/// Does nothing in this stub; NGUI marks the panel's draw calls for rebuilding.
	/// </summary>
	public void SetDirty() { }
}

public class UIButton : MonoBehaviour { public bool isEnabled = true; }

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public Arrangement arrangement;
	public float cellWidth = 200f, cellHeight = 200f;
	// Lines up the active children one cell apart.
	public void Reposition()
	{
		int i = 0;
		for (int c = 0; c < transform.childCount; c++)
		{
			Transform t = transform.GetChild(c);
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(i * cellWidth, 0f, 0f) : new Vector3(0f, -i * cellHeight, 0f);
			i++;
		}
	}
}

public class UICamera : MonoBehaviour
{
	static Camera s_camera;
	public static Camera currentCamera { get { if (s_camera == null) s_camera = new GameObject("UICamera").AddComponent<Camera>(); return s_camera; } set { s_camera = value; } }
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
}

// Plays from the start value to the end value over its duration while enabled, then switches itself off.
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f, delay;
	public float tweenFactor;
	int m_direction = 1;
	public void ResetToBeginning() { tweenFactor = m_direction > 0 ? 0f : 1f; Apply(tweenFactor); }
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	public void Play(bool forward) { m_direction = forward ? 1 : -1; enabled = true; }
	void Update()
	{
		// The delay is never waited for in this stub, whereas NGUI holds the tween back for that
		// long after it starts. No finished callback fires either.
		tweenFactor = Mathf.Clamp01(tweenFactor + m_direction * Time.deltaTime / Mathf.Max(duration, 0.0001f));
		Apply(tweenFactor);
		if (tweenFactor == (m_direction > 0 ? 1f : 0f)) enabled = false;
	}
	protected abstract void Apply(float factor);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Apply(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	protected override void Apply(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Mathf.Lerp(from, to, f);
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.alpha = Mathf.Lerp(from, to, f);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Apply(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
}
