/*
 * Shows a level-editor offer dialog that unlocks all tricks and backgrounds through one in-app
 * purchase. UpdateData fills a localized headline with the two counts and rebuilds two sprite
 * grids from pooled copies of hidden template objects. It then shows the store price on the buy
 * button, or hides the button when the store is not connected. A click passes through the parental
 * gate before the purchase is requested, and the purchased event later hides the dialog and sets
 * the level-editor camera value. Show stores the cancel callback that a later default action runs
 * after hiding.
 */
using System;
using System.Collections.Generic;
using elbeRo.Localization;
using CYVATRA.Platform.IAP;
using CYVATRA.Events;
using CYVATRA.UI.Dialogues;
using elbeRo.EventSystems;
using elbeRo.Extensions;
using elbeRo.Pooling;
using elbeRo.Singleton;
using UnityEngine;

namespace CYVATRA.LevelEditor.UI.Dialogues
{
    [AddComponentMenu("CYVATRA/LevelEditor/UI/Dialogues/Unlock All Editor Items Dialogue")]
    public class UnlockAllEditorItemsDialogue : AbstractDialog<UnlockAllEditorItemsDialogue>
    {
        /// <summary>
        /// Localization key for the headline; when its ID is empty, UpdateData falls back to a
        /// built-in English template with the same placeholders.
        /// </summary>
        [SerializeField]
        private LocalizationSelector hedlineLoca = new LocalizationSelector("LevelEditor");
        
        [Header("Dynamic Data")]
        [SerializeField]
        private UILabel headlineLabel;
        
        [SerializeField]
        [Header("Buttons")]
        private GameObject buyButton;

        [SerializeField]
        private UILabel buyButtonLabel;

        [SerializeField]
        private GameObject itemSpritePrefab;

        [SerializeField]
        private GameObject worldSpritePrefab;

        [SerializeField]
        private UIGrid itemSpriteGrid;

        [SerializeField]
        private UIGrid worldSpriteGrid;

        /// <summary>
        /// Cancel callback from the most recent Show call; each Show overwrites it, so a Show
        /// without onCancel clears an earlier one.
        /// </summary>
        private Action currentCancel;

        /// <summary>
        /// Reports false whatever is assigned, because the setter discards the value.
        /// </summary>
        public override bool HideCurrentMenu
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            if (buyButton)
            {
                UIEventListener.Get(buyButton).onClick = HandleBuyButtonClickEvent;
            }

            // The templates are deactivated so they stay invisible; UpdateData activates each
            // pooled copy it makes from them.
            if (itemSpritePrefab)
            {
                NGUITools.SetActive(itemSpritePrefab, false);
            }

            if (worldSpritePrefab)
            {
                NGUITools.SetActive(worldSpritePrefab, false);
            }

            // Registered once per instance here, not on each Show.
            Singleton<EventSystem>.Instance.AddListener<UnlockEditorItemsBoughtEvent>(this.HandleUnlockEditorItemsBoughtEvent);
        }

        public void Show(System.Action onHide = null, System.Action onCompleted = null, System.Action onCancel = null)
        {
            currentCancel = onCancel;
            ShowInternal(onHide, onCompleted);
        }

