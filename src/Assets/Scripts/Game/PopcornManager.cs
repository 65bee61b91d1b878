/*
 * Spawns popcorn kernels into a pot while the player holds a spawn press, at most one per
 * SpawnInterval. Each kernel goes at the press point if that point lies in one of the pot's spawn
 * regions, and otherwise at the last valid point. Reset must run with a pot before spawning: it
 * draws this round's burnt and giant spawn indices, which Update uses up front-first against the
 * running kernel count. InputManager press events drive an Idle → Spawning → Idle or Finished
 * state machine, and Update spawns only in Spawning. A kernel-flow sound fades in while kernels
 * stream and fades out on pauses, caps or release.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.General;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Game
{
    class PopcornManager : MonoBehaviour
    {
        /// <summary>
        /// Update spawns at most one kernel per call, so at 60 fps this default allows about one
        /// kernel per frame.
        /// </summary>
        public float SpawnInterval = 1.0f / 60.0f;

        private Pot _pot;
        private float _lastSpawn;
        private PopcornManagerState _state;
        /// <summary>
        /// Seconds of spawn freeze left after a giant kernel; Update counts it down and spawns
        /// nothing while it is above zero.
        /// </summary>
        private float _pauseRemaining;
        /// <summary>
        /// Volume the flow source had at Awake, used as the fade-in target because fades change the
        /// source's live volume.
        /// </summary>
        private float _kernelFlowMaxVolume;
        private Tween _audioTween;
        private bool _isAudioMuted;

        public AudioSource KernelFlowAudioSource;
        public AudioSource PlopAudioSource;

        [Range(0f, 1f)] public float GiantMutatorProbability = 0.2f;
        public float GiantMutatorPause = 0.3f;
        /// <summary>
        /// Kernel counts at which the spawned kernel is enlarged; only the first entry is checked,
        /// and it is removed once used.
        /// </summary>
        private List<int> _giantMutatorsSpawnIndices = new List<int>(2);

        [Range(0f, 1f)] public float BurntKernelsProbability = 0.2f;
        [Range(0f, 1f)] public float BurntKernelsMinRatio = 0.1f;
        [Range(0f, 1f)] public float BurntKernelsMaxRatio = 0.35f;
        /// <summary>
        /// Ascending kernel counts at which the spawned kernel is burnt; duplicates each burn one
        /// kernel, so two equal entries burn two consecutive kernels.
        /// </summary>
        private List<int> _burntKernelsSpawnIndices = new List<int>(200);

        private bool _isBurntModeOn;

        /// <summary>
        /// Where the previous kernel spawned; reused when the press leaves every spawn region after
        /// at least one kernel exists.
        /// </summary>
        private Vector2 _lastValidSpawnPos;

        public Popcorn PopcornPrefab;

        public List<Popcorn> Popcorns { get; private set; }

        public InputManager InputManager;

        public event EventHandler StartedSpawning;
        public event EventHandler FinishedSpawning;
        public event EventHandler SpawnPositionRefused;

        /// <summary>
        /// Counts only non-burnt kernels since Reset, so burnt kernels never count toward the
        /// MaxPopcorns spawn cap.
        /// </summary>
        private int _popcornsThatCanPop;
        private Collider2D _touchDetectionArea;

        public void Awake()
        {
            Popcorns = new List<Popcorn>(GlobalConstants.MaxPopcorns);
            _kernelFlowMaxVolume = KernelFlowAudioSource.volume;

            // A press starts spawning only from Idle with a pot assigned; Finished stays locked
            // until Reset.
            InputManager.OnSpawnRequestStarted += (sender, args) =>
            {
                if (_state == PopcornManagerState.Idle && _pot != null)
                {
                    // On desktop the press must fall inside a spawn region; elsewhere it must fall
                    // inside the touch area if one is set. Otherwise SpawnPositionRefused fires
                    // and the state stays Idle.
                    if (GameHelper.IsOnDesktopPlatform())
                    {
                        var mousePosition = InputManager.GetSpawnPressPosition();
                        Collider2D validRegion = null;
                        foreach (var region in _pot.SpawnRegions)
                        {
                            if (region.OverlapPoint(mousePosition))
                            {
                                validRegion = region;
                                break;
                            }
                        }

                        if (validRegion == null)
                        {
                            if (SpawnPositionRefused != null)
                            {
                                SpawnPositionRefused(this, EventArgs.Empty);
                            }
                            return;
                        }
                    }
                    else
                    {
                        if (_touchDetectionArea != null && !_touchDetectionArea.OverlapPoint(InputManager.GetPressPosition()))
                        {
                            if (SpawnPositionRefused != null)
                            {
                                SpawnPositionRefused(this, EventArgs.Empty);
                            }
                            return;
                        }
                    }
                    _state = PopcornManagerState.Spawning;
                    PlayFlowSound();
                    if (StartedSpawning != null)
                    {
                        StartedSpawning(this, EventArgs.Empty);
                    }
                }
            };
            // On release, a round with at least 10 kernels ends as Finished; with fewer it returns
            // to Idle so the player can press again.
            InputManager.OnSpawnRequestEnded += (sender, args) =>
            {
                if (_state == PopcornManagerState.Spawning)
                {
                    MuteFlowSound();
                    if (Popcorns.Count >= 10)
                    {
                        _state = PopcornManagerState.Finished;
                        if (FinishedSpawning != null)
                        {
                            FinishedSpawning(this, EventArgs.Empty);
                        }
                    }
                    else
                    {
                        _state = PopcornManagerState.Idle;
                    }
                }
            };

        }

        public void Update()
        {
            if (_pauseRemaining > 0)
            {
                _pauseRemaining -= Time.deltaTime;
            }

            // Pause, any non-Spawning state and the cap all silence the flow; MuteFlowSound is a
            // no-op when already muted, so calling it every frame is cheap.
            if (_state != PopcornManagerState.Spawning || _pauseRemaining > 0 || _popcornsThatCanPop >= GlobalConstants.MaxPopcorns)
            {
                MuteFlowSound();
                return;
            }

            var currentTime = Time.time;
            if (currentTime - _lastSpawn < SpawnInterval)
            {
                return;
            }

            var pressPosition = InputManager.GetSpawnPressPosition();

            Collider2D validRegion = null;
            foreach (var region in _pot.SpawnRegions)
            {
                if (region.OverlapPoint(pressPosition))
                {
                    validRegion = region;
                    break;
                }
            }

            // The first kernel needs a press inside a region; later ones fall back to
            // _lastValidSpawnPos, so dragging out of the pot keeps the stream going.
            if (validRegion == null && Popcorns.Count == 0)
            {
                MuteFlowSound();
                return;
            }

            PlayFlowSound();

            _pot.SpawnPoint.position = validRegion != null ? new Vector3(pressPosition.x, pressPosition.y) : new Vector3(_lastValidSpawnPos.x, _lastValidSpawnPos.y);
            _lastValidSpawnPos = _pot.SpawnPoint.position;

            var newPopcorn = Instantiate(PopcornPrefab);
            newPopcorn.transform.SetParent(transform);

            // Count is taken before Add, so an index of 3 burns the fourth kernel. Burning takes
            // precedence, so a kernel is never both burnt and giant.
            if (_isBurntModeOn && _burntKernelsSpawnIndices.Count > 0 && Popcorns.Count >= _burntKernelsSpawnIndices[0])
            {
                newPopcorn.Burn();
                _burntKernelsSpawnIndices.RemoveAt(0);
            }
            else if (_pot.IsGiantPopcornAllowed && _pot.SizeScaler >= 0.8f &&
                _giantMutatorsSpawnIndices.Count > 0 && Popcorns.Count >= _giantMutatorsSpawnIndices[0])
            {
                // Giants need a pot that allows them with SizeScaler at least 0.8; spawning
                // freezes for GiantMutatorPause while the flow fades and the plop plays.
                newPopcorn.Enlarge();
                _pauseRemaining = GiantMutatorPause;
                MuteFlowSound();
                _giantMutatorsSpawnIndices.RemoveAt(0);
                PlopAudioSource.Play();
            }

            // Type is read after Burn or Enlarge, so the mutation decides whether this kernel
            // counts toward the cap.
            if (newPopcorn.Type != PopcornType.Burnt)
            {
                _popcornsThatCanPop++;
            }

            Popcorns.Add(newPopcorn);
            _lastSpawn = Time.time;

            // A random offset of up to 0.01 on x and y keeps kernels spawned at one point from
            // stacking exactly; z keeps the prefab's value.
            newPopcorn.transform.position = new Vector3(_pot.SpawnPoint.position.x, _pot.SpawnPoint.position.y, newPopcorn.transform.position.z)
                                            + new Vector3(UnityEngine.Random.Range(0f, 0.01f), UnityEngine.Random.Range(0f, 0.01f), 0f);
        }

        public void Reset(Pot pot)
        {
            // Burnt mode turns on with probability BurntKernelsProbability. If MaxPopcorns were
            // 100 and the drawn ratio 0.25, 25 random indices in 0..99 would be drawn and sorted
            // so Update can consume them front-first.
            _isBurntModeOn = BurntKernelsProbability > 0f && UnityEngine.Random.Range(0f, 1f) <= BurntKernelsProbability;
            if (_isBurntModeOn)
            {
                var burntRatio = UnityEngine.Random.Range(BurntKernelsMinRatio, BurntKernelsMaxRatio);
                var burntsCount = (int) (burntRatio * GlobalConstants.MaxPopcorns);
                // Clearing happens only here, but stale indices are harmless when burnt mode is
                // off because Update checks _isBurntModeOn first.
                _burntKernelsSpawnIndices.Clear();
                for (var i = 0; i < burntsCount; i++)
                {
                    _burntKernelsSpawnIndices.Add(UnityEngine.Random.Range(0, GlobalConstants.MaxPopcorns));
                }
                _burntKernelsSpawnIndices.Sort();
            }

            _state = PopcornManagerState.Idle;
            // Popcorns is null if Reset runs before Awake.
            if (Popcorns != null)
            {
                Popcorns.Clear();
            }

            _popcornsThatCanPop = 0;

            _lastSpawn = 0f;
            _pot = pot;

            _giantMutatorsSpawnIndices.Clear();
            // The integer Range excludes its maximum, so there are 1 or 2 draws, each kept with
            // GiantMutatorProbability, giving 0 to 2 giant indices below 40.
            var giantMutatorsNumber = UnityEngine.Random.Range(1, 3);
            for (var i = 0; i < giantMutatorsNumber; i++)
            {
                if (GiantMutatorProbability > 0 && UnityEngine.Random.Range(0f, 1f) <= GiantMutatorProbability)
                {
                    _giantMutatorsSpawnIndices.Add(UnityEngine.Random.Range(0, 40));
                }
            }
        }

        /// <summary>
        /// Fades the flow source to silence over 0.1 s, then stops it. The flag makes repeat calls
        /// no-ops, so a fade already under way isn't restarted.
        /// </summary>
        private void MuteFlowSound()
        {
            if (_isAudioMuted)
            {
                return;
            }
            _isAudioMuted = true;

            if (_audioTween != null && _audioTween.IsActive())
            {
                _audioTween.Kill();
            }

            _audioTween = DOTween.To(() => KernelFlowAudioSource.volume, value => KernelFlowAudioSource.volume = value, 0f, 0.1f).SetEase(Ease.InOutQuad).
                OnComplete(() =>
                {
                    KernelFlowAudioSource.Stop();
                });
        }

        /// <summary>
        /// Returns early only if already unmuted and playing. Otherwise it restarts from silence
        /// and fades up to _kernelFlowMaxVolume, killing any fade-out first so its OnComplete Stop
        /// cannot cut the new sound.
        /// </summary>
        private void PlayFlowSound()
        {
            if (!_isAudioMuted && KernelFlowAudioSource.isPlaying)
            {
                return;
            }
            _isAudioMuted = false;

            KernelFlowAudioSource.Play();
            KernelFlowAudioSource.volume = 0f;

            if (_audioTween != null && _audioTween.IsActive())
            {
                _audioTween.Kill();
            }

            _audioTween = DOTween.To(() => KernelFlowAudioSource.volume, value => KernelFlowAudioSource.volume = value, _kernelFlowMaxVolume, 0.1f).SetEase(Ease.InOutQuad);
        }

        private enum PopcornManagerState
        {
            Idle,
            Spawning,
            Finished
        }

        /// <summary>
        /// Only consulted on non-desktop platforms; null disables the check.
        /// </summary>
        public void SetTouchDetectionArea(Collider2D collider2D)
        {
            _touchDetectionArea = collider2D;
        }
    }
}
