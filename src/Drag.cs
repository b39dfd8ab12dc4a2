/*
 * Pans the map camera by dragging and runs the edit-map flow. OnDrag moves transCamera against the
 * drag delta, scaled by a zoom-dependent sum. editStatus toggles the static status, resizing the
 * collider and changing labelInfo. Ending an edit in obstacle mode opens the EditMapEndBar dialog,
 * whose confirm runs OnDetermine: it tells Java "eidtMapEnd" and, half a second later, sends the
 * region around MapHomePage.listObtacle as JSON to ReceiveMsgMapSave. It then checks once per
 * frame until strinfoBuildMapStatusMsg is set before calling SaveMapFurn.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;  //StringBuilder

public class Drag : MonoBehaviour
{
		public Transform transCamera;
		public MapHomePage script;
		/// <summary>
		/// Running total of every drag delta; static, so all instances and other scripts share one
		/// value, and nothing in this class resets it.
		/// </summary>
		public static Vector2 V2Offset;
		public BoxCollider collider;
		public UISprite edit;
		public static bool status = false;
		public UILabel labelInfo;

		string mapConent = string.Empty;
		string head = "{\"savejson\":[";
		string tail = "]}";
		
		public static bool isOnDrag = false;
		private bool isContinue = false;
		public float sum = 0f;

		public GameObject objUIRoot;

		private int versionNumber = -1;

		public static Drag ins = null;
		private bool isTouch = false;


		int[] obX;
		int[] obY;
		int minX;
		int maxX;
		int minY;
		int maxY;
		int mapDateSum;
		StringBuilder mapConentLt;
		int isYes = 1;
		public static GameObject objBar1;
		public Transform transBarParent1;

		public float zoomValueDefault = 3f;


		void Awake ()
		{
				ins = this;
		}

		void Start ()
		{
			
				print ("edit =====================  " + edit);
				
		}

		public void showEditButton (bool b, string conent)
		{
			print("objUIRoot ==== "+objUIRoot+" b ::: "+ b +" conent "+conent);
				if (objUIRoot != null) {
						objUIRoot.SetActive (b);
				} else {
						isContinue = true;
				}

		}

		public void editStatus ()
		{
				// Editing in obstacle mode asks for confirmation through the dialog; editing
				// otherwise ends at once. Not editing starts edit mode and, in obstacle mode,
				// tells Java "eidtMapStart".
				if (status) {
						if (MapHomePage.isOpenAddObstacle) {
								locationDialog ();

						} else {
								if (null != collider) {
										// A 3000 by 3000 collider lets this object receive the
										// press and drag events that pan the camera; the zero size
										// set when editing starts stops them.
										collider.size = new Vector3 (3000, 3000, 1f);
								}
								Drag.status = false;
								labelInfo.text = "编辑地图";
						}
				} else {
						if (null != collider) {
								collider.size = new Vector3 (0, 0, 1f);
						}
						Drag.status = true;
						if (MapHomePage.isOpenAddObstacle) {
								labelInfo.text = "编辑完成";
								AndroidManager.ins.CallJava ("ReceiveMsg", "eidtMapStart");
								StartCoroutine (MapHomePage.ins.OnMarkDoorInit ());
						} else {
								labelInfo.text = "修改完成";
						}

				}

		}

		void Update ()
		{
				if (MapHomePage.isOpenAddObstacle && isYes == 1) {
						labelInfo.text = "编辑地图";
						isYes = 0;
				}
		}

		void OnPress (bool isDown)
		{
				isOnDrag = true;
		}

		//拖动触发
		void OnDrag (Vector2 delta)
		{
				// Example: zoomValue 3 with zoomValueDefault 3 gives sum 100, so a 50 pixel drag
				// moves the camera 0.5 units; zoomValue 6 gives sum 200 and 0.25 units, so panning
				// slows as zoom grows.
				if (PinchTwistSample.zoomValue > 2f) {
						sum = PinchTwistSample.zoomValue / zoomValueDefault * 100f;
				}
				transCamera.localPosition = new Vector3 (transCamera.localPosition.x - delta.x / sum, transCamera.localPosition.y - delta.y / sum, transCamera.localPosition.z);
				V2Offset += delta;

		}

		void editMapEnd ()
		{
				if (null == MapHomePage.listObtacle || MapHomePage.listObtacle.Count == 0) {
						print ("没有修改过地图");
						AndroidManager.ins.CallJava ("ReceiveMsgMapSave", string.Empty);
						return;
				} else {
						mapConentLt = new StringBuilder ();
						obX = new int[MapHomePage.listObtacle.Count];
						obY = new int[MapHomePage.listObtacle.Count];
						
						for (int i = MapHomePage.listObtacle.Count - 1; i >= 0; i--) {
								obX [i] = MapHomePage.listObtacle [i].obstacle_x;
								obY [i] = MapHomePage.listObtacle [i].obstacle_y;
						}
						Array.Sort (obX);
						minX = obX [0];
						maxX = obX [obX.Length - 1];
						Array.Sort (obY);
						minY = obY [0];
						maxY = obY [obY.Length - 1];
						
						int sumX = 0;
						int sumY = 0;
						// sumX is the least count of 20-cell steps from minX that reaches maxX
						// without passing 800. Example: minX 100, maxX 145 fails at 120 and 140
						// and takes 3 at 160; if no step fits, as with minX 790, sumX stays 0.
						for (int i = 1; i <= 40; i++) {
								if (minX + i * 20 <= 800 && maxX <= minX + i * 20) {
										sumX = i;
										break;
								}
						}
						for (int i = 1; i <= 40; i++) {
								if (minY + i * 20 <= 800 && maxY <= minY + i * 20) {
										sumY = i;
										break;
								}
						}
						int sumCX = 0;
						int sumCY = 0;
						int vmapValue = 255;
						int i1 = 0;
		
						// Walks 21 by 21 cell blocks from minX and maxY, rows top to bottom and
						// cells left to right. At a block's bottom row i resets to the top for the
						// next block right; after sumX blocks the walk drops a block row. Example:
						// sumX 2, sumY 1 covers columns minX to minX+41, rows maxY to maxY-20.
						for (int i = maxY - (sumCY * 20 + sumCY); i >= maxY - ((sumCY + 1) * 20 + sumCY); i--) {
								i1 = minX + (sumCX * 20 + sumCX);
								for (; i >= 0 && i1 <= minX + ((sumCX + 1) * 20 + sumCX) && i1 < 800; i1++) {
										// Cell value 2 becomes 0; any value whose low three bits
										// are 1 becomes 249, e.g. 9 or 249 itself; exactly 248
										// becomes 248; all others become 255.
										if (MapHomePage.ins.arrMapData [i1, i] == 2) {
												vmapValue = 0;
										} else if ((MapHomePage.ins.arrMapData [i1, i] & 7) == 1) {//249
												vmapValue = 249;
										} else if (MapHomePage.ins.arrMapData [i1, i] == 248) {
												vmapValue = 248;
										} else {
												vmapValue = 255;
										}
										json (i1, i, vmapValue);
										mapDateSum = 1;
										
										
								}
								if (i == maxY - ((sumCY + 1) * 20 + sumCY)) {
										if (sumCX + 1 < sumX) {
												sumCX = sumCX + 1;
												i = (maxY - (sumCY * 20 + sumCY)) + 1;
										} else {
												if (sumCY + 1 < sumY) {
														sumCY = sumCY + 1;
														sumCX = 0;
														i1 = minX + (sumCX * 20 + sumCX);
												}
										}
								}
						}
						if (mapDateSum == 1) {
								// Drops the comma that json leaves after the last record, e.g.
								// {..},{..}, becomes {..},{..} before head and tail wrap it.
								int newLenght = mapConentLt.Length - 1;
								if (newLenght < 0)
										newLenght = 0;
								mapConent = mapConentLt.ToString ().Substring (0, newLenght);

								string rs = (head + mapConent + tail);
								AndroidManager.ins.CallJava ("ReceiveMsgMapSave", rs);
								
						} else {
								AndroidManager.ins.CallJava ("ReceiveMsgMapSave", string.Empty);
						}
						MapHomePage.listObtacle.Clear ();
						mapConent = string.Empty;
						print ("sort minX " + minX + "  maxX " + maxX + " minY " + minY + " maxY  " + maxY + " sumX " + sumX + " sumY " + sumY);
				}
		}
		
		
		
		void json (int locationx, int locationy, int value)
		{
						mapConentLt.Append ("{\"locationx\":" + locationx + ",\"locationy\":" + locationy + ",\"value\":" + value + "},");
		}

		public  void locationDialog ()
		{
				if (objBar1 == null) {
						objBar1 = ConstTools.LoadPrefab ("EditMapEndBar");
						objBar1.transform.parent = transBarParent1;
						objBar1.transform.localPosition = Vector3.zero;
						objBar1.transform.localScale = Vector3.one;
				}
				EditMapBar dialog = objBar1.GetComponent<EditMapBar> ();

				dialog.OnDetermine = OnDetermine;
				dialog.OnCancel = OnCancelDis;
				
				objBar1.SetActive (true);
	}
		
		public void OnDetermine ()
		{
				if (null != collider) {
						collider.size = new Vector3 (3000, 3000, 1f);
				}
				Drag.status = false;
				labelInfo.text = "编辑地图";
				AndroidManager.ins.CallJava ("ReceiveMsg", "eidtMapEnd");
				
				StartCoroutine (OnEditMapEnd ());
				objBar1.SetActive (false);
				
				StartCoroutine(OnEditMapSaveInit ());
		}

		public void OnCancelDis ()
		{
				objBar1.SetActive (false);
		}

		IEnumerator OnEditMapEnd ()
		{
				yield return new WaitForSeconds (0.5f);
				editMapEnd ();
		}

			/// <summary>
			/// Yielding true waits one frame; isSaveMap restarts this coroutine until
			/// strinfoBuildMapStatusMsg is non-null, so a value left from an earlier message lets
			/// SaveMapFurn run right away.
			/// </summary>
			IEnumerator OnEditMapSaveInit ()
			{
					yield return true;
					isSaveMap ();
			}

			void isSaveMap ()
			{
					if (AndroidManager.strinfoBuildMapStatusMsg == null) {
							StartCoroutine (OnEditMapSaveInit ());
					} else {
							MapHomePage.ins.SaveMapFurn ();
					}
			}

}
