/*
 * Drives the stability progress bar from LevelEvaluationManager. Update polls its state each frame
 * and, only during the stability check, fills the bar, darkens the background and keeps a sound
 * playing. Three handlers attached in Awake cover the rest: StateChanged stops the sound once the
 * check ends, StabilityCheckTimeScaleChanged tweens its pitch, and LevelFinished resets the
 * visuals and, on a win, plays a flash. ResetVisuals kills any running win sequence before
 * restoring the defaults.
 */
using System;
using Assets.Scripts.General;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    internal class LevelProgressMeter : MonoBehaviour
    {
        public LevelEvaluationManager LevelEvaluationManager;
        public Image BackgroundImage;
        public Image ProgressBarImage;
        public Image FlashImage;
        public AudioSource AudioSource;

        private Tween _pitchTween;
        private Sequence _scaleSequence;
        private Color _backgroundDefaultColor;

        public void Awake()
        {
            _backgroundDefaultColor = BackgroundImage.color;
            ResetVisuals();
            // LevelEvaluationManager must already be assigned when Awake runs, since all three
            // handlers are attached to it here.
            LevelEvaluationManager.LevelFinished += (sender, args) =>
            {
                ResetVisuals();
                if (args.IsLevelWon)
                {
                    //make nice win flash
                    ProgressBarImage.fillAmount = 1;
                    // Win flash: the meter jumps to 1.3 times its size under an opaque flash, both
                    // easing back over 0.3 seconds; then, after a one-second hold, the full bar
                    // fades out over one second and the visuals reset.
                    transform.localScale = new Vector3(1.3f, 1.3f, 1f);
                    FlashImage.color = Color.white;
                    _scaleSequence = DOTween.Sequence();
                    _scaleSequence.Insert(0, DOTween.To(() => transform.localScale, value => transform.localScale = value, Vector3.one, 0.3f).SetEase(Ease.OutQuad));
                    _scaleSequence.Insert(0, DOTween.ToAlpha(() => FlashImage.color, value => FlashImage.color = value, 0, 0.3f).SetEase(Ease.OutQuad));
                    _scaleSequence.Append(DOTween.ToAlpha(() => ProgressBarImage.color, value => ProgressBarImage.color = value, 0, 1).SetEase(Ease.OutQuad).SetDelay(1));
                    _scaleSequence.OnComplete(ResetVisuals);
                }
            };

            LevelEvaluationManager.StateChanged += (sender, args) =>
            {
                if (LevelEvaluationManager.State != LevelStateManagerState.CheckingStability && AudioSource.isPlaying)
                {
                    AudioSource.Stop();
                }
            };

            LevelEvaluationManager.StabilityCheckTimeScaleChanged += (sender, args) =>
            {
                if (AudioSource.isPlaying)
                {
                    // Pitch follows the time scale, so with a SlowDownFactor of 0.4 the sound
                    // glides to pitch 0.4 over 0.2 seconds; changes made while the sound is silent
                    // are not applied.
                    ChangePitch(LevelEvaluationManager.StabilityTimeScale);
                }
            };
        }

        public void Update()
        {
            switch (LevelEvaluationManager.State)
            {
                case LevelStateManagerState.Uninitialized:
                    //no visualisation
                    break;
                case LevelStateManagerState.AwaitingDetection:
                    break;
                case LevelStateManagerState.CheckingStability:
                    ProgressBarImage.fillAmount =
                        Mathf.Clamp01(LevelEvaluationManager.GetStabilityProgressNormalized());
                    // Background alpha moves from its default toward 150/255 as the bar fills;
                    // with a default alpha of 0.2 and a half-full bar it is 0.2 + (0.588 - 0.2) *
                    // 0.5, about 0.39.
                    BackgroundImage.color = new Color(_backgroundDefaultColor.r, _backgroundDefaultColor.g,
                        _backgroundDefaultColor.b,
                        Mathf.Lerp(_backgroundDefaultColor.a, 150f / 255f, ProgressBarImage.fillAmount));
                    if (!AudioSource.isPlaying)
                    {
                        AudioSource.Play();
                    }
                    break;
                case LevelStateManagerState.Finished:
                    //handled by hook
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void ChangePitch(float pitch)
        {
            if (_pitchTween != null && _pitchTween.IsActive())
                _pitchTween.Kill();

            _pitchTween = DOTween.To(() => AudioSource.pitch, value => AudioSource.pitch = value, pitch, 0.2f).SetEase(Ease.InOutQuad);
        }

        private void ResetVisuals()
        {
            if (_scaleSequence != null && _scaleSequence.IsActive())
                _scaleSequence.Kill();

            ProgressBarImage.color = Color.white;
            ProgressBarImage.fillAmount = 0;
            FlashImage.color = new Color(1, 1, 1, 0);
            BackgroundImage.color = _backgroundDefaultColor;
        }
    }
}
