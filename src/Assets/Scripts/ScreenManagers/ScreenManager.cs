using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.ScreenManagers
{
    /// <summary>
    /// Shows one of the panels it manages at a time.
    /// </summary>
    internal class ScreenManager : MonoBehaviour
    {
        public List<GameObject> Panels;

        public void OpenPanel(GameObject panel)
        {
            // The others are hidden first, so the opened panel ends up holding the back button.
            foreach (var other in Panels)
            {
                if (other != panel)
                    other.SetActive(false);
            }
            panel.SetActive(true);
        }
    }
}
