/*
 * Plays a cover-hit sound when the cover strikes a table or a pot body, at most once per surface
 * kind for the life of each instance. Awake caches the audio source, polygon collider and
 * rigidbody, and loads three clips per surface from Resources. OnCollisionEnter2D picks a random
 * clip for the surface and sets that surface's flag. The flags are never reset, so once both are
 * set every later collision is ignored. The collider and rigidbody are exposed as read-only
 * properties for other code.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class PotCover : MonoBehaviour
    {
        private AudioSource _audioSource;
        /// <summary>
        /// Set once a table sound has played; it silences all later table hits.
        /// </summary>
        private bool _playedTableHit;
        private bool _playedPotBodyHit;
        private List<AudioClip> _tableAudioHits;
        private List<AudioClip> _potAudioHits;

        public PolygonCollider2D PolyCollider { get; private set; }
        public Rigidbody2D Rigidbody2D { get; private set; }

        public void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
            PolyCollider = GetComponent<PolygonCollider2D>();
            Rigidbody2D = GetComponent<Rigidbody2D>();
            _tableAudioHits = new List<AudioClip>() { Resources.Load<AudioClip>("CoverHit1"), Resources.Load<AudioClip>("CoverHit2"), Resources.Load<AudioClip>("CoverHit3") };
            _potAudioHits = new List<AudioClip>() { Resources.Load<AudioClip>("LightCoverHit1"), Resources.Load<AudioClip>("LightCoverHit2"), Resources.Load<AudioClip>("LightCoverHit3") };
        }

        public void OnCollisionEnter2D(Collision2D coll)
        {
            // Skip collisions once both sounds have played, and skip soft contacts whose relative
            // speed is below 1.0.
            if ((_playedPotBodyHit && _playedTableHit) || coll.relativeVelocity.magnitude < 1.0f)
            {
                return;
            }

            // The table is checked first, so a single collision sets at most one flag.
            if (!_playedTableHit && coll.gameObject.CompareTag("Table"))
            {
                // The int overload of Random.Range excludes its max, so three clips give an index
                // of 0, 1 or 2.
                _audioSource.clip = _tableAudioHits.Count == 1 ? _tableAudioHits[0] : _tableAudioHits[Random.Range(0, _tableAudioHits.Count)];
                _audioSource.Play();
                _playedTableHit = true;
            }
            else if (!_playedPotBodyHit && coll.gameObject.CompareTag("PotBody"))
            {
                _audioSource.clip = _potAudioHits.Count == 1 ? _potAudioHits[0] : _potAudioHits[Random.Range(0, _potAudioHits.Count)];
                _audioSource.Play();
                _playedPotBodyHit = true;
            }
        }
    }
}
