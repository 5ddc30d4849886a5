/*
 * Lets the player browse drone prefabs and confirm one before a level. Awake checks for a saved
 * "LevelStarted" choice. If one exists, it hands that index to Starter and removes itself;
 * otherwise it keeps Starter disabled until Ok is pressed. Start spawns a preview of drone n.
 * Update turns clicks on the Next, Prev and Ok colliders into actions: swapping the preview,
 * dimming the arrow at either end, or saving n, after which a coroutine destroys the picker.
 */
using UnityEngine;
using System.Collections;

public class DroneSelect : MonoBehaviour {
	
	/// <summary>
	/// Indexed by n from 0 up to DroneSum minus 1, so it needs at least that many entries.
	/// </summary>
	public GameObject[] dronePrefabs;

	/// <summary>
	/// Each D renderer is the dimmed counterpart of the arrow above it, and the code keeps exactly
	/// one of each pair enabled.
	/// </summary>
	public Renderer nextButton;
	public Renderer prevButton;
	public Renderer nextButtonD;
	public Renderer prevButtonD;
	public GameObject playButton;

	private int numDrones;

	private Starter starterScr;
	private GameObject current;
	private Camera GUICam;
	private int n;


	private Animator anim;

	private void Awake() {
		numDrones = PlayerPrefs.GetInt("DroneSum");
		// With zero or one drone there is nothing to browse, so both arrows show their dimmed
		// look.
		if (numDrones <= 1){
			nextButton.enabled = false;
			nextButtonD.enabled = true;
			prevButton.enabled = false;
			prevButtonD.enabled = true;
		}

		starterScr = GameObject.FindGameObjectWithTag("Starter")
			.GetComponent<Starter>();

		if (PlayerPrefs.HasKey("LevelStarted")){
			n = PlayerPrefs.GetInt("LevelStarted");
			starterScr.num = n;
			
			CameraFollow camFol = Camera.main.GetComponent<CameraFollow>();
			camFol.start = false;
			
			// Destroyed at once, so a restarted level skips the picker and uses the stored index.
			DestroyImmediate(gameObject);
		}
		else{
			starterScr.enabled = false;
		}
	}

	// Use this for initialization
	private void Start () {
		anim = GetComponent<Animator>();
		// The preview starts on the first drone here, so going back is not offered yet.
		prevButton.enabled = false;
		prevButtonD.enabled = true;
		current = (GameObject) Instantiate(dronePrefabs[n], 
				dronePrefabs[n].transform.position,
				dronePrefabs[n].transform.rotation);
		GUICam = GameObject.FindGameObjectWithTag("GUICam").camera;

		playButton = GameObject.Find("PlayButton");
	}
	
	// Update is called once per frame
	private void Update () {
		if (Input.GetMouseButtonDown(0)){
			RaycastHit Hit;
			Ray touchRay = GUICam.ScreenPointToRay (Input.mousePosition);		
			if(Physics.Raycast (touchRay, out Hit, 10f)){

				if (numDrones > 1 ){
					if (Hit.collider.name == "Next"){
						// Example: with DroneSum 3 and n at 1, Next makes n 2, spawns the third
						// prefab and dims Next because 2 equals 3 minus 1.
						if (n < numDrones - 1 ){
							n++;
							DestroyImmediate(current);
							current = (GameObject) Instantiate(dronePrefabs[n], 
					               dronePrefabs[n].transform.position,
					               dronePrefabs[n].transform.rotation);
							
							if (n == numDrones - 1){
								nextButton.enabled = false;
								nextButtonD.enabled = true;
							}
						}
						if (!prevButton.enabled && n != 0){
							prevButton.enabled = true;
							prevButtonD.enabled = false;
						}

						TouchSense.instance.playBuiltinEffect(1);
					}
					else if (Hit.collider.name == "Prev"){
						if (n > 0 ){
							n--;
							DestroyImmediate(current);
							current = (GameObject) Instantiate(dronePrefabs[n], 
					               dronePrefabs[n].transform.position,
					               dronePrefabs[n].transform.rotation);	
							if (n == 0){
								prevButton.enabled = false;
								prevButtonD.enabled = true;
							}
						}
						if (!nextButton.enabled){
							nextButton.enabled = true;
							nextButtonD.enabled = false;
						}

						TouchSense.instance.playBuiltinEffect(1);
					}
					

				}
				if (Hit.collider.name == "Ok"){
					starterScr.num = n;
					PlayerPrefs.SetInt("LevelStarted", n);

					// The chained assignment sets both the renderer and the collider to true.
					playButton.renderer.enabled = playButton.collider.enabled = true;

					DestroyImmediate(current);
					anim.enabled = true;
					TouchSense.instance.playBuiltinEffect(1);
					// The 0.7 second delay lets the just-enabled animator play before the picker
					// destroys itself.
					StartCoroutine(Wait());
				}
			}
		}
	}

	private IEnumerator Wait(){
		yield return new WaitForSeconds(0.7f);
		DestroyImmediate(gameObject);
	}

}
