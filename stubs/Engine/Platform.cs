// Stand-in for the Unity engine's platform services (UnityEngine): Debug on the console, Application, SystemInfo,
// Social, PlayerPrefs kept in a file, SceneManager, renderers and Android bridges that hold nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object msg) { Console.WriteLine(msg); }
		public static void LogWarning(object msg) { Console.WriteLine("Warning: " + msg); }
		public static void LogError(object msg) { Console.WriteLine("Error: " + msg); }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		/// <summary>
		/// Fixed at LinuxPlayer in this stub, whereas Unity reports the platform the game actually
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gamedata");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		/// <summary>
		/// Quit and OpenURL only write to the log in this stub; Unity closes the player and opens
		/// the address in the system browser.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}

	public static class SystemInfo
	{
		// A device id made once and kept beside the saved preferences.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "device_id.txt");
				if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(file).Trim();
			}
		}
	}

	public class LocalUser { public bool authenticated; public string id = "", userName = ""; }
	public static class Social { public static LocalUser localUser = new LocalUser(); }

	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) s_values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return s_values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

		// Drops what is held in memory so the next read comes from the file, as after a restart.
		internal static void Reload() { s_values = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static string GetString(string key, string def = "") { string v; return Values.TryGetValue(key, out v) ? v : def; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static int GetInt(string key, int def = 0) { int v; return int.TryParse(GetString(key, null), out v) ? v : def; }
		public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key, float def = 0f)
		{
			float v;
			return float.TryParse(GetString(key, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : def;
		}
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in Values) lines.Add(Escape(p.Key) + "\t" + Escape(p.Value));
			File.WriteAllLines(FilePath, lines);
		}
	}

	public class Renderer : Component { public bool enabled = true; public int sortingOrder; }
	public class TrailRenderer : Renderer
	{
		public float time = 1f;
		public void Clear() { }
	}

	public class Animator : Behaviour
	{
		public string lastPlayedState;
		public float speed = 1f;
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { lastPlayedState = stateName; }
	}

	public class Camera : Behaviour
	{
		public static Camera main;
		/// <summary>
		/// Both methods return the point unchanged in this stub, whereas Unity projects it through
		/// the camera's view and projection.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string method, params object[] args) { }
		/// <summary>
		/// Returns default(T) without calling anything; Unity calls the Java method through JNI and
		/// returns its result.
		/// </summary>
		public T Call<T>(string method, params object[] args) { return default(T); }
		public T GetStatic<T>(string field) { return default(T); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static int loadedSceneIndex = -1;
		public static event Action<int> sceneLoading;
		public static void LoadScene(int index)
		{
			loadedSceneIndex = index;
			Debug.Log("SceneManager.LoadScene " + index);
			if (sceneLoading != null) sceneLoading(index);
		}
	}
}
