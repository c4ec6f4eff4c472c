/*
 * Fades the arrow sprite in as the hand moves 2 to 4 units from the arrow's start, while bobbing
 * it back along its up axis by up to 0.5 units.
 */
using UnityEngine;
using RenreVel;

public class ArrowGuide : MonoBehaviour 
{
	public Transform hand;

	Vector3 startPos;
	float t;

	void Start()
	{
		t = 0f;
		startPos = transform.position;
	}
	
	void Update() 
	{
		float dist = Vector3.Distance(hand.position, startPos);
		float a =  HotFuncs.LerpScale(2f, 4f, 0f, 1f, dist);
		Color col = new Color(1f, 1f, 1f, a);
		GetComponent<SpriteRenderer>().color = col;

		float i = Mathf.Sin(t) * 0.5f + 0.5f;

		transform.position = startPos - transform.up * i * 0.5f;
		t += TimeManager.deltaTime * 5f;
	}
}
