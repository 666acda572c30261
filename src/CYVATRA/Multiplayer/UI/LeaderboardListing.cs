/*
 * Shows a scrolling leaderboard built from a leaderboard response, plus a pinned row for the local
 * player. FillGrid restarts a coroutine that clears the grid, adds one pooled row per entry and
 * one row per frame, then repositions the grid and rechecks the pinned row. UpdateUserVisibility
 * shows the pinned row when the player is in the listed league and has an entry, unless the
 * player's own row is visible in the list. This check runs again while dragging and during
 * momentum scrolling, and rows are ordered by rank.
 */
using elbeRo.General;
using elbeRo.Pooling;
using elbeRo.Singleton;
using CYVATRA.Game.Costumes;
using elbeRo.Legacy.NGUIExtensions.Extension;
using CYVATRA.Multiplayer.Requests.Responses;
using CYVATRA.Multiplayer.ViewModels;
using CYVATRA.Legacy;
using System.Collections;
using UnityEngine;
using elbeRo;

namespace CYVATRA.Multiplayer.UI
{
    public class LeaderboardListing : UIGridExtended
    {
        [SerializeField]
        private GameObject entryPrefab;

        [SerializeField]
        private LeaderboardEntryItem userEntry;

        [SerializeField]
        private UIPanel panel;

        private GetLeaderboardResponse leaderboardResponse;
        private GetLeaderboardEntryResponse playerEntryResponse;
        private elbeRo.General.Coroutine updateGridRoutine;

        protected override void Awake()
        {
            base.Awake();

            if (entryPrefab)
            {
                // The prefab serves as a template and is deactivated so it stays hidden; each
                // pooled copy is activated when added.
                entryPrefab.SetActive(false);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            scrollView.onMomentumMove = UpdateUserVisibility;
            // Sorting by rank keeps the grid in leaderboard order whatever order the rows are
            // added in.
            Grid.SetCustomSortMethod(EntrySorting);

        }

        private void OnParentBeingDeactivated()
        {
            if (Grid)
            {
                Grid.ClearItems<LeaderboardEntryItem>(false);
            }
        }
        private void Update()
        {
            if (scrollView.isDragging)
            {
                UpdateUserVisibility();
            }
        }

        public void UpdateData(GetLeaderboardResponse response)
        {
            leaderboardResponse = response;
            FillGrid();
        }

        public void UpdatePlayerEntry(GetLeaderboardEntryResponse response, LeagueType league)
        {
            playerEntryResponse = response;

            if (userEntry)
            {
                // The pinned row is filled only when the player's entry belongs to the league
                // being shown.
                if (playerEntryResponse.Entry != null && playerEntryResponse.Entry.League == league)
                {
                    userEntry.UpdateData(playerEntryResponse.Entry);
                    ShowUserEntry(true);
                }
                else
                {
                    ShowUserEntry(false);
                }
            }
        }

        public override void FillGrid()
        {
            // Killing a running fill first prevents two coroutines from adding rows to the same
            // grid.
            if (updateGridRoutine != null)
            {
                updateGridRoutine.KillCoroutine();
                updateGridRoutine = null;
            }

            updateGridRoutine = elbeRo.General.Coroutine.Create(UpdateLeaderboard());
        }

        public override void ClearGrid()
        {
            if (updateGridRoutine != null)
            {
                updateGridRoutine.KillCoroutine();
                updateGridRoutine = null;
            }

            if (Grid)
            {
                Grid.ClearItems<LeaderboardEntryItem>(false);
                Grid.Reposition();
            }

            ShowUserEntry(false);
            base.ClearGrid();
        }

        private IEnumerator UpdateLeaderboard()
        {
            if (Grid)
            {
                // Removes old rows and hides the pinned row before the new rows are added.
                ClearGrid();

                Vector3 offset = Vector3.down * 50;

                if (leaderboardResponse != null)
                {
                    for (int i = 0; i < leaderboardResponse.Entries.Count; i++)
                    {
                        GameObject go = GameObjectPool.Instantiate(entryPrefab, cachedTransform);
                        // Each row is offset 50 units below the one before it, e.g. row 3 sits 150
                        // below the first, until Reposition lays them out.
                        go.transform.localPosition += offset * i;

                        go.SetActive(true);

                        LeaderboardEntryItem entry = go.GetComponent<LeaderboardEntryItem>();
                        entry.UpdateData(leaderboardResponse.Entries[i]);
                        entry.Grid = this;

                        // Guards against listing the same row twice.
                        if (!Items.Contains(entry))
                        {
                            Items.Add(entry);
                        }

                        // Yielding spreads row creation over frames, one row per frame.
                        yield return null;
                    }

                    Grid.Reposition();

                    UpdateUserVisibility();
                }
            }
        }

        private LeaderboardEntryItem GetItemByRank(int rank)
        {
            // Returns null when no listed row has that rank, e.g. a player ranked beyond the
            // loaded entries.
            return Items.Find(item => (item as LeaderboardEntryItem).Entry.Rank == rank) as LeaderboardEntryItem;
        }

        private void UpdateUserVisibility()
        {
            bool showUser = leaderboardResponse != null
                            && MultiplayerManager.LocalPlayer != null
                            && MultiplayerManager.LocalPlayer.League == leaderboardResponse.League
                            && playerEntryResponse != null
                            && playerEntryResponse.Entry != null;



            if (showUser)
            {
                int playerRank = playerEntryResponse.Entry.Rank;
                LeaderboardEntryItem playerEntryItem = GetItemByRank(playerRank);

                if (playerEntryItem)
                {
                    // The player's row counts as visible only for ranks up to 50 and only when its
                    // widget is visible; otherwise the pinned row stays.
                    bool isPlayerVisible = playerRank <= 50 && playerEntryItem.GetComponent<UIWidget>().isVisible;
                    showUser &= !isPlayerVisible;

                    playerEntryItem.UpdateBackgroundColor();
                }
            }

            ShowUserEntry(showUser);
        }

        private void ShowUserEntry(bool show)
        {
            userEntry.cachedGameObject.SetActive(show);
            // Raising the panel's bottom anchor by 50 leaves room for the pinned row below the
            // list.
            panel.bottomAnchor.absolute = show ? 50 : 0;
        }

        private int EntrySorting(Transform x, Transform y)
        {
            LeaderboardEntryItem xItem = x.GetComponent<LeaderboardEntryItem>();
            LeaderboardEntryItem yItem = y.GetComponent<LeaderboardEntryItem>();

            // Compares by zero-based rank, so rank 0 sorts first.
            return xItem.Entry.Rank.CompareTo(yItem.Entry.Rank);
        }
    }
}
