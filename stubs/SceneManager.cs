// Stand-in for Unity's player loop (part of the engine stand-in): the scenes the host registers in
// build order, the objects in play, the messages sent to scripts by name and the frames the host runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement {

	public static class SceneManager {
		public const float step = 0.02f;
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static bool building, drawn;
		internal static int? pending;
		internal static int loadedLevel;

		public static void Register(string name, Action build) { scenes.Add((name, build)); }

		// A prefab is kept out of the scene until it is instantiated.
		public static GameObject Prefab(GameObject prefab) {
			foreach (GameObject g in prefab.Tree()) objects.Remove(g);
			return prefab;
		}

		// A fresh start: no scenes, no objects, time at 0, no input.
		public static void Reset() {
			foreach (GameObject g in objects.ToArray()) Object.Destroy(g);
			scenes.Clear();
			pending = null;
			Time.time = 0;
			Time.timeScale = 1;
			Input.touches = new Touch[0];
			Input.keysDown.Clear();
			Application.hasQuit = false;
		}

		// One frame: Start, FixedUpdate (unless time stands still), the host's input, Update, coroutines,
		// the drawing, coroutines that wait for the frame's end, then a requested load.
		public static void Frame(Action input = null) {
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			MonoBehaviour[] scripts = Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour s in scripts.Where(s => !s.started)) {
				s.started = true;
				Send(s, "Start");
			}
			if (Time.timeScale != 0) {
				foreach (MonoBehaviour s in scripts) Send(s, "FixedUpdate");
			}
			input?.Invoke();
			foreach (MonoBehaviour s in scripts) Send(s, "Update");
			foreach (MonoBehaviour s in scripts) s.RunRoutines(false);
			drawn = true;
			foreach (MonoBehaviour s in scripts) s.RunRoutines(true);
			drawn = false;
			if (pending != null) Load(pending.Value);
		}

		// OnLevelWasLoaded goes to the scripts that lived through the load; the new scene's own have just had Awake.
		static void Load(int index) {
			pending = null;
			foreach (GameObject g in objects.Where(g => !g.kept).ToArray()) Object.Destroy(g);
			Component[] survivors = objects.SelectMany(g => g.components).ToArray();
			loadedLevel = index;
			int first = objects.Count;
			building = true;
			scenes[index].build();
			building = false;
			Awake(objects.Skip(first).ToArray());
			foreach (Component c in survivors) Send(c, "OnLevelWasLoaded", index);
		}

		internal static void Awake(params GameObject[] created) {
			foreach (GameObject g in created.Where(g => g.activeInHierarchy)) {
				foreach (Component c in g.components.ToArray()) Send(c, "Awake");
			}
		}

		internal static IEnumerable<GameObject> Active() => objects.Where(g => g.activeInHierarchy);

		// Calls the script's method of that name, private ones too, if it has one and is not destroyed.
		internal static object Send(Component target, string method, params object[] args) {
			MethodInfo m = target == null ? null : target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args.Take(m.GetParameters().Length).ToArray(), null);
		}
	}
}
