/*
 * Drives the level scenes through the World helpers: each test loads a scene, taps buttons or sets
 * the pointer and stored prefs, advances time in single frames with Host.Step or in seconds with
 * Scenes.Frames, then asserts on scene objects, PlayerPrefs, the analytics queue and the captured
 * console. Before each test the World constructor calls Host.Reset, clears GA_Queue and registers
 * the scenes. Tests that need a second fresh world within one method repeat Host.Reset and
 * Scenes.Register themselves. Run and the Spawn and Finish sequences come from World.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

public class LevelTests : World {
	[Fact]
	public void DroneChoice_NextStepsToTheNextDroneAndOkHandsItToPlay() {
		PlayerPrefs.SetInt("DroneSum", 2);
		Load(1);
		Assert.True(GameObject.Find("Preview1(Clone)"));
		Scenes.Tap("DroneSelect/Next");
		Assert.False(GameObject.Find("Preview1(Clone)"));
		Assert.True(GameObject.Find("Preview2(Clone)"));
		Assert.True(!Shown("DroneSelect/Next") && Shown("DroneSelect/NextD") && Shown("DroneSelect/Prev"));
		Scenes.Tap("DroneSelect/Ok");
		Assert.Equal(1, Get<Starter>("Starter").num);
		Assert.Equal(1, PlayerPrefs.GetInt("LevelStarted"));
		Assert.True(Shown("PlayButton") && Get<Collider>("PlayButton").enabled);
		Assert.True(Get<Animator>("DroneSelect").enabled);
		Assert.False(GameObject.Find("Preview2(Clone)"));
		// DroneSelect must still exist 0.6 s after Ok and be gone by 0.8 s, which pins the window
		// in which it is removed.
		Scenes.Frames(0.6f);
		Assert.True(GameObject.Find("DroneSelect"));
		Scenes.Frames(0.2f);
		Assert.False(GameObject.Find("DroneSelect"));
	}

	[Fact]
	public void DroneChoice_ArrowsStopAtTheEndsAndAreOffWithOneDrone() {
		PlayerPrefs.SetInt("DroneSum", 2);
		Load(1);
		// Prev on the first drone and the second Next on the last drone must do nothing, so the
		// net result of the three taps is one step forward.
		Scenes.Tap("DroneSelect/Prev");
		Scenes.Tap("DroneSelect/Next");
		Scenes.Tap("DroneSelect/Next");
		Assert.True(GameObject.Find("Preview2(Clone)"));
		Scenes.Tap("DroneSelect/Prev");
		Assert.True(GameObject.Find("Preview1(Clone)"));
		Assert.True(Shown("DroneSelect/Next") && !Shown("DroneSelect/Prev") && Shown("DroneSelect/PrevD"));

		// Starts a second fresh world inside the same test, as the World constructor does, so the
		// one-drone case does not inherit the scene or prefs above.
		Host.Reset();
		Scenes.Register();
		PlayerPrefs.SetInt("DroneSum", 1);
		Load(1);
		Assert.True(!Shown("DroneSelect/Next") && Shown("DroneSelect/NextD") && Shown("DroneSelect/PrevD"));
		Scenes.Tap("DroneSelect/Next");
		Assert.True(GameObject.Find("Preview1(Clone)"));
		Assert.False(GameObject.Find("Preview2(Clone)"));
	}

	[Fact]
	public void SavedLevelStarted_SkipsThePickerAndSpawnsTheSavedDrone() {
		PlayerPrefs.SetInt("DroneSum", 2);
		PlayerPrefs.SetInt("LevelStarted", 1);
		Load(1);
		Assert.False(GameObject.Find("DroneSelect"));
		Assert.False(GameObject.Find("Preview1(Clone)"));
		// With LevelStarted already saved, the camera's start flag is off from the first frames.
		Assert.False(Camera.main.GetComponent<CameraFollow>().start);
		Scenes.Frames(0.6f);
		Assert.True(GameObject.Find("Drone2(Clone)"));
	}

	[Fact]
	public void Play_StartsTheStarterWhichSpawnsTheDroneForTheCamera() {
		Load(1);
		Scenes.Tap("DroneSelect/Ok");
		Scenes.Tap("PlayButton");
		Assert.False(GameObject.Find("PlayButton"));
		Transform cam = Camera.main.transform;
		Scenes.Frames(0.3f);
		// Partway through the Play sequence the camera has moved but no Player exists yet; the
		// drone is expected only after a further 0.3 s.
		Assert.InRange(cam.position.z, -7.1f, -7);
		Assert.False(GameObject.FindGameObjectWithTag("Player"));
		Scenes.Frames(0.3f);
		GameObject drone = GameObject.Find("Drone1(Clone)");
		Assert.Equal(Vector3.zero, drone.transform.position);
		Assert.False(GameObject.Find("Starter"));
		Assert.Same(drone.transform, cam.GetComponent<CameraFollow>().roket);
		float z = cam.position.z;
		// Moving the drone by hand and waiting a second checks that the camera follows in x and y
		// while keeping its own z.
		drone.transform.position = new Vector3(3, 2, 0);
		Scenes.Frames(1);
		Near(new Vector3(3, 2, z), cam.position);
	}

	[Fact]
	public void Holding_PushesTheDroneAwayAndStartsTheTimerAndGravity() {
		GameObject drone = Spawn();
		RoketControl rc = drone.GetComponent<RoketControl>();
		// The pointer sits 2 units to the right of the drone, so the push must be to the left
		// (negative x velocity) and the exhaust particles must face +x.
		Input.mousePosition = Camera.main.WorldToScreenPoint(drone.transform.position + new Vector3(2, 0));
		Input.held = true;
		Host.frameTime = 1 / 60f;
		Host.Step();
		// With frames of 1/60 s, one step gives 0.0167 s, shown to two places as 0.02; the steps
		// total 1 + 4 + 1 + 54 = 60, so the timer then reads 1.00.
		Assert.Equal("Time: 0.02", Get<TextMesh>("Timer").text);
		Host.Step(4);
		Assert.False(rc.engineSound.mute);
		Assert.True(rc.roketParticle.particleSystem.enableEmission);
		Assert.True((rc.roketParticle.transform.rotation * Vector3.forward).x > 0.99f);
		Assert.True(drone.rigidbody.useGravity);
		Assert.True(drone.rigidbody.velocity.x < 0);
		Input.held = false;
		Host.Step();
		Assert.True(rc.engineSound.mute);
		Assert.False(rc.roketParticle.particleSystem.enableEmission);
		Host.Step(54);
		Assert.Equal("Time: 1.00", Get<TextMesh>("Timer").text);
	}

	[Fact]
	public void Crystal_IsDrawnToTheDroneWhileInsideAndTakenOnce() {
		GameObject drone = Spawn();
		Transform crystal = GameObject.Find("Crystal").transform;
		drone.transform.position = new Vector3(0, 1.4f, 0);
		Host.Step();
		float y = crystal.position.y;
		Host.Step();
		// The assertion expects the crystal's drop in one step to equal 0.04 divided by its height
		// above the drone; with the crystal 2 units above, the drop is 0.02.
		Assert.Equal(0.02f * 2 / (y - 1.4f), y - crystal.position.y, 4);
		// Outside the pull the crystal must not move; the two steps before sampling y let the move
		// out take effect.
		drone.transform.position = new Vector3(0, -4, 0);
		Host.Step(2);
		y = crystal.position.y;
		Host.Step(5);
		Assert.Equal(y, crystal.position.y);
		drone.transform.position = new Vector3(0, 1.4f, 0);
		// Once taken, the crystal ends 0.35 to 0.45 from the drone, hidden, without a collider and
		// untagged, so it cannot be taken twice.
		Scenes.Frames(1.5f);
		Assert.InRange(Vector3.Distance(drone.transform.position, crystal.position), 0.35f, 0.45f);
		Assert.False(crystal.renderer.enabled || crystal.collider.enabled);
		Assert.Equal("Untagged", crystal.tag);
		Assert.True(crystal.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void LastCrystal_EndsTheLevelAndSavesTheRun() {
		GameObject drone = Finish();
		TextMesh timer = Get<TextMesh>("Timer");
		// Finish holds the pointer for ten frames and then lays the crystal on the drone, so the
		// run's time is Run, 0.22.
		Assert.Equal("Time: 0.22", timer.text);
		Assert.Equal(Color.green, timer.color);
		Assert.Equal(10, drone.rigidbody.drag);
		Assert.Equal(2, PlayerPrefs.GetInt("OpenedLevels"));
		Assert.Equal(Run, PlayerPrefs.GetFloat("BestTime1"));
		Assert.Contains(GA_Queue.Items, i => (string)i.item["event_id"] == "Best Time" && (float?)i.item["value"] == Run);
		Assert.Equal(3, PlayerPrefs.GetInt("StarIndex1"));
		Assert.Equal(45455, PlayerPrefs.GetInt("Points1"));
		Assert.Equal(45455, PlayerPrefs.GetInt("AllPoints"));
		Assert.Equal("Points: +45455", Get<TextMesh>("EndLevelDialog/Points").text);
		Assert.Equal("Time: 0.22", Get<TextMesh>("EndLevelDialog/FinTime").text);
		Assert.Equal("Best: 0.22", Get<TextMesh>("EndLevelDialog/Best").text);
		Assert.Equal(3, Stars("EndLevelDialog"));
	}

	[Theory]
	[InlineData(1f, 3)]
	[InlineData(1.2f, 2)]
	[InlineData(1.75f, 1)]
	[InlineData(2f, 0)]
	public void Stars_FollowTheStarTimeBounds(float timesStarTime, int stars) {
		// Setting StarTime to Run divided by the factor makes the run last that many star times: 1
		// gives 3 stars, 1.2 gives 2, 1.75 gives 1 and 2 gives none.
		Finish(1, Run / timesStarTime);
		Assert.Equal(stars, PlayerPrefs.GetInt("StarIndex1"));
	}

	[Fact]
	public void SavedProgress_NeverGoesDown() {
		PlayerPrefs.SetInt("OpenedLevels", 5);
		PlayerPrefs.SetFloat("BestTime1", 0.1f);
		PlayerPrefs.SetInt("StarIndex1", 3);
		PlayerPrefs.SetInt("Points1", 99999);
		PlayerPrefs.SetInt("AllPoints", 99999);
		// A one-star run against stored values that are all better must leave every one of them as
		// it was and report a gain of 0.
		Finish(1, Run / 1.75f);
		Assert.Equal(5, PlayerPrefs.GetInt("OpenedLevels"));
		Assert.Equal(0.1f, PlayerPrefs.GetFloat("BestTime1"));
		Assert.Equal(3, PlayerPrefs.GetInt("StarIndex1"));
		Assert.Equal(99999, PlayerPrefs.GetInt("AllPoints"));
		Assert.Equal("Points: +0", Get<TextMesh>("EndLevelDialog/Points").text);
		Assert.DoesNotContain(GA_Queue.Items, i => (string)i.item["event_id"] == "Best Time");
	}

	[Fact]
	public void BeatenBestAndScore_AreSavedAndOnlyTheGainIsAdded() {
		PlayerPrefs.SetFloat("BestTime1", 9);
		PlayerPrefs.SetInt("StarIndex1", 1);
		PlayerPrefs.SetInt("Points1", 1000);
		PlayerPrefs.SetInt("AllPoints", 5000);
		// The new score replaces the stored 1000 with 10000; only the gain of 9000 is added to
		// AllPoints, taking it from 5000 to 14000.
		Finish(1, Run);
		Assert.Equal(Run, PlayerPrefs.GetFloat("BestTime1"));
		Assert.Contains(GA_Queue.Items, i => (string)i.item["event_id"] == "Best Time");
		Assert.Equal(3, PlayerPrefs.GetInt("StarIndex1"));
		Assert.Equal(10000, PlayerPrefs.GetInt("Points1"));
		Assert.Equal(14000, PlayerPrefs.GetInt("AllPoints"));
		Assert.Equal("Points: +9000", Get<TextMesh>("EndLevelDialog/Points").text);
	}

	[Fact]
	public void Scene9_UnlocksTheSecondDroneOnlyAfterTheFirst() {
		// Each case is the level finished, DroneSum before and DroneSum after: finishing level 9
		// with 0 unlocks drone 2, with 3 keeps 3, and finishing level 8 keeps 1.
		foreach (var (level, before, after) in new[] { (9, 0, 2), (9, 3, 3), (8, 1, 1) }) {
			Host.Reset();
			Scenes.Register(9);
			PlayerPrefs.SetInt("DroneSum", before);
			Finish(level);
			Assert.Equal(after, PlayerPrefs.GetInt("DroneSum"));
			// Sprite1 must be shown and animated with sound only in the case where a drone was
			// unlocked.
			Assert.Equal(after == 2, Shown("Sprite1") && Get<Animator>("Sprite1").enabled && Get<AudioSource>("Sprite1").enabled);
		}
	}

	[Fact]
	public void UntaggedCollider_DestroysTheDroneOnce() {
		GameObject drone = Spawn();
		RoketControl rc = drone.GetComponent<RoketControl>();
		// The saw's collider is untagged, so placing the drone on it must trigger the crash.
		drone.transform.position = GameObject.Find("Saw").transform.position;
		Host.Step(2);
		Assert.False(drone.renderer.enabled || drone.collider.enabled);
		Assert.True(drone.rigidbody.isKinematic);
		Assert.Contains("Handheld: vibrate", console.ToString());
		// The speech clip played must be one of the destroySpeech clips.
		Assert.Contains(rc.gate.oneShot, rc.destroySpeech);
		Assert.True(rc.destroySound.isPlaying);
		Assert.Equal(Color.red, Get<TextMesh>("Timer").color);
		Assert.False(rc.childrens[0].renderer.enabled);
		TextMesh fail = Get<TextMesh>("FailText");
		Assert.Equal("You Lose!", fail.text);
		Scenes.Frames(1);
		Assert.InRange(fail.characterSize, 0.1f, 0.11f);
		Assert.Equal(30, rc.destroyParticle.particleCount);
		// Assert.Single checks that the Death event is queued once, although the drone stays
		// inside the saw for a further second of frames.
		Assert.Single(GA_Queue.Items, i => (string)i.item["event_id"] == "Death");
	}

	[Fact]
	public void TaggedColliders_DoNotKill() {
		GameObject drone = Spawn();
		drone.transform.position = GameObject.Find("Platform").transform.position;
		Host.Step(2);
		Assert.True(drone.renderer.enabled);
		Assert.False(drone.GetComponent<RoketControl>().destr);
	}

	[Fact]
	public void PauseDialog_StopsTimeCloseResumesAndOkGoesToTheMenu() {
		Spawn();
		Transform dialog = GameObject.Find("SmallDialog").transform;
		Scenes.Tap("Menu");
		Scenes.Frames(0.3f);
		// While paused, timeScale is 0 and the dialog has slid down to about y 0; Close restores
		// timeScale at once and the dialog returns to about y 7.
		Assert.Equal(0, Time.timeScale);
		Assert.True(dialog.localPosition.y < 0.02f);
		Scenes.Tap("SmallDialog/Close");
		Assert.Equal(1, Time.timeScale);
		Scenes.Frames(0.3f);
		Assert.Equal(7, dialog.localPosition.y, 1);
		Scenes.Tap("Menu");
		Scenes.Frames(0.3f);
		Scenes.Tap("SmallDialog/Ok");
		// Ok leaves the level for scene 0, restores timeScale and deletes LevelStarted, so the
		// next level load shows the drone picker again.
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
		Assert.False(PlayerPrefs.HasKey("LevelStarted"));
	}

	[Fact]
	public void Menu_DoesNotPauseOverTheEndDialog() {
		Finish();
		// With the end dialog on screen, Menu must neither stop time nor move the small dialog.
		SlideInEndDialog();
		Scenes.Tap("Menu");
		Scenes.Frames(0.3f);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(7, GameObject.Find("SmallDialog").transform.localPosition.y, 1);
	}

	[Fact]
	public void EndDialog_ReloadsAndGoesNextButNotPastTheLastScene() {
		GameObject drone = Finish();
		SlideInEndDialog();
		Scenes.Tap("EndLevelDialog/Reload");
		Assert.Equal(1, Application.loadedLevel);
		// Reload must load scene 1 afresh, destroying the old drone.
		Assert.False(drone);
		Scenes.Frames(0.6f);
		SlideInEndDialog();
		Scenes.Tap("EndLevelDialog/Next");
		Assert.Equal(2, Application.loadedLevel);
		Assert.False(PlayerPrefs.HasKey("LevelStarted"));

		drone = Spawn(2);
		Assert.True(!Shown("EndLevelDialog/Next") && Shown("EndLevelDialog/NextD"));
		SlideInEndDialog();
		Scenes.Tap("EndLevelDialog/Next");
		Assert.True(drone);
		Assert.False(PlayerPrefs.HasKey("LevelStarted"));
	}

	[Fact]
	public void Laser_WarnsFiresAndPausesInTurn() {
		Load(1);
		Lazer lazer = Get<Lazer>("Laser");
		LineRenderer line = Get<LineRenderer>("Laser");
		// The laser cycles by time: after 1.2 s a thin 0.05 warning line with muted sound, then 1
		// s of firing at width 0.3 with sound and particles, then 1 s off while its energy light
		// brightens, then the warning again.
		Scenes.Frames(1.2f);
		Assert.True(line.enabled && line.width == 0.05f && lazer.workSound.mute);
		Scenes.Frames(1);
		Assert.True(line.enabled && line.width == 0.3f && !lazer.workSound.mute);
		Assert.True(Get<ParticleSystem>("Laser").enableEmission && lazer.point.particleSystem.isPlaying);
		// While firing, the beam's far end must lie at (7.5, 5, 0).
		Near(new Vector3(7.5f, 5, 0), line.positions[1]);
		Scenes.Frames(1);
		Assert.False(line.enabled || lazer.point.particleSystem.isPlaying);
		Assert.True(lazer.workSound.mute);
		float dim = lazer.energy.intensity;
		Scenes.Frames(1);
		Assert.True(lazer.energy.intensity > dim);
		Assert.True(line.enabled && line.width == 0.05f);
		Scenes.Frames(1);
		Assert.True(line.width == 0.3f && !lazer.workSound.mute);
	}

	[Fact]
	public void LaserBeam_KillsThePlayerUnlessCoverOffLayer9IsInTheWay() {
		GameObject drone = Spawn();
		drone.transform.position = new Vector3(6, 5, 0);
		// The box cover between the laser and the drone blocks the beam while on the default
		// layer; on layer 9 the beam passes it and the drone dies.
		GameObject cover = Scenes.Make("Cover", new Vector3(4.5f, 5, 0));
		Scenes.Box(cover, new Vector3(0.5f, 2, 1));
		Scenes.Frames(3);
		Assert.True(drone.renderer.enabled);
		cover.layer = 9;
		Scenes.Frames(2);
		Assert.False(drone.renderer.enabled);
	}

	[Fact]
	public void MovingLaser_TracesItsEndEachStepAndKills() {
		GameObject drone = Spawn();
		LineRenderer line = Get<LineRenderer>("MovingLaser");
		Scenes.Frames(0.5f);
		Near(new Vector3(0, 4.5f, 0), line.positions[1]);
		// Moving the wall must change the beam's end in the very next step, not at the next firing
		// cycle.
		GameObject.Find("MovingLaserWall").transform.position = new Vector3(6, -4, 0);
		Host.Step();
		Near(new Vector3(0, 2.5f, 0), line.positions[1]);
		drone.transform.position = new Vector3(4, -4, 0);
		Scenes.Frames(1.2f);
		Assert.False(drone.renderer.enabled);
	}

	[Fact]
	public void ForceZone_PushesThePlayerOnlyWhileInside() {
		GameObject drone = Spawn();
		ForceZone zone = Get<ForceZone>("Wind");
		Assert.Equal(20, Get<ParticleSystem>("Wind").emissionRate);
		Vector3 Kick() {
			Vector3 v = drone.rigidbody.velocity;
			Host.Step();
			// Measures one step's change in velocity divided by forcePower times the frame time,
			// so a push of the zone's full power along a direction reads as that unit direction.
			return (drone.rigidbody.velocity - v) / (zone.forcePower * Host.frameTime);
		}
		drone.transform.position = new Vector3(-7, 1, 0);
		// A first step while inside lets the move take effect before Kick measures.
		Host.Step();
		Near(Vector3.up, Kick());
		zone.magnetIn = true;
		Near((zone.transform.position - drone.transform.position).normalized, Kick());
		zone.magnetIn = false;
		zone.magnetOut = true;
		Near((drone.transform.position - zone.transform.position).normalized, Kick());
		drone.transform.position = new Vector3(0, 5, 0);
		Host.Step();
		// Back outside the zone the measured push must be zero.
		Near(Vector3.zero, Kick());
	}

	[Fact]
	public void Mover_GoesThereAndBackPausingLongerAtTheEnds() {
		Load(1);
		Mover mover = Get<Mover>("Saw");
		Transform center = mover.centerObject;
		var stops = new List<(int point, float pause)>();
		int at = 0;
		float since = 0;
		// Records each movePoint the saw's centre reaches and how long it stays there; between
		// points FindIndex gives -1, which is tracked but not recorded. The loop ends after five
		// stops or 1200 steps.
		for (int i = 0; i < 1200 && stops.Count < 5; i++) {
			Host.Step();
			int now = System.Array.FindIndex(mover.movePoints, p => p.position == center.position);
			if (now != at) {
				if (at >= 0) stops.Add((at, Time.time - since));
				since = Time.time;
				at = now;
			}
		}
		Assert.Equal(new[] { 0, 1, 2, 1, 0 }, stops.Select(s => s.point));
		// The first stay is skipped because it is counted from the load, not from an arrival; the
		// ends then hold for 1 s and the middle point for 0.5 s.
		Assert.Equal(new[] { 0.5f, 1f, 0.5f, 1f }, stops.Skip(1).Select(s => (float)System.Math.Round(s.pause, 1)));
	}

	[Fact]
	public void Rotator_SpinsAboutZAtItsSpeed() {
		Load(1);
		Transform saw = GameObject.Find("Saw").transform;
		Vector3 up = saw.up;
		Scenes.Frames(1);
		// After one second the saw's up vector has turned 90 degrees about z, so it spins at 90
		// degrees per second.
		Near(Quaternion.Euler(0, 0, 90) * up, saw.up);
	}

	[Fact]
	public void LevelLights_TakeTheBackdropsColoursUnderTheTurnedPoints() {
		Load(2);
		Texture2D backdrop = (Texture2D)GameObject.Find("Backdrop").renderer.material.mainTexture;
		Assert.Equal(backdrop.GetPixel(3, 4), GameObject.FindGameObjectWithTag("BLLight").light.color);
		Assert.Equal(backdrop.GetPixel(4, 3), GameObject.FindGameObjectWithTag("TRLight").light.color);
		Assert.Equal(backdrop.GetPixel(5, 4), GameObject.FindGameObjectWithTag("BackLight").light.color);
	}

	[Fact]
	public void EveryButtonTap_PlaysHapticEffect1() {
		PlayerPrefs.SetInt("DroneSum", 2);
		Load(1);
		foreach (string button in new[] { "DroneSelect/Next", "DroneSelect/Prev", "DroneSelect/Ok", "PlayButton" }) Scenes.Tap(button);
		Scenes.Frames(0.6f);
		foreach (string button in new[] { "Menu", "SmallDialog/Close", "Menu", "SmallDialog/Ok" }) {
			Scenes.Tap(button);
			Scenes.Frames(0.3f);
		}
		// The eight taps must each log "TouchSense: effect 1" exactly once.
		Assert.Equal(8, console.ToString().Split('\n').Count(l => l.Trim() == "TouchSense: effect 1"));
	}
}
