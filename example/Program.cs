// The start: does the engine's part and nothing more. It builds each scene in code, in place of
// the scene files, with the game's own components, then runs frames (60 a second) with the input
// read from standard input, one command a line, and prints what a player would see.
using System;
using System.Globalization;
using System.Linq;
using InControl;
using RenreVel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each Build method is called by Host only when its scene loads. Fields set right after an Add
/// land before the scene's behaviours get Awake, because the stub wakes a scene's behaviours only
/// once its whole builder has run.
/// </summary>
public static class Program
{
	/// <summary>
	/// Layer numbers given to the wall and goal colliders; the hand gets them as masks, 1 &lt;&lt;
	/// 8 = 256 and 1 &lt;&lt; 9 = 512, which Physics2D.OverlapCircle tests against each object's
	/// layer.
	/// </summary>
	public const int LOSE_LAYER = 8;
	public const int WIN_LAYER = 9;

	/// <summary>
	/// Shared by the game over stars and the menu entries; the names are what Detail prints for an
	/// image showing them.
	/// </summary>
	static readonly Sprite starFilled = new Sprite { name = "star filled" };
	static readonly Sprite starEmpty = new Sprite { name = "star empty" };

	public static void Main(string[] args)
	{
		// Float.Parse of commands and the "0.00" formats then use '.' whatever the machine's
		// culture is.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Application.isMobilePlatform = args.Contains("--mobile");
		Application.persistentDataPath = "save";
		// The first argument that isn't --mobile names the starting scene: "--mobile Level1"
		// starts Level1 with the touch stick, and no argument starts Intro.
		Start(args.FirstOrDefault(a => a != "--mobile") ?? "Intro");
		Print();

		string line;
		// Ends at the end of input or as soon as Application.Quit has set Host.quit; the quit
		// message is printed only in the second case.
		while (!Host.quit && (line = Console.ReadLine()) != null)
			Run(line);
		if (Host.quit)
			Console.WriteLine("the game quit");
	}

	/// <summary>Registers the scenes and loads Preload, which starts the game at firstScene.</summary>
	public static void Start(string firstScene)
	{
		// Nothing is built here; Host calls a builder when its scene loads, and the Preload
		// builder captures firstScene for PreloadGame.
		Host.Register("Preload", () => Add<PreloadGame>("PreloadGame").firstScene = firstScene);
		Host.Register("HotManagers", BuildHotManagers);
		Host.Register("Intro", BuildIntro);
		Host.Register("Level1", BuildLevel1);
		Host.Register("YouWin", BuildYouWin);
		Host.Register("GameOver", BuildGameOver);
		Host.Register("Credits", () => Add<Credits>("Credits"));
		Host.Register("Menu", BuildMenu);
		SceneManager.LoadScene("Preload", LoadSceneMode.Additive);
		// Runs one frame at once, so the first Print already shows what that frame produced.
		Host.Frame();
	}

