/*
 * Reads the saved "Language" preference and applies it to every TextMesh in the scene. It shows or
 * hides texts tagged "rus" or "eng" and fills tagged labels with the matching words. The static
 * LocalizeThis repeats only the show-or-hide step for an array it is given.
 */
using UnityEngine;

public class LanguageSystem : MonoBehaviour {

	private bool rus = false;
	private bool eng = false;

	private TextMesh[] asset;

	// Use this for initialization
	private void Start () {
		// 1 means Russian and 2 English. 0, the result when nothing is stored, is saved as
		// English. Any other value sets neither flag, which hides all rus and eng texts and leaves
		// the labels unchanged.
		int lang = PlayerPrefs.GetInt("Language");

		if (lang == 1){
			rus = true;
		}
		else if (lang == 2){
			eng = true;
		}
		else if (lang == 0){
			PlayerPrefs.SetInt("Language", 2);
			eng = true;
		}

		// Only objects present when Start runs are found, so texts created later need
		// LocalizeThis.
		asset = (TextMesh[]) FindObjectsOfType(typeof(TextMesh));

		foreach (TextMesh target in asset){
			if (target.tag == "rus"){
				if (rus){
					target.renderer.enabled = true;
				}
				else{
					target.renderer.enabled = false;
				}
			}
			else if (target.tag == "eng"){
				if (eng){
					target.renderer.enabled = true;
				}
				else{
					target.renderer.enabled = false;
				}
			}

			// Scene 0 reuses the Timer and TimerBest tags for the volume and language captions.
			if (Application.loadedLevel == 0){
				if (target.tag == "Timer"){
					if (eng){
						target.text = "Volume";
					}
					else if (rus){
						target.text = "Громкость";
					}
				}
				else if (target.tag == "TimerBest"){
					if (eng){
						target.text = "Language";
					}
					else if (rus){
						target.text = "Язык";
					}
				}
			}
			else{
				if (target.tag == "Timer"){
					if (eng){
						target.text = "Time:";
					}
					else if (rus){
						target.text = "Время:";
					}
				}
				else if (target.tag == "TimerBest"){
					if (eng){
						target.text = "Best:";
					}
					else if (rus){
						target.text = "Лучшее:";
					}
				}
				else if (target.tag == "Points"){
					if (eng){
						target.text = "Points:";
					}
					else if (rus){
						target.text = "Очки:";
					}
				}
				else if (target.tag == "FailText"){
					if (eng){
						target.text = "You Lose!";
					}
					else if (rus){
						target.text = "Ты проиграл!";
					}
				}
			}
		}
		
	}

	public static void LocalizeThis(TextMesh[] targets){
		bool rus = false;
		bool eng = false;

		int lang = PlayerPrefs.GetInt("Language");

		// Unlike Start, this does not map 0 to English, so before a value is saved both language
		// texts end up hidden.
		if (lang == 1){
			rus = true;
		}
		else if (lang == 2){
			eng = true;
		}

		foreach (TextMesh target in targets){
			if (target.tag == "rus"){
				if (rus){
					target.renderer.enabled = true;
				}
				else{
					target.renderer.enabled = false;
				}
			}
			else if (target.tag == "eng"){
				if (eng){
					target.renderer.enabled = true;
				}
				else{
					target.renderer.enabled = false;
				}
			}
		}
	}
}
