// Stand-in for Unity's UI (UnityEngine.UI Graphic, Image, Text, Button), events (UnityEngine.Events
// UnityEvent, UnityAction) and event system (UnityEngine.EventSystems). Nothing is laid out or drawn: a
// button is pressed by invoking its onClick, and no pointer is ever over UI.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        /// <summary>Listeners added while it runs take part from the next invoke on, as in Unity.</summary>
        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToList())
                listener();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Button : MonoBehaviour
    {
        [NonSerialized] private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => _onClick;

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();

        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }

    public class StandaloneInputModule : MonoBehaviour
    {
    }

    public class TouchInputModule : MonoBehaviour
    {
    }
}
