/*
 * Draws a crystal toward the player while the player is inside its trigger, then hides it and
 * plays a sound. The trigger callbacks set or clear the target, and Update moves the crystal.
 */
using UnityEngine;

public class CrystalMove : MonoBehaviour {

	private Transform player;
	private float magnetPower;
	private Transform tempTrans;
	private AudioSource audio;

	void Start () {
		audio = GetComponent<AudioSource>();
	}
	
	void Update () {
		tempTrans = transform;
		if (player != null) {
			float dist = Vector3.Distance(player.transform.position, tempTrans.position);
			if (dist > 0.45f) {
				// Speed is magnetPower divided by distance, so at a distance of 2 the crystal
				// moves magnetPower/2 units per second, faster as it nears.
				tempTrans.Translate((player.transform.position - tempTrans.position).normalized * Time.deltaTime * magnetPower / dist);
			}
			else {
				// Checking the renderer first makes the hiding and the sound happen only once.
				if (gameObject.renderer.enabled) {
					gameObject.renderer.enabled = gameObject.collider.enabled = false;
					gameObject.tag = "Untagged";
					audio.Play();
				}
			}
			if (!player.collider.enabled) {
				player = null;
			}
		}
	}

	void OnTriggerEnter (Collider coll) {
		if (coll.gameObject.tag == "Player") {
			player = coll.gameObject.transform;
			// Zero means the value has not yet been read from RoketControl.
			if (magnetPower == 0f) {
				magnetPower = player.GetComponent<RoketControl>().magnetPower;
			}
		}
	}

	void OnTriggerExit (Collider coll) {
		if (coll.gameObject.tag == "Player") {
			player = null;
		}
	}
}
