/*
 * Registers text commands with DeveloperConsole and implements them. Each handler takes the
 * command's arguments and returns the string that is reported back. Registration happens in the
 * static constructor, so Initialize has an empty body; calling it only makes the runtime run that
 * constructor once, before first use.
 */
using System.Collections;
using System.Text;
using elbeRo.Debugging;
using elbeRo.Debugging.Console;
using elbeRo.Platform;
using elbeRo.Singleton;
using elbeRo.Localization;
using elbeRo.General;
using UnityEngine;


namespace CYVATRA.DebugConsole.RuntimeGameSettings
{
    public static class RuntimeGameSettings
    {
        static RuntimeGameSettings()
        {
            DeveloperConsole.RegisterCommand("help", PrintHelp);
            DeveloperConsole.RegisterCommand("rosebud", AddCredits);
            DeveloperConsole.RegisterCommand("playerprefs", HandlePlayerPrefsCommands);
            DeveloperConsole.RegisterCommand("screenshot", HandleScreenshotCommands);
            DeveloperConsole.RegisterCommand("achievements", HandleAchievementsCommands);
            DeveloperConsole.RegisterCommand("stats", HandleStatsCommands);
        }

        public static void Initialize()
        {
        }


        static string PrintHelp(string[] args)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("help\n");
            sb.Append("rosebud - 1000 credits\n");
            sb.Append("playerprefs - playerprefs commands\n");
            sb.Append("screenshot - screen shot commands\n");
            sb.Append("achievements - screen shot commands\n");
            sb.Append("stats - game client stats commands\n");

            return sb.ToString();
        }

        
        static string AddCredits(params string[] args)
        {
            LocalPlayer.AddCredits(1000);
            return "1000 Credits Added";
        }

        
        /// <summary>
        /// Understands --deleteall and --delete &lt;key&gt;. A --delete with no key, an unknown
        /// flag or no arguments at all falls through to the hint.
        /// </summary>
        static string HandlePlayerPrefsCommands(params string[] args)
        {
            if (args.Length > 0)
            {
                if (args[0] == "--deleteall")
                {
                    PlayerPrefsManager.DeleteAll();
                    return "PlayerPrefs all deleted";
                } 
                else if (args[0] == "--delete" && args.Length > 1)
                {
                    PlayerPrefsManager.DeleteKey(args[1]);
                    return "PlayerPrefs key deleted: " + args[1];
                }
                else if (args[0] == "--help")
                {
                    return "--skip - skip tutorial";
                }
            }

            return "try --help";
        }


        static string HandleScreenshotCommands(params string[] args)
        {
            // Defaults to 1. With --size N the parsed value is used, and an unparsable N gives 0,
            // because TryParse sets its out value to 0 on failure.
            int size = 1;
            if (args.Length > 1 && args[0] == "--size")
            {
                int.TryParse(args[1], out size);
            }

            elbeRo.General.Coroutine.Create(TakeScreenshot(size), overwriteOldCoroutine: true);
            return string.Empty;
        }

        static IEnumerator TakeScreenshot(int size = 1)
        {
            // Waits until the frame has finished rendering before capturing it.
            yield return new WaitForEndOfFrame();
            // The file name is the local date as eight digits (year, month, day), followed by _v
            // and the bundle version.
            string now = System.DateTime.Now.ToString("yyyyMMdd");
            string fileName = string.Format("{0}_v{1}", now, RuntimePlayerSettings.BundleVersion);
            ScreenshotCreator.PerformScreenshot(true, fileName, size);
            yield return new WaitForEndOfFrame();
        }

        static string HandleAchievementsCommands(params string[] args)
        {

            return "try --help";
        }

        /// <summary>
        /// Handles --show N: any nonzero number turns the stats display on and 0 turns it off. A
        /// non-number falls through to the hint.
        /// </summary>
        static string HandleStatsCommands(params string[] args)
        {
            switch (args[0])
            {
                case "--show":
                    int value;
                    if (int.TryParse(args[1], out value))
                    {
                        MonoBehaviourSingleton<DeveloperConsole>.Instance.ShowStats(value != 0);
                        return "stats display enabled: " + (value != 0);
                    }

                    break;
            }
       
            return "try --help";
        }
    }
}
