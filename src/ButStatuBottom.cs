/*
 * Stores the most recently started instance in the static ins field and caches its UIButton. Other
 * code can then call setButtonStatu to force that button back to Normal.
 */
using UnityEngine;

public class ButStatuBottom : MonoBehaviour {
	private UIButton but;
	public static ButStatuBottom ins = null;
	// Use this for initialization
	void Start () {

		ins = this;
		but = GetComponent<UIButton>();
		print ("but state ::::: "+but.state);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void setButtonStatu()
	{
		print ("ButStatuBottom :: == "+but);
		if (but != null && but.state!=UIButtonColor.State.Normal) {
			
			but.state=UIButtonColor.State.Normal;
			print ("but state ::"+but.state);
		}
		
	}
}
