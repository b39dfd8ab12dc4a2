// Stand-in for Unity's player loop (part of the UnityEngine stand-in): loads a scene that a host builds
// in code, then runs frames the way Unity's player does. This class is the host's handle on the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool loading;
		internal static double time;
		public static int frameCount { get; private set; }

		/// <summary>Every object of the scene, active or not, in the order of creation.</summary>
		public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(g => g.inScene).ToList(); } }

		/// <summary>Back to an empty engine: no scene, no assets, time 0, no input.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects) Mark(g);
			objects.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			Resources.assets.Clear();
			time = 0;
			frameCount = 0;
			Input.touchCount = 0;
			Input.keys.Clear();
			GUILayout.shown.Clear();
			GUILayout.click = null;
			Application.Reset();
		}

		/// <summary>Builds the scene as Unity loads it: Awake runs once everything is built and wired.</summary>
		public static void Load(Action build)
		{
			loading = true;
			try { build(); }
			finally { loading = false; }
			foreach (GameObject g in objects.ToList())
				if (g.transform.parent == null) Awaken(g);
		}

		/// <summary>Makes the object an asset (a prefab): it runs nothing until it is instantiated.</summary>
		public static void Asset(GameObject prefab) { prefab.asset = true; }

		public static float FrameTime { get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60); } }

		/// <summary>One frame: Start, Update, the coroutines, OnGUI, then the objects destroyed in it go.</summary>
		public static void Frame()
		{
			frameCount++;
			Time.deltaTime = FrameTime;
			time += Time.deltaTime;
			List<MonoBehaviour> behaviours = Behaviours();
			foreach (MonoBehaviour b in behaviours)
				if (!b.started && Runs(b)) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in behaviours)
				if (b.started && Runs(b)) Call(b, "Update");
			foreach (Coroutine c in coroutines.ToList())
				if (!c.done && frameCount >= c.wakeFrame && time + 1e-6 >= c.wakeTime) Step(c);
			coroutines.RemoveAll(c => c.done);
			GUILayout.shown.Clear();
			foreach (MonoBehaviour b in behaviours)
				if (b.started && Runs(b)) Call(b, "OnGUI");
			GUILayout.click = null;
			foreach (Object o in pendingDestroy.ToList())
			{
				if (o is GameObject g) { g.transform.parent = null; Mark(g); }
				else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
			}
			pendingDestroy.Clear();
			objects.RemoveAll(g => g.destroyed);
		}

		/// <summary>Sends a message to every script of the scene, as Unity does with OnApplicationPause.</summary>
		public static void Broadcast(string methodName, object value)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (Runs(b)) Call(b, methodName, value);
		}

		static void Mark(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform child in g.transform) Mark(child.gameObject);
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(g => g.inScene).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.awoken && b.gameObject.activeInHierarchy; }

		internal static void Awaken(GameObject go)
		{
			if (loading || !go.inScene || !go.activeInHierarchy) return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
				if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			foreach (Transform child in go.transform) Awaken(child.gameObject);
		}

		/// <summary>The method of that name on the script, whatever its access; null when it has none.</summary>
		public static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo found))
			{
				for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				methods[(type, name)] = found;
			}
			return found;
		}

		/// <summary>Calls a message method; an exception in it is logged and ends that call only.</summary>
		internal static void Call(MonoBehaviour b, string name, object value = null)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) return;
			try { m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static void Start(Coroutine c)
		{
			coroutines.Add(c);
			Step(c);
		}

		static void Step(Coroutine c)
		{
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { c.done = true; return; }
			c.wakeFrame = frameCount + 1;
			c.wakeTime = c.routine.Current is WaitForSeconds w ? time + w.seconds : 0;
		}
	}
}
