/*
 * Shows the credits for at least one second, then on any key loads the Menu scene additively and
 * unloads its own scene once that load finishes.
 */
using UnityEngine;
using System.Collections;
using RenreVel;

public class Credits : FSM
{
	protected override IEnumerator InitStart()
	{
		yield return new WaitForSeconds(1f);
		Go(WaitForKeyStart, WaitForKeyUpdate);
		yield return 0;
	}

	protected override void InitUpdate()
	{
		
	}

	IEnumerator WaitForKeyStart()
	{
		yield return 0;
	}

	void WaitForKeyUpdate()
	{
		if(Input.anyKeyDown)
		{
			Go(DoneStart, DoneUpdate);
		}
	}

	IEnumerator DoneStart()
	{
		yield return StartCoroutine(SceneLoadManager.WaitLoadSceneAdditive("Menu", 1f));
		SceneLoadManager.UnloadScene(gameObject.scene.name);
		yield return 0;
	}

	void DoneUpdate()
	{

	}
}
