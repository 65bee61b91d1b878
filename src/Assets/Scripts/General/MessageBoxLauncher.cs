/*
 * Keeps one launcher alive across scene loads and spawns message boxes on request. Show makes sure
 * the scene has an EventSystem so the box's buttons can receive clicks, creating one with
 * standalone and touch input modules if none is found. It then instantiates the prefab and hands
 * it the message, layout and callback. Each call makes a separate box.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.General
{
    internal class MessageBoxLauncher : MonoBehaviour
    {
        private static MessageBoxLauncher _instance;
        public MessageBox MessageBoxPrefab;

        public static MessageBoxLauncher Instance
        {
            get
            {
                // If Instance is read before any Awake has run, the launcher is found in the scene
                // and kept across scene loads.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<MessageBoxLauncher>();
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

        public void Awake()
        {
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

        public void Show(string msg, MessageBoxButtons buttons, MessageBoxCallBack callBack = null)
        {
            EventSystem eventSystem = FindObjectOfType<EventSystem>();
            if (eventSystem == null)
            {
                GameObject eventSystemGameObject = new GameObject();
                eventSystemGameObject.name = "EventSystem";
                eventSystemGameObject.AddComponent<EventSystem>();
                eventSystemGameObject.AddComponent<StandaloneInputModule>();
                eventSystemGameObject.AddComponent<TouchInputModule>();
            }

            MessageBox messageBox = Instantiate(MessageBoxPrefab);
            messageBox.Initialize(msg, buttons, callBack);
        }
    }
}
