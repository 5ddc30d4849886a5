// Stand-in for the Unity 4.x engine (namespace UnityEngine): objects, components and the scene graph.
// Written from src/'s callers and ../shared/stand-ins.md; it keeps the state that src/ sets and reads.
// Members marked (host) are for example/ and tests/, which do the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661
namespace UnityEngine {
	public class Object {
		static int count;
		internal readonly int id = ++count;
		internal bool destroyed;
		public virtual string name { get; set; }
		internal virtual bool alive => !destroyed;

		// A destroyed object is false and equal to null, as the engine has it.
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && o.alive;
		public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object o) { Host.doomed.Add(o); }
		public static void DestroyImmediate(Object o) { Host.Kill(o); }
		/// <summary>
		/// A component passed here throws an InvalidCastException; Unity accepts a component and
		/// keeps its game object.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { ((GameObject)o).keep = true; }

		public static Object[] FindObjectsOfType(Type type) {
			Component[] found = Host.Live<Component>().Where(type.IsInstanceOfType).ToArray();
			Array typed = Array.CreateInstance(type, found.Length);
			Array.Copy(found, typed, found.Length);
			return (Object[])typed;
		}

		// Copies the object with its children and components; references into the original's own
		// hierarchy point at the copy's counterparts. The copy is a live scene object.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// This copies every instance field, private ones included, where Unity copies only
			// serialized fields. Arrays of other than engine objects stay shared between the
			// original and the copy, where Unity copies them. Only a GameObject can be passed,
			// while Unity also takes a component.
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy(((GameObject)original).transform, null, map);
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform))) {
				for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object v = f.GetValue(pair.Key);
						if (v is Object o && map.ContainsKey(o)) {
							v = map[o];
						} else if (v is Object[] a) {
							a = (Object[])a.Clone();
							for (int i = 0; i < a.Length; i++) {
								if (!ReferenceEquals(a[i], null) && map.ContainsKey(a[i])) a[i] = map[a[i]];
							}
							v = a;
						}
						f.SetValue(pair.Value, v);
					}
				}
				if (pair.Value is MonoBehaviour b) b.awoken = b.started = false;
			}
			copy.name += "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject Copy(Transform t, Transform parent, Dictionary<Object, Object> map) {
			var g = new GameObject(t.name) { tag = t.tag, layer = t.gameObject.layer };
			map[t.gameObject] = g;
			map[t] = g.transform;
			g.transform.parent = parent;
			g.transform.localPosition = t.localPosition;
			g.transform.localRotation = t.localRotation;
			foreach (Component c in t.gameObject.components.Where(c => !(c is Transform))) {
				map[c] = g.Add((Component)Activator.CreateInstance(c.GetType(), true));
			}
			foreach (Transform child in t.children) Copy(child, g.transform, map);
			return g;
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		internal bool keep;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject(string name) {
			this.name = name;
			transform = Add(new Transform());
			Host.objects.Add(this);
		}

		internal T Add<T>(T c) where T : Component {
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		// (host)
		public T AddComponent<T>() where T : Component => Add((T)Activator.CreateInstance(typeof(T), true));

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Camera camera => GetComponent<Camera>();
		public Light light => GetComponent<Light>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

		/// <summary>
		/// Only an exact name matches, taking the first in creation order; Unity's Find also takes
		/// a path with slashes.
		/// </summary>
		public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(g => g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;
		internal override bool alive => !destroyed && gameObject.alive;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Renderer renderer => gameObject.renderer;
		public Collider collider => gameObject.collider;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Camera camera => gameObject.camera;
		public Light light => gameObject.light;
		public ParticleSystem particleSystem => gameObject.particleSystem;
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public void StartCoroutine(IEnumerator routine) { Host.StartCoroutine(this, routine); }
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		// (host) Keeps the local position and rotation.
		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 position {
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 up => rotation * Vector3.up;
		// (host) A child by name.
		public Transform Find(string name) => children.Find(c => c.name == name);
		public void Translate(Vector3 v) { position += rotation * v; }
		public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler.x, euler.y, euler.z); }
	}

	// (host) The screen's size in pixels.
	public static class Screen {
		public static float width = 800, height = 480;
	}

	// An orthographic camera looking along +z.
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.camera;

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x * 2 - Screen.width) / Screen.height * orthographicSize,
				c.y + (p.y * 2 / Screen.height - 1) * orthographicSize, c.z + p.z);
		}

		// (host)
		public Vector3 WorldToScreenPoint(Vector3 w) {
			Vector3 c = transform.position;
			return new Vector3(((w.x - c.x) / orthographicSize * Screen.height + Screen.width) / 2,
				((w.y - c.y) / orthographicSize + 1) * Screen.height / 2, w.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;

		public bool isVisible => enabled && alive && Host.Live<Camera>().Any(c => c.enabled && Sees(c.WorldToScreenPoint(transform.position)));

		static bool Sees(Vector3 p) => p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
	}

	public class LineRenderer : Renderer {
		public readonly Vector3[] positions = new Vector3[2];
		public float width;
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		/// <summary>
		/// The end width is ignored; the line keeps only the start width.
		/// </summary>
		public void SetWidth(float start, float end) { width = start; }
	}

	public class TextMesh : Component {
		public string text = "";
		public Color color = new Color(1, 1, 1);
		public float characterSize = 1;
	}

	public class Light : Behaviour {
		public Color color = new Color(1, 1, 1);
		public float intensity = 1;
	}

	public class ParticleSystem : Component {
		public bool enableEmission = true;
		public float emissionRate = 10;
		public bool isPlaying;
		public int particleCount;
		public bool isStopped => !isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { particleCount = 0; }
		public void Emit(int count) { particleCount += count; }
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public bool mute;
		public bool isPlaying;
		// (host) The clip last given to PlayOneShot.
		public AudioClip oneShot;
		public void Play() { isPlaying = true; }
		public void PlayOneShot(AudioClip clip) { oneShot = clip; }
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> bools;
		/// <summary>
		/// The value is stored and no animation plays; Unity warns on a parameter the controller
		/// lacks, which this stub does not.
		/// </summary>
		public void SetBool(string name, bool value) { (bools ??= new Dictionary<string, bool>())[name] = value; }
	}

	public class Texture : Object {}

	public class Texture2D : Texture {
		public readonly int width, height;
		readonly Color[] pixels;

		// (host)
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		int Index(int x, int y) => Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1);
		public Color GetPixel(int x, int y) => pixels[Index(x, y)];
		// (host)
		public void SetPixel(int x, int y, Color c) { pixels[Index(x, y)] = c; }
	}

	public class Material : Object {
		public Texture mainTexture;
	}

	// A box around its object's position.
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		// (host)
		public Vector3 size = Vector3.one;
		/// <summary>
		/// The box ignores rotation and scale, unlike Unity's BoxCollider, which turns with its
		/// object.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position, size);
	}

	public class Rigidbody : Component {
		public bool useGravity = true;
		public bool isKinematic;
		public float drag;
		public float mass = 1;
		public Vector3 velocity;
		internal Vector3 force;
		public void AddForce(Vector3 f) { force += f; }
	}
}
