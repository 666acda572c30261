/*
 * Works out achievement progress from game state and reports it as a 0 to 100 percentage to
 * CYVATRAAchievementsManager. The state covered is bought costumes, one specific costume, won
 * event shows, stars in world 1, coins, combos and jump height. Each check skips achievements that
 * are already unlocked and returns how many reports it sent. The public parameterless overloads
 * report with a notification. CheckAllAchievements runs the private overloads silently, only once,
 * guarded by a PlayerPrefs flag. Checks tied to gameplay return early while a CustomLevelHUD is
 * the current menu.
 */
using elbeRo.Platform;
using elbeRo.UI.Window;
using CYVATRA.Game.Costumes;
using CYVATRA.Level;
using CYVATRA.LevelEditor.UI;
using CYVATRA.World;
using System.Linq;
using UnityEngine;



namespace CYVATRA.Social {
    public class AchievementChecker : elbeRo.Singleton.MonoBehaviourSingleton<AchievementChecker> {
        /// <summary>
        /// Whether HugeJump may still be reported; false until InitCheckForHugeJumpAchievement sets
        /// it, and cleared on reporting.
        /// </summary>
        private static bool checkForHugeJumpAchievement;

        #region Public


        #region Common


        /// <summary>
        /// Resends pending reports first, then runs the one-time silent catch-up check.
        /// </summary>
        protected override void OnStart() {
            base.OnStart();
            CheckPendingAchievements();
            CheckAllAchievements();
        }

        /// <summary>
        /// The flag is written before the checks run, so the catch-up runs at most once. Without a
        /// manager nothing is written, and a later call retries.
        /// </summary>
        public static void CheckAllAchievements() {
            if(CYVATRAAchievementsManager.Instance &&
            !PlayerPrefsManager.GetBool("AchievementsChecked")) {

                PlayerPrefsManager.SetBool("AchievementsChecked", true);
                // Counts reports sent, including partial progress, not only finished unlocks.
                var achievementsUpdated = 0;
                achievementsUpdated += CheckAndReportShoppingAchievements(false);
                achievementsUpdated += CheckAndReportAmazingAchievement(false);
                achievementsUpdated += CheckAndReportShowAchievments(false);
                achievementsUpdated += CheckAndReportStarMasterAchievement(false);
                achievementsUpdated += CheckAndReportCoinsAchievements(false);

                Debug.Log("AchievementChecker: All achievements checked, " + achievementsUpdated + " were updated.");
            } 

        }

        /// <summary>
        /// Resends the stored progress of achievements whose report is still pending and which are
        /// not yet unlocked, without a notification.
        /// </summary>
        public static void CheckPendingAchievements() {
            if(CYVATRAAchievementsManager.Instance) {
                foreach(var achievement in CYVATRAAchievementsManager.Instance.Achievements) {
                    if(achievement != null && achievement.IsReportPending &&
                    !CYVATRAAchievementsManager.Instance.HasUnlockedAchievement(achievement.AchievementsId))
                        CYVATRAAchievementsManager.Instance.ReportAchievement(achievement.AchievementsId, achievement.Progress, false);
                }
            }

        }

        #endregion



        #region Shopping

        /// <summary>
        /// Überprüft alle Achievements, die mit dem Kaufen von Costumes zusammenhängen und submittet diese,
        /// wenn erfüllt.
        /// </summary>
        public static int CheckAndReportShoppingAchievements() {
            return CheckAndReportShoppingAchievements(true);
        }

        private static int CheckAndReportShoppingAchievements(bool displayNotification) {
            var unlockedAchievements = 0;
            // Stored as float so the divisions below are not integer divisions.
            float costumesCount = CYVATRA.Shop.CostumeManager.NumBoughtCostumes;
            // With zero costumes no report is sent at all.
            if(CYVATRAAchievementsManager.Instance && costumesCount > 0) {
                if(!CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("ShoppingTime")) {
                    // Example: 2 costumes gives 2/3 = 0.667, so ShoppingTime gets 67, Shopaholic
                    // 20 (2/10) and ShopMaster 10 (2/20); Clamp01 caps each at 100.
                    var shoppingTimePerc = Mathf.Round(Mathf.Clamp01(costumesCount / 3.0F) * 100);
                    CYVATRAAchievementsManager.Instance.ReportAchievement("ShoppingTime", shoppingTimePerc, displayNotification);
                    unlockedAchievements++;
                }

                if(!CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("Shopaholic")) {
                    var shopaholicPerc = Mathf.Round(Mathf.Clamp01(costumesCount / 10.0F) * 100);
                    CYVATRAAchievementsManager.Instance.ReportAchievement("Shopaholic", shopaholicPerc, displayNotification);
                    unlockedAchievements++;
                }

                if(!CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("ShopMaster")) {
                    var shopMasterPerc = Mathf.Round(Mathf.Clamp01(costumesCount / 20.0F) * 100);
                    CYVATRAAchievementsManager.Instance.ReportAchievement("ShopMaster", shopMasterPerc, displayNotification);
                    unlockedAchievements++;
                }
            }

            return unlockedAchievements;
        }


