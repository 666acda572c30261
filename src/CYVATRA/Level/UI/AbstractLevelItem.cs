/*
 * This is the base for a grid cell that shows one level: it holds the level it was given, reacts
 * to lock events for that level, and plays unlock feedback. While enabled it listens for
 * LockLevelEvent and refreshes itself only when the event's LevelId matches its own. PerformUnlock
 * unlocks the level and plays a sound; if a burst effect is assigned, the grid refresh waits until
 * part way through the burst. Items are pooled: OnReturnedToPool undoes what SetLevel and the
 * unlock did, so the instance can be reused for another level.
 */
using elbeRo.Audio;
using elbeRo.EventSystems;
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Localization;
using CYVATRA.Events.Level;
using CYVATRA.Shop;
using CYVATRA.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.Level.UI
{
    public abstract class AbstractLevelItem : UIGridItem
    {
        public AbstractLevelData Level { get; private set; }

        [SerializeField]
        private ParticleSystem sparkle;

        [SerializeField]
        private ParticleSystem burst;

        private Coroutine performUnlockCoroutine;

        private string prefabName;

        protected override void OnEnable()
        {
            base.OnEnable();

            EventSystem.Instance.AddListener<LockLevelEvent<AbstractLevelData>>(OnLockLevelEvent);
        }

        protected override void OnDisable()
        {
            // The pending unlock coroutine is stopped here so it cannot call Grid.UpdateData after
            // the item is disabled.
            if (performUnlockCoroutine != null)
            {
                performUnlockCoroutine.KillCoroutine();
                performUnlockCoroutine = null;
            }

            EventSystem.Instance.RemoveListener<LockLevelEvent<AbstractLevelData>>(OnLockLevelEvent);

            base.OnDisable();
        }

        public virtual void SetLevel(AbstractLevelData level)
        {
            this.Level = level;
            UpdateData();
            // The pooled name is saved before renaming so OnReturnedToPool can restore it.
            prefabName = cachedGameObject.name;
            cachedGameObject.name = this.Level.name + "Item";
        }

        public void PerformUnlock(bool updateGrid = true)
        {
            if (CostumeManager.CurrentCostume)
            {
                CostumeManager.CurrentCostume.CostumePrefab.PlayChooseAudio();
            }
            else
            {
                AudioManager.Play("levelUnlock");
            }

            LevelManager.UnlockLevel(Level, false);

            if (burst)
            {
                // The grid refresh waits half of the burst's start lifetime, so a lifetime of 2
                // seconds refreshes after 1 second; with no burst it happens at once.
                this.performUnlockCoroutine = Coroutine.Create(WaitAndPerformLevelUnlock(burst.startLifetime * 0.5f, updateGrid), true);
            }
            else if (updateGrid)
            {
                Grid.UpdateData();
            }
        }

        private IEnumerator WaitAndPerformLevelUnlock(float delay, bool updateGrid = true)
        {
            burst.Play();
            yield return new WaitForSeconds(delay);
            if (updateGrid)
            {
                Grid.UpdateData();
            }
        }

        public void EnableSparkle(bool enable)
        {
            if (sparkle)
            {
                if (enable)
                {
                    // Passing true makes Play and Stop include child particle systems as well.
                    sparkle.Play(true);
                }
                else
                {
                    sparkle.Stop(true);
                }

                sparkle.EnableEmission(enable);
            }
        }

        private void OnLockLevelEvent(LockLevelEvent<AbstractLevelData> e)
        {
            if (e.Level.LevelId == Level.LevelId)
            {
                UpdateData();
            }
        }

        protected virtual void OnReturnedToPool()
        {
            if (performUnlockCoroutine != null)
            {
                performUnlockCoroutine.KillCoroutine();
                performUnlockCoroutine = null;
            }

            this.Level = null;
            // Index -1 and a null Grid and Level leave the pooled item bound to no level or grid.
            this.Index = -1;
            this.Grid = null;

            if (burst)
            {
                burst.Stop();
                burst.Clear();
            }

            if (sparkle)
            {
                sparkle.Stop();
                sparkle.Clear();
            }

            // Saturation, collider and name are put back to their defaults so the next level
            // starts from a neutral item.
            gameObject.SetSaturation(1f);

            Collider col = cachedGameObject.GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = true;
            }

            cachedGameObject.name = prefabName;
        }
    }
}
