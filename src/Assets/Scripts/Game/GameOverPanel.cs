/*
 * Shows the end-of-round screen. Appear hides the in-game HUD and runs the grayscale, fisheye,
 * white-flash and camera-zoom effects. It then picks header and footer text from the score and the
 * end reason, fades the panel in and plays a sound. Once the panel is active, a click outside the
 * UI or on the retry button reloads the current scene. ShowTapToContinue is reached through Invoke
 * by name, and it replaces the footer reason with the retry prompt after a delay that depends on
 * the reason.
 */
#region

using System;
using Assets.Scripts.Common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Debug = UnityEngine.Debug;

#endregion

namespace Assets.Scripts.Game
{
	internal class GameOverPanel : MonoBehaviour
	{
		public Text Header;
		public Text Footer;
		public Text ScoreText;
		public Grayscale Grayscale;
		public Image WhiteCover;
		public Fisheye Fisheye;
		public float EffectDuration = 6f;
		public GameObject MultiplierText;
		public GameObject MultiplierCounter;
		public GameObject StabilityProgress;
		public GameObject CrossPanel;

		public AudioClip GameOverAudioClip;
		public AudioClip HighScoreAudioClip;

		public AudioSource AudioSource;

		/// <summary>
		/// Update runs only while this object is active and enabled, and then any left click that
		/// is not over UI reloads the current scene.
		/// </summary>
		public void Update ()
		{
			if (Input.GetMouseButtonDown (0) && !Helper.IsPointerOverUI ())
			{
				Click.Instance.Play ();
				Application.LoadLevel (Application.loadedLevelName);
			}
		}

		public void Appear (LevelOverReason overReason, int score, bool isHighscore, Button retryButton)
		{
			MultiplierCounter.SetActive (false);
			MultiplierText.SetActive (false);
			StabilityProgress.SetActive (false);
			CrossPanel.SetActive (false);

			retryButton.gameObject.SetActive (true);
			var image = retryButton.GetComponent<Image> ();
			if (image != null)
				image.color = new Color (image.color.r, image.color.g, image.color.b, 1f);
			retryButton.onClick.AddListener (() =>
				{
					Click.Instance.Play ();
					Application.LoadLevel (Application.loadedLevelName);
				});

			ScoreText.color = Color.white;
			Grayscale.enabled = true;

			Fisheye.enabled = true;
			Fisheye.strengthX = 1f;
			Fisheye.strengthY = 1f;
			WhiteCover.enabled = true;
			DOTween.ToAlpha (() => WhiteCover.color,
			                 value => WhiteCover.color = value,
			                 0f, EffectDuration)
			       .SetEase (Ease.OutQuad);
			DOTween.To (() => Fisheye.strengthX, value =>
				{
					Fisheye.strengthX = value;
					Fisheye.strengthY = value;
				},
			            0f, EffectDuration)
			       .SetEase (Ease.OutBack);
			// The tween's end value is read after the += 2, so the camera zooms out by 2 units at
			// once and eases back to its original size over a third of EffectDuration (2 s at the
			// default 6).
			Camera.main.orthographicSize += 2;
			DOTween.To (() => Camera.main.orthographicSize,
			            value => Camera.main.orthographicSize = value,
			             Camera.main.orthographicSize - 2, EffectDuration / 3)
			       .SetEase (Ease.OutQuad);

			gameObject.SetActive (true);
			var canvasGroup = GetComponent<CanvasGroup> ();
			canvasGroup.alpha = 0;

			// A high score wins over the score bands. Otherwise a score of 12 gives "Great
			// Score!", 15 or more gives "Amazing Score!", and below 5 the header keeps whatever
			// text and color it already had.
			if (isHighscore)
			{
				Header.text = "New High Score!";
				Header.color = Color.green;
			}
			else if (score >= 5)
			{
				Header.color = Color.green;
				if (score >= 15)
				{
					Header.text = "Amazing Score!";
				}
				else if (score >= 10)
				{					
					Header.text = "Great Score!";
				}
				else if (score >= 5)
				{
					Header.text = "Good Score!";
				}
			}
			
			switch (overReason)
			{
				case LevelOverReason.None:
					ShowTapToContinue ();
					break;
				case LevelOverReason.InsuffiecentPopcorn:
				case LevelOverReason.Timeout:
					Footer.text = "Not enough popcorn";
					// Invoke finds the method by its name string, so renaming ShowTapToContinue
					// breaks these calls without a compile error.
					Invoke ("ShowTapToContinue", 4f);
					break;
				case LevelOverReason.PopcornOverflow:
					Footer.text = "Too much waste";
					Invoke ("ShowTapToContinue", 4f);
					break;
				case LevelOverReason.Retry:
					Footer.text = String.Empty;
					Invoke ("ShowTapToContinue", 0f);
					break;
				default:
					throw new ArgumentOutOfRangeException ("overReason");
			}

			DOTween.To (() => canvasGroup.alpha,
			            value => canvasGroup.alpha = value,
			            1f, 0.3f)
			       .SetEase (Ease.InOutQuad);

			AudioSource.clip = isHighscore ? HighScoreAudioClip : GameOverAudioClip;
			AudioSource.Play ();
		}

		private void ShowTapToContinue ()
		{
			// The footer fades out over 0.3 s, swaps its text while invisible and fades back in,
			// so the text change is never seen mid-fade.
			DOTween.ToAlpha (() => Footer.color, value => Footer.color = value, 0f, 0.3f)
			       .SetEase (Ease.InOutQuad).OnComplete (() =>
				       {
					       Footer.text = "press anywhere to retry";
					       DOTween.ToAlpha (() => Footer.color, value => Footer.color = value, 1f, 0.3f)
					              .SetEase (Ease.InOutQuad);
				       });
		}
	}
}
