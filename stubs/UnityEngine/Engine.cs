// Stand-in for Unity's engine (UnityEngine), which can't be had here: the values, services and
// assets that src/ calls. What a host sets (input, platform, GUI clicks) is settable here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public float this[int index]
		{
			get { switch (index) { case 0: return x; case 1: return y; case 2: return z; default: throw new IndexOutOfRangeException("Invalid Vector3 index!"); } }
			set { switch (index) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; default: throw new IndexOutOfRangeException("Invalid Vector3 index!"); } }
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", x, y, z); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color red { get { return new Color(1, 0, 0); } }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public static class Mathf
	{
		public static float Round(float f) { return (float)Math.Round(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Sin(float f) { return (float)Math.Sin(f); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogException(Exception e) { Console.Error.WriteLine(e); }
	}

	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		/// <summary>Game time: it moves by 1 / Application.targetFrameRate a frame.</summary>
		public static float time { get { return (float)Player.time; } }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		/// <summary>Fingers on the screen, as the host reports them.</summary>
		public static int touchCount { get; set; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
	}

	public enum RuntimePlatform { OSXEditor = 0, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		/// <summary>Raised by Quit: the host ends the program.</summary>
		public static event Action quitting;
		public static void Quit() { if (quitting != null) quitting(); }
		internal static void Reset() { quitting = null; targetFrameRate = -1; }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static int loadedLevel { get; set; }
		public static string loadedLevelName { get; set; } = "";
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Screen { public static int sleepTimeout { get; set; } }

	public class AsyncOperation : YieldInstruction { }

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>The host puts an asset under its path; a GameObject becomes a prefab that runs nothing.</summary>
		public static void Add(string path, Object asset)
		{
			if (asset is GameObject g) Player.Asset(g);
			assets[path] = asset;
		}

		public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }
		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindAll(type); }

		/// <summary>What nothing references any more is collected; the stand-in has no cache of its own to drop.</summary>
		public static AsyncOperation UnloadUnusedAssets() { GC.Collect(); return new AsyncOperation(); }
	}

	public class Camera : Behaviour { }

	public class BoxCollider : Component { public Vector3 size; }

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object { }

	public class Material : Object
	{
		public Material(Shader shader) { name = shader == null ? "" : shader.name; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	/// <summary>Immediate-mode GUI: what the scripts show is kept for the host to see, and the host
	/// names the button that is clicked in the next OnGUI pass.</summary>
	public static class GUILayout
	{
		public static readonly List<string> shown = new List<string>();
		public static string click;

		public static void Label(string text) { shown.Add(text); }

		public static bool Button(string text)
		{
			shown.Add("[" + text + "]");
			return text == click;
		}
	}

	/// <summary>Java classes of the Android host: static fields that the host sets, and objects whose calls go to it.</summary>
	public class AndroidJavaObject
	{
		/// <summary>The Android host overrides this to take the call.</summary>
		public virtual void Call(string methodName, params object[] args) { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		static readonly Dictionary<string, object> statics = new Dictionary<string, object>();
		readonly string className;

		public AndroidJavaClass(string className) { this.className = className; }

		public T GetStatic<T>(string fieldName) { return statics.TryGetValue(className + "." + fieldName, out object v) ? (T)v : default(T); }
		public void SetStatic<T>(string fieldName, T value) { statics[className + "." + fieldName] = value; }
	}
}
