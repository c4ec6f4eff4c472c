/*
 * Pins down the smaller rules the jobs depend on, each in isolation: FSM state switching, hand
 * speed, arm trimming, camera sizing, trigger order, end screens, looping sound, scene-load guards
 * and the pure math of Spline and HotFuncs.LerpScale. Most tests start a scene with Play, then
 * change one component, the camera or timeScale before running frames, so only one rule decides
 * the outcome. The FSM test builds its own scene by registering a builder with Host instead of
 * using a game scene.
 */
using System.Collections;
using System.Collections.Generic;
using RenreVel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// Logs each state entry and update so the test can see exactly when FSM calls them.
	/// </summary>
	class Probe : FSM
	{
		public List<string> log = new List<string>();

		protected override IEnumerator InitStart()
		{
			log.Add("start");
			yield break;
		}

		protected override void InitUpdate()
		{
			// timeInState goes into the log so a first tick (0) can be told apart from a later
			// one.
			log.Add("tick " + timeInState);
		}

		public void Restart()
		{
			// Asks for the state that is already running.
			Go(InitStart, InitUpdate);
		}
	}

	[Fact]
	public void FsmStartsARequestedStateOnItsNextTickAndNeverRestartsTheCurrentOne()
	{
		Probe probe = null;
		// The builder registered under the name "Probe" becomes that scene's content when
		// LoadScene runs.
		Host.Register("Probe", () => probe = new GameObject("Probe").AddComponent<Probe>());
		SceneManager.LoadScene("Probe", LoadSceneMode.Additive);
		// One frame both loads the scene and runs the probe: first the start, then a tick at
		// timeInState 0.
		Host.Frame();
		Assert.Equal(new[] { "start", "tick 0" }, probe.log);

		probe.Restart();
		Assert.Equal(2, probe.log.Count);
		Host.Frame();
		// The next frame only ticks, with timeInState grown by one frame's delta and no second
		// "start", so the running state was not restarted.
		Assert.Equal(new[] { "start", "tick 0", "tick " + Time.deltaTime }, probe.log);
	}

	[Fact]
	public void SteeringAlongTheHeadingMovesFasterThanLettingGo()
	{
		Play("Level1", "wait 1.5");
		Transform hand = Find<Hand>().transform;
		float x = hand.position.x;
		Program.Run("wait 1");
		// Left alone, the hand moves 1.8 × 0.9 = 1.62 units in one second, checked to two decimal
		// places.
		Assert.Equal(1.8f * 0.9f, x - hand.position.x, 2);

		x = hand.position.x;
		Program.Run("steer -1 0 1");
		// Steering along the heading (left, −1 0) raises that to 1.8 × 1.2 = 2.16 units.
		Assert.Equal(1.8f * 1.2f, x - hand.position.x, 2);
	}

	[Fact]
	public void OnMobileTheHandSteersByTheTouchStick()
	{
		// On a mobile run the steer command reaches the hand through InControl's touch stick, and
		// the same 30 degree turn as on the keyboard is expected.
		Application.isMobilePlatform = true;
		Play("Level1", "wait 1.5", "steer 0 1 0.25");
		Assert.True(InControl.TouchManager.ControlsEnabled);
		Assert.InRange(Vector3.Angle(-Find<Hand>().transform.right, new Vector3(-1f, 0f)), 29.5f, 30.5f);
	}

	[Fact]
	public void EscapeOrQLosesTheLevel()
	{
		Play("Level1", "wait 1.5", "key q", "wait 0.1");
		Assert.True(Loaded("GameOver"));
		Assert.Contains("analytics: level0 quit", output.ToString());
	}

	[Fact]
	public void MusicCarriesOnIntoTheWinScreenWithContinueMusicOnWin()
	{
		Program.Start("Level1");
		FramesUntilLoaded("Level1");
		// This is set after load and before steering, so the level music goes on looping into
		// YouWin.
		Find<Hand>().continueMusicOnWin = true;
		Program.Run("steer -1 0 10");
		Assert.True(Loaded("YouWin"));
		Assert.Contains(Playing(), s => s.loop && s.clip.name == "level music");
	}

	[Fact]
	public void ArmDropsPointsOffScreenOneAFrameDownToThree()
	{
		Play("Level1", "wait 1.5");
		// The follow script is turned off, so the camera stays at x = 100, far from the arm.
		Find<CameraTrackObjectAlongSpline>().enabled = false;
		Object("Camera").transform.position = new Vector3(100f, 0f, -10f);
		// Time is frozen, yet one frame removes exactly one point.
		TimeManager.timeScale = 0f;
		Mesh mesh = Object("Arm").GetComponent<MeshFilter>().mesh;
		int points = mesh.vertices.Length / 3;

		Host.Frame();
		Assert.Equal(points - 1, mesh.vertices.Length / 3);
		Program.Run("wait 1");
		// A second of frames trims the arm down to three points and no further.
		Assert.Equal(3, mesh.vertices.Length / 3);
	}

	[Fact]
	public void CameraMinSizeKeepsTheReferenceWidthInView()
	{
		Play("Level1", "wait 1.5");
		Camera camera = Find<Camera>();
		camera.aspect = 4f / 3f;
		Host.Frame();
		// At 4:3 the size grows so the width seen at size 5 in 16:9 still fits: 5 × (16/9) / (4/3)
		// ≈ 6.667.
		Assert.Equal(5f * 16f / 9f / (4f / 3f), camera.orthographicSize, 3);

		camera.aspect = 21f / 9f;
		Host.Frame();
		// At 21:9 the same rule gives 5 × 16/21 ≈ 3.81, so the size stays at 5, its floor.
		Assert.Equal(5f, camera.orthographicSize, 3);
	}

	[Fact]
	public void ZoneFiresEnterBeforeInsideOnTheEnteringFrameAndExitOnLeaving()
	{
		Play("Level1", "wait 1.5");
		Collider2dEvent zone = Object("BirdZone").GetComponent<Collider2dEvent>();
		List<string> events = new List<string>();
		zone.onEnter.AddListener(() => events.Add("enter"));
		zone.onInside.AddListener(() => events.Add("inside"));
		zone.onExit.AddListener(() => events.Add("exit"));

		Program.Run("steer -1 0 4");
		// On the entering frame, enter must come before inside. Exit ends the list, and enter
		// appears only once.
		Assert.Equal(new[] { "enter", "inside" }, events.GetRange(0, 2));
		Assert.Equal("exit", events[events.Count - 1]);
		Assert.Single(events, "enter");
	}

	[Fact]
	public void EggLaunchesOnlyOnce()
	{
		Play("Level1", "wait 1.5");
		Egg egg = Find<Egg>();
		egg.Launch();
		Program.Run("wait 0.6");
		float top = egg.transform.position.y;

		egg.Launch();
		Program.Run("wait 0.2");
		// A second Launch would lift the egg again; it is lower 0.2 seconds later, so the call was
		// ignored.
		Assert.True(egg.transform.position.y < top);
	}

	[Fact]
	public void WinScreenIgnoresAKeyInItsFirstSecondThenStopsTheMusicAndLeavesWithAFade()
	{
		Play("YouWin", "wait 1.1");
		Find<LevelEndImage>().unloadBeforeNextLevel = true;
		SoundManager.PlayLoop(AudioClip.Create("music", 1, 1, 1, false), 1f, 1f);
		// A key 1.1 seconds in is ignored: 1.2 seconds later the fade has not begun.
		Program.Run("key space");
		Program.Run("wait 1.2");
		Assert.Equal(0f, Object("ScreenFade").GetComponent<UnityEngine.UI.Image>().color.a);

		Program.Run("key space");
		// After the second key, 5.9 seconds bring the fade nearly to black and stop the music, but
		// GameOver is not yet loaded.
		Program.Run("wait 5.9");
		Assert.InRange(Object("ScreenFade").GetComponent<UnityEngine.UI.Image>().color.a, 0.95f, 1f);
		Assert.Empty(Playing());
		Assert.False(Loaded("GameOver"));

		Program.Run("wait 0.2");
		// With unloadBeforeNextLevel set, YouWin is gone once GameOver arrives.
		Assert.Equal(new[] { "HotManagers", "GameOver" }, Scenes());
	}

	[Fact]
	public void GameOverGoesToTheMenuOnEscapeAndIgnoresASecondChoice()
	{
		// Escape and "click replay" both come before any wait; the first choice wins, so the game
		// reaches Menu, not Level1.
		Play("GameOver", "wait 1.1", "key escape", "click replay", "wait 1.5");
		Assert.Equal(new[] { "HotManagers", "Menu" }, Scenes());
	}

	[Fact]
	public void SoundManagerKeepsALoopingClipAndFadesALoopOutBeforeStoppingIt()
	{
		Play("Credits", "wait 0.1");
		AudioClip clip = AudioClip.Create("music", 1, 1, 1, false);
		SoundManager.PlayLoop(clip, 0.5f, 1f);
		// Playing the same clip again adds no source and keeps the first volume, 0.5.
		SoundManager.PlayLoop(clip, 1f, 1f);
		Assert.Equal(0.5f, Assert.Single(Playing()).volume);

		SoundManager.StopLoop(clip, 1f);
		// The fade-out takes 1 second: at 0.5 seconds the volume is between 0.2 and 0.3, and by
		// 1.1 seconds the source has stopped.
		Program.Run("wait 0.5");
		Assert.InRange(Assert.Single(Playing()).volume, 0.2f, 0.3f);
		Program.Run("wait 0.6");
		Assert.Empty(Playing());
	}

	[Fact]
	public void UnloadingASceneThatIsNotLoadedOrForceLoadingALoadedOneDoesNothing()
	{
		Play("Credits", "wait 0.1");
		// An empty name, an unloaded scene and a second load of HotManagers must leave the same
		// two scenes after a frame.
		SceneLoadManager.UnloadScene("");
		SceneLoadManager.UnloadScene("Level1");
		SceneLoadManager.ForceLoadSceneAdditive("HotManagers");
		Host.Frame();
		Assert.Equal(new[] { "Preload", "HotManagers" }, Scenes());
	}

	[Fact]
	public void SplinePassesThroughItsPointsAndMeasuresAlongThem()
	{
		Spline spline = new GameObject("Spline").AddComponent<Spline>();
		spline.points = new[] { new Vector3(0f, 0f), new Vector3(2f, 0f), new Vector3(2f, 2f) };

		Assert.Equal(2f, spline.GetPointAt(0.5f).x, 3);
		// The curve bends between points: at t = 0.25 it dips to y = -0.125, below the straight
		// segment.
		Assert.Equal(-0.125f, spline.GetPointAt(0.25f).y, 3);
		// A t past 1 clamps to the last point, (2, 2).
		Assert.Equal(2f, spline.GetPointAt(5f).y, 3);
		// The straight segments total 2 + 2 = 4, and the bending adds a little, up to 4.5.
		Assert.InRange(spline.GetArclength(1f), 4f, 4.5f);
		Assert.True(spline.GetArclength(0.25f) < spline.GetArclength(0.5f));
		Assert.Equal(0f, spline.GetArclength(-1f));
		// (2, 3) lies beyond the end, so its nearest t is 1.
		Assert.Equal(1f, spline.ClosestTToPosition(new Vector3(2f, 3f)));
		// (2.5, -0.5) sits off the corner at (2, 0) and is nearest at t = 0.5, checked to two
		// decimals.
		Assert.Equal(0.5f, spline.ClosestTToPosition(new Vector3(2.5f, -0.5f)), 2);
	}

	[Fact]
	public void LerpScaleMapsOneRangeOntoAnotherAndClamps()
	{
		// 5 is halfway through 0 to 10, so the result is halfway through 100 to 200: 150. The
		// values -5 and 15 clamp to 100 and 200.
		Assert.Equal(150f, HotFuncs.LerpScale(0f, 10f, 100f, 200f, 5f));
		Assert.Equal(100f, HotFuncs.LerpScale(0f, 10f, 100f, 200f, -5f));
		Assert.Equal(200f, HotFuncs.LerpScale(0f, 10f, 100f, 200f, 15f));
	}
}
