/*
 * Keeps the latest started instance in the static ins field along with its UIButton.
 * setButtonStatu then returns that button to Normal whenever it is in any other state.
 */
using UnityEngine;

public class ButStatuRight90 : MonoBehaviour {
	private UIButton but;
	public static ButStatuRight90 ins = null;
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
		print ("ButStatuRight90 :: == "+but);
		if (but != null && but.state!=UIButtonColor.State.Normal) {
			
			but.state=UIButtonColor.State.Normal;
			print ("but state ::"+but.state);
		}
		
	}
}
