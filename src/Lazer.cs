/*
 * A fixed laser that waits startTime, fires for workTime, rests for pauseTime, then repeats the
 * fire and rest cycle. Start aims it once, Update runs the timer and visuals, and FixedUpdate
 * raycasts while firing and marks any player it hits for destruction.
 */
using UnityEngine;

public class Lazer : MonoBehaviour {
	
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
		// counter holds the absolute time of the next phase switch.
		counter = startTime + Time.time;
		mult = 5.0f;
		line = GetComponent<LineRenderer>();
		part = GetComponent<ParticleSystem>();

		RaycastHit hit;
		// The inverted mask makes the raycast skip layer 9.
		LayerMask mask = 1 << 9; 
		if (Physics.Raycast(transform.position,
		     transform.up, out hit, 100f, ~mask)){
			
			point.position = hit.point;
			
			// The endpoints are world positions set only once, so the beam stays put even if this
			// object moves.
			line.SetPosition(1, hit.point);
			line.SetPosition(0, transform.position);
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
			// Brightness climbs toward mult as the switch nears: with pauseTime 4 and 1 second
			// left, it is 5 times 0.75, which gives 3.75.
			energy.intensity = mult * (1.0f - (counter - Time.time) / pauseTime);
			if (part.enableEmission){
				part.enableEmission = false;
				part.Clear();
			}
			
			if (Time.time >= counter){
				work = true;
				counter = Time.time + workTime;
			}
			else if (Time.time >= counter - 1.0f){
				preWork = true;
			}
			else{
				if (line.enabled){
					line.enabled = false;
				}
				preWork = false;
			}
		}
		
	}
	
	private void FixedUpdate(){
		if (work){
			if (point.particleSystem != null){
				if (point.particleSystem.isStopped){
					point.particleSystem.Play();
				}
			}
			RaycastHit hit;
			LayerMask mask = 1 << 9; 
			if (Physics.Raycast(transform.position,
				     transform.up, out hit, 100f, ~mask)){
				if (hit.collider.tag == "Player"){
					RoketControl rc = hit.collider.gameObject
						.GetComponent<RoketControl>();
					// This assumes every Player-tagged collider carries RoketControl.
					rc.destr = true;
				}
			}
		}
		else{
			if (point.particleSystem != null){
				if (point.particleSystem.isPlaying){
					point.particleSystem.Stop();
				}
			}
		}
	}
}
