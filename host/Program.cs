// The start: plays the part of the Unity player. It builds each scene the game loads by name,
// steps the frame loop and reads commands from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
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
            // the multiplayer server's stand-in, where the game's settings point (127.0.0.1), keeping its players in the data folder
            try { Server.MultiplayerServer.Start(new Uri(elbeRo.Platform.RuntimePlayerSettings.Get("leaderboardServer", "http://127.0.0.1:8080/")).Port,
                Path.Combine(Application.persistentDataPath, "MultiplayerServer.json")); }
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
            GameObject target;
            float[] numbers;
            switch (verb)
            {
                case "click":
                    target = FindAny(rest);
                    if (target == null) { Console.WriteLine("[Host] no active object at " + rest); return; }
                    EngineInput.Click(target);
                    EngineLoop.Run(10, FrameTime);
                    break;
                case "press":
                    if (!Press(rest)) Console.WriteLine("[Host] no button labelled " + rest);
                    EngineLoop.Run(10, FrameTime);
                    break;
                case "drag":
                    target = FindWith<Transform>(rest, 2, out numbers);
                    if (target != null) Drag(target, new Vector2(numbers[0], numbers[1]));
                    break;
                case "type":
                    UIInput input = FindWith<UIInput>(rest, out string text);
                    if (input == null) { Console.WriteLine("[Host] no active UIInput at the start of " + rest); return; }
                    input.value = text;
                    input.Submit();
                    EngineLoop.Run(10, FrameTime);
                    break;
                case "slide":
                    target = FindWith<UISlider>(rest, 1, out numbers);
                    if (target != null) target.GetComponent<UISlider>().value = numbers[0];
                    EngineLoop.Run(10, FrameTime);
                    break;
                case "pause":
                    EngineLoop.SendApplicationPause(true);
                    break;
                case "resume":
                    EngineLoop.SendApplicationPause(false);
                    EngineLoop.Run(10, FrameTime);
                    break;
                case "frames":
                    int n;
                    // Frames take real time (2 ms at least), so the game's web requests can arrive meanwhile.
                    for (int i = int.TryParse(rest, out n) ? n : 1; i > 0; i--) { EngineLoop.Step(FrameTime); System.Threading.Thread.Sleep(2); }
                    break;
                case "screen":
                    foreach (Transform t in OnScreen()) Print(t);
                    if (EngineInput.DrawnLabels.Count > 0) Console.WriteLine("IMGUI labels: " + string.Join(" | ", EngineInput.DrawnLabels));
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
                    TypeLine(line);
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

        private static bool Press(string label)
        {
            EngineInput.Press(label);
            EngineLoop.Run(3, FrameTime);
            return !EngineInput.PendingPresses.Remove(label);
        }

        /// <summary>Types a line into the IMGUI text field that has the focus and presses Return, as on a device.
        /// With no text field on screen, the developer console is opened first (its corner button) and closed after.</summary>
        public static void TypeLine(string line)
        {
            bool opened = EngineInput.DrawnTextFields == 0 && Press(CYVATRA.DebugConsole.DeveloperConsole.OpenButtonLabel);
            EngineInput.TypeLine(line);
            EngineLoop.Run(1, FrameTime);
            if (EngineInput.PendingText != null)
            {
                EngineInput.PendingText = null;
                Console.WriteLine("[Host] no text field has the focus for " + line);
            }
            else
            {
                Input.SetKeyDown(KeyCode.Return);
                EngineLoop.Run(1, FrameTime);
                Input.SetKeyUp(KeyCode.Return);
            }
            EngineLoop.Run(2, FrameTime);
            if (opened) Press("Close");
        }

        /// <summary>An NGUI drag as a finger does it, one step a frame: press, drag start, moves of
        /// UICamera.currentTouch (screen pixels), drop on the hovered object, drag end, release. The finger starts
        /// on the object; the events go to it or to the nearest parent with a collider (what NGUI's raycast hits).</summary>
        private static void Drag(GameObject start, Vector2 distance)
        {
            const int Steps = 4;
            GameObject receiver = start;
            for (Transform t = start.transform; t != null; t = t.parent)
                if (t.GetComponent<Collider>() != null) { receiver = t.gameObject; break; }
            Collider collider = receiver.GetComponent<Collider>();
            if (collider != null && !collider.enabled) return;
            receiver.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            UICamera.Touch(receiver);
            UICamera.currentTouch.pos = UICamera.currentCamera.WorldToScreenPoint(start.transform.position);
            UICamera.currentTouch.delta = Vector2.zero;
            receiver.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
            // A drag-and-drop item may hand the touch on to the clone it drags.
            GameObject dragged = UICamera.currentTouch.current;
            for (int i = 0; i < Steps; i++)
            {
                EngineLoop.Step(FrameTime);
                UICamera.currentTouch.delta = distance / Steps;
                UICamera.currentTouch.pos += UICamera.currentTouch.delta;
                if (dragged != null) dragged.SendMessage("OnDrag", UICamera.currentTouch.delta, SendMessageOptions.DontRequireReceiver);
            }
            EngineLoop.Step(FrameTime);
            if (UICamera.hoveredObject != null && dragged != null) UICamera.hoveredObject.SendMessage("OnDrop", dragged, SendMessageOptions.DontRequireReceiver);
            if (dragged != null) dragged.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
            if (receiver != null) receiver.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            EngineLoop.Run(10, FrameTime);
        }

        /// <summary>An object by path ("Root/Child/..."), else the N-th active one of that name ("name#N", screen order).</summary>
        private static GameObject FindAny(string path)
        {
            GameObject found = GameObject.Find(path);
            if (found != null) return found;
            int hash = path.LastIndexOf('#'), number;
            if (hash <= 0 || !int.TryParse(path.Substring(hash + 1), out number) || number < 1) number = 1;
            else path = path.Substring(0, hash);
            return OnScreen().Select(t => t.gameObject).Where(g => g.name == path).Skip(number - 1).FirstOrDefault();
        }

        /// <summary>"path n1 n2...": the object at the path with that component, and the numbers after it.</summary>
        private static GameObject FindWith<T>(string rest, int count, out float[] numbers) where T : Component
        {
            string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            numbers = words.Skip(words.Length - count).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray();
            GameObject found = words.Length > count && !numbers.Any(float.IsNaN) ? FindAny(string.Join(" ", words.Take(words.Length - count))) : null;
            if (found != null && found.GetComponent<T>() != null) return found;
            Console.WriteLine("[Host] no active " + typeof(T).Name + " with " + count + " number(s) after it in " + rest);
            return null;
        }

        /// <summary>"path text": the shortest leading path that finds an object with that component, and the text after it.</summary>
        private static T FindWith<T>(string rest, out string text) where T : Component
        {
            for (int space = rest.IndexOf(' '); space > 0; space = rest.IndexOf(' ', space + 1))
            {
                GameObject found = FindAny(rest.Substring(0, space));
                if (found != null && found.GetComponent<T>() != null) { text = rest.Substring(space + 1); return found.GetComponent<T>(); }
            }
            text = null;
            return null;
        }

        /// <summary>The active objects as the screen shows them: each root, then its children depth first.</summary>
        private static IEnumerable<Transform> OnScreen()
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(OnScreen);
        }

        private static IEnumerable<Transform> OnScreen(Transform t)
        {
            if (!t.gameObject.activeSelf) yield break;
            yield return t;
            for (int i = 0; i < t.childCount; i++)
                foreach (Transform child in OnScreen(t.GetChild(i))) yield return child;
        }

        private static void Print(Transform t)
        {
            int depth = 0;
            for (Transform p = t.parent; p != null; p = p.parent) depth++;
            string text = string.Join(" ", t.GetComponents<Component>().Select(LabelText).Where(s => !string.IsNullOrEmpty(s)));
            Console.WriteLine(new string(' ', depth * 2) + t.name + (text.Length > 0 ? "  \"" + text + "\"" : ""));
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
