// The start: plays the Unity host's part only. It builds the scene (Scene.cs), runs the frame loop and reads typed
// lines from standard input in place of touches, physics and the screen.
using System;
using System.Text;
using UnityEngine;

public static class Host
{
	static bool s_reload;

	public static void Main()
	{
		UnityEngine.SceneManagement.SceneManager.sceneLoading += index => s_reload = true;
		Scene.Build();
		Engine.RunFrames(1);
		Console.WriteLine("ready: send <object> <method> [arg] | frames <n> | collide <object> <tag or object> | trigger <object> <tag or object> | print <object> | quit");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) continue;
			if (w[0] == "quit") break;
			Run(w);
			if (s_reload) { s_reload = false; Engine.Reset(); Scene.Build(); Engine.RunFrames(1); }
		}
	}

	public static void Run(string[] w)
	{
		Console.WriteLine("> " + string.Join(" ", w));
		GameObject target = w.Length > 1 ? Find(w[1]) : null;
		if (w[0] == "frames" && w.Length == 2) { int n; if (int.TryParse(w[1], out n)) { Engine.RunFrames(n); return; } }
		else if (w.Length > 1 && target == null) { Console.WriteLine("error: no object named " + w[1]); return; }
		else if (w[0] == "send" && w.Length >= 3)
		{
			// NGUI delivers no click to a disabled button, and no message reaches an inactive object.
			UIButton button = target.GetComponent<UIButton>();
			if (!target.activeInHierarchy || (button != null && !button.isEnabled)) { Console.WriteLine("error: " + w[1] + " is hidden or disabled"); return; }
			int n;
			object arg = w.Length < 4 ? null : int.TryParse(w[3], out n) ? (object)n : w[3];
			target.SendMessage(w[2], arg);
			return;
		}
		else if ((w[0] == "collide" || w[0] == "trigger") && w.Length == 3)
		{
			GameObject other = Find(w[2]) ?? FindTag(w[2]);
			if (other == null && w[2].Contains("/")) { Console.WriteLine("error: no object named " + w[2]); return; }
			if (other == null) { other = new GameObject(w[2]); other.tag = w[2]; other.AddComponent<BoxCollider2D>(); }
			Touch(w[0] == "collide", target, other);
			return;
		}
		else if (w[0] == "print" && w.Length == 2) { StringBuilder sb = new StringBuilder(); Print(target, 0, sb); Console.Write(sb); return; }
		Console.WriteLine("error: unknown command " + w[0]);
	}

	// Both sides hear of a collision or trigger, as from the physics engine, which needs no receiver.
	public static void Touch(bool collide, GameObject target, GameObject other)
	{
		SendMessageOptions options = SendMessageOptions.DontRequireReceiver;
		if (collide) target.SendMessage("OnCollisionEnter2D", new Collision2D(other), options);
		else target.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>(), options);
		if (collide) other.SendMessage("OnCollisionEnter2D", new Collision2D(target), options);
		else other.SendMessage("OnTriggerEnter2D", target.GetComponent<Collider2D>(), options);
	}

	// An active object of that name first, else an inactive one; "Parent/Child/..." names a child of it at any depth.
	public static GameObject Find(string name)
	{
		int slash = name.IndexOf('/');
		if (slash > 0)
		{
			GameObject parent = Find(name.Substring(0, slash));
			Transform child = parent == null ? null : parent.transform.Find(name.Substring(slash + 1));
			return child == null ? null : child.gameObject;
		}
		GameObject found = null;
		foreach (GameObject go in Engine.Objects())
			if (go.name == name) { if (go.activeInHierarchy) return go; if (found == null) found = go; }
		return found;
	}

	static GameObject FindTag(string tag)
	{
		foreach (GameObject go in Engine.Objects()) if (go.tag == tag && go.activeInHierarchy) return go;
		return null;
	}

	// What the screen would show: the active objects with their label texts and sprite names.
	static void Print(GameObject go, int depth, StringBuilder sb)
	{
		sb.Append(' ', depth * 2).Append(go.name);
		if (!go.activeSelf) sb.Append(" (inactive)");
		UILabel label = go.GetComponent<UILabel>();
		if (label != null) sb.Append(" text=\"").Append(label.text).Append('"');
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null && sprite.spriteName != null) sb.Append(" sprite=").Append(sprite.spriteName);
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) sb.Append(" (disabled)");
		sb.Append('\n');
		if (!go.activeSelf && depth > 0) return;
		for (int i = 0; i < go.transform.childCount; i++) Print(go.transform.GetChild(i).gameObject, depth + 1, sb);
	}
}
