/*
 * Confirms that a popcorn rests inside a detector zone. Trigger callbacks keep a list of popcorns
 * currently inside, and Update adds frame time to each one's timer while verification is enabled.
 * Once one popcorn has stayed 1.2 seconds without leaving, the detector marks itself successful,
 * updates its visualizer and raises VerificationCompleted; after that it stops timing and stops
 * adding popcorns. Enter and exit events are raised on every popcorn crossing, whatever the
 * verification state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Names the detector and the popcorn object involved in an enter or exit event.
    /// </summary>
    public class PopcornDetectorEventArgs : EventArgs
    {
        public PopcornDetectorEventArgs(PopcornDetector popcornDetector, GameObject popcorn)
        {
            PopcornDetector = popcornDetector;
            Popcorn = popcorn;
        }

        public PopcornDetector PopcornDetector { get; private set; }
        public GameObject Popcorn { get; private set; }
    }

    public class PopcornDetector : MonoBehaviour
    {
        public event EventHandler VerificationCompleted;
        public event EventHandler<PopcornDetectorEventArgs> PopcornLeftDetector;
        public event EventHandler<PopcornDetectorEventArgs> PopcornDetected;
        
        public bool IsVerificationEnabled;

        private readonly float _triggerStayDuration = 1.2f;
        private List<DetectedPopcorn> _detectedPopcorns = new List<DetectedPopcorn>(5); 

        public bool IsVerificationSuccessful { get; private set; }
        public PopcornDetectorVisualizer Visualizer { get; private set; }

        public void Awake()
        {
            Visualizer = GetComponentInChildren<PopcornDetectorVisualizer>();
        }

        public void Start()
        {
            //ensure a height of GlobalConstants.PopcornSize, since the detectors may be bigger than one Popcorn on tall levels
            var collider = GetComponent<BoxCollider2D>();
            // Collider height is set so its world height is 0.9 popcorn sizes whatever the scale;
            // with PopcornSize 1 and a lossy y scale of 2 the local height becomes 0.45. Shifting
            // the offset down by half that height leaves the top edge at the old center.
            collider.size = new Vector2(collider.size.x, GlobalConstants.PopcornSize*0.9f/transform.lossyScale.y);
            collider.offset -= new Vector2(0, collider.size.y/2);
            
        }

        public void Update()
        {
            // Timers pause while verification is disabled, but popcorns still inside keep their
            // accumulated time.
            if (!IsVerificationEnabled || IsVerificationSuccessful)
                return;

            foreach (var detectedPopcorn in _detectedPopcorns)
            {
                detectedPopcorn.DetectionDuration += Time.deltaTime;

                if (detectedPopcorn.DetectionDuration >= _triggerStayDuration)
                {
                    IsVerificationSuccessful = true;
                    Visualizer.SetPopcornDetected();

                    if (VerificationCompleted != null)
                    {
                        VerificationCompleted.Invoke(this, EventArgs.Empty);
                    }
                    break;
                }
            }
        }

        public void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Popcorn"))
            {
                if (!IsVerificationSuccessful && _detectedPopcorns.All(popcorn => popcorn.Popcorn != other.gameObject))
                {
                    _detectedPopcorns.Add(new DetectedPopcorn(other.gameObject));
                }

                if (PopcornDetected != null)
                    PopcornDetected.Invoke(this, new PopcornDetectorEventArgs(this, other.gameObject));
            }
        }

        public void OnTriggerExit2D(Collider2D other)
        {
            if (other.CompareTag("Popcorn"))
            {
                //remove the timer so detection will fail
                var foundPopcorn = _detectedPopcorns.FirstOrDefault(popcorn => popcorn.Popcorn == other.gameObject);
                if (foundPopcorn != null)
                {
                    // Re-entering later starts a new timer from zero, not from the earlier
                    // progress.
                    _detectedPopcorns.Remove(foundPopcorn);
                }

                if (PopcornLeftDetector != null)
                {
                    PopcornLeftDetector.Invoke(this, new PopcornDetectorEventArgs(this, other.gameObject));
                }
            }
        }

        /// <summary>
        /// A class rather than a struct, so Update can increase DetectionDuration on the entry held
        /// in the list.
        /// </summary>
        private class DetectedPopcorn
        {
            public DetectedPopcorn(GameObject popcorn)
            {
                Popcorn = popcorn;
            }
            public GameObject Popcorn { get; private set; }

            public float DetectionDuration;
        }
    }
}
