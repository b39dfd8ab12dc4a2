using UnityEngine;

/// <summary>
/// Full-screen blocker: noCilk 1 enlarges the collider to swallow taps, 2 shrinks it once and
/// resets to 0.
/// </summary>
public class NoClick : MonoBehaviour {

	public BoxCollider collider;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(MapHomePage.noCilk==1){
			if(collider!=null)
				collider.size=new Vector3(650,500,1);
		}else if(MapHomePage.noCilk==2){
			if(collider!=null)
				collider.size=new Vector3(0,0,1);
			MapHomePage.noCilk=0;
		}
	}
}
