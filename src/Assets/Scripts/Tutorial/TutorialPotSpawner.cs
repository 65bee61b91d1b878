/*
 * Tutorial pot spawner that ignores the passed height and scale limits, returning fixed inspector
 * values so each pot is identical.
 */
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.Tutorial
{
    internal class TutorialPotSpawner : PotSpawner
    {
        public float PotHeight = 5;
        [Range(0, 1)]
        public float PotScaler = .5f;

        protected override float GetPotHeight(float maxPotHeight)
        {
            return PotHeight;
        }

        protected override float GetPotScaler(float minScale)
        {
            return PotScaler;
        }
    }
}
