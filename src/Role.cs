using UnityEngine;

public class Role : MonoBehaviour {

	public tk2dSprite spriteRole;
	public tk2dSprite spriteDir;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetDirection( int angle )
	{
		// Keeps the marker's own z so draw depth is unchanged while x and y snap to the centre.
		spriteDir.transform.localPosition = new Vector3( 0, 0, spriteDir.transform.localPosition.z );
		// World-space angle about z, so the parent's rotation does not add to it.
		spriteDir.transform.eulerAngles = new Vector3( 0, 0, angle );
	}
}
