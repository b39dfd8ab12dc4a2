/*
 * Stores the most recently started instance in the static ins field and caches its UIButton.
 * Callers can then use setButtonStatu to reset that button to the Normal state.
 */
using UnityEngine;

public class ButStatuLeft : MonoBehaviour {
	private UIButton but;
	public static ButStatuLeft ins = null;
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
		print ("ButStatuLeft :: == "+but);
		if (but != null && but.state!=UIButtonColor.State.Normal) {
			
			but.state=UIButtonColor.State.Normal;
			print ("but state ::"+but.state);
		}
		
	}
}
