/*
 * iOS counterpart of AndroidManager. Outgoing methods pass strings to native functions linked into
 * the app, skipping the call in the macOS editor. The map save methods put a fixed tag first so
 * the native side can tell payloads apart, while ReceiveMsgDelDoor lets the caller pick the tag.
 * Incoming methods each overwrite one static field, read by other scripts such as
 * MainNullScenario, which polls strinfoAnginMap. ReceiveMsg is outgoing here, so incoming general
 * messages go to ReceiveMsgStr.
 */
using UnityEngine;
using System.Runtime.InteropServices; 
public class IosManager : MonoBehaviour {
		public static IosManager ins = null;
    /// <summary>
    /// "__Internal" resolves these entry points against native code statically linked into the iOS
    /// player binary.
    /// </summary>
    [DllImport("__Internal",EntryPoint = "_showUI")]    
		static extern void _showUI();  
  
    [DllImport("__Internal", EntryPoint="_passParameter")]    
    static extern void _passParameter(string msg);  
    [DllImport("__Internal", EntryPoint="_passParameterV")]    
    static extern void _passParameterV(string title,string msg);  
    [DllImport("__Internal", EntryPoint = "_passParameterMultiple")]    
    static extern void _passParameterMultiple(string par, string par1, string par2, string par3, string par4);  
    [DllImport("__Internal", EntryPoint="_getReturnValue")]    
    static extern string _getReturnValue();  
  
    //the second parameter using for object register  
    [DllImport("__Internal", EntryPoint="_receiveCallback")]    
    static extern void _receiveCallback(string gameObject, string callbackMethod);  

    public static string strinfoSaveMapFail =null;

		/// <summary>
		/// Starts as "true", unlike the other fields, so readers get that value before any message.
		/// </summary>
		public static string strinfoisUpdateButton = "true";
		public static string strinfoisSaveMap =null;
		public static string strinfoClearMap = null;
		public static string strInfo = null;
		public static string strInfoDoor = null; 
		public static string strinfoStartOptimization = null;
		public static string strinfoStartNewOptimization =null;
		public static string strinfoOptimizeMap = null;
		public static string strinfoloadmap = null;
		public static string strinfomapfurn = null;
		public static string strinfomaplocation = null;
		public static string strinfoVersionCode = null;
		public static string strinfoexit = null;

		
		public static string strinfoisReportLocation = null;
		public static string strinfoUpdateName = null;
		public static string strinfoisReportLocatioStop = null;
		public static string strinfoDestroyCircle=null;
		public static string strinfoDelDoor = null;
		
		public static string strinfoCustom = null;
		/// <summary>
		/// Set by ReceiveVersionAnginMapMsg; MainNullScenario reacts when it equals "anginLoadMap"
		/// and resets it to null.
		/// </summary>
		public static string strinfoAnginMap = null;




	public static string strinfoBuildMapStatusMsg = null;
	public static string strinfoVersionNumberMsg = null;
	public static string strinfoNewOptMapMsg = null;
	public static string strinfoWIFIStatuMsg = null;
	public static string strinfoMapBuildWayMsg =null;

	/// <summary>
	/// ins is set in Start, so it is null until this component has started.
	/// </summary>
	void Start () {
			ins = this;
		}
    
    public void ReceiveMsg(string msg) {
        if( Application.platform != RuntimePlatform.OSXEditor )
            _passParameter(msg);
    }

		/// <summary>
		/// Uses the same native entry as ReceiveMsg.
		/// </summary>
		public  void ReceiveIsLoadEndMsg(string msg){
				if( Application.platform != RuntimePlatform.OSXEditor )
						_passParameter(msg);
		}
	/// <summary>
	/// Fixed tags for the save payloads: mapFurnSave here, then mapLocationSave, mapSave and
	/// receiveNewOptMapSave in the next methods.
	/// </summary>
	public void ReceiveMsgMapFurnSave(string msg) {
		if( Application.platform != RuntimePlatform.OSXEditor )
			_passParameterV("mapFurnSave",msg);
	}
	
	public void ReceiveMsgMapLocationSave(string msg) {
		if( Application.platform != RuntimePlatform.OSXEditor )
			_passParameterV("mapLocationSave",msg);
	}
	
