/*
 * Plays the ambient clip from the start and, the first time the score reaches MusicStartScore,
 * crossfades into one random music clip, fading the ambient back in when that clip's length has
 * passed or the game ends. All fades share _soundTween, and each path kills the running fade
 * first, so only one fade ever drives the volumes.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Game
{
    internal class AmbiencePlayer : MonoBehaviour
    {
        public int MusicStartScore;
        public List<AudioClip> MusicAudioClips;
        public int MusicSwitchDuration = 20;
        public AudioClip AmbientAudioClip;
        public AudioSource AmbientAudioSource;
        public AudioSource MusicAudioSource;
        public GameManager GameManager;

        private Tween _soundTween;

        public void Awake()
        {
            //Play the ambient immediately
            AmbientAudioSource.clip = AmbientAudioClip;
            AmbientAudioSource.Play();
            //Invoke music when score exceeds some value
            GameManager.ScoreManager.ScoreChanged += ScoreManagerOnScoreChanged;
            //Smooth sound removal when the level is over
            GameManager.GameOver += GameManagerOnGameOver;
        }

        private void GameManagerOnGameOver(object sender, GameOverEventArgs gameOverEventArgs)
        {
            if (_soundTween != null && _soundTween.IsActive())
                _soundTween.Kill();
            MusicAudioSource.Stop();
            ActivateAmbience();
        }

        private void ScoreManagerOnScoreChanged(object sender, ValueChangedEventArgs args)
        {
            // The handler unsubscribes itself on first use, so later score changes never restart
            // the music. Integer Random.Range excludes its upper bound, so every clip can be
            // picked and the list needs at least one.
            if (args.NewValue >= MusicStartScore)
            {
                //Unsubscribe, no need for this.
                GameManager.ScoreManager.ScoreChanged -= ScoreManagerOnScoreChanged;
                //Play a random clip
                MusicAudioSource.clip = MusicAudioClips[Random.Range(0, MusicAudioClips.Count)];
                // Music starts silent and the tween moves it from 0 to 1 while the ambient gets
                // the rest (music 0.25, ambient 0.75). On completion the ambient is stopped.
                MusicAudioSource.volume = 0;
                MusicAudioSource.Play();
                //Schedule the end
                Invoke("ActivateAmbience", MusicAudioSource.clip.length);
                //Covert the sound for some MusicSwitchDuration
                if (_soundTween != null && _soundTween.IsActive())
                    _soundTween.Kill();
                _soundTween = DOTween.To(() => MusicAudioSource.volume, value =>
                    {
                        MusicAudioSource.volume = value;
                        AmbientAudioSource.volume = 1 - value;
                    }, 1, MusicSwitchDuration)
                    .SetEase(Ease.InOutQuad)
                    .OnComplete(() => AmbientAudioSource.Stop());
            }
        }

        /// <summary>
        /// Fades the ambient back to 1 at five seconds per missing unit: from 0 it takes 5 s, from
        /// 0.6 it takes 2 s. The music volume is not touched here.
        /// </summary>
        private void ActivateAmbience()
        {
            if (_soundTween != null && _soundTween.IsActive())
                _soundTween.Kill();
            if (AmbientAudioSource.volume < 1)
                _soundTween = DOTween.To(() => AmbientAudioSource.volume, value => AmbientAudioSource.volume = value, 1,
                    (1 - AmbientAudioSource.volume)*5)
                    .SetEase(Ease.InOutQuad);
            // The crossfade stops the ambient source when it completes, so it must be restarted
            // here.
            if (!AmbientAudioSource.isPlaying)
                AmbientAudioSource.Play();
        }
    }
}
