/*
 * Holds static world state: the ordered world list, the current world and the unlock flow.
 * OrderedWorlds loads the "Worlds" list from GameSettings on first access, then re-pends the first
 * pending level and flags worlds whose requirements are met as pending unlock. UnlockWorld sets a
 * world unlocked and can send an UnlockWorldEvent. PendUnlockWorld marks pending and notifies;
 * PerformedUnlock clears pending and notifies again. The other lookups scan OrderedWorlds in list
 * order, so that order sets which world counts as first or last.
 */
using elbeRo.EventSystems;
using elbeRo.Extensions;
using CYVATRA.Events.World;
using CYVATRA.GameLogic;
using CYVATRA.Level;
using System.Collections.Generic;
using System.Linq;

namespace CYVATRA.World
{
    public static class WorldManager
    {
        private static AbstractWorld currentWorld;
        public static AbstractWorld CurrentWorld
        {
            get
            {
                // Falls back to the first world in list order, and stays null if that list is
                // empty.
                if (currentWorld == null)
                {
                    currentWorld = OrderedWorlds.FirstOrDefault();
                }

                return currentWorld;
            }
            set
            {
                currentWorld = value;
            }
        }

        private static List<AbstractWorld> cachedWorlds = null;
        public static List<AbstractWorld> OrderedWorlds
        {
            get
            {
                if (cachedWorlds == null)
                {
                    cachedWorlds = new List<AbstractWorld>();

                    if (!GameSettings.TryGetList("Worlds", out cachedWorlds))
                    {
                        UnityEngine.Debug.LogError($"World list not found!");
                    }

                    // Runs once per load, because the list is cached after the first access.
                    var pendingLevel = LevelManager.FirstPendingUnlockLevel;
                    if (pendingLevel)
                    {
                        LevelManager.PendUnlockLevel(pendingLevel, true);
                    }

                    CheckAllWorldUnlocks();
                }

                return cachedWorlds;
            }
        }

        /// <summary>
        /// A linear scan of the whole list on each read.
        /// </summary>
        public static bool HasPendingUnlockWorld => OrderedWorlds.FindFirstOrDefault(w => w.IsPendingUnlock) != null;

        public static AbstractWorld GetFirstPendingUnlockWorld()
        {
            return OrderedWorlds.FindFirstOrDefault(w => w.IsPendingUnlock);

        }

        public static AbstractWorld GetLastUnlockedWorld()
        {
            // The last match in list order, meaning the furthest unlocked world; null if none is
            // unlocked.
            return OrderedWorlds.FindLastOrDefault(w => w.IsUnlocked);
        }

        public static void UnlockWorld(AbstractWorld world, bool notify = true)
        {
            world.IsUnlocked = true;

            if (notify)
            {
                EventSystem.Instance.SendEvent<UnlockWorldEvent<AbstractWorld>>(@event =>
                {
                    @event.World = world;
                });
            }
        }

        public static bool PendUnlockWorld(AbstractWorld w)
        {
            w.IsPendingUnlock = true;
            // The world becomes unlocked and pending at once, and an UnlockWorldEvent is always
            // sent; the method always returns true.
            UnlockWorld(w, true);
            return true;
        }

        public static void PerformedUnlock(AbstractWorld w)
        {
            w.IsPendingUnlock = false;
            w.IsUnlocked = true;

            EventSystem.Instance.SendEvent<UnlockWorldEvent<AbstractWorld>>(@event =>
            {
                @event.World = w;
                // IsPending is always false here because the flag is cleared above.
                @event.IsPending = w.IsPendingUnlock;
            });
        }

        public static void CheckAllWorldUnlocks()
        {
            var allWorlds = OrderedWorlds;
            for (int i = 0; i < allWorlds.Count; i++)
            {
                var w = allWorlds[i];
                // Only sets the pending flag; IsUnlocked stays false and no event is sent, so the
                // unlock itself has to come later.
                if (!w.IsUnlocked && w.UnlockRequirementsFulfilled)
                {
                    w.IsPendingUnlock = true;
                }
            }

        }

        public static LevelWorld GetWorldFromLevel(RegularLevelData level)
        {
            // Only LevelWorld entries are searched, matched on LevelId; the first world holding
            // the level wins, and null is returned if none does.
            var worlds = OrderedWorlds.FindAll(w => w is LevelWorld).Select(w => w as LevelWorld).ToList();

            for (int i = 0; i < worlds.Count; i++)
            {
                LevelWorld world = worlds[i];
                int numLevels = world.LevelDataList.Count;
                for (int j = 0; j < numLevels; j++)
                {
                    AbstractLevelData worldLevel = world.LevelDataList[j];
                    if (worldLevel.LevelId == level.LevelId)
                    {
                        return world;
                    }
                }
            }

            return null;
        }

        public static void UnlockAllWorlds()
        {
            var allWorlds = OrderedWorlds;
            for (int i = 0; i < allWorlds.Count; i++)
            {
                // notify is false, so no UnlockWorldEvent is sent for any world.
                UnlockWorld(allWorlds[i], false);
            }
        }

        public static void UnlockAllLevelInWorld(LevelWorld world)
        {
            for (int i = 0; i < world.LevelDataList.Count; i++)
            {
                LevelManager.UnlockLevel(world.LevelDataList[i], false);
            }
        }
    }
}
