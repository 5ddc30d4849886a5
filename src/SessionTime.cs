/*
 * A Unity component with one private float field and an empty per-frame Update.
 */
using UnityEngine;

public class SessionTime : MonoBehaviour {
	
	private float time;
	
	void Update () {
		
	}
}
