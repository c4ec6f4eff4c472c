using UnityEngine;

public class Pickup : MonoBehaviour
{
	/// <summary>
	/// Stars picked up in the level being played.
	/// </summary>
	public static int starCount;

	public Hand hand;

	void Awake()
	{
		// Every level load starts the count again.
		starCount = 0;
	}

	void Update()
	{
		// Collected once the hand's collision circle reaches it; hiding it keeps it from counting twice.
		if(Vector3.Distance(hand.position, transform.position) <= hand.radius)
		{
			starCount++;
			gameObject.SetActive(false);
		}
	}
}
