/*
 * Shows the multiplier counter and a "Perfect xN" banner when ScoreManager's multiplier rises, and
 * hides both when it falls. Both stay hidden until the first rise.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    class ScoreMultiplierCounter : MonoBehaviour
    {
        public Text Counter;
        public Text Text;
        public ScoreManager ScoreManager;

        private Sequence _textSequence;
        private Tween _counterTween;
        private AudioSource _audioSource;

        public void Awake()
        {
            _audioSource = GetComponent<AudioSource>();

            RefreshText();

            ScoreManager.MultiplierChanged += ScoreManagerOnMultiplierChanged;

            Counter.gameObject.SetActive(false);
            Text.gameObject.SetActive(false);
        }

        private void ScoreManagerOnMultiplierChanged(object sender, ValueChangedEventArgs valueChangedEventArgs)
        {
            if (valueChangedEventArgs.NewValue > valueChangedEventArgs.PreviousValue)
            {
                // The counter text is refreshed only on a rise. After a drop it is hidden, and the
                // next rise rewrites it before it is shown.
                RefreshText();

                //Clean up previous stuff
                if (_textSequence != null && _textSequence.IsActive())
                {
                    _textSequence.Kill();
                }

                if (_counterTween != null && _counterTween.IsActive())
                {
                    _counterTween.Kill();
                }

                //Counter
                Counter.gameObject.SetActive(true);
                Counter.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
                // Killing the earlier tweens first stops an unfinished pop or fade from writing
                // scale and alpha alongside these new ones.
                _counterTween = Counter.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutQuad);

                //Text
                Text.gameObject.SetActive(true);
                Text.text = "Perfect x" + valueChangedEventArgs.NewValue;
                // Keeps the color but sets alpha to 0, so the fade-in starts from invisible.
                Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, 0f);
                Text.transform.localScale = new Vector3(3f, 3f, 1f);

                // The banner fades in and shrinks from 3x to normal size over its first 0.1
                // seconds, then fades out from 1.6 to 2.6 seconds. The object stays active but
                // fully transparent after that.
                _textSequence = DOTween.Sequence();

                _textSequence.Insert(0, DOTween.ToAlpha(() => Text.color, value => Text.color = value, 1f, 0.1f).SetEase(Ease.OutQuad));
                _textSequence.Insert(0, Text.transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.OutQuad));

                _textSequence.Insert(1.6f, DOTween.ToAlpha(() => Text.color, value => Text.color = value, 0f, 1f).SetEase(Ease.OutQuad));

                _audioSource.Play();
            }
            else if (valueChangedEventArgs.NewValue < valueChangedEventArgs.PreviousValue)
            {
                // A drop, such as a spill resetting the multiplier to 1, stops all animation and
                // hides both elements at once.
                if (_textSequence != null && _textSequence.IsActive())
                {
                    _textSequence.Kill();
                }

                if (_counterTween != null && _counterTween.IsActive())
                {
                    _counterTween.Kill();
                }

                Counter.gameObject.SetActive(false);
                Text.gameObject.SetActive(false);
            }
        }

        private void RefreshText()
        {
            // Produces "x" followed by the value, for example "x3".
            Counter.text = string.Format("x{0}", ScoreManager.Multiplier);
        }
    }
}
