/*
 * Submits the final score to the Game Jolt score API when a game ends. After each scene load it
 * unsubscribes from the previous GameManager, and for scene index 1 only it finds the new one and
 * listens for GameOver.
 */
using Assets.Scripts.Game;
using GameJolt.API;
using UnityEngine;

namespace Assets.Scripts.General
{
    class GameJoltScoreSubmitter : MonoBehaviour
    {
        private GameManager _gameManager;

        public void OnLevelWasLoaded(int level)
        {
            if (_gameManager != null)
            {
                _gameManager.GameOver -= GameManagerOnGameOver;
            }

            if (level == 1)
            {
                _gameManager = FindObjectOfType<GameManager>();
                _gameManager.GameOver += GameManagerOnGameOver;
            }
        }

        private void GameManagerOnGameOver(object sender, GameOverEventArgs gameOverEventArgs)
        {
            int scoreValue = gameOverEventArgs.Score;
            string text = string.Format("{0} points", scoreValue);
            const int tableId = 0;
            const string extraData = "";

            // Sends the score with the label "N points", for example "42 points", and logs whether
            // the add succeeded.
            Scores.Add(scoreValue, text, tableId, extraData,
                success => Debug.Log(string.Format("Score Add {0}.", success ? "Successful" : "Failed")));
        }
    }
}
