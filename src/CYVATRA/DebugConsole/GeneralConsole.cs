/*
 * Debug console page with one-off actions: showing a rewarded video ad, logging the device's
 * unique identifier, cancelling all push notifications, unlocking or relocking dress-up items, and
 * resetting the promotion deal timer. Each button calls straight into the matching manager or
 * static helper when clicked.
 */
using UnityEngine;
using elbeRo.Debugging.Console;
using CYVATRA;
using elbeRo.Singleton;
using CYVATRA.Ads;
using elbeRo.UI.Window;
using CYVATRA.GameLogic;
using CYVATRA.Platform.PushNotifications;
using CYVATRA.Game.DressUp;
using CYVATRA.Game.DressUp.UI;
using CYVATRA.Events.Level;
using CYVATRA.Events;
using elbeRo.EventSystems;
using System.Diagnostics;

namespace CYVATRA.DebugConsole
{
	public class GeneralConsole : AbstractConsole
	{
		private float pushNotificationInterval = 60;

		public override string Name
		{
			get { return "General"; }
		}

        #region UIConsole
        public override void OnGUI()
        {
            DrawGeneralGUI();
        }
        #endregion

        void DrawGeneralGUI()
        {
            if (GUILayout.Button("Show Video Ad"))
            {
                // The ad is requested for AdLocation.General with null as the first argument.
                AdsManager.ShowRewardedVideo(null, AdLocation.General);
			}

			if (GUILayout.Button ("Print Unique Device Id"))
			{
				UnityEngine.Debug.Log ("Unique Device Id: " + SystemInfo.deviceUniqueIdentifier);
			}

			using (new GUILayout.VerticalScope())
            {
                using (new GUILayout.HorizontalScope())
                {
					if (GUILayout.Button("Cancel All Push Notifications"))
					{
						PushNotificationManager.CancelAllNotifications();
					}
				}

                if (GUILayout.Button("Unlock all Dress Up Items"))
				{
					// Every item from DressUp.GetAllItems is unlocked, not only the ones already
					// owned.
					var allItems = DressUp.GetAllItems();
					for (int i = 0; i < allItems.Count; ++i)
					{
						allItems[i].Unlock();
					}

					// Hack! Reload Dress Up items
					if (MonoBehaviourSingleton<MenuManager>.Instance.CurrentMenu is DressUpMenu)
					{
						(MonoBehaviourSingleton<MenuManager>.Instance.GetMenu("DressUpMenu") as DressUpMenu).UpdateData();
					}
				}

                    if (GUILayout.Button("Reset Dress Up Items"))
                    {
                        // Resetting walks only the owned items and clears IsUnlocked, so items
                        // that are not owned stay as they are. The menu refresh that follows runs
                        // whether or not the dress-up menu is open, unlike the unlock path above,
                        // which checks CurrentMenu first.
                        var ownedItems = DressUp.GetOwnedItems();
                        for (int i = 0; i < ownedItems.Count; ++i)
                        {
                            ownedItems[i].IsUnlocked = false;
                        }

                        // Hack! Reload Dress Up items
                        (MonoBehaviourSingleton<MenuManager>.Instance.GetMenu("DressUpMenu") as DressUpMenu).UpdateData();
                    }

                using (new GUILayout.HorizontalScope())
                {
                    if (GUILayout.Button("Reset Promotion Deal Timer"))
                    {
                        LocalPlayer.ResetPromotionDealTimer();
                    }
                }
            }
        }
	}
}
