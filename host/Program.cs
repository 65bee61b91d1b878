// The start: builds the scenes, loads Main and runs frames of 1/60 s, taking a person's commands from
// standard input, one a line (see README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scripts.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    internal static class Program
    {
        /// <summary>
        /// Reads the options, then passes each line of standard input to Command until input ends
        /// or a line trims to quit. Any unknown word prints the usage line and returns 2. A final
        /// "--prefs" with no value after it also ends up there, because the first branch needs a
        /// following word.
        /// </summary>
        private static int Main(string[] args)
        {
            // The default preferences path is in the user's profile folder; a "--prefs FILE" pair
            // replaces it.
            string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".popcorn-prefs.json");
            for (int i = 0; i < args.Length; i++)
            {
                // The pre-increment consumes the file name, so the loop does not read it as an
                // option.
                if (args[i] == "--prefs" && i + 1 < args.Length)
                    prefs = args[++i];
                else if (args[i] == "--mobile")
                    Engine.SetPlatform(true);
                else
                {
                    Console.Error.WriteLine("usage: Host [--prefs FILE] [--mobile]");
                    return 2;
                }
            }
            // The preferences file and the print handler are set before the scenes are registered
            // and Main is loaded, so Main's first frame already uses them.
            Engine.UsePrefsFile(prefs);
            Engine.Printed += Console.WriteLine;
            Scenes.Register();
            Engine.LoadScene("Main");
            Step();
            string line;
            // RemoveEmptyEntries drops repeated spaces: "  click   PlayBtn " gives the words click
            // and PlayBtn.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            Engine.Quit();
            return 0;
        }

        private static void Command(string[] words)
        {
            if (words.Length == 0)
                return;
            // The key joins the command and its word count, so "move 10 20" matches move/3 and
            // "move 10 20 0.5" matches move/4; any other count falls to the help text.
            switch (words[0] + "/" + words.Length)
            {
                // Cases that break get one Step afterwards; the others return because they run no
                // frame or run their own frames.
                case "show/1":
                    Show();
                    return;
                case "click/2":
                    // FindObjectsOfType finds only active objects, so a button on an inactive
                    // panel or tip is reported as not active; the first button with that
                    // GameObject name wins.
                    Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == words[1]);
                    if (button == null)
                        Console.WriteLine("No active button " + words[1]);
                    else
                        button.onClick.Invoke();
                    break;
                case "press/3":
                    Engine.PointerDown(Pixels(words));
                    break;
                case "move/3":
                    Engine.PointerMove(Pixels(words));
                    break;
                case "move/4":
                    Glide(Input.mousePosition, Pixels(words), Number(words[3]));
                    return;
                case "release/1":
                    Engine.PointerUp();
                    break;
                case "key/2":
                    // The word is parsed case-sensitively as a KeyCode member name, as in "key
                    // Escape".
                    Engine.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    break;
                case "wait/2":
                    Engine.Run(Number(words[1]));
                    return;
                default:
                    Console.WriteLine("Commands: show, click NAME, press X Y, move X Y [SECONDS], release, key Escape, wait SECONDS, quit");
                    return;
            }
            Step();
        }

        /// <summary>Runs a frame; when it loaded a scene, runs that scene's first frame too.</summary>
        internal static void Step()
        {
            string scene;
            do
            {
                // The scene name is noted before each frame. A frame that loads another scene
                // changes it, so the loop runs once more: clicking PlayBtn on Main gives a frame
                // that loads Game, then Game's first frame.
                scene = Application.loadedLevelName;
                Engine.Step();
            } while (scene != Application.loadedLevelName);
        }

        /// <summary>Moves the pointer in a straight line, one step a frame.</summary>
        private static void Glide(Vector2 from, Vector2 to, float seconds)
        {
            // At 1/60 s a frame, 0.5 seconds gives 30 frames; 0 seconds rounds to 0 and is raised
            // to 1, a single jump.
            int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
            for (int i = 1; i <= frames; i++)
            {
                // Because i starts at 1, the first move is already one step along and the last
                // lands exactly on the target: going from x 0 to 60 over 3 frames gives 20, 40,
                // 60.
                Engine.PointerMove(from + (to - from) * ((float)i / frames));
                Step();
            }
        }

        private static void Show()
        {
            Console.WriteLine("Scene " + Application.loadedLevelName);
            // Lists only visible, non-empty texts that are not button labels; those labels are
            // printed with their buttons below.
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.color.a > 0 && t.text != "" && t.transform.parent?.GetComponent<Button>() == null))
                Console.WriteLine("Text {0}: {1}", text.name, text.text);
            foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
                Console.WriteLine("Button {0} \"{1}\"", button.name, button.GetComponentInChildren<Text>()?.text);
            GameManager game = UnityEngine.Object.FindObjectOfType<GameManager>();
            // The opening is printed only when a GameManager with an active pot exists; Main has
            // neither.
            if (game != null && game.ActivePot != null)
            {
                int[] opening = Opening(game.ActivePot);
                Console.WriteLine("Pot opening: x {0} to {1}, y {2}", opening[0], opening[1], opening[2]);
            }
        }

        /// <summary>The pot's opening in screen pixels: left and right edges (rounded inwards) and its middle row.</summary>
        internal static int[] Opening(Pot pot)
        {
            Bounds bounds = pot.SpawnRegions[0].bounds;
            Vector3 min = Camera.main.WorldToScreenPoint(bounds.min), max = Camera.main.WorldToScreenPoint(bounds.max);
            // Ceiling and Floor keep both edges inside the opening: min.x 100.4 and max.x 299.7
            // give 101 to 299.
            return new[] { (int)Math.Ceiling(min.x), (int)Math.Floor(max.x), (int)Math.Round((min.y + max.y) / 2) };
        }

        private static Vector2 Pixels(string[] words)
        {
            return new Vector2(Number(words[1]), Number(words[2]));
        }

        private static float Number(string word)
        {
            // With the invariant culture, "0.5" parses the same under any system locale.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }
    }
}
