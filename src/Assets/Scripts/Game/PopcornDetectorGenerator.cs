/*
 * Splits this object's BoxCollider2D width into a row of PopcornDetector instances.
 * GenerateDetectors spawns the row next to this object, under the same parent, with evenly spaced
 * centres, and returns the new detectors to its caller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class PopcornDetectorGenerator : MonoBehaviour
    {
        public PopcornDetector PopcornDetectorPrefab;
        private BoxCollider2D _detectorCollider;

        public List<PopcornDetector> GenerateDetectors() {
            _detectorCollider = GetComponent<BoxCollider2D>();
            // The count is the collider's world width rounded to the nearest whole number and kept
            // at least 1. For example, size 3.6 at lossy scale 1 gives 4 detectors.
            var numberOfDetectors = Mathf.RoundToInt(Mathf.Max(_detectorCollider.size.x * transform.lossyScale.x, 1));
            // Width is in the parent's units, where the detectors are placed: the collider's size
            // times this object's own scale.
            var lineWidth = _detectorCollider.size.x * transform.localScale.x;
            var widthOfEach = lineWidth / numberOfDetectors;
            var detectors = new List<PopcornDetector>(numberOfDetectors);


            for (int i = 0; i < numberOfDetectors; i++)
            {
                var newDetector = Instantiate(PopcornDetectorPrefab);
                newDetector.transform.SetParent(transform.parent);
                newDetector.transform.localScale = Vector3.one;
                // Each collider is 90% of its slot, which leaves small gaps between neighbours.
                newDetector.GetComponent<BoxCollider2D>().size = new Vector2(widthOfEach*0.9f, 1);
                // Slot centres run from the left edge plus half a slot. For example, width 4 with
                // 4 detectors gives offsets -1.5, -0.5, 0.5 and 1.5 around this object's x.
                newDetector.transform.localPosition = new Vector3(_detectorCollider.transform.localPosition.x + (-lineWidth / 2) + ((i + 1) * widthOfEach) - widthOfEach * 0.5f,
                    transform.localPosition.y,
                    newDetector.transform.localPosition.z);

                detectors.Add(newDetector);
            }

            return detectors;
        }




    }
}
