using UnityEngine;

/// <summary>
/// ins refers to the most recently started instance; the button is cached alongside it.
/// </summary>
public class ButStatuUp : MonoBehaviour {
	private UIButton but;
	public static ButStatuUp ins = null;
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
		print ("ButStatuUp :: == "+but);
		// Forces Normal state; does nothing until Start has cached the button.
		if (but != null && but.state!=UIButtonColor.State.Normal) {
			
			but.state=UIButtonColor.State.Normal;
			print ("but state ::"+but.state);
		}
		
	}
}
