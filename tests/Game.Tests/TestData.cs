using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Game.Tests
{
    // Shared by the test classes (with `using static`).
    internal static class TestData
    {
        // Runs the test on an empty data folder (player prefs, cloud copy, level files, the Parse
        // replacement's store), then returns to the previous one.
        internal static void WithNewDataFolder(Action test)
        {
            string previous = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N")));
            PlayerPrefs.Reload();
            try
            {
                test();
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", previous);
                PlayerPrefs.Reload();
            }
        }

        // The frame loop's reset destroys every object, the world assets WorldManager caches among them:
        // a new program loads them again.
        internal static void ResetEngine()
        {
            EngineLoop.Reset();
            typeof(CYVATRA.World.WorldManager).GetField("cachedWorlds", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        // Sets a serialized field, as the scene would.
        internal static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
