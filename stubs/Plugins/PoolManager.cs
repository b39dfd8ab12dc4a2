// Stand-in for PathologicalGames' PoolManager (not served): pools of prefabs that spawn instances.
// A pool is a scene object; it registers itself under its object's name when it wakes.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		/// <summary>The pool of that name, or null.</summary>
		public SpawnPool this[string name]
		{
			get { return pools.TryGetValue(name, out SpawnPool p) && p != null ? p : null; }
			internal set { pools[name] = value; }
		}
	}

	/// <summary>The pool's prefabs by name; a name it lacks gives null.</summary>
	public class PrefabsDict : Dictionary<string, Transform>
	{
		public new Transform this[string name] { get { return TryGetValue(name, out Transform t) ? t : null; } }
	}

	public class SpawnPool : MonoBehaviour
	{
		public readonly PrefabsDict prefabs = new PrefabsDict();

		void Awake() { PoolManager.Pools[gameObject.name] = this; }

		/// <summary>A new active instance of the prefab under parent.</summary>
		public Transform Spawn(Transform prefab, Transform parent)
		{
			Transform instance = Object.Instantiate(prefab);
			instance.parent = parent;
			instance.gameObject.SetActive(true);
			return instance;
		}
	}
}
