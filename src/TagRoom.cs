/*
 * Drives one room tag marker on the map: its name label, its delete and edit icons, and the
 * confirm, rename and message popups it spawns from prefabs. Confirming a delete removes the
 * matching entry from MapHomePage.listLocation, sends its coordinates to the Java side with code
 * 2, and destroys the tag. Renaming checks the static text field, then updates the label and list
 * entry and sends code 3. When a check fails, the reason goes into msgLabel and the Message popup
 * is shown after a delay.
 */
using UnityEngine;
using System.Collections;

public class TagRoom : MonoBehaviour {
	
	public UISprite spriteTag;
	public UISprite spriteDel;
	public UISprite spriteEdit;
	public UILabel label;
	private string info_x;
	private string info_y;
	private string info_angle;
	
	public GameObject objBar;
    public Transform transBarParent;
	
	public GameObject objinputBar;
	public Transform transBarParentInput;
	
	public GameObject objMsgBar;
	public Transform transBarParentMsg;
	
	public UIInput inputText;
	public static string text;
	
	public UILabel msgLabel;
	private bool isMsg;
	
	public UILabel labelText1;
	public static string bjText;
	
	public static TagRoom ins = null;
	
	private bool isThere;
	/// <summary>
	/// The icons start hidden, and Update shows them only while Drag.status is true.
	/// </summary>
	void Start () {
		spriteDel.gameObject.SetActive(false);
		spriteEdit.gameObject.SetActive(false);
		
	}
	
	/// <summary>
	/// The DialogBar is created and wired once. OnCancel and OnDetermine destroy it, so the next
	/// call creates and wires a new one.
	/// </summary>
	public  void loadDialog() 
	{
		if (null == objBar)
		{
			objBar = ConstTools.LoadPrefab( "DialogBar" );
			objBar.transform.parent = transBarParent;
			objBar.transform.localPosition = Vector3.zero;
			objBar.transform.localScale = Vector3.one;
			DialogBar dialogBar =objBar.GetComponent<DialogBar>();
			dialogBar.OnDetermine=OnDetermine;
			dialogBar.OnCancel=OnCancel;
			
		}
		objBar.SetActive(true);
		AndroidManager.ins.CallJava ("ReceiveMsg", "DelMark");
	}
	public void loadInputDialog()
	{
		
		print ("-----label.text--"+label.text+" inputText.defaultText "+inputText.defaultText+" inputText.value "+inputText.value);
		// The name before editing is kept in the static bjText, and the input is prefilled with
		// the current label.
		bjText = label.text;
		inputText.defaultText = label.text;
		inputText.value = label.text;
		print ("-----label.text--"+label.text+" inputText.defaultText "+inputText.defaultText+" inputText.value "+inputText.value);
		// Unlike loadDialog, this makes a new InputText on every call. objinputBar holds only the
		// latest one, and that is the one the confirm and cancel handlers destroy.
		objinputBar = ConstTools.LoadPrefab( "InputText" );
		objinputBar.transform.parent = transBarParentInput;
		objinputBar.transform.localPosition = Vector3.zero;
		objinputBar.transform.localScale = Vector3.one;
		InputDialog inputDialog =objinputBar.GetComponent<InputDialog>();
		inputDialog.OnDetermine=OnInputDetermine;
		inputDialog.OnCancel=OnInputCancel;
		
		objinputBar.SetActive(true);
		AndroidManager.ins.CallJava ("ReceiveMsg", "UpdateMark");
	}
	
	/// <summary>
	/// Waits one second and then toggles the popup through MsgDialog.
	/// </summary>
	IEnumerator OnInitMsg()
	{
		yield return new WaitForSeconds( 1.0f );      
		MsgDialog();
	}
	
