/*
 * Shows the score on a Text, counting up one point at a time toward ScoreManager.Score, with a
 * scale pop and a sound for each point.
 */
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    class ScoreCounter : MonoBehaviour
    {
        public ScoreManager ScoreManager;

        private Text _text;
        private int _visibleScore;
        private Tween _scaleTween;
        private AudioSource _audioSource;

        public void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
        }

        public void Start()
        {
            _text = GetComponent<Text>();
            _visibleScore = ScoreManager.Score;
            _text.text = _visibleScore.ToString(CultureInfo.InvariantCulture);
        }

        public void Update()
        {
            if (_visibleScore < ScoreManager.Score)
            {
                // A new step starts only after the previous 0.3 second pop has ended, so a jump of
                // 3 points takes about 0.9 seconds to show.
                if (_scaleTween == null || !_scaleTween.IsActive())
                {
                    _visibleScore++;
                    _text.text = _visibleScore.ToString(CultureInfo.InvariantCulture);

                    transform.localScale = new Vector3(1.3f, 1.3f, 1f);
                    _scaleTween = transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutQuad);

                    _audioSource.Play();
                }
            }
        }
    }
}
