/*
 * Holds a pot, one of its covers and a saved position. All three are set only through the
 * constructor and are read-only from outside.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class PotCoverOriginalPosition
    {
        public PotCoverOriginalPosition(Pot pot, PotCover potCover, Vector3 originalPosition)
        {
            Pot = pot;
            PotCover = potCover;
            OriginalPosition = originalPosition;
        }

        public Pot Pot { get; private set; }

        public PotCover PotCover { get; private set; }

        public Vector3 OriginalPosition { get; private set; }
    }
}
