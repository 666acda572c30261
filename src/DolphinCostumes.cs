/*
 * Keeps one instance of the selected costume prefab as a child of the dolphin, and syncs the
 * body's capsule collider, layer, bubble trail and bend animation to it. On enable it loads the
 * selected costume unless a BuyPreview component is present. It reloads when the SelectedCostume
 * player pref changes or a reset cheat fires. SetCostume replaces the previous instance, or only
 * reapplies trail and animation when the id already matches.
 */
using UnityEngine;
using System.Linq;
using elbeRo.General;
using elbeRo.EventSystems.Events;
using elbeRo.EventSystems;
using elbeRo.Extensions;
using CYVATRA.Game.Costumes;
using CYVATRA.Physics;
using CYVATRA.Shop;

[AddComponentMenu("CYVATRA/Dolphin/DolphinCostumes")]
public class DolphinCostumes : CachedMonoBehaviour
{
    /// <summary>
    /// Passed to DolphinBend.SetCostume along with the costume.
    /// </summary>
    public bool swim = true;
    public bool emitBubbleTrail = true;

    [SerializeField]
    DolphinCostume currentCostume;
    [ExposeProperty]
    public DolphinCostume CurrentCostume { get { return currentCostume; } private set { currentCostume = value; } }

    DolphinBend dolphinBend;

    protected override void Awake()
    {
        base.Awake();

        dolphinBend = GetComponent<DolphinBend>();
    }

    void OnDestroy()
    {
        if (CurrentCostume)
        {
            // The instance is destroyed together with this component's object.
            Destroy(CurrentCostume.gameObject);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // With a BuyPreview component nothing is loaded here; the costume changes only through
        // SetCostume calls.
        if (!GetComponent<BuyPreview>())
        {
            int selectedCostume = CostumeManager.SelectedCostumeID;

            SetCostume (selectedCostume, emitBubbleTrail);
        }

        Singleton<EventSystem>.Instance.AddListener<PlayerPrefsEvent>(HandlePlayerPrefsEvent);
        Singleton<EventSystem>.Instance.AddListener<CheatEvent>(HandleCheat);
    }

    void OnDisable()
    {
        Singleton<EventSystem>.Instance.RemoveListener<CheatEvent>(HandleCheat);
        Singleton<EventSystem>.Instance.RemoveListener<PlayerPrefsEvent>(HandlePlayerPrefsEvent);
    }

    void HandlePlayerPrefsEvent(PlayerPrefsEvent ev)
    {
        if (ev.Key.Equals("SelectedCostume"))
        {
            SetCostume(CostumeManager.SelectedCostumeID, false);
        }
    }

    void HandleCheat(CheatEvent e)
    {
        // Ignored on inactive objects; both reset cheats reload the selected costume.
        if(gameObject.IsActive()) {
            switch(e.Type) { 
            case CheatType.ResetCostume: {
                    SetCostume(CostumeManager.SelectedCostumeID, emitBubbleTrail);
                    break;
                }

            case CheatType.ResetPlayerPrefs: {
                    SetCostume(CostumeManager.SelectedCostumeID, emitBubbleTrail);
                    break;
                }
            }
        }
    }

    public void SetCostume(int id, bool startEmitter)
    {
        // With an empty database the current costume stays as it is.
        if (CostumeDatabase.GetAllItems().Count == 0)
        {
            return;
        }

        if (CurrentCostume)
        {
            // Same id keeps the instance and only re-applies trail and animation target.
            if(CurrentCostume.Id == id) {
                ApplyBubbleTrail();
                SetAnimationTarget();
                return;
            }

            // The trail is removed before the instance that owns its anchor is destroyed.
            BubbleTrailAnchor anchor = CurrentCostume.GetComponentInChildren<BubbleTrailAnchor>();
            if (anchor)
            {
                anchor.RemoveBubbelTrail();
            }

            Destroy(CurrentCostume.gameObject);
        }

        // An unknown id, or an item without a prefab, falls back to the first database item's
        // prefab.
        DolphinCostume cost = CostumeDatabase.GetCostumeItem(id) ? CostumeDatabase.GetCostumeItem(id).CostumePrefab : null;
        if (!cost)
        {
            cost = CostumeDatabase.GetAllItems().Select(c => c.CostumePrefab).FirstOrDefault ();
        }

        try
        {
            CurrentCostume = (DolphinCostume)Instantiate (cost, transform.position, transform.rotation);
            CurrentCostume.transform.parent = transform;
            // The prefab's own position becomes the local offset under the dolphin, and its scale
            // is copied as is.
            CurrentCostume.transform.localPosition = cost.transform.position;
            CurrentCostume.transform.localScale = cost.transform.localScale;

            // The costume's capsule shape is copied onto the body's capsule and then removed, so
            // only the body collider stays active.
            CapsuleCollider collider = CurrentCostume.GetComponent<Collider>() as CapsuleCollider;
            if (collider)
            {
                CapsuleCollider bodyCollider = GetComponent<Collider>() as CapsuleCollider;
                bodyCollider.center = collider.center;
                bodyCollider.height = collider.height;
                bodyCollider.radius = collider.radius;
                bodyCollider.direction = collider.direction;

                Destroy(collider);
            }

            // Uses the ForEach extension on the instance's object to give it the dolphin's layer.
            CurrentCostume.gameObject.ForEach((go) => {
                go.layer = this.gameObject.layer;
            });

            ApplyBubbleTrail();
            SetAnimationTarget();
        }
        catch (System.NullReferenceException nre)
        {
            print (nre.Message);
        }

    }

    void ApplyBubbleTrail()
    {
        // In play the trail goes to Buoyancy; without it, BuoyancyShopBuy takes it instead.
        Buoyancy buoyancy = GetComponent<Buoyancy> ();
        if (buoyancy)
        {
            buoyancy.ApplyTrail (CurrentCostume.bubbleTrail, CurrentCostume.transform, CurrentCostume.emitInAir);
        }
        else
        {
            BuoyancyShopBuy buoyancyShopBuy = GetComponent<BuoyancyShopBuy>();
            if(buoyancyShopBuy)
            {
                buoyancyShopBuy.ApplyBubbleTrailForShopBuyScreen(CurrentCostume);
            }
        }
    }

    void SetAnimationTarget()
    {
        // Fetched again in case SetCostume runs before Awake, or Awake found none.
        if (dolphinBend == null)
        {
            dolphinBend = GetComponent<DolphinBend>();
        }

        if (dolphinBend != null)
        {
            dolphinBend.SetCostume(CurrentCostume, swim);
        }
    }
}
