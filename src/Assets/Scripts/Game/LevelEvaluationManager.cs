using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Judges one level per BeginDetection call: AwaitingDetection until every pot detector
    /// verifies, then CheckingStability until the hold time passes, ending in Finished with a win
    /// or a loss reason.
    /// </summary>
    internal class LevelEvaluationManager : MonoBehaviour
    {
        public float DetectionDuration = 5;
        public float StabilityDuration = 5;
        /// <summary>
        /// Multiplier on hold-time progress once something has left the pot or a cover has moved;
        /// 0.4 stretches a 5 second hold to 12.5 real seconds.
        /// </summary>
        public float SlowDownFactor = 0.4f;
        public PotCoverPosTracker PotCoverPosTracker;
        public PopcornManager PopcornManager;
        public event EventHandler<ValueChangedEventArgs> SpilledObjectsCountChanged;
        public event EventHandler<LevelResultEventArgs> LevelFinished;
        public event EventHandler StabilityCheckTimeScaleChanged;
        public event EventHandler StateChanged;

        public int SpilledPopcorns => _spilledObjects.Count;

        private float _passedDetectionTime = 0;
        private float _passedHoldTime = 0;
        private int _successfulPopcornDetectors = 0;
        private LevelStateManagerState _state;
        /// <summary>
        /// Spilled popcorns and pot covers that reached a spill detector; three of them lose the
        /// level.
        /// </summary>
        private List<GameObject> _spilledObjects = new List<GameObject>(3);
        /// <summary>
        /// Only popcorns that left a detector above it; a spill only counts when the object is in
        /// this list first.
        /// </summary>
        private List<GameObject> _popcornsThatLeftPot = new List<GameObject>(3);
        private List<SpillDetector> _spillDetectors;
        private Pot _pot;
        private bool _longStabilityCheckActivated = false;
        private float _stabilityTimeScale = 1;
        private bool _staleMateDetected;

        public float StabilityTimeScale
        {
            get { return _stabilityTimeScale; }
            private set
            {
                // Changes under 0.01 are dropped so listeners such as the pitch tween are not
                // restarted every frame.
                if (Math.Abs(_stabilityTimeScale - value) > 0.01f)
                {
                    _stabilityTimeScale = value;
                    if (StabilityCheckTimeScaleChanged != null)
                        StabilityCheckTimeScaleChanged.Invoke(this, EventArgs.Empty);
                }
                
            }
        }

        public LevelStateManagerState State
        {
            get { return _state; }
            private set
            {
                // Raises StateChanged only on a real transition, so assigning the same state each
                // frame stays silent.
                if (_state != value)
                {
                    _state = value;
                    if (StateChanged != null)
                        StateChanged.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public void Awake()
        {
            //hook for finished events
            LevelFinished += (sender, args) =>
            {
                //disable generating new popcorns on detectors
                if (_pot != null)
                {
                    foreach (var detector in _pot.PopcornDetectors)
                    {
                        detector.IsVerificationEnabled = false;
                    }
                }
            };
        }

        public void Update()
        {
            switch (State)
            {
                case LevelStateManagerState.AwaitingDetection:

                    // Requires every detector to verify; a detector that verifies twice would
                    // count twice, but Update in the detector stops after the first success.
                    if (_successfulPopcornDetectors == _pot.PopcornDetectors.Count)
                    {
                        //we cannot check the textures in the same frame (see: http://answers.unity3d.com/questions/1115211/camerasrendertotexture-results-in-artifacts.html)
                        //trigger hiding the markers after a second and begin stability check
                        Invoke("HidePopcornDetectors", 1);
                        // Detection and stability phases never overlap: leaving AwaitingDetection
                        // here also ends the CheckStalemate loop.
                        State = LevelStateManagerState.CheckingStability;
                    }
                    else
                    {
                        var reason = CheckUniversalLoseConditions();
                        _passedDetectionTime += Time.deltaTime;
                        // A lose condition ends the round at once; a timeout is only reported when
                        // no other reason applies.
                        if (_passedDetectionTime > DetectionDuration || reason != LevelOverReason.None)
                        {
                            State = LevelStateManagerState.Finished;
                            if (LevelFinished != null)
                                LevelFinished.Invoke(this, new LevelResultEventArgs(false, reason == LevelOverReason.None ? LevelOverReason.Timeout : reason));
                        }
                    }
                    break;
                case LevelStateManagerState.CheckingStability:
                {
                    var reason = CheckUniversalLoseConditions();
                    if (reason != LevelOverReason.None)
                    {
                        State = LevelStateManagerState.Finished;
                        if (LevelFinished != null)
                            LevelFinished.Invoke(this, new LevelResultEventArgs(false, reason));
                    }
                    else
                    {
                        //check stability condition as before, only with time as duration
                        StabilityTimeScale = _longStabilityCheckActivated && _spilledObjects.Count == 0 ? SlowDownFactor : 1f;

                        //in case all was fine until 90% of the watch let time slow down further if some popcorn leaves lid or lid is moved
                        if (!_longStabilityCheckActivated && _spilledObjects.Count == 0)
                        {
                            var potCoverMoved = false;
                            //we can't use the detection of DistanceJoints' breakForces because the physics simulation continues
                            foreach (var originalPosition in PotCoverPosTracker.PotCoversOriginalPosition)
                            {
                                if ((originalPosition.PotCover.transform.position - originalPosition.OriginalPosition).magnitude >
                                    GlobalConstants.PotCoverMovementThreshold)
                                {
                                    potCoverMoved = true;
                                    break;
                                }
                            }

                            if ((_passedHoldTime/StabilityDuration) < 0.9f)
                            {
                                if (_popcornsThatLeftPot.Count > 0 || potCoverMoved)
                                {
                                    _longStabilityCheckActivated = true;
                                    StabilityTimeScale = SlowDownFactor;
                                }
                            }
                        }
                        // Progress is scaled, so at 0.4 each real second adds 0.4 seconds of hold.
                        _passedHoldTime += Time.deltaTime*StabilityTimeScale;
                        if (_passedHoldTime > StabilityDuration)
                        {
                            State = LevelStateManagerState.Finished;
                            if (LevelFinished != null)
                                LevelFinished.Invoke(this, new LevelResultEventArgs(true, LevelOverReason.None));
                        }
                    }
                }
                    break;
                case LevelStateManagerState.Finished:
                    //ignore updates when we are finished
                    break;
                case LevelStateManagerState.Uninitialized:
                    //ignore updates when the manager is not active
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void BeginDetection(Pot pot)
        {
            // Reset unhooks the previous pot and spill detectors first, so handlers are never
            // attached twice across rounds.
            Reset();
            _pot = pot;
            _spillDetectors = FindObjectsOfType<SpillDetector>().ToList();
            foreach (var spillDetector in _spillDetectors)
            {
                spillDetector.SpilledPopcornDetected += TableOnSpilledPopcornDetected;
                spillDetector.PotCoverDetected += TableOnPotCoverDetected;
                // Spill detectors start inactive and are enabled after 0.5 seconds by
                // EnableSpillDetectors.
                spillDetector.gameObject.SetActive(false);
            }

            foreach (var detector in pot.PopcornDetectors)
            {
                detector.VerificationCompleted += PopcornDetectorOnVerification;
                detector.PopcornLeftDetector += PopcornDetectorOnPopcornLeftDetector;
                // The detection flag set here is cleared again by the LevelFinished hook from
                // Awake.
                detector.IsVerificationEnabled = true;
            }

            Invoke("ShowMissingPopcornDetectors", 0.5f);
            Invoke("EnableSpillDetectors", 0.5f);

            _staleMateDetected = false;
            // The state must be AwaitingDetection before the coroutine starts, otherwise its loop
            // exits immediately.
            State = LevelStateManagerState.AwaitingDetection;
            StartCoroutine(CheckStalemate());
        }

        public void Reset()
        {
            // Cancels a pending hide, show or enable from the previous round so it cannot fire
            // after the new pot is set; the spill detectors are enabled below instead.
            CancelInvoke("HidePopcornDetectors");
            CancelInvoke("ShowMissingPopcornDetectors");
            CancelInvoke("EnableSpillDetectors");
            //unhook
            if (_pot != null)
            {
                foreach (var detector in _pot.PopcornDetectors)
                {
                    detector.VerificationCompleted -= PopcornDetectorOnVerification;
                    detector.PopcornLeftDetector -= PopcornDetectorOnPopcornLeftDetector;
                }
            }

            if (_spillDetectors != null)
            {
                foreach (var spillDetector in _spillDetectors)
                {
                    spillDetector.SpilledPopcornDetected -= TableOnSpilledPopcornDetected;
                    spillDetector.PotCoverDetected -= TableOnPotCoverDetected;
                    // An inactive detector would be missed by the next round's search.
                    spillDetector.gameObject.SetActive(true);
                }
                _spillDetectors.Clear();
            }
            _longStabilityCheckActivated = false;
            _pot = null;
            _passedDetectionTime = 0;
            _passedHoldTime = 0;
            _successfulPopcornDetectors = 0;
            var old = _spilledObjects.Count;
            _spilledObjects.Clear();
            _popcornsThatLeftPot.Clear();
            // Going to Uninitialized makes Update ignore frames until BeginDetection runs.
            State = LevelStateManagerState.Uninitialized;

            // The event fires only when the count actually dropped from a non-zero value.
            if (old != 0 && SpilledObjectsCountChanged != null)
            {
                SpilledObjectsCountChanged.Invoke(this, new ValueChangedEventArgs(old, 0));
            }
        }

        /// <summary>
        /// Returns a value between [1, 0] representing the current progress in the detection phase.
        /// A value of 1 indicates the phase just started and a value of 0 indicates the phase ended.
        /// </summary>
        /// <returns></returns>
        public float GetDetectionProgressNormalized()
        {
            if (State == LevelStateManagerState.AwaitingDetection)
            {
                // Counts down from 1; it can go slightly below 0 in the frame the timeout is
                // detected.
                return 1 - (_passedDetectionTime/DetectionDuration);
            }
            else
                return 0;
        }

        /// <summary>
        /// Returns a value between [0, 1] representing the current progress in the stability check phase.
        /// A value of 0 indicates the phase just started and a value of 1 indicates the phase ended.
        /// </summary>
        /// <returns></returns>
        public float GetStabilityProgressNormalized()
        {
            if (State == LevelStateManagerState.CheckingStability)
            {
                // Can exceed 1 for the frame before Finished, which is why the meter clamps it.
                return _passedHoldTime/ StabilityDuration;
            }
            return 0;
        }

        private LevelOverReason CheckUniversalLoseConditions()
        {
            // Three spilled objects, popcorns or covers together, lose the level.
            if (_spilledObjects.Count >= 3)
                return LevelOverReason.PopcornOverflow;
            if (_staleMateDetected)
                return LevelOverReason.InsuffiecentPopcorn;
            return LevelOverReason.None; 
        }

        private void PopcornDetectorOnPopcornLeftDetector(object sender, PopcornDetectorEventArgs args)
        {
            //as to not count any popcorns which fall down when the level is already over
            if (State == LevelStateManagerState.Finished) return;

            // Each popcorn is recorded at most once, however often it crosses detectors.
            if (!_popcornsThatLeftPot.Contains(args.Popcorn))
            {
                //if the popcorn leaves at the top, we won't count it as mutator effect, it stemmed from too few popcorns
                if (args.Popcorn.transform.position.y > args.PopcornDetector.transform.position.y)
                    _popcornsThatLeftPot.Add(args.Popcorn);
            }
        }

        /// <summary>
        /// Only popcorns that first left a detector through its top are counted as spilled.
        /// </summary>
        private void TableOnSpilledPopcornDetected(object sender, SpillDetectionEventArgs spillDetectionEventArgs)
        {
            //as not to count any more popcorns which fall down when the level is already over
            if (State == LevelStateManagerState.Finished || !_popcornsThatLeftPot.Contains(spillDetectionEventArgs.Obj))
                return;

            //add spilled once on table
            if (!_spilledObjects.Contains(spillDetectionEventArgs.Obj))
            {
                var old = _spilledObjects.Count;
                _spilledObjects.Add(spillDetectionEventArgs.Obj);
                // Every new spill restarts the hold from zero.
                _passedHoldTime = 0;

                if (SpilledObjectsCountChanged != null)
                {
                    SpilledObjectsCountChanged.Invoke(this, new ValueChangedEventArgs(old, _spilledObjects.Count));
                }
            }
        }

        /// <summary>
        /// Covers count as spills without the left-pot check that popcorns need.
        /// </summary>
        private void TableOnPotCoverDetected(object sender, SpillDetectionEventArgs spillDetectionEventArgs)
        {
            //as not to count any more popcorns which fall down when the level is already over
            if (State == LevelStateManagerState.Finished)
                return;

            //add spilled once on table
            if (!_spilledObjects.Contains(spillDetectionEventArgs.Obj))
            {
                var old = _spilledObjects.Count;
                _spilledObjects.Add(spillDetectionEventArgs.Obj);
                _passedHoldTime = 0;

                if (SpilledObjectsCountChanged != null)
                {
                    SpilledObjectsCountChanged.Invoke(this, new ValueChangedEventArgs(old, _spilledObjects.Count));
                }
            }
        }

        private void PopcornDetectorOnVerification(object sender, EventArgs eventArgs)
        {
            //as not to count any more popcorns which fall down when the level is already over
            if (State == LevelStateManagerState.Finished)
                return;

            _successfulPopcornDetectors++;
        }

        private void HidePopcornDetectors()
        {
            if (_pot != null && _pot.PopcornDetectors != null)
            {
                foreach (var detector in _pot.PopcornDetectors)
                {
                    detector.Visualizer.Hide();
                }
            }
        }

        /// <summary>
        /// Runs 0.5 seconds after BeginDetection and marks detectors not yet verified at that
        /// moment.
        /// </summary>
        private void ShowMissingPopcornDetectors()
        {
            foreach (var detector in _pot.PopcornDetectors)
            {
                if (!detector.IsVerificationSuccessful)
                {
                    detector.Visualizer.SetPopcornIsMissing();
                }
            }
        }

        private void EnableSpillDetectors()
        {
            foreach (var spillDetector in _spillDetectors)
            {
                spillDetector.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Polls every 0.5 seconds; a stalemate means everything is asleep, every kernel has
        /// popped, and some detector is still unverified.
        /// </summary>
        private IEnumerator CheckStalemate()
        {
            //only interesting in the waitig for spill state
            while (State == LevelStateManagerState.AwaitingDetection)
            {
                // With no popcorns at all a stalemate is never declared.
                if (PopcornManager.Popcorns.Count > 0)
                {
                    var allPopcornsAsleep = true;
                    var kernelDetected = false;
                    foreach (var popcorn in PopcornManager.Popcorns)
                    {
                        //if any of the Popcorn is not yet asleep, discard tests
                        if (popcorn.Rigidbody.IsAwake())
                        {
                            allPopcornsAsleep = false;
                            break;
                        }
                        //a kernel that has not popped yet may still change the situation
                        if (!popcorn.IsPopped)
                        {
                            kernelDetected = true;
                            break;
                        }
                    }

                    if (allPopcornsAsleep && !kernelDetected)
                    {
                        //check if any PopcornDetector is not turned on
                        var anyDetectorsNotTurnedOn = false;
                        foreach (var detector in _pot.PopcornDetectors)
                        {
                            if (!detector.IsVerificationSuccessful)
                            {
                                anyDetectorsNotTurnedOn = true;
                                break;
                            }
                        }

                        if (anyDetectorsNotTurnedOn)
                        {
                            //we detected a stalemate situation
                            _staleMateDetected = true;
                            // After a stalemate the flag stays set and
                            // CheckUniversalLoseConditions ends the round on the next frame.
                            break;
                        }
                    }
                }
                yield return new WaitForSeconds(0.5f);
            }
        }
    }
}
