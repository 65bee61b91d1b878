/*
 * Pops a batch of kernels over time. Pop drops burnt kernels, shuffles the rest and starts a
 * DOTween sequence that moves a target popped fraction from 0 to 1 − SlowPopsRatio along one of
 * three random curves. Each Update pops kernels off the front of the queue until the real popped
 * fraction catches up with the target. When the sequence completes, a coroutine pops the leftover
 * kernels one by one with random gaps. StopPopping halts both stages, and the duration scales with
 * batch size relative to MaxPopcorns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.General;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Game
{
    class PopcornPopper : MonoBehaviour
    {
        public float MaxPoppingDuration = 2.6f;
        [Range(0f, 1f)] public float SlowPopsRatio = 0.05f;

        private List<Popcorn> _popcornsToPop;
        /// <summary>
        /// Target fraction written by the tween and read by Update; the kernels actually popped lag
        /// behind it until Update catches up.
        /// </summary>
        private float _poppedKernelsPercentage;
        private Sequence _poppingTween;
        private bool _isSetToPop;
        /// <summary>
        /// Batch size after burnt kernels are dropped; it is the denominator in Update and the
        /// input to GetPoppingDuration.
        /// </summary>
        private int _totalPopcornsToPop;

        public void Awake()
        {
            _popcornsToPop = new List<Popcorn>(GlobalConstants.MaxPopcorns);
        }

        public void Update()
        {
            if (!_isSetToPop)
            {
                return;
            }

            // An empty queue turns popping off until the next Pop, which also keeps the division
            // below from running with a zero total.
            if (_popcornsToPop == null || _popcornsToPop.Count <= 0)
            {
                _isSetToPop = false;
                return;
            }
            // With 100 kernels and 30 left, the popped fraction is 0.7; a target of 0.75 asks for
            // Ceiling(0.05 × 100), about 5 pops this frame.
            var percentage = (_totalPopcornsToPop - _popcornsToPop.Count) / (float)_totalPopcornsToPop;
            if (percentage < _poppedKernelsPercentage)
            {
                var popsNeededInSequence = (int) Math.Ceiling((_poppedKernelsPercentage - percentage) * _totalPopcornsToPop);
                for (var i = 0; i < popsNeededInSequence && _popcornsToPop.Count > 0; i++)
                {
                    var popcornToPop = _popcornsToPop[0];
                    _popcornsToPop.RemoveAt(0);
                    popcornToPop.Pop();
                }
            }
        }

        public void Pop(List<Popcorn> popcorns)
        {
            // Null or empty input is ignored, leaving any popping in progress untouched.
            if (popcorns == null || popcorns.Count == 0)
            {
                return;
            }

            _isSetToPop = true;
            _popcornsToPop.Clear();
            _poppedKernelsPercentage = 0f;

            // The old sequence is killed before being replaced so it cannot keep raising the new
            // target fraction.
            if (_poppingTween != null && _poppingTween.IsActive())
            {
                _poppingTween.Kill();
            }
            // A slow-pop coroutine from the previous call would otherwise pop this list too.
            StopCoroutine("PopRemainingPopcorns");
            // Burnt kernels never enter the queue, so they are never popped here.
            foreach (var popcorn in popcorns)
            {
                if (popcorn.Type == PopcornType.Burnt)
                {
                    continue;
                }
                _popcornsToPop.Add(popcorn);
            }

            _totalPopcornsToPop = _popcornsToPop.Count;

            //Shuffle
            for (var i = 0; i < _popcornsToPop.Count; i++)
            {
                // Fisher–Yates: the swap index is drawn from i to Count − 1, because the integer
                // Range excludes its maximum.
                var temp = _popcornsToPop[i];
                var randomIndex = UnityEngine.Random.Range(i, _popcornsToPop.Count);
                _popcornsToPop[i] = _popcornsToPop[randomIndex];
                _popcornsToPop[randomIndex] = temp;
            }

            var duration = GetPoppingDuration();

            _poppingTween = DOTween.Sequence();

            // Curve 0 bounces to half in 30% of the duration, then eases out to the rest; curves 1
            // and 2 use one bounce or one ease-out over the whole duration.
            var sequenceNumber = UnityEngine.Random.Range(0, 3);
            switch (sequenceNumber)
            {
                case 0:
                    _poppingTween
                        .Append(DOTween.To(() => _poppedKernelsPercentage, value => _poppedKernelsPercentage = value, 0.5f, duration * 0.3f).SetEase(Ease.InBounce))
                        .Append(DOTween.To(() => _poppedKernelsPercentage, value => _poppedKernelsPercentage = value, 1 - SlowPopsRatio, duration * 0.7f).SetEase(Ease.OutExpo));
                    break;
                case 1:
                    _poppingTween.Append(DOTween.To(() => _poppedKernelsPercentage, value => _poppedKernelsPercentage = value, 1 - SlowPopsRatio, duration).
                            SetEase(Ease.InBounce));
                    break;
                case 2:
                    _poppingTween.Append(DOTween.To(() => _poppedKernelsPercentage, value => _poppedKernelsPercentage = value, 1 - SlowPopsRatio, duration).
                        SetEase(Ease.OutExpo));
                    break;
            }

            // Started by name so the string-based StopCoroutine calls can halt it.
            _poppingTween.OnComplete(() => StartCoroutine("PopRemainingPopcorns"));
        }

        public void StopPopping()
        {
            if (_poppingTween != null && _poppingTween.IsActive())
            {
                _poppingTween.Kill();
            }
            _isSetToPop = false;

            StopCoroutine("PopRemainingPopcorns");
        }

        private IEnumerator PopRemainingPopcorns()
        {
            // Each gap, including this first one, is random between 0 and 20% of the popping
            // duration.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, GetPoppingDuration() * 0.2f));

            while (_popcornsToPop.Count > 0)
            {
                var popcornToPop = _popcornsToPop[0];
                _popcornsToPop.RemoveAt(0);
                popcornToPop.Pop();
                yield return new WaitForSeconds(UnityEngine.Random.Range(0f, GetPoppingDuration() * 0.2f));
            }
        }

        public float GetPoppingDuration()
        {
            // With MaxPoppingDuration 2.6, a batch half the size of MaxPopcorns takes 1.3 s;
            // larger batches are clamped to 2.6 s.
            return Mathf.Lerp(0f, MaxPoppingDuration, Mathf.Min((float)_totalPopcornsToPop / GlobalConstants.MaxPopcorns, 1f));
        }
    }
}
