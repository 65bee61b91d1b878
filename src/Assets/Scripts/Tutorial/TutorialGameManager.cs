/*
 * Runs the tutorial as a state machine layered on GameManager. ActivateState first undoes the
 * outgoing state's UI and event subscriptions, then sets up the incoming one. Transitions come
 * from dialog Closed events, PopcornManager's StartedSpawning and FinishedSpawning events, and
 * OnLevelFinished. The flow is Hello, then AwaitingKernelAdd, AddingKernels and CheckingFill. A
 * win leads to SuccessfulFill, Exit and the "Main" scene. A loss builds a fresh level and returns
 * to AwaitingKernelAdd, sometimes through ShowingExamples.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.Game;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Tutorial
{
    internal class TutorialGameManager : GameManager
    {
        public float MessageInterPause = .6f;
        public TutorialDialog Intro;
        public AddKernelsTutorial AddKernels;
        /// <summary>
        /// While in AddingKernels, Update shows the StopAdding prompt once the popcorn count
        /// reaches this value (default 30).
        /// </summary>
        public int KernelCountAlarm = 30;
        public GameObject CheckingFill, StopAdding;
        public TutorialDialog SuccessfulFill;
        public TutorialDialog Examples;
        public TutorialDialog Outro;
        public InputManager InputManager;
        /// <summary>
        /// Starts at the enum's first value, Hello, so the first ActivateState(Hello) call finds
        /// nothing to tear down.
        /// </summary>
        private TutorialState _currentState;
        /// <summary>
        /// The counter grows on each entry to AwaitingKernelAdd; _lastShowExampleIndex holds its
        /// value when examples were last shown, and OnLevelFinished compares the two to pace
        /// examples.
        /// </summary>
        private int _addKernelsShowCounter = 0, _lastShowExampleIndex;

        /// <summary>
        /// Use this for initialization
        /// </summary>
        public override void Start()
        {
            base.Start();

            // Subscribed once here, so every close of the examples dialog resumes at
            // AwaitingKernelAdd, with no level result passed on.
            Examples.Closed += (sender, args) => ActivateState(TutorialState.AwaitingKernelAdd);
            ActivateState(TutorialState.Hello);
        }

        /// <summary>
        /// Update is called once per frame
        /// </summary>
        public void Update()
        {
            // Prompt for stopping early
            if (_currentState == TutorialState.AddingKernels)
                if (PopcornManager.Popcorns.Count >= KernelCountAlarm)
                {
                    // Runs every frame while the condition holds; leaving AddingKernels hides the
                    // prompt again.
                    StopAdding.gameObject.SetActive(true);
                }
        }

        /// <summary>
        /// Pacing trace: after Hello the counter is 1. First loss: last 0, counter 1, so
        /// AwaitingKernelAdd (counter 2). Second loss: counter 2 ≥ 2, so examples and last = 2.
        /// After that, examples show only when the counter is 3 past it, for example at counter 5,
        /// which is every third loss. A win skips GoToNextLevel.
        /// </summary>
        protected override void OnLevelFinished(LevelResultEventArgs levelResultEventArgs)
        {
            // Disable the retry button
            if (ActiveRetryButton != null)
                ActiveRetryButton.gameObject.SetActive(false);

            // Evaluate the level's score
            ScoreManager.EvaluateLevelScore(levelResultEventArgs);

            // Check if they won
            if (levelResultEventArgs.IsLevelWon)
            {
                // They won, celebrate!
                ActivateState(TutorialState.SuccessfulFill);
            }
            else
            {
                // Show next level
                GoToNextLevel();

                // Give enough examples?
                if ((_lastShowExampleIndex == 0 && _addKernelsShowCounter >= 2)
                    || _addKernelsShowCounter - _lastShowExampleIndex >= 3)
                {
                    // Recorded before switching state so the three-step gap is measured from this
                    // showing.
                    _lastShowExampleIndex = _addKernelsShowCounter;
                    // ShowingExamples ignores the args, so AddKernels.SetState later receives null
                    // via the Examples.Closed handler.
                    ActivateState(TutorialState.ShowingExamples, levelResultEventArgs);
                }
                else
                    ActivateState(TutorialState.AwaitingKernelAdd, levelResultEventArgs);
            }
        }

        /// <summary>
        /// Goes to the next level
        /// </summary>
        protected override void GoToNextLevel()
        {
            // Disable the retry button
            if (ActiveRetryButton != null)
                ActiveRetryButton.gameObject.SetActive(false);

            // Stop popping
            PopcornPopper.StopPopping();

            // Ensure values are cleared for current level evaluation
            LevelEvaluationManager.Reset();

            // Move background to the view the stove
            BackgroundManager.SetVisibilityRange(
                Camera.main.transform.position.x - GlobalConstants.ScreenAreaInUnits.size.x / 2,
                GlobalConstants.ScreenAreaInUnits.size.x / 2);

            // Add a stove
            CurrentStove = StoveManager.AddNewStove(0);
            // Touches count only inside the first BoxCollider2D found under the new stove.
            PopcornManager.SetTouchDetectionArea(CurrentStove.GetComponentInChildren<BoxCollider2D>());

            // Add a pot in the center
            if (ActivePot != null)
                Destroy(ActivePot.gameObject);
            // The previous pot is destroyed before a replacement is spawned, so only one stays
            // active.
            ActivePot = PotSpawner.SpawnNewPot(0);

            // Destroy all popcorn
            var popcornToDestroy = new List<Popcorn>(PopcornManager.Popcorns);
            // The popcorn list was copied beforehand, so the old objects can still be destroyed
            // whatever Reset does to the manager's own collection.
            PopcornManager.Reset(ActivePot);
            foreach (var popcorn in popcornToDestroy)
                Destroy(popcorn.gameObject);
        }

        /// <summary>
        /// Activates a level state
        /// </summary>
        /// <param name="tutorialState">State to be activated</param>
        /// <param name="obj">Message</param>
        private void ActivateState(TutorialState tutorialState, object obj = null)
        {
            // Deactivate current state
            switch (_currentState)
            {
                // Teardown runs before the new state is set up, so an outgoing spawning handler is
                // removed before the next one subscribes and cannot trigger a stale transition.
                case TutorialState.Hello:
                    break;
                case TutorialState.ShowingExamples:
                    Examples.gameObject.SetActive(false);
                    break;
                case TutorialState.AwaitingKernelAdd:
                    PopcornManager.StartedSpawning -= PopcornManagerOnStartedSpawning;
                    AddKernels.gameObject.SetActive(false);
                    break;
                case TutorialState.AddingKernels:
                    PopcornManager.FinishedSpawning -= PopcornManagerOnFinishedSpawning;
                    StopAdding.gameObject.SetActive(false);
                    break;
                case TutorialState.CheckingFill:
                    CheckingFill.gameObject.SetActive(false);
                    break;
                case TutorialState.SuccessfulFill:
                    SuccessfulFill.gameObject.SetActive(false);
                    break;
                case TutorialState.Exit:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Assigned between teardown and setup, so any ActivateState call made during setup
            // tears down this new state.
            _currentState = tutorialState;

            switch (_currentState)
            {
                case TutorialState.Hello:
                    // Input stays off while the intro dialog is shown; AwaitingKernelAdd turns it
                    // back on.
                    InputManager.gameObject.SetActive(false);
                    Intro.gameObject.SetActive(true);
                    Intro.Closed += (sender, args) => ActivateState(TutorialState.AwaitingKernelAdd);
                    break;
                case TutorialState.ShowingExamples:
                    InputManager.gameObject.SetActive(false);
                    Examples.gameObject.SetActive(true);
                    break;
                case TutorialState.AwaitingKernelAdd:
                    // This increment drives the example pacing in OnLevelFinished.
                    _addKernelsShowCounter++;
                    InputManager.gameObject.SetActive(true);
                    // The cast yields null when obj is null or not a LevelResultEventArgs, as on
                    // the first attempt.
                    AddKernels.SetState(obj as LevelResultEventArgs);
                    AddKernels.gameObject.SetActive(true);
                    // The first spawn moves the flow to AddingKernels.
                    PopcornManager.StartedSpawning += PopcornManagerOnStartedSpawning;
                    break;
                case TutorialState.AddingKernels:
                    // When spawning ends, the flow waits in CheckingFill until OnLevelFinished
                    // reports the result.
                    PopcornManager.FinishedSpawning += PopcornManagerOnFinishedSpawning;
                    break;
                case TutorialState.CheckingFill:
                    CheckingFill.gameObject.SetActive(true);
                    break;
                case TutorialState.SuccessfulFill:
                    SuccessfulFill.gameObject.SetActive(true);
                    SuccessfulFill.Closed +=
                        (sender, args) => ActivateState(TutorialState.Exit);
                    break;
                case TutorialState.Exit:
                    // The flag is set as soon as Exit begins, before the outro is closed.
                    GlobalSettings.ViewedTutorial = true;
                    Outro.gameObject.SetActive(true);
                    Outro.Closed += (sender, args) => Application.LoadLevel("Main");
                    break;
                default:
                    // Any value outside the enum fails loudly instead of leaving the state
                    // half-applied.
                    throw new ArgumentOutOfRangeException("tutorialState");
            }
        }

        private void PopcornManagerOnStartedSpawning(object sender, EventArgs eventArgs)
        {
            // Triggered only while AwaitingKernelAdd is active, because that state alone
            // subscribes this handler.
            ActivateState(TutorialState.AddingKernels);
        }

        private void PopcornManagerOnFinishedSpawning(object sender, EventArgs eventArgs)
        {
            // Subscribed only during AddingKernels, so this fires once per adding phase.
            ActivateState(TutorialState.CheckingFill);
        }

        private enum TutorialState
        {
            Hello,
            ShowingExamples,
            AwaitingKernelAdd,
            AddingKernels,
            CheckingFill,
            SuccessfulFill,
            Exit
        }
    }
}
