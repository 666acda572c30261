/*
 * Spawns, moves and removes the props that go with a dolphin's dance. Spawn picks a prefab by
 * dance type, creates it at an attach node found by name under the dolphin, and stores the
 * instance in ObjectInstance and the node in followtransform. LateUpdate then snaps the instance
 * to that node each frame, and also copies the node's rotation when updateRotation is set. Detach,
 * Delete, CatchBanana and DisableEmitter act on whatever Spawn last stored. Spawn overwrites that
 * reference, so Delete must run before the next Spawn for the earlier object to be destroyed here.
 */
using CYVATRA.Game.Costumes;
using System;
using UnityEngine;
using elbeRo.Extensions;
using elbeRo.Pooling;
using CYVATRA.Show.Tricks;

namespace CYVATRA.Game.Dolphin
{
    /// <summary>
    /// Spawns objects for dance animations at the dolphin's attach nodes
    /// </summary>
    [AddComponentMenu ("CYVATRA/Dolphin/DolphinAnimationHelper")]
    public sealed class DolphinAnimationHelper : DolphinComponent
    {
        /// <summary>
        /// Reference to the heading prefab
        /// </summary>
        [SerializeField]
        private GameObject HeadingPrefab;

        /// <summary>
        /// Reference to the juggle prefab
        /// </summary>
        [SerializeField]
        private GameObject JugglePrefab;

        /// <summary>
        /// Reference to the balance prefab
        /// </summary>
        [SerializeField]
        private GameObject BalancePrefab;

        /// <summary>
        /// Reference to the jugglepin prefab
        /// </summary>
        [SerializeField]
        private GameObject JugglePinPrefab;

        /// <summary>
        /// Reference to the BigSplash Effect prefab
        /// </summary>
        [SerializeField]
        private GameObject BigSplashEffectPrefab;

        /// <summary>
        /// Reference to the Catch Fish prefab
        /// </summary>
        [SerializeField]
        private GameObject CatchFishPrefab;

        /// <summary>
        /// Reference to the Spray Water prefab
        /// </summary>
        [SerializeField]
        private GameObject SprayWaterPrefab;

        /// <summary>
        /// Reference to the HulaHoopPrefab prefab
        /// </summary>
        [SerializeField]
        private GameObject HulaHoopPrefab;

        /// <summary>
        /// Reference to the CatchHat prefab
        /// </summary>
        [SerializeField]
        private GameObject CatchHatPrefab;

        /// <summary>
        /// Reference to the CatchBanana prefab
        /// </summary>
        [SerializeField]
        private GameObject CatchBananaPrefab;

        /// <summary>
        /// Reference to the BurningRing prefab
        /// </summary>
        [SerializeField]
        private GameObject BurningRingPrefab;

        /// <summary>
        /// Position of the BigSplashEffect
        /// </summary>
        [SerializeField]
        private Transform BigSplashPos;

        /// <summary>
        /// Reference to the handstand prefab
        /// </summary>
        [SerializeField]
        private GameObject handStandPrefab;

        /// <summary>
        /// Reference to the trainerJump prefab
        /// </summary>
        [SerializeField]
        private GameObject trainerJumpPrefab;

        /// <summary>
        /// Reference to the fireworks prefab
        /// </summary>
        [SerializeField]
        private GameObject fireworks;

        /// <summary>
        /// The fireworks transform
        /// </summary>
        [SerializeField]
        private Transform fireworksTransform;

        /// <summary>
        /// The trainer prefab
        /// </summary>
        [SerializeField]
        private GameObject balanceTrainer;

        /// <summary>
        /// The balance trainer pole prefab
        /// </summary>
        [SerializeField]
        private GameObject balanceTrainerPole;

        /// <summary>
        /// Spawned Object as a result of the Animation-Event
        /// </summary>
        private GameObject ObjectInstance;

        /// <summary>
        /// Additional spawned object
        /// </summary>
        private GameObject additionalObjectInstance;

        /// <summary>
        /// Attachment Transform for the spawned Object
        /// </summary>
        private Transform followtransform;

        /// <summary>
        /// Attachment Transform for additional object
        /// </summary>
        private Transform additionalFollowTransform;

        /// <summary>
        /// Wether to update rotation too on following
        /// <remarks>usefull if on fast dolphins rotate differently
        /// ans spawned objects have to follow exactly</remarks>
        /// </summary>
        private bool updateRotation;

        /// <summary>
        /// Rotation offset to apply on update
        /// </summary>
        private Vector3 rotationOffset = Vector3.zero;

