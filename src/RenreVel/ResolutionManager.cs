/*
 * Has an empty Update, so it does no work each frame.
 */
using UnityEngine;


namespace RenreVel
{
    public class ResolutionManager : MonoBehaviour
    {
        void Update()
        {
        }
    }
}
