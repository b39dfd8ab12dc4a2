/*
 * Door marker on the map: DoorTag sets its angle and shows the door index in labelIndex, and the
 * delete sprite is visible only while Drag.status is true. Deletion is confirmed through a
 * DialogBar prompt. On confirm the index is sent to the Android side, then a coroutine polls each
 * frame until AndroidManager.strinfoDelDoor is set, removes matching MapHomePage.listFurn entries
 * and destroys this marker.
 */
using UnityEngine;
using System.Collections;

public class AreaTag : MonoBehaviour {

	public tk2dSprite   spriteTag;
	public tk2dSprite   spritedel;
	public UILabel  labelIndex;
	private float   doorY;
	private string  doorIndex="-1";
	public GameObject objBar;
	public Transform transBarParent;
 public GameObject objinputBar;
 public Transform transBarParentInput;
	// Use this for initialization
	void Start ()
	{
		spritedel.gameObject.SetActive (false);
		labelIndex.gameObject.SetActive (false);
	}

	public void DoorTag(float doorAngle,int index){
		spriteTag.gameObject.transform.localPosition = new Vector3 (0, 0, 0);

		spriteTag.gameObject.transform.eulerAngles = new Vector3 (0, 0, doorAngle);

		labelIndex.text = index.ToString();

	}

	public void delDoor(){
		delDialog ();
	}



	public void delDialog()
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
		AndroidManager.ins.CallJava("ReceiveMsg","DelMark");

	}



	public void OnCancel()
	{
		objBar.SetActive(false);
	}

	public void OnDetermine()
	{
		// The coroutine's first step waits a frame, so doorIndex, set just below, is in place
		// before delDoorRun reads it.
		StartCoroutine (OnInitDelDoor());
		doorIndex=labelIndex.text;
		AndroidManager.ins.CallJava("ReceiveMsg","DelDoor",doorIndex);
		objBar.SetActive(false);
		
	}

	private IEnumerator OnInitDelDoor()
	{
		yield return true;
		delDoorRun ();
	}

	private void delDoorRun(){
		// Until the Android reply arrives, this restarts the one-frame wait; the field is reset to
		// null after use so the next deletion waits for a fresh reply.
		if(AndroidManager.strinfoDelDoor!=null){
			print("strinfoDelDoor"+AndroidManager.strinfoDelDoor);
			if(MapHomePage.listFurn!=null&&MapHomePage.listFurn.Count!=0){
				for(int i=0;i<MapHomePage.listFurn.Count;i++){
					if(int.Parse (doorIndex)==MapHomePage.listFurn[i].furn_index){
						MapHomePage.listFurn.RemoveAt(i);
					}	
				}
			}
			Destroy (gameObject);
			AndroidManager.strinfoDelDoor=null;
		}else{
			StartCoroutine (OnInitDelDoor());
		}

	}
	
	// Update is called once per frame
	void Update () {
		if (Drag.status==true) {
			spritedel.gameObject.SetActive (true);
		} else {
			spritedel.gameObject.SetActive (false);
		}

	}
}
