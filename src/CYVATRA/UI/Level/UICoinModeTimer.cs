/*
 * Switches the coin-mode widget between three containers and keeps a countdown label ticking.
 * UpdateData shows the timer when the coin-mode level is unlocked but coin mode is unavailable,
 * shows the video container when both hold, and shows the empty container when the level is
 * locked, so exactly one container is active. Update rewrites the label every frame while the
 * countdown state holds, and calls UpdateData whenever that state flips.
 */
using CYVATRA.Level;
using UnityEngine;

namespace CYVATRA.UI.Level
{
    public class UICoinModeTimer : CachedMonoBehaviour
    {
        [SerializeField] [elbeRo.VerifyNotNull] private GameObject videoContainer;
        [SerializeField] [elbeRo.VerifyNotNull] private GameObject timerContainer;
        [SerializeField] [elbeRo.VerifyNotNull] private GameObject emptyContainer;
        [SerializeField] [elbeRo.VerifyNotNull] private UILabel timerLabel;

        /// <summary>
        /// Remembers whether the countdown state held at the last check, so Update can detect a
        /// change and redo the container switch only then.
        /// </summary>
        private bool timerActive;

        protected override void OnEnable()
        {
            base.OnEnable();	
            UpdateData();

            timerActive = LevelManagerCYVATRA.CoinModeLevel.IsUnlocked && !CoinModeLevel.IsCoinModeAvailable;
        }

        private void Update()
        {
            if (cachedGameObject.activeInHierarchy)
            {
                if (timerActive)
                {
                    timerLabel.text = CoinModeLevel.GetRemainingTime;
                }

                if (timerActive != (LevelManagerCYVATRA.CoinModeLevel.IsUnlocked && !CoinModeLevel.IsCoinModeAvailable))
                {
                    timerActive = LevelManagerCYVATRA.CoinModeLevel.IsUnlocked &&
                                  !CoinModeLevel.IsCoinModeAvailable;
                    UpdateData();
                }
            }
        }

        public void UpdateData()
        {
            NGUITools.SetActive(timerContainer, LevelManagerCYVATRA.CoinModeLevel.IsUnlocked && !CoinModeLevel.IsCoinModeAvailable);
            NGUITools.SetActive(videoContainer, LevelManagerCYVATRA.CoinModeLevel.IsUnlocked && CoinModeLevel.IsCoinModeAvailable);
            NGUITools.SetActive(emptyContainer, !LevelManagerCYVATRA.CoinModeLevel.IsUnlocked);
        }
    }
}
