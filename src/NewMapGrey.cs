using UnityEngine;

public class NewMapGrey : MonoBehaviour
{
		/// <summary>
		/// Set in Start. The class has no behaviour of its own.
		/// </summary>
		public static NewMapGrey  ins = null;
	public GameObject objUIRoot;
	// Use this for initialization
	void Start ()
	{
			ins = this;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
