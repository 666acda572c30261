using System;
using elbeRo.General;
using CYVATRA.Shop.Packages.Unlockables;
using UnityEngine;

namespace CYVATRA.UI.Menu
{
    /// <summary>
    /// One chest of the surprise chest menu: it holds a prize and gives it when opened, once.
    /// </summary>
    public class SurpriseChest : CachedMonoBehaviour
    {
        [SerializeField]
        private GameObject openButton;

        [SerializeField]
        private Transform effectContainer;

        [SerializeField]
        private Animator animator;

        private int rewardAmount;

        public Action<SurpriseChest> OnStartOpenChest;

        public Action<SurpriseChest, bool> OnChestOpened;

        public GameObject OpenButton { get { return openButton; } }

        public Transform EffectContainer { get { return effectContainer ? effectContainer : cachedTransform; } }

        public AbstractPrizeItem RewardItem { get; private set; }

        public bool IsOpened { get; private set; }

        public void SetReward(AbstractPrizeItem reward, int amount)
        {
            RewardItem = reward;
            rewardAmount = amount;
        }

        public void CloseChest()
        {
            IsOpened = false;
            if (animator)
                animator.SetBool("Open", false);
        }

        /// <summary>
        /// Opens the chest and gives its prize; a chest without a prize opens empty (no success).
        /// </summary>
        public void TryOpenChest()
        {
            if (IsOpened)
                return;
            if (OnStartOpenChest != null)
                OnStartOpenChest(this);

            IsOpened = true;
            if (animator)
                animator.SetBool("Open", true);
            bool success = RewardItem != null;
            if (success)
                RewardItem.UnlockPrizeItem(rewardAmount);

            if (OnChestOpened != null)
                OnChestOpened(this, success);
        }
    }
}
