/*
 * Runs the same warn, fire and rest cycle as the fixed laser. During the warning and firing
 * phases, though, the beam is re-aimed by a raycast on each physics step, so its end follows this
 * object's movement and whatever it hits.
 */
using UnityEngine;

public class LazerMove : MonoBehaviour {
	
	public float startTime;
	public float workTime;
	public float pauseTime;
	
	public Light energy;
	
	public AudioSource workSound;

	public Transform point;
	
	private float counter;
	private bool work = false;
	private bool preWork = false;
	
	private float mult;
	
	private LineRenderer line;
	
	private ParticleSystem part;
	
	private void Start () {
		counter = startTime + Time.time;
		mult = 5.0f;
		line = GetComponent<LineRenderer>();
		part = GetComponent<ParticleSystem>();

		RaycastHit hit;
		LayerMask mask = 1 << 9; 
		if (Physics.Raycast(transform.position,
		                    transform.up, out hit, 100f, ~mask)){
			
			point.position = hit.point;
			
			// The line's positions are local to this object with its origin at zero, and
			// point.localPosition matches them only if point is a child of this transform.
			line.SetPosition(1, point.localPosition);
			line.SetPosition(0, Vector3.zero);
		}
	}
	
	private void Update () {
		if (preWork){
			if (!line.enabled){
				line.enabled = true;
				line.SetWidth(0.05f, 0.05f);
			}
		}
		
		if (work){
			line.SetWidth(0.3f, 0.3f);
			workSound.mute = false;
			line.enabled = true;
			part.enableEmission = true;
			if (Time.time >= counter){
				line.enabled = false;
				work = false;
				counter = Time.time + pauseTime;
				workSound.mute = true;
			}
		}
		else{
			energy.intensity = mult * (1.0f - (counter - Time.time) / pauseTime);
			// Particles are cleared on every frame of the rest phase, not only at the switch.
			part.enableEmission = false;
			part.Clear();
		
			if (Time.time >= counter){
				work = true;
				counter = Time.time + workTime;
			}
			
			// This check is not chained to the one above, so in the frame that starts firing it
			// compares against the new counter, which is workTime ahead.
			if (Time.time >= counter - 1.0f){
				preWork = true;
			}
			else{
				preWork = false;
			}
		}
		
	}
	
	private void FixedUpdate(){
		// Re-aiming during the warning keeps the thin line on the current obstacle.
		if (preWork){
			RaycastHit hit;
			LayerMask mask = 1 << 9; 
			if (Physics.Raycast(transform.position,
			                    transform.up, out hit, 100f, ~mask)){
				point.position = hit.point;
				line.SetPosition(1, point.localPosition);
			}
		}
	 	
		if (work){
			if (point.particleSystem != null){
				// Play is called on every physics step while firing.
				point.particleSystem.Play();
			}
			RaycastHit hit;
			LayerMask mask = 1 << 9; 
			if (Physics.Raycast(transform.position,
			                    transform.up, out hit, 100f, ~mask)){
				point.position = hit.point;
				line.SetPosition(1, point.localPosition);
				// A Player hit here must carry a RoketControl component.
				if (hit.collider.tag == "Player"){
					RoketControl rc = hit.collider.gameObject
						.GetComponent<RoketControl>();
					rc.destr = true;
				}
			}
		}
		else{
			if (point.particleSystem != null){
				point.particleSystem.Stop();
			}
		}
	}
}
