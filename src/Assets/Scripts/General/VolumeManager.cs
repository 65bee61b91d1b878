/*
 * Mutes or restores three audio mixers according to GlobalSettings, keeping one instance alive
 * across scenes. Awake on the first instance records each mixer's exposed volume parameter as the
 * level to restore and subscribes to GlobalSettings.PropertyChanged. Start then applies the
 * current settings, and every later settings change reapplies them. Music follows MusicEnabled,
 * while the popcorn and general effects mixers both follow SFXEnabled.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Scripts.General
{
    class VolumeManager : MonoBehaviour
    {
        private static VolumeManager _instance;

        public static VolumeManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Finds the scene's instance when Instance is read before any Awake has set
                    // it.
                    _instance = FindObjectOfType<VolumeManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        public AudioMixer MusicAudioMixer;
        public AudioMixer PopcornAudioMixer;
        public AudioMixer GeneralSFXAudioMixer;

        private float _originalMusicVolume;
        private float _originalPopcornSFXVolume;
        private float _originalGeneralSFXVolume;

        /// <summary>
        /// The first instance persists across scenes and records each mixer's starting volume as
        /// its "on" level. Later copies destroy themselves, so only one subscribes. The instance
        /// may already be this one, found by an Instance call made before this Awake.
        /// </summary>
        public void Awake()
        {
            if (_instance == null || _instance == this)
            {
                _instance = this;
                DontDestroyOnLoad(this);
                
                MusicAudioMixer.GetFloat("MusicVolume", out _originalMusicVolume);
                PopcornAudioMixer.GetFloat("PopcornSFXVolume", out _originalPopcornSFXVolume);
                GeneralSFXAudioMixer.GetFloat("GeneralSFXVolume", out _originalGeneralSFXVolume);

                // The handler ignores which property changed, so setting Reviewed or
                // ViewedTutorial also reapplies all three volumes.
                GlobalSettings.PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs args) =>
                {
                    RefreshVolume();
                };
            }
            else if (this != _instance)
            {
                Destroy(gameObject);
            }

           
        }

        public void Start()
        {
            RefreshVolume();
        }

        private void RefreshVolume()
        {
            // A disabled group gets -90 on its exposed parameter; an enabled one gets back the
            // level recorded in Awake.
            MusicAudioMixer.SetFloat("MusicVolume", GlobalSettings.MusicEnabled ? _originalMusicVolume : -90);
            PopcornAudioMixer.SetFloat("PopcornSFXVolume", GlobalSettings.SFXEnabled ? _originalPopcornSFXVolume : -90);
            GeneralSFXAudioMixer.SetFloat("GeneralSFXVolume", GlobalSettings.SFXEnabled ? _originalGeneralSFXVolume : -90);
        }
    }
}
