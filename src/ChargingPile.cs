using UnityEngine;

/// <summary>
/// Marker behaviour for the charging dock; it has no logic of its own.
/// </summary>
public class ChargingPile : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
