/*
 * Registers the barrel with a `BarrelIsland` found by raycasting straight down, retrying every
 * frame until one is found. On impact by a rigidbody in `targetLayerMask` moving faster than 1
 * unit per second, it plays a sound and spawns the pooled explosion. It then leaves its island and
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using CYVATRA;
using CYVATRA.Physics;
using CYVATRA.UI;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

[AddComponentMenu("CYVATRA/Show/Objective/Barrel")]
public sealed class Barrel : CachedMonoBehaviour
{
    public AudioClip hitSound;
    public LayerMask targetLayerMask = 1;
    public GameObject ExplosionEffect;

    private Buoyancy buoyancy;
    private BarrelIsland platform;
    private bool islandFound = false;

    protected override void Awake()
    {
        base.Awake();
        buoyancy = GetComponent<Buoyancy>();
    }

    private void Start()
    {
        FindBarrelIsland();
    }

    private void FindBarrelIsland()
    {
        // `RaycastAll` results are not sorted by distance, so the first hit carrying an island
        // wins, not necessarily the nearest.
        var hits = Physics.RaycastAll(new Ray(cachedTransform.position, Vector3.down));
        if (hits.Length > 0)
        {
            foreach (var hit in hits)
            {
                // Overwritten per hit, so when no hit has an island `platform` ends up null.
                platform = hit.collider.GetComponent<BarrelIsland>();
                if (platform)
                {
                    platform.AddBarrel(this);
                    islandFound = true;
                    break;
                }
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (targetLayerMask.ContainsLayer(collision.gameObject.layer))
        {
            if (collision.gameObject.GetComponent<Rigidbody>())
            {
                // A squared speed above 1 means a speed above 1 unit per second, so slow pushes
                // leave the barrel intact.
                if (collision.gameObject.GetComponent<Rigidbody>().velocity.sqrMagnitude > 1)
                {
                    AudioManager.Play("barrel");
                    GameObjectPool.Instantiate(ExplosionEffect, null, transform.position);
                    if (platform)
                    {
                        // Deregisters before destruction so the island does not keep a destroyed
                        // barrel.
                        platform.RemoveBarrel(this);
                    }
                    gameObject.Destroy();
                }
            }
        }
    }

    public void Update()
    {
        if (islandFound)
            return;
        FindBarrelIsland();
    }

    public void WasAddedToPlatform(BarrelIsland p)
    {
        // A call with the current island does nothing. Otherwise the barrel leaves its old island
        // before storing the new one.
        if (platform != p)
        {
            if (platform)
            {
                platform.RemoveBarrel(this);
            }
            platform = p;
        }
    }
}
