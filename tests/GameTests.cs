/*
 * Plays levels end to end through the World and Engine helpers. Each test launches the app, enters
 * the game scene with World.Play, then drives pours, spills, presses and simulated time before
 * checking the GameManager, the on-screen texts and the saved or submitted score. Several tests
 * reach straight into the managers (ScoreManager.Score, the PotSpawner pools,
 * LevelEvaluationManager, a pot prefab) to set up states that play would take long to reach. Order
 * matters inside a test: Launch comes before Play, and each pour is followed by Run, RunUntil or
 * Step so the simulated physics and timers can act. Every test ends by calling World.NoErrors.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.General;
using GameJolt.API;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Playing a level, the game over and the online score.</summary>
    public class GameTests
    {
        /// <summary>
        /// Call this before any play. The list then records each GameOver raised afterwards, in
        /// order. Tests compare it to a one-element array, which shows the game ended exactly once
        /// and for which reason.
        /// </summary>
        private static List<LevelOverReason> WatchGameOver(GameManager game)
        {
            var reasons = new List<LevelOverReason>();
            game.GameOver += (sender, args) => reasons.Add(args.LevelOverReason);
            return reasons;
        }

        [Fact]
        public void AFilledPotWinsScoresAndTheNextLevelHasANewStoveAndPot()
        {
            World.Launch();
            GameManager game = World.Play();
            Pot firstPot = game.ActivePot;

            // Fifteen seconds of simulated time after a pour across the pot is what these tests
            // allow for the fill to be judged and the next level to be set up.
            World.PourAcross();
            World.Run(15);

            Assert.False(game.IsGameOver);
            // A perfect fill raises the multiplier to 2 before it is added.
            Assert.Equal(2, game.ScoreManager.Score);
            Assert.Equal("2", World.Text("ScoreCounter").text);
            // After the win, the camera and the new pot are both expected at an x equal to the
            // screen area's width, to three decimals. A second Stove exists for the new level.
            float screenWidth = GlobalConstants.ScreenAreaInUnits.size.x;
            Assert.Equal(screenWidth, Camera.main.transform.position.x, 3);
            Assert.NotSame(firstPot, game.ActivePot);
            Assert.Equal(screenWidth, game.ActivePot.transform.position.x, 3);
            Assert.Equal(2, Object.FindObjectsOfType<Stove>().Length);
            World.NoErrors();
        }

        [Fact]
        public void PouringInOneSpotLosesForWantOfPopcornThenAPressRetriesAndBackReturnsToMain()
        {
            World.Launch();
            GameManager game = World.Play();
            List<LevelOverReason> reasons = WatchGameOver(game);
            // Baseline count, so that only the submission made by this game over is measured.
            int submitted = Scores.Submitted.Count;

            World.PourInOneSpot();
            World.RunUntil(() => game.IsGameOver);

            Assert.Equal(new[] { LevelOverReason.InsuffiecentPopcorn }, reasons);
            Assert.Equal("Not enough popcorn", World.Text("Footer").text);
            // One game over adds exactly one submitted score, and the log line shows the
            // submission succeeded.
            Assert.Equal(submitted + 1, Scores.Submitted.Count);
            Assert.Contains("Score Add Successful.", World.Lines);
            // The footer first names the reason. Five seconds later it has switched to the retry
            // prompt.
            World.Run(5);
            Assert.Equal("press anywhere to retry", World.Text("Footer").text);

            // A press and release anywhere on the screen retries. A new GameManager replaces the
            // old one while the loaded scene stays "Game".
            Engine.PointerDown(new Vector2(540, 300));
            World.Step();
            Engine.PointerUp();
            Assert.NotSame(game, World.Find<GameManager>());
            Assert.Equal("Game", Application.loadedLevelName);

            // Back returns to Main. The high score still reads 0 because nothing was scored.
            World.Click("BackBtn");
            Assert.Equal("Main", Application.loadedLevelName);
            Assert.Equal("High Score: 0", World.Text("HighScoreText").text);
            World.NoErrors();
        }

        [Fact]
        public void TouchPoursAsTheMouseDoes()
        {
            World.Launch(mobile: true);
            GameManager game = World.Play();
            // On mobile, the game's active retry button is the mobile one.
            Assert.Same(game.MobileRetryBtn, game.ActiveRetryButton);

            // The same pour as the desktop win gives the same score of 2, so touch input drives
            // the pour just as the mouse does.
            World.PourAcross();
            World.Run(15);

            Assert.Equal(2, game.ScoreManager.Score);
            World.NoErrors();
        }

        [Fact]
        public void ThreeSpillsThroughTheTopLoseForWasteAndLightTheCrosses()
        {
            World.Launch();
            GameManager game = World.Play();
            List<LevelOverReason> reasons = WatchGameOver(game);
            World.PourAcross();
            // After 0.6 seconds, World.DetectedPopcorns must hold at least four popcorns, because
            // indexes 0 to 3 are spilled below.
            World.Run(0.6f);
            List<Popcorn> detected = World.DetectedPopcorns();
            var crosses = Object.FindObjectsOfType<Cross>();

            // A popcorn that falls out through the bottom of a detector is not waste.
            World.Spill(detected[0], throughTop: false);
            Assert.Equal(0, game.LevelEvaluationManager.SpilledPopcorns);

            // Two spills through the top count as waste. They light the first two of the three
            // crosses in the order FindObjectsOfType returned them, and no game over has happened
            // yet.
            World.Spill(detected[1]);
            World.Spill(detected[2]);
            Assert.Equal(2, game.LevelEvaluationManager.SpilledPopcorns);
            Assert.Equal(new[] { true, true, false }, crosses.Select(c => c.IsOn));
            Assert.Empty(reasons);

            // The third spill through the top ends the level. GameOver is only seen after one more
            // Step.
            World.Spill(detected[3]);
            World.Step();
            Assert.Equal(new[] { LevelOverReason.PopcornOverflow }, reasons);
            Assert.Equal("Too much waste", World.Text("Footer").text);
            World.NoErrors();
        }

        [Fact]
        public void ADetectionTimeoutEndsTheGameAndThePanelShowsIt()
        {
            World.Launch();
            // Passing burnt: true makes the poured kernels burnt.
            GameManager game = World.Play(burnt: true);
            List<LevelOverReason> reasons = WatchGameOver(game);

            // A burnt kernel never pops, so no stalemate is found and the detection time runs out.
            World.PourInOneSpot();
            // Confirms that the pour really produced burnt kernels before the test waits for the
            // game over.
            Assert.Contains(World.Find<PopcornManager>().Popcorns, p => p.Type == PopcornType.Burnt);
            World.RunUntil(() => game.IsGameOver);

            Assert.Equal(new[] { LevelOverReason.Timeout }, reasons);
            // A timeout shows the same footer text as too little popcorn.
            Assert.Equal("Not enough popcorn", World.Text("Footer").text);
            World.NoErrors();
        }

        [Fact]
        public void RetryAndBackEndTheGameOnceSaveTheHighScoreAndSubmitItOnce()
        {
            // The saved high score of 1 is below the 2 that the first win scores, so this run sets
            // a new high score.
            World.Launch(highScore: 1);
            GameManager game = World.Play();
            List<LevelOverReason> reasons = WatchGameOver(game);
            int submitted = Scores.Submitted.Count;
            World.PourAcross();
            World.Run(15);

            // Retry is pressed in the middle of a second level. That ends the game with Retry, not
            // with a fill result.
            World.PourAcross();
            World.Click("DesktopRetryBtn");
            World.Run(1);
            Assert.Equal(new[] { LevelOverReason.Retry }, reasons);
            Assert.Equal("New High Score!", World.Text("Header").text);
            Assert.Equal("press anywhere to retry", World.Text("Footer").text);
            // The new high score is saved as 2 by the time the retry panel shows.
            Assert.Equal(2, PlayerPrefs.GetInt(GlobalConstants.HighScoreKey));

            World.Click("BackBtn");
            // Back after that game over raises no second GameOver and submits no second score.
            Assert.Single(reasons);
            Assert.Equal(submitted + 1, Scores.Submitted.Count);
            Assert.Equal("High Score: 2", World.Text("HighScoreText").text);
            World.NoErrors();
        }

        [Fact]
        public void ALowerScoreKeepsTheSavedHighScoreAndRatesTheGame()
        {
            World.Launch(highScore: 50);
            GameManager game = World.Play();
            // The score is set directly to 12, below the saved 50. A one-spot pour then ends the
            // level without changing the saved high score, and the header rates the run instead of
            // announcing a record.
            game.ScoreManager.Score = 12;

            World.PourInOneSpot();
            World.Run(5);

            Assert.Equal(50, PlayerPrefs.GetInt(GlobalConstants.HighScoreKey));
            Assert.Equal("Great Score!", World.Text("Header").text);
            World.NoErrors();
        }

        [Fact]
        public void PotsUnlockAtTheScoresThatThePotSpawnerSets()
        {
            World.Launch();
            GameManager game = World.Play();
            PotSpawner spawner = game.PotSpawner;
            // Two copies of the first pool pot are appended to the unlockables. Trace: at score 9
            // the pool stays at 1; at 10 it gains the existing unlockable, a ResizablePot; at 22
            // it crosses 16 and 22 and gains both copies, giving 4 pots and an empty unlockable
            // list.
            spawner.UnlockablePots.Add(spawner.SelectionPool[0]);
            spawner.UnlockablePots.Add(spawner.SelectionPool[0]);

            game.ScoreManager.Score = 9;
            Assert.Single(spawner.SelectionPool);
            game.ScoreManager.Score = 10;
            Assert.Equal(2, spawner.SelectionPool.Count);
            Assert.IsType<ResizablePot>(spawner.SelectionPool[1]);
            // One change can cross several thresholds: 16 and 22.
            game.ScoreManager.Score = 22;
            Assert.Equal(4, spawner.SelectionPool.Count);
            Assert.Empty(spawner.UnlockablePots);
            World.NoErrors();
        }

        [Fact]
        public void AnUnlockedResizablePotIsSizedAndStillWins()
        {
            World.Launch();
            GameManager game = World.Play();
            // The pool is left holding only the first unlockable, so the pot spawned for the next
            // level must be a ResizablePot.
            game.PotSpawner.SelectionPool.Clear();
            game.PotSpawner.SelectionPool.Add(game.PotSpawner.UnlockablePots[0]);
            World.PourAcross();
            World.Run(15);

            var pot = Assert.IsType<ResizablePot>(game.ActivePot);
            // Its height must lie between MinPotHeight (less 0.01) and 8.4 plus 1, and its bottom
            // must rest at y 0.
            Assert.InRange(pot.Bounds.bounds.size.y, GlobalConstants.MinPotHeight - 0.01f, 8.4f + 1f);
            Assert.Equal(0, pot.Bounds.bounds.min.y, 2);
            // A win in the resized pot pushes the total above the 2 from the first level.
            World.PourAcross();
            World.Run(15);
            Assert.True(game.ScoreManager.Score > 2);
            World.NoErrors();
        }

        [Fact]
        public void TheStabilityCheckSlowsDownAfterACoverMovesOrAPopcornLeavesAndTheFillIsNotPerfect()
        {
            World.Launch();
            GameManager game = World.Play();
            LevelEvaluationManager evaluation = game.LevelEvaluationManager;
            World.PourAcross();
            // The test steps one frame at a time until the check begins. At that point the
            // stability time scale is still 1.
            while (evaluation.State != LevelStateManagerState.CheckingStability)
                World.Step();
            Assert.Equal(1f, evaluation.StabilityTimeScale);

            // Moving a cover half a unit sideways drops the time scale to SlowDownFactor.
            game.ActivePot.PotCovers[0].transform.position += new Vector3(0.5f, 0, 0);
            World.Step();
            Assert.Equal(evaluation.SlowDownFactor, evaluation.StabilityTimeScale);

            // That fill is not perfect: it adds 1 to the score and leaves the multiplier at 1.
            World.Run(15);
            Assert.Equal(1, game.ScoreManager.Multiplier);
            Assert.Equal(1, game.ScoreManager.Score);

            // A popcorn that leaves the pot through the top slows it down too.
            World.PourAcross();
            while (evaluation.State != LevelStateManagerState.CheckingStability)
                World.Step();
            // Lifting a detected popcorn by one unit makes it leave the pot through the top.
            World.DetectedPopcorns()[0].transform.position += new Vector3(0, 1, 0);
            World.Step();
            Assert.Equal(evaluation.SlowDownFactor, evaluation.StabilityTimeScale);
            World.NoErrors();
        }

        [Fact]
        public void ASpillResetsTheMultiplierWhichIsCappedAtNine()
        {
            World.Launch();
            GameManager game = World.Play();
            ScoreManager score = game.ScoreManager;
            // Trace of the cap: with the multiplier at 9, a won level keeps it at 9 and adds 9 to
            // the score, from 0 to 9.
            score.Multiplier = 9;
            score.EvaluateLevelScore(new LevelResultEventArgs(true, LevelOverReason.None));
            Assert.Equal(9, score.Multiplier);
            Assert.Equal(9, score.Score);

            World.PourAcross();
            World.Run(0.6f);
            // A single spill through the top drops the multiplier back to 1.
            World.Spill(World.DetectedPopcorns()[0]);
            Assert.Equal(1, score.Multiplier);
            World.NoErrors();
        }

        [Fact]
        public void FewerThanTenKernelsLetThePlayerPressAgain()
        {
            World.Launch();
            GameManager game = World.Play();
            // A 0.1 second pour in one spot leaves evaluation Uninitialized, so the level stays
            // open. The next full pour still scores 2.
            World.PourInOneSpot(0.1f);
            World.Run(3);
            Assert.Equal(LevelStateManagerState.Uninitialized, game.LevelEvaluationManager.State);

            World.PourAcross();
            World.Run(15);
            Assert.Equal(2, game.ScoreManager.Score);
            World.NoErrors();
        }
    
        [Fact]
        public void ContactsPlayEachHitSoundOnceAndIgnoreSoftOnes()
        {
            World.Launch();
            GameManager game = World.Play();
            PotCover cover = game.ActivePot.PotCovers[0];
            var table = World.Find<SpillDetector>().GetComponent<Collider2D>();
            var coverSound = cover.GetComponent<AudioSource>();

            // A contact with a relative velocity of 0.5 plays no sound. One of 3 plays the cover's
            // sound. After Stop, a second hit of 3 stays silent, so each sound plays at most once.
            cover.OnCollisionEnter2D(new Collision2D(table, new Vector2(0, 0.5f)));
            Assert.False(coverSound.isPlaying);
            cover.OnCollisionEnter2D(new Collision2D(table, new Vector2(0, 3)));
            Assert.True(coverSound.isPlaying);
            coverSound.Stop();
            cover.OnCollisionEnter2D(new Collision2D(table, new Vector2(0, 3)));
            Assert.False(coverSound.isPlaying);

            // A popcorn stays silent for its first two seconds.
            World.PourAcross();
            World.Run(1.2f);
            var popcornHit = World.Find<PopcornManager>().Popcorns[0].GetComponent<PopcornHitAudio>();
            popcornHit.OnCollisionEnter2D(new Collision2D(table, new Vector2(0, 3)));
            Assert.True(popcornHit.TableHitAudioSource.isPlaying);
            popcornHit.TableHitAudioSource.Stop();
            popcornHit.OnCollisionEnter2D(new Collision2D(table, new Vector2(0, 3)));
            Assert.False(popcornHit.TableHitAudioSource.isPlaying);

            // A kernel rings on the pot body once, though Unity sends collisions to a disabled script.
            var potBody = game.ActivePot.GetComponentsInChildren<BoxCollider2D>().First(c => c.CompareTag("PotBody"));
            // The second popcorn is used here, after the first was used for the table hit.
            var kernelHit = World.Find<PopcornManager>().Popcorns[1].GetComponent<KernelHitAudio>();
            kernelHit.OnCollisionEnter2D(new Collision2D(potBody, new Vector2(0, 3)));
            Assert.True(kernelHit.MetalHitAudioSource.isPlaying);
            kernelHit.MetalHitAudioSource.Stop();
            World.Run(0.1f);
            kernelHit.OnCollisionEnter2D(new Collision2D(potBody, new Vector2(0, 3)));
            Assert.False(kernelHit.MetalHitAudioSource.isPlaying);
            World.NoErrors();
        }

        [Fact]
        public void AResetSoonAfterTheFillLeavesTheSpillDetectorsOnAndTheBackgroundFollowsAnyJump()
        {
            World.Launch();
            GameManager game = World.Play();
            World.PourAcross();
            // Right after the pour, evaluation is AwaitingDetection.
            Assert.Equal(LevelStateManagerState.AwaitingDetection, game.LevelEvaluationManager.State);

            // A reset at this point, followed by a second of time, must still leave a
            // SpillDetector in the scene.
            game.LevelEvaluationManager.Reset();
            World.Run(1);
            Assert.True(World.Find<SpillDetector>() != null);

            // A range past every tile still gets covered from end to end.
            game.BackgroundManager.SetVisibilityRange(100, 110);
            // Both ends of the range are checked: one tile must span x 100 and one must span x
            // 110.
            var tiles = game.BackgroundManager.GetComponentsInChildren<BoxCollider2D>();
            Assert.Contains(tiles, t => t.bounds.min.x <= 100 && t.bounds.max.x >= 100);
            Assert.Contains(tiles, t => t.bounds.min.x <= 110 && t.bounds.max.x >= 110);
            World.NoErrors();
        }

        [Fact]
        public void ASpawnedPotKeepsItsOwnMinimumScaleAndItsScaledDetectorLineIsCoveredWhole()
        {
            World.Launch();
            GameManager game = World.Play();
            // These edits change the prefab itself, so every pot spawned afterwards inherits them.
            // The generator stretched to x scale 2 with a 0.9-wide collider makes a detector line
            // about 1.8 units wide at unit pot scale.
            Pot prefab = game.PotSpawner.SelectionPool[0];
            prefab.MinScaleMultiplier = 0.9f;
            PopcornDetectorGenerator generator = prefab.PopcornDetectorGenerators[0];
            generator.transform.localScale = new Vector3(2, 1, 1);
            generator.GetComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.5f);

            // Ten pots are spawned at x 20 to 200. Each pot's SizeScaler must stay within 0.9 to
            // 1, and its detectors together must start within 0.1 of the line's left end and end
            // within 0.1 of its right end, never beyond it.
            for (int i = 1; i <= 10; i++)
            {
                Pot pot = game.PotSpawner.SpawnNewPot(20 * i);
                Assert.InRange(pot.SizeScaler, 0.9f, 1f);
                Bounds line = pot.PopcornDetectorGenerators[0].GetComponent<BoxCollider2D>().bounds;
                var detectors = pot.PopcornDetectors.Select(d => d.GetComponent<BoxCollider2D>().bounds).ToList();
                Assert.InRange(detectors.Min(d => d.min.x), line.min.x, line.min.x + 0.1f);
                Assert.InRange(detectors.Max(d => d.max.x), line.max.x - 0.1f, line.max.x);
            }
            World.NoErrors();
        }
    }
}
