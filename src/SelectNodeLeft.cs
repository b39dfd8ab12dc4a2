/*
 * Left-panel furniture button: SetLeft picks its icon and enum from an index 0 to 3. A click,
 * ignored while MapHomePage.ins.count is above 1, shows a fixed toast and highlights this button
 * after UIManager clears the others.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class SelectNodeLeft : MonoBehaviour {

	public UISprite spriteBack;
	public UILabel labelInfo;
	public UISprite spriteBack1;
	public enum Enum_Type
	{
		床=0,
		沙发,
		柜子,
		箱子,

	}
	public Enum_Type enumType;
	public UISprite FurnishSprite;
	public Transform transBarParentMsg;

	public static GameObject objMsgBar=null;

    private bool isMsg=false;
	// Use this for initialization
	void Start () {
		spriteBack1.gameObject.SetActive(false);
		FurnishSprite=gameObject.GetComponent<UISprite>();
	}

	public void SetLeft(string info, int type)
	{
		if(type==0){
			FurnishSprite.spriteName = "chuang";
		}else if(type==1){
			FurnishSprite.spriteName = "shafa";
		}else if(type==2){
			FurnishSprite.spriteName = "guizi";
		}else if(type==3){
			FurnishSprite.spriteName = "xiangzi";
		}
		enumType =(Enum_Type)type;
		
	}

	void OnClick()
	{

		if(MapHomePage.ins.count>1)
			return;

		StartCoroutine(OnInitMsg ("该功能暂未开放"));
		switch(enumType){
		case Enum_Type.床:
			OncilkBackg("床");
			break;
		case Enum_Type.柜子:
			OncilkBackg("柜子");
			break;
		case Enum_Type.沙发:
			OncilkBackg("沙发");
			break;
		case Enum_Type.箱子:
			OncilkBackg("箱子");
			break;

		}

	}

	private void OncilkBackg(string enumType_){
		UIManager.ins.InitNodeLeft();
		// The switch always passes this button's own enum name, so the check holds and the
		// highlight is shown.
		if (enumType_ == enumType.ToString ()) {
			spriteBack1.gameObject.SetActive(true);
		}

	}

	/// <summary>
	/// Waits one frame, or one second if the last MsgDialog call returned true, then calls it;
	/// while it keeps returning true the coroutine restarts itself, retrying once a second.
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
	
}
