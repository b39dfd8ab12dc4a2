/*
 * Preview of a piece of furniture being placed: bedShow shows one of four sprites by type 1 to 4,
 * and OnClickCall toggles a Toolbar whose buttons rotate, confirm or delete the preview.
 * Confirming passes Drag.V2Offset, the type and the accumulated angle to MapHomePage.ins.FurnTag,
 * then hides the preview. The last started instance is reachable through the static ins.
 */
using UnityEngine;
using LitJson;


public class Furniture : MonoBehaviour {

	public int row;
	public int column;
	public UISprite spriteBed;	
	public UISprite spriteSofa;	
	public UISprite spriteCase;	
	public UISprite spriteCabinet;

	public Transform transBarParent;
	public GameObject objBar;
	public GameObject objbed;
    public bool isBed;

	private int FurnitureType;
	private Vector3 FurnitrueAngle;

    private bool isShow = true;

	public static Furniture ins=null;

	void Start () {
		spriteBed.gameObject.SetActive(false);
		spriteSofa.gameObject.SetActive(false);
		spriteCase.gameObject.SetActive(false);
		spriteCabinet.gameObject.SetActive(false);
		ins=this;
	}

	public void OnClickCall()
	{
		
		if(isShow){
			if(objBar==null)
			{
				objBar = ConstTools.LoadPrefab("Toolbar");
				objBar.transform.parent = transBarParent;
				objBar.transform.localPosition = Vector3.zero;
				objBar.transform.localScale = Vector3.one;
				
				ToolBar script = objBar.GetComponent<ToolBar>();
				script.OnConfirm=OnConfirm;
				script.OnDelete=DestroySelf;
				script.OnRotation=OnRotation;
			}
			else{
				objBar.SetActive(true);
                
			}
			isShow=false;
		}else{
			objBar.SetActive(false);
			isShow=true;
		}
	}

	/// <summary>
	/// Each press adds 90 degrees about z; FurnitrueAngle keeps the result for OnConfirm and stays
	/// zero if no rotation was made.
	/// </summary>
	public void OnRotation()
	{
		Vector3 vect = transform.eulerAngles;
		vect.z+=90;
		transform.eulerAngles = vect;
		FurnitrueAngle=vect;
	}

	public void OnConfirm()
	{
		
		Vector2 v2 = Drag.V2Offset;
		
		MapHomePage.ins.FurnTag (v2.x,v2.y,FurnitureType,FurnitrueAngle);

		DestroySelf();
	}
	
	/// <summary>
	/// Hides the toolbar and the current sprite but keeps the GameObject; objBar must already
	/// exist, so OnClickCall has to have run first.
	/// </summary>
	public void DestroySelf()
	{
		objBar.SetActive(false);
		isShow=true;
		if (FurnitureType==1) {
			spriteBed.gameObject.SetActive(false);
		}else if(FurnitureType==2){
			spriteSofa.gameObject.SetActive(false);
		}else if(FurnitureType==3){
			spriteCase.gameObject.SetActive(false);
		}else if(FurnitureType==4){
			spriteCabinet.gameObject.SetActive(false);
		}
		isBed=false;

	}

	/// <summary>
	/// isBed is shared by all four types: bedShow(1) shows the bed and sets it true, then
	/// bedShow(2) hides everything and, since isBed is true, leaves the sofa hidden and sets it
	/// false.
	/// </summary>
	public void bedShow(int type){
		spriteBed.gameObject.SetActive(false);
		spriteSofa.gameObject.SetActive(false);
		spriteCase.gameObject.SetActive(false);
		spriteCabinet.gameObject.SetActive(false);
		FurnitureType = type;
		if (type == 1) {
			if(!isBed){
				spriteBed.gameObject.SetActive(true);
				isBed=true;
			}else{
				spriteBed.gameObject.SetActive(false);
				isBed=false;
			}
			
		} else if (type == 2) {
			if(!isBed){
				spriteSofa.gameObject.SetActive(true);
				isBed=true;
			}else{
				spriteSofa.gameObject.SetActive(false);
				isBed=false;
			}
			
		}else if (type == 3) {
			if(!isBed){
				spriteCase.gameObject.SetActive(true);
				isBed=true;
			}else{
				spriteCase.gameObject.SetActive(false);
				isBed=false;
			}
			
		}else if (type == 4) {
			if(!isBed){
				spriteCabinet.gameObject.SetActive(true);
				isBed=true;
			}else{
				spriteCabinet.gameObject.SetActive(false);
				isBed=false;
			}
			
		}
		
		if (objBar!=null) {
			if(isBed){
				objBar.SetActive(true);
			}else{
				objBar.SetActive(false);
			}
		}
		
	}


}
