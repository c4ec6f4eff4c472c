/*
 * Sets three star images from a level's saved star count and hides the entry unless the level is
 * unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using RenreVel;

public class MainMenuStars : MonoBehaviour
{
	public Sprite starFilled;
	public Sprite starEmpty;

	public Image Star1;
	public Image Star2;
	public Image Star3;

	public int levelIndex;

	void Start()
	{
		Star1.sprite = (PersistentData.levelStars[levelIndex] >= 1) ? starFilled : starEmpty;

		Star2.sprite = (PersistentData.levelStars[levelIndex] >= 2) ? starFilled : starEmpty;

		Star3.sprite = (PersistentData.levelStars[levelIndex] >= 3) ? starFilled : starEmpty;

		// Entries show up to one past the highest completed level: with 2 completed, indexes up to
		// 3 appear.
		gameObject.SetActive(levelIndex <= PersistentData.highestLevelCompleted + 1);
	}

	void Update()
	{
		
	}
}
