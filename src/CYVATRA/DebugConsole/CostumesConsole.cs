/*
 * Debug console page for the costumes read from the "CostumeShop" list in GameSettings. A top
 * button unlocks every listed costume at once. Below it, each costume gets a row with buttons that
 * equip it through CostumeManager, unlock it, or request an AirTime or Speed upgrade through
 * LocalPlayer. The list is fetched again on every OnGUI call, so changes in the settings show up
 * on the next repaint.
 */
using UnityEngine;
using elbeRo.Debugging.Console;
using elbeRo.UI.Window;
using elbeRo.Singleton;
using System.Collections.Generic;
using CYVATRA.Game.Costumes;
using CYVATRA.Shop;
using CYVATRA.GameLogic;

namespace CYVATRA.DebugConsole
{
	public class CostumesConsole : AbstractConsole
	{
		#region FIELDS & PROPS 
		private Vector2 costumesScrollPosition;

		public override string Name
		{
			get { return "Costumes"; }
		}
		#endregion

        #region UIConsole
        public override void OnGUI()
        {
            DrawCostumesGUI();
        }
        #endregion

        void DrawCostumesGUI()
		{
            List<CostumeItem> costumes = new List<CostumeItem>();

            // The out argument replaces the list created above, so the rows show whatever the
            // settings hold under this key at the time of drawing.
            GameSettings.TryGetList("CostumeShop", out costumes);

            using (new GUILayout.HorizontalScope())
            {
                if (GUILayout.Button("Buy All"))
                {
                    foreach (CostumeItem costume in costumes)
                    {
                        costume.IsUnlocked = true;
                    }

                    // Notifications are processed once, after the loop has unlocked every costume,
                    // rather than once per costume.
                    MonoBehaviourSingleton<RewardManager>.Instance.ProcessCostumePushNotifications();
                }
            }

            costumesScrollPosition = GUILayout.BeginScrollView(costumesScrollPosition);
            for (int i = 0, imax = costumes.Count; i < imax; ++i)
            {
                var costume = costumes[i];

                // Missing entries are skipped so one empty slot does not stop the rest of the list
                // from drawing.
                if (costume)
                {
                    using (new GUILayout.HorizontalScope(GUI.skin.box))
                    {
                        GUILayout.Label(costume.name);
                        GUILayout.FlexibleSpace();
                        using (new GUILayout.VerticalScope())
                        {
                            using (new GUILayout.HorizontalScope())
                            {
                                if (GUILayout.Button("Set Costume"))
                                {
                                    CostumeManager.SetCostume(costume);
                                }
                                if (GUILayout.Button("Buy Costume"))
                                {
                                    costume.IsUnlocked = true;
                                }
                            }

                            using (new GUILayout.HorizontalScope())
                            {
                                if (GUILayout.Button("+AirTime"))
                                {
                                    // Upgrades go through LocalPlayer's TryUpgrade methods,
                                    // whereas Buy Costume above writes IsUnlocked directly.
                                    LocalPlayer.TryUpgradeAirTime(costume);
                                }
                                if (GUILayout.Button("+Speed"))
                                {
                                    LocalPlayer.TryUpgradeSpeed(costume);
                                }
                            }
                        }
                    }
                }
            }
            GUILayout.EndScrollView();
		}
	}
}