        /// <summary>
        /// Spawns prefab defined by dance type
        /// </summary>
        /// <param name="dance">Dance type</param>
        public void Spawn(DanceType dance)
        {
            // Only TrainerJump sets this back to true, so clearing it first keeps a previous
            // trainer jump from forcing rotation on a later dance. rotationOffset is not reset,
            // but LateUpdate reads it only while updateRotation is true.
            updateRotation = false;
            // The head node is the default follow target for most cases, and it must exist for any
            // dance to spawn. If it is missing, nothing is created and only the error in the else
            // branch is logged.
            followtransform = cachedTransform.FindChildByName("Attach_Head");

            if (followtransform)
            {
                switch (dance)
                {
                    case DanceType.Heading:
                        if (HeadingPrefab)
                        {
                            // The prop is placed at the head's position but keeps the prefab's own
                            // rotation. Because updateRotation is false, LateUpdate later moves it
                            // with the head without turning it.
                            ObjectInstance = GameObject.Instantiate<GameObject>(HeadingPrefab, followtransform.position, HeadingPrefab.transform.rotation);
                        }
                        else
                        {
                            Debug.LogError("HeadingPRefab is not assigned!");
                        }
                        break;
                    case DanceType.Juggle:
                        if (JugglePrefab)
                        {
                            ObjectInstance = GameObject.Instantiate<GameObject>(JugglePrefab, followtransform.position, JugglePrefab.transform.rotation);
                        }
                        else
                        {
                            Debug.LogError("JugglePrefab is not assigned!");
                        }
                        break;
                    case DanceType.Balance:
                        if (BalancePrefab)
                        {
                            ObjectInstance = GameObject.Instantiate<GameObject>(BalancePrefab, followtransform.position, BalancePrefab.transform.rotation);
                        }
                        else
                        {
                            Debug.LogError("BalancePrefab is not assigned!");
                        }
                        break;
                    case DanceType.JugglePin:
                        if (JugglePinPrefab)
                        {
                            ObjectInstance = GameObject.Instantiate<GameObject>(JugglePinPrefab, followtransform.position, JugglePinPrefab.transform.rotation);
                        }
                        else
                        {
                            Debug.LogError("StarPrefab is not assigned!");
                        }
                        break;
                    case DanceType.CatchFish:
                        if (CatchFishPrefab)
                        {
                            ObjectInstance = GameObject.Instantiate<GameObject>(CatchFishPrefab, followtransform.position, CatchFishPrefab.transform.rotation);
                        }
                        else
                        {
                            Debug.LogError("CatchFishPrefab is not assigned!");
                        }
                        break;
                    case DanceType.SprayWater:
                        if (SprayWaterPrefab)
                        {
                            // The blow hole node is preferred when present; otherwise the head
                            // node from above stays the follow target.
                            Transform blowHole = cachedTransform.FindChildByName("Attach_BlowHole");
                            if (blowHole != null)
                            {
                                followtransform = blowHole;
                            }

                            // Unlike the other cases, this object comes from the pool and is given
                            // the follow node as its parent. Zeroing the local position and
                            // rotation puts it exactly on the node.
                            ObjectInstance = GameObjectPool.Instantiate(SprayWaterPrefab, followtransform);
                            ObjectInstance.transform.localPosition = Vector3.zero;
                            ObjectInstance.transform.localRotation = Quaternion.identity;
                        }
                        else
                        {
                            Debug.LogError("SprayWaterPrefab is not assigned!");
                        }
                        break;
                    case DanceType.HulaHoop:
                        if (HulaHoopPrefab)
                        {
                            // The hula hoop node replaces the head as the follow target, so
                            // LateUpdate tracks this node instead.
                            followtransform = cachedTransform.FindChildByName("Attach_Hulahoop");
                            ObjectInstance = GameObject.Instantiate<GameObject>(HulaHoopPrefab, followtransform.position, HulaHoopPrefab.transform.rotation);
                        }
                        else
                        {
                            Debug.LogError("HulaHoopPrefab is not assigned!");
                        }
                        break;
                    case DanceType.CatchHat:
                        if (CatchHatPrefab)
                        {
                            // The worn hat is removed so the caught hat takes its place. Delete
                            // later spawns the equipped hat category again.
                            CostumeEquip equip = cachedTransform.GetComponentInChildren<CostumeEquip>();
                            if (equip)
                            {
                                equip.RemoveItem(EquipCategory.Hat);
                            }
                            followtransform = cachedTransform.FindChildByName("Attach_Hat");
                            // This case uses the node's rotation rather than the prefab's.
                            // Parenting the hat to the node makes it turn with the node even
                            // though updateRotation stays false.
                            ObjectInstance = GameObject.Instantiate<GameObject>(CatchHatPrefab, followtransform.position, followtransform.rotation);
                            ObjectInstance.transform.parent = followtransform;
                        }
                        else
                        {
                            Debug.LogError("CatchHatPrefab is not assigned!");
                        }
                        break;
                    case DanceType.CatchBanana:
                        if (CatchBananaPrefab)
                        {
                            // The banana is created at the prefab's own placement. Clearing
                            // followtransform stops LateUpdate from moving it, so it stays in the
                            // scene rather than on the dolphin.
                            ObjectInstance = GameObject.Instantiate<GameObject>(CatchBananaPrefab);
                            followtransform = null;
                        }
                        else
                        {
                            Debug.LogError("CatchBananaPrefab is not assigned!");
                        }
                        break;
                    case DanceType.BurningRing:
                        if (BurningRingPrefab)
                        {
                            // As with the banana, the ring keeps its prefab placement, and a null
                            // followtransform leaves it untouched by LateUpdate.
                            ObjectInstance = GameObject.Instantiate<GameObject>(BurningRingPrefab);
                            followtransform = null;
                        }
                        else
                        {
                            Debug.LogError("BurningRingPrefab is not assigned!");
                        }
                        break;
                    case DanceType.HandStand:
                        if (handStandPrefab)
                        {
                            ObjectInstance = GameObject.Instantiate<GameObject>(handStandPrefab, followtransform.position, handStandPrefab.transform.rotation);
                        }
                        else
                        {
                            Debug.LogError("HandStandPrefab is not assigned!");
                        }
                        break;
                    case DanceType.TrainerJump:
                        if (trainerJumpPrefab)
                        {
                            // The parachute node is preferred when present; otherwise the head
                            // node stays the follow target.
                            Transform parachute = cachedTransform.FindChildByName("Attach_Parachute");
                            if (parachute != null)
                            {
                                followtransform = parachute;
                            }
                            ObjectInstance = GameObject.Instantiate<GameObject>(trainerJumpPrefab, followtransform.position, followtransform.rotation);

                            // The 90 degree offset about local Z is stored as well as applied once
                            // here. LateUpdate copies the node's rotation each frame, which would
                            // erase the offset, so it applies the same offset again after the
                            // copy.
                            rotationOffset = new Vector3(0f, 0f, 90f);
                            ObjectInstance.transform.Rotate(rotationOffset.x, rotationOffset.y, rotationOffset.z, Space.Self);
                            updateRotation = true;
                        }
                        else
                        {
                            Debug.LogError("TrainerJumpPrefab is not assigned!");
                        }
                        break;
                    case DanceType.Fireworks:
                        if (fireworks)
                        {
                        }
                        else
                        {
                            Debug.LogError("Fireworks prefab is not assigned!");
                        }
                        break;
                    case DanceType.BalanceTrainer:
                        if (balanceTrainerPole)
                        {
                            // The pole starts at the head with no rotation. Its child
                            // "attach_trainer" becomes the second follow node, which LateUpdate
                            // uses to keep the trainer on top of the pole.
                            ObjectInstance = GameObject.Instantiate<GameObject>(balanceTrainerPole, followtransform.position, Quaternion.identity);
                            additionalFollowTransform = ObjectInstance.transform.FindChildByName("attach_trainer");
                            if (balanceTrainer)
                            {
                                // The trainer is tilted -90 degrees about X. Only its position is
                                // tracked afterwards, so this tilt is kept for as long as it
                                // exists.
                                Vector3 rot = new Vector3(-90.0f, 0.0f, 0.0f);
                                additionalObjectInstance = GameObject.Instantiate<GameObject>(balanceTrainer, additionalFollowTransform.position, Quaternion.Euler(rot));
                            }
                        }
                        break;
                }
            }
            else
            {
                // Reached when the dolphin has no head node; no dance prop is spawned in that
                // case.
                Debug.LogError("Child attach node 'Attach_Head' can not be found!");
            }
        }

