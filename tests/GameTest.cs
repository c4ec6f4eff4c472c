using System;
using System.IO;
using System.Linq;
using RenreVel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time, each from a fresh start.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own save folder, no progress, game time at 1 and the printed output to read;
/// at its end every scene is unloaded and the output put back.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly string save = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	readonly TextWriter console = Console.Out;
	protected readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		Application.persistentDataPath = save;
		Application.isMobilePlatform = false;
		Host.quit = false;
		TimeManager.timeScale = 1f;
		PersistentData.highestLevelCompleted = -1;
		PersistentData.levelStars = new int[4];
		Console.SetOut(output);
	}

	public void Dispose()
	{
		UnloadAll();
		Console.SetOut(console);
		if (Directory.Exists(save))
			Directory.Delete(save, true);
	}

	protected static void UnloadAll()
	{
		foreach (Scene scene in Host.scenes.ToList())
			SceneManager.UnloadSceneAsync(scene);
		Host.Frame();
	}

	/// <summary>Starts the example at that scene and plays the typed commands.</summary>
	protected static void Play(string firstScene, params string[] commands)
	{
		Program.Start(firstScene);
		foreach (string command in commands)
			Program.Run(command);
	}

	protected static void FramesUntilLoaded(string scene)
	{
		for (int frame = 0; frame < 600 && !Loaded(scene); frame++)
			Host.Frame();
	}

	protected static T Find<T>() where T : Component => Program.Find<T>();
	protected static GameObject Object(string name) => Host.scenes.SelectMany(s => s.GetRootGameObjects()).First(o => o.name == name);
	protected static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;
	protected static string[] Scenes() => Host.scenes.Select(s => s.name).ToArray();
	protected static AudioSource[] Playing() => Object("SoundManager").GetComponents<AudioSource>().Where(s => s.isPlaying).ToArray();
}
