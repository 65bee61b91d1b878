/*
 * Drives a UI Image's fill from a normalized progress value kept alongside it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common
{
    internal class ProgressBar : MonoBehaviour
    {
        #region Implement Properties

        private float _progressNormalized;

        public float ProgressNormalized
        {
            get { return _progressNormalized; }
            set
            {
                // The value is clamped to 0..1 first, so 1.4 gives a full bar and -0.2 an empty
                // one.
                _progressNormalized = Mathf.Clamp(value, 0, 1);
                // foreground must be assigned before this setter runs.
                foreground.fillAmount = _progressNormalized;
            }
        }

        #endregion

        #region Unity serialize properties

        public Image foreground;
        public Text level;
        public Text levelPoints;

        #endregion
    }
}
