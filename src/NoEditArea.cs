using UnityEngine;

/// <summary>
/// Marks the region where editing is blocked; it has no logic.
/// </summary>
public class NoEditArea : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
