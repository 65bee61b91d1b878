/*
 * A tutorial dialog whose close button raises Closed and then deactivates the dialog. On each
 * enable the button is hidden and faded in after CloseButtonAppearDelay seconds, or shown at once
 * when the delay is zero or less.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Tutorial
{
    internal class TutorialDialog : TutorialTip
    {
        public Button CloseButton;
        public float CloseButtonAppearDelay = 3;

        public event EventHandler Closed;

        public override void Awake()
        {
            base.Awake();

            CloseButton.onClick.AddListener(() =>
            {
                if (Closed != null)
                {
                    Closed(this, EventArgs.Empty);
                }

                gameObject.SetActive(false);
            });
        }

        public override void OnEnable()
        {
            base.OnEnable();

	        if (CloseButtonAppearDelay > 0)
	        {
                CloseButton.gameObject.SetActive(false);
                // Invoke looks the method up by name, so renaming EnableCloseButton breaks the
                // delayed appearance.
                Invoke("EnableCloseButton", CloseButtonAppearDelay);
	        }
	        else
	        {
                CloseButton.gameObject.SetActive(true);
	        }
        }

        private void EnableCloseButton()
        {
            // The button needs a CanvasGroup. Its alpha is zeroed before activation so the button
            // fades in over 0.3 seconds instead of appearing at once.
            var canvasGroup = CloseButton.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            CloseButton.gameObject.SetActive(true);
            DOTween.To(() => canvasGroup.alpha, value => canvasGroup.alpha = value, 1, 0.3f)
                .SetEase(Ease.InOutQuad);
        }
    }
}
