/*
 * Turns trigger entries into events: popcorn raises SpilledPopcornDetected and a pot cover raises
 * PotCoverDetected. The popcorn check comes first. When an event has no subscribers, the entry is
 * dropped silently.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Game
{
    class SpillDetector : MonoBehaviour
    {
        public event EventHandler<SpillDetectionEventArgs> SpilledPopcornDetected;
        public event EventHandler<SpillDetectionEventArgs> PotCoverDetected;

        public void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Popcorn") && SpilledPopcornDetected != null)
            {
                SpilledPopcornDetected(this, new SpillDetectionEventArgs(other.gameObject));
            }
            else if (other.gameObject.CompareTag("PotCover") && PotCoverDetected != null)
            {
                PotCoverDetected(this, new SpillDetectionEventArgs(other.gameObject));
            }
        }
    }
}
