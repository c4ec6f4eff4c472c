/*
 * Drives a state machine in which each state is a coroutine to start plus an action run every
 * tick. Go only records the requested state. The switch happens on the next tick of whichever
 * Unity callback updateType selects. The switch stops the old coroutine, starts the new one and
 * resets timeInState.
 */
using UnityEngine;
using System.Collections;

namespace RenreVel
{
    public abstract class FSM : MonoBehaviour
    {
        public enum UpdateType
        {
            Update,
            FixedUpdate,
            LateUpdate
        }
        [HideInInspector]
        public UpdateType updateType;

        private System.Func<IEnumerator> currentStateStart;
        private System.Action currentStateUpdate;

        private System.Func<IEnumerator> desiredStateStart;
        private System.Action desiredStateUpdate;

        protected abstract IEnumerator InitStart();
        protected abstract void InitUpdate();

        /// <summary>
        /// Stays infinite until the first state switch, then counts seconds since the current state
        /// began.
        /// </summary>
        protected float timeInState = float.PositiveInfinity;

        protected void Awake() {
            // Queues the initial state; it actually starts on the first tick.
            Go(InitStart, InitUpdate);
        }

        void FsmUpdate() {
            // Delegates compare by target and method, so calling Go with the state that is already
            // current does not restart it or reset its timer.
            if (desiredStateStart != currentStateStart || desiredStateUpdate != currentStateUpdate) {
                if (currentStateStart != null)
                    StopCoroutine(currentStateStart.Method.Name);

                currentStateStart = desiredStateStart;
                currentStateUpdate = desiredStateUpdate;
                timeInState = 0;

                if (currentStateStart != null)
                    StartCoroutine(currentStateStart.Method.Name);
            }

            if (currentStateUpdate != null)
                currentStateUpdate();

            // The time is added after the state's action runs, so the action sees 0 on a new
            // state's first tick.
            timeInState += (updateType == UpdateType.FixedUpdate) ? Time.fixedDeltaTime : Time.deltaTime;
        }

        public void Update() {
            if (updateType != UpdateType.Update)
                return;

            FsmUpdate();
        }

        public void FixedUpdate() {
            if (updateType != UpdateType.FixedUpdate)
                return;

            FsmUpdate();
        }

        public void LateUpdate() {
            if (updateType != UpdateType.LateUpdate)
                return;

            FsmUpdate();
        }

        /// <summary>
        /// A second call before the next tick replaces the first, so only the last request takes
        /// effect.
        /// </summary>
        public void Go(System.Func<IEnumerator> newStateStart, System.Action newStateUpdate) {
            desiredStateStart = newStateStart;
            desiredStateUpdate = newStateUpdate;
        }

        /// <summary>
        /// Returns the requested state, which may not have started running yet.
        /// </summary>
        public System.Func<IEnumerator> GetStateStart() {
            return desiredStateStart;
        }

        public System.Action GetStateUpdate() {
            return desiredStateUpdate;
        }
    }
}
