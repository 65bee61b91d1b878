/*
 * Fades a CanvasGroup from transparent to opaque over GlobalConstants.ScreenIntroDuration each
 * time the object is enabled. OnEnable resets the alpha and the flag, and the next Update starts a
 * single eased tween.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.General
{
    internal class ScreenIntroAnimator : MonoBehaviour
    {
        private CanvasGroup _canvasGroup;
        /// <summary>
        /// Set once the tween has started, so Update starts at most one tween per enable.
        /// </summary>
        private bool _didAnimate;

        public void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        public void Start()
        {
            _canvasGroup.alpha = 0;
        }

        public void Update()
        {
            if (!_didAnimate)
            {
                DOTween.To(
                        () => _canvasGroup.alpha,
                        value => _canvasGroup.alpha = value,
                        1,
                        GlobalConstants.ScreenIntroDuration)
                    .SetEase(Ease.InOutQuad);

                _didAnimate = true;
            }
        }

        public void OnEnable()
        {
            _didAnimate = false;
            _canvasGroup.alpha = 0;
        }
    }
}
