/*
 * Waits the configured number of seconds after Start, then destroys the whole GameObject.
 */
using UnityEngine;
using System.Collections;

namespace RenreVel
{
    public class DestroyAfterSeconds : MonoBehaviour
    {

        public float seconds = 2f;

        // Use this for initialization
        IEnumerator Start () {
            yield return new WaitForSeconds(seconds);
            Destroy(gameObject);
        }
    }
}
