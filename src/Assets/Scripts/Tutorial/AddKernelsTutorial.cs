/*
 * Drives the tutorial step where the player presses and holds to add kernels to the active pot.
 * Awake hides the mistake overlay and picks the desktop or mobile hint text. It also reacts to
 * PopcornManager refusing a spawn position by flashing the pointing hand red and playing the fault
 * clip. SetState is fed a level result and switches between the plain start view and a mistake
 * view. The mistake view shows the character, a speech bubble explaining the error and a brief
 * overlay flash.
 */
using System;
using Assets.Scripts.Game;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Tutorial
{
    internal class AddKernelsTutorial : TutorialTip
    {
        public float MistakeFade = 0.2f;

        public PointingHand PointingHand;
        public Text MobilePressHold;
        public Text DesktopPressHold;
        public Text SpeechBubbleText;
        public Image SpeechBubble;
        public Image Character;
        public Image MistakeImage;
        public TutorialGameManager TutorialGameManager;

        public AudioClip FaultAudioClip;

        public PopcornManager PopcornManager;

        private Tween _fingerColorTween;

        public override void Awake()
        {
            base.Awake();
            // Only the alpha is zeroed, so the overlay keeps its colour for the flash in SetState.
            MistakeImage.color = new Color(MistakeImage.color.r, MistakeImage.color.g, MistakeImage.color.b, 0);

            if (GameHelper.IsOnDesktopPlatform())
            {
                DesktopPressHold.gameObject.SetActive(true);
                MobilePressHold.gameObject.SetActive(false);
            }
            else
            {
                DesktopPressHold.gameObject.SetActive(false);
                MobilePressHold.gameObject.SetActive(true);
            }

            PopcornManager.SpawnPositionRefused += (sender, args) =>
            {
                if (_fingerColorTween != null && _fingerColorTween.IsActive())
                {
                    // Kill(true) completes the previous flash first, so a quick second refusal
                    // starts from a fresh red instead of stacking two colour tweens.
                    _fingerColorTween.Kill(true);
                }

                PointingHand.HandImage.color = Color.red;
                _fingerColorTween = DOTween.To(() => PointingHand.HandImage.color, value => PointingHand.HandImage.color = value, Color.white, 0.618f)
                    .SetEase(Ease.OutQuad);

                AudioSource.clip = FaultAudioClip;
                AudioSource.Play();
            };
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Aims the hand at whichever pot TutorialGameManager reports as active each time the
            // step is shown.
            PointingHand.SetPot(TutorialGameManager.ActivePot);
        }

        public void SetState(LevelResultEventArgs levelResultEventArgs)
        {
            // Null or None means no mistake: the bubble and character are hidden and the
            // startup clip is queued.
            if (levelResultEventArgs == null || levelResultEventArgs.LevelOverReason == LevelOverReason.None)
            {
                AudioSource.clip = StartupAudioClip;
                SpeechBubble.gameObject.SetActive(false);
                Character.gameObject.SetActive(false);
            }
            else
            {
                SpeechBubble.gameObject.SetActive(true);
                Character.gameObject.SetActive(true);
                AudioSource.clip = FaultAudioClip;
                // The overlay jumps to full opacity and fades out over MistakeFade seconds (0.2 by
                // default), giving a short flash.
                MistakeImage.color = new Color(MistakeImage.color.r, MistakeImage.color.g, MistakeImage.color.b, 1);
                DOTween.ToAlpha(
                    () => MistakeImage.color,
                    value => MistakeImage.color = value,
                    0,
                    MistakeFade)
                    .SetEase(Ease.InQuad);

                switch (levelResultEventArgs.LevelOverReason)
                {
                    // Running out of time and adding too little share the "hold longer" hint; any
                    // reason other than these three throws.
                    case LevelOverReason.InsuffiecentPopcorn:
                    case LevelOverReason.Timeout:
                        SpeechBubbleText.text = "Not enough! Press and hold longer.";
                        break;
                    case LevelOverReason.PopcornOverflow:
                        SpeechBubbleText.text = "Too much! Try adding less.";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
