/*
 * Right-panel tag button for a door, a custom mark or one of eight room names, set by SetRight
 * from an index. A click, ignored while MapHomePage.ins.count is above 1, highlights the button
 * and acts by type only when MapHomePage.isAddTag or Drag.status is true; otherwise it shows the
 * strName toast. Door and custom types message the Android side. Room types store their name in
 * bjstr and open the shared LocationBar dialog, whose confirm runs isLocation to reject repeated
 * positions, repeated names and position 400,400 before calling MapHomePage.ins.RoomTag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class SelectNodeRight : MonoBehaviour {

	public UISprite spriteBack;
	public UISprite spriteBack1;
	public UILabel labelInfo;
	public enum Enum_Type
	{
		门=0,
		自定义,
		主卧,
		客厅,
		次卧,
		卫生间,
		厨房,
		书房,
		餐厅,
		儿童房,
	}
	public Enum_Type enumType;
	public GameObject objBar;
	public Transform transBarParent;
	public UILabel updateText;
	private string textMsg;
	private string newText;
	/// <summary>
	/// Room name picked by the last click, read later by OnDetermine when the location dialog is
	/// confirmed.
	/// </summary>
	private string bjstr;
	private string strName="只有构建地图时，才能标记";
	private bool isMsg=false;
	private bool isAdd=false;
	/// <summary>
	/// Static, so all right-panel buttons share one LocationBar instance.
	/// </summary>
	public static GameObject objBar1=null;
	public Transform transBarParent1;
	// Use this for initialization
	void Start () {
		spriteBack1.gameObject.SetActive(false);
	}

	public void MessageDialog()
	{
		
		if(objBar==null)
		{
			objBar = ConstTools.LoadPrefab("MsgDialog");
			objBar.transform.parent = transBarParent;
			objBar.transform.localPosition = Vector3.zero;
			objBar.transform.localScale = Vector3.one;
			
			MessageDailog script = objBar.GetComponent<MessageDailog>();
			script.OnCancelMsg=OnCancel;
			script.OnDetermineMsg=OnDetermineMsg;
		}
		objBar.SetActive(true);
		
	}
	// 取消
	public void OnCancel()
	{
		objBar.SetActive(false);
	}
	
	// 确定
	public void OnDetermineMsg()
	{
		newText = updateText.text;
		// Sends the edited text with the current MapHomePage location x, y and angle as strings,
		// plus the fixed value 3.
		AndroidManager.ins.CallJava("ReceiveTagMsg",newText,MapHomePage.LocationX.ToString(),MapHomePage.LocationY.ToString(),MapHomePage.LocationAngle.ToString(), "3");
		
		objBar.SetActive(false);
		
		
	}

	public void SetRight(string info, int type)
	{
		labelInfo.text = info;
		enumType = (Enum_Type)type;

	}

	void OnClick()
	{
		if(MapHomePage.ins.count>1)
			return;
		print (">>>>>>>>>>>>>>>>>>>>>>> "+enumType.ToString());
		switch(enumType)
		{
		case Enum_Type.门:
			OncilkBackg("门");
			if(MapHomePage.isAddTag||Drag.status){
				AndroidManager.ins.CallJava("ReceiveMsg","DoorFalse");
			}else{
				StartCoroutine (OnInitMsg (strName));
			}

			break;
		case Enum_Type.自定义:

			OncilkBackg("自定义");
			if (MapHomePage.isAddTag||Drag.status) {
				// A custom mark is refused when a stored location already has the current x and y;
				// otherwise the Android side is told and MapHomePage.ins.OnCustomStr runs.
				if(isCustomLocation()){
					StartCoroutine (OnInitMsg ("该标注已存在，不能重复标注"));
				}else{
					
					AndroidManager.ins.CallJava("ReceiveMsg","CustomFalse");
					StartCoroutine (MapHomePage.ins.OnCustomStr());
					
				}
			}else{
				StartCoroutine (OnInitMsg (strName));
			}
			
			break;

		case Enum_Type.餐厅:
			OncilkBackg("餐厅");
			if (MapHomePage.isAddTag||Drag.status) {
				bjstr = "餐厅";
				locationDialog();
			}else{
				StartCoroutine (OnInitMsg (strName));
			}

			break;
		case Enum_Type.厨房:
			OncilkBackg("厨房");
			if (MapHomePage.isAddTag||Drag.status) {
				bjstr = "厨房";
				locationDialog ();
			}else{
				StartCoroutine (OnInitMsg (strName));
			}

			break;
		case Enum_Type.次卧:
			OncilkBackg("次卧");
			if (MapHomePage.isAddTag||Drag.status) {
				bjstr = "次卧";
				locationDialog();
			}else{
				StartCoroutine (OnInitMsg (strName));
			}

			break;
		case Enum_Type.儿童房:
			OncilkBackg("儿童房");
			if (MapHomePage.isAddTag||Drag.status) {
				bjstr = "儿童房";
				locationDialog ();
			}else{
				StartCoroutine (OnInitMsg (strName));
			}

			break;
		case Enum_Type.客厅:

			OncilkBackg("客厅");
			if (MapHomePage.isAddTag||Drag.status) {
				bjstr = "客厅";
				locationDialog ();
			}else{
				StartCoroutine (OnInitMsg (strName));
			}

			break;
		case Enum_Type.书房:
			OncilkBackg("书房");
			if (MapHomePage.isAddTag||Drag.status) {
				bjstr = "书房";
				locationDialog ();
			}else{
				StartCoroutine (OnInitMsg (strName));
			}

			break;
		case Enum_Type.卫生间:
			OncilkBackg("卫生间");
			if (MapHomePage.isAddTag||Drag.status) {
				bjstr = "卫生间";
				locationDialog ();
			}else{
				StartCoroutine (OnInitMsg (strName));
			}

			break;
		case Enum_Type.主卧:
			OncilkBackg("主卧");
			if (MapHomePage.isAddTag||Drag.status) {
				bjstr = "主卧";
				locationDialog ();
			}else{
				StartCoroutine (OnInitMsg (strName));
			}

			break;
		}
	}

	private void OncilkBackg(string enumType_){
		UIManager.ins.InitNodeRight();
		if (enumType_ == enumType.ToString ()) {
			spriteBack1.gameObject.SetActive(true);
		}
		
	}

	/// <summary>
	/// Compares each stored location_x/location_y string with LocationX/LocationY ToString; a null
	/// or empty list gives false.
	/// </summary>
	public bool isCustomLocation(){
		
		if(MapHomePage.listLocation!=null && MapHomePage.listLocation.Count!=0){
			for(int i=MapHomePage.listLocation.Count-1;i>=0;i--){
				if(MapHomePage.listLocation[i].location_x.Equals(MapHomePage.LocationX.ToString()) && 
				   MapHomePage.listLocation[i].location_y.Equals(MapHomePage.LocationY.ToString() )){

					return true;	
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Without stored locations only the 400,400 check applies. Otherwise every entry is scanned
	/// without stopping, so several matches can start several toasts. Example: an entry at x 10, y
	/// 20 named 厨房, with current position 10, 20 and str 厨房, hits the position branch, isAdd
	/// becomes true and RoomTag is skipped.
	/// </summary>
	public  void isLocation(string str){
		
		if(MapHomePage.listLocation==null || MapHomePage.listLocation.Count==0){
			if(MapHomePage.LocationX==400 && MapHomePage.LocationY==400){
				
				StartCoroutine (OnInitMsg ("充电桩处不可创建标记点"));
				
			}else{
				MapHomePage.ins.RoomTag(str);
			}
		
		}else{
			for(int i=MapHomePage.listLocation.Count-1;i>=0;i--){
				if(MapHomePage.listLocation[i].location_x.Equals(MapHomePage.LocationX.ToString()) && 
				   MapHomePage.listLocation[i].location_y.Equals(MapHomePage.LocationY.ToString() )){
					StartCoroutine (OnInitMsg ("已标记过当前位置，不能再标记"));
					// isAdd must be cleared afterwards (below) or every later mark would be
					// refused.
					isAdd=true;

				}else if(MapHomePage.listLocation[i].location_name.Equals(str)){
					StartCoroutine (OnInitMsg ("该标注已存在，不能重复标注"));
					isAdd=true;
				}
			}
			if(!isAdd){
				if(MapHomePage.LocationX==400 && MapHomePage.LocationY==400){

					StartCoroutine (OnInitMsg ("充电桩处不可创建标记点"));

				}else{
					MapHomePage.ins.RoomTag(str);
				}
				
			}else{
				isAdd=false;
			}


		}
		
		
		

	}


	/// <summary>
	/// Same retry loop as in SelectNodeLeft: MsgDialog is called again once a second while it
	/// returns true.
	/// </summary>
	private IEnumerator OnInitMsg(string content){
		if (!isMsg) {
			yield return true;
			isMsg=ShowToastUtil.getInstance().MsgDialog(content);
		}else
		{
			yield return new WaitForSeconds(1.0f);
			isMsg=ShowToastUtil.getInstance().MsgDialog(content);
		}








		print ("------------------------------" + isMsg);
		if (isMsg) {

			StartCoroutine(OnInitMsg(content));
			isMsg= true;

		}else{
			isMsg=false;
		}
      }

	
	public void locationDialog()
	{
		if(objBar1==null)
		{
			objBar1 = ConstTools.LoadPrefab("LocationBar");
			objBar1.transform.parent = transBarParent1;
			objBar1.transform.localPosition = Vector3.zero;
			objBar1.transform.localScale = Vector3.one;
		}
		// The callbacks are rebound on every opening because the dialog is shared and must report
		// back to the button that opened it this time.
		locationDialog script = objBar1.GetComponent<locationDialog>();
		script.OnDetermine=OnDetermine;
		script.OnCancel=OnCancelDis;
		objBar1.SetActive(true);
	}
	
	public void OnDetermine()
	{
		// bjstr was set in OnClick before the dialog opened, so it names the room chosen by that
		// click.
		isLocation (bjstr);
		objBar1.SetActive(false);

	}
	
	public void OnCancelDis()
	{
		objBar1.SetActive(false);
	}

}
