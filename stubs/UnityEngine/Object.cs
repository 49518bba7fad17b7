// Stand-in for Unity's engine (not Unity): objects, game objects, components, transforms and
// behaviours, with only the members that the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		private string objectName;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return o != null;
		}

		public override bool Equals(object o) {
			return base.Equals(o);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static Object Instantiate(Object original) {
			GameObject go = original as GameObject;
			if (go == null)
				return (Object)original.MemberwiseClone();
			return Instantiate(go, go.transform.position, go.transform.rotation);
		}

		// Copies a game object with its children and components, at the root; Awake runs on the copy.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = Copy((GameObject)original, null);
			copy.transform.localPosition = position;
			copy.transform.rotation = rotation;
			EngineHost.Awaken(copy);
			return copy;
		}

		private static GameObject Copy(GameObject original, Transform parent) {
			GameObject copy = new GameObject(original.name);
			copy.activeSelf = original.activeSelf;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.rotation = original.transform.rotation;
			foreach (Component c in original.components) {
				if (c is Transform || c.destroyed)
					continue;
				// Fields that point at objects inside the original still point at the originals
				// here, unlike Unity, which redirects references within the copied hierarchy to
				// the copies.
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				MonoBehaviour b = clone as MonoBehaviour;
				if (b != null) {
					b.awoken = false;
					b.started = false;
				}
				copy.Attach(clone);
			}
			foreach (Transform child in original.transform)
				Copy(child.gameObject, copy.transform);
			return copy;
		}

		// The object goes at the end of the frame; a game object takes its children with it.
		public static void Destroy(Object obj) {
			// A component or any other non-GameObject is ignored in this stub, unlike Unity, which
			// removes it.
			if (obj is GameObject)
				EngineHost.pendingDestroys.Add((GameObject)obj);
		}

		public static void DestroyImmediate(Object obj) {
			// As with Destroy, anything but a GameObject is ignored here, where Unity would remove
			// it.
			EngineHost.DestroyNow(obj as GameObject);
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();

		public Transform transform { get; private set; }
		public bool activeSelf { get; internal set; }

		public GameObject(string name) {
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			EngineHost.objects.Add(this);
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active {
			get { return activeInHierarchy; }
		}

		public AudioSource audio {
			get { return GetComponent<AudioSource>(); }
		}

		public void SetActive(bool value) {
			activeSelf = value;
			// Only Awake is sent here; Unity also sends OnEnable and OnDisable when the active
			// state changes.
			EngineHost.Awaken(this);
		}

		public T AddComponent<T>() where T : Component {
			T component = (T)Activator.CreateInstance(typeof(T));
			component.gameObject = this;
			// As Unity's serializer does, public arrays and lists left null start empty.
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (f.GetValue(component) != null)
					continue;
				if (f.FieldType.IsArray)
					f.SetValue(component, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(component, Activator.CreateInstance(f.FieldType));
			}
			Attach(component);
			EngineHost.Awaken(this);
			return component;
		}

		internal void Attach(Component component) {
			components.Add(component);
			if (component is MonoBehaviour)
				EngineHost.behaviours.Add((MonoBehaviour)component);
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (!c.destroyed && c is T)
					return (T)(object)c;
			}
			return default(T);
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (!c.destroyed && c is T)
					found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		// Finds an active object by name.
		public static GameObject Find(string name) {
			foreach (GameObject go in EngineHost.objects) {
				if (!go.destroyed && go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		public void SendMessage(string methodName) {
			Send(methodName, new object[0]);
		}

		public void SendMessage(string methodName, object value) {
			Send(methodName, new object[] { value });
		}

		private void Send(string methodName, object[] args) {
			// A name that no component has is silently dropped here, while Unity by default logs
			// an error for a message with no receiver.
			foreach (Component c in components.ToArray()) {
				MethodInfo m = EngineHost.FindMethod(c.GetType(), methodName, args.Length);
				if (m != null)
					EngineHost.Invoke(m, c, args);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	// The world position is the parent's plus the local one; rotation is kept but not applied.
	public class Transform : Component, IEnumerable {
		private Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion rotation;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		// Setting the parent keeps the world position.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = world;
				EngineHost.Awaken(gameObject);
			}
		}

		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken;
		internal bool started;

		// Runs the routine at once up to its first yield.
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine coroutine = new Coroutine(this, routine);
			EngineHost.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public Coroutine StartCoroutine(string methodName) {
			MethodInfo m = EngineHost.FindMethod(GetType(), methodName, 0);
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public void StopAllCoroutines() {
			foreach (Coroutine c in EngineHost.coroutines) {
				if (c.owner == this)
					c.done = true;
			}
		}
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal bool done;
		private IEnumerator routine;
		private object waitingOn;
		private int frameYielded;
		private float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}

		internal bool Ready(bool endOfFrame) {
			if (waitingOn is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || frameYielded == EngineHost.frameCount)
				return false;
			if (waitingOn is Coroutine)
				return ((Coroutine)waitingOn).done;
			return Time.time >= resumeAt;
		}

		internal void Step() {
			try {
				if (!routine.MoveNext()) {
					done = true;
					return;
				}
			} catch (Exception e) {
				EngineHost.Report(e);
				done = true;
				return;
			}
			waitingOn = routine.Current;
			frameYielded = EngineHost.frameCount;
			resumeAt = waitingOn is WaitForSeconds ? Time.time + ((WaitForSeconds)waitingOn).seconds : 0;
		}
	}

	public sealed class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame {
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored here; Unity adds the required component when a component with this
		/// attribute is added.
		/// </summary>
		public RequireComponent(Type type) {
		}
	}
}
