/*
 * Persists player settings as 0 or 1 ints in PlayerPrefs and raises a static PropertyChanged event
 * whenever one is set. The static constructor seeds any missing keys with sound and music on and
 * the reviewed and tutorial flags off, then saves. IsFirstLaunch is decided once per run: it is
 * true only when the FirstLaunch key was absent, and writing the key makes later runs see false.
 * Each setter writes the value, saves at once, then notifies listeners such as VolumeManager,
 * passing the PlayerPrefs key as the property name.
 */
using System.ComponentModel;
using UnityEngine;

namespace Assets.Scripts.General
{
    public static class GlobalSettings
    {
        public static readonly string SFXPropertyName;
        public static readonly string MusicPropertyName;
        public static readonly string ReviewPropertyName;
        public static readonly string IsFirstLaunchPropertyName;
        public static readonly string ViewedTutorialPropertyName;

        static GlobalSettings()
        {
            SFXPropertyName = "SoundEnabled";
            MusicPropertyName = "MusicEnabled";
            ReviewPropertyName = "Reviewed";
            IsFirstLaunchPropertyName = "FirstLaunch";
            ViewedTutorialPropertyName = "ViewedTutorial";

            //initialize to true at run-time if value was NOT set elsewhere
            if(!PlayerPrefs.HasKey(SFXPropertyName ))
            {
                PlayerPrefs.SetInt(SFXPropertyName, 1);    
            }

            if (!PlayerPrefs.HasKey(MusicPropertyName))
            {
                PlayerPrefs.SetInt(MusicPropertyName, 1);
            }

            if (!PlayerPrefs.HasKey(ReviewPropertyName))
            {
                PlayerPrefs.SetInt(ReviewPropertyName, 0);
            }

            if (!PlayerPrefs.HasKey(ViewedTutorialPropertyName))
            {
                PlayerPrefs.SetInt(ViewedTutorialPropertyName, 0);
            }

            // Only the key's presence is tested here; the stored 0 plays no part in deciding
            // IsFirstLaunch.
            if (!PlayerPrefs.HasKey(IsFirstLaunchPropertyName))
            {
                PlayerPrefs.SetInt(IsFirstLaunchPropertyName, 0);
                IsFirstLaunch = true;
            }
            else
            {
                IsFirstLaunch = false;
            }

            // Saving here makes the seeded keys, including FirstLaunch, persist even if the app
            // ends before another save.
            PlayerPrefs.Save();
        }

        public static event PropertyChangedEventHandler PropertyChanged;
        
        public static bool SFXEnabled
        {
            // Any stored value other than 1 reads as false.
            get { return PlayerPrefs.GetInt(SFXPropertyName) == 1; }
            set
            {
                PlayerPrefs.SetInt(SFXPropertyName, value ? 1 : 0);
                PlayerPrefs.Save();
                // Handlers receive the PlayerPrefs key, not the C# property name, so they should
                // compare against SFXPropertyName and its siblings.
                OnPropertyChanged(SFXPropertyName);
            }
        }

        public static bool MusicEnabled
        {
            get { return PlayerPrefs.GetInt(MusicPropertyName) == 1; }
            set
            {
                PlayerPrefs.SetInt(MusicPropertyName, value ? 1 : 0);
                PlayerPrefs.Save();
                OnPropertyChanged(MusicPropertyName);
            }
        }

        public static bool Reviewed
        {
            get { return PlayerPrefs.GetInt(ReviewPropertyName) == 1; }
            set
            {
                PlayerPrefs.SetInt(ReviewPropertyName, value ? 1 : 0);
                PlayerPrefs.Save();
                OnPropertyChanged(ReviewPropertyName);
            }
        }

        public static bool ViewedTutorial
        {
            get { return PlayerPrefs.GetInt(ViewedTutorialPropertyName) == 1; }
            set
            {
                PlayerPrefs.SetInt(ViewedTutorialPropertyName, value ? 1 : 0);
                PlayerPrefs.Save();
                OnPropertyChanged(ViewedTutorialPropertyName);
            }
        }

        public static bool IsFirstLaunch { get; private set; }

        private static void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a subscriber removed between the null check and the
            // call cannot cause a null invocation; sender is null because the class is static.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(null, new PropertyChangedEventArgs(propertyName));
        }
    }
}
