/*
 * Plays each job of the game end to end. Program.Start opens a named scene, and typed commands
 * ("wait" seconds, "steer" x y seconds, "key", "click") advance it. The tests then read back the
 * loaded scenes, object positions, sprite names, printed sound and analytics lines, playing audio
 * sources and saved values. Several tests freeze TimeManager.timeScale after loading, so later
 * frames show only what happens without scaled game time. Tests that preset PersistentData or
 * Pickup.starCount do so before Play, so the scene reads those values when it starts.
 */
using System.Collections.Generic;
using System.Linq;
using InControl;
using RenreVel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job the game offers, played through the example as a player would.</summary>
public class JobTests : GameTest
{
	[Fact]
	public void StartUpLoadsTheManagersThenTheFirstSceneBehindAFadeAndUnloadsThePreloader()
	{
		Play("Intro", "wait 0.5");
		// Assert.Equal on arrays compares order too, so the list must hold exactly these scenes in
		// this order.
		Assert.Equal(new[] { "Preload", "HotManagers" }, Scenes());
		Assert.InRange(Object("ScreenFade").GetComponent<Image>().color.a, 0.4f, 0.6f);

		Program.Run("wait 2");
		Assert.Equal(new[] { "HotManagers", "Intro" }, Scenes());
		Assert.Equal(0f, Object("ScreenFade").GetComponent<Image>().color.a);

		// A level played directly brings its managers in, once.
		UnloadAll();
		// After every scene is cleared, Level1 is loaded on its own without Program.Start. The
		// assertion then expects exactly one HotManagers beside it, so the level brings in its
		// managers and does not load them twice.
		SceneManager.LoadScene("Level1", LoadSceneMode.Additive);
		Program.Run("wait 0.5");
		Assert.Equal(new[] { "Level1", "HotManagers" }, Scenes());
	}

	[Fact]
	public void IntroCountsDownOnTheMenuClockAndOpensTheCurtainsOnTheLevel()
	{
		Play("Intro", "wait 1.1");
		Transform left = Object("LeftCurtain").transform;
		Transform right = Object("RightCurtain").transform;
		// The curtains are read before time is frozen. The countdown that follows still has to
		// finish with game time at 0.
		TimeManager.timeScale = 0f;

		List<string> texts = new List<string>();
		// Keeps each new text once and in order by skipping one equal to the last kept. The loop
		// ends when Intro unloads, or after 600 frames so a stuck intro cannot hang the test.
		for (int frame = 0; frame < 600 && Loaded("Intro"); frame++)
		{
			Host.Frame();
			// The ?. lets a frame with no Text give null, and such frames add nothing.
			string text = Find<Text>()?.text;
			if (text != null && texts.LastOrDefault() != text)
				texts.Add(text);
		}

		Assert.Equal(new[] { "first date", "3", "2", "1", "Catch\nyour\nchance!" }, texts);
		Assert.True(Loaded("Level1"));
		Assert.Equal(-15f, left.position.x, 3);
		Assert.Equal(15f, right.position.x, 3);
		Assert.False(TouchManager.ControlsEnabled);
		// Counts whole printed lines equal to "sound: count" and expects three of them.
		Assert.Equal(3, output.ToString().Split('\n').Count(line => line == "sound: count"));
	}

	[Fact]
	public void HandMovesForwardAndTurnsTowardTheSteeringAtItsMaxTurnSpeed()
	{
		Play("Level1", "wait 1.5");
		Transform hand = Find<Hand>().transform;
		float x = hand.position.x;

		// The stick points along (0, 1), straight up, for 0.25 seconds; the turn checked below
		// rests on that duration.
		Program.Run("steer 0 1 0.25");

		// 120 degrees a second for a quarter of a second, from heading left toward up.
		Assert.InRange(Vector3.Angle(-hand.right, new Vector3(-1f, 0f)), 29.5f, 30.5f);
		// After a 30 degree turn the heading is still mostly left, so x has fallen while the hand
		// has climbed above y = 0.
		Assert.True(hand.position.x < x && hand.position.y > 0f);
		Assert.Contains("analytics: level0 started", output.ToString());
		Assert.Contains(Playing(), s => s.loop && s.clip.name == "level music");
	}

