// The text ids a scene file sets into the menus' and dialogs' string fields (the texts are in
// Resources/Localization.json), set after each scene's build on the components under the UI root.
using System;
using UnityEngine;
using static Host.Blanks;

namespace Host
{
    /// <summary>
    /// Each row of Ids is applied on its own: a class that is absent, or has no component under the
    /// UI root, skips only that row.
    /// </summary>
    internal static class TextIds
    {
        /// <summary>The class, its field, and the text id it holds.</summary>
        private static readonly string[,] Ids =
        {
            { "CYVATRA.UI.Dialogues.CopyrightDialogue", "softwareVersionLocaID", "copyright_version_txt" },
            { "CYVATRA.UI.Dialogues.CopyrightDialogue", "unityCopyrightLocaID", "copyright_unity_txt" },
            { "CYVATRA.UI.Menu.UIChartboostVideoMenu", "thankYouLocaId", "video_thank_you_txt" },
            { "CYVATRA.UI.Menu.UIChartboostVideoMenu", "rewardLocaId", "video_reward_txt" },
            { "CYVATRA.UI.Menu.UIChartboostVideoMenu", "noVideoAvailableLocaId", "no_video_available_txt" },
            { "CYVATRA.Multiplayer.UI.MultiplayerCompleteMenu", "winMessage", "mp_win_txt" },
            { "CYVATRA.Multiplayer.UI.MultiplayerCompleteMenu", "drawMessage", "mp_draw_txt" },
            { "CYVATRA.Multiplayer.UI.LeaderboardMenu", "matchmakingLoca", "mp_matchmaking_txt" },
            { "CYVATRA.Multiplayer.UI.LeaderboardMenu", "uploadPlacementDataLoca", "mp_upload_placement_txt" },
            { "CYVATRA.Multiplayer.UI.LeaderboardMenu", "uploadPlacementFailedLoca", "mp_upload_placement_failed_txt" },
            { "CYVATRA.Multiplayer.UI.LeaderboardMenu", "tryCollectRewardLoca", "mp_collect_reward_txt" },
            { "CYVATRA.Multiplayer.UI.LeagueAssignmentDialog", "assignmentLoca", "mp_league_assignment_txt" },
            { "CYVATRA.Multiplayer.UI.LeaderboardChallengeDialog", "loadingLoca", "mp_challenge_loading_txt" },
            { "CYVATRA.Multiplayer.UI.LeaderboardChallengeDialog", "failedLoca", "mp_challenge_failed_txt" },
            { "CYVATRA.Multiplayer.UI.MultiplayerHUD", "showtimeLoca", "mp_showtime_txt" },
            { "CYVATRA.Multiplayer.UI.MultiplayerHUD", "timeUpLoca", "mp_time_up_txt" },
        };

        /// <summary>
        /// Scenes.Build calls this after every scene builder, so the components the builder has
        /// just created get their ids.
        /// </summary>
        public static void Apply()
        {
            // GameObject.Find returns only active objects, so a scene without an active "UI Root"
            // gets no ids.
            GameObject root = GameObject.Find("UI Root");
            if (root == null) return;
            // GetLength(0) counts the table's rows (sixteen), one field each.
            for (int i = 0; i < Ids.GetLength(0); i++)
            {
                // The class is looked up by its full name, namespace included, in the assembly
                // that holds MenuManager.
                Type type = typeof(elbeRo.UI.Window.MenuManager).Assembly.GetType(Ids[i, 0]);
                if (type == null) continue;
                // Passing true includes inactive children, so hidden dialogs get their ids too;
                // every matching component is passed to Set, for example two LeaderboardMenu
                // objects would both receive matchmakingLoca.
                foreach (Component c in root.GetComponentsInChildren(type, true)) Set(c, Ids[i, 1], Ids[i, 2]);
            }
        }
    }
}
