using UnityEngine;

/// <summary>
/// Destination marker; only its rotation is set from code.
/// </summary>
public class Destination : MonoBehaviour {
	public tk2dSprite spriteDes;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Angle is in degrees about the screen axis.
	/// </summary>
	public void SetDirection(int angle){
		spriteDes.transform.eulerAngles=new Vector3(0,0,angle);
	}
}
