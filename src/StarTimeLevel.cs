/*
 * Holds a level's StarTime, default 5, which RoketControl reads as the level's time limit for
 * stars and points.
 */
using UnityEngine;

public class StarTimeLevel : MonoBehaviour {
	
	public float StarTime = 5;
	
}
