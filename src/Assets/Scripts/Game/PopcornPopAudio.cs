/*
 * Plays a random pop clip when the linked Popcorn raises Popped. The delay is shared across every
 * instance, so overlapping pops collapse into one sound per PlayInterval.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game
{
    using UnityEngine;

    class PopcornPopAudio : MonoBehaviour{
        public float PlayInterval = .05f;
        public List<AudioClip> PopSounds;
        public Popcorn Popcorn;
        public AudioSource AudioSource;

        /// <summary>
        /// Static, so the throttle applies across all instances.
        /// </summary>
        private static float _lastPlayTime;

        public void Awake() {
            Popcorn.Popped += PopcornOnPopped;
        }

        private void PopcornOnPopped(object sender, System.EventArgs eventArgs) {
            if (Time.time - _lastPlayTime < PlayInterval) return;

            var clipToPlay = PopSounds.Count == 1 ? PopSounds[0] : PopSounds[Random.Range(0, PopSounds.Count)];

            _lastPlayTime = Time.time;

            AudioSource.clip = clipToPlay;
            AudioSource.Play();
        }

    }
}
