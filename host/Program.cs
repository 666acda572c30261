// The start: plays the part of the Unity player. It builds each scene the game loads by name,
// steps the frame loop and reads commands from standard input (see README.md).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        private const float FrameTime = 1f / 30f;

        public static int Main(string[] args)
        {
            if (Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") == null)
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Directory.GetCurrentDirectory(), "data"));
            SceneManager.SceneBuilder = Scenes.Build;
            // the multiplayer server's stand-in, where the game's settings point (127.0.0.1)
            try { Server.MultiplayerServer.Start(new Uri(elbeRo.Platform.RuntimePlayerSettings.Get("leaderboardServer", "http://127.0.0.1:8080/")).Port); }
            catch (Exception e) { Console.WriteLine("[Host] multiplayer server stand-in not started: " + e.Message); }
            MainMenuScene.InitializeGame();
            SceneManager.LoadScene("MainMenu");
            EngineLoop.Run(30, FrameTime);

            string line;
            while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line == "quit") break;
                try { Run(line); }
                catch (Exception e) { Console.WriteLine("[Host] " + e); }
            }
            return 0;
        }

        private static void Run(string line)
        {
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "click":
                    GameObject target = FindAny(rest);
                    if (target == null) { Console.WriteLine("[Host] no active object at " + rest); return; }
                    EngineInput.Click(target);
                    EngineLoop.Run(10, FrameTime);
                    break;
                case "press":
                    EngineInput.Press(rest);
                    EngineLoop.Run(3, FrameTime);
                    if (EngineInput.PendingPresses.Remove(rest)) Console.WriteLine("[Host] no button labelled " + rest);
                    EngineLoop.Run(10, FrameTime);
                    break;
                case "frames":
                    int n;
                    // Frames take real time (2 ms at least), so the game's web requests can arrive meanwhile.
                    for (int i = int.TryParse(rest, out n) ? n : 1; i > 0; i--) { EngineLoop.Step(FrameTime); System.Threading.Thread.Sleep(2); }
                    break;
                case "screen":
                    foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                        Print(root, 0);
                    break;
                case "touch":
                case "swipe":
                    // touch <x> <y> <frames>: a finger held still; swipe <x> <y> <dx> <dy>: a finger moved over 6 frames
                    float[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    if (a.Length != (verb == "touch" ? 3 : 4)) { Console.WriteLine("[Host] " + (verb == "touch" ? "touch <x> <y> <frames>" : "swipe <x> <y> <dx> <dy>") + " (screen pixels, 0 0 at the bottom left)"); return; }
                    Vector2 from = new Vector2(a[0], a[1]);
                    Finger(from, verb == "touch" ? from : from + new Vector2(a[2], a[3]), verb == "touch" ? Math.Max(1, (int)a[2]) : 6);
                    break;
                case "where":
                    GameObject seen = FindAny(rest);
                    if (seen == null || Camera.main == null) { Console.WriteLine("[Host] no active object at " + rest); return; }
                    Vector3 onScreen = Camera.main.WorldToScreenPoint(seen.transform.position);
                    Console.WriteLine("[Host] " + rest + " at " + seen.transform.position + ", on the screen at " + Mathf.RoundToInt(onScreen.x) + " " + Mathf.RoundToInt(onScreen.y));
                    break;
                default:
                    EngineInput.TypeLine(line);
                    EngineLoop.Run(3, FrameTime);
                    break;
            }
        }

        /// <summary>One finger (also the mouse, as a device reports it) on the screen from one point to another over
        /// that many frames: down (Began), moved or held, up (Ended) on the last frame; then one frame without it.</summary>
        public static void Finger(Vector2 from, Vector2 to, int frames)
        {
            Vector2 last = from;
            for (int i = 0; i <= frames; i++)
            {
                Vector2 at = Vector2.Lerp(from, to, (float)i / frames);
                TouchPhase phase = i == 0 ? TouchPhase.Began : i == frames ? TouchPhase.Ended : at != last ? TouchPhase.Moved : TouchPhase.Stationary;
                Input.SetTouches(new Touch { fingerId = 0, position = at, rawPosition = at, deltaPosition = at - last, deltaTime = FrameTime, tapCount = 1, phase = phase });
                Input.SetMousePosition(at);
                if (i == 0 || i == frames) Input.SetKey(KeyCode.Mouse0, i == 0);
                last = at;
                EngineLoop.Step(FrameTime);
            }
            Input.SetTouches();
            EngineLoop.Step(FrameTime);
        }

        /// <summary>An object by path ("Root/Child/..."), or by name anywhere when the path finds none.</summary>
        private static GameObject FindAny(string path)
        {
            GameObject found = GameObject.Find(path);
            if (found != null) return found;
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
                .FirstOrDefault(g => g.activeInHierarchy && g.name == path);
        }

        private static void Print(Transform t, int depth)
        {
            if (!t.gameObject.activeSelf) return;
            string text = string.Join(" ", t.GetComponents<Component>().Select(LabelText).Where(s => !string.IsNullOrEmpty(s)));
            Console.WriteLine(new string(' ', depth * 2) + t.name + (text.Length > 0 ? "  \"" + text + "\"" : ""));
            for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1);
        }

        /// <summary>The text a label shows: any component's public string property "text".</summary>
        private static string LabelText(Component c)
        {
            PropertyInfo p = c == null ? null : c.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
            if (p != null && p.PropertyType == typeof(string)) return p.GetValue(c) as string;
            FieldInfo f = c == null ? null : c.GetType().GetField("text", BindingFlags.Public | BindingFlags.Instance);
            return f != null && f.FieldType == typeof(string) ? f.GetValue(c) as string : null;
        }
    }
}
