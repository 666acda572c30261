/*
 * Wires trigger delegates onto the tower's windows, night lights and push zones in Awake, all
 * filtered by one layer mask. Breaking a window completes that window's Objective, plays a sound,
 * spawns a pooled effect and destroys it. Once every listed window is broken, the tower's own
 * Objective completes. Night lights show only in event shows and are destroyed when entered. Push
 * zones lock the dolphin's input on entry and push each stay until exit restores it.
 */
using System.Collections.Generic;
using UnityEngine;
using elbeRo;
using elbeRo.General;
using elbeRo.Physics;
using elbeRo.Utilities;
using CYVATRA.Game.Dolphin;
using CYVATRA.Level;
using elbeRo.Audio;
using elbeRo.Pooling;

namespace CYVATRA.Show.Tricks.World8
{
  public sealed class ChinaTower : CachedMonoBehaviour
  {
    [SerializeField] private List<GameObject> windows;
    [SerializeField] private List<GameObject> nightLights;
    [SerializeField] private List<Collider> pushZones;
    [SerializeField] private LayerMask targetLayerMask;
    [SerializeField] private GameObject explosionEffect;
    [SerializeField] private float pushForce = 2000f;

    private int windowCounter;
    /// <summary>
    /// Keeps a window from being counted twice when repeated enters reach it before it is
    /// destroyed.
    /// </summary>
    private readonly HashSet<Collider> brokenWindows = new HashSet<Collider>();
    /// <summary>
    /// One direction shared by all push zones; the zone entered last sets it.
    /// </summary>
    private Vector3 pushDirection = Vector3.zero;

    protected override void Awake()
    {
      base.Awake();

      // Window enter

      for (int i = 0; i < windows.Count; i++)
      {
        TriggerDelegate window = windows[i].AddComponent<TriggerDelegate>();
        window.ignoreTrigger = false;
        window.targetLayerMask = targetLayerMask;
        window.hideFlags = HideFlags.NotEditable;
        window.TriggerEnter += HandleWindowTriggerEnter;
      }

      // Night Lights enter

      for (int i = 0; i < nightLights.Count; i++)
      {
        TriggerDelegate nightLight = nightLights[i].AddComponent<TriggerDelegate>();
        nightLight.ignoreTrigger = false;
        nightLight.targetLayerMask = targetLayerMask;
        nightLight.hideFlags = HideFlags.NotEditable;
        nightLight.TriggerEnter += HandleNightLightTriggerEnter;
      }

      // Push enter/exit

      for (int i = 0; i < pushZones.Count; i++)
      {
        TriggerDelegate pushZone = pushZones[i].gameObject.AddComponent<TriggerDelegate>();
        pushZone.ignoreTrigger = false;
        pushZone.targetLayerMask = targetLayerMask;
        pushZone.hideFlags = HideFlags.NotEditable;
        pushZone.TriggerEnter += HandlePushTriggerEnter;
        pushZone.TriggerExit += HandlePushTriggerExit;
        pushZone.TriggerStay += HandlePushTriggerStay;
      }
    }

    protected override void OnEnable()
    {
      base.OnEnable();
      ToggleNightLights();
    }

    private void HandleWindowTriggerEnter(Collider thisCollider, Collider other)
    {
      Objective thisObjective = thisCollider.GetComponent<Objective>();
      // Windows without an Objective are never counted, so the tower completes only if every
      // listed window has one.
      if (thisObjective && brokenWindows.Add(thisCollider))
      {
        thisObjective.SetCompleted(Dolphin.Instance);
        AudioManager.Play("barrel");
        GameObjectPool.Instantiate(explosionEffect, null, thisCollider.transform.position, default, default);
        Destroy(thisObjective.cachedGameObject);
        windowCounter++;
      }

      // With three windows, the third distinct break completes the tower.
      if (windowCounter == windows.Count)
      {
        Objective objective = GetComponent<Objective>();
        if (objective)
        {
          objective.SetCompleted(Dolphin.Instance);
        }
      }
    }

    private void HandleNightLightTriggerEnter(Collider thisCollider, Collider other)
    {
      Destroy(thisCollider.gameObject);
    }

    private void HandlePushTriggerEnter(Collider thisCollider, Collider other)
    {
        Dolphin.Instance.Controls.InputEnabled = false;
        // Horizontal unit vector from the entering object toward the zone's position, so the stay
        // force moves bodies toward that point.
        pushDirection = thisCollider.transform.position - other.transform.position;
        pushDirection.y = 0;
        pushDirection = pushDirection.normalized;
    }

    private void HandlePushTriggerExit(Collider thisCollider, Collider other)
    {
        Dolphin.Instance.Controls.InputEnabled = true;
    }

    private void HandlePushTriggerStay(Collider thisCollider, Collider other)
    {
      Rigidbody body = other.GetComponent<Rigidbody>();
      if (body)
      {
        // Applied on every stay call with the default force mode, so heavier bodies accelerate
        // less.
        body.AddForce(pushDirection * pushForce);
      }
    }

        private void ToggleNightLights()
        {
            if (LevelManager.CurrentLevelController != null && LevelManager.CurrentLevelController.Level != null)
            {
                // Without a current level controller or level, the lights keep their state.
                bool show = LevelManager.CurrentLevelController.Level.ShowType == ShowType.EventShow;
                for (int i = 0; i < nightLights.Count; i++)
                {
                    nightLights[i].SetActive(show);
                }
            }
        }
    }
}
