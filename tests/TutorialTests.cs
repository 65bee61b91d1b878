/*
 * Walks the tutorial scene. StartTutorial launches with the tutorial unviewed, lets the intro stay
 * 3.1 seconds and closes it to reach the AddKernels prompt. FailOnce pours in one spot and runs
 * until the tutorial either prompts again or shows the examples. Each test then checks which panel
 * is active and what the speech bubble says after a success, too much waste, too little popcorn, a
 * timeout, repeated failures or a refused press.
 */
using System.Collections.Generic;
using Assets.Scripts.Game;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The tutorial scene's walk-through.</summary>
    public class TutorialTests
    {
        private static TutorialGameManager StartTutorial()
        {
            World.Launch(viewedTutorial: false);
            var tutorial = World.Find<TutorialGameManager>();
            Assert.True(tutorial.Intro.gameObject.activeSelf);
            // Every panel in these tests is left open for 3.1 seconds before CloseButton is
            // clicked.
            World.Run(3.1f);
            World.Click("CloseButton");
            Assert.True(tutorial.AddKernels.gameObject.activeSelf);
            return tutorial;
        }

        /// <summary>Fails one fill by pouring in one spot and waits for the tutorial's answer.</summary>
        private static void FailOnce(TutorialGameManager tutorial)
        {
            World.PourInOneSpot();
            World.RunUntil(() => tutorial.AddKernels.gameObject.activeSelf || tutorial.Examples.gameObject.activeSelf);
        }

        [Fact]
        public void TheWholeWalkThroughMarksTheTutorialViewedAndOpensMain()
        {
            TutorialGameManager tutorial = StartTutorial();
            bool stopShown = false;

            // The callback runs during the pour. It records whether StopAdding was ever shown once
            // the popcorn count had reached KernelCountAlarm. After the pour, StopAdding is off
            // and CheckingFill is on.
            World.PourAcross(2, () => stopShown |= tutorial.StopAdding.activeSelf && tutorial.PopcornManager.Popcorns.Count >= tutorial.KernelCountAlarm);
            Assert.True(stopShown);
            Assert.False(tutorial.StopAdding.activeSelf);
            Assert.True(tutorial.CheckingFill.activeSelf);

            World.RunUntil(() => tutorial.SuccessfulFill.gameObject.activeSelf);
            World.Run(3.1f);
            World.Click("CloseButton");
            Assert.True(tutorial.Outro.gameObject.activeSelf);
            // ViewedTutorial is already set while the outro is showing, before it is closed.
            Assert.True(GlobalSettings.ViewedTutorial);

            World.Run(3.1f);
            World.Click("CloseButton");
            Assert.Equal("Main", Application.loadedLevelName);
            World.NoErrors();
        }

        [Fact]
        public void AFillInOneSpotIsExplainedAsNotEnough()
        {
            TutorialGameManager tutorial = StartTutorial();

            FailOnce(tutorial);

            Assert.True(tutorial.AddKernels.SpeechBubble.gameObject.activeSelf);
            Assert.Equal("Not enough! Press and hold longer.", tutorial.AddKernels.SpeechBubbleText.text);
            World.NoErrors();
        }

        [Fact]
        public void TooMuchWasteIsExplainedAsTooMuch()
        {
            TutorialGameManager tutorial = StartTutorial();
            World.PourAcross();
            World.Run(0.6f);

            // Three spills through the top end a tutorial fill as too much waste, followed by a
            // fresh prompt with its reason.
            foreach (var popcorn in World.DetectedPopcorns().GetRange(0, 3))
                World.Spill(popcorn);
            World.Step();

            Assert.True(tutorial.AddKernels.gameObject.activeSelf);
            Assert.Equal("Too much! Try adding less.", tutorial.AddKernels.SpeechBubbleText.text);
            World.NoErrors();
        }

        [Fact]
        public void ATimeoutIsExplainedAsTooLittlePopcorn()
        {
            TutorialGameManager tutorial = StartTutorial();
            // Only burnt kernels from the next fill on: none pops, so the detection time runs out.
            World.SetBurnt(tutorial.PopcornManager, true);
            FailOnce(tutorial);
            // The listener is added after the first failure, so reasons holds only the second
            // fill's result.
            var reasons = new List<LevelOverReason>();
            tutorial.LevelEvaluationManager.LevelFinished += (sender, args) => reasons.Add(args.LevelOverReason);

            FailOnce(tutorial);

            Assert.Equal(new[] { LevelOverReason.Timeout }, reasons);
            Assert.Equal("Not enough! Press and hold longer.", tutorial.AddKernels.SpeechBubbleText.text);
            World.NoErrors();
        }

        [Fact]
        public void TheExamplesComeAfterTheSecondPromptAndThenEveryThird()
        {
            TutorialGameManager tutorial = StartTutorial();
            var examplesAfter = new List<int>();

            // Five failures in a row. The examples appear after the second and the fifth.
            for (int failure = 1; failure <= 5; failure++)
            {
                FailOnce(tutorial);
                if (tutorial.Examples.gameObject.activeSelf)
                {
                    examplesAfter.Add(failure);
                    World.Run(3.1f);
                    World.Click("CloseButton");
                    // Closing the examples prompts again, without a reason.
                    Assert.True(tutorial.AddKernels.gameObject.activeSelf);
                    Assert.False(tutorial.AddKernels.SpeechBubble.gameObject.activeSelf);
                }
            }

            Assert.Equal(new[] { 2, 5 }, examplesAfter);
            World.NoErrors();
        }

        [Fact]
        public void ARefusedPressFlashesTheHand()
        {
            TutorialGameManager tutorial = StartTutorial();

            // A press at (540, 1800) is refused: the hand turns red and no popcorn is added. One
            // second later the hand is white again.
            Engine.PointerDown(new Vector2(540, 1800));
            World.Step();
            Engine.PointerUp();
            Assert.Equal(Color.red, tutorial.AddKernels.PointingHand.HandImage.color);
            Assert.Empty(tutorial.PopcornManager.Popcorns);

            World.Run(1);
            Assert.Equal(Color.white, tutorial.AddKernels.PointingHand.HandImage.color);
            World.NoErrors();
        }
    }
}
