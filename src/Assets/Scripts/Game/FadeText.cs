using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    internal class FadeText : MonoBehaviour
    {
        private Text _text;
        private Sequence _alphaTweenSequence;

        /// <summary>
        /// A Text component on the same object is required.
        /// </summary>
        public void Awake()
        {
            _text = GetComponent<Text>();
        }

        /// <summary>
        /// Sets the desired text for fading
        /// </summary>
        /// <param name="text">The text value</param>
        /// <param name="visiblePeriod">How long to wait until fading out. If value is lower or equal 0
        /// then the fade out is not performed</param>
        public void SetText(string text, float visiblePeriod = 0)
        {
            _text.text = text;
            // Alpha is reset to 0 on every call, so even a repeated text fades in again.
            _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, 0);
            if (_alphaTweenSequence != null && _alphaTweenSequence.IsActive())
                _alphaTweenSequence.Kill();
            // An empty string leaves the text invisible and starts no tween.
            if (text != string.Empty)
            {
                _alphaTweenSequence = DOTween.Sequence();
                _alphaTweenSequence.Insert(0, DOTween.ToAlpha(() => _text.color, value => _text.color = value, 1, 0.3f)
                    .SetEase(Ease.InOutQuad));
                // Fade-in takes 0.3 s, then the text stays for visiblePeriod seconds, then fades
                // out over 1 s.
                if (visiblePeriod > 0)
                    _alphaTweenSequence.Append(
                        DOTween.ToAlpha(() => _text.color, value => _text.color = value, 0, 1)
                            .SetEase(Ease.InOutQuad)
                            .SetDelay(visiblePeriod)
                        );
            }
        }
    }
}
