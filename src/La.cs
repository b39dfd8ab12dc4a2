using UnityEngine;

/// <summary>
/// Both methods are empty; the component does nothing at runtime.
/// </summary>
public class La : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
