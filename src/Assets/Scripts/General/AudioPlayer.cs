/*
 * Plays a given clip on one assigned AudioSource. Each call swaps in the new clip and restarts it.
 */
using UnityEngine;

namespace Assets.Scripts.General
{
    class AudioPlayer : MonoBehaviour
    {
        public AudioSource AudioSource;

        public void Play(AudioClip audioClip)
        {
            AudioSource.clip = audioClip;
            AudioSource.Play();
        }
    }
}
