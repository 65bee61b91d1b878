/*
 * Data raised with GameManager.GameOver: the final score, whether it beat an existing stored best,
 * and why play ended. It cannot be changed after construction.
 */
using System;

namespace Assets.Scripts.Game
{
    internal class GameOverEventArgs : EventArgs
    {
        public GameOverEventArgs(int score, bool isHighScore, LevelOverReason levelOverReason)
        {
            Score = score;
            LevelOverReason = levelOverReason;
            IsHighScore = isHighScore;
        }

        public LevelOverReason LevelOverReason { get; private set; }
        public int Score { get; private set; }
        public bool IsHighScore { get; private set; }
    }
}
