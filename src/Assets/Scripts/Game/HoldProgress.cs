/*
 * Wraps a UI Image fill as a progress value clamped to 0–1, so setting 1.3 stores 1. Disappear
 * pops the image to 1.4 scale in 0.05 s and then shrinks it to zero over 0.3 s. Afterwards it
 * resets fill to 0 and scale to 1 so the image can be reused.
 */
#region

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Assets.Scripts.Game
{
	internal class HoldProgress : MonoBehaviour
	{
		private Image _image;
		private Sequence _sequence;
		
		public float FillAmount 
		{
			get { return _image.fillAmount; }
			set { _image.fillAmount = Mathf.Clamp01 (value); }
		}
	
		public void Awake()
		{
			_image = GetComponent<Image> ();
		}

		public void Disappear()
		{
			FillAmount = 1f;
			_sequence = DOTween.Sequence ();
			_sequence.Insert (0f, transform.DOScale (new Vector3 (1.4f, 1.4f, 1f), 0.05f).SetEase (Ease.InOutQuad));
			_sequence.Append( transform.DOScale (new Vector3 (0, 0, 1f), 0.3f).SetEase (Ease.InOutQuad));
			_sequence.OnComplete (() =>
				{
					FillAmount = 0f;
					transform.localScale = Vector3.one;
				});
		}
	}
}