        /// <summary>
        /// Überprüft alle Achievements, die mit dem Kaufen des Engelskostüms zusammenhängen und submittet diese,
        /// wenn erfüllt.
        /// </summary>
        public static int CheckAndReportAmazingAchievement() {
            return CheckAndReportAmazingAchievement(true);
        }

        private static int CheckAndReportAmazingAchievement(bool displayNotification) {
            if(CYVATRAAchievementsManager.Instance &&
               !CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("Amazing") &&
               CostumeDatabase.GetCostumeItem(27).IsUnlocked) {
                CYVATRAAchievementsManager.Instance.ReportAchievement("Amazing", 100.0F, displayNotification);
                return 1;
            }
            return 0;
        }

        #endregion



        #region Shows

        /// <summary>
        /// Überprüft alle Achievements, die mit dem Beenden von Jump and Runs zusammenhängen und submittet diese,
        /// wenn erfüllt.
        /// </summary>
        public static int CheckAndReportShowAchievments() {
            return CheckAndReportShowAchievments(true);
        }

        private static int CheckAndReportShowAchievments(bool displayNotification) {
            // Progress from custom levels must not count.
            if(MenuManager.Instance.CurrentMenu is CustomLevelHUD) {
                return 0;
            }

            var unlockedAchievements = 0;
            var finishedJumpAndRuns = 0;
            var levelDatas = LevelDatabase.GetAllLevel<RegularLevelData>();

            for(var i = 0; i < levelDatas.Count; i++) {
                var levelData = levelDatas[i];
                // Counts regular levels of type EventShow with at least one star won.
                if(levelData && levelData.ShowType == ShowType.EventShow && levelData.WonStars > 0) {
                    finishedJumpAndRuns++;
                }
            }

            if(finishedJumpAndRuns > 0) {
                if(CYVATRAAchievementsManager.Instance &&
                   !CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("ShowMaster")) {
                    CYVATRAAchievementsManager.Instance.ReportAchievement("ShowMaster", 100.0F, displayNotification);
                    unlockedAchievements++;
                }
                if(CYVATRAAchievementsManager.Instance &&
                !CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("ShowKing")) {
                    // Example: 2 finished shows give 2/4 = 0.5, reported as 50; 4 or more give
                    // 100.
                    var percentage = Mathf.Round(Mathf.Clamp01(finishedJumpAndRuns / 4.0F) * 100);
                    CYVATRAAchievementsManager.Instance.ReportAchievement("ShowKing", percentage, displayNotification);
                    unlockedAchievements++;
                }
            }

            return unlockedAchievements;
        }

        #endregion



        #region Star master

        /// <summary>
        /// Überprüft alle Achievements, die mit dem Erreichen von sternen zusammenhängen und submittet diese,
        /// wenn erfüllt.
        /// </summary>
        public static int CheckAndReportStarMasterAchievement() {
            return CheckAndReportStarMasterAchievement(true);
        }

        private static int CheckAndReportStarMasterAchievement(bool displayNotification) {
            var levelCount = 0;
            var earnedAchievements = 0;
            var worlds = WorldManager.OrderedWorlds;
            // Picks the LevelWorld whose WorldId is 1; any other world type with that id is
            // ignored.
            var firstWorld = worlds.FirstOrDefault(w => w is LevelWorld && w.WorldId == 1) as LevelWorld;
            if(firstWorld) {
                levelCount = 0;
                foreach(var levelData in firstWorld.VisibleLevel) {
                    var regularLevelData = levelData as RegularLevelData;
                    if(regularLevelData) {
                        levelCount++;
                        // Sums the stars won over the visible regular levels of that world.
                        earnedAchievements += regularLevelData.WonStars;
                    }
                }
            }
            if (earnedAchievements > 0 &&
                CYVATRAAchievementsManager.Instance &&
                !CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("StarMaster")) {
                // Measures against three stars per level. Example: 10 levels with 18 stars give
                // 18/30 = 0.6, reported as 60. levelCount cannot be 0 here, since stars imply at
                // least one counted level.
                var starMasterPerc = Mathf.Round(Mathf.Clamp01(earnedAchievements / (3.0F * levelCount)) * 100);
                CYVATRAAchievementsManager.Instance.ReportAchievement("StarMaster", starMasterPerc, displayNotification);
                return 1;
            }

            return 0;
        }
        #endregion



