/*
 * Sets up an achievements button from the achievements manager's sign-in state. UpdateData runs on
 * enable and again each time the manager reports authentication; the handler is removed on
 * disable. It hides the Game Center and GameCircle images and shows the game-services image when
 * one is assigned. It then sets the collider from the resulting flag and asks a parent widget
 * container to reposition, since the visible children may have changed.
 */
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Legacy.NGUIExtensions.UI;
using elbeRo.Platform.Social.Achievements;
using elbeRo.Singleton;
using UnityEngine;

namespace CYVATRA.UI
{
    public sealed class UIOpenAchievementsMenu : UIBase
    {
        [SerializeField]
        private GameObject gameServicesImage;

        [SerializeField]
        private GameObject gameCenterImage;

        [SerializeField]
        private GameObject gameCircleImage;

        protected override void OnEnable()
        {
            base.OnEnable();

            AbstractAchievementsManager<CYVATRAAchievementsManager>.OnAuthenticated += HandleAuthenticated;

            UpdateData();
        }

        protected override void OnDisable()
        {
            AbstractAchievementsManager<CYVATRAAchievementsManager>.OnAuthenticated -= HandleAuthenticated;

            base.OnDisable();
        }

        private void OnClick()
        {
            if (MonoBehaviourSingleton<CYVATRAAchievementsManager>.Instance && AreAchievementsAvailable())
            {
            }
        }

        private void HandleAuthenticated()
        {
            UpdateData();
        }

        private void UpdateData()
        {
            // This starts from the sign-in state, but an assigned game-services image forces it to
            // true, so the collider then stays enabled even when no user is signed in.
            var activated = AreAchievementsAvailable();

            if (gameCenterImage)
            {
                NGUITools.SetActive(gameCenterImage, false);
            }

            if (gameServicesImage)
            {
                activated = true;

                NGUITools.SetActive(gameServicesImage, activated);
            }

            if (gameCircleImage)
            {
                NGUITools.SetActive(gameCircleImage, false);
            }

            if (GetComponent<Collider>())
            {
                GetComponent<Collider>().enabled = activated;
            }

            var container = GetComponentInParent<UIWidgetContainer>();

            if (container)
            {
                container.Reposition();
            }
        }

        private bool AreAchievementsAvailable()
        {
            var available = false;

            // Returns false when the manager instance or its social manager is missing, instead of
            // failing.
            if (MonoBehaviourSingleton<CYVATRAAchievementsManager>.Instance &&
                MonoBehaviourSingleton<CYVATRAAchievementsManager>.Instance.SocialManager != null)
            {
                available = MonoBehaviourSingleton<CYVATRAAchievementsManager>.Instance.SocialManager.IsUserAuthenticated;
            }

            return available;
        }
    }
}
