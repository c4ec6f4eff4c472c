/*
 * Takes its visible pose from where it sits in the scene and its hidden pose from hiddenTransform,
 * then starts hidden. Each frame the active state eases position and rotation toward its own pose.
 * PopOut and PopIn switch state only from the opposite state, so repeated calls do nothing.
 */
using UnityEngine;
using System.Collections;
using RenreVel;

public class Bird : FSM
{
	public Transform hiddenTransform;

	Vector3 hiddenPosition;
	Vector3 visiblePosition;

	Quaternion hiddenRotation;
	Quaternion visibleRotation;

	protected override IEnumerator InitStart()
	{
		hiddenPosition = hiddenTransform.position;
		hiddenRotation = hiddenTransform.rotation;
		visiblePosition = transform.position;
		visibleRotation = transform.rotation;

		// hiddenTransform serves only as a pose marker, so its object is switched off once read.
		hiddenTransform.gameObject.SetActive(false);
		transform.position = hiddenPosition;
		transform.rotation = hiddenRotation;

		Go(HiddenStart, HiddenUpdate);

		yield break;
	}

	protected override void InitUpdate()
	{
		
	}

	IEnumerator HiddenStart()
	{
		yield return 0;
	}

	void HiddenUpdate()
	{
		// A Lerp factor of 10 times delta time closes about a sixth of the remaining gap per frame
		// at 60 fps.
		transform.position = Vector3.Lerp(transform.position, hiddenPosition, Time.deltaTime * 10f);
		transform.rotation = Quaternion.Slerp(transform.rotation, hiddenRotation, Time.deltaTime * 10f);
	}

	public void PopOut()
	{
		if(GetStateUpdate() == HiddenUpdate)
		{
			Go(VisibleStart, VisibleUpdate);
		}
	}

	IEnumerator VisibleStart()
	{
		yield break;
	}

	void VisibleUpdate()
	{
		transform.position = Vector3.Lerp(transform.position, visiblePosition, Time.deltaTime * 10f);
		transform.rotation = Quaternion.Slerp(transform.rotation, visibleRotation, Time.deltaTime * 10f);
	}

	public void PopIn()
	{
		if(GetStateUpdate() == VisibleUpdate)
		{
			Go(HiddenStart, HiddenUpdate);
		}
	}
}
