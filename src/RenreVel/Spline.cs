using UnityEngine;

namespace RenreVel
{
    /// <summary>
    /// A Catmull-Rom curve through its points; t runs from 0 at the first point to 1 at the last.
    /// </summary>
    public class Spline : MonoBehaviour
    {
        const int SAMPLES = 200;

        public Vector3[] points;

        public Vector3 GetPointAt(float t)
        {
            int last = points.Length - 1;
            float segment = Mathf.Clamp01(t) * last;
            int i = System.Math.Min((int)segment, last - 1);
            float u = segment - i;

            // The end points stand in for the missing neighbours before the first and after the last.
            Vector3 p0 = points[System.Math.Max(i - 1, 0)];
            Vector3 p1 = points[i];
            Vector3 p2 = points[i + 1];
            Vector3 p3 = points[System.Math.Min(i + 2, last)];

            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
        }

        // Sampled: the length of SAMPLES straight steps from the start to t.
        public float GetArclength(float t)
        {
            float length = 0f;
            Vector3 previous = GetPointAt(0f);
            for (int i = 1; i <= SAMPLES; i++)
            {
                Vector3 point = GetPointAt(t * i / SAMPLES);
                length += Vector3.Distance(previous, point);
                previous = point;
            }
            return length;
        }

        // Sampled: the nearest of SAMPLES + 1 evenly spaced values of t.
        public float ClosestTToPosition(Vector3 position)
        {
            float closest = 0f;
            float closestDistance = Vector3.Distance(GetPointAt(0f), position);
            for (int i = 1; i <= SAMPLES; i++)
            {
                float t = (float)i / SAMPLES;
                float distance = Vector3.Distance(GetPointAt(t), position);
                if (distance < closestDistance)
                {
                    closest = t;
                    closestDistance = distance;
                }
            }
            return closest;
        }
    }
}
