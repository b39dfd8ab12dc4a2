/*
 * Grid cell that, while MapHomePage.isOpenAddObstacle is set, toggles its cell in
 * MapHomePage.ins.arrMapData between two states on click and records the edit in
 * MapHomePage.listObtacle.
 */
using UnityEngine;
using AssemblyCSharp;

public class MapNode : MonoBehaviour {

	public GameObject objMapNode;
	public tk2dSprite SpriteMapNode;
	public UIButton button;

	public static MapNode ins=null;

	// Use this for initialization
	void Start () {
		ins = this;
		
	}

	public void ObstacleOnCick(){

		if(!MapHomePage.isOpenAddObstacle)
			return;



		print ("-------------------------------- "+Mathf.Round(transform.localPosition.x/0.2f)+"  "+Mathf.Round(transform.localPosition.y/0.2f));
		// Local position becomes a grid index by dividing by 0.2 and rounding: x 80.04 gives
		// 400.2, so cell 400.
		int obstacle_x =(int) Mathf.Round (transform.localPosition.x / 0.2f);
		int obstacle_y =(int) Mathf.Round (transform.localPosition.y / 0.2f);

		// Cells with x 395 to 405 and y 398 to 407 are never edited; they only raise
		// isShowNoEditArea unless isMsg1 is set.
		if(obstacle_x>=395 && obstacle_x<=405 && obstacle_y>=398 &&obstacle_y<408){

			if(!MapHomePage.isMsg1){
				MapHomePage.isShowNoEditArea=true;
			}
			
			



			return;
		}

		if(MapHomePage.listObtacle!=null && MapHomePage.listObtacle.Count!=0){
			// Any earlier entry for the same cell is removed first, so a repeated click replaces
			// it instead of adding another.
			for(int i=MapHomePage.listObtacle.Count-1;i>=0;i--){

				print("MapHomePage.listObtacle[i].obstacle_x  "+ MapHomePage.listObtacle[i].obstacle_x+"  MapHomePage.listObtacle[i].obstacle_y  "+MapHomePage.listObtacle[i].obstacle_y);

				if(MapHomePage.listObtacle[i].obstacle_x== obstacle_x && MapHomePage.listObtacle[i].obstacle_y== obstacle_y){
					MapHomePage.listObtacle.RemoveAt(i);
					break;
				}
			}
		}


		ObstacleBean obj = new ObstacleBean ();
		obj.obstacle_x = obstacle_x;
		obj.obstacle_y = obstacle_y;

		if(MapHomePage.ins.arrMapData[obstacle_x,obstacle_y]==2||MapHomePage.ins.arrMapData[obstacle_x,obstacle_y]==248){
			SpriteMapNode.SetSprite ("black_20");
			MapHomePage.ins.arrMapData[obstacle_x,obstacle_y]=249;
			obj.obstacle_type=1;
		}else if((MapHomePage.ins.arrMapData[obstacle_x,obstacle_y] & 7)==1){
			SpriteMapNode.SetSprite ("floor-20");
			MapHomePage.ins.arrMapData[obstacle_x,obstacle_y]=248;
			obj.obstacle_type=2;
		}
		
		MapHomePage.listObtacle.Add (obj);

	}

}
