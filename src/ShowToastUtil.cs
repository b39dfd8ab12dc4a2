/*
 * Lazily created singleton that toggles a MessageRight popup. Each MsgDialog call shows the popup
 * if it is hidden and hides it if it is shown, and returns the new shown state.
 */
using UnityEngine;

public class ShowToastUtil{
	
	public static ShowToastUtil instance = null;
	
	public static GameObject objMsgBar;
    private bool isAdd;
    public Transform transBarParentMsg;
	private bool isMsg;

	public UILabel msgLabelRight;
	
	public static ShowToastUtil getInstance() {
        if (instance == null) {
            instance = new ShowToastUtil();
        }
		
		return instance;
    }

	

	public bool MsgDialog(string content)
	{
		if (null == objMsgBar)
		{
			objMsgBar = ConstTools.LoadPrefab( "MessageRight" );
			// The popup is created once and kept in a static field, so it stays under whatever
			// transBarParentMsg was when it was first made.
			objMsgBar.transform.parent = transBarParentMsg;
			objMsgBar.transform.localPosition = Vector3.zero;
			objMsgBar.transform.localScale = Vector3.one;
			
		}
		// Null or empty content leaves the label's previous text in place.
		if(content != null && !content.Equals(string.Empty)){
			msgLabelRight = objMsgBar.transform.Find("Label").GetComponent<UILabel>();
			msgLabelRight.text = content;
		}
		if (!isMsg) {
			objMsgBar.SetActive(true);
            isMsg = true;
		}else
		{
			objMsgBar.SetActive(false);
			isMsg=false;
		}
		return isMsg;
		
	}
}
