using UnityEngine;

namespace Assets.Scripts.Common
{
    /// <summary>
    /// Persistent singleton that plays the button click sound from its AudioSource.
    /// </summary>
    internal class Click : MonoBehaviour
    {
        private static Click _instance;
        private AudioSource _audioSource;

        /// <summary>
        /// Falls back to a scene search when accessed before Awake.
        /// </summary>
        public static Click Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<Click>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        public void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
            if (_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(this);
            }
            else if (this != _instance)
            {
                Destroy(gameObject);
            }
        }

        public void Play()
        {
            _audioSource.Play();
        }
    }
}
