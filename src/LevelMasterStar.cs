/*
 * Shows level progress from saved data. On the menu scene, each level button unlocks and lights
 * its stars; in a level scene, it lights the stars for that scene.
 */
using UnityEngine;

public class LevelMasterStar : MonoBehaviour {
	
	public GameObject lockGO;
	public TextMesh number;
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;

	private int starIndex;

	// Use this for initialization
	private void Start () {
		if (Application.loadedLevel == 0){
			int openLevel = PlayerPrefs.GetInt("OpenedLevels");
			int levelNumber;
			
			// The object's name must be the level number; a name that fails to parse gives 0,
			// which counts as open.
			int.TryParse(gameObject.name, out levelNumber);
			
			if (levelNumber <= openLevel){
				number.renderer.enabled = true;
				lockGO.renderer.enabled = false;
				
				collider.enabled = true;
				
				
				// Stars are stored per level under StarIndex plus the number. Values 1 to 3 light
				// that many stars, and any other value lights none.
				starIndex = PlayerPrefs.GetInt("StarIndex"+levelNumber.ToString());
				
				if (starIndex > 0){
					if (starIndex == 1){
						star1.renderer.enabled = true;
					}
					if (starIndex == 2){
						star2.renderer.enabled = true;
						star1.renderer.enabled = true;
					}
					if (starIndex == 3){
						star3.renderer.enabled = true;
						star2.renderer.enabled = true;
						star1.renderer.enabled = true;
					}
				}
			}
			else{
				number.renderer.enabled = false;
				lockGO.renderer.enabled = true;
				
				// Disabling the collider keeps a locked button from being clicked.
				collider.enabled = false;
			}
		}
		else{
			// Here the key uses the current scene's build index as the level number.
			starIndex = PlayerPrefs.GetInt("StarIndex"+Application.loadedLevel.ToString());
				
			if (starIndex > 0){
				if (starIndex == 1){
					star1.renderer.enabled = true;
				}
				if (starIndex == 2){
					star2.renderer.enabled = true;
					star1.renderer.enabled = true;
				}
				if (starIndex == 3){
					star3.renderer.enabled = true;
					star2.renderer.enabled = true;
					star1.renderer.enabled = true;
				}
			}
		}
	}
	
}
