/*
 * A spill marker that toggles between lit and unlit, ignoring a request for the state it is
 * already in. Lighting plays its sound, turns it red and shrinks it from 0.3 oversize to normal.
 * Unlighting restores the scale and fades back to the colour read in Awake.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    internal class Cross : MonoBehaviour
    {
        private Image _image;
        private Tween _tween;
        private Color _originalColor;
        public bool IsOn { get; private set; }
        private AudioSource _audioSource;

        public void Awake()
        {
            _image = GetComponent<Image>();
            _originalColor = _image.color;
            _audioSource = GetComponent<AudioSource>();
        }

        public void TurnOn()
        {
            if (IsOn)
                return;
            IsOn = true;
            _audioSource.Play();
            // Killing the running tween stops an earlier scale or colour fade from overwriting the
            // new state.
            if (_tween != null && _tween.IsActive())
                _tween.Kill();
            transform.localScale += new Vector3(0.3f,0.3f);
            _image.color = Color.red;
            _tween = transform.DOScale(Vector3.one, 0.16f)
                .SetEase(Ease.OutQuad);
        }

        public void TurnOff()
        {
            if (!IsOn)
                return;
            IsOn = false;
            if (_tween != null && _tween.IsActive())
                _tween.Kill();
            transform.localScale = Vector3.one;
            _tween = DOTween.To(() => _image.color, value => _image.color = value, _originalColor, 0.3f)
                .SetEase(Ease.InOutQuad);
        }
    }
}
