/*
 * Each frame reacts to static flags on MapHomePage: isEditGray shows the edit button through
 * Drag.ins and swaps objUIRoot1 in for objUIRoot, isCloseEditMap reverses that, and each flag is
 * cleared once handled so a request acts once.
 */
using UnityEngine;

public class EditMapGrey : MonoBehaviour
{
		public static EditMapGrey  ins = null;
		public GameObject objUIRoot;
		public GameObject objUIRoot1;
		int isYes = 1;
		public UILabel labelText;

	// Use this for initialization
	void Start ()
	{
			objUIRoot.SetActive (true);
	}
	
	// Update is called once per frame
	void Update ()
	{
			if (MapHomePage.isEditGray) {
								print ("showEditButton edit true ========================================= ");
								Drag.ins.showEditButton (true,"showEditButton edit true");
								objUIRoot1.SetActive (true);
								objUIRoot.SetActive (false);
								MapHomePage.isEditGray = false;
			}

			// isYes lets the label be set once after obstacle mode turns on.
			if (MapHomePage.isOpenAddObstacle && isYes == 1) {
				labelText.text = "编辑地图";
					isYes = 0;
			}
			if (MapHomePage.isCloseEditMap) {
								print ("showEditButton edit false =================================================== ");
								Drag.ins.showEditButton (false,"showEditButton edit false");
								objUIRoot1.SetActive (false);
								objUIRoot.SetActive (true);
								MapHomePage.isCloseEditMap = false;
						}
	}
}
