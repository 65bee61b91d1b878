using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Common
{
    /// <summary>
    /// Tracks which screen or dialog answers the back button: the latest receiver not yet
    /// released, so a dialog opened on top takes it and, once released, gives it back.
    /// </summary>
    internal static class BackButtonReceiver
    {
        private static readonly List<GameObject> Receivers = new List<GameObject>();

        public static GameObject ActiveReceiver
        {
            get { return Receivers.Count > 0 ? Receivers[Receivers.Count - 1] : null; }
        }

        public static void SetActiveReceiver(GameObject receiver)
        {
            Receivers.Remove(receiver);
            Receivers.Add(receiver);
        }

        public static void ReleaseReceiver(GameObject receiver)
        {
            Receivers.Remove(receiver);
        }
    }
}
