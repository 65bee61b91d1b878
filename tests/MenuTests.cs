/*
 * Tests the main menu, the settings panel and the ad banner by launching the app with chosen saved
 * values and clicking buttons by name. Volume reads a mixer parameter back. MainPanelShown tells
 * the two panels apart by which screen manager exists. The sound test saves its settings to a
 * temporary JSON prefs file and relaunches to show they persist; its finally block detaches and
 * deletes that file.
 */
using System.IO;
using System.Linq;
using Assets.Scripts.General;
using Assets.Scripts.ScreenManagers;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace Tests
{
    /// <summary>The main menu, the settings panel and the banner.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Only the out value is returned. Whether GetFloat found the parameter is not checked.
        /// </summary>
        private static float Volume(AudioMixer mixer, string parameter)
        {
            mixer.GetFloat(parameter, out float value);
            return value;
        }

        /// <summary>
        /// True only while MainScreenManager exists and SettingsScreenManager does not, so an open
        /// settings panel reads as false.
        /// </summary>
        private static bool MainPanelShown => World.Find<MainScreenManager>() != null && World.Find<SettingsScreenManager>() == null;

        [Fact]
        public void FirstLaunchGoesStraightToTheTutorial()
        {
            // With the tutorial not yet viewed, launching lands in the Tutorial scene instead of
            // Main.
            World.Launch(viewedTutorial: false);

            Assert.Equal("Tutorial", Application.loadedLevelName);
            World.NoErrors();
        }

        [Fact]
        public void MainMenuShowsTheSavedHighScoreAndPlayOpensTheGame()
        {
            World.Launch(highScore: 7);
            Assert.Equal("High Score: 7", World.Text("HighScoreText").text);

            World.Click("PlayBtn");

            Assert.Equal("Game", Application.loadedLevelName);
            World.NoErrors();
        }

        [Fact]
        public void SoundAndMusicTogglesChangeTheTextsMuteTheMixersAndSurviveARestart()
        {
            string prefs = Path.GetTempFileName();
            // Both toggles start on, so each click below has a known starting state.
            File.WriteAllText(prefs, "{\"SoundEnabled\": 1, \"MusicEnabled\": 1}");
            try
            {
                World.Launch(prefsFile: prefs);
                World.Click("SettingsBtn");
                SettingsScreenManager settings = World.Find<SettingsScreenManager>();
                VolumeManager volume = VolumeManager.Instance;
                Assert.Equal("Sound is On", World.Label(settings.SoundButton));

                World.Click("SoundButton");
                Assert.Equal("Sound is Off", World.Label(settings.SoundButton));
                // Turning sound off mutes both effect mixers to -90 and leaves music at 0. The
                // music toggle affects only the music mixer.
                Assert.Equal(-90, Volume(volume.PopcornAudioMixer, "PopcornSFXVolume"));
                Assert.Equal(-90, Volume(volume.GeneralSFXAudioMixer, "GeneralSFXVolume"));
                Assert.Equal(0, Volume(volume.MusicAudioMixer, "MusicVolume"));

                World.Click("MusicButton");
                Assert.Equal("Music is Off", World.Label(settings.MusicButton));
                Assert.Equal(-90, Volume(volume.MusicAudioMixer, "MusicVolume"));
                World.Click("MusicButton");
                Assert.Equal(0, Volume(volume.MusicAudioMixer, "MusicVolume"));

                // A new start reads the saved choice back.
                Engine.Quit();
                World.Launch(prefsFile: prefs);
                World.Click("SettingsBtn");
                Assert.Equal("Sound is Off", World.Label(World.Find<SettingsScreenManager>().SoundButton));
                Assert.Equal(-90, Volume(VolumeManager.Instance.PopcornAudioMixer, "PopcornSFXVolume"));
                World.NoErrors();
            }
            finally
            {
                // This runs even after a failed assertion, so later tests do not read this file.
                Engine.UsePrefsFile(null);
                File.Delete(prefs);
            }
        }

        /// <summary>
        /// The Reader is created before the VolumeManager in the scene. Its Awake therefore asserts
        /// that VolumeManager.Instance can be found before that manager's own Awake has run.
        /// </summary>
        private class ReadsTheVolumeManagerInAwake : MonoBehaviour
        {
            public void Awake()
            {
                Assert.True(VolumeManager.Instance != null);
            }
        }

        [Fact]
        public void AVolumeManagerFoundBeforeItsAwakeStillKeepsAndAppliesTheSettings()
        {
            var music = new AudioMixer();
            // The music mixer is set to -5 before launch. It must still read -5 afterwards, and
            // re-enabling music must restore -5, not 0.
            music.SetFloat("MusicVolume", -5);
            Engine.RegisterScene("EarlyVolumeRead", 3, () =>
            {
                new GameObject("Reader", typeof(ReadsTheVolumeManagerInAwake));
                VolumeManager volume = new GameObject("VolumeManager").AddComponent<VolumeManager>();
                volume.MusicAudioMixer = music;
                volume.PopcornAudioMixer = volume.GeneralSFXAudioMixer = new AudioMixer();
            });
            World.Launch(scene: "EarlyVolumeRead");
            Assert.Equal(-5, Volume(music, "MusicVolume"));

            GlobalSettings.MusicEnabled = false;
            Assert.Equal(-90, Volume(music, "MusicVolume"));
            GlobalSettings.MusicEnabled = true;
            Assert.Equal(-5, Volume(music, "MusicVolume"));
            World.NoErrors();
        }

        [Fact]
        public void BackAndEscapeReturnToTheMainPanel()
        {
            World.Launch();
            World.Click("SettingsBtn");
            Assert.False(MainPanelShown);

            World.Click("BackButton");
            Assert.True(MainPanelShown);

            World.Click("SettingsBtn");
            // Releasing Escape, followed by one Step, also closes the settings panel.
            Engine.KeyUp(KeyCode.Escape);
            World.Step();
            Assert.True(MainPanelShown);
            World.NoErrors();
        }

        [Fact]
        public void RateButtonShowsOnlyOnMobileAndUntilReviewed()
        {
            // On desktop the rate button is hidden. On mobile it is shown, and setting Reviewed
            // hides it at once without reopening the panel.
            World.Launch();
            World.Click("SettingsBtn");
            Assert.False(World.Find<SettingsScreenManager>().RateButton.gameObject.activeSelf);

            World.Launch(mobile: true);
            World.Click("SettingsBtn");
            SettingsScreenManager settings = World.Find<SettingsScreenManager>();
            Assert.True(settings.RateButton.gameObject.activeSelf);

            GlobalSettings.Reviewed = true;
            Assert.False(settings.RateButton.gameObject.activeSelf);
            World.NoErrors();
        }

        [Fact]
        public void SocialButtonsOpenTheirPagesAndViewTutorialOpensTheTutorial()
        {
            World.Launch();
            World.Click("SettingsBtn");

            // Each social button writes one OpenURL line with its page's address.
            World.Click("FacebookPageButton");
            World.Click("TwitterButton");
            Assert.Contains("OpenURL https://www.facebook.com/examplegamestudio", World.Lines);
            Assert.Contains("OpenURL https://twitter.com/ExampleGameStudio", World.Lines);

            World.Click("ViewTutorialButton");
            Assert.Equal("Tutorial", Application.loadedLevelName);
            World.NoErrors();
        }

        [Fact]
        public void TheBannerLoadsAtTheTop()
        {
            World.Launch();

            // Exactly one smart banner load, positioned at the top, is logged per launch.
            Assert.Single(World.Lines, l => l.StartsWith("Ad: smart banner") && l.Contains("loaded at Top"));
        }
    }
}
