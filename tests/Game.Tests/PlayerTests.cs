/*
 * Exercises the player's credit wallet, the quality option and the star thresholds, each on a
 * freshly reset engine and, where saved data or scenes are involved, inside a new data folder. The
 * credits test reads balances through the display label and again after reloading player prefs.
 * The quality test first loads the main menu. The stars test needs only initialized game settings.
 */
using System;
using System.IO;
using CYVATRA;
using CYVATRA.GameLogic;
using CYVATRA.UI;
using elbeRo.Platform;
using SelriNex.Unity.Helpers.PlayerData;
using UnityEngine;
using Xunit;
using static Game.Tests.TestData;

namespace Game.Tests
{
    // The player's wallet and progress, and the game settings.
    public class PlayerTests
    {

        [Fact]
        public void CreditsAreAddedSpentRefusedShownAndKeptAcrossReload()
        {
            TestData.ResetEngine();
            WithNewDataFolder(() =>
            {
                // The display exists before the changes so that its label can follow them; 200 is
                // the coin total once the spend is done.
                var display = new GameObject("Credits").AddComponent<CreditsDisplay>();
                var label = display.GetComponent<UILabel>();

                LocalPlayer.AddCredits(300, MoneyType.Coin, PlayerDataUpdateReasons.LevelComplete, "Level Coins Collected");
                Assert.True(LocalPlayer.RemoveCredits(100, MoneyType.Coin, PlayerDataUpdateReasons.ItemBought, "Unlock_World"));
                // 300 added and 100 spent leave 200, so a request for 201 is refused and the
                // balance stays at 200.
                Assert.False(LocalPlayer.RemoveCredits(201, MoneyType.Coin, PlayerDataUpdateReasons.ItemBought, "Unlock_World"));
                LocalPlayer.AddCredits(2, MoneyType.Stars);

                Assert.Equal("200", label.text);
                // Reloading player prefs shows that the balances read next were stored and not
                // only held in memory.
                PlayerPrefs.Reload();
                Assert.Equal(200, LocalPlayer.GetCredits(MoneyType.Coin));
                Assert.True(LocalPlayer.HasEnoughCredits(2, MoneyType.Stars));
            });
        }

        [Fact]
        public void TheQualityOptionSetsTheQualityLevelAndShaderLod()
        {
            TestData.ResetEngine();
            WithNewDataFolder(() =>
            {
                UnityEngine.SceneManagement.SceneManager.SceneBuilder = Host.Scenes.Build;
                UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
                // A second start of the scene opens the main menu at once: its store connection is answered too.
                EngineLoop.Run(30, 1f / 30f);

                CYVATRA.Game.Dolphin.ConfigGlobals.SetInt(CYVATRA.Events.ControlGlobals.Quality, 0);
                Assert.Equal(0, QualitySettings.GetQualityLevel());
                Assert.Equal(100, Shader.globalMaximumLOD);

                // Level 2 is not one the game handles: the detector's unlimited LOD stays.
                CYVATRA.Game.Dolphin.ConfigGlobals.SetInt(CYVATRA.Events.ControlGlobals.Quality, 2);
                Assert.Equal(2, QualitySettings.GetQualityLevel());
                Assert.Equal(int.MaxValue, Shader.globalMaximumLOD);
            });
        }

        [Fact]
        public void StarsFollowTheSatisfactionThresholdsOfTheSettings()
        {
            TestData.ResetEngine();
            GameSettings.Initialize();

            // 49 and 50 sit on either side of the first threshold, while 80 and 130 fall in the
            // ranges for two and three stars.
            Assert.Equal(0, GameSettings.GetStarsBySatisfaction(49f));
            Assert.Equal(1, GameSettings.GetStarsBySatisfaction(50f));
            Assert.Equal(2, GameSettings.GetStarsBySatisfaction(80f));
            Assert.Equal(3, GameSettings.GetStarsBySatisfaction(130f));
        }
    }
}
