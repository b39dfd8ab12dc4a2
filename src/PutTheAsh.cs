/*
 * Syncs objUIRoot's visibility with MapHomePage.showOrhidden every frame. A value of 1 shows it,
 * and 2 hides it once and resets the flag to 0.
 */
using UnityEngine;

public class PutTheAsh : MonoBehaviour {

	public GameObject objUIRoot;

	
	public static PutTheAsh ins = null;
	void Awake () {
		
		ins = this;
		
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		print (" showOrhidden "+ MapHomePage.showOrhidden);
		if (MapHomePage.showOrhidden==1) {
			objUIRoot.SetActive (true);
		}else if(MapHomePage.showOrhidden==2){
			objUIRoot.SetActive(false);
			MapHomePage.showOrhidden=0;
			
		}

	}


	/// <summary>
	/// Sets visibility directly, but Update shows objUIRoot again on the next frame while
	/// showOrhidden is 1.
	/// </summary>
	public void hideControl(bool b)
	{
		print (" showOrhidden 111 "+ MapHomePage.showOrhidden);
		objUIRoot.SetActive (b);
	}


}
