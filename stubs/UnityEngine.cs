// Stand-in for the 2D game engine (UnityEngine): a plain stand-in, not the engine. It keeps one flat
// scene of objects, calls the scripts' lifecycle methods, runs coroutines frame by frame, and prints
// log lines and played sounds to stdout. It renders nothing and plays no audio. EngineHost is the
// host's part that the example calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object equals null, as the engine's objects do.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj) { EngineHost.destroy(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			((obj as Component)?.gameObject ?? (GameObject)obj).kept = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			return EngineHost.objects.Where(g => g.active).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		}

		// Copies the object (or the component's object) with all its components; the copy starts as
		// active as the original.
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			GameObject copy = new GameObject(source.name + "(Clone)") { active = false };
			copy.components.Clear();
			foreach (Component component in source.components) {
				Component clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour behaviour) {
					behaviour.awoken = behaviour.started = false;
				}
				copy.components.Add(clone);
			}
			copy.SetActive(source.active);
			return original is GameObject ? (T)(Object)copy : (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, kept;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			EngineHost.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }

		/// <summary>
		/// Only a whole name matches here, while Unity's Find also takes a path through parent
		/// objects separated by slashes.
		/// </summary>
		public static GameObject Find(string name)
		{
			return EngineHost.objects.FirstOrDefault(g => g.active && g.name == name);
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T>() where T : Component
		{
			T component = (T)Activator.CreateInstance(typeof(T));
			component.gameObject = this;
			component.name = name;
			components.Add(component);
			if (component is MonoBehaviour behaviour && active && !EngineHost.loading) {
				EngineHost.enable(behaviour);
			}
			return component;
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			if (!value) {
				foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) EngineHost.disable(behaviour);
			}
			active = value;
			if (value) {
				foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) EngineHost.enable(behaviour);
			}
		}

		// Calls the named method, of any access, on each behaviour; a method that returns an
		// IEnumerator is started as a coroutine.
		public void SendMessage(string methodName)
		{
			bool received = false;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) {
				received |= EngineHost.call(behaviour, methodName);
			}
			if (!received) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			return EngineHost.start(this, (IEnumerator)EngineHost.method(GetType(), methodName).Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName) { EngineHost.stop(c => ReferenceEquals(c.owner, this) && c.name == methodName); }
		public void StopAllCoroutines() { EngineHost.stop(c => ReferenceEquals(c.owner, this)); }
	}

	public class Transform : Component
	{
		public Vector3 position, eulerAngles, localScale = new Vector3(1, 1, 1);
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0);

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
	}

	public struct Bounds { public Vector3 size; }
	public class Sprite : Object { public Bounds bounds; }
	public class Renderer : Component { public bool enabled = true; }
	public class SpriteRenderer : Renderer { public Sprite sprite; }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		/// <summary>
		/// Gives the first camera on any active object; Unity's Camera.main instead looks for an
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size, where Unity reports the real screen or window size.
		/// </summary>
		public static int width = 1080, height = 1920;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		internal static int frameCount;
		internal static double now;
	}

	public static class Input
	{
		internal static bool held, down, up;
		/// <summary>
		/// The button number is ignored, so every button reads the one finger, unlike Unity, which
		/// tracks each button apart.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return down; }
		public static bool GetMouseButtonUp(int button) { return up; }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
		/// <summary>
		/// The maximum is never returned here, while Unity's float Range can return it.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Mathf
	{
		public static float Abs(float value) { return Math.Abs(value); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
	}

	public static class Application
	{
		// Mobile players run at 30 frames a second unless told otherwise.
		public static int targetFrameRate = 30;
		public static string persistentDataPath = ".";
		/// <summary>
		/// Always 0 here, and LoadLevel ignores its level: it only flags that the one scene is
		/// rebuilt at the end of the current frame, where Unity loads the level it is given.
		/// </summary>
		public static int loadedLevel { get { return 0; } }
		public static void LoadLevel(int level) { EngineHost.loadPending = true; }
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class AudioClip : Object { }

	// Clips are blank and have no length: a source plays until it is stopped.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			if (!AudioListener.pause) {
				Console.WriteLine("sound: " + clip.name);
			}
		}

		public void Stop() { isPlaying = false; }
	}

	public static class Resources
	{
		/// <summary>
		/// Any path gives a new blank object named after the path; Unity returns null when no asset
		/// is found there.
		/// </summary>
		public static T Load<T>(string path) where T : Object, new() { return new T { name = path }; }
	}

	public enum TextureFormat { RGB24 }
	public enum TextAnchor { LowerCenter }

	public struct Rect
	{
		/// <summary>
		/// The values are dropped; this Rect keeps no fields.
		/// </summary>
		public Rect(float x, float y, float width, float height) { }
	}

	// A texture with a size and no pixels.
	public class Texture2D : Object
	{
		public readonly int width, height;
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
		/// <summary>
		/// Copies nothing, unlike Unity, which reads the screen's pixels into the texture; Apply
		/// likewise does nothing here.
		/// </summary>
		public void ReadPixels(Rect source, int x, int y) { }
		public void Apply() { }
	}

	public class GUIStyle { }

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
	}

	/// <summary>
	/// The host's part: loads a scene from the method that builds it, puts the finger down or up,
	/// and runs frames (Start, Update, coroutines, end of frame, then a pending LoadLevel).
	/// </summary>
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static Action scene;
		static bool finger;
		internal static bool loading, loadPending;

		// A new start of the program: nothing is kept from before.
		public static void Load(Action build)
		{
			scene = build;
			finger = Input.held = false;
			load(true);
		}

		public static void Touch(bool down) { finger = down; }

		public static void Frame()
		{
			// Every frame lasts exactly 1 / targetFrameRate, about 0.033 seconds at 30, where
			// Unity's deltaTime is the real time since the last frame.
			Time.deltaTime = 1f / Application.targetFrameRate;
			Time.now += Time.deltaTime;
			Time.frameCount++;
			Input.down = finger && !Input.held;
			Input.up = !finger && Input.held;
			Input.held = finger;

			startAll();
			foreach (MonoBehaviour behaviour in running()) {
				if (behaviour.started && alive(behaviour)) call(behaviour, "Update");
			}
			resume(c => !(c.wait is WaitForEndOfFrame));
			resume(c => c.wait is WaitForEndOfFrame);

			if (loadPending) {
				loadPending = false;
				load(false);
			}
		}

		// Every object but those kept by DontDestroyOnLoad is destroyed, newest first, and the scene
		// is built again; Awake and OnEnable follow the build, and Start comes before the first Update.
		static void load(bool all)
		{
			foreach (GameObject g in Enumerable.Reverse(objects.ToArray())) {
				if (all || !g.kept) destroy(g);
			}
			loading = true;
			try { scene(); } finally { loading = false; }
			foreach (GameObject g in objects.Where(g => g.active).ToArray()) {
				foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray()) enable(behaviour);
			}
			startAll();
		}

		static MonoBehaviour[] running()
		{
			return objects.Where(g => g.active).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
		}

		// An earlier callback of the same frame may have destroyed or deactivated it.
		static bool alive(MonoBehaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.gameObject.active && behaviour.enabled;
		}

		static void startAll()
		{
			foreach (MonoBehaviour behaviour in running()) {
				if (behaviour.started || !behaviour.awoken || !alive(behaviour)) continue;
				behaviour.started = true;
				call(behaviour, "Start");
			}
		}

		internal static void enable(MonoBehaviour behaviour)
		{
			if (!behaviour.awoken) {
				behaviour.awoken = true;
				call(behaviour, "Awake");
			}
			if (behaviour.enabled) call(behaviour, "OnEnable");
		}

		internal static void disable(MonoBehaviour behaviour)
		{
			if (behaviour.awoken && behaviour.enabled) call(behaviour, "OnDisable");
			stop(c => ReferenceEquals(c.owner, behaviour));
		}

		// A game object's behaviours get OnDisable, then OnDestroy when they have woken.
		internal static void destroy(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject g) {
				if (g.active) g.SetActive(false);
				foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToArray()) call(behaviour, "OnDestroy");
				g.components.ForEach(c => c.destroyed = true);
				objects.Remove(g);
			} else if (obj is Component component) {
				if (component is MonoBehaviour behaviour && component.gameObject.active) disable(behaviour);
				component.gameObject.components.Remove(component);
			}
			obj.destroyed = true;
		}

		internal static MethodInfo method(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (!methods.TryGetValue(key, out found)) {
				methods[key] = found = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			}
			return found;
		}

		// An exception in a callback is logged and the frame goes on.
		internal static bool call(MonoBehaviour behaviour, string name)
		{
			MethodInfo found = method(behaviour.GetType(), name);
			if (found == null) return false;
			try {
				if (found.Invoke(behaviour, null) is IEnumerator routine) behaviour.StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		// A coroutine runs to its first yield at once.
		internal static Coroutine start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine, name = name };
			coroutines.Add(coroutine);
			step(coroutine);
			return coroutine;
		}

		internal static void stop(Func<Coroutine, bool> which)
		{
			foreach (Coroutine coroutine in coroutines.Where(which).ToArray()) {
				coroutine.done = true;
				coroutines.Remove(coroutine);
			}
		}

		static void step(Coroutine coroutine)
		{
			try {
				if (!coroutine.routine.MoveNext()) coroutine.done = true;
			} catch (Exception e) {
				Debug.LogError(e);
				coroutine.done = true;
			}
			if (coroutine.done) {
				coroutines.Remove(coroutine);
				return;
			}
			coroutine.wait = coroutine.routine.Current;
			coroutine.frame = Time.frameCount;
			if (coroutine.wait is WaitForSeconds seconds) coroutine.until = Time.now + seconds.seconds;
		}

		// null or 0 waits a frame, WaitForSeconds that long, a Coroutine until it ends.
		static void resume(Func<Coroutine, bool> phase)
		{
			foreach (Coroutine coroutine in coroutines.Where(phase).ToArray()) {
				bool ready = coroutine.wait is Coroutine other ? other.done
					: coroutine.wait is WaitForSeconds ? Time.now >= coroutine.until - 1e-4
					: coroutine.wait is WaitForEndOfFrame || Time.frameCount > coroutine.frame;
				if (!coroutine.done && ready) step(coroutine);
			}
		}
	}
}
