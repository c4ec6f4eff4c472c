// Stand-in for the Unity engine (UnityEngine): objects, components, messages, coroutines, time,
// input, 2D collision and the few render and audio types the game calls, nothing more. There is
// no renderer or audio device: positions, colours and meshes are only held. Host, at the end, is
// the engine player's side: scene builders, the frame's input and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool gone => destroyed;

		public static void Destroy(Object obj) => obj.destroyed = true;

		/// <summary>False for null and for a destroyed object.</summary>
		public static implicit operator bool(Object obj) => obj != null && !obj.gone;
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public readonly Scene scene = Host.building;
		public readonly Transform transform;
		public int layer;

		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			scene?.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { name = name, gameObject = this };
			components.Add(component);
			// A scene's behaviours wake once the whole scene is built; others wake at once.
			if (Host.building == null && component is MonoBehaviour behaviour)
				Host.Send(behaviour, "Awake");
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject;

		internal override bool gone => destroyed || gameObject.destroyed;

		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) => new Coroutine(this, routine, null);

		public Coroutine StartCoroutine(string methodName) =>
			new Coroutine(this, (IEnumerator)Host.Method(GetType(), methodName).Invoke(this, null), methodName);

		/// <summary>Stops the coroutines this behaviour started by that method name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine coroutine in Host.coroutines)
				if (coroutine.owner == this && coroutine.methodName == methodName)
					coroutine.done = true;
		}
	}

	public class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal bool done;
		readonly IEnumerator routine;
		int frame;
		float wait;

		/// <summary>Runs at once up to the first yield.</summary>
		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			Host.coroutines.Add(this);
			Step();
		}

		void Step()
		{
			frame = Host.frameCount;
			done = !routine.MoveNext();
			wait = !done && routine.Current is WaitForSeconds seconds ? seconds.seconds : 0f;
		}

		/// <summary>
		/// Once a frame: a coroutine of a destroyed object ends; one that stepped this frame, waits
		/// out its seconds or waits on an unfinished coroutine stays where it is.
		/// </summary>
		internal void Resume()
		{
			if (!owner)
				done = true;
			if (done || frame == Host.frameCount || routine.Current is Coroutine inner && !inner.done || (wait -= Time.deltaTime) > 0f)
				return;
			Step();
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => rotation * new Vector3(0f, 0f, 1f);

		/// <summary>Rotates about the object's own axes.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle) => rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}
	}

	public static class Time
	{
		public static float deltaTime = 1f / 60f;
		public static float fixedDeltaTime => deltaTime;
		public static float time;
	}

	public enum KeyCode { Space, Escape, Q }

	public static class Input
	{
		internal static float horizontal, vertical;
		internal static KeyCode[] keys = new KeyCode[0];

		public static bool anyKeyDown => keys.Length > 0;
		public static bool GetKeyDown(KeyCode key) => Array.IndexOf(keys, key) >= 0;
		public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : axisName == "Vertical" ? vertical : 0f;
	}

	public static class Application
	{
		public static bool isMobilePlatform;
		public static string persistentDataPath = ".";

		public static void Quit() => Host.quit = true;
	}

	/// <summary>Editor gizmos: nothing is drawn here.</summary>
	public static class Debug
	{
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect = 16f / 9f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
	}

	public class AudioClip : Object
	{
		public int samples, channels, frequency;
		float[] data;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

		/// <summary>Copies interleaved samples out from offsetSamples on.</summary>
		public bool GetData(float[] data, int offsetSamples)
		{
			Array.Copy(this.data, offsetSamples * channels, data, 0, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			Array.Copy(data, 0, this.data, offsetSamples * channels, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
			return true;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;

		/// <summary>There is no audio device: the sound is written out instead of heard.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("sound: " + clip.name);
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public abstract class Collider2D : Behaviour
	{
		public abstract bool OverlapPoint(Vector2 point);
		internal abstract float Distance(Vector2 point);
	}

	/// <summary>An axis-aligned box of the given size around its object.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		internal override float Distance(Vector2 point)
		{
			float dx = Math.Max(Math.Abs(point.x - transform.position.x) - size.x / 2f, 0f);
			float dy = Math.Max(Math.Abs(point.y - transform.position.y) - size.y / 2f, 0f);
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		public override bool OverlapPoint(Vector2 point) => Distance(point) <= 0f;
	}

	public static class Physics2D
	{
		/// <summary>The first enabled collider of an active object on a layer in the mask that the circle touches.</summary>
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
			Host.scenes.SelectMany(s => s.objects).Where(o => o.activeSelf && (layerMask & 1 << o.layer) != 0)
				.SelectMany(o => o.components).OfType<Collider2D>().FirstOrDefault(c => c && c.enabled && c.Distance(point) <= radius);
	}

	/// <summary>
	/// The engine player's side, not Unity's: a builder per scene name creates that scene's objects
	/// (in place of a scene file), and Frame sets the frame's input and runs one frame.
	/// </summary>
	public static class Host
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static Scene building;
		internal static int frameCount;

		public static readonly List<Scene> scenes = new List<Scene>();
		public static bool quit;

		public static void Register(string sceneName, Action build) => builders[sceneName] = build;

		/// <summary>
		/// One frame with these axes and these keys pressed: scene loads and unloads that may go
		/// ahead, Start, FixedUpdate, Update, coroutines, LateUpdate, then destroyed objects leave.
		/// </summary>
		public static void Frame(float horizontal = 0f, float vertical = 0f, params KeyCode[] keys)
		{
			Input.horizontal = horizontal;
			Input.vertical = vertical;
			Input.keys = keys;

			for (AsyncOperation operation; (operation = pending.Find(o => o.allowSceneActivation)) != null;)
			{
				pending.Remove(operation);
				if (operation.unload != null)
					Unload(operation.unload);
				else
					Load(operation.load);
				operation.isDone = true;
			}

			Run("Start", true);
			Run("FixedUpdate");
			Run("Update");
			foreach (Coroutine coroutine in coroutines.ToArray())
				coroutine.Resume();
			coroutines.RemoveAll(c => c.done);
			Run("LateUpdate");

			foreach (Scene scene in scenes)
				scene.objects.RemoveAll(o => o.destroyed);
			Time.time += Time.deltaTime;
			frameCount++;
		}

		static void Load(string sceneName)
		{
			Scene scene = new Scene { name = sceneName, isLoaded = true };
			building = scene;
			builders[sceneName]();
			building = null;
			scenes.Add(scene);
			foreach (MonoBehaviour behaviour in scene.objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
				Send(behaviour, "Awake");
		}

		static void Unload(Scene scene)
		{
			if (!scenes.Remove(scene))
				return;
			scene.isLoaded = false;
			foreach (GameObject obj in scene.objects)
				obj.destroyed = true;
		}

		/// <summary>
		/// Start goes once to each live behaviour that has not started; the other messages go to
		/// those that have.
		/// </summary>
		static void Run(string message, bool start = false)
		{
			foreach (MonoBehaviour behaviour in scenes.SelectMany(s => s.objects).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
			{
				if (behaviour && behaviour.enabled && behaviour.gameObject.activeSelf && behaviour.started != start)
				{
					behaviour.started = true;
					Send(behaviour, message);
				}
			}
		}

		/// <summary>Calls the message like the engine, public or not; one returning IEnumerator runs as a coroutine.</summary>
		internal static void Send(MonoBehaviour behaviour, string message)
		{
			if (Method(behaviour.GetType(), message)?.Invoke(behaviour, null) is IEnumerator routine)
				behaviour.StartCoroutine(routine);
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				methods[(type, name)] = method;
			}
			return method;
		}
	}
}
