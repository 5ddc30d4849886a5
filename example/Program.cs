using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using static Scenes;

/// <summary>
/// The start: registers the scenes, loads the menu and plays a level as a person would, printing what
/// the screen shows at each step.
/// </summary>
public static class Program {
	static string Tiles() => string.Join("  ", Enumerable.Range(1, 3).Select(i =>
		i + ": " + (Shown(i + "/Lock") ? "locked" : new string('*', Stars(i.ToString())).PadRight(3, '-'))));

	static string Text(string path) => Scenes.Find(path).GetComponent<TextMesh>().text;

	public static void Main() {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Register();
		// A saved game: level 1 opened and two drones unlocked.
		PlayerPrefs.SetInt("OpenedLevels", 1);
		PlayerPrefs.SetInt("DroneSum", 2);
		Application.LoadLevel(0);
		Host.Step(3);
		Console.WriteLine("Menu: " + Text("Volume") + ", " + Text("LanguageCaption") + "; tiles " + Tiles());

		// The menu's own script that loads a level from its tile is not in src/: load it as that tap would.
		Application.LoadLevel(1);
		Host.Step(3);
		Console.WriteLine("Level 1, drone choice: " + Text("Preview1(Clone)/NameEng") + ", Prev " + (Shown("DroneSelect/Prev") ? "on" : "off"));
		Scenes.Tap("DroneSelect/Next");
		Console.WriteLine("Next: " + Text("Preview2(Clone)/NameEng") + ", Next " + (Shown("DroneSelect/Next") ? "on" : "off") + ", Prev " + (Shown("DroneSelect/Prev") ? "on" : "off"));
		Scenes.Tap("DroneSelect/Ok");
		Scenes.Frames(1);
		Console.WriteLine("Ok: picker " + (GameObject.Find("DroneSelect") ? "still there" : "gone") + ", Play button " + (Shown("PlayButton") ? "shown" : "hidden"));
		Scenes.Tap("PlayButton");
		Scenes.Frames(0.6f);
		GameObject drone = GameObject.FindGameObjectWithTag("Player");
		Console.WriteLine("Play: " + drone.name + " spawned at " + drone.transform.position + "; " + Text("Timer"));

		// Hold the pointer below the drone, so it is pushed up into the crystal.
		Input.mousePosition = new Vector3(Screen.width / 2, 40);
		Input.held = true;
		while (GameObject.FindGameObjectsWithTag("Crystal").Length > 0 && Time.time < 10) Host.Step();
		Input.held = false;
		Console.WriteLine("Hold: crystal taken with the drone at " + drone.transform.position + "; " + Text("Timer"));
		Scenes.Frames(2);
		Console.WriteLine("End dialog: " + Text("EndLevelDialog/FinTime") + ", " + Text("EndLevelDialog/Best") + ", stars "
			+ Stars("EndLevelDialog") + ", " + Text("EndLevelDialog/Points")
			+ "; all points " + PlayerPrefs.GetInt("AllPoints"));

		Scenes.Tap("Menu");
		Scenes.Frames(0.3f);
		Console.WriteLine("Menu button: pause dialog at y " + Scenes.Find("SmallDialog").transform.localPosition.y.ToString("0.00") + ", time scale " + Time.timeScale);
		Scenes.Tap("SmallDialog/Ok");
		Host.Step(2);
		Console.WriteLine("Ok: back in scene " + Application.loadedLevel + ", tiles " + Tiles());
	}
}