        public override void UpdateData()
        {
            // Placeholders are replaced as literal keys: with 12 tricks and 5 arenas the fallback
            // reads "Unlock 12 tricks + 5 backgrounds". The background count comes from the Arena
            // singleton, while the world grid below is sized from Settings.Worlds, so the two
            // numbers come from different sources.
            var text = string.IsNullOrEmpty(hedlineLoca.LocaID)
                ? "Unlock {TRICKS} tricks + {BACKGROUNDS} backgrounds"
                : Localizer.Get(hedlineLoca.LocaID);
            if (headlineLabel)
            {
                headlineLabel.text = text.Substitute(new Dictionary<string, string>
                {
                    {"{TRICKS}", Settings.Instance.Tricks.Count.ToString()},
                    {"{BACKGROUNDS}", MonoBehaviourSingleton<Arena>.Instance.ArenaCount.ToString()}
                });
            }

            if (itemSpriteGrid && itemSpritePrefab)
            {
                // return all old images to the pool
                var childCount = itemSpriteGrid.transform.childCount;
                // Counts down from the last child, so with 3 children the loop visits indices 2,
                // 1, 0, and if returning to the pool detaches a child the lower indices stay
                // valid. Only active children are returned; inactive ones stay in place.
                while (--childCount >= 0)
                {
                    var child = itemSpriteGrid.transform.GetChild(childCount).gameObject;
                    if (child.activeSelf)
                    {
                        GameObjectPool.ReturnToPool(child);
                    }
                }

                // One sprite per trick in Settings order; a missing image shows the not-found
                // sprite instead of being skipped.
                for (var i = 0; i < Settings.Instance.Tricks.Count; i++)
                {
                    var itemSprite = GameObjectPool.Instantiate(itemSpritePrefab, itemSpriteGrid.transform);
                    NGUITools.SetActive(itemSprite, true);
                    itemSprite.GetComponent<UISprite>()
                        .ApplySerializedSprite(Settings.Instance.Tricks[i].Image, showNotFound: true);
                }

                // Runs after all children are added so the layout covers the new set.
                itemSpriteGrid.Reposition();
            }

            
            if (worldSpriteGrid && worldSpritePrefab)
            {
                // return all old images to the pool
                var childCount = worldSpriteGrid.transform.childCount;
                while (--childCount >= 0)
                {
                    var child = worldSpriteGrid.transform.GetChild(childCount).gameObject;
                    if (child.activeSelf)
                    {
                        GameObjectPool.ReturnToPool(child);
                    }
                }

                for (var i = 0; i < Settings.Instance.Worlds.Count; i++)
                {
                    var go = worldSpritePrefab;
                    var itemSprite = GameObjectPool.Instantiate(go, worldSpriteGrid.transform);
                    NGUITools.SetActive(itemSprite, true);

                    var sprite = itemSprite.GetComponent<UISprite>();

                    sprite
                        .ApplySerializedSprite(Settings.Instance.Worlds[i].thumbnail, showNotFound: true);

                    // Depth rises with index: the first thumbnail gets 2 and the third gets 4, so
                    // later thumbnails draw above earlier ones where they overlap.
                    sprite.depth = i + 2;
                }

                worldSpriteGrid.Reposition();
            }
            // Without a store connection the button is hidden, so no purchase can start from this
            // dialog.
            if (Singleton<IAPManager>.Instance.IsConnected)
            {
                var price ="no connection";
                Singleton<IAPManager>.Instance.GetPrice(IAPManager.UnlockAllEditorItemSKU, out price);
                if (buyButtonLabel)
                {
                    buyButtonLabel.text = price;
                }
                buyButton.SetActive(true);
            }else{
                buyButton.SetActive(false);
            }

        }

        /// <summary>
        /// Hides first and runs the stored cancel callback only after hiding finishes.
        /// </summary>
        protected override void PerformDefaultAction()
        {
            Hide(() =>
            {
                if (currentCancel != null)
                {
                    currentCancel();
                }
            });
        }

        private void HandleBuyButtonClickEvent(GameObject go)
        {
            // The purchase call sits in the callback handed to the gate, so it runs only if the
            // gate invokes that callback.
            MonoBehaviourSingleton<UIParentalGate>.Instance.ShowIOS(null, false, null, null, () =>
            {
                Singleton<IAPManager>.Instance.PurchaseItem(IAPManager.UnlockAllEditorItemSKU);
            }, null);
        }

        private void HandleUnlockEditorItemsBoughtEvent (UnlockEditorItemsBoughtEvent e)
        {
            // Any bought event hides the dialog, and the camera value is set only once hiding
            // completes.
            Hide(() =>
            {
                MonoBehaviourSingleton<LevelEditorWorldCamera>.Instance.ObjectCameraQueue = 2f;
            });
        }
    }
}
