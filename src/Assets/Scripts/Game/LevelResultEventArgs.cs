/*
 * Carries the outcome LevelEvaluationManager sends with LevelFinished: whether the level was won
 * and, for a loss, why it ended.
 */
using System;

namespace Assets.Scripts.Game
{
    internal class LevelResultEventArgs : EventArgs
    {
        public LevelResultEventArgs(bool isLevelWon, LevelOverReason levelOverReason)
        {
            IsLevelWon = isLevelWon;
            LevelOverReason = levelOverReason;

        }
        public bool IsLevelWon { get; private set; }
        public LevelOverReason LevelOverReason { get; private set; }
    }
}
