using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.General;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the player on the host's scenes and acts as a person would.</summary>
    internal static class World
    {
        public static readonly List<string> Lines = new List<string>();

        static World()
        {
            Scenes.Register();
            Engine.Printed += Lines.Add;
        }

        /// <summary>A new launch with these saved preferences (no file), on the given platform and scene.</summary>
        public static void Launch(bool viewedTutorial = true, bool mobile = false, string scene = "Main", int highScore = -1, string prefsFile = null)
        {
            Engine.Reset();
            Lines.Clear();
            PlayerPrefs.DeleteAll();
            Engine.UsePrefsFile(prefsFile);
            if (prefsFile == null)
            {
                // What GlobalSettings saved on an earlier launch: its defaults are set once a process.
                PlayerPrefs.SetInt(GlobalSettings.SFXPropertyName, 1);
                PlayerPrefs.SetInt(GlobalSettings.MusicPropertyName, 1);
            }
            if (viewedTutorial)
                PlayerPrefs.SetInt(GlobalSettings.ViewedTutorialPropertyName, 1);
            if (highScore >= 0)
                PlayerPrefs.SetInt(GlobalConstants.HighScoreKey, highScore);
            Engine.SetPlatform(mobile);
            UnityEngine.Random.InitState(7);
            Engine.LoadScene(scene);
            Step();
        }

        /// <summary>Runs a frame; when it loaded a scene, runs that scene's first frame too.</summary>
        public static void Step()
        {
            Program.Step();
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        public static void Run(float seconds)
        {
            Engine.Run(seconds);
        }

        public static void Click(string name)
        {
            Press(name);
            Step();
        }

        /// <summary>Presses the active button of that name; its effects show from the next frame.</summary>
        private static void Press(string name)
        {
            Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
            Assert.True(button != null, "no active button " + name);
            button.onClick.Invoke();
        }

        public static string Label(Button button)
        {
            return button.GetComponentInChildren<Text>().text;
        }

        public static Text Text(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.name == name);
        }

        /// <summary>Starts a game from the main menu, with no burnt kernels, or only burnt ones.</summary>
        public static GameManager Play(bool burnt = false)
        {
            Press("PlayBtn");
            Engine.Step();
            SetBurnt(Find<PopcornManager>(), burnt);
            Run(1);
            return Find<GameManager>();
        }

        /// <summary>From the next fill on, no kernel is burnt, or every kernel is.</summary>
        public static void SetBurnt(PopcornManager popcornManager, bool burnt)
        {
            popcornManager.BurntKernelsProbability = popcornManager.BurntKernelsMinRatio = popcornManager.BurntKernelsMaxRatio = burnt ? 1 : 0;
        }

        /// <summary>Presses on the opening's left edge, moves to its right edge over the given time, releases.</summary>
        public static void PourAcross(float seconds = 1, Action everyFrame = null)
        {
            int[] opening = Program.Opening(Find<GameManager>().ActivePot);
            Engine.PointerDown(new Vector2(opening[0], opening[2]));
            Engine.Step();
            int frames = (int)(seconds * 60);
            for (int i = 1; i <= frames; i++)
            {
                Engine.PointerMove(new Vector2(opening[0] + (opening[1] - opening[0]) * (float)i / frames, opening[2]));
                Engine.Step();
                everyFrame?.Invoke();
            }
            Engine.PointerUp();
            Engine.Step();
        }

        /// <summary>Lifts a popcorn out of the pot through the top of its detector, then drops it on the table.</summary>
        public static void Spill(Popcorn popcorn, bool throughTop = true)
        {
            Vector3 start = popcorn.transform.position;
            popcorn.transform.position = start + new Vector3(0, throughTop ? 1 : -1, 0);
            Engine.Step();
            popcorn.transform.position = new Vector3(start.x, -0.5f, 0);
            Engine.Step();
        }

        /// <summary>The poured popcorns that lie in a detector of the active pot.</summary>
        public static List<Popcorn> DetectedPopcorns()
        {
            Pot pot = Find<GameManager>().ActivePot;
            return Find<PopcornManager>().Popcorns.Where(p => pot.PopcornDetectors.Any(d =>
                d.GetComponent<BoxCollider2D>().bounds.Intersects(p.GetComponent<BoxCollider2D>().bounds))).ToList();
        }

        /// <summary>Pours in the middle of the opening for the given time.</summary>
        public static void PourInOneSpot(float seconds = 0.5f)
        {
            int[] opening = Program.Opening(Find<GameManager>().ActivePot);
            Engine.PointerDown(new Vector2((opening[0] + opening[1]) / 2, opening[2]));
            Run(seconds);
            Engine.PointerUp();
            Engine.Step();
        }

        public static void RunUntil(Func<bool> condition)
        {
            for (int i = 0; i < 60 * 30 && !condition(); i++)
                Step();
            Assert.True(condition());
        }

        public static void NoErrors()
        {
            Assert.Empty(Engine.Errors.Select(e => e.ToString()));
        }
    }
}
