/*
 * Waits in a hold state until Launch is called, then flies ballistically under gravity using
 * TimeManager delta time.
 */
using UnityEngine;
using System.Collections;
using RenreVel;

public class Egg : FSM
{
	[Range(-180f, 180f)]
	public float angle;

	public float gravity = -10f;
	public float launchStrength = 10f;

	Vector3 velocity = new Vector3(0f, 0f, 0f);

	protected override IEnumerator InitStart()
	{
		Go(HoldStart, HoldUpdate);
		yield break;
	}

	protected override void InitUpdate()
	{
		
	}

	IEnumerator HoldStart()
	{
		yield return 0;
	}

	void HoldUpdate()
	{
		
	}

	public void Launch()
	{
		// Only the first Launch from hold counts, so later calls can't reset the flight.
		if(GetStateUpdate() == HoldUpdate)
		{
			Go(LaunchStart, LaunchUpdate);
		}
	}

	IEnumerator LaunchStart()
	{
		// The angle turns up clockwise: 90 launches along +x, -90 along -x.
		velocity = Quaternion.Euler(0f, 0f, -angle) * Vector3.up * launchStrength;
		yield break;
	}

	void LaunchUpdate()
	{
		transform.position = transform.position + velocity * TimeManager.deltaTime;
		// gravity is negative by default, so the egg rises, slows and falls back.
		velocity += Vector3.up * gravity * TimeManager.deltaTime;
	}
}
