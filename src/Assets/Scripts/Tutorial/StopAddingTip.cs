/*
 * Makes the tip's text blink forever: from Start, its alpha tweens to 0 and back in an endless
 * yoyo, each half taking AlphaDuration seconds (0.1 by default).
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Tutorial
{
    internal class StopAddingTip : TutorialTip
    {
        public Text Text;
        public float AlphaDuration = 0.1f;

        public void Start()
        {
            DOTween.ToAlpha(
                () => Text.color,
                value => Text.color = value,
                0,
                AlphaDuration)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutQuad);
        }
    }
}
