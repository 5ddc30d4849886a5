/*
 * Fills the level-complete panel by copying the timer text and appending the best time saved for
 * this scene index, or 0 if none is stored.
 */
using UnityEngine;

public class LevelComplite : MonoBehaviour {
	
	public TextMesh finTime;
	public TextMesh bestTime;

	// Use this for initialization
	private void Start () {
		TextMesh tm = GameObject.FindGameObjectWithTag("Timer").GetComponent<TextMesh>();

		finTime.text = tm.text;

		float best = PlayerPrefs.GetFloat("BestTime"+Application.loadedLevel.ToString());

		bestTime.text = bestTime.text + " " + best.ToString();
	
	}
}
