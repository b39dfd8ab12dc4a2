/*
 * Draws a runtime button that bakes texture atlases for the target's objects and then rebuilds the
 * child mesh baker's combined mesh from those same objects. The label shows how long the atlas
 * step took.
 */
using UnityEngine;

public class BakeTexturesAtRuntime : MonoBehaviour {
	public GameObject target;
	private float elapsedTime;

	void OnGUI(){
		GUILayout.Label("Time to bake textures: " + elapsedTime);
		if (GUILayout.Button("Combine textures & build combined mesh")){
			MB3_MeshBaker mom = target.GetComponentInChildren<MB3_MeshBaker>();
			MB3_TextureBaker textureBaker = target.GetComponent<MB3_TextureBaker>();
			// A new results object and Diffuse material are created on each click, so every bake
			// starts from empty output.
			textureBaker.textureBakeResults = ScriptableObject.CreateInstance<MB2_TextureBakeResults>();
			textureBaker.resultMaterial = new Material(Shader.Find("Diffuse"));
			float t = Time.realtimeSinceStartup;
			
			//bake textures
			textureBaker.CreateAtlases();
			// Only CreateAtlases is timed, because elapsedTime is set before the mesh work starts.
			elapsedTime = Time.realtimeSinceStartup - t;
			
			//build combined mesh
			mom.ClearMesh();
			// The mesh baker gets this bake's results before the objects are added and the mesh is
			// applied.
			mom.textureBakeResults = textureBaker.textureBakeResults;
			mom.AddDeleteGameObjects(textureBaker.GetObjectsToCombine().ToArray(), null, true);
			mom.Apply();
		}
	}
}
