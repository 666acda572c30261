/*
 * Drives a pickup helmet. When the player touches it, the helmet attaches to the dolphin's head
 * slot and its water stream is parented to the "Attach_WaterStream" child. After pickup, each
 * frame shows the stream only while the player's buoyancy reports no submersion. The stream's
 * reach ramps from zero to maxStreamLength over about a sixth of a second, and a raycast cuts it
 * short. A raycast hit pushes the hit rigidbody and calls TriggerPutOutFire on a
 * TorchTriggerObjective there. Destroying the helmet lets the CostumeEquip above it spawn all
 * equipped items.
 */
using elbeRo.Extensions;
using CYVATRA.Game.Costumes;
using CYVATRA.Physics;
using UnityEngine;
using CYVATRA.UI;

namespace CYVATRA.Show.Tricks
{
    using elbeRo.General;

    public sealed class FireFighterHelmet : CachedMonoBehaviour
    {
        /// <summary>
        /// Set from outside; on pickup it is faded out at once and cleared.
        /// </summary>
        public UITargetIndicator Indicator { private get; set; }

        [SerializeField] Transform waterStream;
        [SerializeField] LayerMask waterStreamLayerMask;
        bool isPickedUp = false;
        Buoyancy buoyancy;
        Buoyancy playerBuoyancy;

        /// <summary>
        /// Longest axis of the stream renderer's world bounds, taken in Awake.
        /// </summary>
        float defaultLength;
        /// <summary>
        /// Stream's local y scale, taken at pickup after reparenting.
        /// </summary>
        float defaultScale;
        /// <summary>
        /// Reach ramp from 0 to 1, reset to 0 whenever the stream is hidden.
        /// </summary>
        float streamScaleFactor;
        [SerializeField] float maxStreamLength = 10f;

        protected override void Awake()
        {
            base.Awake();
            // Read while the stream is still active: an inactive renderer reports empty bounds.
            var waterStreamSize = waterStream.GetComponentInChildren<Renderer>(true).bounds.size;
            waterStream.gameObject.SetActive(false);
            // Example: bounds of (0.2, 2, 0.2) give a default length of 2.
            defaultLength = Mathf.Max(Mathf.Max(waterStreamSize.x, waterStreamSize.y), waterStreamSize.z);
        }

        private void OnDestroy()
        {
            if (isPickedUp)
            {
                // After pickup the stream belongs to the player's hierarchy, so it has to be
                // destroyed on its own.
                Destroy(waterStream.gameObject);
            }

            // After pickup the helmet sits under the dolphin's head container, so this finds the
            // dolphin's CostumeEquip.
            CostumeEquip dolphinEquipper = GetComponentInParent<CostumeEquip>();
            if(dolphinEquipper)
            {
                dolphinEquipper.SpawnAllEquippedItems();
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (!isPickedUp && collision.gameObject.CompareTag("Player"))
            {
                AttachToPlayer(collision.gameObject);
            }
        }

        private void Update()
        {
            // playerBuoyancy is set only in AttachToPlayer, so nothing happens before pickup.
            if (playerBuoyancy)
            {
                float playerSubmerged = playerBuoyancy.submerged;

                // Any submersion hides the stream and restarts the ramp.
                bool isWaterStreamEnabled = isPickedUp && playerSubmerged == 0;
                waterStream.gameObject.SetActive(isWaterStreamEnabled);

                if (isWaterStreamEnabled)
                {
                    // Grows by 6 per second, so it reaches 1 after about 0.17 s.
                    streamScaleFactor = Mathf.Min(streamScaleFactor + Time.deltaTime * 6f, 1f);
                    RaycastHit hit;

                    // Casts from the stream origin along its up axis, as far as the current ramped
                    // reach.
                    if (UnityEngine.Physics.Raycast(waterStream.position, waterStream.up, out hit, maxStreamLength * streamScaleFactor, waterStreamLayerMask))
                    {
                        // Scales the stream to end at the hit. Example: defaultLength 2,
                        // defaultScale 1 and a hit at 5 give a y scale of 2.5.
                        waterStream.localScale = new Vector3(waterStream.localScale.x, hit.distance / defaultLength * defaultScale, waterStream.localScale.z);
                        if (hit.rigidbody)
                        {
                            if (hit.rigidbody.GetComponent<TorchTriggerObjective>())
                            {
                                hit.rigidbody.GetComponent<TorchTriggerObjective>().TriggerPutOutFire();
                            }
                            // Pushes with force 50 along the stream at the hit point, every frame
                            // the hit lasts.
                            hit.rigidbody.AddForceAtPosition(waterStream.up * 50f, hit.point);
                        }
                    }
                    else
                    {
                        // With nothing hit, the stream takes its ramped full length. Example:
                        // maxStreamLength 10, defaultLength 2, defaultScale 1 and factor 0.5 give
                        // a y scale of 2.5.
                        waterStream.localScale = new Vector3(waterStream.localScale.x, maxStreamLength / defaultLength * defaultScale * streamScaleFactor, waterStream.localScale.z) * (1.0f - playerSubmerged);
                    }
                }
                else
                {
                    streamScaleFactor = 0;
                }
            }
        }

        private void AttachToPlayer(GameObject player)
        {
            CostumeEquip dolphinEquipper = player.GetComponentInChildren<CostumeEquip>();

            // Set first so that OnCollisionEnter does not attach the helmet a second time.
            this.isPickedUp = true;
            if (Indicator)
            {
                Indicator.FadeAndDestroy(0.0f);
                Indicator = null;
            }

            var sparks = GetComponentInChildren<ParticleSystem>();
            if (sparks != null)
            {
                sparks.Stop();
            }

            waterStream.gameObject.SetActive(true);
            Transform hatAttachPoint = dolphinEquipper.GetContainerForSlotType(EquipSlotType.Head);
            Transform waterStreamAttachPoint = player.transform.FindDeepChild("Attach_WaterStream");

            // Kinematic with its collider off, the helmet rides the head without physics.
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Collider>().enabled = false;
            waterStream.gameObject.SetActive(true);
            waterStream.parent = waterStreamAttachPoint.transform;
            waterStream.localPosition = Vector3.zero;
            waterStream.localRotation = Quaternion.identity;
            defaultScale = waterStream.localScale.y;

            cachedTransform.parent = hatAttachPoint.transform;
            cachedTransform.localPosition = Vector3.zero;
            cachedTransform.localRotation = Quaternion.identity;

            var buoyancy = GetComponent<Buoyancy>();
            if (buoyancy)
            {
                buoyancy.EnableBuoyancy = false;
            }

            // Searched from the head container upward; once set, Update starts running its logic.
            playerBuoyancy = cachedTransform.parent.GetComponentInParent<Buoyancy>();

            if (dolphinEquipper)
            {
                // make sure dolphin doesn't have any props attached
                dolphinEquipper.RemoveItem(EquipCategory.Hat);
                dolphinEquipper.RemoveItem(EquipCategory.Fun);
            }
        }
    }
}
