/*
 * Placed-furniture marker whose sprite is chosen by type 1 to 4, with a delete sprite shown only
 * while Drag.status is true. Deletion is confirmed through a DialogBar prompt; on confirm the
 * matching MapHomePage.listFurn entry is removed and this marker destroyed.
 */
using UnityEngine;
using System;

public class FurnitrueTag : MonoBehaviour {

	public tk2dSprite sprite;
	public UISprite  spriteDel;
	public GameObject objBar;
	public Transform transBarParent;
	
	// Use this for initialization
	void Start () {
		spriteDel.gameObject.SetActive(false);
	}
	public void setFurniture(int type){
		if (type==1) {
			sprite.SetSprite("bed");
		}else if(type==2){
			sprite.SetSprite("sofa_001");

		}else if(type==3){
			sprite.SetSprite("jiaju_xiangzi");
		}else if(type==4){
			sprite.SetSprite("Cloth chest");

		}

	}

	public void loadDialog()
	{
		
		if(objBar==null)
		{
			objBar = ConstTools.LoadPrefab("DialogBar");
			objBar.transform.parent = transBarParent;
			objBar.transform.localPosition = Vector3.zero;
			objBar.transform.localScale = Vector3.one;
			
			DialogBar script = objBar.GetComponent<DialogBar>();
			script.OnDetermine=OnDetermine;
			script.OnCancel=OnCancel;
		}
		objBar.SetActive(true);
	}
	
	public void OnCancel()
	{
		objBar.SetActive(false);
	}
	
	public void OnDetermine()
	{

		for( int i=0;i<MapHomePage.listFurn.Count;i++){
			// Entries are matched by comparing the stored furn_x/furn_y strings with this marker's
			// local position converted by float ToString, so both sides must use the same number
			// format.
			if(transform.localPosition.x.ToString().Equals( MapHomePage.listFurn[i].furn_x)){
				if(transform.localPosition.y.ToString().Equals( MapHomePage.listFurn[i].furn_y)){
					MapHomePage.listFurn.RemoveAt(i);
					Destroy (gameObject);
					objBar.SetActive(false);
				}
			
			}
		}
	}








	// Update is called once per frame
	void Update () {
		if(Drag.status){
			
			spriteDel.gameObject.SetActive(true);
		}
		else{
			spriteDel.gameObject.SetActive(false);
		}
	}
}
