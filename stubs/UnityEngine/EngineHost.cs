// Stand-in for Unity's engine (not Unity): the frame loop and messages. The public calls of
// EngineHost are the host's, not Unity's: the start and the tests drive the game through them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class EngineHost {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<GameObject> pendingDestroys = new List<GameObject>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static int frameCount;
		internal static float screenWidth = 480;
		internal static float screenHeight = 320;

		// Host call: one frame in Unity's order.
		public static void RunFrame() {
			Input.heldFrames = Input.held ? Input.heldFrames + 1 : 0;
			List<MonoBehaviour> live = behaviours.FindAll(Runs);
			foreach (MonoBehaviour b in live) {
				if (!b.started && Runs(b)) {
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in live) {
				if (b.started && Runs(b))
					Call(b, "Update");
			}
			ResumeCoroutines(false);
			foreach (MonoBehaviour b in live) {
				if (b.started && Runs(b))
					Call(b, "LateUpdate");
			}
			ResumeCoroutines(true);
			foreach (GameObject go in pendingDestroys.ToArray())
				DestroyNow(go);
			pendingDestroys.Clear();
			behaviours.RemoveAll(b => b.destroyed);
			Time.time += Time.deltaTime;
			frameCount++;
		}

		// Host call: the mouse position on the screen, and whether its left button is held.
		public static void SetMouse(Vector3 position, bool pressed) {
			Input.mousePosition = position;
			Input.held = pressed;
		}

		// Host call.
		public static void SetScreenSize(float width, float height) {
			screenWidth = width;
			screenHeight = height;
		}

		// Host call: Resources.Load finds the object under this path.
		public static void RegisterPrefab(string path, GameObject prefab) {
			prefabs[path] = prefab;
		}

		// Host call.
		public static void SeedRandom(int seed) {
			Random.generator = new System.Random(seed);
		}

		// Host call: OnApplicationQuit on every behaviour, then every object is destroyed.
		public static void EndRun() {
			foreach (MonoBehaviour b in behaviours.FindAll(x => x.awoken))
				Call(b, "OnApplicationQuit");
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null)
					DestroyNow(go);
			}
		}

		// Host call for tests: drops every object, coroutine, the input and the clock, with no messages.
		public static void Reset() {
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			prefabs.Clear();
			SetMouse(Vector3.zero, false);
			Input.heldFrames = 0;
			Time.time = 0;
			frameCount = 0;
		}

		private static bool Runs(MonoBehaviour b) {
			return !b.destroyed && b.awoken && b.gameObject.activeInHierarchy;
		}

		private static void ResumeCoroutines(bool endOfFrame) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.owner.destroyed)
					c.done = true;
				if (!c.done && c.Ready(endOfFrame))
					c.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		// Awake on each component not yet awake, once the object is active in the hierarchy.
		internal static void Awaken(GameObject go) {
			if (go.destroyed || !go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.awoken && !b.destroyed) {
					b.awoken = true;
					Call(b, "Awake");
				}
			}
			foreach (Transform child in go.transform)
				Awaken(child.gameObject);
		}

		internal static void DestroyNow(GameObject go) {
			if (go == null)
				return;
			foreach (Transform child in go.transform)
				DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.awoken)
					Call(b, "OnDestroy");
				c.destroyed = true;
			}
			go.destroyed = true;
			if (go.transform.parent != null)
				go.transform.parent.children.Remove(go.transform);
			objects.Remove(go);
		}

		// A message is found by name at any visibility; the most derived declaration is taken.
		internal static MethodInfo FindMethod(Type type, string name, int parameters) {
			for (; type != null; type = type.BaseType) {
				foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length == parameters)
						return m;
				}
			}
			return null;
		}

		private static void Call(MonoBehaviour b, string message) {
			MethodInfo m = FindMethod(b.GetType(), message, 0);
			if (m != null)
				Invoke(m, b, null);
		}

		// As in Unity, an exception is printed and the frame goes on.
		internal static void Invoke(MethodInfo m, object target, object[] args) {
			try {
				m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
			}
		}

		internal static void Report(Exception e) {
			Console.Error.WriteLine(e);
		}
	}
}
