// Stand-in for MeshBaker (not served). Atlas baking and mesh combining would outgrow their one
// caller, so these bake nothing: they keep what they are given, so that the caller can run.
using System.Collections.Generic;
using UnityEngine;

public class MB2_TextureBakeResults : ScriptableObject { }

public class MB3_TextureBaker : MonoBehaviour
{
	public MB2_TextureBakeResults textureBakeResults;
	public Material resultMaterial;
	public List<GameObject> objsToMesh = new List<GameObject>();

	public void CreateAtlases() { }

	public List<GameObject> GetObjectsToCombine() { return objsToMesh; }
}

public class MB3_MeshBaker : MonoBehaviour
{
	public MB2_TextureBakeResults textureBakeResults;
	public readonly List<GameObject> objsInCombinedMesh = new List<GameObject>();

	public void ClearMesh() { objsInCombinedMesh.Clear(); }

	public void AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
	{
		if (deleteGOs != null) objsInCombinedMesh.RemoveAll(g => System.Array.IndexOf(deleteGOs, g) >= 0);
		if (gos != null) objsInCombinedMesh.AddRange(gos);
	}

	public void Apply() { }
}
