/*
 * Serves as the single multiplayer world on the world map. It is always unlocked, has no unlock
 * text, and carries a level list edited in the inspector. TryInteraction drives the entry flow
 * through chained asynchronous callbacks on MultiplayerManager, with a shared RequestStatusDialog
 * showing progress. When logged out, the flow is: validate the client version, log in, fetch the
 * day identifier, fetch the user entry, then open a placement match or the leaderboard. Each
 * failure ends on an error label with an OK button. The onInteraction callback is invoked only
 * from the parental-gate outcome of the update-version path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYVATRA.Multiplayer.Requests.Responses;
using CYVATRA.Multiplayer.UI;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.UI.Dialogues;
using elbeRo.Attributes;
using elbeRo.Singleton;
using elbeRo.UI.Window;

namespace CYVATRA.Multiplayer.World
{
    /// <summary>
    /// The one and only multiplayer world
    /// </summary>
    public class MultiplayerWorld : CYVATRA.World.AbstractWorld
    {
        // properties

        public override bool UnlockRequirementsFulfilled
        {
            // Unconditionally true, so this world never waits on unlock requirements;
            // UnlockWorldLoca returns empty text to match.
            get { return true; }
        }

        /// <summary>
        /// Returns the serialized list instance itself, so changes made through this property alter
        /// the configured level data.
        /// </summary>
        public List<MultiplayerLevelData> LevelDataList
        {
            get { return levelDataList; }
        }

        public override string UnlockWorldLoca
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Interaction with this world at the world map
        /// </summary>
        public override void TryInteraction(Action<bool> onInteraction = null)
        {
            // The logged-out path must log in before any day or leaderboard data is requested, and
            // the version check comes first.
            if (!MultiplayerManager.IsLoggedIn)
            {
                // when not logged in validate the client version first
                MonoBehaviourSingleton<RequestStatusDialog>.Instance.Show(Settings.ValidateVersionLoca);

                // A null response means the version request itself failed and is reported as a
                // connection error below.
                MultiplayerManager.ValidateClientVersion(delegate(ValidateClientVersionResponse response)
                {
                    if (response != null)
                    {
                        if (response.Valid)
                        {
                            MonoBehaviourSingleton<RequestStatusDialog>.Instance.UpdateLabel(Settings.ConnectingLoca);

                            // The label is switched before login so the same dialog instance shows
                            // progress through every step.
                            MultiplayerManager.LoginPlayer(delegate(bool success)
                            {
                                if (success)
                                {
                                    // The day identifier and then the user's entry are fetched in
                                    // nesting order, and the dialog stays open until both have
                                    // answered.
                                    MultiplayerManager.GetDayIdentifier(delegate()
                                    {
                                        MultiplayerManager.GetUserEntry(MultiplayerManager.PlayerId, delegate(bool hasEntry)
                                        {
                                            MonoBehaviourSingleton<RequestStatusDialog>.Instance.Hide();

                                            // A player who still needs placement goes straight
                                            // into a match instead of the leaderboard.
                                            if (MultiplayerManager.PlacementMatchNeeded())
                                            {
                                                MultiplayerManager.StartPlacementMatch();
                                            }
                                            else
                                            {
                                                MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("Leaderboard");
                                            }
                                        });
                                    });
                                }
                                else
                                {
                                    // Login failure leaves the dialog open with an OK button to
                                    // dismiss it.
                                    MonoBehaviourSingleton<RequestStatusDialog>.Instance.UpdateLabel(Settings.ConnectionErrorLoca);
                                    MonoBehaviourSingleton<RequestStatusDialog>.Instance.ShowOkButton();
                                }
                            });
                        }
                        else
                        {
                            // The localized text is post-processed to insert the server's required
                            // version. For example, "Needs {REQUIRED_VERSION}" with
                            // RequiredVersion "2.1" becomes "Needs 2.1".
                            MonoBehaviourSingleton<RequestStatusDialog>.Instance.UpdateLabel(Settings.InvalidVersionLoca, delegate(string t)
                            {
                                return t.Replace("{REQUIRED_VERSION}", response.RequiredVersion);
                            });

                            MonoBehaviourSingleton<RequestStatusDialog>.Instance.ShowOkButton();

                            // Adds an update button next to OK; pressing it does not open the
                            // store directly but goes through a parental gate first.
                            MonoBehaviourSingleton<RequestStatusDialog>.Instance.ShowCustomButton(Settings.UpdateVersionLoca, delegate()
                            {
                                string appUrl = string.Empty;
                                appUrl = "https://play.google.com/store/apps/details?id=com.selrinex.mydolphinshow";

                                // On approval the caller is told true before the store page opens;
                                // on refusal it is told false and nothing opens.
                                MonoBehaviourSingleton<UIParentalGate>.Instance.ShowIOS("UpdateApp", false, null, null,
                                                                                        delegate()
                                {
                                    // approved: redirect
                                    if (onInteraction != null)
                                        onInteraction.Invoke(true);

                                    Application.OpenURL(appUrl);
                                }, delegate()
                                {
                                    // not allowed: just close the window
                                    if (onInteraction != null)
                                        onInteraction.Invoke(false);
                                });
                            });
                        }
                    }
                    else
                    {
                        MonoBehaviourSingleton<RequestStatusDialog>.Instance.UpdateLabel(Settings.ConnectionErrorLoca);
                        MonoBehaviourSingleton<RequestStatusDialog>.Instance.ShowOkButton();
                    }
                });
            }
            else
            {
                // Unlike the login path, an already logged-in player is checked for placement
                // before the day identifier is requested, and the leaderboard opens only once that
                // identifier has arrived.
                if (MultiplayerManager.PlacementMatchNeeded())
                {
                    MultiplayerManager.StartPlacementMatch();
                }
                else
                {
                    MultiplayerManager.GetDayIdentifier(delegate()
                    {
                        // request day id for leaderboard
                        MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("Leaderboard");
                    });
                }
            }
        }

        // members

        [ReorderableList(true, true, true, true)]
        [SerializeField]
        List<MultiplayerLevelData> levelDataList;
    }
}
