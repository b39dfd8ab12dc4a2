/*
 * Shows a latency indicator: a sprite plus a millisecond label, both colored by the value read
 * from AndroidManager.strinfoWIFIStatuMsg. On Start it reads the map build way: a non-bluetooth
 * value shows the object named GameObject, and bluetooth hides it. If the value is missing, the
 * object is hidden and polled each frame for up to 20 seconds. Once
 * MapHomePage.ins.isStartShowWifi is raised, Update clears it and starts a loop that reads, clears
 * and draws the status every second.
 */
using UnityEngine;
using System.Collections;
using System;

public class WIFIStatus : MonoBehaviour {
	
	public UILabel label1;
	public UILabel label;
	public UISprite sprite;
	private const float NETWORK_GOOD = 100f; 
	private const float NETWORK_MEDIUM = 200f; 
	private const float NETWORK_DIFFERENCE = 9000f;
	
	private const float NETWORK_GOOD_STATU= 200f;
	
	public static WIFIStatus ins = null;
	
	private string strinfoWIFI;
	private string strinfoMapBuildWay;
	private GameObject mWIFIStatu;
	// Use this for initialization
	void Start () {
		ins = this;
		
		// GameObject.Find finds only active objects. The reference is kept so the object can be
		// hidden and shown later.
		mWIFIStatu = GameObject.Find("GameObject");
		print (" mWIFIStatu GameObject ::"+mWIFIStatu);
		
		strinfoMapBuildWay=AndroidManager.strinfoMapBuildWayMsg;
		print (" strinfoMapBuildWay :: "+strinfoMapBuildWay);
		
		
		if (strinfoMapBuildWay!=null) {
			if (!strinfoMapBuildWay.Equals("bluetooth")) {
				//获取的是wifi信号
				mWIFIStatu.SetActive(true);
			}else
			{
				//获取的是低功耗蓝牙信号
				mWIFIStatu.SetActive(false);
			}
			// Only this local copy is cleared; AndroidManager's value is left as it is.
			strinfoMapBuildWay =null;
			
		}else
		{
			//默认开始时间

			startTime =DateTime.Now.ToFileTimeUtc();
			mWIFIStatu.SetActive(false);
			StartCoroutine( OnInitToDealWIFIStatuShow());
			
		}
		
		
		
	}
	
	// Update is called once per frame
	void Update () {
		if(MapHomePage.ins.isStartShowWifi){
			
			print (" isStartShowWifi ::"+MapHomePage.ins.isStartShowWifi);
			// The flag is cleared before the loop starts, so one raise starts one loop.
			MapHomePage.ins.isStartShowWifi=false;
			StartCoroutine( OnInitToDealWIFIStatu());
			
		}
	}
	
	public IEnumerator OnInitToDealWIFIStatu()
    {
        yield return new WaitForSeconds( 1.0f );      
        toDealWIFIStayus();
    }
	
	private void toDealWIFIStayus()
	{

		strinfoWIFI=AndroidManager.strinfoWIFIStatuMsg;
		// Taking and nulling the message means each value is drawn once. If none arrived, the
		// previous display stays.
		AndroidManager.strinfoWIFIStatuMsg=null;
		print (" strinfoWIFI :: "+strinfoWIFI);
		if (strinfoWIFI!=null) {
			
			float time=0f;
			// Decimals above 1 round to whole ms, so 35.6 becomes 36. Values up to 1 keep two
			// places, so 0.456 becomes 0.46. Whole numbers are parsed as they are.
			if (strinfoWIFI.Contains(".")) {
				
				if(float.Parse(strinfoWIFI)>1){
					
					time=(float) System.Math.Round(double.Parse(strinfoWIFI),0);
					
				}else {
					
					time=(float) System.Math.Round(double.Parse(strinfoWIFI),2);
				}
				
				
			}else {
				
				time=float.Parse(strinfoWIFI);
				
			}
			
			print (" time :::::: "+time);
			// Capped at 9000, which falls in none of the bands below. The sprite and color keep
			// their old state while the label reads 9000ms, and negative values do the same.
			if (time>=NETWORK_DIFFERENCE) {
				
				time=NETWORK_DIFFERENCE;
				
			}
			
			// Bands: 0-100 gives wifi_good, above 100 up to 200 gives wifi_common, and above 200
			// but below 9000 gives wifi_bad. For example, 150 gives wifi_common and 250 gives
			// wifi_bad.
			if (time >= 0 && time <= NETWORK_GOOD )
			{
				sprite.spriteName="wifi_good";
				label.color=new Color(10.0f/255.0f, 222.0f/255.0f, 71.0f/255.0f);
				
				
				
			}else if(time > NETWORK_GOOD && time <= NETWORK_GOOD_STATU){
				sprite.spriteName="wifi_common";
				label.color=new Color(255.0f/255.0f, 192.0f/255.0f, 10.0f/255.0f);
				
			}else if(time > NETWORK_GOOD_STATU && time < NETWORK_DIFFERENCE)
			{
				sprite.spriteName="wifi_bad";
				label.color=Color.red;
				
			}
			label.text=" "+time+"ms";
		}
		
		
		
		
		// Reschedules itself every time, so the check repeats about once a second while the
		// component runs.
		StartCoroutine( OnInitToDealWIFIStatu());
		
	}
	
	
	public IEnumerator OnInitToDealWIFIStatuShow()
    {
        // Yielding a non-null value waits one frame.
        yield return true;      
        toDealWIFIStatuShow();
    }
	
	//开始显示WIFI信号
	long startTime;
	long endTime;
	private void toDealWIFIStatuShow()
	{
		strinfoMapBuildWay=AndroidManager.strinfoMapBuildWayMsg;
		print (" strinfoMapBuildWay :: "+strinfoMapBuildWay);
		
		
		if (strinfoMapBuildWay!=null) {
			if (!strinfoMapBuildWay.Equals("bluetooth")) {
				//获取的是wifi信号
				mWIFIStatu.SetActive(true);
			}else
			{
				//获取的是低功耗蓝牙信号
				mWIFIStatu.SetActive(false);
			}
			strinfoMapBuildWay =null;
			
		}else
		{
			endTime =DateTime.Now.ToFileTimeUtc();
			
			// Dividing file-time ticks by 10000 gives ms. Polling stops after 20000 ms without a
			// build way, which leaves the indicator hidden.
			if((endTime-startTime)/10000<20000){
				StartCoroutine( OnInitToDealWIFIStatuShow());
			}
		}
	}
}
