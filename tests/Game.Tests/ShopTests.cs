/*
 * Tests the shop-side systems, each on a fresh data folder: buying and wearing costumes, dress-up
 * items, stat upgrades, the prize wheel, the daily login, daily quests, missions, achievements,
 * and the power-up, try-out and surprise-chest dialogs. Every test runs inside the local
 * WithNewDataFolder wrapper, so each starts with a reset engine, initialized settings and empty
 * saved data. UI components are built on bare GameObjects that stay inactive while their private
 * fields are filled by reflection, and are then switched on. Clicks go through
 * SendMessage("OnClick") or EngineInput, and EngineLoop.Run advances frames so that timed UI work
 * can finish before the asserts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CYVATRA;
using CYVATRA.Events.Costumes;
using CYVATRA.Events;
using CYVATRA.Events.Level;
using CYVATRA.Game.Costumes;
using CYVATRA.Game.DailyQuest;
using CYVATRA.Game.DailyQuest.Goals;
using CYVATRA.Game.DailyQuest.Records;
using CYVATRA.Game.Missions;
using CYVATRA.Game.Missions.Records;
using CYVATRA.Game.Missions.UI;
using CYVATRA.Level;
using CYVATRA.PowerUp;
using CYVATRA.UI.Dialogues;
using CYVATRA.UI.Menu;
using CYVATRA.UI.Shop;
using CYVATRA.Social;
using CYVATRA.Game.Dolphin;
using CYVATRA.Game.DressUp;
using CYVATRA.GameLogic;
using CYVATRA.Shop;
using CYVATRA.Shop.Packages.Unlockables;
using CYVATRA.ThirdParty;
using CYVATRA.UI.Dialogues.PrizeWheel;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Platform;
using elbeRo.UI.Window;
using SelriNex.Unity.Helpers.PlayerData;
using UnityEngine;
using Xunit;
using static Game.Tests.TestData;

namespace Game.Tests
{
    // The shop, costumes and dress-up, upgrades, the prize wheel and the daily login; daily quests,
    // missions and achievements.
    public class ShopTests
    {
        /// <summary>
        /// Hides the statically imported TestData.WithNewDataFolder, so calls in this class also
        /// reset the engine and initialize GameSettings before the body runs. The inner call is
        /// qualified with TestData. so that it does not call itself.
        /// </summary>
        private static void WithNewDataFolder(Action test)
        {
            TestData.WithNewDataFolder(() =>
            {
                TestData.ResetEngine();
                GameSettings.Initialize();
                test();
            });
        }


        /// <summary>
        /// Reports one play of any level to the daily quests, as LevelGoal progress of 1 with the
        /// PlayAnyLevel trigger. The quest tests call it once for each simulated level.
        /// </summary>
        private static void ReportPlayedLevel()
        {
            DailyQuestManager.ReportQuestProgress(DailyQuestProgress.Create<LevelGoal>(1).AddParameter("trigger", LevelGoal.TriggerType.PlayAnyLevel));
        }

        /// <summary>
        /// Raises the level-completed event with only Succeeded set, so wins and losses can be fed
        /// in any order.
        /// </summary>
        private static void SendLevelCompleted(bool succeeded)
        {
            EventSystem.Instance.SendEvent<LevelCompletedEvent<PlayableLevelData>>(e => e.Succeeded = succeeded);
        }

        [Fact]
        public void CostumeIsBoughtWithCoinsOnlyWhenTheCoinsAreEnoughAndThenWorn()
        {
            WithNewDataFolder(() =>
            {
                CostumeItem pirate = CostumeDatabase.GetCostumeItem(2);
                CostumeItem bought = null;
                EventSystem.Instance.AddListener<BoughtCostumeEvent>(e => bought = e.Costume);
                // Gives exactly one coin less than the price, e.g. a price of 500 leaves 499. The
                // purchase and wearing the unbought costume must both fail, and the balance must
                // stay unchanged.
                LocalPlayer.AddCredits(pirate.CoinPrice - 1, MoneyType.Coin, PlayerDataUpdateReasons.BonusFeatures, "Test");

                Assert.False(CostumeManager.TryBuyCostume(pirate));
                Assert.False(CostumeManager.SetCostume(pirate));
                Assert.Equal(pirate.CoinPrice - 1, LocalPlayer.GetCredits(MoneyType.Coin));

                // The one added coin brings the balance to the price exactly. A balance of 0 after
                // the purchase shows that the whole price was taken, and nothing more.
                LocalPlayer.AddCredits(1, MoneyType.Coin, PlayerDataUpdateReasons.BonusFeatures, "Test");
                Assert.True(CostumeManager.TryBuyCostume(pirate));
                Assert.Same(pirate, bought);
                Assert.Equal(0, LocalPlayer.GetCredits(MoneyType.Coin));
                Assert.True(CostumeManager.SetCostume(pirate));
                Assert.Equal(2, CostumeManager.SelectedCostumeID);
                // Only one costume is bought here, so a count of 2 includes a costume already
                // owned before the purchase.
                Assert.Equal(2, CostumeManager.NumBoughtCostumes);
            });
        }

        [Fact]
        public void EquippedItemsArePerCategoryAndKeptAcrossReload()
        {
            WithNewDataFolder(() =>
            {
                EquipableItem cap = EquipableItemDatabase.GetItemByGUID("Hat_Cap");
                EquipableItem crown = EquipableItemDatabase.GetItemByGUID("Hat_Crown");
                EquipableItem bubbles = EquipableItemDatabase.GetItemByGUID("Trail_Bubbles");
                // Only the cap's price is given. The cap can be bought and the crown cannot, and
                // the cap cannot be equipped before it is owned.
                LocalPlayer.AddCredits(cap.CoinPrice, MoneyType.Coin, PlayerDataUpdateReasons.BonusFeatures, "Test");

                Assert.False(DressUp.ToggleEquip(cap));
                Assert.True(cap.TryBuy());
                Assert.False(crown.TryBuy());
                Assert.True(DressUp.ToggleEquip(cap));
                // The bubbles trail is equipped without a purchase and is in another category, so
                // it doesn't replace the hat. The unowned crown is refused.
                Assert.True(DressUp.ToggleEquip(bubbles));
                Assert.False(DressUp.ToggleEquip(crown));

                // The lookups after PlayerPrefs.Reload check that the hat and trail choices
                // survive a reload of the saved preferences. The unused fun category stays null.
                PlayerPrefs.Reload();
                Assert.Same(cap, CostumeEquip.GetEquippedItem(CostumeManager.SelectedCostumeID, EquipCategory.Hat));
                Assert.Same(bubbles, CostumeEquip.GetEquippedItem(CostumeManager.SelectedCostumeID, EquipCategory.Trail));
                Assert.Null(CostumeEquip.GetEquippedItem(CostumeManager.SelectedCostumeID, EquipCategory.Fun));
                // The count of 2 matches the two items that could be equipped: the cap and the
                // bubbles trail.
                Assert.Equal(2, DressUp.GetOwnedItems().Count);
            });
        }

        [Fact]
        public void SpeedAndAirTimeUpgradeUntilTheirLimit()
        {
            WithNewDataFolder(() =>
            {
                CostumeItem costume = CostumeManager.CurrentCostume;
                int total = 0;
                // Sums every upgrade price. Twice that sum pays every level of both the speed and
                // the air-time track, e.g. prices 100 and 200 give a total of 300, so 600 coins
                // are added.
                GameSettings.UpgradePrices.ForEach(p => total += p);
                LocalPlayer.AddCredits(2 * total, MoneyType.Coin, PlayerDataUpdateReasons.BonusFeatures, "Test");

                // Each pass upgrades both stats by one level, so after one pass per price both
                // stats are at their limit.
                for (int i = 0; i < GameSettings.UpgradePrices.Count; i++)
                {
                    Assert.Equal(UpgradeError.None, LocalPlayer.TryUpgradeSpeed(costume));
                    Assert.Equal(UpgradeError.None, LocalPlayer.TryUpgradeAirTime(costume));
                }
                // One more upgrade of either stat is refused with MaxLevelReached, and the balance
                // of 0 shows that each price was charged once per stat.
                Assert.Equal(UpgradeError.MaxLevelReached, LocalPlayer.TryUpgradeSpeed(costume));
                Assert.Equal(UpgradeError.MaxLevelReached, LocalPlayer.TryUpgradeAirTime(costume));
                Assert.Equal(0, LocalPlayer.GetCredits(MoneyType.Coin));
            });
        }

        [Fact]
        public void PrizeWheelCoinsAreCreditedAndTheWheelWaitsForItsCooldown()
        {
            WithNewDataFolder(() =>
            {
                new GameObject("MenuManager").AddComponent<MenuManager>();
                var go = new GameObject("PrizeWheelReward");
                // The object stays inactive until every referenced object is set, so the reward
                // component's enable-time code finds them all.
                go.SetActive(false);
                var reward = go.AddComponent<PrizeWheelReward>();
                var continueButton = new GameObject("Continue");
                SetField(reward, "rewardSprite", new GameObject("Sprite").AddComponent<UISprite>());
                SetField(reward, "rewardLabel", new GameObject("Label").AddComponent<UILabel>());
                SetField(reward, "continueButton", continueButton);
                SetField(reward, "viewVideoButton", new GameObject("Video"));
                SetField(reward, "previewRoot", new GameObject("Preview").transform);
                go.SetActive(true);

                // On a fresh save, before any spin, the wheel counts as available.
                Assert.True(UIPrizeWheelDialog.IsWheelAvailable());
                // The balance is checked after Continue is clicked and 60 more frames have run; by
                // then exactly the 250 coins shown must have been credited.
                reward.Show(new PrizeWheelRewardItem { coins = 250 });
                EngineLoop.Run(30);
                continueButton.SendMessage("OnClick");
                EngineLoop.Run(60);
                Assert.Equal(250, LocalPlayer.GetCredits(MoneyType.Coin));

                // A spin starts the cooldown; while it runs, a spin uses up the free spin a video gave.
                var root = new GameObject("PrizeWheel");
                root.SetActive(false);
                var wheelObject = new GameObject("Wheel");
                wheelObject.transform.parent = root.transform;
                var wheel = wheelObject.AddComponent<UISpinningWheel>();
                SetField(wheel, "itemPrefab", new GameObject("Item"));
                var dialog = root.AddComponent<UIPrizeWheelDialog>();
                SetField(dialog, "wheel", wheel);
                SetField(dialog, "trainerLabel", new GameObject("Trainer").AddComponent<UILabel>());
                SetField(dialog, "trainerTextureComponent", new GameObject("TrainerTexture").AddComponent<UITexture>());
                SetField(dialog, "trainerTutorial", new Texture2D(4, 4));
                SetField(dialog, "tutorialHand", new GameObject("Hand"));
                root.SetActive(true);
                // OnSpinStarted is a private delegate on the wheel, read after the dialog has been
                // activated. Calling it runs the dialog's spin handling without animating the
                // wheel.
                var spinStarted = (Action)typeof(UISpinningWheel).GetField("OnSpinStarted", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wheel);

                spinStarted();
                Assert.False(UIPrizeWheelDialog.IsWheelAvailable());
                Assert.StartsWith("0", UIPrizeWheelDialog.GetRemainingTime());
                PlayerPrefsManager.SetBool(PrizeWheelReward.FreeSpinAvailableKey, true);
                spinStarted();
                Assert.False(PlayerPrefsManager.GetBool(PrizeWheelReward.FreeSpinAvailableKey));
            });
        }

        [Fact]
        public void DailyLoginDayAdvancesOncePerDayAndStartsOverAfterAMissedDay()
        {
            WithNewDataFolder(() =>
            {
                var rewards = new GameObject("RewardManager").AddComponent<RewardManager>();
                // Showing the daily login twice on the same day leaves the saved day at 1, so a
                // repeat on the same day does not move it on.
                rewards.ShowDailyLogin();
                rewards.ShowDailyLogin();
                Assert.Equal(1, PlayerPrefsManager.GetInt(RewardManager.DayKey));

                int day;
                // TryAdvanceLoginDay is given the date to check. Tomorrow moves day 1 to day 2,
                // and a second call for the same date is refused. Today plus 3 skips a day, so the
                // count starts over at 1.
                Assert.True(RewardManager.TryAdvanceLoginDay(DateTime.Today.AddDays(1), out day));
                Assert.Equal(2, day);
                Assert.False(RewardManager.TryAdvanceLoginDay(DateTime.Today.AddDays(1), out day));
                Assert.True(RewardManager.TryAdvanceLoginDay(DateTime.Today.AddDays(3), out day));
                Assert.Equal(1, day);
            });
        }

        [Fact]
        public void DailyQuestsStartOnePerChainAndALevelQuestPaysItsRewardThenTheNextQuestStarts()
        {
            WithNewDataFolder(() =>
            {
                // Loads the player record and then restarts the quest manager, so it starts its
                // quests on that record: three active quests, one per chain.
                LocalPlayer.Instance.Load();
                DailyQuestManager.Shutdown();
                DailyQuestManager.Initialize();
                var quests = LocalPlayer.Instance.Record.ActiveQuests;
                Assert.Equal(3, quests.Count);
                // Slot 0 holds the play-levels quest, which needs three reported plays; after two
                // it has not yet succeeded.
                DailyQuestRecord levels = quests.GetQuest(0);
                Assert.Equal("Quest_PlayLevels", levels.DailyQuestSettings.Id);

                ReportPlayedLevel();
                ReportPlayedLevel();
                Assert.False(levels.GetIsSucceeded());
                ReportPlayedLevel();
                Assert.True(levels.GetIsSucceeded());
                Assert.False(quests.GetQuest(1).GetIsSucceeded());
                Assert.False(quests.GetQuest(2).GetIsSucceeded());
                // Buying costume 2 directly, with no coins added, succeeds the quest in slot 2,
                // while slot 1 stays open.
                CostumeManager.BuyCostume(CostumeDatabase.GetCostumeItem(2));
                Assert.True(quests.GetQuest(2).GetIsSucceeded());

                // The 100-coin reward is paid when the cooldown starts. Finishing the quest
                // afterwards adds nothing, so the quest pays only once.
                LocalPlayer.Instance.StartQuestCooldown(levels);
                Assert.Equal(100, LocalPlayer.GetCredits(MoneyType.Coin));
                LocalPlayer.Instance.FinishQuest(levels, true);
                Assert.Equal(100, LocalPlayer.GetCredits(MoneyType.Coin));

                // After a reload there are still three quests, and slot 0 now holds the next quest
                // in its chain.
                LocalPlayer.Instance.Load();
                Assert.Equal(3, LocalPlayer.Instance.Record.ActiveQuests.Count);
                Assert.Equal("Quest_PlayMoreLevels", LocalPlayer.Instance.Record.ActiveQuests.GetQuest(0).DailyQuestSettings.Id);
                // The manager was started by this test, so it is shut down again at the end.
                DailyQuestManager.Shutdown();
            });
        }

        [Fact]
        public void MissionCountsWonLevelsPaysReachedGoalsAndFailsWhenItsTimeRunsOut()
        {
            WithNewDataFolder(() =>
            {
                new GameObject("MenuManager").AddComponent<MenuManager>();
                // On a fresh save the first mission started is the play-levels one. The listener
                // keeps whichever quest finishes.
                QuestRecord mission = QuestManager.StartNewQuest();
                Assert.Equal("Mission_PlayLevels", mission.Settings.Id);
                QuestRecord finished = null;
                EventSystem.Instance.AddListener<QuestFinished>(e => finished = e.Quest);

                // Two wins with a loss between them give progress 2, so only succeeded levels
                // count.
                SendLevelCompleted(true);
                SendLevelCompleted(false);
                SendLevelCompleted(true);
                Assert.Equal(2, QuestManager.CurrentQuest.Progress);
                // Showing the quest dialog collects the prize of the reached first goal, 100
                // coins. The main goal is not reached yet, so its prize stays uncollected.
                new GameObject("QuestDialog").AddComponent<QuestDialog>().Show();
                Assert.Equal(100, LocalPlayer.GetCredits(MoneyType.Coin));
                Assert.True(mission.QuestGoals[0].PrizeCollected);
                Assert.False(mission.MainGoal.PrizeCollected);

                // After a restart the saved mission goes on where it was.
                typeof(QuestManager).GetField("currentQuest", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                mission = QuestManager.CurrentQuest;
                Assert.Equal(2, mission.Progress);
                Assert.True(mission.QuestGoals[0].PrizeCollected);

                // Moves the time limit one second into the past. The next progress report then
                // returns None, marks the mission Failed and raises QuestFinished with that same
                // mission.
                SetField(mission, "timeLimit", DateTime.Now.AddSeconds(-1));
                Assert.Equal(CYVATRA.Game.Missions.ReportProgressResult.None, QuestManager.ReportQuestProgress(QuestProgress.Create(1)));
                Assert.Equal(QuestState.Failed, mission.QuestState);
                Assert.Same(mission, finished);
                // Finishing the failed mission leaves no current mission.
                QuestManager.FinishCurrentQuest();
                Assert.Null(QuestManager.CurrentQuest);
            });
        }

        [Fact]
        public void AchievementsAreSweptAtStartAndAComboAchievementIsReportedAtItsThresholdOnly()
        {
            WithNewDataFolder(() =>
            {
                new GameObject("MenuManager").AddComponent<MenuManager>();
                // Creates the achievements manager from its Resources prefab. The checker added
                // next goes through the achievements at start, and the two frames let that happen.
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Social/AchievementsManager"));
                new GameObject("AchievementChecker").AddComponent<AchievementChecker>();
                AchievementEvent shown = null;
                EventSystem.Instance.AddListener<AchievementEvent>(e => shown = new AchievementEvent { AchievementId = e.AchievementId, ShouldDisplayNotification = e.ShouldDisplayNotification });
                EngineLoop.Run(2);
                // The start-up pass reports a shopping-time value of 33, to one decimal place,
                // without showing a notification.
                Assert.Equal(33.0, Social.Reported["achievement_shoppingtime"], 1);
                Assert.False(shown.ShouldDisplayNotification);

                // The combo threshold is 3. A combo of 2 unlocks nothing, and a combo of 3 unlocks
                // ComboMaster but not ComboKing. That unlock shows a notification and reports 100.
                AchievementChecker.CheckAndReportComboAchievements(2);
                Assert.False(CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("ComboMaster"));
                AchievementChecker.CheckAndReportComboAchievements(3);
                Assert.True(CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("ComboMaster"));
                Assert.False(CYVATRAAchievementsManager.Instance.HasUnlockedAchievement("ComboKing"));
                Assert.Equal("ComboMaster", shown.AchievementId);
                Assert.True(shown.ShouldDisplayNotification);
                Assert.Equal(100.0, Social.Reported["achievement_combomaster"]);
            });
        }

        [Fact]
        public void InTheAchievementsListAnUnlockedAchievementIsInFullColourAndAnOpenOneGreyedOut()
        {
            WithNewDataFolder(() =>
            {
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Social/AchievementsManager"));
                EngineLoop.Run(2);
                // Full progress for one achievement and half for the other means that only
                // ComboMaster counts as unlocked.
                CYVATRAAchievementsManager.Instance.ReportAchievement("ComboMaster", 100f);
                CYVATRAAchievementsManager.Instance.ReportAchievement("ComboKing", 50f);
                Assert.Equal(100.0, Social.Reported["achievement_combomaster"]);
                Assert.Equal(50.0, Social.Reported["achievement_comboking"]);

                var icons = new Dictionary<string, UISprite>();
                foreach (string id in new[] { "ComboMaster", "ComboKing" })
                {
                    var item = new GameObject(id);
                    icons[id] = new GameObject("Icon").AddComponent<UISprite>();
                    icons[id].transform.SetParent(item.transform);
                    // Each list item gets its achievement's record, cast to the serialized type
                    // the item takes. The icon is a child of the item object.
                    item.AddComponent<UIAchievementsItem>().SetAchievement((elbeRo.Platform.Social.Achievements.SerializedAchievement)
                        CYVATRAAchievementsManager.Instance.GetAchievement(a => a.AchievementsId == id));
                }
                // The unlocked icon keeps saturation 1, so it is in full colour. The open one has
                // saturation 0, so it is greyed out.
                Assert.Equal(1f, icons["ComboMaster"].GetComponent<UISaturation>().Saturation);
                Assert.Equal(0f, icons["ComboKing"].GetComponent<UISaturation>().Saturation);
            });
        }

        [Fact]
        public void TheOpenDailyQuestsDialogShowsTheCooldownOnceAQuestRewardIsCollected()
        {
            WithNewDataFolder(() =>
            {
                // The shared countdown timer stopped with an earlier test's engine; it starts again, as in a new program.
                typeof(UIDailyQuestsDialog).GetField("timer", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                // The host's scene builder lets LoadScene build the main menu and show scenes
                // inside the test engine.
                UnityEngine.SceneManagement.SceneManager.SceneBuilder = Host.Scenes.Build;
                Host.MainMenuScene.InitializeGame();
                UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
                // Past the splash screen the main menu reads the saved player again; the quests follow its record.
                EngineLoop.Run(30, 1f / 30f);
                // Three plays succeed the first quest, whose row in the dialog is Quest1.
                for (int i = 0; i < 3; i++)
                    ReportPlayedLevel();

                // The dialog tweens in its items while they tween in themselves; each item still hears its own tween end.
                UIDailyQuestsDialog.Instance.Show();
                EngineLoop.Run(30);
                Transform quest = UIDailyQuestsDialog.Instance.transform.Find("Quest1");
                // Clicking the finish button collects 100 coins and swaps the row from its active
                // container to its countdown container.
                EngineInput.Click(quest.Find("activeQuestObjectContainer/finishQuestButton").gameObject);
                EngineLoop.Run(30);
                Assert.Equal(100, LocalPlayer.GetCredits(MoneyType.Coin));
                Assert.True(quest.Find("questCountdownObjectContainer").gameObject.activeSelf);
                Assert.False(quest.Find("activeQuestObjectContainer").gameObject.activeSelf);

                // In the show scene's dialog the video ends the cooldown: the next quest comes and is not skipped.
                UnityEngine.SceneManagement.SceneManager.LoadScene("FreeShow");
                EngineLoop.Run(30);
                UIDailyQuestsDialog.Instance.Show();
                EngineLoop.Run(30);
                EngineInput.Click(UIDailyQuestsDialog.Instance.transform.Find("Quest1/questCountdownObjectContainer/watchVideoButton").gameObject);
                // The 90 frames let the video finish and the quest record move on before slot 0 is
                // checked.
                EngineLoop.Run(90);
                Assert.Equal("Quest_PlayMoreLevels", LocalPlayer.Instance.Record.ActiveQuests.GetQuest(0).DailyQuestSettings.Id);
                DailyQuestManager.Shutdown();
            });
        }

        [Fact]
        public void PowerUpTryOutVideoEnablesBothPowerUpsForOneShowOnly()
        {
            WithNewDataFolder(() =>
            {
                // The ads wrapper asks for a video when it starts; the answer comes a frame later.
                Assert.NotNull(SpilCYVATRA.Instance);
                // Two frames cover the answer that comes one frame later, so the video is there
                // before the dialog is shown.
                EngineLoop.Run(2);
                new GameObject("MenuManager").AddComponent<MenuManager>();
                var powerUps = new GameObject("PowerUpManager").AddComponent<PowerUpManager>();
                var go = new GameObject("PowerUpDialogue");
                go.SetActive(false);
                var dialog = go.AddComponent<PowerUpDialogue>();
                var tryOut = new GameObject("TryOut");
                SetField(dialog, "tryOutButton", tryOut);
                go.SetActive(true);

                dialog.Show(null, null, true);
                EngineLoop.Run(30);
                tryOut.SendMessage("OnClick");
                // After the try-out click and 120 frames, both power-ups are active.
                // DisableAllTemporarilyActivePowerUps turns them off again, so the try-out lasts
                // only until that call.
                EngineLoop.Run(120);
                Assert.True(powerUps.IsPowerUpActive(PowerUpType.DoubleJump));
                Assert.True(powerUps.IsPowerUpActive(PowerUpType.Parachute));
                powerUps.DisableAllTemporarilyActivePowerUps();
                Assert.False(powerUps.IsPowerUpActive(PowerUpType.Parachute));
            });
        }

        [Fact]
        public void ThePowerUpOffersShopButtonOpensTheShopOnThePowerUps()
        {
            WithNewDataFolder(() =>
            {
                var managerObject = new GameObject("MenuManager");
                // The manager object stays inactive until the shop child and both grids are in
                // place and modalDialogs is an empty array, so the manager's start-up code sees
                // the full hierarchy.
                managerObject.SetActive(false);
                var shopObject = new GameObject("Shop");
                shopObject.transform.parent = managerObject.transform;
                var shop = shopObject.AddComponent<ShopMenu>();
                var outfits = new GameObject("Outfits");
                var powers = new GameObject("Powers");
                outfits.transform.parent = powers.transform.parent = shopObject.transform;
                SetField(shop, "outfitsGrid", outfits);
                SetField(shop, "powersGrid", powers);
                var manager = managerObject.AddComponent<MenuManager>();
                SetField(manager, "modalDialogs", new GameObject[0]);
                managerObject.SetActive(true);
                var dialogObject = new GameObject("PowerUpDialogue");
                dialogObject.SetActive(false);
                var dialog = dialogObject.AddComponent<PowerUpDialogue>();
                var shopButton = new GameObject("ShopButton");
                SetField(dialog, "shopButton", shopButton);
                dialogObject.SetActive(true);

                dialog.Show(null, null, false);
                EngineLoop.Run(30);
                shopButton.SendMessage("OnClick");
                EngineLoop.Run(60);
                // The shop becomes the current menu, with the power-ups grid shown and the outfits
                // grid hidden.
                Assert.Same(shop, manager.CurrentMenu);
                Assert.True(powers.activeSelf);
                Assert.False(outfits.activeSelf);
            });
        }

        [Fact]
        public void ARecommendedCostumeIsTriedOutForCoinsForOneLevelAndThenOfferedOnce()
        {
            WithNewDataFolder(() =>
            {
                new GameObject("MenuManager").AddComponent<MenuManager>();
                var go = new GameObject("RecommendedCostumeDialog");
                go.SetActive(false);
                var dialog = go.AddComponent<RecommendedCostumeDialog>();
                var tryOut = new GameObject("TryOut");
                SetField(dialog, "tryOutButton", tryOut);
                SetField(dialog, "costumeSprite", new GameObject("Sprite").AddComponent<UISprite>());
                go.SetActive(true);
                // Exactly the try-out price is given, so the try-out leaves a balance of 0.
                LocalPlayer.AddCredits(GameSettings.TryOutCoinPrice, MoneyType.Coin, PlayerDataUpdateReasons.BonusFeatures, "Test");

                Assert.True(dialog.TryShow());
                EngineLoop.Run(30);
                tryOut.SendMessage("OnClick");
                // The costume being tried out is worn without being bought.
                CostumeItem tried = ShopManager.CurrentTryOutCostume;
                Assert.False(tried.IsBought);
                Assert.Equal(0, LocalPlayer.GetCredits(MoneyType.Coin));

                // The level ends: the try-out stops and the costume is offered in the buy menu, once.
                ShopManager.FinishTryOutMode();
                Assert.Null(ShopManager.CurrentTryOutCostume);
                string nextMenu = "WorldSelection";
                // TryShowPromotion changes the next-menu name by ref. After a try-out it points to
                // ShopBuy and saves the costume's id under CurrentBuyItem. A second call returns
                // false, so the offer comes only once.
                Assert.True(ShopManager.TryShowPromotion(ref nextMenu));
                Assert.Equal("ShopBuy", nextMenu);
                Assert.Equal(tried.CostumeId, PlayerPrefsManager.GetInt("CurrentBuyItem"));
                Assert.False(ShopManager.TryShowPromotion(ref nextMenu));
            });
        }

        [Fact]
        public void ASurpriseChestGivesItsPrizeOnceAndThenOnlyContinueIsOffered()
        {
            WithNewDataFolder(() =>
            {
                new GameObject("MenuManager").AddComponent<MenuManager>();
                var go = new GameObject("SurpriseChest");
                go.SetActive(false);
                var menu = go.AddComponent<SurpriseChestMenu>();
                // Three chests, each with its own open-button object.
                var chests = new List<SurpriseChest>();
                for (int i = 0; i < 3; i++)
                {
                    var chest = new GameObject("Chest" + i).AddComponent<SurpriseChest>();
                    SetField(chest, "openButton", new GameObject("Open" + i));
                    chests.Add(chest);
                }
                var back = new GameObject("Back");
                var continueButton = new GameObject("Continue");
                SetField(menu, "chests", chests);
                SetField(menu, "backButton", back);
                SetField(menu, "continueButton", continueButton);
                SetField(menu, "unlockCoinsFX", new GameObject("CoinsFX"));
                SetField(menu, "unlockCostumeFX", new GameObject("CostumeFX"));
                // The roll at or above the dress-up probability fills the chests with coins.
                UnityEngine.Random.InitState(8);
                // The chests are filled when the menu is switched on, so the seed has to be set
                // before this line.
                go.SetActive(true);

                Assert.IsType<CoinPrizeItem>(chests[0].RewardItem);
                // Opening a chest pays the coin reward, hides Back and shows Continue. Opening it
                // again leaves the balance unchanged.
                chests[0].OpenButton.SendMessage("OnClick");
                Assert.Equal(GameSettings.SurpriseChestCoinReward, LocalPlayer.GetCredits(MoneyType.Coin));
                Assert.False(back.activeSelf);
                Assert.True(continueButton.activeSelf);
                chests[0].OpenButton.SendMessage("OnClick");
                Assert.Equal(GameSettings.SurpriseChestCoinReward, LocalPlayer.GetCredits(MoneyType.Coin));
            });
        }
    }
}
