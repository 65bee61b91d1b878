/*
 * Holds the score and a perfect-fill multiplier, and raises an event whenever either value
 * changes. A won level adds the multiplier to the score, first raising it by one when nothing
 * spilled and no pot cover moved. Any increase in spilled objects resets the multiplier to 1.
 */
using System;
using System.Linq;
using UnityEngine;
using Assets.Scripts.General;

namespace Assets.Scripts.Game
{
    internal class ScoreManager : MonoBehaviour
    {
        private int _multiplier = 1;

        public LevelEvaluationManager LevelEvaluationManager;
        public PotCoverPosTracker PotCoverPosTracker;

        private int _score;

        public int Multiplier
        {
            get { return _multiplier; }
            set
            {
                // Events fire only on a real change and after the field is updated, so handlers
                // that read Multiplier see the new value.
                if (_multiplier != value)
                {
                    int previousValue = _multiplier;
                    _multiplier = value;

                    if (MultiplierChanged != null)
                        MultiplierChanged(this, new ValueChangedEventArgs(previousValue, _multiplier));
                }
            }
        }

        public int Score
        {
            get { return _score; }
            set
            {
                if (_score != value)
                {
                    int lastValue = _score;
                    _score = value;

                    if (ScoreChanged != null)
                        ScoreChanged(this, new ValueChangedEventArgs(lastValue, _score));
                }
            }
        }


        public event EventHandler<ValueChangedEventArgs> MultiplierChanged;
        public event EventHandler<ValueChangedEventArgs> ScoreChanged;

        public void Awake()
        {
            LevelEvaluationManager.SpilledObjectsCountChanged += (sender, args) =>
            {
                if (args.NewValue > args.PreviousValue)
                {
                    Multiplier = 1;
                }
            };
        }

        public void EvaluateLevelScore(LevelResultEventArgs args)
        {
            if (args.IsLevelWon)
            {
                // The multiplier rises before scoring and is capped at 9. At 2, a perfect win
                // makes it 3 and adds 3 points.
                if (DidPotFillPerfectly() && Multiplier < 9)
                {
                    Multiplier++;
                }

                Score += Multiplier;
            }
        }

        private bool DidPotFillPerfectly()
        {
            if (LevelEvaluationManager.SpilledPopcorns > 0)
                return false;

            // Measures each cover's distance from the position PotCoverPosTracker stored at the
            // level switch. If no covers are recorded, All returns true, so only spilling decides.
            bool notMoved =
                PotCoverPosTracker.PotCoversOriginalPosition.All(
                    coverPos =>
                        (coverPos.PotCover.transform.position - coverPos.OriginalPosition).magnitude <
                        GlobalConstants.PotCoverMovementThreshold);

            if (notMoved)
                return true;

            return false;
        }
    }
}
