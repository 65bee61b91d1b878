/*
 * Runs the main menu. On Awake it either sends first-time players to the Tutorial scene, or shows
 * the stored high score and wires the Play and Settings buttons. It registers with
 * BackButtonReceiver while enabled.
 */
using Assets.Scripts.Common;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ScreenManagers
{
    internal class MainScreenManager : MonoBehaviour
    {
        public Button PlayBtn;
        public Button SettingsBtn;

        public GameObject SettingsCanvas;
        public ScreenManager ScreenManager;
        public Text HighScoreText;

        public void OnEnable()
        {
            BackButtonReceiver.SetActiveReceiver(gameObject);
        }

        public void OnDisable()
        {
            BackButtonReceiver.ReleaseReceiver(gameObject);
        }

        public void Awake()
        {
            if(!GlobalSettings.ViewedTutorial)
            {
                Application.LoadLevel("Tutorial");
                // Returning here leaves the buttons unwired while the tutorial scene loads.
                return;
            }

            int highScore = 0;
            // With no saved score, the label shows 0.
            if (PlayerPrefs.HasKey(GlobalConstants.HighScoreKey))
            {
                highScore = PlayerPrefs.GetInt(GlobalConstants.HighScoreKey);
            }

	        HighScoreText.text = "High Score: " + highScore;

            PlayBtn.onClick.AddListener(() =>
            {
                Click.Instance.Play();
                Application.LoadLevel("Game");
            });

            SettingsBtn.onClick.AddListener(() =>
            {
                Click.Instance.Play();
                ScreenManager.OpenPanel(SettingsCanvas);
            });
        }
    }
}
