/*
 * Drives the global Time.timeScale from the level evaluation state. It eases toward FillTimeScale
 * while popcorn fills and toward StabilityTimeScale during the stability check, and returns to 1
 * after a lost level or when this object is destroyed. Each new ramp kills the running one, so
 * only one tween writes the time scale.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Game
{
    internal class TimeScaleManager : MonoBehaviour
    {
        public PopcornPopper PopcornPopper;
        public LevelEvaluationManager LevelEvaluationManager;

        public float StabilityTimeScale = 3f;
        public float FillTimeScale = 3f;

        private Tween _timeScaleTween;

        public void Awake()
        {
            LevelEvaluationManager.StateChanged += (sender, args) =>
            {
                SetupTimeScale();
            };

            LevelEvaluationManager.LevelFinished += (sender, args) =>
            {
                if (!args.IsLevelWon)
                {
                    if (_timeScaleTween != null && _timeScaleTween.IsActive())
                    {
                        _timeScaleTween.Kill();
                    }

                    _timeScaleTween = DOTween.To(() => Time.timeScale, value => Time.timeScale = value, 1f, 2f)
                        .SetEase(Ease.InOutQuad);
                }
            };

            // Applies the state current at Awake, because StateChanged reports only later changes.
            SetupTimeScale();
        }

        public void OnDestroy()
        {
            if (_timeScaleTween != null)
                _timeScaleTween.Kill();

            // Time.timeScale is global, so resetting it here keeps a speed-up from carrying over
            // to whatever runs after this object.
            Time.timeScale = 1f;
        }

        private void SetupTimeScale()
        {
            switch (LevelEvaluationManager.State)
            {
                case LevelStateManagerState.Uninitialized:
                    if (_timeScaleTween != null)
                        _timeScaleTween.Kill();

                    Time.timeScale = 1f;
                    break;
                case LevelStateManagerState.AwaitingDetection:

                    if (_timeScaleTween != null && _timeScaleTween.IsActive())
                    {
                        _timeScaleTween.Kill();
                    }
                    // Waits until popping has finished plus 0.2 seconds, then eases to
                    // FillTimeScale over 2 seconds.
                    _timeScaleTween =
                        DOTween.To(() => Time.timeScale, value => Time.timeScale = value, FillTimeScale, 2f)
                            .SetDelay(PopcornPopper.GetPoppingDuration() + 0.2f)
                            .SetEase(Ease.InOutQuad);
                    break;
                case LevelStateManagerState.CheckingStability:
                    if (_timeScaleTween != null && _timeScaleTween.IsActive())
                    {
                        _timeScaleTween.Kill();
                    }
                    _timeScaleTween =
                        DOTween.To(() => Time.timeScale, value => Time.timeScale = value, StabilityTimeScale, 2f)
                            .SetEase(Ease.InOutQuad);
                    break;
                // Leaves any running tween alone. A lost level gets its ramp back to 1 from the
                // LevelFinished handler.
                case LevelStateManagerState.Finished:
                    break;
                default:
                    // Any state not listed above throws.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
