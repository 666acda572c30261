/*
 * Builds and swaps the costume model of a ghost body. SetCostume takes a costume prefab from the
 * object pool, parents it here and applies the equip record. It then moves the costume's capsule
 * shape onto this object's own collider and wires particles, the trail (through Buoyancy) and the
 * bend animation (through DolphinBend). CostumeInstance and CurrentCostume are the shared state:
 * OnDisable and OnReturnedToPool reset particles, and OnReturnedToPool also hands the instance
 * back to the pool.
 */
using System;
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Pooling;
using CYVATRA.Game;
using CYVATRA.Game.Costumes;
using CYVATRA.Game.Dolphin;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Physics;
using UnityEngine;

namespace CYVATRA.Multiplayer
{
  [AddComponentMenu("CYVATRA/Multiplayer/GhostSpawner")]
  public sealed class GhostSpawner : CachedMonoBehaviour, IPlayerSpawner
  {
    [SerializeField]
    private bool swim = true;
    [SerializeField]
    private bool emitBubbleTrail = true;
    private DolphinBend dolphinBend;
    private Buoyancy buoyancy;
    private CapsuleCollider cachedCollider;
    private ParticleSystemScaler particleScaler;

    public DolphinCostume CostumeInstance { get; private set; }

    public CostumeItem CurrentCostume { get; private set; }

    protected override void Awake()
    {
      base.Awake();
      this.dolphinBend = this.GetComponent<DolphinBend>();
      this.buoyancy = this.GetComponent<Buoyancy>();
      this.cachedCollider = this.GetComponent<CapsuleCollider>();
      this.particleScaler = this.GetComponent<ParticleSystemScaler>();
    }

    private void OnDisable()
    {
      // Particles are reset only when a costume is present, since they are initialized from that
      // costume's extra particles.
      if (this.CostumeInstance == null || this.particleScaler == null)
        return;
      this.particleScaler.ResetParticleSystems();
    }

    public void SetCostume(int costumeId, EquipRecord equipRecord)
    {
      // The model is rebuilt only when no costume is set or the id differs. A call with the same
      // id keeps the instance and its equip, and only redoes the steps below the rebuild.
      if (this.CurrentCostume == null || this.CurrentCostume.CostumeId != costumeId)
      {
        if (this.CostumeInstance != null)
        {
          // The old instance's particles and trail are detached before the instance goes back to
          // the pool.
          if (this.particleScaler != null)
            this.particleScaler.ResetParticleSystems();
          if (this.buoyancy != null)
            this.buoyancy.RemoveTrail();
          GameObjectPool.ReturnToPool(this.CostumeInstance.cachedGameObject);
        }
        this.CurrentCostume = CostumeDatabase.GetCostumeItem(costumeId);
        GameObject costumeObject = GameObjectPool.Instantiate(this.CurrentCostume.CostumePrefab.gameObject, this.cachedTransform, new Vector3?(this.cachedTransform.position), new Quaternion?(this.cachedTransform.rotation), new Vector3?());
        this.CostumeInstance = costumeObject.GetComponent<DolphinCostume>();
        // The local position takes the prefab's authored position and the local scale takes the
        // prefab's scale, so the costume keeps its prefab offset relative to this object.
        this.CostumeInstance.cachedTransform.localPosition = this.CurrentCostume.CostumePrefab.transform.position;
        this.CostumeInstance.cachedTransform.localScale = this.CurrentCostume.CostumePrefab.transform.localScale;
        CostumeEquip costumeEquip = costumeObject.GetComponent<CostumeEquip>();
        costumeEquip.CostumeID = costumeId;
        costumeEquip.InitializeEquip(equipRecord);
        // The costume's capsule shape is copied onto this object's collider and the costume's own
        // collider is destroyed. This leaves a single collider sized for the current costume.
        CapsuleCollider costumeCollider = this.CostumeInstance.GetComponent<Collider>() as CapsuleCollider;
        if (costumeCollider != null)
        {
          this.cachedCollider.center = costumeCollider.center;
          this.cachedCollider.height = costumeCollider.height;
          this.cachedCollider.radius = costumeCollider.radius;
          this.cachedCollider.direction = costumeCollider.direction;
          UnityEngine.Object.Destroy(costumeCollider);
        }
        this.CostumeInstance.cachedGameObject.SetLayer(this.cachedGameObject.layer, true);
        // A Ghost component below this object is pointed at the new costume.
        Ghost ghost = this.GetComponentInChildren<Ghost>();
        if (ghost != null)
          ghost.Costume = this.CostumeInstance;
      }
      // Particles, trail and animation target are set on every call, including calls that keep the
      // current model.
      if (this.CostumeInstance != null && this.particleScaler != null)
        this.particleScaler.InitializeParticleSystems(this.CostumeInstance.ExtraParticles);
      this.ApplyTrail();
      this.SetAnimationTarget();
    }

    private void ApplyTrail()
    {
      CostumeEquip costumeEquip = this.CostumeInstance.GetComponent<CostumeEquip>();
      // Takes the first equipped trail item. A trail found this way always emits in the air;
      // otherwise the costume's default trail and its own EmitInAir flag apply.
      EquipableItem defaultTrail = costumeEquip.GetEquippedItems(EquipCategory.Trail).FindFirstOrDefault<EquipableItem>(e => true);
      bool emitInAir = defaultTrail != null;
      if (defaultTrail == null)
      {
        defaultTrail = this.CurrentCostume.DefaultTrail;
        emitInAir = this.CurrentCostume.EmitInAir;
      }
      if (this.buoyancy == null)
        return;
      // The trail prefab is placed in the container for the slot that the trail item uses.
      this.buoyancy.ApplyTrail(defaultTrail.Prefab, costumeEquip.GetContainerForSlotType(defaultTrail.ItemSlot), emitInAir);
    }

    private void SetAnimationTarget()
    {
      // Looks DolphinBend up again when the cached reference is null.
      if (this.dolphinBend == null)
        this.dolphinBend = this.GetComponent<DolphinBend>();
      if (this.dolphinBend == null)
        return;
      this.dolphinBend.SetCostume(this.CostumeInstance, this.swim);
    }

    private void OnReturnedToPool()
    {
      // Clearing both properties makes the next SetCostume rebuild the model, even for the same
      // id.
      if (this.CostumeInstance == null)
        return;
      if (this.particleScaler != null)
        this.particleScaler.ResetParticleSystems();
      GameObjectPool.ReturnToPool(this.CostumeInstance.cachedGameObject);
      this.CostumeInstance = null;
      this.CurrentCostume = null;
    }
  }
}
