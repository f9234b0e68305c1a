// Stand-in for the Unity engine (UnityEngine): a plain in-memory scene of GameObjects, components and
// transforms, with no rendering, physics or editor. StandIn.PlayFrame plays the engine's frame and
// StandIn.DrawGizmos the editor's gizmo pass; both call the engine's messages by name, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public string name { get; set; }
		public HideFlags hideFlags { get; set; }

		/// <summary>
		/// Destroyed objects compare equal to null, as in Unity.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object ? this == (Object)other : false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Clones the whole GameObject of a component, children too, and returns the clone of what was passed.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var copies = new Dictionary<Object, Object>();
			var clone = source.CloneInto(null, copies);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = position;
			clone.transform.localRotation = rotation;
			foreach (var c in copies.Values) {
				if (c is Component) StandIn.Send(c, "Awake");
			}
			return copies[original];
		}

		public static void Destroy(Object obj)
		{
			DestroyImmediate(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			var go = obj as GameObject;
			if (obj.destroyed) return;
			if (go == null) {
				obj.destroyed = true;
				return;
			}
			for (int i = go.transform.childCount - 1; i >= 0; --i) DestroyImmediate(go.transform.GetChild(i).gameObject);
			go.transform.parent = null;
			StandIn.Scene.Remove(go);
			go.destroyed = true;
			foreach (var c in go.components) {
				StandIn.Send(c, "OnDestroy");
				c.destroyed = true;
			}
		}

		/// <summary>
		/// Every component of type T on an active object.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (var go in StandIn.Scene.ToArray()) {
				if (go.activeInHierarchy) found.AddRange(go.GetComponents<T>());
			}
			return found.ToArray();
		}

		/// <summary>
		/// No scene is ever loaded here, so there is nothing to keep.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			StandIn.Scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			active = value;
		}

		/// <summary>
		/// Null List fields are set to empty lists, as Unity's serializer does, then Awake runs.
		/// </summary>
		public T AddComponent<T>() where T : Component
		{
			var c = (T)Add(typeof(T));
			foreach (var f in StandIn.SerializedFields(typeof(T))) {
				if (f.GetValue(c) == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) {
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
			}
			StandIn.Send(c, "Awake");
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			var all = GetComponents<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponents<T>() where T : class
		{
			var found = new List<T>();
			foreach (var c in components) {
				if (c is T) found.Add(c as T);
			}
			return found.ToArray();
		}

		private Component Add(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		internal GameObject CloneInto(Transform parent, Dictionary<Object, Object> copies)
		{
			var clone = new GameObject(name);
			clone.active = active;
			clone.hideFlags = hideFlags;
			clone.transform.parent = parent;
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			copies[this] = clone;
			copies[transform] = clone.transform;
			for (int i = 1; i < components.Count; ++i) {
				var c = clone.Add(components[i].GetType());
				foreach (var f in StandIn.SerializedFields(c.GetType())) f.SetValue(c, f.GetValue(components[i]));
				copies[components[i]] = c;
			}
			for (int i = 0; i < transform.childCount; ++i) transform.GetChild(i).gameObject.CloneInto(clone.transform, copies);
			return clone;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Collider2D : Behaviour
	{
	}

	public class Renderer : Behaviour
	{
	}

	/// <summary>
	/// A parent's position and rotation are added to the local ones; its rotation and scale do not turn or scale them.
	/// </summary>
	public class Transform : Component
	{
		private Transform _parent;
		private List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get { return _parent; }
			set {
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : Quaternion.Euler(parent.rotation.eulerAngles + localRotation.eulerAngles); }
			set { localRotation = parent == null ? value : Quaternion.Euler(value.eulerAngles - parent.rotation.eulerAngles); }
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		/// <summary>
		/// t is clamped to 0..1.
		/// </summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = t < 0 ? 0 : t > 1 ? 1 : t;
			return a + (b - a) * t;
		}

		public override string ToString()
		{
			return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")";
		}
	}

	/// <summary>
	/// Kept as Euler angles in degrees, each within 0..360.
	/// </summary>
	public struct Quaternion
	{
		private Vector3 angles;

		public static Quaternion identity { get { return new Quaternion(); } }
		public Vector3 eulerAngles { get { return angles; } }

		public static Quaternion Euler(Vector3 euler)
		{
			var q = new Quaternion();
			q.angles = new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z));
			return q;
		}

		private static float Wrap(float a)
		{
			return (a % 360 + 360) % 360;
		}
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random
	{
		private static System.Random rng = new System.Random();

		/// <summary>
		/// Either bound may be the larger; both are included.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (float)rng.NextDouble() * (max - min);
		}

		/// <summary>
		/// max is excluded.
		/// </summary>
		public static int Range(int min, int max)
		{
			return rng.Next(min, max);
		}
	}

	public enum Space { World, Self }

	public enum HideFlags { None }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeFieldAttribute : Attribute
	{
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Takes PNG or JPEG data and the size in its header; other bytes leave the texture as it was.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') {
				width = BigEndian(data, 16, 4);
				height = BigEndian(data, 20, 4);
				return true;
			}
			// JPEG: walk the segments to a start-of-frame marker (C0 to CF but for C4, C8 and CC).
			for (int i = 2; data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length && data[i] == 0xFF; i += 2 + BigEndian(data, i + 2, 2)) {
				int m = data[i + 1];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) {
					height = BigEndian(data, i + 5, 2);
					width = BigEndian(data, i + 7, 2);
					return true;
				}
			}
			return false;
		}

		private static int BigEndian(byte[] data, int start, int count)
		{
			int v = 0;
			for (int i = start; i < start + count; ++i) v = (v << 8) | data[i];
			return v;
		}
	}

	public enum RuntimePlatform { Android, IPhonePlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isEditor = false;
		public static bool isPlaying = true;
	}

	public static class Time
	{
		public static float timeScale = 1;
	}

	public enum AndroidActivityIndicatorStyle { DontShow, Small }

	public static class Handheld
	{
		public static AndroidActivityIndicatorStyle style { get; private set; }
		public static bool indicatorShown { get; private set; }

		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle value) { style = value; }
		public static void StartActivityIndicator() { indicatorShown = true; }
		public static void StopActivityIndicator() { indicatorShown = false; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
	}

	public static class Gizmos
	{
		/// <summary>
		/// Each line drawn, as its two ends; StandIn.DrawGizmos clears it first.
		/// </summary>
		public static readonly List<Vector3[]> lines = new List<Vector3[]>();

		public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(new[] { from, to }); }
	}

	/// <summary>
	/// The engine's and the editor's own part, which the tests and the example play.
	/// </summary>
	public static class StandIn
	{
		internal static readonly List<GameObject> Scene = new List<GameObject>();
		private static readonly HashSet<Component> started = new HashSet<Component>();

		/// <summary>
		/// One frame: Start once for components not yet started, then Update, on every active object.
		/// </summary>
		public static void PlayFrame()
		{
			var live = new List<Component>();
			foreach (var go in Scene.ToArray()) {
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components) {
					var b = c as Behaviour;
					if (b == null || b.enabled) live.Add(c);
				}
			}
			foreach (var c in live) {
				if (started.Add(c)) Send(c, "Start");
			}
			foreach (var c in live) {
				if (!c.destroyed && c.gameObject.activeInHierarchy) Send(c, "Update");
			}
		}

		/// <summary>
		/// The editor's gizmo pass: OnDrawGizmos on every object, into a cleared Gizmos.lines.
		/// </summary>
		public static void DrawGizmos()
		{
			Gizmos.lines.Clear();
			foreach (var go in Scene.ToArray()) {
				foreach (var c in go.components) Send(c, "OnDrawGizmos");
			}
		}

		/// <summary>
		/// Empties the scene and puts the settings back to their defaults.
		/// </summary>
		public static void Reset()
		{
			foreach (var go in Scene.ToArray()) {
				if (go.transform.parent == null) Object.DestroyImmediate(go);
			}
			started.Clear();
			Gizmos.lines.Clear();
			Handheld.StopActivityIndicator();
			Time.timeScale = 1;
			Application.platform = RuntimePlatform.Android;
			Application.isEditor = false;
			Application.isPlaying = true;
		}

		/// <summary>
		/// Calls a message method by name, private ones and those of base classes too.
		/// </summary>
		internal static void Send(Object target, string message)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType) {
				var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) {
					try {
						m.Invoke(target, null);
					} catch (TargetInvocationException e) {
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
					return;
				}
			}
		}

		/// <summary>
		/// The fields Unity serializes: public ones and those marked [SerializeField], below the engine's own types.
		/// </summary>
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeFieldAttribute), false))) yield return f;
				}
			}
		}
	}
}
