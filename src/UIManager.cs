/*
 * Builds the two selection panels at start: ten Item_Right buttons named from RightType and four
 * Item_Left buttons named from LeftType, each told its index, then laid out by its UIGrid. Buttons
 * call InitNodeRight or InitNodeLeft to clear every highlight on their side before showing their
 * own, so one stays highlighted per panel.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class UIManager : MonoBehaviour
{
	public static UIManager ins=null;
	
	public Transform transRightParent;
	private List<SelectNodeRight> listRightNodes;
	/// <summary>
	/// Order must match SelectNodeRight.Enum_Type, since button i shows RightType[i] as its label
	/// but acts as enum value i.
	/// </summary>
	public static string[] RightType={"门","自定义","主卧","客厅","次卧","卫生间","厨房","书房","餐厅","儿童房"}; 
	public UIGrid gridRight;
	
	public Transform transLeftParent;
	public UIGrid gridLeft;
	private List<SelectNodeLeft> listLeftNodes;
	public static string[] LeftType={"床","沙发","柜子","箱子"}; 
	
	void Start ()
	{
		ins=this;
		
		InitRight();
		IntLeft();
	}
	
	private void InitRight()
	{
		listRightNodes=new List<SelectNodeRight>();
		GameObject obj=null;
		SelectNodeRight script=null;
		// The count 10 must equal RightType's length; a larger count would index past the array.
		for(int i=0;i<10;i++)
		{
			obj = ConstTools.LoadPrefab("Item_Right");
                    obj.transform.parent = transRightParent;
                    obj.name = RightType[i];
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;
			
			script = obj.GetComponent<SelectNodeRight>();
			script.SetRight(RightType[i],i);
			listRightNodes.Add(script);
		}
		gridRight.repositionNow=true;
	}
	
	private void IntLeft()
	{
		listLeftNodes=new List<SelectNodeLeft>();
		GameObject obj=null;
		SelectNodeLeft script=null;
		for(int i=0;i<4;i++)
		{
			obj = ConstTools.LoadPrefab("Item_Left");
                    obj.transform.parent = transLeftParent;
                    obj.name = LeftType[i];
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;
			
			script = obj.GetComponent<SelectNodeLeft>();
			script.SetLeft(LeftType[i],i);
			listLeftNodes.Add(script);
		}
		gridLeft.repositionNow=true;
	}
	
	/// <summary>
	/// Needs Start to have run, as listRightNodes is created there.
	/// </summary>
	public void InitNodeRight()
	{
		foreach(SelectNodeRight node in listRightNodes)
		{
			node.spriteBack1.gameObject.SetActive(false);
		}
	}
	
	public void InitNodeLeft()
	{
		foreach(SelectNodeLeft node in listLeftNodes)
		{
			node.spriteBack1.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
