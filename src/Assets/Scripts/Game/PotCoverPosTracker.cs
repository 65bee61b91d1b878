/*
 * Records the world position of each cover of the active pot at the start of every level.
 * ScoreManager later compares against these positions to tell whether any cover moved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    internal class PotCoverPosTracker : MonoBehaviour
    {
        public GameManager GameManager;

        public List<PotCoverOriginalPosition> PotCoversOriginalPosition { get; private set; }

        public void Awake()
        {
            PotCoversOriginalPosition = new List<PotCoverOriginalPosition>(3);

            GameManager.SwitchedToNewLevel += GameManagerOnSwitchedToNewLevel;
        }

        private void GameManagerOnSwitchedToNewLevel(object sender, EventArgs eventArgs)
        {
            // Clearing first keeps covers of the previous level's pot out of the comparison.
            PotCoversOriginalPosition.Clear();

            foreach (PotCover cover in GameManager.ActivePot.PotCovers)
                PotCoversOriginalPosition.Add(new PotCoverOriginalPosition(GameManager.ActivePot, cover, cover.transform.position));
        }
    }
}
