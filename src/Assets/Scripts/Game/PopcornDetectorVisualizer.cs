/*
 * Animates a detector's status sprite with DOTween: a question mark fades and grows in, a tick
 * snaps in with a sound, and Hide fades the sprite out. All three methods share one _sequence
 * field, so each call replaces whatever animation is running. Awake must run first because it
 * caches the renderer, audio source and starting scale.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class PopcornDetectorVisualizer : MonoBehaviour
    {
        public Sprite TickSprite;
        public Sprite QuestionSprite;
        private SpriteRenderer _spriteRenderer;
        private Sequence _sequence;
        private Vector3 _originalScale;
        private AudioSource _audioSource;

        public void Awake() {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _spriteRenderer.enabled = false;
            _audioSource = GetComponent<AudioSource>();
            // The rest scale that both show animations return to.
            _originalScale = transform.localScale;
        }

        public void SetPopcornIsMissing() {
            _spriteRenderer.enabled = true;

            // Killing the old sequence stops its tweens from writing color and scale over the new
            // ones.
            if (_sequence != null && _sequence.IsActive()) {
                _sequence.Kill();
            }

            _spriteRenderer.sprite = QuestionSprite;
            // Only alpha is reset to 0, so the fade-in keeps the renderer's tint.
            _spriteRenderer.color = new Color(_spriteRenderer.color.r,_spriteRenderer.color.g,_spriteRenderer.color.b,0);
            // Growing from zero over 1 second makes the question mark appear to swell in.
            transform.localScale = new Vector3(0,0,1);

            _sequence = DOTween.Sequence();
            _sequence.Insert(0, DOTween.ToAlpha(() => _spriteRenderer.color, value => _spriteRenderer.color = value, 1, 1).SetEase(Ease.InOutQuad));
            _sequence.Insert(0, transform.DOScale(_originalScale, 1).SetEase(Ease.InOutQuad));
        }

        public void SetPopcornDetected() {
            _spriteRenderer.enabled = true;

            if (_sequence != null && _sequence.IsActive()) {
                _sequence.Kill();
            }

            _spriteRenderer.sprite = TickSprite;
            _spriteRenderer.color = new Color(_spriteRenderer.color.r,_spriteRenderer.color.g,_spriteRenderer.color.b,0);
            // Starting at 1.3 and shrinking to the rest scale in 0.1 seconds gives a quick pop.
            transform.localScale = new Vector3(1.3f, 1.3f, 1);

            _sequence = DOTween.Sequence();
            _sequence.Insert(0, DOTween.ToAlpha(() => _spriteRenderer.color, value => _spriteRenderer.color = value, 1, .1f).SetEase(Ease.InOutQuad));
            _sequence.Insert(0, transform.DOScale(_originalScale, .1f).SetEase(Ease.InOutQuad));
            _audioSource.Play();
        }

        public void Hide() {
            if (_sequence != null && _sequence.IsActive()) {
                // Completing, rather than killing, jumps any show animation to its end values
                // before the fade-out begins.
                _sequence.Complete();
            }

            _sequence = DOTween.Sequence();
            // The renderer stays enabled, but alpha ends at 0.
            _sequence.Insert(0, DOTween.ToAlpha(() => _spriteRenderer.color, value => _spriteRenderer.color = value, 0, .2f).SetEase(Ease.InOutQuad));
            // The target is a fixed 1.2 on x and y, not a multiple of the rest scale.
            _sequence.Insert(0, transform.DOScale(new Vector3(1.2f,1.2f,1), .2f).SetEase(Ease.InOutQuad));
        }
    }
}
