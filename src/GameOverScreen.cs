/*
 * Offers replay and main menu on the game over screen, with Escape or Q also going to the menu.
 * The first choice clears respondToInputs, so later presses do nothing. Replay fades out, unloads
 * and reloads the last level, then restores time scale and unloads this screen and the recorded
 * end screen. The menu path loads the menu first, then unloads the level and both screens.
 */
using UnityEngine;
using System.Collections;
using RenreVel;

public class GameOverScreen : MonoBehaviour 
{
	public AudioClip sound;

	bool respondToInputs = true;

	public void ReplayLevel()
	{
		if(respondToInputs)
		{
			respondToInputs = false;
			StartCoroutine(ReplayCoroutine());
		}
	}

	IEnumerator ReplayCoroutine()
	{
		ScreenFadeManager.FadeOutToBlack(0.3f);
		yield return new WaitForSeconds(0.3f);

		SceneLoadManager.UnloadScene(PersistentData.LastLoadedLevel);
		yield return StartCoroutine(SceneLoadManager.WaitLoadSceneAdditive(PersistentData.LastLoadedLevel, 0f));
		// The lose and win states in Hand set time scale to 0, so it is put back to 1 here.
		TimeManager.timeScale = 1f;

		ScreenFadeManager.FadeIn(0.3f);
		SceneLoadManager.UnloadScene(gameObject.scene.name);
		SceneLoadManager.UnloadScene(PersistentData.endScreenToUnload);

		yield break;
	}

	public void LoadMainMenu()
	{
		if(respondToInputs)
		{
			respondToInputs = false;
			StartCoroutine(MainMenuCoroutine());
		}
	}

	IEnumerator MainMenuCoroutine()
	{
		yield return StartCoroutine(SceneLoadManager.WaitLoadSceneAdditive(PersistentData.mainMenuLevel, 1f));
		TimeManager.timeScale = 1f;
		SceneLoadManager.UnloadScene(PersistentData.LastLoadedLevel);
		SceneLoadManager.UnloadScene(gameObject.scene.name);
		SceneLoadManager.UnloadScene(PersistentData.endScreenToUnload);
		yield break;
	}

	void Start()
	{
		PersistentData.Save();
		SoundManager.PlayOneShot(sound, 1f, 1f);
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Q))
		{
			LoadMainMenu();
		}
	}
}
