/*
 * On each enable, fades the tip's CanvasGroup from 0 to 1 over 0.3 seconds with DOTween. It also
 * plays the startup clip if one is assigned. Disabling the tip kills any fade still running.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Tutorial
{
    internal class TutorialTip : MonoBehaviour
    {
        public CanvasGroup CanvasGroup;
        public AudioSource AudioSource;
        public AudioClip StartupAudioClip;
        private Tween _alphaTween;

        public virtual void Awake()
        {
            AudioSource.clip = StartupAudioClip;
        }

        public virtual void OnEnable()
        {
            CanvasGroup.alpha = 0f;
            _alphaTween = DOTween.To(() => CanvasGroup.alpha, value => CanvasGroup.alpha = value, 1, .3f)
                .SetEase(Ease.InOutQuad);

            if (AudioSource.clip != null)
                AudioSource.Play();
        }

        public virtual void OnDisable()
        {
            // Only a live tween is killed, so a tip hidden mid-fade stops having its alpha
            // written.
            if (_alphaTween != null && _alphaTween.IsActive())
                _alphaTween.Kill();
        }
    }
}
