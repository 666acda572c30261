/*
 * World-selection menu that wires its shop, add-coins and daily-quest buttons in Awake and shows a
 * quest-success indicator driven by DailyQuestChangedEvent while enabled. The shop button opens
 * the "Shop" menu and deactivates the current one. Add-coins fades the camera in, opens the
 * more-coins menu on top without deactivating this one, then fades back out. The quest button
 * shows the daily-quests dialog.
 */
namespace CYVATRA.UI.Menu
{
    using elbeRo.AssetVerifier.Attributes;
    using elbeRo.EventSystems;
    using elbeRo.General;
    using elbeRo.UI.Window;
    using CYVATRA.Events.DailyQuest;
    using CYVATRA.UI;
    using CYVATRA.UI.Dialogues;
    using CYVATRA.UI.Menu;
    using UnityEngine;

    public sealed class UIWorldSelectionMenu : UIMDSMenu
    {
        [SerializeField]
        private GameObject achievementsButton;
        [SerializeField]
        private GameObject addCoinsButton;
        [SerializeField]
        private GameObject shopButton;
        [VerifyNotNull, HeaderAttribute("Quest Data"), SerializeField]
        private GameObject questSucceededIndicator;
        [VerifyNotNull, SerializeField]
        private GameObject questButton;

        protected override void Awake()
        {
            base.Awake();
            // Each button is optional, and an unset one stays unwired; assigning onClick with =
            // replaces any earlier handler.
            if (shopButton)
            {
                UIEventListener.Get(shopButton).onClick = HandleShopButtonClickEvent;
            }
            if (addCoinsButton)
            {
                UIEventListener.Get(addCoinsButton).onClick = HandleAddCoinsClickEvent;
            }
            if (questButton)
            {
                UIEventListener.Get(questButton).onClick = HandleDailyQuestButtonClickEvent;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The achievements button is hidden again on every enable.
            if (achievementsButton)
            {
                achievementsButton.SetActive(false);
            }
            // Paired with the removal in OnDisable, so the handler runs only while the menu is
            // enabled.
            EventSystem.Instance.AddListener<DailyQuestChangedEvent>(HandleDailyQuestChangedEvent);
        }

        private void OnDisable()
        {
            EventSystem.Instance.RemoveListener<DailyQuestChangedEvent>(HandleDailyQuestChangedEvent);
        }

        private void HandleShopButtonClickEvent(GameObject go)
        {
            MenuManager.Instance.ActivateMenu("Shop", null, MenuDeactivationType.Deactivate);
        }

        private void HandleAddCoinsClickEvent(GameObject go)
        {
            // The menu switch happens in the FadeIn callback, once the screen is covered, and
            // FadeOut then reveals the new menu.
            CameraFade.FadeIn(delegate {
                MenuManager.Instance.ActivateMenu(UIPurchaseCreditsButtonOffer.GetMoreCoinsMenu(), null, MenuDeactivationType.None);
                CameraFade.FadeOut(null);
            });
        }

        private void HandleDailyQuestButtonClickEvent(GameObject button)
        {
            UIDailyQuestsDialog.Instance.Show(null, null);
        }

        private void HandleDailyQuestChangedEvent(DailyQuestChangedEvent @event)
        {
            // Shown while any active quest has succeeded but still has rewards waiting.
            this.questSucceededIndicator.SetActive(LocalPlayer.Instance.Record.ActiveQuests.HasSucceededQuestsWithPendingRewards());
        }
    }
}
