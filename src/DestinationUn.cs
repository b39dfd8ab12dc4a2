using UnityEngine;

/// <summary>
/// Same as Destination, for a second marker sprite.
/// </summary>
public class DestinationUn : MonoBehaviour {
	public tk2dSprite spriteDes;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetDirection(int angle){
		spriteDes.transform.eulerAngles=new Vector3(0,0,angle);
	}
}
