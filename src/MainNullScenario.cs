/*
 * Frees memory when its scene starts and then waits for a reload request. Awake nulls the entries
 * of the material and texture arrays it fetched, which drops only this method's references. It
 * then unloads unused assets and collects garbage twice around waiting for finalizers. Update
 * starts onAgainInitMap when IosManager.strinfoAnginMap equals "anginLoadMap"; after one frame
 * that coroutine only logs the field.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class MainNullScenario : MonoBehaviour
{
	private bool isOpen = false;
// Use this for initialization
void Awake(){

	print (" null Awake start");
	var mats = Resources.FindObjectsOfTypeAll (typeof(Material));
	for (int i = 0; i < mats.Length; i++){
		mats[i]=null;
	}

	var texs = Resources.FindObjectsOfTypeAll (typeof(Texture));
	for (int i = 0; i < texs.Length; i++)
		texs[i]=null;
	// UnloadUnusedAssets用来释放缓存内存，最有效的方法是链式调用Unity.Resources.UnloadUnusedAssets和System.GC.Collect()
	Resources.UnloadUnusedAssets();
	System.GC.Collect();//调用垃圾回收系统一次
	//完成垃圾回收
	System.GC.WaitForPendingFinalizers();
	System.GC.Collect();//调用垃圾回收系统一次
	print (" null Awake end");
}

	// Use this for initialization
	void Start()
	{
			print(" null enter ......");
	}

	// Update is called once per frame
	void Update ()
	{
 		if (IosManager.strinfoAnginMap != null && IosManager.strinfoAnginMap.Equals ("anginLoadMap")) {
			// Cleared before starting the coroutine so the request triggers once.
			IosManager.strinfoAnginMap=null;
			StartCoroutine (onAgainInitMap ());
		}		
	}

	void angainInitMap ()
	{
		print ("IosManager.strinfoAnginMap1111111 " + IosManager.strinfoAnginMap);
	}

	IEnumerator onAgainInitMap ()
	{
			yield return true;
			angainInitMap ();
	}

	IEnumerator onAgainInitMap1 ()
	{
			yield return new WaitForSeconds (5f);
			print ("================================");
			IosManager.strinfoAnginMap="anginLoadMap";
	}
}
