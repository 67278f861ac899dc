// Stand-in for the Unity engine (a host that no registry serves): only the members the game's scripts
// call, with the engine behaviour they rely on. The host registers scenes and runs frames through
// UnityEngine.SceneManagement.SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => base.Equals(other);
		public override int GetHashCode() => base.GetHashCode();
		static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;
		internal Object Copy() => (Object)MemberwiseClone();

		public static GameObject Instantiate(GameObject original) {
			GameObject copy = original.Copy(null);
			SceneManager.Awake(copy.Tree().ToArray());
			return copy;
		}

		/// <summary>
		/// This stub destroys at once, while Unity destroys after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj) {
			obj.destroyed = true;
			if (obj is GameObject gone) {
				foreach (GameObject g in gone.Tree().ToArray()) {
					g.destroyed = true;
					g.components.ForEach(c => c.destroyed = true);
					SceneManager.objects.Remove(g);
				}
				gone.transform.parent = null;
			}
		}

		public static void DontDestroyOnLoad(GameObject target) {
			foreach (GameObject g in target.Tree()) g.kept = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object => SceneManager.Active().SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) {
			this.name = name;
			transform = Add(new Transform());
			SceneManager.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) { activeSelf = value; }

		T Add<T>(T component) where T : Component {
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		// Awake comes at once, except while a scene is built: then it waits until all its objects exist.
		public T AddComponent<T>() where T : Component, new() {
			T component = Add(new T());
			if (!SceneManager.building && SceneManager.objects.Contains(this) && activeInHierarchy) SceneManager.Send(component, "Awake");
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		/// <summary>
		/// This stub also searches inactive children, while Unity by default returns only
		/// components on active objects.
		/// </summary>
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).ToArray();
		internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Tree()));

		/// <summary>
		/// This stub matches exact names only, while Unity's Find also accepts a path with "/".
		/// </summary>
		public static GameObject Find(string name) => SceneManager.Active().FirstOrDefault(g => g.name == name);
		/// <summary>
		/// In this stub a tag that is not defined gives null, while Unity throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) => SceneManager.Active().FirstOrDefault(g => g.tag == tag);

		/// <summary>
		/// A method no component has is silently skipped here, while Unity by default logs an
		/// error.
		/// </summary>
		public void SendMessage(string methodName, object value) {
			foreach (Component c in components.ToArray()) SceneManager.Send(c, methodName, value);
		}

		internal GameObject Copy(Transform parent) {
			GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			// A component copy is shallow, so references to objects inside the copied tree still
			// point at the original, while Unity remaps them to the copies.
			foreach (Component c in components.Where(c => !(c is Transform))) copy.Add((Component)c.Copy()).Fresh();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Copy(copy.transform);
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		internal virtual void Fresh() { }
	}

	// Position and scale only; a child's position is its parent's plus its own local one.
	public class Transform : Component {
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 position {
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public void Translate(Vector3 translation) { position += translation; }
	}

	public class MonoBehaviour : Component {
		internal bool started;
		internal List<Routine> routines = new List<Routine>();

		internal override void Fresh() {
			started = false;
			routines = new List<Routine>();
		}

		// The first step runs at once; the rest after the Update of the frame where its wait is over,
		// or once that frame is drawn for a wait for its end.
		public void StartCoroutine(string methodName) {
			Routine routine = new Routine { name = methodName, steps = (IEnumerator)SceneManager.Send(this, methodName) };
			if (routine.Step()) routines.Add(routine);
		}

		public void StopCoroutine(string methodName) { routines.RemoveAll(r => r.name == methodName); }

		internal void RunRoutines(bool endOfFrame) {
			foreach (Routine r in routines.ToArray()) {
				if (r.endOfFrame == endOfFrame && Time.time >= r.resume && !r.Step()) routines.Remove(r);
			}
		}
	}

	class Routine {
		internal string name;
		internal IEnumerator steps;
		internal float resume;
		internal bool endOfFrame => steps.Current is WaitForEndOfFrame;

		internal bool Step() {
			if (!steps.MoveNext()) return false;
			resume = Time.time + ((steps.Current as WaitForSeconds)?.seconds ?? 0);
			return true;
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 up => new Vector2(0, 1);
		public static Vector2 right => new Vector2(1, 0);
		public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color Lerp(Color from, Color to, float t) {
			t = Mathf.Clamp(t, 0, 1);
			return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}

	public struct Bounds {
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	public class Sprite : Object {
		public Vector2 size;
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
		public Bounds bounds => new Bounds(transform.position, new Vector3(sprite.size.x * transform.localScale.x, sprite.size.y * transform.localScale.y, 0));
	}

	public class Camera : Component {
		public float orthographicSize = 5;
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
		public float aspect => (float)Screen.width / Screen.height;

		public Vector3 ViewportToWorldPoint(Vector3 p) => new Vector3(transform.position.x + (2 * p.x - 1) * aspect * orthographicSize, transform.position.y + (2 * p.y - 1) * orthographicSize, p.z);
		public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
	}

	public class AudioClip : Object { }

	public class AudioSource : Component {
		public AudioClip clip;
		public AudioClip lastPlayed;
		public void Play() { lastPlayed = clip; }
	}

	public class Collider2D : Component { }

	public static class Random {
		static readonly System.Random generator = new System.Random();
		public static int Range(int min, int max) => generator.Next(min, max);
		public static float Range(float min, float max) => min + (max - min) * (generator.Next(0x1000001) / (float)0x1000000);
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Abs(float f) => Math.Abs(f);
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Screen {
		public static int width = 480, height = 800;
	}

	// What the device's touch screen and keys deliver; the host sets it for the frames it runs.
	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
	}

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape }

	public static class Application {
		public static bool hasQuit;
		public static int loadedLevel => SceneManager.loadedLevel;
		public static string loadedLevelName => SceneManager.scenes[loadedLevel].name;
		public static void LoadLevel(string name) { LoadLevel(SceneManager.scenes.FindIndex(s => s.name == name)); }
		public static void LoadLevel(int index) { SceneManager.pending = index; }
		public static void Quit() { hasQuit = true; }
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		/// <summary>
		/// Values live only in memory for this run, while Unity's are saved between runs.
		/// </summary>
		public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	// Stand-in for the sign-in service behind Social: nothing is sent; what was asked is remembered.
	public static class Social {
		public static readonly LocalUser localUser = new LocalUser();
		public static readonly List<string> achievements = new List<string>();
		public static readonly List<string> scores = new List<string>();
		/// <summary>
		/// The callback is never called here, while Unity's Social reports the result through it.
		/// </summary>
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { achievements.Add(achievementID); }
		public static void ReportScore(long score, string board, Action<bool> callback) { scores.Add(board + " " + score); }
	}
}

namespace UnityEngine.SocialPlatforms {
	public class LocalUser {
		public bool authenticateAsked;
		public void Authenticate(Action<bool> callback) { authenticateAsked = true; }
	}
}

namespace UnityEngine.UI {
	public class Image : Component {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Text : Component {
		public string text = "";
		public Color color = new Color(1, 1, 1, 1);
	}
}