	[Fact]
	public void ArmFillsItsTrailWithAPointEveryPointDistance()
	{
		Program.Start("Level1");
		FramesUntilLoaded("Level1");
		// Frames ran only until Level1 loaded and time is frozen at once, so the arm still holds
		// just the points laid from its two seeds.
		TimeManager.timeScale = 0f;
		Mesh mesh = Object("Arm").GetComponent<MeshFilter>().mesh;

		// The two seed points, 2 units apart, get 13 points 0.15 apart between them.
		Assert.Equal(15 * 3, mesh.vertices.Length);
		// There are 14 gaps between 15 points, each two quads of two triangles with three indices:
		// 14 × 12 = 168.
		Assert.Equal(14 * 12, mesh.triangles.Length);
		// The first gap joins vertices 0 to 2 of one point with 3 to 5 of the next: quads (0, 1,
		// 3, 4) and (1, 2, 4, 5), each split into two triangles.
		Assert.Equal(new[] { 0, 1, 3, 3, 1, 4, 1, 2, 4, 4, 2, 5 }, mesh.triangles.Take(12));

		// 0.05 was left at the tip: stretched to 0.4, it lays two points.
		Find<Hand>().transform.position += new Vector3(-0.35f, 0f);
		Host.Frame();
		// 0.4 / 0.15 lays 2 points, so 15 + 2 = 17, with 0.1 left over.
		Assert.Equal(17 * 3, mesh.vertices.Length);
	}

	[Fact]
	public void CameraFollowsTheHandAlongTheSplineLaggingBehind()
	{
		Play("Level1", "wait 1.5", "steer -1 0 4");
		Vector3 camera = Object("Camera").transform.position;
		Spline spline = Find<Spline>();

		// The hand heads toward −x, so a camera lagging behind sits 0.2 to 2 units to its right.
		Assert.InRange(camera.x - Find<Hand>().transform.position.x, 0.2f, 2f);
		// z is zeroed so the distance measures only how far the camera lies, in x and y, from the
		// spline point nearest to it.
		camera.z = 0f;
		Assert.InRange(Vector3.Distance(spline.GetPointAt(spline.ClosestTToPosition(camera)), camera), 0f, 0.1f);
	}

	[Fact]
	public void StarsTouchedByTheHandAreCountedOnce()
	{
		Play("Level1", "wait 1.5", "steer -1 0 2");
		Assert.Equal(1, Pickup.starCount);
		// After 2 seconds one star is taken and Star1 is inactive. Four more seconds bring the
		// count to 3, with the first star not counted again.
		Assert.False(Object("Star1").activeSelf);

		Program.Run("steer -1 0 4");
		Assert.Equal(3, Pickup.starCount);
	}

	[Fact]
	public void LevelPropsReactToTheHand()
	{
		Play("Level1", "wait 1.5", "steer -1 0 2.5");
		Assert.InRange(Find<Bird>().transform.position.y, 2f, 2.5f);
		Assert.Equal(1f, Find<ArrowGuide>().GetComponent<SpriteRenderer>().color.a);

		Program.Run("steer -1 0 3.6");
		Transform egg = Find<Egg>().transform;
		Assert.InRange(Find<Bird>().transform.position.y, 3.9f, 4f);
		Assert.True(egg.position.y > -2f);
		// By then the guide is gone: Find<ArrowGuide>() must give null.
		Assert.Null(Find<ArrowGuide>());

		// In 1.5 seconds the egg must drop from above y = -2 to below y = -2.5.
		Program.Run("wait 1.5");
		Assert.True(egg.position.y < -2.5f);
	}

	[Fact]
	public void TouchingAWallFreezesTheGameStopsTheMusicAndLoadsGameOver()
	{
		Play("Level1", "wait 1.5", "steer 0 1 2.5");
		Assert.True(Loaded("Level1") && Loaded("GameOver"));
		// A timeScale of 0 is the freeze, and GameOver comes in on top of Level1, which stays
		// loaded.
		Assert.Equal(0f, TimeManager.timeScale);
		Assert.Contains("analytics: level0 lost", output.ToString());

		// The music is not cut at once: only 0.6 seconds later is no AudioSource on the
		// SoundManager playing.
		Program.Run("wait 0.6");
		Assert.Empty(Playing());
	}

	[Fact]
	public void ReachingTheGoalRecordsTheStarsAndLoadsTheWinScreen()
	{
		Play("Level1", "wait 1.5", "steer -1 0 10");
		Assert.Equal(new[] { "HotManagers", "YouWin" }, Scenes());
		// Ten seconds of steering left takes all three stars of level index 0, and
		// highestLevelCompleted moves from GameTest's -1 to 0.
		Assert.Equal(new[] { 3, 0, 0, 0 }, PersistentData.levelStars);
		Assert.Equal(0, PersistentData.highestLevelCompleted);
		Assert.Empty(Playing());
	}

