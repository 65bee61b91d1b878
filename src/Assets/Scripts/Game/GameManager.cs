/*
 * Runs the level loop. Start flashes the white cover away and calls GoToNextLevel, which places a
 * stove and pot one screen ahead and slides the camera there. When popcorn finishes spawning, the
 * stove burns briefly, detection begins and popping is scheduled. LevelFinished either advances to
 * the next level or ends the game. EndGame raises GameOver at most once, and the handler saves the
 * high score and shows the panel. Pots and popcorn from past levels are kept in lists until they
 * leave the view.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.General;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    internal class GameManager : MonoBehaviour
    {
        public event EventHandler<GameOverEventArgs> GameOver;
        public event EventHandler SwitchedToNewLevel;
        public float StartFlashDuration = 1;
        public float StoveOnDuration = 1;
        public float CameraTransitionDuration = 0.2f;
        public float PopDelay = 0.3f;
        public Pot ActivePot { get; protected set; }
        public ScoreCounter ScoreCounter;
        public ScoreManager ScoreManager;
        public PotSpawner PotSpawner;
        public PopcornManager PopcornManager;
        public LevelEvaluationManager LevelEvaluationManager;
        public Image WhiteCover;
        public GameOverPanel GameOverPanel;
        public Button BackBtn;
        public Button DesktopRetryBtn;
        public Button MobileRetryBtn;
        public Text HighScoreText;
        public BackgroundManager BackgroundManager;
        public StoveManager StoveManager;
        public PopcornPopper PopcornPopper;

        protected Stove CurrentStove;
        private List<Pot> _prevPots = new List<Pot>(5);
        private List<Popcorn> _prevLevelPopcorns;
        public bool IsGameOver { get; private set; }
        public Button ActiveRetryButton { get; private set; }

        public void Awake()
        {
            _prevLevelPopcorns = new List<Popcorn>(GlobalConstants.MaxPopcorns);
            //High score
            if (PlayerPrefs.HasKey(GlobalConstants.HighScoreKey))
                HighScoreText.text = "Top " + PlayerPrefs.GetInt(GlobalConstants.HighScoreKey);
            else
                HighScoreText.gameObject.SetActive(false);
            //Event subscription
            LevelEvaluationManager.LevelFinished += (sender, args) => OnLevelFinished(args);
            // Runs after the pot is filled. The stove burns for StoveOnDuration, spawn regions are
            // hidden, detection starts on the active pot, and popping is delayed by PopDelay.
            PopcornManager.FinishedSpawning += (sender, args) =>
            {
                if (CurrentStove != null)
                {
                    CurrentStove.GasFire.TurnOn();
                    Invoke("TurnStoveOff", StoveOnDuration);
                }

                foreach (var region in ActivePot.SpawnRegions)
                {
                    region.gameObject.SetActive(false);
                }
                LevelEvaluationManager.BeginDetection(ActivePot);
                if(ActiveRetryButton != null)
                    ActiveRetryButton.gameObject.SetActive(true);
                Invoke("StartPopping", PopDelay);
            };
            // Ends with reason None, so GameOver fires and the score is saved, but OnGameOver
            // shows no panel before the Main scene loads.
            BackBtn.onClick.AddListener(() =>
            {
                Click.Instance.Play();
                EndGame(LevelOverReason.None);
                Application.LoadLevel("Main");
            });
            // The desktop button is used only if it is active in the scene; otherwise the mobile
            // one is used if active; otherwise ActiveRetryButton stays null, which every later use
            // checks. The chosen button stays hidden until spawning finishes.
            if (GameHelper.IsOnDesktopPlatform() && DesktopRetryBtn.gameObject.activeSelf)
            {
                ActiveRetryButton = DesktopRetryBtn;
                DesktopRetryBtn.onClick.AddListener(OnRetryClicked);
                MobileRetryBtn.gameObject.SetActive(false);
                DesktopRetryBtn.gameObject.SetActive(false);
            }
            else if (MobileRetryBtn.gameObject.activeSelf)
            {
                ActiveRetryButton = MobileRetryBtn;
                MobileRetryBtn.onClick.AddListener(OnRetryClicked);
                MobileRetryBtn.gameObject.SetActive(false);
                DesktopRetryBtn.gameObject.SetActive(false);
            }
            GameOver += (sender, args) => OnGameOver(args);
        }

        public virtual void Start()
        {
            WhiteCover.enabled = true;
            //Flash out
            DOTween.ToAlpha(() => WhiteCover.color, value => WhiteCover.color = value, 0, StartFlashDuration)
                .SetEase(Ease.OutQuad)
                .OnComplete(() => WhiteCover.gameObject.SetActive(false));
            // On the first call ActivePot is null, so the level is built at x 0.
            GoToNextLevel();
        }

        public void OnApplicationQuit()
        {
            EndGame(LevelOverReason.None);
        }

        protected virtual void GoToNextLevel()
        {
            PopcornPopper.StopPopping();
            foreach (var popcorn in PopcornManager.Popcorns)
            {
                popcorn.gameObject.tag = "Untagged";
            }
            if (ActivePot != null)
            {
                foreach (PotCover cover in ActivePot.PotCovers)
                {
                    if (cover != null)
                        cover.gameObject.tag = "Untagged";
                }
            }

            LevelEvaluationManager.Reset();
            // Later levels start one full screen width right of the camera. For example, camera at
            // 0 and width 10 give xStart 10.
            float xStart = ActivePot == null
                ? 0
                : Camera.main.transform.position.x + GlobalConstants.ScreenAreaInUnits.size.x;

            // Covers from the left edge of the current view to the right edge of the view centred
            // on xStart; the same numbers give -5 to 15.
            BackgroundManager.SetVisibilityRange(
                Camera.main.transform.position.x - GlobalConstants.ScreenAreaInUnits.size.x/2,
                xStart + GlobalConstants.ScreenAreaInUnits.size.x/2);
            CurrentStove = StoveManager.AddNewStove(xStart);
            if (ActivePot != null)
                _prevPots.Add(ActivePot);
            ActivePot = PotSpawner.SpawnNewPot(xStart);
            // Copied before PopcornManager.Reset so last level's popcorn can be destroyed once it
            // leaves the view.
            _prevLevelPopcorns.AddRange(PopcornManager.Popcorns);
            PopcornManager.Reset(ActivePot);
            // Runs both before the camera moves and again when it arrives, so objects left behind
            // by the move are also cleared.
            RemoveObjectsNotInSight();

            Camera.main.transform.DOMoveX(xStart, CameraTransitionDuration, false).SetEase(Ease.InOutQuad)
                .OnComplete(() =>
                {
                    RemoveObjectsNotInSight();
                    // Listeners hear of the new level only once the camera has arrived.
                    if (SwitchedToNewLevel != null)
                        SwitchedToNewLevel(this, EventArgs.Empty);
                });
        }

        protected virtual void OnLevelFinished(LevelResultEventArgs levelResultEventArgs)
        {
            // Once the game is over, a late level result is neither scored nor acted on.
            if (IsGameOver)
                return;
            if(ActiveRetryButton != null)
                ActiveRetryButton.gameObject.SetActive(false);
            // Scoring happens before either branch, so a lost level's points are already in
            // ScoreManager.Score when EndGame reads it.
            ScoreManager.EvaluateLevelScore(levelResultEventArgs);
            if (levelResultEventArgs.IsLevelWon)
                GoToNextLevel();
            else
            {
                EndGame(levelResultEventArgs.LevelOverReason);
            }
        }

        private void OnRetryClicked()
        {
            EndGame(LevelOverReason.Retry);
        }

        private void SubmitScore()
        {
            // Writes only when no best exists or the score is strictly higher; a tie keeps the
            // stored value.
            if (!PlayerPrefs.HasKey(GlobalConstants.HighScoreKey) ||
                PlayerPrefs.GetInt(GlobalConstants.HighScoreKey) < ScoreManager.Score)
            {
                PlayerPrefs.SetInt(GlobalConstants.HighScoreKey, ScoreManager.Score);
                PlayerPrefs.Save();
            }
        }

        private void OnGameOver(GameOverEventArgs args)
        {
            SubmitScore();
            // Reason None, from the back button or quitting, saves the score without showing the
            // panel.
            if (args.LevelOverReason != LevelOverReason.None && !GameOverPanel.gameObject.activeSelf)
                ShowGameOverPanel(args.LevelOverReason, args.Score, args.IsHighScore);
            if (ActivePot != null)
            {
                foreach (var popcornDetector in ActivePot.PopcornDetectors)
                {
                    popcornDetector.IsVerificationEnabled = false;
                }
            }
        }

        private void EndGame(LevelOverReason levelOverReason)
        {
            // Only the first call counts. If retry is pressed and the app then quits, GameOver is
            // raised once, with Retry.
            if (IsGameOver)
                return;
            IsGameOver = true;
            // Computed before GameOver fires, so the stored best is still the previous one when
            // SubmitScore runs in the handler.
            GameResult gameResult = GetGameResult();
            if (GameOver != null)
                GameOver(this, new GameOverEventArgs(gameResult.Score, gameResult.IsHighScore, levelOverReason));
        }

        private void ShowGameOverPanel(LevelOverReason overReason, int score, bool isHighscore)
        {
            if (!GameOverPanel.gameObject.activeSelf)
                GameOverPanel.Appear(overReason, score, isHighscore, ActiveRetryButton);
        }

        private GameResult GetGameResult()
        {
            GameResult gameResult;
            // Being flagged as a high score needs an existing stored best, so the very first
            // finished game is not flagged even though SubmitScore stores it.
            if (PlayerPrefs.HasKey(GlobalConstants.HighScoreKey) &&
                PlayerPrefs.GetInt(GlobalConstants.HighScoreKey) < ScoreManager.Score)
            {
                gameResult = new GameResult(ScoreManager.Score, true);
            }
            else
            {
                gameResult = new GameResult(ScoreManager.Score, false);
            }
            return gameResult;
        }

        private void TurnStoveOff()
        {
            if (CurrentStove != null)
                CurrentStove.GasFire.TurnOff();
        }

        private void StartPopping()
        {
            PopcornPopper.Pop(PopcornManager.Popcorns);
        }

        private void RemoveObjectsNotInSight()
        {
            // Bounds is a struct, so this moves a copy of the screen area onto the camera's x and
            // y.
            Bounds rect = GlobalConstants.ScreenAreaInUnits;
            rect.center = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y);
            //Remove pots
            List<Pot> potsToRemove = new List<Pot>(_prevPots.Count);
            foreach (Pot pot in _prevPots)
            {
                // Covers outside the view are destroyed even when their pot stays. A pot is
                // dropped only when none of its covers is in view and its own bounds miss the
                // view. Null entries are skipped.
                bool isEmpty = true;
                //Exclude if there are covers visible
                foreach (PotCover potCover in pot.PotCovers)
                {
                    if (potCover != null)
                    {
                        if (!rect.Contains(potCover.transform.position))
                            Destroy(potCover.gameObject);
                        else
                            isEmpty = false;
                    }
                }
                //Exclude if the pot is visible
                if (isEmpty && !rect.Intersects(pot.Bounds.bounds))
                {
                    potsToRemove.Add(pot);
                }
            }
            // Done after the scan, since _prevPots cannot change while enumerated.
            foreach (Pot pot in potsToRemove)
            {
                _prevPots.Remove(pot);
                Destroy(pot.gameObject);
            }

            // Each popcorn counts as a cube of PopcornSize centred on its position, and it is
            // destroyed once that cube lies fully outside the view.
            Bounds popRect = new Bounds(Vector3.zero, new Vector3(GlobalConstants.PopcornSize, GlobalConstants.PopcornSize, GlobalConstants.PopcornSize));
            //Remove popcorns
            List<Popcorn> popcornsToRemove = new List<Popcorn>(_prevLevelPopcorns.Count);
            foreach (Popcorn popcorn in _prevLevelPopcorns)
            {
                popRect.center = popcorn.transform.position;
                if (!rect.Intersects(popRect))
                    popcornsToRemove.Add(popcorn);
            }
            foreach (Popcorn popcorn in popcornsToRemove)
            {
                _prevLevelPopcorns.Remove(popcorn);
                Destroy(popcorn.gameObject);
            }
            popcornsToRemove.Clear();
        }
    }
}
