/*
 * Plays collision sounds for one piece of popcorn. The first qualifying table hit plays once per
 * instance. Hits on popcorn or pot body play a random clip, up to MaxPlayedHits per instance, and
 * are spaced out by an interval shared across all instances.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game
{
    using UnityEngine;
    
    class PopcornHitAudio : MonoBehaviour
    {
        public List<AudioClip> TableHitSounds;
        public List<AudioClip> SelfHitSounds;
        public float GlobalPlayInterval = .05f;
        public float VelocitySoundLimit = .05f;
        public int MaxPlayedHits = 4;
        public float InitialInactivity = 2;
        public AudioSource TableHitAudioSource;
        public AudioSource SelfHitAudioSource;
        

        private bool _playedTableHit;
        /// <summary>
        /// Static, so one popcorn's self-hit sound delays every other instance's self-hit sound.
        /// </summary>
        private static float _globalLastPlayTime;
        private int _playedHits;
        private float _startTime;

        public void Start() {
            _startTime = Time.time;
        }

        public void OnCollisionEnter2D(Collision2D coll) {
            // Hits are silent for InitialInactivity seconds after Start.
            if (Time.time - _startTime < InitialInactivity) return;

            // Unity still sends collision messages to disabled components, so this check is
            // needed.
            if (!enabled) return;

            if (coll.relativeVelocity.magnitude < VelocitySoundLimit) return;

            // Table hits return before the cap and interval checks, so they are neither counted
            // nor throttled.
            if (coll.collider.gameObject.CompareTag("Table"))
            {
                if (_playedTableHit == false)
                {
                    _playedTableHit = true;
                    // Random.Range with int arguments excludes the upper bound, so every index is
                    // valid.
                    var clipToPlay = TableHitSounds.Count == 1 ? TableHitSounds[0] : TableHitSounds[Random.Range(0, TableHitSounds.Count)];
                    TableHitAudioSource.clip = clipToPlay;
                    TableHitAudioSource.Play();    
                }
              
                return;
            }

            // With the default of 4, a fifth popcorn or pot-body hit is silent.
            if (_playedHits >= MaxPlayedHits) return;

            if (Time.time - _globalLastPlayTime < GlobalPlayInterval) return;

            if (coll.collider.gameObject.CompareTag("Popcorn") || coll.collider.gameObject.CompareTag("PotBody"))
            {
                var clipToPlay = SelfHitSounds.Count == 1 ? SelfHitSounds[0] : SelfHitSounds[Random.Range(0, SelfHitSounds.Count)];
                SelfHitAudioSource.clip = clipToPlay;
                SelfHitAudioSource.Play();

                _playedHits++;

                _globalLastPlayTime = Time.time;
            }
        }
    }
}
