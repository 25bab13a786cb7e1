// Stand-in for the Unity engine, which cannot be had here: only the members that the scripts, the
// example and the tests call, and the engine's duties they rely on. Engine does the player loop's and
// the editor's part. The scene is one global list, as Unity's is; physics knows a flat ground at y = 0.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0, 0);

		public static Vector2 operator * (Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);

		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		public static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		public override string ToString () => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			float half = angle * MathF.PI / 360;
			Vector3 a = axis.normalized * MathF.Sin(half);
			return new Quaternion(a.x, a.y, a.z, MathF.Cos(half));
		}

		/// <summary>Turns forward (+Z) to the given direction, keeping Y up: a yaw, then a pitch.</summary>
		public static Quaternion LookRotation (Vector3 forward) {
			Vector3 f = forward.normalized;
			float deg = 180 / MathF.PI;
			return AngleAxis(MathF.Atan2(f.x, f.z) * deg, Vector3.up) * AngleAxis(-MathF.Asin(f.y) * deg, Vector3.right);
		}

		/// <summary>Blends along the shorter way and normalizes the result; t is clamped to [0, 1].</summary>
		public static Quaternion Lerp (Quaternion a, Quaternion b, float t) {
			t = Math.Clamp(t, 0, 1);
			float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
			Quaternion q = new Quaternion(a.x + (s * b.x - a.x) * t, a.y + (s * b.y - a.y) * t, a.z + (s * b.z - a.z) * t, a.w + (s * b.w - a.w) * t);
			float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white => new Color(1, 1, 1, 1);
		public static Color green => new Color(0, 1, 0, 1);

		public override string ToString () => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public struct Bounds
	{
		public Vector3 center;
	}

	public struct RaycastHit
	{
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		/// <summary>The int form: the top is left out.</summary>
		public static int Range (int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
	}

	public static class Physics
	{
		/// <summary>Hits the ground at y = 0 when it lies along the ray within maxDistance.</summary>
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			return origin.y >= 0 && d.y < 0 && origin.y / -d.y <= maxDistance;
		}
	}

	public static class Gizmos
	{
		public static Color color;

		/// <summary>What the last gizmo pass drew, a line a shape.</summary>
		public static List<string> Drawn = new List<string>();

		public static void DrawSphere (Vector3 center, float radius) => Drawn.Add($"sphere {center} radius {radius} {color}");
		public static void DrawWireSphere (Vector3 center, float radius) => Drawn.Add($"wire sphere {center} radius {radius} {color}");
		public static void DrawCube (Vector3 center, Vector3 size) => Drawn.Add($"cube {center} size {size} {color}");
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object exists) => exists != null && !exists.destroyed;

		/// <summary>Copies a GameObject's name, tag, position and rotation into the scene.</summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject source = (GameObject)original;
			// Unlike Unity, which clones every component and child and keeps the original's active
			// state, this stub builds a bare new GameObject. The clone is therefore active even
			// when the original is inactive.
			GameObject clone = new GameObject(source.name + "(Clone)") { tag = source.tag };
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		/// <summary>
		/// Only a GameObject is ever removed when the delay runs out. A component passed here is
		/// dropped without effect, whereas Unity would remove it.
		/// </summary>
		public static void Destroy (Object obj, float t) => Engine.doomed.Add((obj, t));

		public static T FindObjectOfType<T> () where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		/// <summary>Components on active GameObjects, enabled or not.</summary>
		public static T[] FindObjectsOfType<T> () where T : Object =>
			Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>On an active object the new script wakes at once; on an inactive one, when it is activated.</summary>
		public T AddComponent<T> () where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			if (activeInHierarchy && component is MonoBehaviour script) {
				script.Wake();
			}
			return component;
		}

		public T GetComponent<T> () => components.OfType<T>().FirstOrDefault();

		public void SetActive (bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy) {
				Activated(value);
			}
		}

		private void Activated (bool on) {
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray()) {
				if (on) {
					script.Wake();
				}
				else if (script.enabled) {
					script.Send("OnDisable");
				}
			}
			foreach (Transform child in transform.children.Where(c => c.gameObject.activeSelf).ToArray()) {
				child.gameObject.Activated(on);
			}
		}

		/// <summary>
		/// Removal sends neither OnDisable nor OnDestroy, unlike Unity, which calls both on the
		/// scripts of a destroyed object.
		/// </summary>
		internal void Remove () {
			destroyed = true;
			Engine.objects.Remove(this);
			foreach (Transform child in transform.children) {
				child.gameObject.Remove();
			}
		}

		public static GameObject Find (string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);

		public static GameObject FindGameObjectWithTag (string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

		public static GameObject[] FindGameObjectsWithTag (string tag) => Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T> () => gameObject.GetComponent<T>();
	}

	/// <summary>World position and rotation; a child does not follow its parent.</summary>
	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		private Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public int childCount => children.Count;
		public Transform GetChild (int index) => children[index];

		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public void LookAt (Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
		public void LookAt (Transform target) => LookAt(target.position);
		public void Translate (Vector3 translation) => position = position + rotation * translation;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		private bool awoken;
		internal bool started;

		internal void Wake () {
			if (!awoken) {
				awoken = true;
				Send("Awake");
			}
			if (enabled) {
				Send("OnEnable");
			}
		}

		/// <summary>Calls the script's message method of that name, if it has one.</summary>
		internal void Send (string message) =>
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
	}

	public class Camera : Behaviour { }

	public class AudioListener : Behaviour { }

	public class AudioClip : Object { }

	public class Material : Object { }

	public class Renderer : Component
	{
		/// <summary>
		/// Unlike Unity, where reading material gives the renderer its own copy, this plain field
		/// returns the very object that was assigned.
		/// </summary>
		public Material material;
	}

	public class Animator : Behaviour
	{
		private Dictionary<string, int> integers = new Dictionary<string, int>();

		public void SetInteger (string name, int value) => integers[name] = value;
		public int GetInteger (string name) => integers.GetValueOrDefault(name);
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public string name;
		public float speed = 1;
	}

	/// <summary>Keeps its clips by name and which one plays; fades are instant.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> states = new List<AnimationState>();
		private string playing;

		public AnimationState this[string name] => states.Find(s => s.name == name);

		public void AddClip (AnimationClip clip, string newName) => states.Add(new AnimationState { name = newName });
		public void CrossFade (string animation, float fadeLength) => playing = animation;
		/// <summary>
		/// A queued clip starts only if nothing has played yet; otherwise it is dropped. Unity
		/// would play it after the current clip ends.
		/// </summary>
		public void PlayQueued (string animation) => playing ??= animation;
		public bool IsPlaying (string name) => playing == name;

		public IEnumerator GetEnumerator () => states.GetEnumerator();
	}

	public class Collider : Component
	{
		public Bounds bounds => new Bounds { center = transform.position };
	}

	public class CharacterController : Collider
	{
		public bool isGrounded { get; private set; }

		/// <summary>Moves by motion, but never below the ground at y = 0.</summary>
		public void Move (Vector3 motion) {
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0;
			transform.position = new Vector3(p.x, Math.Max(p.y, 0), p.z);
		}
	}

	/// <summary>The host's part: the player loop's frames and the editor's gizmo pass.</summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, float left)> doomed = new List<(Object, float)>();

		/// <summary>Each frame: due Destroy calls, then Start once, then Update, on active, enabled scripts.</summary>
		public static void Frames (int count, float deltaTime) {
			for (int frame = 0; frame < count; frame++) {
				Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
				doomed = doomed.Select(d => (d.obj, d.left - deltaTime)).ToList();
				foreach ((Object obj, float left) in doomed.Where(d => d.left <= 0)) {
					(obj as GameObject)?.Remove();
				}
				doomed.RemoveAll(d => d.left <= 0);
				MonoBehaviour[] scripts = Object.FindObjectsOfType<MonoBehaviour>();
				foreach (MonoBehaviour script in scripts.Where(s => !s.started && s.isActiveAndEnabled)) {
					script.started = true;
					script.Send("Start");
				}
				foreach (MonoBehaviour script in scripts.Where(s => s.isActiveAndEnabled)) {
					script.Send("Update");
				}
			}
		}

		public static void DrawGizmos () {
			Gizmos.Drawn.Clear();
			foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>()) {
				script.Send("OnDrawGizmos");
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		private static Scene active;

		public static Scene GetActiveScene () => active;

		/// <summary>Every object of the scene before goes; the named one is active, empty until the host builds it.</summary>
		public static void LoadScene (string sceneName) {
			// Unity finishes a LoadScene on the next frame and builds the new scene's objects.
			// This stub clears and renames at once and leaves the scene empty.
			foreach (GameObject obj in Engine.objects.ToArray()) {
				obj.Remove();
			}
			active.name = sceneName;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IDragHandler
	{
		void OnDrag (PointerEventData eventData);
	}

	public class PointerEventData
	{
		public Vector2 delta { get; set; }
	}
}
