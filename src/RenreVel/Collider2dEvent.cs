/*
 * Fires UnityEvents as the triggerObject's position enters, stays inside or leaves the Collider2D
 * on the same GameObject. The check is a per-frame point test rather than physics callbacks.
 */
using UnityEngine;
using UnityEngine.Events;

namespace RenreVel
{
    [System.Serializable]
    public class TriggerEvent : UnityEvent
    {
    }


    public class Collider2dEvent : MonoBehaviour
    {
        public Transform triggerObject;
        public TriggerEvent onEnter;
        public TriggerEvent onInside;
        public TriggerEvent onExit;
        private bool inside = false;
        Collider2D myCollider;

        void Awake() {
            myCollider = GetComponent<Collider2D>();
        }

        // Update is called once per frame
        void Update () {
            var prevInside = inside;
            // Keeping the previous result makes onEnter and onExit fire only on the frame of a
            // transition. On the entering frame, onEnter fires before onInside.
            inside = myCollider.OverlapPoint(triggerObject.position);

            if (!prevInside && inside)
                onEnter.Invoke();

            if (prevInside && !inside)
                onExit.Invoke();

            if (inside)
                onInside.Invoke();
        }
    }
}
