/*
 * Preloads the next level and plays a sound. It loads that level after time seconds, or on any key
 * once the init state is over one second old.
 */
using UnityEngine;
using System.Collections;
using RenreVel;

public class LevelEndImage : FSM 
{
	public bool unloadBeforeNextLevel;

	public AudioClip sound;

	public string nextLevel = "YouWin";

	public float time = 4f;

	protected override IEnumerator InitStart()
	{
		SceneLoadManager.PreloadScene(nextLevel);

		SoundManager.PlayOneShot(sound, 1f, 1f);

		yield return new WaitForSeconds(time);
		Go(LoadNextLevelStart, LoadNextLevelUpdate);

		yield break;
	}

	protected override void InitUpdate()
	{
		if(Input.anyKeyDown && timeInState > 1f)
		{
			Go(LoadNextLevelStart, LoadNextLevelUpdate);
		}
	}

	IEnumerator LoadNextLevelStart()
	{
		if(unloadBeforeNextLevel)
		{
			SoundManager.StopAllLoops(3f);
		}

		// Saved so the game over screen can unload this scene later when it stays loaded.
		PersistentData.endScreenToUnload = gameObject.scene.name;

		yield return StartCoroutine(SceneLoadManager.WaitLoadSceneAdditive(nextLevel, unloadBeforeNextLevel ? 6f : 0f));

		if(unloadBeforeNextLevel)
		{
			SceneLoadManager.UnloadScene(gameObject.scene.name);
		}
	}

	void LoadNextLevelUpdate()
	{
		
	}
}
