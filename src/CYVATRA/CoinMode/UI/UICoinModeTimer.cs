/*
 * Shows one of three coin-mode views. It shows a countdown while coin mode is unlocked but cooling
 * down, the video prompt while it is unlocked and available, and an empty view while it is locked.
 * Update polls every frame. It rewrites the countdown label while the countdown is active. When
 * the cooldown state flips, for instance when the cooldown expires, it re-runs UpdateData.
 */
using elbeRo.AssetVerifier.Attributes;
using elbeRo.General;
using UnityEngine;

namespace CYVATRA.CoinMode.UI
{
	public class UICoinModeTimer : CachedMonoBehaviour
	{
        [SerializeField, VerifyNotNull]
        private GameObject videoContainer;
        [SerializeField, VerifyNotNull]
        private GameObject timerContainer;
        [SerializeField, VerifyNotNull]
        private GameObject emptyContainer;
        [SerializeField, VerifyNotNull]
        private UILabel timerLabel;

        /// <summary>
        /// Last seen cooldown state, compared every frame to detect a switch between the countdown
        /// and video views.
        /// </summary>
        private bool timerActive;

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateData();
            timerActive = CoinMode.IsUnlocked && !CoinMode.IsCoinModeAvailable;
        }

        private void Update()
        {
            if (cachedGameObject.activeInHierarchy)
            {
                if (timerActive)
                {
                    timerLabel.text = CoinMode.RemainingTime;
                }

                if (timerActive != (CoinMode.IsUnlocked && !CoinMode.IsCoinModeAvailable))
                {
                    timerActive = CoinMode.IsUnlocked && !CoinMode.IsCoinModeAvailable;
                    UpdateData();
                }
            }
        }

        public void UpdateData()
		{
            // The three conditions exclude each other, so exactly one container is active.
            NGUITools.SetActive(timerContainer, CoinMode.IsUnlocked && !CoinMode.IsCoinModeAvailable);
            NGUITools.SetActive(videoContainer, CoinMode.IsUnlocked && CoinMode.IsCoinModeAvailable);
            NGUITools.SetActive(emptyContainer, !CoinMode.IsUnlocked);
        }
	}
}
