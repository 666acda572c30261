/*
 * Offers one recommended costume as a try-out, unlocked either by a rewarded video or by coins
 * depending on GameSettings.RecommendedCostumesVideo. TryShow picks the costume from ShopManager
 * and shows the dialog, or runs the completion callback at once when there is none. UpdateData
 * shows the matching unlock container. The try-out button pays and sets
 * ShopManager.CurrentTryOutCostume, or opens the coin purchase menu when coins run short.
 */
using System;
using System.Collections.Generic;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Extensions;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using CYVATRA.Ads;
using CYVATRA.Game.Costumes;
using CYVATRA.GameLogic;
using CYVATRA.Shop;
using CYVATRA.UI.Menu;
using SelriNex.Unity.Helpers.PlayerData;
using UnityEngine;

namespace CYVATRA.UI.Dialogues
{
    [AddComponentMenu("CYVATRA/UI/Dialogues/Recommended Costume Dialog")]
    public class RecommendedCostumeDialog : AbstractDialog<RecommendedCostumeDialog>
    {
        [SerializeField]
        private GameObject tryOutButton;

        [SerializeField]
        private GameObject unlockByVideoContainer;
        
        [SerializeField]
        private GameObject unlockByCoinsContainer;
        
        [SerializeField]
        private UILabel unlockByCoinsLabel;

        [SerializeField, VerifyNotNull]
        private UISprite costumeSprite;

        private CostumeItem recommendedCostume;

        private Action onCloseDialog;

        protected override void OnAwake()
        {
            base.OnAwake();

            if (tryOutButton)
            {
                // Replaces any other click handler on the try-out button.
                UIEventListener.Get(tryOutButton).onClick = HandleTryOutButtonClicked;
            }
        }

        public bool TryShow(Action onComplete = null)
        {
            // Stored before the costume lookup because both branches use it: as the hide callback
            // when the dialog is shown, or invoked directly when it is not.
            onCloseDialog = onComplete;

            recommendedCostume = ShopManager.GetTryOutCostume(false, true);

            if (recommendedCostume != null)
            {
                // Set before showing, whether or not the player then takes the try-out.
                recommendedCostume.WasShownAsRecommendedCostume = true;
                
                ShowInternal(onCloseDialog);
                
                return true;
            }

            // With no costume the caller's continuation still runs, and the false result tells it
            // that nothing was shown.
            if (onCloseDialog != null)
            {
                onCloseDialog();
            }

            return false;
        }

        public override void UpdateData()
        {
            costumeSprite.ApplySerializedSprite(recommendedCostume.PreviewImage, false, true);

            if (unlockByCoinsContainer)
            {
                // The coins container is active only when video unlocking is off; the video
                // container below uses the opposite value.
                unlockByCoinsContainer.SetActive(GameSettings.RecommendedCostumesVideo == false);
                if (unlockByCoinsLabel)
                {
                    unlockByCoinsLabel.text = GameSettings.TryOutCoinPrice.IntToStringCulture();
                }
            }

            if (unlockByVideoContainer)
            {
                unlockByVideoContainer.SetActive(GameSettings.RecommendedCostumesVideo);
            }
        }

        private void HandleTryOutButtonClicked(GameObject go)
        {
            if (GameSettings.RecommendedCostumesVideo)
            {
                // Without an available rewarded video the click does nothing and the dialog stays
                // open.
                if (AdsManager.HasRewardedVideo())
                {
                    // The video starts only inside the gate's last callback argument.
                    UIParentalGate.Instance.ShowIOS("TryRecommendedOutfit", false, null, null, () =>
                    {
                        AdsManager.ShowRewardedVideo(success =>
                        {
                            if (success)
                            {
                                ShopManager.CurrentTryOutCostume = recommendedCostume;
                            }

                            // Hides whether or not the video succeeded; only success sets the
                            // try-out costume.
                            Hide();

                        }, AdLocation.General, false, new Dictionary<string, object>() { { "location", "Try Out Costume" } }, true);
                    });
                }
            }
            else
            {
                if (LocalPlayer.HasEnoughCredits(GameSettings.TryOutCoinPrice, MoneyType.Coin))
                {
                    // The price is removed before the costume is assigned, after HasEnoughCredits
                    // has confirmed the balance.
                    LocalPlayer.RemoveCredits(GameSettings.TryOutCoinPrice, MoneyType.Coin, PlayerDataUpdateReasons.ItemBought, "Try_Costume", recommendedCostume.CostumeName);

                    ShopManager.CurrentTryOutCostume = recommendedCostume;

                    Hide();
                }
                else
                {
                    // The dialog stays open while the coin menu is activated.
                    OpenMoreCoinsMenu();
                }
            }
        }

        protected virtual void OpenMoreCoinsMenu()
        {

            // Switches menus from the FadeIn completion callback and then starts FadeOut.
            CameraFade.FadeIn(() =>
            {
                MenuManager.Instance.ActivateMenu(UIPurchaseCreditsButtonOffer.GetMoreCoinsMenu(), null, MenuDeactivationType.None);
                CameraFade.FadeOut();
            });

        }


    }
}
