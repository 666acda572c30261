/*
 * Freezes a rigidbody while the game is paused and restores its motion on resume. Pause changes
 * arrive from GamePauseEvent and are also polled each physics step from CYVATRAGame.Paused. The
 * isPaused check makes repeated calls with the same state do nothing.
 */
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.General;
using UnityEngine;

namespace CYVATRA.Physics {
    [AddComponentMenu("CYVATRA/Physics/PhysicsSleep")]
    public class PhysicsSleep : CachedMonoBehaviour {
        private Vector3 lastAngularVelocity;
        private Vector3 lastVelocity;
        private bool wasKinematic;
        private bool isPaused;
        private Rigidbody cachedRigidbody;

        protected override void OnEnable() {
            base.OnEnable();

            // Fetched on every enable. Without a Rigidbody, the pause state is still tracked but
            // nothing is changed.
            cachedRigidbody = GetComponent<Rigidbody>();
            EventSystem.Instance.AddListener<GamePauseEvent>(HandleGamePauseEvent);
        }

        protected void OnDisable() {
            EventSystem.Instance.RemoveListener<GamePauseEvent>(HandleGamePauseEvent);
        }

        protected void FixedUpdate() {
            if (cachedRigidbody && isPaused != CYVATRAGame.Paused) {
                PauseRigidbody(CYVATRAGame.Paused);
            }
        }

        private void HandleGamePauseEvent(GamePauseEvent ev) {
            PauseRigidbody(ev.Paused);
        }

        private void PauseRigidbody(bool pause) {
            if (isPaused != pause) {
                isPaused = pause;
                if (cachedRigidbody) {
                    if (pause) {
                        // A body that was already kinematic stays kinematic on resume and gets no
                        // velocities written back, because only non-kinematic bodies had theirs
                        // saved and zeroed.
                        wasKinematic = cachedRigidbody.isKinematic;
                        if (!cachedRigidbody.isKinematic) {
                            lastAngularVelocity = cachedRigidbody.angularVelocity;
                            lastVelocity = cachedRigidbody.velocity;

                            cachedRigidbody.velocity = Vector3.zero;
                            cachedRigidbody.angularVelocity = Vector3.zero;
                        }
                        cachedRigidbody.isKinematic = true;
                        cachedRigidbody.Sleep();
                    } else if (!wasKinematic) {
                        cachedRigidbody.isKinematic = false;
                        cachedRigidbody.velocity = lastVelocity;
                        cachedRigidbody.angularVelocity = lastAngularVelocity;
                    }
                }
            }
        }
    }
}
