/*
 * Animates a burner flame on and off. TurnOn grows the flame's height from zero with an elastic
 * ease while fading the sprite in and restarting the sound. TurnOff shrinks and fades the flame
 * while ramping the volume down, then stops the audio. The _isOn flag makes a repeated call to
 * either method do nothing. Awake records the starting volume and scale, which each cycle restores
 * to or animates toward.
 */
#region

using DG.Tweening;
using UnityEngine;

#endregion

namespace Assets.Scripts.Game
{
	internal class GasFire : MonoBehaviour
	{
		public AudioSource AudioSource;

		public float ActivationDuration = 0.3f;

		public SpriteRenderer SpriteRenderer;

		private Tween _volumeTween;
		private Tween _scaleTween;
		private Tween _alphaTween;
		private float _defaultVolume;
		private Vector3 _defaultScale;

		private bool _isOn;

		public void Awake ()
		{
			SpriteRenderer.color = new Color (1, 1, 1, 0);
			_defaultVolume = AudioSource.volume;
			_defaultScale = transform.localScale;
		}

		public void TurnOn ()
		{
			if (_isOn)
				return;

			_isOn = true;

			// Killing leaves any running fade-out where it is, and the lines below reset volume,
			// height and alpha, so the new fade-in always starts from zero.
			if (_volumeTween != null && _volumeTween.IsActive ())
				_volumeTween.Kill ();
			if (_scaleTween != null && _scaleTween.IsActive ())
				_scaleTween.Kill ();
			if (_alphaTween != null && _alphaTween.IsActive ())
				_alphaTween.Kill ();

			AudioSource.volume = _defaultVolume;
			AudioSource.Stop ();
			transform.localScale = new Vector3 (_defaultScale.x, 0, _defaultScale.z);
			SpriteRenderer.color = new Color (1, 1, 1, 0);
			
			_scaleTween = transform.DOScaleY (_defaultScale.y, ActivationDuration).SetEase (Ease.OutElastic);
			_alphaTween = DOTween.ToAlpha (() => SpriteRenderer.color,
			                               value => SpriteRenderer.color = value,
			                               1f, _scaleTween.Duration (true) * 0.8f)
			                     .SetEase (Ease.OutQuad);

			AudioSource.Play ();
		}

		public void TurnOff ()
		{
			if (!_isOn)
				return;

			_isOn = false;

			// Completing jumps a running fade-in to its end state, so the fade-out starts from
			// full height and alpha. With ActivationDuration 0.3 the alpha fade lasts 0.24 s.
			if (_volumeTween != null && _volumeTween.IsActive ())
				_volumeTween.Complete ();
			if (_scaleTween != null && _scaleTween.IsActive ())
				_scaleTween.Complete ();
			if (_alphaTween != null && _alphaTween.IsActive ())
				_alphaTween.Complete ();

			_scaleTween = transform.DOScaleY (0f, ActivationDuration).SetEase (Ease.InSine);
			_alphaTween = DOTween.ToAlpha (() => SpriteRenderer.color,
			                               value => SpriteRenderer.color = value,
			                               0f, _scaleTween.Duration (true) * 0.8f)
			                     .SetEase (Ease.OutSine);
			_volumeTween = DOTween.To (() => AudioSource.volume,
			                           value => AudioSource.volume = value,
			                           0f, ActivationDuration)
			                      .SetEase (Ease.OutSine).OnComplete (AudioSource.Stop);
		}
	}
}
