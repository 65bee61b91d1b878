/*
 * Immutable pair of a final score and whether it set a high score.
 */
namespace Assets.Scripts.Game
{
	internal class GameResult
	{
		public GameResult (int score, bool isHighScore)
		{
			Score = score;
			IsHighScore = isHighScore;
		}

		public int Score { get; private set; }

		public bool IsHighScore { get; private set; }
	}
}
