using UnityEngine;

/// <summary>
/// Only an empty Update is defined, so this component does nothing each frame.
/// </summary>
public class NewBehaviourScript : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	
	}
}
