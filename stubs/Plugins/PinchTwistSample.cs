// Stand-in for FingerGestures' PinchTwistSample (not served): only the zoom that pinching sets.
using UnityEngine;

public class PinchTwistSample : MonoBehaviour
{
	/// <summary>Starts at 3, the default zoom that Drag divides by.</summary>
	public static float zoomValue = 3f;
}
