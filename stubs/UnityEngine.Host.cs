// Stand-in for the Unity 4.x engine (namespace UnityEngine): the frame loop, box physics, scenes, time,
// input, saved preferences and the console. Written from src/'s callers and ../shared/stand-ins.md.
// Host is not the engine's: it is how example/ and tests/ step frames and reset the world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		public static float frameTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static int frame;

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float at;
		}

		// Empties the world: objects, scenes, saved preferences, time and frame length, input and physics contacts.
		public static void Reset() {
			foreach (GameObject g in objects.ToArray()) Kill(g);
			doomed.Clear();
			routines.Clear();
			Application.scenes.Clear();
			Application.pending = null;
			Application.loadedLevel = 0;
			PlayerPrefs.DeleteAll();
			Time.time = Time.deltaTime = 0;
			frameTime = 0.02f;
			Time.timeScale = 1;
			Input.held = Input.was = Input.down = false;
			Input.mousePosition = Vector3.zero;
			Physics.touching.Clear();
		}

		// Makes the object and its children a prefab: kept out of the scene, a source for Instantiate.
		public static GameObject Prefab(GameObject g) {
			objects.Remove(g);
			foreach (Transform child in g.transform.children) Prefab(child.gameObject);
			return g;
		}

		public static void Step(int frames = 1) {
			for (int i = 0; i < frames; i++) Frame();
		}

		static void Frame() {
			frame++;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.down = Input.held && !Input.was;
			Input.was = Input.held;
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) {
				// Awake comes on the frame after an object is made, at the start of the next Step;
				// Unity calls it as soon as the object is created or loaded.
				if (!b.awoken && b.alive) {
					b.awoken = true;
					Send(b, "Awake");
				}
			}
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) {
				if (!b.started && b.enabled && b.alive) {
					b.started = true;
					Send(b, "Start");
				}
			}
			// This runs one FixedUpdate and one physics step per frame, both using Time.deltaTime;
			// Unity runs as many steps of its fixed time step as the elapsed time needs.
			if (Time.timeScale > 0) {
				Each("FixedUpdate");
				Physics.Step(Time.deltaTime);
			}
			Each("Update");
			foreach (Routine r in routines.ToArray()) {
				if (!r.owner.alive) {
					routines.Remove(r);
				} else if (r.frame < frame && Time.time >= r.at) {
					Advance(r);
				}
			}
			foreach (Object o in doomed.ToArray()) Kill(o);
			doomed.Clear();
			if (Application.pending is int level) {
				Application.pending = null;
				foreach (GameObject g in objects.ToArray()) {
					if (!g.keep && g.transform.parent == null) Kill(g);
				}
				Application.loadedLevel = level;
				Application.scenes[level].build();
			}
		}

		internal static T[] Live<T>() => objects.ToArray().SelectMany(g => g.components.OfType<T>()).ToArray();

		static void Each(string message) {
			foreach (MonoBehaviour b in Live<MonoBehaviour>()) {
				if (b.started && b.enabled && b.alive) Send(b, message);
			}
		}

		// Calls the script's message by name, private or not, as the engine does.
		internal static void Send(MonoBehaviour b, string message, params object[] args) {
			if (!messages.TryGetValue((b.GetType(), message), out MethodInfo m)) {
				m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[(b.GetType(), message)] = m;
			}
			m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			var r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Advance(r);
		}

		static void Advance(Routine r) {
			if (!r.body.MoveNext()) {
				routines.Remove(r);
				return;
			}
			r.frame = frame;
			// Only WaitForSeconds delays a routine past the next frame; any other yielded value
			// resumes it one frame later, whereas Unity handles other yield instructions by their
			// own rules.
			r.at = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
		}

		/// <summary>
		/// Destroying sends no OnDisable or OnDestroy, which Unity sends to the object's scripts.
		/// </summary>
		internal static void Kill(Object o) {
			if (o is GameObject g) {
				if (g.destroyed) return;
				g.destroyed = true;
				objects.Remove(g);
				foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
				g.transform.parent = null;
			} else if (o is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}
	}

	// Boxes only, with no collision response.
	public static class Physics {
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Step(float dt) {
			Rigidbody[] bodies = Host.Live<Rigidbody>();
			foreach (Rigidbody rb in bodies) {
				if (!rb.isKinematic) {
					rb.velocity += (rb.force / rb.mass + (rb.useGravity ? gravity : Vector3.zero)) * dt;
					rb.velocity *= Math.Max(0, 1 - rb.drag * dt);
					rb.transform.position += rb.velocity * dt;
				}
				rb.force = Vector3.zero;
			}
			Collider[] colliders = Host.Live<Collider>().Where(c => c.enabled).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			foreach (Collider a in bodies.Select(rb => rb.collider).Where(c => c != null && c.enabled)) {
				foreach (Collider b in colliders) {
					if (b != a && Overlap(a.bounds, b.bounds)) now.Add(a.id < b.id ? (a, b) : (b, a));
				}
			}
			// Only OnCollisionEnter, OnTriggerEnter and OnTriggerExit are sent; Unity also sends
			// OnCollisionStay, OnCollisionExit and OnTriggerStay.
			foreach (var (a, b) in now.Where(p => !touching.Contains(p))) {
				bool trigger = a.isTrigger || b.isTrigger;
				string message = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
				Tell(a, message, trigger ? b : new Collision { gameObject = b.gameObject });
				Tell(b, message, trigger ? a : new Collision { gameObject = a.gameObject });
			}
			foreach (var (a, b) in touching.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger))) {
				Tell(a, "OnTriggerExit", b);
				Tell(b, "OnTriggerExit", a);
			}
			touching = now;
		}

		static void Tell(Collider c, string message, object other) {
			if (!c.alive) return;
			foreach (MonoBehaviour b in c.gameObject.components.OfType<MonoBehaviour>().ToArray()) {
				Host.Send(b, message, other);
			}
		}

		static bool Overlap(Bounds a, Bounds b) {
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(a.center[i] - b.center[i]) >= (a.size[i] + b.size[i]) / 2) return false;
			}
			return true;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) => Raycast(ray.origin, ray.direction, out hit, distance, -1);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) => Raycast(origin, direction, out hit, distance, -1);

		// The nearest enabled collider on the ray whose layer is in the mask, leaving out any whose box
		// holds the origin. textureCoord is the hit's x and y as fractions across the box.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) {
			hit = default;
			Vector3 d = direction.normalized;
			foreach (Collider c in Host.Live<Collider>()) {
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 min = c.bounds.center - c.bounds.size / 2, max = c.bounds.center + c.bounds.size / 2;
				float near = 0, far = hit.collider == null ? distance : hit.distance;
				bool inside = true;
				for (int i = 0; i < 3 && near <= far; i++) {
					inside &= origin[i] >= min[i] && origin[i] <= max[i];
					if (Math.Abs(d[i]) < 1e-7f) {
						if (origin[i] < min[i] || origin[i] > max[i]) near = far + 1;
						continue;
					}
					float t0 = (min[i] - origin[i]) / d[i], t1 = (max[i] - origin[i]) / d[i];
					near = Math.Max(near, Math.Min(t0, t1));
					far = Math.Min(far, Math.Max(t0, t1));
				}
				if (inside || near > far) continue;
				Vector3 p = origin + d * near;
				hit = new RaycastHit { collider = c, point = p, distance = near,
					textureCoord = new Vector2((p.x - min.x) / c.bounds.size.x, (p.y - min.y) / c.bounds.size.y) };
			}
			return hit.collider != null;
		}
	}

	public static class Time {
		public static float time, deltaTime, timeScale = 1;
	}

	// The host sets the pointer: mousePosition in screen pixels and held while it is pressed.
	public static class Input {
		public static Vector3 mousePosition;
		public static bool held;
		internal static bool was, down;
		/// <summary>
		/// Only button 0 is ever pressed here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
	}

	// Kept in memory.
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key) => values.GetValueOrDefault(key) is int i ? i : 0;
		public static float GetFloat(string key) => values.GetValueOrDefault(key) is float f ? f : 0;
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteKey(string key) { values.Remove(key); }
		// (host)
		public static void DeleteAll() { values.Clear(); }
	}

	// The scenes in build order; the host adds each with the builder that makes its objects.
	public static class Application {
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static int? pending;
		public static int levelCount => scenes.Count;
		public static int loadedLevel { get; internal set; }
		public static void LoadLevel(int index) { pending = index; }
		public static void LoadLevel(string name) { pending = scenes.FindIndex(s => s.name == name); }
		// (host)
		public static void AddScene(string name, Action build) { scenes.Add((name, build)); }
	}

	// A device: it logs.
	public static class Handheld {
		public static void Vibrate() { Debug.Log("Handheld: vibrate"); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
	}
}