	[Fact]
	public void WinScreenMovesOnToItsPreloadedNextSceneAfterItsTime()
	{
		Play("YouWin", "wait 1.1");
		Assert.Contains("sound: you win", output.ToString());
		// At 1.1 + 3.8 = 4.9 seconds GameOver is not loaded yet; by 5.2 seconds it is, so the
		// screen's time ends between the two.
		Program.Run("wait 3.8");
		Assert.False(Loaded("GameOver"));

		Program.Run("wait 0.3");
		Assert.True(Loaded("GameOver") && Loaded("YouWin"));
		Assert.Equal("YouWin", PersistentData.endScreenToUnload);
	}

	[Fact]
	public void GameOverSavesFillsTheStarsReachedAndReplaysTheLevelFromZero()
	{
		// Two stars reached this run, and a best of 2 already stored for level 0.
		Pickup.starCount = 2;
		PersistentData.levelStars[0] = 2;
		Play("GameOver", "wait 1.1");
		Assert.Equal(new[] { "star filled", "star filled", "star empty" },
			new[] { "Star1", "Star2", "Star3" }.Select(name => Object(name).GetComponent<Image>().sprite.name));
		// This reads the save file directly through ES2, so GameOver must have written levelStars
		// to disk within 1.1 seconds.
		Assert.Equal(new[] { 2, 0, 0, 0 }, ES2.LoadArray<int>("levelStars"));
		// Time is frozen before replay, so the 1 read afterwards shows that replay restores
		// timeScale itself.
		TimeManager.timeScale = 0f;

		Program.Run("click replay");
		Program.Run("wait 0.5");
		Assert.Equal(new[] { "HotManagers", "Level1" }, Scenes());
		Assert.Equal(1f, TimeManager.timeScale);
		Assert.Equal(0, Pickup.starCount);
	}

	[Fact]
	public void CreditsGoToTheMenuOnAKeyAfterTheirFirstSecond()
	{
		// A key 1.1 seconds in changes nothing 1.5 seconds later; only the press at 2.6 seconds
		// leads to the Menu.
		Play("Credits", "wait 1.1", "key space", "wait 1.5");
		Assert.False(Loaded("Menu"));

		Program.Run("key space");
		Program.Run("wait 1.5");
		Assert.Equal(new[] { "HotManagers", "Menu" }, Scenes());
	}

	[Fact]
	public void MenuShowsTheBestStarsUpToOnePastTheHighestLevelAndQuitsOnEscape()
	{
		PersistentData.highestLevelCompleted = 0;
		PersistentData.levelStars = new[] { 2, 0, 0, 0 };
		Play("Menu", "wait 1.1");

		// Highest completed 0 means level 0 and the one past it are shown, so Level1 and Level2
		// are the only active entries with MainMenuStars.
		Assert.Equal(new[] { "Level1", "Level2" }, Host.scenes.Single(s => s.name == "Menu").GetRootGameObjects().Where(o => o.activeSelf && o.GetComponent<MainMenuStars>() != null).Select(o => o.name));
		// Level1's three Image components show its best of 2 stars out of 3.
		Assert.Equal(new[] { "star filled", "star filled", "star empty" }, Object("Level1").GetComponents<Image>().Select(i => i.sprite.name));
		Assert.Contains(Playing(), s => s.loop && s.clip.name == "menu music");

		Program.Run("key escape");
		Assert.True(Host.quit);
	}

	[Fact]
	public void ProgressSavedIsReadBackAtTheNextStart()
	{
		// The fresh save folder holds nothing yet.
		Assert.False(ES2.Exists("highestLevelCompleted"));
		PersistentData.highestLevelCompleted = 1;
		PersistentData.levelStars = new[] { 3, 1, 0, 0 };
		PersistentData.Save();
		// Memory is reset after saving, so the values read after the start can only have come from
		// the save.
		PersistentData.highestLevelCompleted = -1;
		PersistentData.levelStars = new int[4];

		Play("Menu", "wait 0.1");
		Assert.Equal(1, PersistentData.highestLevelCompleted);
		Assert.Equal(new[] { 3, 1, 0, 0 }, PersistentData.levelStars);
	}

	[Fact]
	public void AnAudioClipIsSavedAndLoadedThroughItsEasySaveType()
	{
		float[] samples = { 0.1f, -0.2f, 0.3f, -0.4f, 0.5f, -0.6f };
		// Three samples on 2 channels need 3 × 2 = 6 floats.
		AudioClip clip = AudioClip.Create("jingle", 3, 2, 22050, false);
		clip.SetData(samples, 0);

		ES2.Save(clip, "clip");
		AudioClip loaded = ES2.Load<AudioClip>("clip");

		// Name, length, channels and frequency are compared as one tuple, then every sample value
		// must come back exactly.
		Assert.Equal(("jingle", 3, 2, 22050), (loaded.name, loaded.samples, loaded.channels, loaded.frequency));
		float[] data = new float[6];
		loaded.GetData(data, 0);
		Assert.Equal(samples, data);
	}
}
