/*
 * Shows a modal message with one or two buttons, built by Initialize from a message, a button
 * layout and an optional callback. Each button click and each Escape press plays the click sound,
 * reports Positive or Negative to the callback if one was given, and then destroys the box. While
 * enabled, the box registers itself with BackButtonReceiver. Escape is handled only while this box
 * is the active receiver, so a box that is not the active receiver ignores the key.
 */
using System;
using Assets.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.General
{
    public class MessageBox : MonoBehaviour
    {
        public Text text;
        public Button leftButton;
        public Button rightButton;

        /// <summary>
        /// Kept for the Escape path in Update; the button listeners use the captured callBack
        /// parameter instead.
        /// </summary>
        private MessageBoxCallBack _callBack;

        public void OnEnable()
        {
            BackButtonReceiver.SetActiveReceiver(gameObject);
        }

        public void OnDisable()
        {
            BackButtonReceiver.ReleaseReceiver(gameObject);
        }

        public void Initialize(string msg, MessageBoxButtons buttons, MessageBoxCallBack callBack)
        {
            _callBack = callBack;
            text.text = msg;

            // OK hides the left button, so the right one is the only answer and it reports
            // Positive; an unknown layout throws before any listener is added.
            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    leftButton.gameObject.SetActive(false);
                    rightButton.GetComponentInChildren<Text>().text = "Ok";
                    break;
                case MessageBoxButtons.OKCancel:
                    leftButton.GetComponentInChildren<Text>().text = "Cancel";
                    rightButton.GetComponentInChildren<Text>().text = "Ok";
                    break;
                case MessageBoxButtons.YesNo:
                    leftButton.GetComponentInChildren<Text>().text = "No";
                    rightButton.GetComponentInChildren<Text>().text = "Yes";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("buttons");
            }

            leftButton.onClick.AddListener(() =>
            {
                Click.Instance.Play();
                if (callBack != null)
                {
                    callBack(DialogResult.Negative);
                }

                Destroy(gameObject);
            });

            rightButton.onClick.AddListener(() =>
            {
                Click.Instance.Play();
                if (callBack != null)
                {
                    callBack(DialogResult.Positive);
                }

                Destroy(gameObject);
            });
        }

        public void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (BackButtonReceiver.ActiveReceiver == gameObject)
                {
                    Click.Instance.Play();

                    if (_callBack != null)
                    {
                        _callBack(DialogResult.Negative);
                    }

                    Destroy(gameObject);
                }
            }
        }
    }
}
