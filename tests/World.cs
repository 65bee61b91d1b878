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
        public static void Launch(bool viewedTutorial = true, bool mobile = false, string scene = "Main", int highScore = -1)
        {
            Engine.Reset();
            Lines.Clear();
            PlayerPrefs.DeleteAll();
            if (viewedTutorial)
                PlayerPrefs.SetInt("ViewedTutorial", 1);
            if (highScore >= 0)
                PlayerPrefs.SetInt(GlobalConstants.HighScoreKey, highScore);
            // A new launch runs the settings' defaults again.
            typeof(GlobalSettings).TypeInitializer.Invoke(null, null);
            Engine.SetPlatform(mobile);
            UnityEngine.Random.InitState(7);
            Engine.LoadScene(scene);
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
            Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
            Assert.True(button != null, "no active button " + name);
            button.onClick.Invoke();
            Engine.Step();
        }

        public static Text Text(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.name == name);
        }

        /// <summary>Starts a game from the main menu, with no burnt kernels unless asked.</summary>
        public static GameManager Play(bool burnt = false)
        {
            Click("PlayBtn");
            Find<PopcornManager>().BurntKernelsProbability = burnt ? 1 : 0;
            Run(1);
            return Find<GameManager>();
        }

        /// <summary>Presses on the opening's left edge, moves to its right edge over a second and releases.</summary>
        public static void PourAcross()
        {
            int[] opening = Program.Opening(Find<GameManager>().ActivePot);
            Engine.PointerDown(new Vector2(opening[0], opening[2]));
            Engine.Step();
            for (int i = 1; i <= 60; i++)
            {
                Engine.PointerMove(new Vector2(opening[0] + (opening[1] - opening[0]) * i / 60f, opening[2]));
                Engine.Step();
            }
            Engine.PointerUp();
            Engine.Step();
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

        public static void NoErrors()
        {
            Assert.Empty(Engine.Errors.Select(e => e.ToString()));
        }
    }
}
