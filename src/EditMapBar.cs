/*
 * Confirmation bar with the same two-button pattern: Determine and Cancel log, then call
 * OnDetermine or OnCancel if set; Drag.locationDialog assigns both handlers before showing it.
 */
using UnityEngine;

public class EditMapBar : MonoBehaviour
{
    public delegate void Dialog_Event();//委托
    public Dialog_Event OnDetermine;
    public Dialog_Event OnCancel;
    // Use this for initialization
    void Start ()
    {
    }

    /// <summary>
    /// 确认
    /// </summary>
    public void Determine()
    {
        print(">>>>>>>>>>>>>Confirm");
        if (OnDetermine != null)
        {
            OnDetermine();
        }
    }
    /// <summary>
    /// 取消
    /// </summary>
    public void Cancel()
    {
        print(">>>>>>>>>>>>>Delete");
        if (OnCancel != null)
        {
            OnCancel();
        }
    }
}
