/*
 * While the player's rigidbody is inside this trigger, pushes it toward the zone's centre, away
 * from it, or along the direction transform's up axis.
 */
using UnityEngine;

public class ForceZone : MonoBehaviour {
	
	public bool magnetIn;
	public bool magnetOut;
	
	public float forcePower = 1.0f;

	private Rigidbody playerRigid;
	
	public Transform direction;
	
	/// <summary>
	/// Only the Player-tagged body is tracked, and exit clears it so the force stops outside.
	/// </summary>
	private void OnTriggerEnter(Collider coll){
		if (coll.gameObject.tag == "Player"){
			playerRigid = coll.gameObject.rigidbody;
		}
	}
	
	private void OnTriggerExit(Collider coll){
		if (coll.gameObject.tag == "Player"){
			playerRigid = null;
		}
	}

	private void Start () {
		// Emission scales with the collider's width times height: a 20 by 10 zone multiplies the
		// rate by 5.
		particleSystem.emissionRate *= (collider.bounds.size.x *
			collider.bounds.size.y * 0.025f);
	}

	private void FixedUpdate () {
		if (playerRigid != null){
			// magnetIn wins when both flags are set.
			if (magnetIn){
				Vector3 dir = transform.position - playerRigid.transform.position;
				playerRigid.AddForce(dir.normalized * forcePower);
			}
			else if (magnetOut){
				Vector3 dir = playerRigid.transform.position - transform.position;
				playerRigid.AddForce(dir.normalized * forcePower);
			}
			else
				playerRigid.AddForce(direction.up * forcePower);
		}
		
	}	
}