        /// <summary>
        /// Delete object after Dolphin idle behaviour finished
        /// </summary>
        public void Delete()
        {
            // The explicit null check also skips an object that Unity has already destroyed,
            // because Unity's null comparison treats destroyed objects as null.
            if (ObjectInstance != null)
            {
                ObjectInstance.Destroy();
            }

            // Clearing the reference makes LateUpdate, CatchBanana and DisableEmitter do nothing
            // until the next Spawn.
            ObjectInstance = null;

            //Show hat again
            CostumeEquip equip = cachedTransform.GetComponentInChildren<CostumeEquip>();
            // This runs on every Delete, whatever the dance was, so the equipped hat is spawned
            // again even if CatchHat never removed it.
            if (equip)
            {
                equip.SpawnEquippedItemsOfCategory(EquipCategory.Hat);
            }
        }

        /// <summary>
        /// Delete additional object
        /// </summary>
        public void DeleteAdditional()
        {
            // Only the object is cleared here. additionalFollowTransform keeps its value, but
            // LateUpdate checks both, so nothing moves once the object is null.
            if (additionalObjectInstance != null)
            {
                additionalObjectInstance.Destroy();
            }

            // A later BalanceTrainer Spawn assigns a new object here, so calling this first lets
            // the previous trainer be destroyed.
            additionalObjectInstance = null;
        }

