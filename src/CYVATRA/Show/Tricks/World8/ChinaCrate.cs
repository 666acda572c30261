/*
 * Keeps a floating crate upright, sets its Buoyancy volume from the load on top, and breaks it
 * when something enters the crate trigger. FixedUpdate nudges the rigidbody's z spin back toward a
 * zero angle. A trick trigger keeps the rigidbodies inside it in bodiesOnTop. Every enter, stay
 * and exit sets the volume to their summed mass plus the volume read in OnEnable, recursing into
 * stacked crates.
 */
using System.Collections.Generic;
using UnityEngine;
using elbeRo;
using elbeRo.General;
using elbeRo.Extensions;
using elbeRo.Physics;
using elbeRo.Utilities;
using CYVATRA.Game.Dolphin;
using CYVATRA.Physics;
using elbeRo.Audio;
using elbeRo.Pooling;

namespace CYVATRA.Show.Tricks.World8
{
    public sealed class ChinaCrate : CachedMonoBehaviour
    {
        [SerializeField] private Collider crateTrigger;
        [SerializeField] private LayerMask crateLayerMask;

        [SerializeField] private Collider trickTrigger;
        [SerializeField] private LayerMask trickLayerMask = ~0;

        [SerializeField] private bool correctInAir = false;
        [SerializeField] private bool keepUpright = true;
        [SerializeField] private float uprightSpeed = 0.5f;
        [SerializeField] private AudioClip hitSound;
        [SerializeField] private GameObject ExplosionEffect;

        private Rigidbody body;
        /// <summary>
        /// Rigidbodies inside the trick trigger, one entry per body. GetTotalMass skips null
        /// entries and this crate's own body.
        /// </summary>
        private List<Rigidbody> bodiesOnTop = new List<Rigidbody>();
        /// <summary>
        /// Buoyancy volume with nothing on top, read in OnEnable. Each trigger event adds the
        /// current load to it.
        /// </summary>
        private float originalVolume;
        private Buoyancy buoyancy;
        /// <summary>
        /// Set while GetTotalMass runs, so a crate reached again through a cycle of stacked crates
        /// returns 0 instead of recursing forever.
        /// </summary>
        private bool summingMass;

        protected override void Awake()
        {
            base.Awake();

            if (crateTrigger != null)
            {
                TriggerDelegate delegateComponent = crateTrigger.gameObject.AddComponent<TriggerDelegate>();
                delegateComponent.ignoreTrigger = false;
                delegateComponent.targetLayerMask = crateLayerMask;
                delegateComponent.hideFlags = HideFlags.NotEditable;
                delegateComponent.TriggerEnter += HandleCrateTriggerEnter;
            }

            if (trickTrigger != null)
            {
                TriggerDelegate delegateComponent = trickTrigger.gameObject.AddComponent<TriggerDelegate>();
                delegateComponent.ignoreTrigger = false;
                delegateComponent.targetLayerMask = trickLayerMask;
                delegateComponent.hideFlags = HideFlags.NotEditable;
                delegateComponent.TriggerEnter += HandleTrickTriggerEnter;
                delegateComponent.TriggerStay += HandleTrickTriggerStay;
                delegateComponent.TriggerExit += HandleTrickTriggerExit;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            body = GetComponent<Rigidbody>();
            buoyancy = GetComponent<Buoyancy>();
            if (buoyancy != null)
            {
                originalVolume = buoyancy.volume;
            }
        }

        public void FixedUpdate()
        {
            if (keepUpright)
            {

                // Unless correctInAir is set, there is no correction while less than 5 percent
                // submerged, so an airborne crate spins freely.
                if (buoyancy != null && !correctInAir && buoyancy.submerged < 0.05f)
                    return;

                if (body != null)
                {
                    float angle = body.transform.eulerAngles.z;

                    //axis seems to be unstable
                    if (Mathf.Approximately(body.angularVelocity.z, 0) && Mathf.Approximately(angle, 0))
                    {
                        // At rest and already level, spin on the other axes is cleared as well.
                        body.angularVelocity = Vector3.zero;
                        return;
                    }

                    // Folds the angle into 0..180 and scales it to 0..1, so 30 and 330 degrees
                    // both give 0.167. With uprightSpeed 0.5, z spin changes by 0.083 each step:
                    // negative below 180, positive above.
                    float delta = (angle > 180f) ? 360f - angle : angle;
                    delta = delta / 180f;

                    if (angle < 180)
                    {
                        body.angularVelocity += new Vector3(0, 0, -delta * uprightSpeed);
                    }
                    else
                    {
                        body.angularVelocity += new Vector3(0, 0, delta * uprightSpeed);
                    }
                }
            }
        }

        public float GetTotalMass()
        {
            float val = 0;

            if (summingMass)
                return val;
            summingMass = true;

            // The finally clears the guard even if a nested call throws, so later sums are not
            // stuck at 0.
            try
            {
            for (int i = 0; i < bodiesOnTop.Count; i++)
            {
                Rigidbody b = bodiesOnTop[i];

                // Stacked crates add their own load recursively, and rubber blocks are left out. A
                // crate already being summed adds no load a second time.
                if (b != null && b != body)
                {
                    ChinaCrate crate = b.GetComponent<ChinaCrate>();
                    RubberBlock rubberBlock = b.GetComponent<RubberBlock>();

                    if (crate != null)
                    {
                        val = val + crate.GetTotalMass() + b.mass;
                    }
                    else if (rubberBlock != null)
                    {
                        continue;
                    }
                    else
                    {
                        val += b.mass;
                    }
                }
            }
            }
            finally
            {
                summingMass = false;
            }

            return val;
        }


        /// <summary>
        /// The Objective is looked up on this crate when the trigger fires, before the crate is
        /// destroyed.
        /// </summary>
        private void HandleCrateTriggerEnter(Collider thisCollider, Collider otherCollider)
        {
            // Play sound etc.

            AudioManager.Play("barrel");

            // spawn explosion graphic

            GameObjectPool.Instantiate(ExplosionEffect, null, transform.position, default, default);

            // Objectschritt abschließen

            Objective objective = GetComponent<Objective>();
            if (objective != null)
            {
                objective.SetCompleted(Dolphin.Instance);
            }

            //Destroy
            Destroy(gameObject);
        }


        private void HandleTrickTriggerEnter(Collider thisCollider, Collider otherCollider)
        {
            Rigidbody b = otherCollider.GetComponent<Rigidbody>();
            // Falls back to a parent rigidbody, so child colliders of one body count as that body.
            b = (b == null) ? otherCollider.GetComponentInParent<Rigidbody>() : b;


            // Several colliders of one body entering still add a single entry.
            if (!bodiesOnTop.Contains(b))
            {
                bodiesOnTop.Add(b);
            }

            buoyancy.volume = GetTotalMass() + originalVolume;
        }


        private void HandleTrickTriggerStay(Collider thisCollider, Collider otherCollider)
        {
            // Recomputed on every stay, so the volume follows mass changes in stacked crates.
            buoyancy.volume = GetTotalMass() + originalVolume;
        }


        private void HandleTrickTriggerExit(Collider thisCollider, Collider otherCollider)
        {
            Rigidbody body = otherCollider.GetComponent<Rigidbody>();
            body = (body == null) ? otherCollider.GetComponentInParent<Rigidbody>() : body;

            // A body leaves the list as soon as any one of its colliders exits the trigger.
            if (bodiesOnTop.Contains(body))
            {
                bodiesOnTop.Remove(body);
            }

            buoyancy.volume = GetTotalMass() + originalVolume;
        }

    }
}