	/// <summary>Runs one typed command, then prints the screen; a command it can't read is skipped.</summary>
	public static void Run(string command)
	{
		// RemoveEmptyEntries lets extra spaces pass; an empty line gives no words, so
		// FirstOrDefault is null and falls to the unknown command.
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words.FirstOrDefault())
			{
				case "wait":
					// "wait 2" runs 120 frames with no steering.
					Frames(float.Parse(words[1]), 0f, 0f);
					break;
				case "steer":
					// "steer x y seconds": "steer -1 0 1.5" holds x = -1 for 90 frames.
					Frames(float.Parse(words[3]), float.Parse(words[1]), float.Parse(words[2]));
					break;
				case "key":
					// The key is typed in lower case (escape, q or space) and held for one frame;
					// any other name makes First throw InvalidOperationException, which is caught
					// below.
					Host.Frame(0f, 0f, new[] { KeyCode.Escape, KeyCode.Q, KeyCode.Space }.First(k => k.ToString().ToLower() == words[1]));
					break;
				case "click":
					// Works only while a GameOverScreen is among the root objects of a loaded
					// scene; one frame follows so the click's effect shows.
					GameOverScreen screen = Find<GameOverScreen>() ?? throw new InvalidOperationException("there is no game over screen");
					if (words[1] == "replay")
						screen.ReplayLevel();
					else if (words[1] == "menu")
						screen.LoadMainMenu();
					else
						throw new InvalidOperationException("no such button");
					Host.Frame();
					break;
				default:
					throw new InvalidOperationException("unknown command");
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is InvalidOperationException)
		{
			// Only these three types are caught: a bad number, a missing word, or an unknown
			// command, key or button. Any other exception still ends the program, and a skipped
			// command prints no screen.
			Console.WriteLine($"skipped \"{command}\": {e.Message}");
			return;
		}
		Print();
	}

	/// <summary>Holds the steering for that many seconds: the keyboard axes, or the touch stick on mobile.</summary>
	static void Frames(float seconds, float x, float y)
	{
		// On mobile the steering goes to the stick and the keyboard axes stay 0; otherwise the
		// stick is zeroed and the axes are passed to each frame.
		bool mobile = Application.isMobilePlatform;
		InputManager.ActiveDevice.LeftStick.X = mobile ? x : 0f;
		InputManager.ActiveDevice.LeftStick.Y = mobile ? y : 0f;
		// Seconds become a rounded frame count at 60 a second: 0.5 gives 30 frames, and 0.008
		// rounds 0.48 down to no frame. The loop also stops early once the game quits.
		for (int i = 0; i < Math.Round(seconds * 60f) && !Host.quit; i++)
			Host.Frame(mobile ? 0f : x, mobile ? 0f : y);
	}

	/// <summary>
	/// Searches root objects of every loaded scene in load order. The lambda's implicit bool skips
	/// null and destroyed components, so the first live one wins.
	/// </summary>
	public static T Find<T>() where T : Component =>
		Host.scenes.SelectMany(s => s.GetRootGameObjects()).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c);

	/// <summary>
	/// A header with time, game speed, stars and saved progress, then each loaded scene with its
	/// active root objects and their positions.
	/// </summary>
	static void Print()
	{
		Console.WriteLine($"time {Time.time:0.00} s, game speed {TimeManager.timeScale}, stars picked up {Pickup.starCount}, "
			+ $"progress: highest level {PersistentData.highestLevelCompleted}, stars {string.Join(" ", PersistentData.levelStars)}");
		foreach (Scene scene in Host.scenes)
		{
			Console.WriteLine("scene " + scene.name);
			foreach (GameObject obj in scene.GetRootGameObjects().Where(o => o.activeSelf))
				Console.WriteLine($"  {obj.name} ({obj.transform.position.x:0.00}, {obj.transform.position.y:0.00}){Detail(obj)}");
		}
	}

	/// <summary>
	/// Only the first kind found is shown, in this order: text, then mesh, then playing sounds,
	/// then images.
	/// </summary>
	static string Detail(GameObject obj)
	{
		Text text = obj.GetComponent<Text>();
		MeshFilter mesh = obj.GetComponent<MeshFilter>();
		AudioSource[] playing = obj.GetComponents<AudioSource>().Where(s => s.isPlaying).ToArray();
		if (text != null)
			return $" \"{text.text?.Replace('\n', ' ')}\" alpha {text.color.a:0.00}";
		if (mesh != null)
			return $" {mesh.mesh.vertices.Length / 3} arm points";
		if (playing.Length > 0)
			return " playing " + string.Join(", ", playing.Select(s => $"{s.clip.name} volume {s.volume:0.00}"));
		// An image with a sprite shows the sprite's name, one without shows its alpha, and an
		// object with no image adds nothing.
		return string.Concat(obj.GetComponents<Image>().Select(i => i.sprite != null ? " " + i.sprite.name : $" alpha {i.color.a:0.00}"));
	}

	/// <summary>
	/// The stub's GameObject joins whichever scene Host is building, so builders must make their
	/// objects while their scene is being built.
	/// </summary>
	static GameObject Make(string name, float x, float y)
	{
		GameObject obj = new GameObject(name);
		obj.transform.position = new Vector3(x, y);
		return obj;
	}

	/// <summary>
	/// Every Add makes a new object, so each component here sits on its own object unless added to
	/// an existing one.
	/// </summary>
	static T Add<T>(string name, float x = 0f, float y = 0f) where T : Component, new() => Make(name, x, y).AddComponent<T>();

	/// <summary>
	/// A silent mono clip of 4410 samples at 44100 Hz, 0.1 s long; only its name matters, since a
	/// played one-shot prints it.
	/// </summary>
	static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

	static void BuildHotManagers()
	{
		Add<PersistentData>("PersistentData");
		Add<SoundManager>("SoundManager");
		ScreenFadeManager fade = Add<ScreenFadeManager>("ScreenFade");
		fade.image = fade.gameObject.AddComponent<Image>();
		// Starts fully transparent, so nothing is faded until a fade is asked for.
		fade.image.color = new Color(0f, 0f, 0f, 0f);
	}

	static void BuildIntro()
	{
		IntroScreen intro = Add<IntroScreen>("IntroScreen");
		intro.uiText = Add<Text>("IntroText");
		// The curtains start 5 units either side of the centre.
		intro.leftCurtain = Make("LeftCurtain", -5f, 0f).transform;
		intro.rightCurtain = Make("RightCurtain", 5f, 0f).transform;
		intro.countStartSound = Clip("count start");
		intro.countSound = Clip("count");
		intro.countEndSound = Clip("count end");
	}

	/// <summary>
	/// The hand starts at (0, 0) heading left along a corridor between walls at y = 3 and -3, with
	/// stars at x = -4, -8 and -12, a bird zone at -6, an egg zone at -14 and the goal at -20.
	/// </summary>
	static void BuildLevel1()
	{
		GameObject level = Make("Level", 0f, 0f);
		level.AddComponent<CacheLevelName>();
		level.AddComponent<LoadHotManagers>();

		Hand hand = Add<Hand>("Hand");
		// Both are masks, not layer numbers.
		hand.loseCollisionLayer = 1 << LOSE_LAYER;
		hand.winCollisionLayer = 1 << WIN_LAYER;
		hand.levelMusic = Clip("level music");

		Camera camera = Add<Camera>("Camera");
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.gameObject.AddComponent<CameraMinSize>();
		Spline spline = Add<Spline>("Spline");
		spline.points = new[] { new Vector3(0f, 0f), new Vector3(-7f, 0.5f), new Vector3(-14f, -0.5f), new Vector3(-21f, 0f) };
		CameraTrackObjectAlongSpline track = camera.gameObject.AddComponent<CameraTrackObjectAlongSpline>();
		track.spline = spline;
		track.obj = hand.transform;
		track.trackOffsetDist = 1f;
		track.maxSpeed = 4.4f;

		Arm arm = Add<Arm>("Arm");
		arm.mainCam = camera;
		arm.wrist = hand.transform;
		arm.meshFilter = arm.gameObject.AddComponent<MeshFilter>();
		arm.hand = hand;
		arm.WOBBLE_STR = 1f;

		// The walls are centred at x = -10 and 40 wide, spanning x -30 to 10, with y from 2.5 to
		// 3.5 and -3.5 to -2.5. The back wall covers x 2.5 to 3.5 behind the start. The goal
		// covers x -21 to -20.
		Box("TopWall", -10f, 3f, 40f, 1f).gameObject.layer = LOSE_LAYER;
		Box("BottomWall", -10f, -3f, 40f, 1f).gameObject.layer = LOSE_LAYER;
		Box("BackWall", 3f, 0f, 1f, 7f).gameObject.layer = LOSE_LAYER;
		Box("Goal", -20.5f, 0f, 1f, 6f).gameObject.layer = WIN_LAYER;

		for (int i = 1; i <= 3; i++)
			Add<Pickup>("Star" + i, -4f * i, 0f).hand = hand;

		Bird bird = Add<Bird>("Bird", -6f, 2f);
		bird.hiddenTransform = Make("BirdHidden", -6f, 4f).transform;
		// The zone box is 2 wide and 6 tall at x = -6, covering x -7 to -5 and y -3 to 3, so the
		// bird pops out on entry and back in on exit.
		Zone("BirdZone", -6f, hand, bird.PopOut, bird.PopIn);
		Egg egg = Add<Egg>("Egg", -15f, -2.5f);
		egg.launchStrength = 6f;
		// The egg zone covers x -15 to -13 and has no exit listener.
		Zone("EggZone", -14f, hand, egg.Launch, null);

		ArrowGuide arrow = Add<ArrowGuide>("ArrowGuide", -1f, 1f);
		arrow.hand = hand.transform;
		arrow.gameObject.AddComponent<SpriteRenderer>();
		arrow.gameObject.AddComponent<DestroyAfterSeconds>().seconds = 6f;
	}

	static BoxCollider2D Box(string name, float x, float y, float width, float height)
	{
		BoxCollider2D box = Add<BoxCollider2D>(name, x, y);
		box.size = new Vector2(width, height);
		return box;
	}

	static void Zone(string name, float x, Hand hand, UnityAction onEnter, UnityAction onExit)
	{
		// The zone follows the hand's transform; all three events are created even when they get
		// no listener.
		Collider2dEvent zone = Box(name, x, 0f, 2f, 6f).gameObject.AddComponent<Collider2dEvent>();
		zone.triggerObject = hand.transform;
		zone.onEnter = new TriggerEvent();
		zone.onInside = new TriggerEvent();
		zone.onExit = new TriggerEvent();
		zone.onEnter.AddListener(onEnter);
		if (onExit != null)
			zone.onExit.AddListener(onExit);
	}

	static void BuildYouWin()
	{
		LevelEndImage image = Add<LevelEndImage>("YouWin");
		image.sound = Clip("you win");
		image.nextLevel = "GameOver";
	}

	static void BuildGameOver()
	{
		Add<GameOverScreen>("GameOverScreen").sound = Clip("game over");
		for (int i = 1; i <= 3; i++)
		{
			// The three stars sit at x = -1, 0 and 1.
			GameOverStar star = Add<GameOverStar>("Star" + i, i - 2f, 1f);
			star.gameObject.AddComponent<Image>();
			star.filledStar = starFilled;
			star.emptyStar = starEmpty;
			star.starCount = i;
		}
	}

	static void BuildMenu()
	{
		Add<MainMenu>("MainMenu").music = Clip("menu music");
		for (int level = 0; level < 4; level++)
		{
			// Four entries, Level1 to Level4, step down from y = 2 to -1 with levelIndex 0 to 3.
			MainMenuStars entry = Add<MainMenuStars>("Level" + (level + 1), 0f, 2f - level);
			entry.levelIndex = level;
			entry.starFilled = starFilled;
			entry.starEmpty = starEmpty;
			// All three star images sit on the entry's own object, so Detail prints them in a row.
			entry.Star1 = entry.gameObject.AddComponent<Image>();
			entry.Star2 = entry.gameObject.AddComponent<Image>();
			entry.Star3 = entry.gameObject.AddComponent<Image>();
		}
	}
}
