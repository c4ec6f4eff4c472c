/*
 * Starts the menu music loop and quits the application on Escape or Q.
 */
using UnityEngine;
using RenreVel;

public class MainMenu : MonoBehaviour 
{
	public AudioClip music;

	void Start()
	{
		SoundManager.PlayLoop(music, 1f, 0.75f);
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Q))
		{
			Application.Quit();
		}
	}
}