        #region Coin achievements

        public static int CheckAndReportCoinsAchievements() {
            return CheckAndReportCoinsAchievements(true);
        }

        private static int CheckAndReportCoinsAchievements(bool displayNotification) {
            var unlockedAchievements = 0;
            // Stored as float so the divisions below are not integer divisions.
            float unspentCoins = LocalPlayer.GetCredits(MoneyType.Coin);
            if(CYVATRAAchievementsManager.Instance && unspentCoins > 0) {
                if(!CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("Coins100000")) {
                    // Example: 2500 coins give Coins100000 100 (clamped from 2.5), Coins500000 50
                    // and Millionair 25.
                    var coins100k = Mathf.Round(Mathf.Clamp01(unspentCoins / 1000) * 100);
                    CYVATRAAchievementsManager.Instance.ReportAchievement("Coins100000", coins100k, displayNotification);
                    unlockedAchievements++;
                }

                if(!CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("Coins500000")) {
                    var coins500k = Mathf.Round(Mathf.Clamp01(unspentCoins / 5000) * 100);
                    CYVATRAAchievementsManager.Instance.ReportAchievement("Coins500000", coins500k, displayNotification);
                    unlockedAchievements++;
                }

                if(!CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("Millionair")) {
                    var coins1000000 = Mathf.Round(Mathf.Clamp01(unspentCoins / 10000) * 100);
                    CYVATRAAchievementsManager.Instance.ReportAchievement("Millionair", coins1000000, displayNotification);
                    unlockedAchievements++;
                }
            }

            return unlockedAchievements;
        }

        #endregion



        #region Combo achievements

        /// <summary>
        /// Thresholds 3, 5 and 8 are checked on their own, so a multiplier of 8 reports all three
        /// that are still locked.
        /// </summary>
        public static void CheckAndReportComboAchievements(int currentMultiplier) {
            if(MenuManager.Instance.CurrentMenu is CustomLevelHUD) {
                return;
            }

            if(CYVATRAAchievementsManager.Instance) {
                if(currentMultiplier >= 3 &&
                     !CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("ComboMaster")) {
                    CYVATRAAchievementsManager.Instance.ReportAchievement("ComboMaster", 100, true);
                }


                if(currentMultiplier >= 5 &&
                    !CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("ComboKing")) {
                    CYVATRAAchievementsManager.Instance.ReportAchievement("ComboKing", 100, true);
                }

                if(currentMultiplier >= 8 &&
                     !CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("ComboHero")) {
                    CYVATRAAchievementsManager.Instance.ReportAchievement("ComboHero", 100, true);
                }
                }
        }

        /// <summary>
        /// Reports FishSnacks once the combo reaches 3.
        /// </summary>
        public static void CheckAndReportFishSnacksAchievement(int currentCombo) {
            if(MenuManager.Instance.CurrentMenu is CustomLevelHUD) {
                return;
            }

            if(currentCombo >= 3 && CYVATRAAchievementsManager.Instance &&
               !CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("FishSnacks")) {
				
                CYVATRAAchievementsManager.Instance.ReportAchievement("FishSnacks", 100, true);
            }
        }
        #endregion


        #region Huge jump achievement
        /// <summary>
        /// Call before the height checks begin. If the manager is missing, the flag keeps its old
        /// value.
        /// </summary>
        public static void InitCheckForHugeJumpAchievement() {
            if(CYVATRAAchievementsManager.Instance) {
                checkForHugeJumpAchievement = !CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("HugeJump");
            }
        }

        /// <summary>
        /// Reports once the vertical position reaches 66; the flag is cleared first so later frames
        /// skip the report.
        /// </summary>
        public static void CheckAndReportHugeJumpAchievement(float _currentPosY) {
            if(MenuManager.Instance.CurrentMenu is CustomLevelHUD) {
                return;
            }

            if(checkForHugeJumpAchievement &&
               CYVATRAAchievementsManager.Instance  && _currentPosY >= 66) {
                checkForHugeJumpAchievement = false;
                CYVATRAAchievementsManager.Instance.ReportAchievement("HugeJump", 100, true);
            }
        }
        #endregion


        #endregion
    }
}
