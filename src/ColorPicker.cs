/*
 * Colors three tagged lights from a texture chosen by the loaded level. It turns center by an
 * angle set by the level index, then casts 1-unit rays forward from three points. Each hit's UV is
 * turned into pixel coordinates on the first hit's texture, and the sampled colors go to the
 * lights.
 */
using UnityEngine;

public class ColorPicker : MonoBehaviour {
	public Transform center;
	public Transform mainPoint;
	public Transform dopPoint1;
	public Transform dopPoint2;
	Light backLight;
	Light topRightLight;
	Light botomLeftLight;
	Color mainColor;
	Color dopColor1;
	Color dopColor2;
	float angle;
	// Use this for initialization
	void Start () {
		int lc = Application.levelCount - 1;
		// Integer division: 8 levels give lc 7 and an angle of 51, not 51.43.
		angle = 360 / lc;
		// Level 1 gives 0 degrees, and with an angle of 60, level 3 gives 120.
		float rotAngle = Application.loadedLevel * angle - angle ;
		center.rotation = Quaternion.Euler (0, 0, rotAngle);
		RaycastHit mainHit;
		Physics.Raycast (mainPoint.position, Vector3.forward, out mainHit,1f);
		RaycastHit dop1Hit;
		Physics.Raycast (dopPoint1.position, Vector3.forward, out dop1Hit,1f);
		RaycastHit dop2Hit;
		Physics.Raycast (dopPoint2.position, Vector3.forward, out dop2Hit,1f);
		// All three samples are read from the texture under mainPoint only.
		Texture2D bkMap = (Texture2D)mainHit.collider.renderer.material.mainTexture;
		Vector2 mainPos = mainHit.textureCoord;
		Vector2 dop1Pos = dop1Hit.textureCoord;
		Vector2 dop2Pos = dop2Hit.textureCoord;
		// textureCoord runs from 0 to 1, so u = 0.5 on a 256-wide texture gives pixel 128.
		mainPos.x *= bkMap.width;
		mainPos.y *= bkMap.height;
		dop1Pos.x *= bkMap.width;
		dop1Pos.y *= bkMap.height;
		dop2Pos.x *= bkMap.width;
		dop2Pos.y *= bkMap.height;
		
		// The mainPoint sample becomes dopColor2 and lights botomLeftLight, while the dopPoint2
		// sample goes to backLight.
		dopColor2 = bkMap.GetPixel (Mathf.RoundToInt(mainPos.x), Mathf.RoundToInt(mainPos.y));
		dopColor1 = bkMap.GetPixel (Mathf.RoundToInt(dop1Pos.x), Mathf.RoundToInt(dop1Pos.y));
		mainColor = bkMap.GetPixel (Mathf.RoundToInt(dop2Pos.x), Mathf.RoundToInt(dop2Pos.y));

		backLight = GameObject.FindGameObjectWithTag("BackLight").light;
		topRightLight = GameObject.FindGameObjectWithTag("TRLight").light;
		botomLeftLight = GameObject.FindGameObjectWithTag("BLLight").light;
		backLight.color = mainColor;
		topRightLight.color = dopColor1;
		botomLeftLight.color = dopColor2;
	}
}
