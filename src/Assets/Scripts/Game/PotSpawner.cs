/*
 * Creates each level's pot from a pool of prefabs, scales it to fit a box MaxPotHeight tall
 * standing on y = 0, and grows the pool as the score rises. SpawnNewPot picks a prefab other than
 * the last one, applies a random scale and, for resizable pots, a random height, then lifts the
 * pot onto the ground line.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.General;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game
{
    internal class PotSpawner : MonoBehaviour
    {
        public ScoreManager ScoreManager;
        public int UnlockStart = 10;
        public int UnlockInterval = 6;

        public List<Pot> SelectionPool;
        public List<Pot> UnlockablePots;

        public float MaxPotHeight = 8.4f;

        private Bounds _potBounds;
        private int _unlockedPots;

        public void Awake()
        {
            ScoreManager.ScoreChanged += ScoreManagerOnScoreChanged;
        }

        public void OnDrawGizmos()
        {
            Gizmos.color = Color.red;

            Gizmos.DrawWireCube(_potBounds.center, _potBounds.size);
        }

        /// <summary>
        /// This field is static, so every spawner shares the last pick and it survives scene
        /// reloads. Unlocked pots are appended to the pool, so an old index still names the same
        /// prefab.
        /// </summary>
        private static int _lastSpawnedPotIndex = -1;

        public Pot SpawnNewPot(float xPos)
        {
            Pot pot;

            if (SelectionPool.Count == 1)
            {
                pot =
                    Instantiate(SelectionPool[0],
                        new Vector3(xPos, 0f, 0f),
                        Quaternion.identity) as Pot;
            }
            else
            {
                int randomPotIndex;
                // Rerolls until the index differs from the previous spawn, so with two or more
                // prefabs the same one never appears twice in a row.
                do
                {
                    randomPotIndex = Random.Range(0, SelectionPool.Count);
                } while (randomPotIndex == _lastSpawnedPotIndex);

                pot =
                    Instantiate(SelectionPool[randomPotIndex],
                        new Vector3(xPos, 0f, 0f), Quaternion.identity) as Pot;

                _lastSpawnedPotIndex = randomPotIndex;
            }


            // Width is capped at 0.5625 times the height. With MaxPotHeight 8.4 that gives 4.725
            // units, or the screen width if that is smaller.
            _potBounds = new Bounds
            {
                size = new Vector3(
                    Mathf.Min(GlobalConstants.ScreenAreaInUnits.size.x, 0.5625f*MaxPotHeight), MaxPotHeight)
            };

            _potBounds.center = new Vector3(0f,
                Camera.main.orthographicSize - Camera.main.transform.position.y + _potBounds.size.y*0.5f);

            _potBounds.center = new Vector3(0f, _potBounds.size.y*0.5f, 0f);

            float minScale = Mathf.Max(GlobalConstants.MinPotScale, GetPotScaler(pot.MinScaleMultiplier));
            // Fits the pot by its tighter axis, then shrinks it by minScale. For example, a 2 by 3
            // unit pot in a 4.725 by 8.4 box gets min(2.3625, 2.8) = 2.3625 before the shrink.
            float potScaler =
                minScale*
                Math.Min(_potBounds.size.x/pot.Bounds.size.x,
                    _potBounds.size.y/pot.Bounds.size.y);

            pot.Initialize(new Vector3(potScaler, potScaler, 1f), minScale);

            var resizablePot = pot as ResizablePot;
            if (resizablePot != null)
            {
                resizablePot.SetHeight(Mathf.Max(GlobalConstants.MinPotHeight, GetPotHeight(_potBounds.size.y)));
            }

            // Sets y to half the scaled height minus the scaled bounds offset, so the bottom of
            // the pot's bounds rests on y = 0.
            pot.transform.position = new Vector3(pot.transform.position.x,
                pot.Bounds.size.y*pot.transform.localScale.y/2f - pot.Bounds.offset.y*pot.transform.localScale.y, 0f);

            return pot;
        }

        protected virtual float GetPotHeight(float maxPotHeight)
        {
            return Random.Range(GlobalConstants.MinPotHeight, maxPotHeight);
        }

        protected virtual float GetPotScaler(float minScale)
        {
            minScale = Mathf.Max(minScale, GlobalConstants.MinPotScale);
            // The result lies between the clamped minimum (capped at 1) and 1, so this factor
            // never enlarges the pot beyond its fitted size.
            return Random.Range(Math.Min(minScale, 1f), 1f);
        }

        private void ScoreManagerOnScoreChanged(object sender, ValueChangedEventArgs valueChangedEventArgs)
        {
            // Unlocks one pot each time the score reaches UnlockStart plus a multiple of
            // UnlockInterval. With 10 and 6, pots unlock at 10 and 16, and a jump from 9 to 17
            // unlocks two pots in one call.
            while (ScoreManager.Score >= UnlockStart &&
                   ScoreManager.Score - UnlockStart - _unlockedPots*UnlockInterval >= 0 && UnlockablePots.Count > 0)
            {
                SelectionPool.Add(UnlockablePots[0]);
                UnlockablePots.RemoveAt(0);

                _unlockedPots++;
            }
        }
    }
}