	/// <summary>
	/// Toggle behaviour: the first call shows the Message popup and schedules a second call that
	/// destroys it. Unity then treats the destroyed objMsgBar as null, so the next show loads the
	/// prefab again.
	/// </summary>
	public void MsgDialog()
	{
		if (null == objMsgBar)
		{
			objMsgBar = ConstTools.LoadPrefab( "Message" );
			objMsgBar.transform.parent = transBarParentMsg;
			objMsgBar.transform.localPosition = Vector3.zero;
			objMsgBar.transform.localScale = Vector3.one;
			
		}
		
		if (!isMsg) {
			isMsg=true;
			StartCoroutine(OnInitMsg());
			objMsgBar.SetActive(true);
		}else
		{
			isMsg=false;
			Destroy(objMsgBar);
		}
		
	}
	
	
	public void RoomTag( string str)
	{
		// The tag sprite moves back to its parent's origin.
		spriteTag.gameObject.transform.localPosition=new Vector3(0f,0f,0f);
		label.text=str;
	}
	public void OnCancel() {
		Destroy(objBar);
	}
	/// <summary>
	/// Walks the list backwards so RemoveAt does not shift entries still to be visited. Every entry
	/// named like the label is reported and removed. Destroy is deferred to the end of the frame,
	/// so label.text stays readable for later matches.
	/// </summary>
	public void OnDetermine() {
		
		for (int i=MapHomePage.listLocation.Count-1;i>=0;i--) {
			
			if (MapHomePage.listLocation[i].location_name.Equals(label.text)) {
				
				info_x = MapHomePage.listLocation[i].location_x;
				info_y = MapHomePage.listLocation[i].location_y;
				info_angle = MapHomePage.listLocation[i].location_angle;
				
				// Sends the name, x, y, angle and the code 2 to the Java side.
				AndroidManager.ins.CallJava ("ReceiveTagMsg", label.text, info_x,info_y,info_angle, "2");
				
				Destroy(this.gameObject);
				MapHomePage.listLocation.RemoveAt(i);
				Destroy(objBar);
			}
		}
		
	}
	
	public void OnInputDetermine() {
		
		// Checks run in this order: empty, unchanged, too long, name already used, allowed
		// characters. Each failure sets msgLabel and starts OnInitMsg, so the message appears
		// after one second and is removed about one second later.
		if (text.Equals(string.Empty)) {
			msgLabel.text = "修改内容不能为空！";
			
			StartCoroutine(OnInitMsg());
		}else if(text.Equals(label.text))
		{
			msgLabel.text = "修改内容不能相同！";
			
			StartCoroutine(OnInitMsg());
		}else if(text.Length>4)
		{
			msgLabel.text = "只能输入1-4个汉字、数字！";
			
			StartCoroutine(OnInitMsg());
		}
		else {
			isThere=false;
			// The current tag cannot match here because an unchanged name was rejected above.
			for (int i=MapHomePage.listLocation.Count-1;i>=0;i--) {
				
				if (MapHomePage.listLocation[i].location_name.Equals(text)) {
					
					msgLabel.text = "该标记已存在,不能修改！";
					
					StartCoroutine(OnInitMsg());
					
					isThere=true;
					break;

				}
				
				
				
			}
			
			if (!isThere) {
				
				// The character check sits inside this match. If no entry is named like the label,
				// nothing is changed, shown or sent.
				for (int i=MapHomePage.listLocation.Count-1;i>=0;i--) {
					
					if (MapHomePage.listLocation[i].location_name.Equals(label.text)) 
					{
						print("isChinese =   "+isChinese(text));
						// For example, 12 passes, while 12ab is rejected with a message.
						if (isChinese(text)) {
							
							info_x = MapHomePage.listLocation[i].location_x;
							info_y = MapHomePage.listLocation[i].location_y;
							info_angle = MapHomePage.listLocation[i].location_angle;
							//修改文字显示的地方
							label.text = text;
							//修改list中该标记的文字
							MapHomePage.listLocation[i].location_name=text;
							
							// The same call as the delete path, but with the new name and the code
							// 3.
							AndroidManager.ins.CallJava ("ReceiveTagMsg", text,info_x,info_y,info_angle, "3");
							
							Destroy(objinputBar);
							isThere=false;
						}else {
							
							msgLabel.text = "仅支持汉字和数字,请重新输入！";
							
							StartCoroutine(OnInitMsg());
							isThere=false;
						}
						
						
					}
					
				}
			}
			
			
		}
		
	}
	public void OnInputCancel() {
		Destroy(objinputBar);
	}
	
	
	
	/// <summary>
	/// Returns true only when every character is a digit 0-9 or in U+4E00 to U+9FA5. An empty
	/// string fails because of the +.
	/// </summary>
	public bool isChinese(string str)
	{
		
		// In .NET, $ also matches before a final newline, so without this check "12\n" would pass.
		if (str.Contains("\n"))
		{
			return false;
		}
		
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[0-9\u4E00-\u9FA5]+$");
		return regex.IsMatch(str);
	}
	
	
	/// <summary>
	/// Polls Drag.status every frame so the delete and edit icons follow it.
	/// </summary>
	void Update () {
		if(Drag .status==true){
			spriteDel.gameObject.SetActive(true);
			spriteEdit.gameObject.SetActive(true);
		}else{
			spriteDel.gameObject.SetActive(false);
			spriteEdit.gameObject.SetActive(false);
		}
	}
}
