/*
 * Static helpers that create prefab instances. One clones a prefab from Resources under Prefab/,
 * and the other spawns a named prefab from a named spawn pool under a parent.
 */
using UnityEngine;
using PathologicalGames;

public class ConstTools
{
	
	public static GameObject LoadPrefab( string name )
	{
		
		GameObject obj = Resources.Load( "Prefab/" + name ) as GameObject;
		
		// A missing resource gives null here, so callers get null instead of an instance.
		if( null != obj )
		{
			GameObject go = GameObject.Instantiate<GameObject>( obj );
			return go;
		}
		return null;
	}
	
	
	public static Transform LoadPrefab( string poolName, string prefabName, Transform parent )
	{
		SpawnPool spPool = PoolManager.Pools[poolName];
		
		if( null == spPool )
		{
			return null;
		}
		
		Transform objPrefab = spPool.prefabs[prefabName];
		
		if( null == objPrefab )
		{
			return null;
		}
		
		Transform objIns = spPool.Spawn(objPrefab, parent );
		return objIns;
	}
	
	
}
