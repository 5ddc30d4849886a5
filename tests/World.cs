using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh world for each test: the example's scenes registered, the console captured.</summary>
public abstract class World : IDisposable {
	readonly TextWriter stdout = Console.Out;
	protected readonly StringWriter console = new StringWriter();

	protected World() {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Host.Reset();
		GA_Queue.Items.Clear();
		Scenes.Register();
		Console.SetOut(console);
	}

	public void Dispose() {
		Console.SetOut(stdout);
	}

	protected static void Load(int level) {
		Application.LoadLevel(level);
		Host.Step(2);
	}

	/// <summary>Picks the first drone, taps Play and waits for the drone.</summary>
	protected static GameObject Spawn(int level = 1, float starTime = 1) {
		Load(level);
		Get<StarTimeLevel>("Level").StarTime = starTime;
		Scenes.Tap("DroneSelect/Ok");
		Scenes.Tap("PlayButton");
		Scenes.Frames(0.6f);
		return GameObject.FindGameObjectWithTag("Player");
	}

	/// <summary>Holds the pointer below the drone for ten frames, lays the crystal on it, and waits for
	/// the end dialog. The run's time is then Run.</summary>
	protected static GameObject Finish(int level = 1, float starTime = 1) {
		GameObject drone = Spawn(level, starTime);
		Input.mousePosition = Camera.main.WorldToScreenPoint(drone.transform.position - new Vector3(0, 3));
		Input.held = true;
		Host.Step(10);
		Input.held = false;
		GameObject.FindGameObjectWithTag("Crystal").transform.position = drone.transform.position;
		Scenes.Frames(2);
		return drone;
	}

	protected const float Run = 0.22f;

	/// <summary>Brings the end dialog on screen, as its animation does.</summary>
	protected static void SlideInEndDialog() {
		Scenes.Find("EndLevelDialog").transform.position = new Vector3(100, 0, -5);
	}

	protected static void Near(Vector3 expected, Vector3 actual) {
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
	}

	protected static T Get<T>(string path) where T : Component => Scenes.Find(path).GetComponent<T>();
}
