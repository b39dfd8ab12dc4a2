/*
 * Two-button dialog calling OnDetermine or OnCancel after logging; Drag's locationDialog method
 * shares its name but shows an EditMapBar, not this class.
 */
using UnityEngine;

public class locationDialog : MonoBehaviour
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
