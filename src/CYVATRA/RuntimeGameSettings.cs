/*
 * Registers developer-console commands in the static constructor. Calling the empty Initialize is
 * enough to make that constructor run. Each handler receives the words typed after the command and
 * returns a reply string. The screenshot command replies at once and does its work in a coroutine.
 */
namespace CYVATRA
{
    using System.Collections;
    using System.Text;
    using CYVATRA.Shop;
    using UnityEngine;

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

        private static string PrintHelp(string[] args)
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

        private static string AddCredits(params string[] args)
        {
            // Any arguments are ignored; each call adds 1000 of MoneyType.Coin through
            // LocalPlayer.
            LocalPlayer.AddCredits(1000, MoneyType.Coin, null, null);
            return "1000 Credits Added";
        }

        private static string HandlePlayerPrefsCommands(params string[] args)
        {
            // Accepts --deleteall, --delete followed by a key, and --help. Any other input,
            // including --delete with no key, returns the hint.
            if (args.Length > 0)
            {
                if (args[0] == "--deleteall")
                {
                    PlayerPrefsManager.DeleteAll();
                    return "PlayerPrefs all deleted";
                }

                if (args[0] == "--delete" && args.Length > 1)
                {
                    PlayerPrefsManager.DeleteKey(args[1]);
                    return "PlayerPrefs key deleted: " + args[1];
                }

                if (args[0] == "--help")
                {
                    return "--skip - skip tutorial";
                }
            }

            return "try --help";
        }

        private static string HandleScreenshotCommands(params string[] args)
        {
            // The size is 1 unless --size is given. When a value that is not a number follows
            // --size, TryParse sets the size to 0.
            int size = 1;
            if (args.Length > 1 && args[0] == "--size")
                int.TryParse(args[1], out size);
            // Runs as a coroutine so the capture can wait for the end of the frame; the reply is
            // empty.
            Coroutine.Create(TakeScreenshot(size));
            return string.Empty;
        }

        private static IEnumerator TakeScreenshot(int size = 1)
        {
            // The console GUI is hidden for the capture and shown again one end-of-frame later.
            DeveloperConsole.HideGUI = true;
            yield return new WaitForEndOfFrame();
            string now = System.DateTime.Now.ToString("yyyyMMdd");
            // The file name is the date in yyyyMMdd form, then "_v" and the bundle version.
            string fileName = string.Format("{0}_v{1}", now, elbeRo.RuntimePlayerSettings.BundleVersion);
            ScreenshotCreator.PerformScreenshot(true, fileName, size);
            yield return new WaitForEndOfFrame();
            DeveloperConsole.HideGUI = false;
        }

        private static string HandleAchievementsCommands(params string[] args)
        {
            // Takes no subcommands and always answers with the hint.
            return "try --help";
        }

        private static string HandleStatsCommands(params string[] args)
        {
            if (args.Length > 0)
            {
                // Only --show is handled. --show 0 turns the stats display off and any other
                // integer turns it on. A missing or non-numeric value falls through to the hint.
                switch (args[0])
                {
                    case "--show":
                        int value;
                        if (args.Length > 1 && int.TryParse(args[1], out value))
                        {
                            MonoBehaviourSingleton<DeveloperConsole>.Instance.ShowStats(value != 0);
                            return "stats display enabled: " + (value != 0);
                        }

                        break;
                }
            }

            return "try --help";
        }
    }
}