	public void ReceiveMsgMapSave(string msg) {
		if( Application.platform != RuntimePlatform.OSXEditor ){
			_passParameterV("mapSave",msg);
		}			
	}

	public void ReceiveMsgNewOptMapSave(string msg) {
		if( Application.platform != RuntimePlatform.OSXEditor ){
			_passParameterV("receiveNewOptMapSave",msg);
		}			
	}
	
	/// <summary>
	/// Forwards five strings in order to the one native entry that takes five.
	/// </summary>
	public void ReceiveTagMsg(string par,string par1,string par2,string par3,string par4) {
		if( Application.platform != RuntimePlatform.OSXEditor ){
			_passParameterMultiple(par,par1,par2,par3,par4);
		}			
	}

	public void ReceiveMsgDelDoor(string par,string par1 ) {
		if( Application.platform != RuntimePlatform.OSXEditor ){
			_passParameterV(par,par1);
		}			
	}

	/// <summary>
	/// Hands the native side a GameObject name and a method name to call back into Unity.
	/// </summary>
	public void receiveCallback(string gameObject, string callbackMethod){
			if( Application.platform != RuntimePlatform.OSXEditor ){
				_receiveCallback(gameObject,callbackMethod);
			}
	}
	

	public void ReceiveMsgStr (string info){
				strInfo = info;
	}
	

	public void ReceiveUpdateButtonMsg (string info){
		strinfoisUpdateButton = info;
	}

	public void ReceiveMsgSaveMapFail (string info){
		strinfoSaveMapFail = info;
	}

	public void ReceiveMsgIsSaveMap (string info){
			strinfoisSaveMap = info;
	}

	public void ReceiveMapClearMsg (string info){
		strinfoClearMap =info;
	}


	public void ReceiveMsgDoor(string info){
		strInfoDoor = info;
	}

	public void ReceiveMsgStartOptimization (string info){
		strinfoStartOptimization = info;
	}

	public void ReceiveMsgStartNewOptimization (string info){
		strinfoStartNewOptimization = info;
	}
	
	public  void ReceiveOptimizeMapMsg (string info){
		strinfoOptimizeMap = info;
	}

	public  void ReceiveMsgMapSaveData (string info){
		strinfoloadmap = info;
	}

	public  void ReceiveMapFurnMsg (string info){
		strinfomapfurn =info;
	}

	public  void ReceiveMapLocationMsg (string info){
		strinfomaplocation =info;
	}

	public  void ReceiveMsgMapReportLocation (string info){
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
	

	public  void ReceiveMsgCustom(string info){
		strinfoCustom = info;
	}
	
	public  void ReceiveMsgUpdateTag(string info){
		strinfoUpdateName = info;
	}

	/// <summary>
	/// Both ReceiveExit and ReceiveMsgIsExit write strinfoexit; the last message wins.
	/// </summary>
	public  void ReceiveExit(string info){
		strinfoexit =info;
	}

	public void ReceiveMsgIsExit (string info){
		strinfoexit =info;	
	}

	public void ReceiveVersionCodeMsg (string info){
		strinfoVersionCode = info;
	}

	public void ReceiveVersionAnginMapMsg (string info){
			strinfoAnginMap = info;
	}

	/// <summary>
	/// Same field name as on AndroidManager but a separate static, so each platform's readers must
	/// look at their own class.
	/// </summary>
	public void ReceiveBuildMapStatusMsg(string info){
		strinfoBuildMapStatusMsg = info;
	}
	
	public void ReceiveVersionNumberMsg(string info){
		strinfoVersionNumberMsg = info;
	}
	
	public void ReceiveNewOptMapMsg(string info){
		strinfoNewOptMapMsg = info;
	}
	
	public void ReceiveWIFIStatuMsg(string info){
		strinfoWIFIStatuMsg = info;
	}
	
	/// <summary>
	/// Spelled with a Q unlike its field; native code must use this exact name.
	/// </summary>
	public void ReceiveMapBuildWayQMsg(string info){
		strinfoMapBuildWayMsg = info;
	}
}
