/*
 * Sets up a pot. Awake caches its bounds and cover children, and collects child colliders tagged
 * SpawnRegion. If no touch region is assigned, it picks the first collected region containing
 * SpawnPoint. Initialize applies scale and a size factor. On its first call it builds detectors
 * from the listed generators; later calls re-read detectors found in this pot's children.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class Pot : MonoBehaviour
    {
        public float SizeScaler { get; private set; }
        public Transform SpawnPoint;
        public Collider2D TouchSpawnRegion;
        public BoxCollider2D Bounds { get; private set; }
        public List<PotCover> PotCovers { get; private set; }
        public List<PopcornDetectorGenerator> PopcornDetectorGenerators;

        public List<PopcornDetector> PopcornDetectors { get; private set; }
        public List<Collider2D> SpawnRegions { get; private set; }

        [Range(0, 1)]
        public float MinScaleMultiplier = .5f;
        public bool IsGiantPopcornAllowed = true;
        public void Awake()
        {
            Bounds = GetComponent<BoxCollider2D>();

            PotCovers = GetComponentsInChildren<PotCover>().ToList();

            var colliders = GetComponentsInChildren<Collider2D>().ToList();

            SpawnRegions = new List<Collider2D>(3);
            foreach (var coll in colliders)
            {
                if (coll.gameObject.CompareTag("SpawnRegion"))
                {
                    SpawnRegions.Add(coll);
                }
            }


            // If no region contains the spawn point, TouchSpawnRegion stays null.
            if (TouchSpawnRegion == null) {
                foreach (var region in SpawnRegions) {
                    if (region.OverlapPoint(SpawnPoint.position)) {
                        TouchSpawnRegion = region;
                        break;
                    }
                }
            }
            
        }
        
        public void Initialize(Vector3 localScale, float sizeScaler)
        {
            SizeScaler = sizeScaler;
            // Scale is set before generating because each generator sizes its detector count from
            // its world scale.
            transform.localScale = localScale;

            // Only the first call generates detectors, which avoids duplicate rows.
            if (PopcornDetectors == null) {
                PopcornDetectors = new List<PopcornDetector>(10);

                foreach (var generator in PopcornDetectorGenerators) {
                    PopcornDetectors.AddRange(generator.GenerateDetectors());
                }
            } else {
                // Later calls rebuild the list from PopcornDetector components found in this pot's
                // children.
                PopcornDetectors = GetComponentsInChildren<PopcornDetector>().ToList();
            }

        }

    }
}
