/*
 * Builds each scene of the game in code and drives the pointer for the example run. Register gives
 * the application one builder per scene: Menu for index 0 and Level for every later index, so each
 * level index builds the same level. The builders use small helpers that add a component and set
 * its fields as an inspector would. Previews and drones become prefabs through Host.Prefab, so
 * they stay out of the scene until copied. Find, Shown, Stars, Tap and Frames read and press the
 * running scene by object path; Tap needs a GUICam-tagged camera, which only Level builds.
 */
using System;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds the game's scenes in code from src/'s classes, with inspector values
/// set as a scene would set them and blank placeholder art, and drives the pointer as a player would.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Interface objects sit around x 100, away from the play area at the origin; GUICam is placed
	/// at gui minus 5 on z, that is (100, 0, -10), so an object at gui + (0, 4.5) projects 4.5
	/// units above that camera's centre.
	/// </summary>
	static readonly Vector3 gui = new Vector3(100, 0, -5);

	/// <summary>Registers "MainMenu" (scene 0) and the level scenes, in build order.</summary>
	public static void Register(int levels = 2) {
		// Build order sets the index: the menu must be added first because it is loaded as level
		// 0, and level i lands at index i.
		Application.AddScene("MainMenu", Menu);
		for (int i = 1; i <= levels; i++) {
			Application.AddScene("Level" + i, Level);
		}
	}

	/// <summary>
	/// The parent is set before the position, so the given position is taken as world space and
	/// converted to a local one under the parent.
	/// </summary>
	public static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = "Untagged") {
		GameObject g = new GameObject(name) { tag = tag };
		g.transform.parent = parent;
		g.transform.position = position;
		return g;
	}

	static Renderer Show(GameObject g, bool visible) {
		Renderer r = g.AddComponent<Renderer>();
		r.enabled = visible;
		return r;
	}

	public static Collider Box(GameObject g, Vector3 size, bool trigger = false) {
		Collider c = g.AddComponent<Collider>();
		c.size = size;
		c.isTrigger = trigger;
		return c;
	}

	static TextMesh Text(string name, Vector3 position, Transform parent, string tag, string text, bool visible = true) {
		GameObject g = Make(name, position, parent, tag);
		Show(g, visible);
		TextMesh t = g.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	static GameObject Button(string name, Vector3 position, Transform parent = null, bool visible = true, string tag = "Untagged") {
		GameObject g = Make(name, position, parent, tag);
		Show(g, visible);
		// The collider follows the visibility, so a hidden button's box is disabled and raycasts
		// skip it until both are switched on.
		Box(g, new Vector3(1.5f, 1, 0.2f)).enabled = visible;
		return g;
	}

	/// <summary>
	/// The part is a child made at its parent's world position.
	/// </summary>
	static T Part<T>(string name, Transform parent) where T : Component => Make(name, parent.position, parent).AddComponent<T>();

	static AudioSource Sound(GameObject g) => g.AddComponent<AudioSource>();

	static GameObject Camera(string tag, Vector3 position) {
		GameObject g = Make(tag, position, null, tag);
		g.AddComponent<Camera>();
		return g;
	}

	/// <summary>
	/// Fields are set right after AddComponent, and Awake and Start only run at the next Step, so
	/// the script sees them already filled.
	/// </summary>
	static T With<T>(GameObject g, Action<T> set) where T : Component {
		T c = g.AddComponent<T>();
		set(c);
		return c;
	}

	/// <summary>Lock, number and three stars, as a level tile and the end dialog have them.</summary>
	static LevelMasterStar Stars(GameObject g, string number) {
		// The stars sit 0.6 above the object at x offsets -0.5, 0 and 0.5; they and the number
		// start hidden, and the lock starts shown.
		return With<LevelMasterStar>(g, s => {
			s.lockGO = Make("Lock", g.transform.position, g.transform);
			Show(s.lockGO, true);
			s.number = Text("Number", g.transform.position, g.transform, "Untagged", number, false);
			s.star1 = Make("Star1", g.transform.position + new Vector3(-0.5f, 0.6f), g.transform);
			s.star2 = Make("Star2", g.transform.position + new Vector3(0, 0.6f), g.transform);
			s.star3 = Make("Star3", g.transform.position + new Vector3(0.5f, 0.6f), g.transform);
			Show(s.star1, false);
			Show(s.star2, false);
			Show(s.star3, false);
		});
	}

	static void Captions() {
		new GameObject("Language").AddComponent<LanguageSystem>();
		Text("Rus", gui + new Vector3(-6, 4.5f), null, "rus", "Русский");
		Text("Eng", gui + new Vector3(-6, 4.5f), null, "eng", "English");
	}

	static void Menu() {
		Camera("MainCamera", new Vector3(0, 0, -10));
		Captions();
		Text("Volume", new Vector3(-4, 4), null, "Timer", "");
		Text("LanguageCaption", new Vector3(-4, 3), null, "TimerBest", "");
		for (int i = 1; i <= 3; i++) {
			// x = i * 2 - 4 puts tiles 1 to 3 at -2, 0 and 2; each is named by its number, which
			// Program's tile paths such as "1/Lock" rely on.
			GameObject tile = Make(i.ToString(), new Vector3(i * 2 - 4, 1, 0));
			Box(tile, Vector3.one);
			Stars(tile, i.ToString());
		}
		new GameObject("Music").AddComponent<Undestroy>();
		// With the platform at y -3 and a 0.5 box on the drone at -2.5, the gap between the
		// centres is 0.5, which equals (0.5 + 0.5) / 2; Overlap rejects that, so the two only
		// touch.
		Box(Make("Platform", new Vector3(0, -3, 0), null, "Platform"), new Vector3(3, 0.5f, 1));
		GameObject drone = Make("MenuDrone", new Vector3(0, -2.5f, 0));
		Show(drone, true);
		Box(drone, new Vector3(0.5f, 0.5f, 0.5f));
		// Without gravity the menu drone stays where it is unless a force moves it.
		drone.AddComponent<Rigidbody>().useGravity = false;
		With<RC>(drone, rc => {
			rc.movePower = 20;
			rc.roketParticle = Part<ParticleSystem>("Flame", drone.transform).gameObject;
			rc.destroyParticle = Part<ParticleSystem>("Debris", drone.transform);
		});
	}

	static GameObject Preview(int index, string rus, string eng) {
		GameObject p = Make("Preview" + index, gui + new Vector3(0, 1), null);
		Show(p, true);
		With<DroneNames>(p, d => d.textNames = new[] {
			Text("NameRus", p.transform.position + new Vector3(0, 1), p.transform, "rus", rus),
			Text("NameEng", p.transform.position + new Vector3(0, 1), p.transform, "eng", eng)
		});
		// Only copies made by Instantiate, named with "(Clone)" added, such as "Preview1(Clone)",
		// can be found in the scene.
		return Host.Prefab(p);
	}

	static GameObject Drone(int index, AudioClip[] speech) {
		// Tagged Player, which is how Program finds the spawned copy.
		GameObject d = Make("Drone" + index, Vector3.zero, null, "Player");
		Show(d, true);
		Box(d, new Vector3(0.5f, 0.5f, 0.5f));
		d.AddComponent<Rigidbody>();
		With<RoketControl>(d, rc => {
			rc.movePower = 20;
			rc.magnetPower = 2;
			rc.roketParticle = Part<ParticleSystem>("Flame", d.transform).gameObject;
			rc.destroyParticle = Part<ParticleSystem>("Debris", d.transform);
			rc.portal = Part<ParticleSystem>("Portal", d.transform);
			rc.engineSound = Sound(d);
			rc.destroySound = Sound(d);
			rc.gate = Sound(d);
			rc.destroySpeech = speech;
			rc.anim = d.AddComponent<Animator>();
			// The rings start hidden.
			rc.childrens = new[] { Make("Ring1", Vector3.zero, d.transform), Make("Ring2", Vector3.zero, d.transform) };
			Show(rc.childrens[0], false);
			Show(rc.childrens[1], false);
		});
		return Host.Prefab(d);
	}

	/// <summary>Background of the level lights: a small texture made in code.</summary>
	public static Texture2D Backdrop() {
		// Each channel runs x / 7 and y / 7 across the 8 × 8 pixels, so pixel (7, 0) is (1, 0,
		// 0.5) and pixel (0, 7) is (0, 1, 0.5).
		Texture2D t = new Texture2D(8, 8);
		for (int x = 0; x < 8; x++) {
			for (int y = 0; y < 8; y++) {
				t.SetPixel(x, y, new Color(x / 7f, y / 7f, 0.5f));
			}
		}
		return t;
	}

	static void Trap<T>(string name, Vector3 position) where T : Component {
		GameObject g = Make(name, position);
		// The -90° turn about z maps up (0, 1, 0) to +x, the side where the trap's wall stands 5
		// units away.
		g.transform.rotation = Quaternion.Euler(0, 0, -90);
		g.AddComponent<LineRenderer>().enabled = false;
		g.AddComponent<ParticleSystem>();
		GameObject end = Make(name + "End", position, g.transform);
		end.AddComponent<ParticleSystem>();
		Light energy = Part<Light>(name + "Light", g.transform);
		AudioSource sound = Sound(g);
		sound.mute = true;
		Box(Make(name + "Wall", position + new Vector3(5, 0), null), new Vector3(1, 3, 1));
		// dynamic lets Lazer and LazerMove take the same fields by name; a field missing on either
		// type throws a RuntimeBinderException when the scene is built.
		dynamic trap = g.AddComponent<T>();
		trap.startTime = 2;
		trap.workTime = 1;
		trap.pauseTime = 2;
		trap.energy = energy;
		trap.workSound = sound;
		trap.point = end.transform;
	}

	static void Level() {
		Camera("MainCamera", new Vector3(0, 0, -10)).AddComponent<CameraFollow>();
		GameObject guiCam = Camera("GUICam", gui - new Vector3(0, 0, 5));
		Captions();
		Text("Timer", gui + new Vector3(0, 4.5f), null, "Timer", "", false);
		Text("FailText", gui, null, "FailText", "").characterSize = 0;
		Button("Menu", gui + new Vector3(7, 4));
		// The Play button starts hidden, with its collider off.
		GameObject playButton = Button("PlayButton", gui + new Vector3(0, -1), null, false);

		GameObject select = Make("DroneSelect", gui + new Vector3(0, -3), null);
		With<DroneSelect>(select, s => {
			s.dronePrefabs = new[] { Preview(1, "Шмель", "Bumblebee"), Preview(2, "Оса", "Wasp") };
			s.nextButton = Button("Next", gui + new Vector3(5, -3), select.transform).renderer;
			s.nextButtonD = Show(Make("NextD", gui + new Vector3(5, -3), select.transform), false);
			s.prevButton = Button("Prev", gui + new Vector3(-5, -3), select.transform).renderer;
			s.prevButtonD = Show(Make("PrevD", gui + new Vector3(-5, -3), select.transform), false);
			Button("Ok", gui + new Vector3(0, -4), select.transform);
			s.playButton = playButton;
		});
		// The picker's animator starts disabled.
		select.AddComponent<Animator>().enabled = false;

		// Both drones share one array of speech clips.
		AudioClip[] speech = { new AudioClip { name = "Oops" }, new AudioClip { name = "Ouch" } };
		GameObject starter = Make("Starter", Vector3.zero, null, "Starter");
		With<Starter>(starter, s => s.drons = new[] { Drone(1, speech), Drone(2, speech) });
		Box(Make("Platform", new Vector3(0, -1, 0), null, "Platform"), new Vector3(3, 0.5f, 1));
		With<StarTimeLevel>(Make("Level", Vector3.zero, null, "Level"), s => s.StarTime = 1);

		// At y 20 the dialog is off screen: through GUICam its screen y is ((20 - 0) / 5 + 1) *
		// 480 / 2 = 1200, beyond the 480-pixel height.
		GameObject end = Make("EndLevelDialog", gui + new Vector3(0, 20), null, "EndLevelDialog");
		Show(end, true);
		Stars(end, "").enabled = false;
		With<LevelComplite>(end, c => {
			c.finTime = Text("FinTime", end.transform.position + new Vector3(0, 2), end.transform, "Untagged", "");
			c.bestTime = Text("Best", end.transform.position + new Vector3(0, 1), end.transform, "TimerBest", "");
		}).enabled = false;
		end.AddComponent<Animator>().enabled = false;
		Text("Points", end.transform.position, end.transform, "Points", "");
		Button("Reload", end.transform.position + new Vector3(-3, -2), end.transform);
		Button("Next", end.transform.position + new Vector3(3, -2), end.transform, true, "NextButt");
		Show(Make("NextD", end.transform.position + new Vector3(3, -2), end.transform, "NextButtD"), false);

		// Parented to GUICam with local (0, 7, 5), the dialog sits at world (100, 7, -5), 7 units
		// above the camera's centre and outside its 5-unit half height.
		GameObject small = Make("SmallDialog", Vector3.zero, guiCam.transform, "SmallDialog");
		small.transform.localPosition = new Vector3(0, 7, 5);
		Show(small, true);
		// The buttons are placed from the dialog's world position, which is only right after the
		// local position above has been set.
		Button("Close", small.transform.position + new Vector3(1.5f, -1), small.transform);
		Button("Ok", small.transform.position + new Vector3(-1.5f, -1), small.transform);

		for (int i = 1; i <= 4; i++) {
			GameObject sprite = Make("Sprite" + i, gui + new Vector3(-3, 2), null, "sprite" + i);
			Show(sprite, false);
			sprite.AddComponent<Animator>().enabled = false;
			Sound(sprite).enabled = false;
		}

		// The 2 × 2 × 2 trigger box overlaps the drone's 0.5 box once the drone's centre comes
		// within 1.25 of y 2.5 on each axis, for example above y 1.25 when x is 0.
		GameObject crystal = Make("Crystal", new Vector3(0, 2.5f, 0), null, "Crystal");
		Show(crystal, true);
		Box(crystal, new Vector3(2, 2, 2), true);
		Sound(crystal);
		crystal.AddComponent<CrystalMove>();

		Transform[] points = new Transform[3];
		for (int i = 0; i < 3; i++) {
			// Points sit at x 6 and y -2, 0 and 2, and the saw starts on the first.
			points[i] = Make("SawPoint" + i, new Vector3(6, i * 2 - 2, 0)).transform;
		}
		GameObject saw = Make("Saw", points[0].position);
		Show(saw, true);
		Box(saw, new Vector3(0.8f, 0.8f, 0.8f));
		saw.AddComponent<Rotator>().rotateSpeed = 90;
		With<Mover>(saw, m => {
			m.movePoints = points;
			m.centerObject = Make("SawCenter", points[0].position).transform;
			m.mainPause = 0.5f;
			m.speed = 4;
			m.smooth = 10;
		});

		GameObject wind = Make("Wind", new Vector3(-8, 0, 0));
		// The wind zone is a trigger 4 wide and 20 tall centred at x -8, and its direction is its
		// own transform.
		Box(wind, new Vector3(4, 20, 1), true);
		wind.AddComponent<ParticleSystem>();
		With<ForceZone>(wind, z => {
			z.forcePower = 5;
			z.direction = wind.transform;
		});

		Trap<Lazer>("Laser", new Vector3(3, 5, 0));
		Trap<LazerMove>("MovingLaser", new Vector3(3, -4, 0));

		GameObject backdrop = Make("Backdrop", new Vector3(0, 0, 5));
		// The 40 × 40 box lets a ray along +z report textureCoord as fractions across it; a hit at
		// x 0, y 0 gives (0.5, 0.5).
		Box(backdrop, new Vector3(40, 40, 0.2f));
		Show(backdrop, true).material = new Material { mainTexture = Backdrop() };
		// The light points sit at z 4.5, just in front of the backdrop at z 5.
		GameObject center = Make("LightCenter", new Vector3(0, 0, 4.5f));
		With<ColorPicker>(Make("Lights", Vector3.zero), p => {
			p.center = center.transform;
			p.mainPoint = Make("MainPoint", new Vector3(3, 0, 4.5f), center.transform).transform;
			p.dopPoint1 = Make("DopPoint1", new Vector3(0, 3, 4.5f), center.transform).transform;
			p.dopPoint2 = Make("DopPoint2", new Vector3(-3, 0, 4.5f), center.transform).transform;
		});
		foreach (string tag in new[] { "BackLight", "TRLight", "BLLight" }) {
			Make(tag, Vector3.zero, null, tag).AddComponent<Light>();
		}
	}

	public static void Frames(float seconds) {
		// Seconds turn into a count of frames of frameTime: 0.6 gives 30 frames and 0.3 gives 15;
		// the count ignores Time.timeScale.
		Host.Step((int)Math.Round(seconds / Host.frameTime));
	}

	/// <summary>An object by its path of names from a scene root, as "SmallDialog/Ok".</summary>
	public static GameObject Find(string path) {
		// The first name is searched in the whole scene and returns the first match; each later
		// name is looked up among the children only, and a missing name throws a
		// NullReferenceException.
		string[] names = path.Split('/');
		GameObject g = GameObject.Find(names[0]);
		for (int i = 1; i < names.Length; i++) {
			g = g.transform.Find(names[i]).gameObject;
		}
		return g;
	}

	/// <summary>
	/// This reads whether the renderer is enabled, not isVisible, so an object placed off screen
	/// still counts as shown.
	/// </summary>
	public static bool Shown(string path) => Find(path).renderer.enabled;

	/// <summary>How many of the three stars under the object show.</summary>
	public static int Stars(string path) => (Shown(path + "/Star1") ? 1 : 0) + (Shown(path + "/Star2") ? 1 : 0) + (Shown(path + "/Star3") ? 1 : 0);

	/// <summary>Presses the pointer on a button for one frame, through the interface camera, then lets go.</summary>
	public static void Tap(string path) {
		// The button's world point is projected through GUICam; PlayButton at (100, -1) gives x
		// ((0 / 5) * 480 + 800) / 2 = 400 and y ((-1 / 5) + 1) * 480 / 2 = 192.
		Input.mousePosition = GameObject.FindGameObjectWithTag("GUICam").camera.WorldToScreenPoint(Find(path).transform.position);
		Input.held = true;
		// The first frame sees held without was, so GetMouseButtonDown is true once; the release
		// frame lets the next tap count as a new press.
		Host.Step();
		Input.held = false;
		Host.Step();
	}
}
