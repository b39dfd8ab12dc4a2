/*
 * Passes strings between the Unity scene and the Android activity. Start registers the component
 * in the static ins and fetches UnityPlayer's currentActivity into jo. The CallJava overloads
 * invoke a Java method on that activity by name, with zero, one, two or five string arguments.
 * Each Receive method takes one string and overwrites one static field with it, so other scripts
 * read the latest value by polling, as Drag does with strinfoBuildMapStatusMsg. The public
 * one-string signature is the shape UnitySendMessage can call from Java.
 */
using UnityEngine;

public class AndroidManager : MonoBehaviour {
		/// <summary>
		/// Assigned in Start, so it is still null for any script that reaches it earlier; Drag
		/// calls AndroidManager.ins.CallJava without checking it.
		/// </summary>
		public static AndroidManager ins = null;
	public static string strInfo = null;
	public static string strInfoDoor = null;
	public static string strinfoCustom = null;
	public static string strinfoloadmap = null;
	public static string strinfomapfurn = null;
	public static string strinfoisSaveMap=null;
	public static string strinfomaplocation = null;
	public static string strinfoUpdateName = null;

	public static string strinfoClearMap = null;
	public static string strinfoexit = null;

	/// <summary>
	/// Unlike the other message fields, this one starts as "true", so readers see that value before
	/// any message has arrived.
	/// </summary>
	public static string strinfoisUpdateButton = "true";
	

	public static string strinfoisReportLocation = null;
	public static string strinfoisReportLocatioStop = null;
	public static string strinfoDestroyCircle=null;

	public static string strinfoDelDoor = null;
	public static string strinfoOptimizeMap = null;
	public static string strinfoStartOptimization = null;
	public static string strinfoStartNewOptimization =null;
	public static string strinfoSaveMapFail = null;

	public  string[] data = { "aa", "bb" };

	public static string strinfoVersionCode =null;
	public static string strinfoBuildMapStatusMsg=null;
	public static string strinfoVersionNumberMsg = null;
	public static string strinfoNewOptMapMsg =null;
	public static string strinfoWIFIStatuMsg =null;
	public static string strinfoMapBuildWayMsg =null;
	public static string strinfoMapStatusMsg = null;

	public static string strinfoFurnRegionScMsg =null;
	public static string strinfoCogNavStateMsg = null;
	public static string strinfoCogNavPathStateMsg =null;
	public static string strinfoFurnRegionMsg =null;
	public static string strinfoLastBuildMapDataStateMsg =null;

	public static string strinfoControlStatusMsg = null;

		/// <summary>
		/// Used to reach the static currentActivity; jo holds the activity object that every
		/// CallJava overload calls into.
		/// </summary>
		AndroidJavaClass jc;
		public AndroidJavaObject jo;

	// Use this for initialization
	void Start () {
			// Registers the instance first; the lookup below needs an Android player and fills jo,
			// which stays null until it succeeds.
			ins = this;
			//调用Java代码中的 UnityPlayer.currentActivity属性
			jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
			//调用jc的currentActivity属性的值，返回一个AndroidJavaObject对象
			jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
	}

	/// <summary>
	/// Does nothing while jo is null, that is before Start has run or when no activity was
	/// returned, so early calls are dropped rather than queued.
	/// </summary>
	public void CallJava(string method){
		if (null != jo)
			jo.Call(method);
	}
	public void CallJava(string method, string param1){
		if (null != jo)
			jo.Call(method, param1);
	}

	public void CallJava(string method, string param1, string param2){
		if (null != jo)
			jo.Call(method, param1, param2);
	}

	public void CallJava(string method, string param1, string param2, string param3, string param4, string param5){
		if (null != jo)
			jo.Call (method, param1, param2, param3, param4, param5);
	}

	public void ReceiveMsg(string info){
		strInfo = info;
	}

	public void ReceiveMsgDoor(string info){
		strInfoDoor = info;
	}
	public  void ReceiveMsgCustom(string info){
		strinfoCustom = info;
	
	}

