/*
 * Moves this object's transform toward a target every frame. While roket is set, it eases toward
 * roket's x and y and keeps its own z. Before that, a left click that the GUICam ray hits on
 * "PlayButton" enables the Starter, removes the button and plays a TouchSense effect. From then on
 * it eases to 7 units behind the starter on z.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	
	public Transform roket;
	GameObject starter;
	Camera GUICam;
	Transform transCam;
	[System.NonSerialized]
	public bool start = true;
	// Use this for initialization
	void Start ()
	{
		transCam = transform;
		GUICam = GameObject.FindGameObjectWithTag("GUICam").camera;
		starter = GameObject.FindGameObjectWithTag("Starter");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (roket)
		{
			Vector3 point = new Vector3(roket.transform.position.x, roket.transform.position.y, transCam.position.z);
			// The factor Time.deltaTime * 10 closes that fraction of the gap each frame, e.g.
			// about 0.17 at 60 fps, so the camera eases in rather than snapping.
			transCam.position = Vector3.Lerp(transCam.position, point, Time.deltaTime * 10);
		}
		else if (start && Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			Ray ray = GUICam.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 10))
			{
				if (hit.collider.name == "PlayButton")
				{
					// Clearing start blocks further clicks and moves control to the !start branch
					// below.
					start = false;
					Starter st = starter.GetComponent<Starter>();
					st.enabled = true;
					Destroy(hit.collider.gameObject);
					
					TouchSense.instance.playBuiltinEffect ( 1 ); 
				}
			}
		}
		else if (!start)
		{
			Vector3 point = starter.transform.position - Vector3.forward * 7;
			transCam.position = Vector3.Lerp(transCam.position, point, Time.deltaTime * 10);
		}
	}
}
