/*
 * Displays one wheel slot. UpdateData stores the reward, then shows either a pooled preview prefab
 * under previewRoot (for a prize item that has a UI prefab) or the reward's sprite. The coin label
 * is visible only when there is no prize item. OnReturnedToPool clears the stored reward and hands
 * the preview instance back to the pool.
 */
using elbeRo.General;
using UnityEngine;
using elbeRo.Extensions;
using elbeRo.Pooling;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Legacy.NGUIExtensions.Extension;

namespace CYVATRA.UI.Dialogues.PrizeWheel
{
    [AddComponentMenu("CYVATRA/UI/PrizeWheel/UI: Spinning Wheel Item")]
    public sealed class UISpinningWheelItem : CachedMonoBehaviour
    {
        #region Properties

        /// <summary>
        /// Reading this while no reward is stored (before UpdateData or after OnReturnedToPool)
        /// throws, because it takes Value of a null Nullable.
        /// </summary>
        public PrizeWheelRewardItem Reward { get { return reward.Value; } private set { reward = value; } }

        #endregion

        #region Fields

        [VerifyNotNull]
        [SerializeField]
        private UISprite image;

        [VerifyNotNull]
        [SerializeField]
        private UILabel coinsLabel;

        [VerifyNotNull]
        [SerializeField]
        private Transform previewRoot;

        private PrizeWheelRewardItem? reward;
        private GameObject previewMeshInstance;

        #endregion



        public void UpdateData(PrizeWheelRewardItem reward)
        {
            Reward = reward;

            if (reward.prizeItem && reward.prizeItem.HasUIPrefab)
            {
                previewMeshInstance = GameObjectPool.Instantiate(reward.prizeItem.PrizeUIPrefab, previewRoot);
                // Copies the prefab asset's own transform position and rotation into the
                // instance's local position and rotation under previewRoot.
                previewMeshInstance.transform.localPosition = reward.prizeItem.PrizeUIPrefab.transform.position;
                previewMeshInstance.transform.localRotation = reward.prizeItem.PrizeUIPrefab.transform.rotation;

                NGUITools.SetActive(image.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(image.gameObject, true);
                image.ApplySerializedSprite(reward.image, true);
            }

            // The label is shown only for coin rewards, but its text is set in both cases.
            coinsLabel.cachedGameObject.SetActive(reward.prizeItem == null);
            coinsLabel.text = reward.coins.IntToStringCulture();
        }

        private void OnReturnedToPool()
        {
            // Clears the reward and returns the preview instance, so a pooled item reused later
            // doesn't keep the old preview.
            reward = null;
            if (previewMeshInstance)
            {
                GameObjectPool.ReturnToPool(previewMeshInstance);
                previewMeshInstance = null;
            }
        }
    }
}
