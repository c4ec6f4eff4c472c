/*
 * Shows a filled star when the collected star count reaches this star's threshold, for example
 * threshold 2 with 3 collected.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverStar : MonoBehaviour
{
	public Sprite filledStar;
	public Sprite emptyStar;
	public int starCount;

	void Start()
	{
		if(Pickup.starCount >= starCount)
		{
			GetComponent<Image>().sprite = filledStar;
		}
		else
		{
			GetComponent<Image>().sprite = emptyStar;
		}
	}

	void Update()
	{
		
	}
}
