/*
 * Animates a hand icon that shows where to touch for a given pot. SetPot stops any previous
 * animation, makes the hand transparent, and works out two horizontal screen positions at 20% and
 * 80% across the input area. The hand fades in while sliding to the left position, and once that
 * finishes a looping sequence swings it between right and left, 0.7 seconds per leg, until the
 * next SetPot.
 */
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.General;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    class PointingHand : MonoBehaviour
    {
        public Image HandImage;

        private Sequence _initialSequence;
        private Sequence _moveSequence;
        private float _tweenDuration = 0.7f;

        public void Awake()
        {
            HandImage.color = new Color(1,1,1,0);
        }

        public void SetPot(Pot pot)
        {
            // Killing the old sequences first keeps an unfinished fade from a previous pot from
            // starting its loop with stale positions.
            if (_initialSequence != null && _initialSequence.IsActive())
                _initialSequence.Kill();

            if (_moveSequence != null && _moveSequence.IsActive())
                _moveSequence.Kill();

            HandImage.color = new Color(1, 1, 1, 0);
            var rectTransform = HandImage.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(0,rectTransform.anchoredPosition.y);

            float rightPos;
            float leftPos;
            if (GameHelper.IsOnDesktopPlatform())
            {
                transform.position = new Vector2(transform.position.x,
                    Helper.ConvertToPixelsY(pot.SpawnPoint.position.y - Camera.main.transform.position.y + GlobalConstants.ScreenAreaInUnits.size.y/2, GlobalConstants.ScreenAreaInUnits.size.y));
                //convert to camera world coords
                rightPos = pot.TouchSpawnRegion.bounds.min.x + pot.TouchSpawnRegion.bounds.size.x*0.8f;
                leftPos = pot.TouchSpawnRegion.bounds.min.x + pot.TouchSpawnRegion.bounds.size.x*0.2f;

                // The two positions lie at 20% and 80% of the pot's touch region width in world
                // units; shifting by half the screen area width and converting gives pixels, so a
                // region starting at -3 with width 6 yields -1.8 and 1.8 before the shift.
                rightPos = Helper.ConvertToPixelsX(rightPos + GlobalConstants.ScreenAreaInUnits.size.x/2, GlobalConstants.ScreenAreaInUnits.size.x);
                leftPos = Helper.ConvertToPixelsX(leftPos + GlobalConstants.ScreenAreaInUnits.size.x/2, GlobalConstants.ScreenAreaInUnits.size.x);
            }
            else
            {
                leftPos = Screen.width*0.2f;
                rightPos = Screen.width*0.8f;
            }

            _initialSequence = DOTween.Sequence();
            _initialSequence.Insert(0, DOTween.ToAlpha(() => HandImage.color, value => HandImage.color = value, 1, _tweenDuration).SetEase(Ease.OutQuad));
            _initialSequence.Insert(0, transform.DOMoveX(leftPos, _tweenDuration).SetEase(Ease.InOutQuad));
            _initialSequence.OnComplete(() =>
            {
                _moveSequence = DOTween.Sequence();
                _moveSequence.Append(transform.DOMoveX(rightPos, _tweenDuration).SetEase(Ease.InOutQuad));
                _moveSequence.Append(transform.DOMoveX(leftPos, _tweenDuration).SetEase(Ease.InOutQuad));
                _moveSequence.SetLoops(-1, LoopType.Yoyo);
            });
        }
    }
}
