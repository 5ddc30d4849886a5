using UnityEngine;

public class DroneNames : MonoBehaviour {
	public TextMesh[] textNames;
	// Use this for initialization
	void Start ()
	{
		// Localizes every assigned mesh once, when the object starts.
		LanguageSystem.LocalizeThis(textNames);
	}
}
