/*
 * Room-name entry dialog that mirrors inputText into labelText and the static TagRoom.text,
 * showing gray placeholder text whenever the input is empty. Determine calls OnDetermine and then
 * commits the input to TagRoom.text and the label; Cancel calls OnCancel and then resets label,
 * input and placeholder to TagRoom.bjText.
 */
using UnityEngine;
using System;

public class InputDialog : MonoBehaviour
{
    public  static InputDialog ins = null;
    public delegate void Dialog_Event();//委托
    public Dialog_Event OnDetermine;
    public Dialog_Event OnCancel;
    public UIInput inputText;
    public UILabel labelText;
		void Start ()
    {
            print(">>>>>>>>>>>>>.................e");
						change();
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
				// The handler runs before this commit, so it sees TagRoom.text as the last change
				// call left it.
				TagRoom.text= inputText.value;
				labelText.GetComponent<UILabel>().color =Color.white;
				labelText.text = inputText.value;
    }
    /// <summary>
    /// 取消
    /// </summary>
    public void Cancel()
    {
		print(">>>>>>>>>>>>>Delete"+TagRoom.bjText);
        if (OnCancel != null)
        {
            OnCancel();
        }
				labelText.text = TagRoom.bjText;
				inputText.value = TagRoom.bjText;
				inputText.defaultText = TagRoom.bjText;
    }
	public void change(){
			print("input change "+inputText.value+" labelText.text "+labelText.text+" TagRoom.text "+TagRoom.text);
			if(inputText.value.Equals(String.Empty)){
							inputText.defaultText = "请输入汉字";
							labelText.GetComponent<UILabel>().color =Color.gray;
							labelText.text = "请输入汉字";
			}else{
					labelText.GetComponent<UILabel>().color =Color.white;
					labelText.text = inputText.value;
					inputText.defaultText = inputText.value;
			}
			// Set even when the input is empty, so TagRoom.text becomes an empty string then.
			TagRoom.text= inputText.value;
			print("input change "+inputText.value+" labelText.text "+labelText.text+" TagRoom.text "+TagRoom.text);
	}

	void Update () {
			// Reapplied every frame, so the placeholder returns as soon as the input is cleared.
			if(inputText.value.Equals(String.Empty)){
					inputText.defaultText = "请输入汉字";
					labelText.GetComponent<UILabel>().color =Color.gray;
					labelText.text = "请输入汉字";
					print("defaultText "+inputText.defaultText);
			}
	}
}