	public  void ReceiveMsgUpdateTag(string info){
		strinfoUpdateName = info;
	}

	public  void ReceiveMsgMapSaveData(string info){
			// Logs the whole payload before storing it.
			print ("info"+info);
		strinfoloadmap = info;
	}

	public  void ReceiveMapFurnMsg(string info){
		strinfomapfurn =info;
	}
	
	public  void ReceiveMapLocationMsg(string info){
		strinfomaplocation =info;
	}
	
	public  void ReceiveMapClearMsg(string info){
		strinfoClearMap =info;
	}
	
	public  void ReceiveUpdateButtonMsg(string info){
		strinfoisUpdateButton =info;
	}


	/// <summary>
	/// ReceiveExit and ReceiveMsgIsExit both write strinfoexit, so whichever message arrives last
	/// decides its value.
	/// </summary>
	public  void ReceiveExit(string info){
		strinfoexit =info;
	}


		public void ReceiveMsgIsExit (string info){
				strinfoexit =info;	
		}

		public void ReceiveMsgIsSaveMap (string info){
				strinfoisSaveMap = info;
		}

	public void ReceiveMsgMapReportLocation (string info){
			strinfoisReportLocation = info;
	}

	public void ReceiveMsgMapReportLocationStop (string info){
		strinfoisReportLocatioStop = info;
	}

	public void ReceiveMsgMapDestroyCircle (string info){
		strinfoDestroyCircle = info;
	}

	public void ReceiveDelDoor (string info){
		strinfoDelDoor = info;
	}

	public  void ReceiveOptimizeMapMsg (string info){
		strinfoOptimizeMap = info;
	}

	public void ReceiveMsgStartOptimization (string info){
		strinfoStartOptimization = info;
	}

	public void ReceiveMsgStartNewOptimization (string info){
		strinfoStartNewOptimization = info;
	}

	public void ReceiveMsgSaveMapFail (string info){
		strinfoSaveMapFail = info;
	}

	public void ReceiveVersionCodeMsg (string info){
		// The class-qualified assignments here and below write the same static fields as the
		// unqualified ones above.
		AndroidManager.strinfoVersionCode = info;
	}

	public void ReceiveBuildMapStatusMsg(string info){
		AndroidManager.strinfoBuildMapStatusMsg = info;
	}

	public void ReceiveVersionNumberMsg(string info){
		AndroidManager.strinfoVersionNumberMsg = info;
	}

	public void ReceiveNewOptMapMsg(string info){
		AndroidManager.strinfoNewOptMapMsg = info;
	}

	public void ReceiveWIFIStatuMsg(string info){
		AndroidManager.strinfoWIFIStatuMsg = info;
	}

	/// <summary>
	/// The method name carries a Q that the field name lacks; the Java side must send to
	/// ReceiveMapBuildWayQMsg exactly as spelled.
	/// </summary>
	public void ReceiveMapBuildWayQMsg(string info){
		AndroidManager.strinfoMapBuildWayMsg = info;
	}
	public void ReceiveFurnRegionMsg(string info){
		AndroidManager.strinfoFurnRegionMsg = info;}

	public void ReceiveMapStatusMsg(string info){
		AndroidManager.strinfoMapStatusMsg = info;
	}

	public void ReceiveFurnRegionScMsg (string info){
		AndroidManager.strinfoFurnRegionScMsg =info;	
	}

	public void ReceiveCogNavStateMsg (string info){
		AndroidManager.strinfoCogNavStateMsg =info;	
	}

	public void ReceiveCogNavPathStateMsg (string info){
		AndroidManager.strinfoCogNavPathStateMsg =info;	
	}

	public void ReceiveLastBuildMapDataStateMsg (string info){
		AndroidManager.strinfoLastBuildMapDataStateMsg = info;
	}

	public void ReceiveControlStatusMsg(string info){
		AndroidManager.strinfoControlStatusMsg =info;
	}
}
