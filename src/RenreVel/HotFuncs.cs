/*
 * Provides static helpers that map a value from one range onto another, for floats, Vector3 and
 * Vector2.
 */
using UnityEngine;

namespace RenreVel
{
    public class HotFuncs : MonoBehaviour
    {
        // Linear interpolate from the scale inLow..inHigh onto outLow..outHigh, clamped.
        public static float LerpScale(float inLow, float inHigh, float outLow, float outHigh, float inVal) {
            // Worked example: range 0..10 onto 100..200. An input of 5 gives ratio 0.5 and a
            // result of 150. An input of 20 clamps to ratio 1 and gives 200. A reversed input
            // range such as 10..0 also works: an input of 2 gives ratio 0.8.
            float ratio = Mathf.Clamp01((inVal - inLow) / (inHigh - inLow));
            return outLow + ratio * (outHigh - outLow);
        }
        public static Vector3 LerpScale(float inLow, float inHigh, Vector3 outLow, Vector3 outHigh, float inVal) {
            float ratio = Mathf.Clamp01((inVal - inLow) / (inHigh - inLow));
            return outLow + ratio * (outHigh - outLow);
        }
        public static Vector2 LerpScale(float inLow, float inHigh, Vector2 outLow, Vector2 outHigh, float inVal) {
            float ratio = Mathf.Clamp01((inVal - inLow) / (inHigh - inLow));
            return outLow + ratio * (outHigh - outLow);
        }
    }
}
