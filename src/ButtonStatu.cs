using UnityEngine;

/// <summary>
/// The button fields are set in the editor; Start only registers the instance as ins.
/// </summary>
public class ButtonStatu : MonoBehaviour {
	public UIButton but_right;//右转
	public UIButton but_left;//左传
	public UIButton but_bottom;//后退
	public UIButton but_up;//前进
	public UIButton but_left_90;//原地右转
	public UIButton but_right_90;//原地左转
	public UIButton but_new_map;//新建地图
	public UIButton but_edit_map;//编辑地图
	public UIButton but_exit_map;//退出建图

	public static ButtonStatu ins = null;
	// Use this for initialization
	void Start () {
		
		ins = this;
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void setButtonStatu()
	{
		


	}
}
