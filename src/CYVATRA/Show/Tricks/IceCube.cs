/*
 * One cube hanging in a swinging chain under an IceCubeStack. While it is attached and the stack's
 * scale tween is done, each frame places it on a pendulum arc around the stack's pivot and records
 * how far it moved. When the player hits it, the stack detaches every cube below it, the objective
 * is completed, effects and sound play, and the cube is destroyed. A detached cube switches to
 * physics, carrying its last swing speed.
 */
using CYVATRA.Game;
using UnityEngine;
using elbeRo.Audio;
using elbeRo.Singleton;
using elbeRo.Attributes;

namespace CYVATRA.Show.Tricks {
    public sealed class IceCube : elbeRo.General.CachedMonoBehaviour {

        [SerializeField, Tag]
        private string targetTag = "Player";

        [SerializeField]
        private GameObject[] particleEffects;
        [SerializeField]
        private AudioObject audioObject;
        [SerializeField]
        private CYVATRA.Physics.Buoyancy buoyancy;

        private IceCubeStack stack;
        private Objective objective;
        private Vector3 currentVelocity = Vector3.zero;
        private Vector3 lastPosition;

        private float radius;
        private float timePassed;
        private bool detached;
        private bool initialized;

        public void Start() {
            // A null stack here means one was not already found by OnStackTweenComplete, which can
            // run before this Start.
            if (stack == null)
                stack = GetComponentInParent<IceCubeStack>();
            objective = GetComponent<Objective>();

            // This flag keeps Update from swinging the cube before Start has found its stack and
            // objective.
            initialized = true;
        }

        void Update() {
            if (initialized && !detached && stack && (!stack.tweenEffect || !stack.tweenEffect.IsTweening)) { //move if still attached and not hit when
                                                                                      // the stack is complete and the effect is done
                timePassed += Time.deltaTime * stack.SwingSpeed;

                // The angle is sin(time) times half of MaxAngle, so with MaxAngle 60 the cube
                // swings between -30 and 30 degrees. At angle 0 it hangs straight below the pivot
                // at distance radius; z is forced to 0.
                transform.position = new Vector3(stack.PivotX - Mathf.Sin(Mathf.Sin(timePassed) * (stack.MaxAngle * Mathf.Deg2Rad / 2)) * radius,
                                                 stack.PivotY - Mathf.Cos(Mathf.Sin(timePassed) * (stack.MaxAngle * Mathf.Deg2Rad / 2)) * radius,
                                                 0);
                // The rotation turns the cube's x axis toward the pivot.
                transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(stack.PivotY - transform.position.y, stack.PivotX - transform.position.x) * Mathf.Rad2Deg);
                // This stores the distance moved in one frame, not speed per second;
                // DetachFromStack converts it.
                currentVelocity = new Vector3(transform.position.x - lastPosition.x, transform.position.y - lastPosition.y, transform.position.z - lastPosition.z);
                lastPosition = transform.position;
            }
        }

        public void DetachFromStack() {
            if (!detached) {
                detached = true;
                Rigidbody rb = gameObject.GetComponent<Rigidbody>();
                rb.useGravity = true;
                rb.isKinematic = false;
                // Dividing by the current frame time turns the last step into a speed, e.g. 0.1
                // units over 0.02 s gives 5 units per second; z is dropped.
                rb.velocity = new Vector3(currentVelocity.x / Time.deltaTime, currentVelocity.y / Time.deltaTime, 0);
                if (buoyancy != null) {
                    buoyancy.enabled = true;
                }
            }
        }

        public void OnStackTweenComplete() {
            if (stack == null)
                stack = GetComponentInParent<IceCubeStack>();
            // The radius is the cube's resting distance below the pivot. It stays 0 until this
            // runs, but Update does not swing until the tween is done.
            radius = stack.PivotY - transform.position.y;
            lastPosition = transform.position;
        }
        void OnTriggerEnter(Collider col)
        {
            if (col != null && col.CompareTag(targetTag)) 
            {
                // Only a cube that is still attached makes the stack detach the cubes below it.
                if (!detached)
                    stack.CheckStack(transform.position.y);

                IPlayerAgent player = col.gameObject.GetComponent<IPlayerAgent>();
                if (player != null) {
                    objective.SetCompleted(player);
                }
                for (int i = 0; i < particleEffects.Length; i++) {
                    Instantiate(particleEffects[i], transform.position, transform.rotation);
                }

                if (audioObject)  //if a reference is set, play it
                {
                    elbeRo.Audio.AudioManager.Play(audioObject);
                }
                Destroy(gameObject);
            }
        }
    }
}
