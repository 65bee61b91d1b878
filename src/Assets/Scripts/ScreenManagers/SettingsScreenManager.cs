/*
 * Runs the settings panel: toggles for sound effects and music, links to the studio's social
 * pages, a rate button, a way back to the main menu and a way to replay the tutorial. Button
 * labels are refreshed after each toggle. The rate button's visibility follows GlobalSettings
 * through its PropertyChanged event, which is subscribed in Start and removed in OnDestroy.
 */
using System.ComponentModel;
using Assets.Scripts.Common;
using Assets.Scripts.Game;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ScreenManagers
{
    internal class SettingsScreenManager : MonoBehaviour
    {
        public ScreenManager ScreenManager;
        public GameObject MainScreenCanvas;
        public Button BackButton;
        public Button SoundButton;
        public Button MusicButton;
        public Button FacebookPageButton;
        public Button TwitterButton;
        public Button RateButton;
        public Button ViewTutorialButton;

        public void OnEnable()
        {
            BackButtonReceiver.SetActiveReceiver(gameObject);
            // Runs on every enable, so the rate button reflects Reviewed each time the panel is
            // shown; on the first enable this runs before Start.
            RefreshBtnVisibility();
        }

        public void OnDisable()
        {
            BackButtonReceiver.ReleaseReceiver(gameObject);
        }

        public void Awake()
        {
            BackButton.onClick.AddListener(() =>
            {
                Click.Instance.Play();
                ScreenManager.OpenPanel(MainScreenCanvas);
            });

            // The rate button starts hidden on desktop platforms, and it stays hidden there
            // because RefreshBtnVisibility only acts on an active button.
            RateButton.gameObject.SetActive(!GameHelper.IsOnDesktopPlatform());
        }

        public void Start()
        {
            RefreshBtnTexts();
            RefreshBtnVisibility();
            // The static event keeps a reference to this handler, so OnDestroy must remove it or a
            // destroyed panel would still be called.
            GlobalSettings.PropertyChanged += GlobalSettingsOnPropertyChanged;

            SoundButton.onClick.AddListener(() =>
            {
                Click.Instance.Play();
                GlobalSettings.SFXEnabled = !GlobalSettings.SFXEnabled;
                // Labels are not bound to the settings, so each toggle refreshes them by hand.
                RefreshBtnTexts();
            });

            MusicButton.onClick.AddListener(() =>
            {
                Click.Instance.Play();
                GlobalSettings.MusicEnabled = !GlobalSettings.MusicEnabled;
                RefreshBtnTexts();
            });

            FacebookPageButton.onClick.AddListener(() =>
            {
                // In the web player the page opens in a new browser tab through JavaScript; on
                // other platforms the platform's URL handler is used.
                if (Application.isWebPlayer)
                {
                    Application.ExternalEval("window.open('https://www.facebook.com/examplegamestudio','_blank')");
                }
                else
                {
                    Application.OpenURL("https://www.facebook.com/examplegamestudio");
                }
            });

            TwitterButton.onClick.AddListener(() =>
            {
                if (Application.isWebPlayer)
                {
                    Application.ExternalEval("window.open('https://twitter.com/ExampleGameStudio','_blank')");
                }
                else
                {
                    Application.OpenURL("https://twitter.com/ExampleGameStudio");
                }
            });

            ViewTutorialButton.onClick.AddListener(() =>
            {
                Application.LoadLevel("Tutorial");
            });
        }

        public void Update()
        {
            // Escape returns to the main menu whenever this panel updates, without the
            // active-receiver check that MessageBox uses.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Click.Instance.Play();
                ScreenManager.OpenPanel(MainScreenCanvas);
            }
        }

        public void OnDestroy()
        {
            GlobalSettings.PropertyChanged -= GlobalSettingsOnPropertyChanged;
        }

        private void GlobalSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            RefreshBtnVisibility();
        }

        private void RefreshBtnVisibility()
        {
            // This method only hides the button. Once Reviewed is true the button is deactivated,
            // and after that activeSelf is false, so this method never shows it again.
            if (RateButton.gameObject.activeSelf)
            {
                RateButton.gameObject.SetActive(!GlobalSettings.Reviewed);
            }
        }

        private void RefreshBtnTexts()
        {
            SoundButton.GetComponentInChildren<Text>().text = GlobalSettings.SFXEnabled ? "Sound is On" : "Sound is Off";
            MusicButton.GetComponentInChildren<Text>().text = GlobalSettings.MusicEnabled ? "Music is On" : "Music is Off";
        }
    }
}
