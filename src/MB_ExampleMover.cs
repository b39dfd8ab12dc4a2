using UnityEngine;

public class MB_ExampleMover : MonoBehaviour {
	public int axis;

	// Update is called once per frame
	void Update () {
		Vector3 myPos = new Vector3(5,5,5);
		// axis must be 0 to 2; that coordinate swings between -5 and 5.
		myPos[axis] *= Mathf.Sin(Time.time);
		transform.position = myPos;
	}
}
