/*
 * Runs the level intro: the intro text, then 3, 2, 1 and a final call, each with a sound and a
 * fade. During the final text it loads the last level additively and slides the curtains apart,
 * then unloads its own scene. Fades and curtains step with the menu time group.
 */
using UnityEngine;
using System.Collections;
using RenreVel;
using UnityEngine.UI;
using InControl;

public class IntroScreen : FSM
{
	public Text uiText;
	public Transform leftCurtain;
	public Transform rightCurtain;

	public AudioClip countStartSound;
	public AudioClip countSound;
	public AudioClip countEndSound;

	protected override IEnumerator InitStart()
	{
		Go(IntroTextStart, IntroTextUpdate);
		yield break;
	}

	protected override void InitUpdate()
	{
		
	}

	IEnumerator IntroTextStart()
	{
		yield return new WaitForSeconds(0.1f);

		// Touch controls are turned on only on mobile platforms.
		TouchManager.ControlsEnabled = Application.isMobilePlatform;

		uiText.text = PersistentData.introText;
		SoundManager.PlayOneShot(countStartSound, 1f, 1f);
		yield return StartCoroutine(TextFade(1.5f));

		uiText.text = "3";
		SoundManager.PlayOneShot(countSound, 1f, 1f);
		yield return StartCoroutine(TextFade(0.8f));

		uiText.text = "2";
		SoundManager.PlayOneShot(countSound, 1f, 1f);
		// The scale argument makes each later digit larger: 1, then 1.2, then 1.4.
		yield return StartCoroutine(TextFade(0.8f, 1.2f));

		uiText.text = "1";
		SoundManager.PlayOneShot(countSound, 1f, 1f);
		yield return StartCoroutine(TextFade(0.8f, 1.4f));

		uiText.text = "Catch\nyour\nchance!";
		SoundManager.PlayOneShot(countEndSound, 1f, 1f);

		// Not awaited, so the level load and curtain slide run alongside the final fade.
		StartCoroutine(OpenCurtainOnDelay(0f, 1f));

		yield return StartCoroutine(TextFade(1f));

		SceneLoadManager.UnloadScene(gameObject.scene.name);
	}

	void IntroTextUpdate()
	{

	}

	IEnumerator TextFade(float time, float scale = 1f)
	{
		float currentTime = 0f;
		while(currentTime < time)
		{
			currentTime += TimeManager.GetDeltaTime(TimeManager.TimeGroup.menu);
			// Fades in over the first 10% and out over the last 25%; for a time of 0.8 that is
			// full opacity from 0.08 to 0.6 seconds.
			float alpha = HotFuncs.LerpScale(0f, time * 0.1f, 0f, 1f, currentTime) * HotFuncs.LerpScale(time * 0.75f, time * 1f, 1f, 0f, currentTime);
			float currentScale = HotFuncs.LerpScale(0f, time, 0.9f, 1f, currentTime) * scale;
			uiText.color = new Color(1f, 1f, 1f, alpha);
			uiText.transform.localScale = Vector3.one * currentScale;
			yield return 0;
		}

		yield return new WaitForSeconds(0.15f);
	}

	IEnumerator OpenCurtainOnDelay(float delay, float openTime)
	{
		yield return new WaitForSeconds(delay);

		yield return StartCoroutine(SceneLoadManager.WaitLoadSceneAdditive(PersistentData.LastLoadedLevel, 0f));

		// Curtain start points are read after the level has loaded, then each slides 10 units
		// outward over openTime.
		Vector3 leftStart = leftCurtain.position;
		Vector3 leftEnd = leftCurtain.position + new Vector3(-10f, 0f, 0f);

		Vector3 rightStart = rightCurtain.position;
		Vector3 rightEnd = rightCurtain.position + new Vector3(10f, 0f, 0f);

		float currentTime = 0;
		while(currentTime < openTime)
		{
			currentTime += TimeManager.GetDeltaTime(TimeManager.TimeGroup.menu);
			leftCurtain.position = HotFuncs.LerpScale(0f, openTime, leftStart, leftEnd, currentTime);
			rightCurtain.position = HotFuncs.LerpScale(0f, openTime, rightStart, rightEnd, currentTime);
			yield return 0;
		}

		yield return new WaitForSeconds(0.15f);
	}
}
