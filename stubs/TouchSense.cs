// Stand-in for the haptics plug-in (global namespace) that CameraFollow, DroneSelect and RoketControl
// call on every button tap. It is a device: instance is never null, and each effect is logged.
using UnityEngine;

public class TouchSense {
	public static readonly TouchSense instance = new TouchSense();

	public void playBuiltinEffect(int effect) {
		Debug.Log("TouchSense: effect " + effect);
	}
}
