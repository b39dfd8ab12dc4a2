/*
 * Toolbar with three actions: Confirm, Delete and Rotation each log a line, then call OnConfirm,
 * OnDelete or OnRotation if the owner assigned one; an unassigned handler makes the button do
 * nothing beyond the log.
 */
using UnityEngine;

public class ToolBar : MonoBehaviour
{
    public delegate void Dele_Event();//委托
    public Dele_Event OnConfirm;
    public Dele_Event OnDelete;
    public Dele_Event OnRotation;

    //进入自动调用的函数
    // Use this for initialization
    void Start ()
    {
    }

    /// <summary>
    /// 确认
    /// </summary>
    public void Confirm()
    {
        print(">>>>>>>>>>>>>Confirm");
        if (OnConfirm != null)
        {
            OnConfirm();
        }
    }
    /// <summary>
    /// 删除
    /// </summary>
    public void Delete()
    {
        print(">>>>>>>>>>>>>Delete");
        if (OnDelete != null)
        {
            OnDelete();
        }
    }
    /// <summary>
    /// 旋转
    /// </summary>
    public void Rotation()
    {
        print(">>>>>>>>>>>>>Rotation");
        if (OnRotation != null)
        {
            OnRotation();
        }
    }

}
