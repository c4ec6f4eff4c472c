/*
 * Draws a stretchy arm as a ribbon mesh trailing behind the wrist. Update keeps four parallel
 * per-point lists. It pins the last point to the wrist and adds a point whenever the tip segment
 * passes POINT_DISTANCE. It drops the oldest point when there are too many or that point leaves
 * the view, and it steps a spring wobble fed by the hand's turning. LateUpdate then rebuilds the
 * mesh from those lists.
 */
using UnityEngine;
using System.Collections.Generic;
using RenreVel;
public class Arm : MonoBehaviour 
{
	const int MAX_POINTS = 300;
	const float WIDTH = 1.2f;
	const float TEXTURE_ASPECT = 8f;

	/// <summary>
	/// The four lists stay the same length, since every Add and RemoveAt touches all of them at the
	/// same index.
	/// </summary>
	List<Vector3> armPoints = new List<Vector3>();
	List<Vector3> armDirections = new List<Vector3>();
	List<float> armWobbles = new List<float>();
	List<float> armWobbleSpeeds = new List<float>();

	public Camera mainCam;
	public Transform wrist;
	public MeshFilter meshFilter;
	public Hand hand;

	public float POINT_DISTANCE = 0.15f;
	public float WOBBLE_STR;

	float tipWobbleSpeed;

	void Start()
	{
		armPoints.Add(wrist.position + Vector3.right * 2f);
		armPoints.Add(wrist.position);

		armDirections.Add(-transform.right);
		armDirections.Add(-transform.right);

		armWobbles.Add(0f);
		armWobbles.Add(0f);

		armWobbleSpeeds.Add(0f);
		armWobbleSpeeds.Add(0f);

		tipWobbleSpeed = 0f;
	}
	
	void Update() 
	{
		armPoints[armPoints.Count - 1] = wrist.position;
		armDirections[armDirections.Count - 1] = (armPoints[armPoints.Count - 1] - armPoints[armPoints.Count - 2]).normalized;

        //add an extra point for every time the arm length increments
        while (Vector3.Distance(armPoints[armPoints.Count - 2], armPoints[armPoints.Count - 1]) > POINT_DISTANCE)
        {
			Vector3 dir = (armPoints[armPoints.Count - 1] - armPoints[armPoints.Count - 2]).normalized;
			// Pins the old tip exactly POINT_DISTANCE from the previous point and starts a new tip
			// at the wrist; a 0.4 gap at spacing 0.15 loops twice and leaves a 0.1 tip segment.
			armPoints[armPoints.Count - 1] = armPoints[armPoints.Count - 2] + dir * POINT_DISTANCE;

			armPoints.Add(wrist.position);
            armDirections.Add(dir);
			armWobbles.Add(0f);
			// A new point starts with the current tip wobble speed, so the turn being made as it
			// is laid keeps swinging it.
			armWobbleSpeeds.Add(tipWobbleSpeed);
		}

		// A full turn (fraction 1) takes half a second to feed in at 2 per second.
		tipWobbleSpeed = Mathf.MoveTowards(tipWobbleSpeed, -hand.turnPercent, Time.deltaTime * 2f);

		//remove the first arm point as the player gets further away
		if(armPoints.Count > MAX_POINTS || (armPoints.Count > 3 && !IsPointOnScreen(armPoints[0])))
		{
			// At most one point goes per frame, and the off-screen rule never takes the arm below
			// three points.
			armPoints.RemoveAt(0);
			armDirections.RemoveAt(0);
            armWobbles.RemoveAt(0);
			armWobbleSpeeds.RemoveAt(0);
        }

        // update the wobbling
        for (int i = 0; i < armWobbles.Count; i++)
        {
            armWobbles[i] += 3f * armWobbleSpeeds[i] * TimeManager.deltaTime; //update position
            armWobbleSpeeds[i] -= armWobbles[i] * Time.deltaTime*20f; //update velocity
            armWobbles[i] = Mathf.Lerp(armWobbles[i], 0f, Time.deltaTime*0.66f); //damp for drag
		}

	}

	void LateUpdate()
	{

		Vector3[] vertices = new Vector3[armPoints.Count * 3];
		Vector2[] uv = new Vector2[armPoints.Count * 3];
		// Three vertices per point and four triangles per segment: 10 points give 30 vertices and
		// 108 indices.
		int[] triangles = new int[(armPoints.Count - 1) * 12];

		Quaternion ur = Quaternion.Euler(0f, 0f, 90f);
		Quaternion dl = Quaternion.Euler(0f, 0f, -90f);

		float tipSegmentLength = Vector3.Distance(armPoints[armPoints.Count - 1], armPoints[armPoints.Count - 2]);

        //add vertices
		for (int i = 0; i < armPoints.Count; i++)
		{
			int vi = i * 3;

			// Distance back to the tip along the arm; the tip point itself comes out zero or
			// negative and is clamped to 0.
			float dist = Mathf.Max(0f, (armPoints.Count - 2 - i) * POINT_DISTANCE + tipSegmentLength);

			// A point 1.75 units back from the tip gets half wobble strength.
			float wobbleStr = HotFuncs.LerpScale(1f, 2.5f, 0f, 1f, dist);

			Vector3 pos = armPoints[i] + (dl * armDirections[i] * 0.5f* WIDTH*armWobbles[i]*wobbleStr) * WOBBLE_STR;
			vertices[vi + 0] = meshFilter.transform.InverseTransformPoint(pos + dl * armDirections[i] * 0.5f * WIDTH);
			vertices[vi + 1] = meshFilter.transform.InverseTransformPoint(pos);
			vertices[vi + 2] = meshFilter.transform.InverseTransformPoint(pos + ur * armDirections[i] * 0.5f * WIDTH);

			// u is measured from the tip, so the texture repeats every 9.6 units and stays fixed
			// to the hand as the arm grows.
			float u = dist / (WIDTH * TEXTURE_ASPECT);
            uv[vi + 0] = new Vector2(u, 1f);
            uv[vi + 1] = new Vector2(u, 0.5f);
            uv[vi + 2] = new Vector2(u, 0f);
        }

        //add indicies
		for (int i = 0; i < armPoints.Count - 1; i++)
		{
			int ti = i * 12;
			int vi = i * 3;
			triangles[ti+0] = vi + 0;
			triangles[ti+1] = vi + 1;
			triangles[ti+2] = vi + 3;
			triangles[ti+3] = vi + 3;
			triangles[ti+4] = vi + 1;
			triangles[ti+5] = vi + 4;
			triangles[ti+6] = vi + 1;
			triangles[ti+7] = vi + 2;
			triangles[ti+8] = vi + 4;
			triangles[ti+9] = vi + 4;
			triangles[ti+10] = vi + 2;
			triangles[ti+11] = vi + 5;
		}

		// Clear runs first so the old triangle indices never point past a shorter new vertex
		// array.
		meshFilter.mesh.Clear();
		meshFilter.mesh.vertices = vertices;
		meshFilter.mesh.triangles = triangles;
		meshFilter.mesh.uv = uv;
	}

	bool IsPointOnScreen(Vector3 point)
	{
		// Assumes an orthographic camera; with size 5 and aspect 16:9 the padded half extents are
		// about 10.09 in x and 6.2 in y.
		float height = mainCam.orthographicSize;
		float width = mainCam.orthographicSize * mainCam.aspect;
		return point.x > mainCam.transform.position.x - width - WIDTH && point.x < mainCam.transform.position.x + width + WIDTH && point.y > mainCam.transform.position.y - height - WIDTH && point.y < mainCam.transform.position.y + height + WIDTH;
	}
}
