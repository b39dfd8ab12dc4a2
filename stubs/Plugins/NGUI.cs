// Stand-in for NGUI, the UI plug-in (not served): the widgets and members that src/ calls.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }
	public State state;
}

public class UIButton : UIButtonColor { }

public class UIInput : MonoBehaviour
{
	public string value = "";
	public string defaultText = "";
}

/// <summary>Lays its children out one under another on the update after repositionNow is set.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;
	public bool repositionNow;

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		int i = 0;
		foreach (Transform child in transform)
			child.localPosition = new Vector3(0, -cellHeight * i++, 0);
	}
}

public static class NGUITools
{
	public static void DestroyChildren(Transform t)
	{
		foreach (Transform child in t)
			Object.Destroy(child.gameObject);
	}
}
