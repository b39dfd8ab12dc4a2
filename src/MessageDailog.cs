/*
 * Two-button message dialog: Determine and Cancel log a line, then call OnDetermineMsg or
 * OnCancelMsg if assigned; unlike the other dialogs, its handlers carry a Msg suffix.
 */
using UnityEngine;

public class MessageDailog : MonoBehaviour
{
    public delegate void Dialog_Event();//委托
    public Dialog_Event OnCancelMsg;
    public Dialog_Event OnDetermineMsg;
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
        if (OnDetermineMsg != null)
        {
            OnDetermineMsg();
        }
    }
    /// <summary>
    /// 取消
    /// </summary>
    public void Cancel()
    {
        print(">>>>>>>>>>>>>Delete");
        if (OnCancelMsg != null)
        {
            OnCancelMsg();
        }
    }

}