        /// <summary>
        /// Detach from head attach node
        /// </summary>
        public void Detach()
        {
            // Only the tracking stops, and the object stays where it was last placed. The CatchHat
            // prop is still a child of the hat node, so it keeps moving with the dolphin after
            // Detach.
            if (ObjectInstance != null)
            {
                followtransform = null;
            }
        }

        /// <summary>
        /// Spawns a big splash effect when dolphin jumps out of water
        /// </summary>
        public void SpawnBigSplash()
        {
            // The splash is created at BigSplashPos with no rotation and scheduled for destruction
            // after 2 seconds, so each call cleans up after itself without further calls.
            GameObject.Destroy(GameObject.Instantiate(BigSplashEffectPrefab, BigSplashPos.position, Quaternion.identity), 2f);
        }

        /// <summary>
        /// Spawns one fireworks instance, shifted along X by offset. The instance is not stored, so
        /// Delete does not remove it.
        /// </summary>
        public void SpawnFireWorks(float offset)
        {
            // Without an assigned transform, a fixed world position is used. For example, an
            // offset of 5 turns that position's x of -15 into -10.
            Vector3 pos = (fireworksTransform != null ? fireworksTransform.position : new Vector3(-15, 50, 12.78f));
            pos.x = pos.x + offset;
            GameObject.Instantiate(fireworks, pos, fireworks.transform.rotation);
        }

        /// <summary>
        /// Forwards the catch to the BananaCatchGMG component on the current spawned object. It has
        /// no effect when nothing is spawned or the object has no such component.
        /// </summary>
        public void CatchBanana()
        {
            if (ObjectInstance != null)
            {
                BananaCatchGMG banana = ObjectInstance.GetComponent<BananaCatchGMG>();
                if (banana)
                {
                    banana.OnBananaCaught();
                }
            }
        }

        /// <summary>
        /// Disables the emitter.
        /// </summary>
        public void DisableEmitter()
        {
            // Turning emission off stops new particles but lets the ones already emitted live out
            // their lifetime, so the effect fades instead of vanishing.
            if (ObjectInstance != null)
            {
                ParticleSystem particle = ObjectInstance.GetComponent<ParticleSystem>();
                if (particle != null)
                {
                    particle.enableEmission = false;
                }
            }
        }

        /// <summary>
        /// Unity calls LateUpdate after all Update calls and after animation has been applied, so
        /// the attach nodes already hold this frame's animated pose when they are copied.
        /// </summary>
        private void LateUpdate()
        {
            // A null follow target covers Detach, Delete, the banana and ring dances, and a
            // missing attach node. In all these cases the main object is not moved.
            if (followtransform != null)
            {
                if (ObjectInstance != null)
                {
                    // This also applies to the pooled spray object, which is parented to the node
                    // with zero local position, so writing the node's world position leaves it
                    // where it already is.
                    ObjectInstance.transform.position = followtransform.position;

                    if (updateRotation)
                    {
                        // The node's rotation is copied first, which overwrites any offset applied
                        // on the previous frame.
                        ObjectInstance.transform.rotation = followtransform.rotation;

                        // Adding the offset after the copy keeps the same fixed turn relative to
                        // the node. For example, with (0, 0, 90) the object always ends up turned
                        // 90 degrees about its own Z axis from the node.
                        if (rotationOffset != Vector3.zero)
                        {
                            ObjectInstance.transform.Rotate(rotationOffset.x, rotationOffset.y, rotationOffset.z, Space.Self);
                        }
                    }
                }
            }

            // The second object is tracked separately and only by position, so the trainer keeps
            // its spawn tilt while it follows the pole's "attach_trainer" node.
            if ((additionalFollowTransform != null) && (additionalObjectInstance != null))
            {
                additionalObjectInstance.transform.position = additionalFollowTransform.position;
            }
        }
    }
}
