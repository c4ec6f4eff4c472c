/*
 * Moves this object along a spline toward a point trackOffsetDist of arc length behind the spline
 * point closest to obj. Its speed eases toward a value set by how far it lags that point.
 */
using UnityEngine;
using RenreVel;

public class CameraTrackObjectAlongSpline : MonoBehaviour 
{
	public Spline spline;
	public Transform obj;
	public float trackOffsetDist;
	public float minSpeed;
	public float maxSpeed;

	float t;
	float speed;

	void Start()
	{
		t = 0f;
		speed = 0f;
	}

	void Update()
	{
		float arcLength = spline.GetArclength(1f);
		// The offset is turned into t units through the total arc length: 5 units on a 50-unit
		// spline is 0.1.
		float desiredT = spline.ClosestTToPosition(obj.position) - trackOffsetDist / arcLength;

		float delta = spline.GetArclength(desiredT) - spline.GetArclength(t);

		// A gap of 0 picks the middle of minSpeed and maxSpeed.
		float desiredSpeed = HotFuncs.LerpScale(-2f, 2f, minSpeed, maxSpeed, delta);

		speed = Mathf.Lerp(speed, desiredSpeed, TimeManager.deltaTime * 4f);
		t += (speed * TimeManager.deltaTime) / arcLength;

		Vector3 pos = spline.GetPointAt(t);
		// Keeps this object's own z so only x and y follow the spline.
		pos.z = transform.position.z;
		transform.position = pos;

		Debug.DrawRay(spline.GetPointAt(desiredT), Vector3.up);
		Debug.DrawRay(spline.GetPointAt(t), Vector3.up);
	}
}
