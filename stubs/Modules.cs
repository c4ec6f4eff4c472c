// Stand-in for Unity's scene management, UI, events and its Analytics service, only the members
// the game calls. Scenes come from the builders registered with UnityEngine.Host; an analytics
// event is printed, not sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AsyncOperation
	{
		internal string load;
		internal SceneManagement.Scene unload;

		public bool isDone { get; internal set; }

		/// <summary>A load held back by this completes only once it is set true.</summary>
		public bool allowSceneActivation = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public class Scene
	{
		internal readonly List<GameObject> objects = new List<GameObject>();

		public string name { get; internal set; }
		public bool isLoaded { get; internal set; }

		public GameObject[] GetRootGameObjects() => objects.ToArray();
	}

	public enum LoadSceneMode { Single, Additive }

	/// <summary>Every scene loads additively, in the next frame.</summary>
	public static class SceneManager
	{
		public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(new AsyncOperation { load = sceneName });

		public static AsyncOperation UnloadSceneAsync(Scene scene) => Queue(new AsyncOperation { unload = scene });

		/// <summary>The loaded scene of that name, else one that is not loaded.</summary>
		public static Scene GetSceneByName(string name) => Host.scenes.Find(s => s.name == name) ?? new Scene { name = name };

		static AsyncOperation Queue(AsyncOperation operation)
		{
			Host.pending.Add(operation);
			return operation;
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Text : Behaviour
	{
		public string text;
		public Color color = Color.white;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		UnityAction calls;

		public void AddListener(UnityAction call) => calls += call;
		public void Invoke() => calls?.Invoke();
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData = null) =>
			Console.WriteLine("analytics: " + customEventName + (eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + " " + p.Value))));
	}
}
