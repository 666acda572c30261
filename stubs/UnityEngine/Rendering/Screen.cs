// Stand-in for UnityEngine.Screen, Resolution, QualitySettings, SystemInfo and Gizmos: a fixed
// 1280x720 screen, a device id kept in the data folder, gizmos draw nothing.
using System;
using System.IO;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        private static int screenWidth = 1280;
        private static int screenHeight = 720;

        /// <summary>
        /// Fixed at 1280 in this stub; Unity reports the real width of the window or screen.
        /// </summary>
        public static int width { get { return screenWidth; } }
        public static int height { get { return screenHeight; } }

        public static Resolution currentResolution
        {
            // The refresh rate is always 60 here, while Unity reports the rate of the actual
            // display.
            get { return new Resolution { width = screenWidth, height = screenHeight, refreshRate = 60 }; }
        }
    }

    public static class QualitySettings
    {
        private static int level = 2;
        /// <summary>
        /// Always the same three names in this stub; Unity returns the quality levels set up in the
        /// project.
        /// </summary>
        public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    public static class SystemInfo
    {
        /// <summary>A random id made once and kept in a file under Application.persistentDataPath.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "device_id");
                if (File.Exists(path)) return File.ReadAllText(path).Trim();
                string id = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(path, id);
                return id;
            }
        }

        public static string deviceModel { get { return "Stand-in Device"; } }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
