/*
 * Shows one world as a grid cell: icon, background, title, unlock text, the unlock-method elements
 * and the coin price, with saturation 0 while the world is locked and 1 once unlocked.
 * UpdateData(AbstractWorld) binds the world, refreshes the view and renames the GameObject;
 * OnReturnedToPool puts the saved name back. While enabled, the item listens for PlayerPrefsEvent
 * and refreshes when the key for its own world's unlock changes. PerformUnlock plays audio and a
 * burst, marks the world unlocked, then refreshes after a delay. A click forwards to
 * World.TryInteraction and stops the sparkle on success.
 */
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Legacy.NGUIExtensions.Extension;
using CYVATRA.Level;
using CYVATRA.Shop;
using CYVATRA.World;
using System.Collections;
using UnityEngine;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.UI.World
{
    [AddComponentMenu("CYVATRA/UI/WorldItem")]
    public class WorldItem : UIGridItem
    {
        /// <summary>
        /// Played once per unlock in WaitAndPlayUnlock, before the refresh delay.
        /// </summary>
        [SerializeField] protected ParticleSystem burstEffect = null;
        /// <summary>
        /// Runs only on the last unlocked world, and only while no world is pending unlock; see
        /// UpdateData.
        /// </summary>
        [SerializeField] protected ParticleSystem sparkle = null;

        /// <summary>
        /// Shown for any locked world, whatever its unlock method.
        /// </summary>
        [SerializeField] protected GameObject elementUnlock = null;
        /// <summary>
        /// Shown only for a locked world whose UnlockedByVideo flag is set; the coins element
        /// follows UnlockedByCoins the same way, so both can show together.
        /// </summary>
        [SerializeField] protected GameObject elementUnlockViaAd = null;
        [SerializeField] protected GameObject elementUnlockViaCoins = null;
        [SerializeField] protected UILabel unlockCoinsLabel = null;

        [SerializeField] protected UISprite worldSprite = null;
        [SerializeField] protected UISprite worldBackgroundSprite = null;
        [SerializeField] protected UILabel worldNameLabel = null;
        [SerializeField] protected UILabel worldUnlockLabel = null;

        /// <summary>
        /// Stays null until UpdateData(AbstractWorld) is called; OnClick and UpdateData log an
        /// error and return while it is unset.
        /// </summary>
        public AbstractWorld World { get; private set; }
        /// <summary>
        /// The GameObject name read just before the rename to "&lt;world&gt;Item", kept so
        /// OnReturnedToPool can restore it.
        /// </summary>
        private string prefabName;
        /// <summary>
        /// Handle to the running unlock sequence, kept so a new PerformUnlock or OnDisable can stop
        /// it first.
        /// </summary>
        private Coroutine performUnlockCoroutine;

        protected override void OnEnable()
        {
            base.OnEnable();

            // Paired with RemoveListener in OnDisable, so only enabled items react to pref
            // changes.
            EventSystem.Instance.AddListener<PlayerPrefsEvent>(HandlePlayerPrefsChanged);
        }

        protected override void OnDisable()
        {
            // Stops a running unlock sequence so its delayed UpdateData does not fire on a
            // disabled item; the world flags it already set stay set.
            if (performUnlockCoroutine != null)
            {
                performUnlockCoroutine.KillCoroutine();
                performUnlockCoroutine = null;
            }

            EventSystem.Instance.RemoveListener<PlayerPrefsEvent>(HandlePlayerPrefsChanged);

            base.OnDisable();
        }

        //Unity UI OnClick
        public virtual void OnClick()
        {
            if (!World)
            {
                Debug.LogError("UIWorldItem.OnClick: no world set!");
                return;
            }

            // The sparkle is stopped only when the callback reports success; a failed interaction
            // leaves it as it was.
            World.TryInteraction((success) =>
            {
                if (success)
                {
                    EnableSparkle(false);
                }
            });
        }

        public void UpdateData(AbstractWorld world)
        {
            World = world;
            // The refresh runs before the rename; it reads only World, not the GameObject name.
            UpdateData();

            prefabName = cachedGameObject.name;
            // For example, a world asset named "Forest" gives an item named "ForestItem".
            cachedGameObject.name = World.name + "Item";
        }

        public override void UpdateData()
        {
            base.UpdateData();

            if (!World)
            {
                Debug.LogError("WorldItem.UpdateData: no world set!");
                return;
            }

            bool isWorldUnlocked = World.IsUnlocked;
            var lastUnlockedWorld = WorldManager.GetLastUnlockedWorld();
            // With worlds A, B, C in list order, A and B unlocked and none pending,
            // GetLastUnlockedWorld returns B, so only B's item sparkles; while any world is
            // pending, no item sparkles.
            bool showSparkle = !WorldManager.HasPendingUnlockWorld && lastUnlockedWorld == World;
            EnableSparkle(showSparkle);

            if (worldSprite)
            {
                worldSprite.ApplySerializedSprite(World.WorldIcon, true);
            }

            if (worldBackgroundSprite)
            {
                worldBackgroundSprite.ApplySerializedSprite(World.WorldBackground, true);
            }

            if (worldNameLabel)
            {
                worldNameLabel.text = World.TitleLoca;
            }

            if (worldUnlockLabel)
            {
                worldUnlockLabel.text = World.UnlockWorldLoca;
            }

            if (elementUnlock)
            {
                NGUITools.SetActive(elementUnlock, !isWorldUnlocked);
            }

            if (elementUnlockViaAd)
            {
                NGUITools.SetActive(elementUnlockViaAd, World.UnlockedByVideo && !isWorldUnlocked);
            }

            if (elementUnlockViaCoins)
            {
                NGUITools.SetActive(elementUnlockViaCoins, World.UnlockedByCoins && !isWorldUnlocked);

                if (unlockCoinsLabel)
                {
                    // The price label is only refreshed when elementUnlockViaCoins is assigned.
                    unlockCoinsLabel.text = World.CoinPrice.IntToStringCulture();
                }
            }

            float desaturation = !isWorldUnlocked ? 0.0f : 1.0f;
            gameObject.SetSaturation(desaturation);
        }

        public void PerformUnlock()
        {
            if (performUnlockCoroutine != null)
            {
                performUnlockCoroutine.KillCoroutine();
                performUnlockCoroutine = null;
            }

            // Any earlier sequence is killed above, so only one unlock sequence runs per item; the
            // 1 second delay holds back the refresh.
            performUnlockCoroutine = Coroutine.Create(WaitAndPlayUnlock(1.0f));
        }

        public void EnableSparkle(bool enable)
        {
            if (sparkle)
            {
                if (enable)
                {
                    sparkle.Play();
                }
                else
                {
                    sparkle.Stop(true);
                }

                // Emission is switched along with Play/Stop.
                sparkle.EnableEmission(enable);
            }
        }

        private IEnumerator WaitAndPlayUnlock(float delay)
        {
            if (World)
            {
                // A selected costume plays its own choose audio in place of the generic
                // "levelUnlock" sound.
                if (CostumeManager.CurrentCostume)
                {
                    CostumeManager.CurrentCostume.CostumePrefab.PlayChooseAudio();
                }
                else
                {
                    elbeRo.Audio.AudioManager.Play("levelUnlock");
                }

                if (burstEffect)
                {
                    burstEffect.Play();
                }

                // The flags change before the wait, so other code sees the world as unlocked at
                // once while this item's visuals change only after the delay; clearing the pending
                // flag can also let UpdateData show the sparkle.
                World.IsPendingUnlock = false;
                World.IsUnlocked = true;

                //Wait for the level "bounce" animation and particle effect to end before performing the unlock animation
                yield return new WaitForSeconds(delay);

                UpdateData();
            }
            else
            {
                Debug.LogWarning("UIWorldItem: unlock - world not set!");
            }
        }

        private void HandlePlayerPrefsChanged(PlayerPrefsEvent @event)
        {
            // The key is "WorldUnlocked" followed by the world id; for id 3 this is
            // "WorldUnlocked3". Changes to any other key are ignored.
            if (@event.Key == string.Concat("WorldUnlocked", World.WorldId))
            {
                UpdateData();
            }
        }

        private void OnReturnedToPool()
        {
            cachedGameObject.name = prefabName;
        }
    }
}
