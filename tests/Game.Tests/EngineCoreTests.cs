/*
 * Checks two game helpers that need only the engine's core: the multiplayer cache's expiry states,
 * and a localization database read from a JSON asset under Resources. Each test builds its own
 * inputs, so neither one needs a scene or a menu.
 */
using System;
using System.IO;
using CYVATRA.Multiplayer.Caching;
using elbeRo.Localization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's own helpers that rest on the engine stand-in's core alone.</summary>
    public class EngineCoreTests
    {

        [Fact]
        public void MultiplayerCacheTellsValidExpiredAndMissingApart()
        {
            Cache.SetString("valid", "a", TimeSpan.FromMinutes(5));
            // A negative lifetime makes the entry expired as soon as it is stored, so the test
            // gets an expired key without waiting.
            Cache.SetString("expired", "b", TimeSpan.FromMilliseconds(-1));
            string value;

            Assert.Equal(CacheState.Valid, Cache.TryGetObject("valid", out value));
            Assert.Equal("a", value);
            Assert.Equal(CacheState.Expired, Cache.TryGetObject("expired", out value));
            // The two getters treat expiry differently: GetString returns null for the expired
            // entry, while GetObject still returns its stored "b".
            Assert.Null(Cache.GetString("expired"));
            Assert.Equal("b", Cache.GetObject<string>("expired"));
            Cache.ClearCache("valid");
            Assert.Equal(CacheState.DoesNoExist, Cache.TryGetObject("valid", out value));
        }

        [Fact]
        public void LocalizationDatabaseLoadedFromResourcesFallsBackToTheDefaultLanguage()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "TestData");
            // The asset is written under the test binaries' Resources folder and then loaded as
            // "TestData/Localization", without the .json extension.
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Localization.json"), @"{
              ""type"": ""elbeRo.Localization.XLSXLocalizationDatabase"",
              ""fields"": {
                ""settings"": { ""defaultLanguage"": ""English"" },
                ""localizationData"": [
                  { ""id"": ""play"", ""values"": [ { ""language"": ""English"", ""value"": ""Play"" }, { ""language"": ""German"", ""value"": ""Spielen"" } ] },
                  { ""id"": ""shop"", ""values"": [ { ""language"": ""English"", ""value"": ""Shop"" }, { ""language"": ""German"", ""value"": """" } ] }
                ] } }");

            XLSXLocalizationDatabase database = Resources.Load<XLSXLocalizationDatabase>("TestData/Localization");

            Assert.Equal("Spielen", database.GetString("play", "German"));
            // German's "shop" value is an empty string, so it counts as missing and GetString
            // falls back to the settings' defaultLanguage, English.
            Assert.Equal("Shop", database.GetString("shop", "German"));
            Assert.True(database.IsNullOrEmpty("shop", "German"));
            Assert.Null(database.GetString("missing", "German"));
            Assert.Equal(new[] { "English", "German" }, database.GetAllLanguages());
        }
    }
}
