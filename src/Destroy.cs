using UnityEngine;

/// <summary>
/// Attached component with empty lifecycle methods, so adding it changes no behaviour.
/// </summary>
public class Destroy : MonoBehaviour {
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
